/*
 * Tracks the one discount tied to the banner that DataManager reports as current. It polls once a
 * second until a discount is found, then polls until that discount ends. Callers go through the
 * Get*Discount methods, which share CheckDiscount to match the active discount's type. A match
 * returns true with the discount's Value as the modifier; otherwise they return false with a
 * modifier of 0. OnDiscountChanges fires when a discount is picked up and again when it ends.
 */
using System;
using System.Collections;
using Script.Base;
using UnityEngine;
using Utils;

namespace Script.Services
{
    [ExecuteAfter(typeof(DataManager))]
    public class DiscountManager : Manager<DiscountManager>
    {
        public event Action OnDiscountChanges;
    
        public DiscountData CurrentDiscount => _discountData;

        private DataManager _dataManager;
   

        private DiscountData _discountData;
    
        protected override void Init(Context context)
        {
            _dataManager = context.Get<DataManager>();
            StartCoroutine(TickTockRoutine());
        }

        public bool GetShopDiscount(ShopDiscount shopDiscount, out float modifier)
        {
            modifier = 0;
            // A shop discount applies only when the active discount is of the ShopDiscounts type
            // and targets exactly this shop entry.
            if (!CheckDiscount(DiscountType.ShopDiscounts) || CurrentDiscount.DiscountDataStruct.ShopDiscount != shopDiscount)
                return false;
            modifier = CurrentDiscount.DiscountDataStruct.Value;

            return true;

        }

        public bool GetSimpleDiscount(DiscountType Type,out float modifier)
        {
            
            if (!CheckDiscount(Type))
            {
                modifier = 0;
                return false;
            }
            modifier = CurrentDiscount.DiscountDataStruct.Value;
            return true;
        }
    
        public bool GetCarDiscount(CarDiscount carDiscount, out float modifier)
        {
            modifier = 0;
            // CarDiscount.All matches every car, so an All discount returns its Value for any
            // carDiscount argument.
            if (!CheckDiscount(DiscountType.CarDiscounts) || (CurrentDiscount.DiscountDataStruct.CarDiscount != carDiscount && CurrentDiscount.DiscountDataStruct.CarDiscount != CarDiscount.All))
                return false;
            modifier = CurrentDiscount.DiscountDataStruct.Value;
            return true;

        }

        private bool CheckDiscount(DiscountType discountType)
        {
            if (CurrentDiscount == null || CurrentDiscount.IsEnded)
            {
                return false;
            }
        
        
            if (CurrentDiscount.DiscountDataStruct.EnumID != discountType)
            {
                return false;
            }

            return true;
        }

        private void GetDiscount()
        {
            // When no banner is current, _discountData stays null and the polling loop tries again
            // a second later.
            if (!_dataManager.BannerTimeData.CurrentBanner(out var bannerStruct)) return;
            _discountData = new DiscountData()
            {
                DiscountDataStruct = _dataManager.DiscountsData.GetDiscountData(bannerStruct.BannerID),
                EndOfDiscount = Constants.Date1970.AddSeconds(bannerStruct.EndDate)
            };
            OnDiscountChanges?.Invoke();
        }

        private IEnumerator TickTockRoutine()
        {
            while (CurrentDiscount == null)
            {
                GetDiscount();
                yield return new WaitForSeconds(1);
            }
        
            while (!_discountData.IsEnded)
            {
                yield return new WaitForSeconds(1);
            }
        
            // The event is raised before _discountData is cleared, so handlers can still read the
            // ended discount through CurrentDiscount. The routine then restarts itself to wait for
            // the next banner.
            OnDiscountChanges?.Invoke();
            _discountData = null;

            StartCoroutine(TickTockRoutine());

        }

    }
}
