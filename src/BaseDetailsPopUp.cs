/*
 * Base popup that shows a shop item's picture, localized name, description, currency and price
 * from an IShopIcon, and routes buy and apply presses back to that icon. Setup must run before any
 * button handler, since they all use the stored icon. BuyItem, NotEnougthMoney, ApplyItem and
 * OnDiscountChanged are virtual, so derived popups can extend them.
 */
using Script.Services;
using Script.UI.Shop;
using Script.UI.Shop.Arena;

using UnityEngine;
using UnityEngine.UI;

using I2.Loc;

using TMPro;

public class BaseDetailsPopUp : MonoBehaviour
{
    [SerializeField]
    protected Image _itemImage;

    [SerializeField]
    protected TextMeshProUGUI _labelText;
    private Localize _localize;

    [SerializeField]
    protected Image _currencyImage;

    [SerializeField]
    protected Button _itemButton;

    [SerializeField]
    protected Button _buyButton;

    [SerializeField]
    protected Localize _describeText;

    [SerializeField]
    protected TextMeshProUGUI _costText;

    [SerializeField]
    protected ShopScreen _shopScreen;

    [SerializeField]
    protected Button _applyButton;

    [Header("Sprites"), SerializeField]
    protected Sprite _coinSprite;

    [SerializeField]
    protected Sprite _noteSprite;

    protected DiscountManager _discountManager;
    protected IShopIcon _shopIcon;

    public virtual void Setup(IShopIcon Icon)
    {
        _localize = _labelText.GetComponent<Localize>();

        _itemImage.sprite = Icon.ItemSprite;
        // The product ID doubles as the localization term for the label.
        _localize.SetTerm(Icon.PriceData.ProductID);

        _currencyImage.sprite = Icon.UsingCoins ? _coinSprite : _noteSprite;

        _describeText.Term = Icon.PriceData.Description;
        _costText.text = Icon.PurchaseText;
        
        // The popup is reused: the earlier item's action comes off the button before this one goes on.
        if (_shopIcon != null && _shopIcon.IconAction != null)
        {
            _itemButton.onClick.RemoveListener(_shopIcon.IconAction);
        }

        _shopIcon = Icon;

        if (Icon.IconAction != null)
        {
            _itemButton.onClick.AddListener(Icon.IconAction);
        }
    }

    /// <summary>
    /// Shows either the buy button and currency image or the apply button, never both.
    /// </summary>
    protected void SwitchPriceActivity(bool active)
    {
        _buyButton.gameObject.SetActive(active);
        _currencyImage.gameObject.SetActive(active);
        _applyButton.gameObject.SetActive(!active);
    }

    public void OnBuyButtonClick()
    {
        if (_shopIcon.IsAffordable)
        {
            BuyItem();
        }
        else
        {
            NotEnougthMoney();
        }
    }

    public virtual void BuyItem()
    {
        _shopIcon.OnBuyButtonPressed();
    }

    public virtual void NotEnougthMoney()
    {
    }

    public virtual void ApplyItem()
    {
        _shopIcon.OnApplyButtonPressed();
    }

    protected virtual void OnDiscountChanged()
    {
        _costText.text = _shopIcon.PurchaseText;
    }

    void OnDestroy()
    {
        // _discountManager is never set in this class; the handler is unhooked only once it has
        // been assigned.
        if (_discountManager != null)
        {
            _discountManager.OnDiscountChanges -= OnDiscountChanged;
        }
    }
}
