/*
 * Presents a newly unlocked vehicle skin: name, localized details, country flag, four stat bars
 * and either a select button or a buy panel. Display fills everything from the vehicle data and
 * price tables and then fades in. The buy, select and hide paths all end in Hide, which fades out
 * and disposes the spotlight screen. ReturnFromShop recomputes the price panel so that any
 * ownership change is reflected.
 */
using DG.Tweening;
using I2.Loc;
using Script.Data;
using Script.UI.Garage;
using Script.UI.Shop.Arena;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Script.UI.SpotLight
{
    public class SpotLightPopUp : MonoBehaviour
    {
        public GarageSpriteReferences GarageSpriteReferences;
        public SpotLightScreen SpotLightScreen;

        public Image VehicleImage;
        public TextMeshProUGUI VehicleName;
        public TextMeshProUGUI VehicleDetails;
        /// <summary>
        /// Localize component on the details text. Display sets its term to the vehicle's enum
        /// name.
        /// </summary>
        private Localize _localize;


        [SerializeField] private GameObject BuyPanel;
        [SerializeField] private TextMeshProUGUI _priceText;
        [SerializeField] private GameObject _tutorialArrow;

        [Header("Buttons")] 
        public Button SelectedButton;
        [SerializeField] private Button _buyButton;
        [SerializeField] private Button _returnFromShopButton;
        
        [Header("Bars")]
        public Image SpeedBar;
        public Image AccelerationBar;
        public Image WeightBar;
        public Image StyleBar;
        
        
        [Header("Background Sprites")]
        public Image FlagBackground;
        public Sprite UK;
        public Sprite US;
        public Sprite DE;
        public Sprite IT;
        public Sprite FR;
        public Sprite JP;

        [Header("Currency")] 
        public Sprite NoteSprite;
        public Sprite CoinSprite;
        public Image CurrencyImage;
   
        private Vehicles _currentVehicle;
        private int _currentSkin;
        private int _purchasePrice;
        /// <summary>
        /// True when the skin is priced in coins (Cost1); false means notes (Cost2).
        /// </summary>
        private bool _isCurrency1;
        
        private CanvasGroup _canvasGroup;
        private bool _isTutorial;

        void Awake()
        {
            _canvasGroup = GetComponent<CanvasGroup>();
            _canvasGroup.alpha = 0f;
            _canvasGroup.interactable = false;
            _canvasGroup.blocksRaycasts = false; 
            _localize = VehicleDetails.GetComponent<Localize>();
            _buyButton.onClick.AddListener(OnCarBought);
            _returnFromShopButton.onClick.AddListener(ReturnFromShop);
        }

        public void Display(Vehicles vehicle, int skin)
        {
            _currentVehicle = vehicle;
            _currentSkin = skin;

            VehicleDataStruct data = DataManager.Data.VehiclesData
                .GetVehicleData(_currentVehicle);
            VehicleName.text = data.NameID;
            string vehicleName = vehicle.ToString();
            VehicleDetails.text = vehicleName;
            _localize.SetTerm(vehicleName);
            
            VehicleCostDataStruct costData = DataManager.Data.VehiclesPricesData
                .GetVehicleCostData(_currentVehicle);
            // Any positive coin price wins. Only a zero or negative coin price falls through to
            // the note price. SetPrice reads both fields, so they must be set before it runs.
            _isCurrency1 = costData.Cost1[skin] > 0;
            _purchasePrice = _isCurrency1 ? costData.Cost1[skin] : costData.Cost2[skin];

            SetPrice();
            
            VehicleImage.sprite = GarageSpriteReferences.GetVehicleImage(_currentVehicle, _currentSkin);
            VehicleImage.SetNativeSize();

            string countryOfOrigin = data.CountryOfOrigin;

            // A country code outside these six leaves the flag sprite as it already was.
            if (countryOfOrigin == "UK")
            {
                FlagBackground.sprite = UK;
            }
            else if (countryOfOrigin == "US")
            {
                FlagBackground.sprite = US;
            }
            else if (countryOfOrigin == "DE")
            {
                FlagBackground.sprite =  DE;
            }
            else if (countryOfOrigin == "IT")
            {
                FlagBackground.sprite =  IT;
            }
            else if (countryOfOrigin == "FR")
            {
                FlagBackground.sprite = FR;
            }
            else if (countryOfOrigin == "JP")
            {
                FlagBackground.sprite =  JP;
            }

            int topSpeed = data.TopSpeed;
            int minTS = DataManager.Data.MinPossibleSpeed;
            int maxTS = DataManager.Data.MaxPossibleSpeed;
            
            // Each bar is normalized as (value - min) / (max - min). For example, min 100, max 200
            // and top speed 150 give a half-full speed bar.
            topSpeed -= minTS;
            maxTS -= minTS;
            
            SpeedBar.fillAmount  = (float)topSpeed / (float) maxTS;

            float acceleration = data.Acceleration;
            float minAccel = DataManager.Data.MinPossibleAccel;
            float maxAccel = DataManager.Data.MaxPossibleAccel;
            
            acceleration -= minAccel;
            maxAccel -= minAccel;
            
            // Acceleration is inverted, so lower values fill more. With min 3, max 9 and a value
            // of 4.5, the fill is 1 - 1.5/6 = 0.75.
            AccelerationBar.fillAmount = 1 -acceleration / maxAccel;

            int weight = data.Weight;
            int minWeight = DataManager.Data.MinPossibleWeight;
            int maxWeight  = DataManager.Data.MaxPossibleWeight;

            weight -= minWeight;
            maxWeight -= minWeight;

            WeightBar.fillAmount = (float)weight / (float)maxWeight;   
            
            float style = DataManager.Data.VehicleStyleData.GetVehicleStyleData(_currentVehicle, _currentSkin);
            float minStyle = DataManager.Data.MinStyle;
            float maxStyle = DataManager.Data.MaxStyle;

            style -= minStyle;
            maxStyle -= minStyle;

            // Style comes per vehicle and skin, not from the vehicle data. It uses the same
            // min/max normalization as the other bars.
            StyleBar.fillAmount = style / maxStyle;
            
            
            

            // Input turns on immediately while the alpha fades in over half a second.
            _canvasGroup.interactable = true;
            _canvasGroup.blocksRaycasts = true; 
            
            _canvasGroup.DOFade(1f, 0.5f);
        }


        private void SetPrice()
        {
            // An owned skin shows only the select button. Otherwise the buy panel shows the price
            // and the coin or note icon chosen in Display.
            if (DataManager.Data.OwnedVehicles.IsOwned(_currentVehicle, _currentSkin))
            {
                SelectedButton.gameObject.SetActive(true);
                BuyPanel.SetActive(false);
            }
            else
            {
                SoftPurchaseHandler.Instance.vehicleBoughtButtonPressed(_currentVehicle, _currentSkin, 0, true);
                SelectedButton.gameObject.SetActive(false);
                BuyPanel.SetActive(true);
                _priceText.text = _purchasePrice.ToString();
                CurrencyImage.sprite = _isCurrency1 ? CoinSprite : NoteSprite;
                SetupPanelByPrice();
            }
        }

        private void SetupPanelByPrice()
        {
            _priceText.color = Color.white;
        }
        

        private void OnCarBought()
        {
            // Makes this vehicle and skin the current selection before the popup closes.
            DataManager.Data.CurrentSkin = _currentSkin;
            DataManager.Data.CurrentVehicle = _currentVehicle;
            Hide();
        }
        
        private void GoToShop()
        {
            
        }
        
        private void ReturnFromShop()
        {
            // Re-runs the ownership check, so a skin bought elsewhere switches from the buy panel
            // to the select button.
            SetPrice();
        }

        public void Hide()
        {
            // Interaction is turned off only once the 0.2 s fade finishes, and the spotlight
            // screen is disposed at that same point.
            _canvasGroup.DOFade(0f, 0.2f).OnComplete(() =>
            {
                _canvasGroup.interactable = false;
                _canvasGroup.blocksRaycasts = false;
                SpotLightScreen.Dispose();
            });
        }

        public void OnSelectedButtonPressed()
        {
            Hide();
        }
    }
}
