/*
 * Shows the current discount as a banner with a live countdown, and sends a banner click to the
 * garage or the shop. Init looks up the discount manager, refreshes the banner once and subscribes
 * BannerCheck to discount changes only on the first call. BannerCheck loads the banner art, sets
 * the localized description and restarts the countdown coroutine, which hides the banner once the
 * discount reports it has ended.
 */
using System;
using System.Collections;
using I2.Loc;
using Script.Base;
using Script.Services;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Script.UI.LevelSelect
{
    public class DiscountBanner : MonoBehaviour
    {
        [SerializeField] private Image _bannerImage;
        [SerializeField] private TextMeshProUGUI _timer;
        [SerializeField] private Localize _description;
        [SerializeField] private LevelSelectScreen _levelSelectScreen;
        private DiscountManager _discountManager;
        private DiscountData _data;
        private Coroutine _coroutine;
        private bool _subscribed;

        /// <summary>
        /// Time left until the current discount ends, worked out again on every read, so each use
        /// sees the current moment.
        /// </summary>
        private TimeSpan Time => _discountManager.CurrentDiscount.EndOfDiscount - DateTime.UtcNow;
        
        public void Init() {
            _discountManager = Context.Instance.Get<DiscountManager>();

            BannerCheck();
            // The flag keeps repeated Init calls from adding the handler again, which would run
            // BannerCheck several times per change.
            if (!_subscribed)
            {
                _discountManager.OnDiscountChanges += BannerCheck;
                _subscribed = true;
            }
            
            
        }
        
        /// <summary>
        /// The first text update comes only after a one-second wait. Hours print as total hours, so
        /// 1 day 2h 5m 9s shows as "26:05:09".
        /// </summary>
        private IEnumerator countingDownHandler() {
            while (!_discountManager.CurrentDiscount.IsEnded) {
                yield return new WaitForSeconds(1f);
                _timer.text = String.Format("{0:00}:{1:00}:{2:00}", (int) Time.TotalHours, Time.Minutes, Time.Seconds);
            }
            _bannerImage.gameObject.SetActive(false);
        }

        public void BannerClick()
        {
            // Discount types other than these two do nothing. _data is set only by BannerCheck.
            switch (_data.DiscountDataStruct.EnumID)
            {
                case DiscountType.CarDiscounts:
                    _levelSelectScreen.OnGarageButtonPressed();
                    return;
                case DiscountType.ShopDiscounts:
                    _levelSelectScreen.OnShopButtonPressed();
                    return;
            }
        }
        public void BannerCheck()
        {
            // With no current discount the banner keeps whatever state it already had; nothing is
            // hidden here.
            if(_discountManager.CurrentDiscount != null)
            {
                _data = _discountManager.CurrentDiscount;
                _bannerImage.sprite =
                    Resources.Load<Sprite>($"Art/Banners/{_data.DiscountDataStruct.BannerName}");
                _bannerImage.gameObject.SetActive(true);
                // Stopping the previous coroutine keeps a single countdown running when the
                // discount changes.
                if(_coroutine != null){ StopCoroutine(_coroutine); }
                _coroutine = StartCoroutine(countingDownHandler());
                _description.Term = _data.DiscountDataStruct.LocalizationKey;
                // Value is a fraction, so 0.25 is passed to the Amount parameter as "25".
                _description.GetComponent<LocalizationParamsManager>().SetParameterValue("Amount", (_data.DiscountDataStruct.Value * 100f).ToString(), true);
            }
        }

        private void OnDestroy() {
            // Removes the handler so the manager stops calling into a destroyed banner.
            _discountManager.OnDiscountChanges -= BannerCheck;
        }
    }
}
