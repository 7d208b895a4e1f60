/*
 * Detail popup for one arena item. Init links it to the shop screen, subscribes to discount
 * changes and wires the buy button. Setup fills the image, currency icon, description and price
 * from the chosen icon and shows either Buy or Play depending on ownership. Play applies the item
 * through ArenaShopScreen.SelectItem, which also closes the popup.
 */
using Script.Services;
using UnityEngine;
using UnityEngine.UI;

namespace Script.UI.Shop.Arena
{
    public class DetailsPopUp : BaseDetailsPopUp
    {
        private ArenaShopScreen _arenaShopScreen;
        [SerializeField] protected Button _playButton;
        private ArenaIcon _arenaIcon;

        private I2.Loc.Localize _localize;

        public void Init(ArenaShopScreen shopScreen)
        {
            _arenaShopScreen = shopScreen;

            _discountManager = Base.Context.Instance.Get<DiscountManager>();
            // Each Init call adds this handler and the buy listener again.
            _discountManager.OnDiscountChanges += OnDiscountChanged;

            _buyButton.onClick.AddListener(OnBuyButtonClick);
        }

        public override void Setup(IShopIcon Icon)
        {
            base.Setup(Icon);

            _arenaIcon = (ArenaIcon)Icon;

            _itemImage.sprite = Icon.ItemSprite;
            // Coin sprite for coin-priced items, Note sprite otherwise.
            _currencyImage.sprite = Icon.UsingCoins ? _coinSprite : _noteSprite;

            _describeText.Term = Icon.PriceData.Description;

            _costText.text = Icon.PurchaseText;

            _arenaIcon = (ArenaIcon)Icon;

            // Only announcer items keep the item button clickable.
            _itemButton.interactable = _arenaIcon.CurrentProductType == ArenaIcon.ProductType.Announcer;

            // Owned items show Play in place of the price and Buy button.
            if (_arenaIcon.AlreadyBought)
            {
                _playButton.gameObject.SetActive(true);
                _currencyImage.gameObject.SetActive(false);
                _buyButton.gameObject.SetActive(false);
            }
            else
            {
                _playButton.gameObject.SetActive(false);
                _currencyImage.gameObject.SetActive(true);
                _buyButton.gameObject.SetActive(true);
            }
        }

        public override void NotEnougthMoney() { }

        public void OnPlayButton()
        {
            _arenaShopScreen.SelectItem(_arenaIcon);
        }
    }
}
