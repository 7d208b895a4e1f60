/*
 * Popup that shows a locked avatar's icon and price and buys the avatar through
 * SoftPurchaseHandler. InitClosed must run before the buy button is pressed, since it picks the
 * currency and stores the cost and the page controller that BuyItem reports to. A successful
 * purchase plays the click sound and calls AvatarBought on the controller. It then closes, which
 * plays the sound again.
 */
using Assets.Script.Services;
using Assets.Script.UI.Avatar;
using Script.Base;
using Script.Data;


using TMPro;

using UnityEngine;
using UnityEngine.UI;
public class AvatarInfoPopup : MonoBehaviour
{
    [SerializeField]
    private Image _icon;

    [SerializeField]
    private Button _buyButton;

    [SerializeField]
    private GameObject _curencyHardIcon;

    [SerializeField]
    private GameObject _currencySoftIcon;

    [SerializeField]
    private TextMeshProUGUI _price;

    [SerializeField]
    private Button _closeButton;

    [SerializeField]
    private AudioSource _audioSource;

    private Script.UI.Avatar.AvatarPageController _controller;

    private int _cost;
    private bool _softPrice;

    void Awake ()
    {
        _buyButton.onClick.AddListener(BuyItem);
        _closeButton.onClick.AddListener(Close);
    }

    public void Init(AvatarData data, AvatarButton avatarObject)
    {
    }

    public void InitClosed(AvatarData data, AvatarButton avatarButton, Script.UI.Avatar.AvatarPageController controller)
    {
        _icon.sprite = data.Sprite;

        _buyButton.gameObject.SetActive(true);
        // A positive Cost1 selects currency 1 even if Cost2 is set; with Cost1 at 0 and Cost2 at
        // 50, the hard icon shows and the price reads 50.
        _softPrice = data.Cost.Cost1 > 0;

        _currencySoftIcon.SetActive(_softPrice);
        _curencyHardIcon.SetActive(!_softPrice);

        _cost = _softPrice ? data.Cost.Cost1 : data.Cost.Cost2;

        _price.text = _cost.ToString();

        _controller = controller;
    }

    void BuyItem()
    {
        if (_softPrice && SoftPurchaseHandler.Instance.CanAffordCurrency1(_cost))
        {
            SoftPurchaseHandler.Instance.BoughtItem(_cost, _softPrice);
        }
        else if (!_softPrice && SoftPurchaseHandler.Instance.CanAffordCurrency2(_cost))
        {
            SoftPurchaseHandler.Instance.BoughtItem(_cost, _softPrice);
        }
        else
        {
            // Unaffordable: the popup stays open and no sound plays.
            return;
        }

        _audioSource.Play();
        _controller.AvatarBought();

        Close();
    }

    void Close()
    {
        _audioSource.Play();

        gameObject.SetActive(false);
    }
}
