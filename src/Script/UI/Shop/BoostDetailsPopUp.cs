/*
 * Shows the purchase details for a shop boost and decides, per boost kind, whether the price stays
 * visible and whether the popup closes after a purchase. Setup runs the base setup and then the
 * ramp and ring-of-fire checks. Those checks set the price visibility and the close-after-buy
 * flag. Init must run once to hook up the buy button and discount updates. BuyItem and ApplyItem
 * call the base action and then hide the popup only for the two special boost kinds.
 */
using System.Linq;
using Script.Base;
using Script.Services;
using Script.UI.Shop.Arena;
using UnityEngine.Events;

namespace Script.UI.Shop
{
    public class BoostDetailsPopUp : BaseDetailsPopUp
    {
        private BoostsScreen _boostsScreen;
        private bool _closeAfterBuy;

        public override void Setup(IShopIcon Icon)
        {
            base.Setup(Icon);
            // The || stops early, so a ramp never reaches the ring-of-fire check. Any other boost
            // type leaves the popup open after buying and always shows its price.
            _closeAfterBuy = CheckRamp(Icon) || CheckRingFire(Icon);
            if (!_closeAfterBuy)
            {
                SwitchPriceActivity(true);    
            }
        }

        private bool CheckRamp(IShopIcon Icon)
        {
            if (Icon.PriceData.Type == "ramp")
            {
                // A ramp's Quantity is compared with the owned ramp list, so an owned ramp hides
                // its price.
                if (DataManager.Data.OwnedRamp.Contains(Icon.PriceData.Quantity))
                    SwitchPriceActivity(false);
                else
                    SwitchPriceActivity(true);
                return true;
            }

            return false;
        }
        
        private bool CheckRingFire(IShopIcon Icon)
        {
            if (Icon.PriceData.Type == "Ring of Fire")
            {
                // The price stays visible while fewer than two rings are held: with 1 ring it
                // shows, with 2 it is hidden.
                SwitchPriceActivity(DataManager.Data.FireRing < 2);
                return true;
            }

            return false;
        }

        public override void NotEnougthMoney()
        {
            UnityAction startCall = () =>
            {
                _shopScreen.OnBoostsButtonPressed();
            };
            startCall += () =>
            {
                // The lambda reads the startCall variable itself. After the += that variable holds
                // both handlers, so this removes the combined listener once the back button is
                // pressed a single time.
                _shopScreen.FakeBackButtonRef.onClick.RemoveListener(startCall);
            };
            _shopScreen.FakeBackButtonRef.onClick.AddListener(startCall);
        }

        public void Init(BoostsScreen boostsScreen)
        {
            _boostsScreen = boostsScreen;
            // Init is where the discount subscription and buy-button listener are set up. Calling
            // it twice would add them twice.
            _discountManager = Base.Context.Instance.Get<DiscountManager>();
            _discountManager.OnDiscountChanges += OnDiscountChanged;
            _buyButton.onClick.AddListener(OnBuyButtonClick);
        }

        public override void BuyItem()
        {
            base.BuyItem();
            if (_closeAfterBuy) gameObject.SetActive(false);
        }

        public override void ApplyItem()
        {
            base.ApplyItem();
            if (_closeAfterBuy) gameObject.SetActive(false);
        }
    }
}
