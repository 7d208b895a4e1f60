/*
 * Offers a refund for a spotlight result the player already owns. Display reads the skin's price,
 * chooses coins or notes, works out the refund and fades the panel in. Pressing scrap grants XP,
 * credits the refund in the chosen currency and logs the scrap. It then fades the panel out and
 * disposes the spotlight screen.
 */
using DG.Tweening;
using Script.GamePlay;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Script.UI.SpotLight
{
    public class ScrapPopUp : MonoBehaviour
    {
        public SpotLightScreen SpotLightScreen;

        public TextMeshProUGUI CashAmount;

        public Sprite CoinsImage;
        public Sprite NotesImage;
        public Image CashAmountImage;

        private Vehicles _currentVehicle;
        private int _currentSkin;
        private int _refundAmount;
        private bool _usingCurrency2;
        /// <summary>
        /// The panel's alpha, interactable and raycast flags keep it hidden and inert until Display
        /// runs, and again after scrapping.
        /// </summary>
        private CanvasGroup _canvasGroup;


        void Awake()
        {
            _canvasGroup = GetComponent<CanvasGroup>();
            _canvasGroup.alpha = 0f;
            _canvasGroup.interactable = false;
            _canvasGroup.blocksRaycasts = false; 
        }

        public void Display(Vehicles vehicle, int skin)
        {
            _currentVehicle = vehicle;
            _currentSkin = skin;
            
            VehicleCostDataStruct vehicleCostData = DataManager.Data.VehiclesPricesData.GetVehicleCostData(_currentVehicle);

            int currency1 = vehicleCostData.Cost1[_currentSkin];
            int currency2 = vehicleCostData.Cost2[_currentSkin];

            int vehicleCost = currency1;

            // A zero coin price means the skin is priced in notes, so the note cost and note
            // sprite are used instead.
            if (vehicleCost == 0)
            {
                _usingCurrency2 = true;
                vehicleCost = currency2;
            }
            else
            {
                _usingCurrency2 = false;
            }

            if (_usingCurrency2)
            {
                CashAmountImage.sprite = NotesImage;
            }
            else
            {
                CashAmountImage.sprite = CoinsImage;
            }
            
            // Integer quarter of the price: a 1000-coin skin refunds 250 coins, and a 50-note skin
            // refunds 12 notes.
            _refundAmount = vehicleCost / 4;

            // When both prices are zero (or negative), the refund falls back to a fixed 125 coins,
            // whatever the earlier choice was.
            if (vehicleCost <= 0)
            {
                _usingCurrency2 = false;
                _refundAmount = 125;
                CashAmountImage.sprite = CoinsImage;
            }
            
            CashAmount.text = _refundAmount.ToString();

            // Input turns on at once while the alpha fades in over half a second.
            _canvasGroup.interactable = true;
            _canvasGroup.blocksRaycasts = true; 
            _canvasGroup.DOFade(1f, 0.5f);
        }

        public void OnScrapButtonPressed()
        {
            if (GameController.Instance)
            {
                // The XP is granted only when a GameController instance exists.
                GameController.Instance.IncRewardXP(20);
            }
            
            if (_usingCurrency2)
            {
                Data.SoftPurchaseHandler.Instance.IncreaseCurrency2(_refundAmount);
            }
            else
            {
                Data.SoftPurchaseHandler.Instance.IncreaseCurrency1(_refundAmount);
            }

            AnalyticsHandler.Instance.Log("VehicleScrapped", _currentVehicle.ToString(),
                _currentSkin.ToString());
            
            // Input is switched off before the fade starts, so the scrap button cannot pay out a
            // second time during the fade-out.
            _canvasGroup.interactable = false;
            _canvasGroup.blocksRaycasts = false;
            _canvasGroup.DOFade(0f, 0.2f).OnComplete(() =>
            {
                SpotLightScreen.Dispose();
            });
        }
        
    }
}
