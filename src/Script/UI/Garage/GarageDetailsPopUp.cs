/*
 * Shows a vehicle details pop-up whenever a GarageVehicleButton raises its icon event, but only
 * while this object is enabled, because the handler is attached in OnEnable and removed in
 * OnDisable. display fills in the name, the localized description, the image, the flag, the set of
 * buttons (which depends on ownership, with a discounted price when the vehicle isn't owned) and
 * four normalized stat bars, then fades a CanvasGroup in. display stores the vehicle, skin, price,
 * currency and affordability in fields. The button handlers read those fields back, hide the
 * pop-up and raise static events to select, buy, play or close. Awake must run before display,
 * since it fetches the CanvasGroup, the Localize component and the DiscountManager.
 */
using System;
using DG.Tweening;
using Script.Data;
using Script.Services;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Script.UI.Garage
{
    public class GarageDetailsPopUp : MonoBehaviour
    {
        /// <summary>
        /// Raised by both the select button and the play button, with the vehicle and skin last
        /// passed to display.
        /// </summary>
        public delegate void VehicleSelectedButtonPressed(Vehicles vehicle,  int skin);
        public static event VehicleSelectedButtonPressed OnVehicleSelectedButtonPressed;

        /// <summary>
        /// The cost carried is the price after any discount; isCurrency1 tells listeners which
        /// currency to charge.
        /// </summary>
        public delegate void VehicleBoughtButtonPressed(Vehicles vehicle, int skin, int cost, bool isCurrency1);
        public static event VehicleBoughtButtonPressed OnVehicleBoughtButtonPressed;

        public delegate void GaragePopUpCloseButtonPressed();
        public static event GaragePopUpCloseButtonPressed OnGaragePopUpCloseButtonPressed;



        //inspector
        public GarageSpriteReferences GarageSpriteReferences;
        public Image VehicleImage;
        public TextMeshProUGUI VehicleName, VehicleDetails;
        /// <summary>
        /// Taken from the VehicleDetails object in Awake; display sets its term so the description
        /// is localized.
        /// </summary>
        I2.Loc.Localize _localize;

        public TextMeshProUGUI PriceData;
        public Image PriceImage;
        /// <summary>
        /// Index 0 is shown for currency 1 prices and index 1 for currency 2 prices, chosen by
        /// _isCurrency1.
        /// </summary>
        public Sprite[] CurrencySprites = new Sprite[2];

        [Header("Buttons")]
        public Button SelectedButton;
        public Button BuyButton, PlayButton;


        [Header("Bars")]
        public Image SpeedBar;
        public Image AccelerationBar;
        public Image WeightBar;
        public Image StyleBar;

        [Header("Background Sprites")]
        public Image FlagBackground;
        /// <summary>
        /// Chosen by the CountryOfOrigin string in display; an origin other than these six leaves
        /// the previous flag sprite in place.
        /// </summary>
        public Sprite UK, US, DE, IT, FR, JP;

        [Header("GarageScreen Ref")]
        public GarageScreen GarageScreen;

        //vars
        int _currentSkin;
        /// <summary>
        /// Refreshed only when the displayed vehicle isn't owned, which is also the only case in
        /// which the buy button that reads it is shown.
        /// </summary>
        int _purchasePrice;
        bool _isCurrency1;
        Vehicles _currentVehicle = 0;
        /// <summary>
        /// Parsed from the country-of-origin string; when Enum.TryParse fails, it leaves the
        /// default enum value here.
        /// </summary>
        CarDiscount _carDiscount;
        CanvasGroup _canvasGroup;

        private DiscountManager _discountManager;
        private bool _canAfford = false;


        //lifecycle
        void Awake()
        {
            // Starts fully transparent and ignores clicks and raycasts, so the pop-up sits
            // invisible until display fades it in.
            _canvasGroup = GetComponent<CanvasGroup>();
            _canvasGroup.alpha = 0f;
            _canvasGroup.interactable = false;
            _canvasGroup.blocksRaycasts = false;

            _localize = VehicleDetails.GetComponent<I2.Loc.Localize>();

            _discountManager = Base.Context.Instance.Get<DiscountManager>();
        }

        void OnEnable()
        {
            // The button's third argument is ignored by display; only the vehicle and skin are
            // used.
            GarageVehicleButton.OnVehicleIcondButtonPressed += display;
        }

        void OnDisable()
        {
            GarageVehicleButton.OnVehicleIcondButtonPressed -= display;
        }

        //methods
        void display(Vehicles vehicle, int skin, GarageVehicleButton ignored)
        {
            // Stored so that the button handlers act on the vehicle and skin shown most recently.
            _currentVehicle = vehicle;
            _currentSkin = skin;
            AnalyticsHandler.Instance.Log("VehicleDetailsViewed",vehicle.ToString(), skin.ToString());
            //we need to grab the vehicle details from data handler
            VehicleDataStruct dataStruct = DataManager.Data.VehiclesData.GetVehicleData(_currentVehicle); //outputs vehicle data at given skin for the vehicles panel

            //pop up
            VehicleName.text = dataStruct.NameID;

            // The enum name serves both as placeholder text and as the localization term key
            // applied to the description's Localize component.
            string _LocID = vehicle.ToString();
            VehicleDetails.text = _LocID;
            _localize.SetTerm(_LocID);

            //sprite
            VehicleImage.sprite = GarageSpriteReferences.GetVehicleImage(_currentVehicle, _currentSkin);
            // Resizes the image to the new sprite's native pixel size, since vehicle sprites can
            // differ in size.
            VehicleImage.SetNativeSize();

            //country flag (CarDiscount)
            string _countryOrigin = dataStruct.CountryOfOrigin;
            // The success result is ignored; a failed parse simply means the discount lookup below
            // uses the default enum value.
            Enum.TryParse(_countryOrigin, out _carDiscount);
            switch (_countryOrigin)
            {
                case ("UK"):
                    FlagBackground.sprite = UK;
                    break;

                case ("US"):
                    FlagBackground.sprite = US;
                    break;

                case ("DE"):
                    FlagBackground.sprite = DE;
                    break;

                case ("IT"):
                    FlagBackground.sprite = IT;
                    break;

                case ("FR"):
                    FlagBackground.sprite = FR;
                    break;

                case ("JP"):
                    FlagBackground.sprite = JP;
                    break;
            }

            //buttons
            DataManager.Data.OwnedVehicles.IsUnlocked(_currentVehicle, _currentSkin);

            // Ownership decides the buttons: owned vehicles get Select, or Play in place of Select
            // when the garage is in play-button mode; unowned vehicles get Buy plus a price.
            bool _isOwned = DataManager.Data.OwnedVehicles.IsOwned(_currentVehicle, _currentSkin);

            //check if its a shortcut garage
            bool _isPlayButton = GarageScreen.UsingPlayButton;

            //by default, we always want the selected button to be on (if a vehicle is owned, unlocked is irrelevant)
            SelectedButton.gameObject.SetActive(_isOwned);

            // Owned vehicles hide the price. In play-button mode the Select button activated just
            // above is switched back off, so only Play remains.
            if (_isOwned) //in both cases buy button is false, and play is updated so that during gameShortcut we can call the play button and go straight into a level
            {
                BuyButton.gameObject.SetActive(false);
                PriceImage.gameObject.SetActive(false);
                if (_isPlayButton)
                {
                    SelectedButton.gameObject.SetActive(false);
                    PlayButton.gameObject.SetActive(true);
                }
                else
                {
                    PlayButton.gameObject.SetActive(false);

                }
            }
            else
            {
                SelectedButton.gameObject.SetActive(false);
                PlayButton.gameObject.SetActive(false);
                BuyButton.gameObject.SetActive(true);

                //we need to show the price too
                VehicleCostDataStruct priceStruct = DataManager.Data.VehiclesPricesData.GetVehicleCostData(_currentVehicle);
                // A positive currency 1 cost means the skin is sold for currency 1; a zero or
                // negative value falls through to the currency 2 cost for that skin.
                _purchasePrice = priceStruct.Cost1[_currentSkin];

                float _discount = 0f;
                if (_purchasePrice > 0)
                {
                    _isCurrency1 = true;
                    if (_discountManager.GetCarDiscount(_carDiscount, out _discount))
                    {
                        // The cast truncates the reduction itself. For example, a price of 999
                        // with a 0.25 discount gives a reduction of 249.75, cut to 249, leaving a
                        // price of 750.
                        _purchasePrice -= (int)(_purchasePrice * _discount);
                    }
                    // Affordability is checked against the discounted price, and the buy handler
                    // relies on this flag.
                    _canAfford = SoftPurchaseHandler.Instance.CanAffordCurrency1(_purchasePrice);
                }
                else
                {
                    _purchasePrice = priceStruct.Cost2[_currentSkin];
                    if (_discountManager.GetCarDiscount(_carDiscount, out _discount))
                    {
                        _purchasePrice -= (int)(_purchasePrice * _discount);
                    }
                    _isCurrency1 = false;
                    _canAfford = SoftPurchaseHandler.Instance.CanAffordCurrency2(_purchasePrice);
                }

                
                PriceImage.gameObject.SetActive(true);


                PriceImage.sprite = _isCurrency1 ? CurrencySprites[0] : CurrencySprites[1]; //Import right coin!

                // The displayed number is the discounted price, which is also the amount sent with
                // the buy event.
                PriceData.text = _purchasePrice.ToString(); //Import price
            }


            //- - - - - - - - - - - -- - - - - - - - -   - - - - - - - - - - - - - - - - - - - - - - 

            //stat bars
            //divide by the largest
            int _topSpeed = dataStruct.TopSpeed;
            int _topSpeedMin = DataManager.Data.MinPossibleSpeed;
            int _topSpeedMax = DataManager.Data.MaxPossibleSpeed;
            _topSpeed -= _topSpeedMin;
            _topSpeedMax -= _topSpeedMin;
            // Maps the value into the 0–1 range between min and max. For example, a speed of 150
            // with min 100 and max 200 gives 50 / 100 = 0.5.
            SpeedBar.fillAmount = (float)_topSpeed / (float)_topSpeedMax;


            float _acceleration = dataStruct.Acceleration;
            float _accelerationMin = DataManager.Data.MinPossibleAccel;
            float _accelerationMax = DataManager.Data.MaxPossibleAccel;
            _acceleration -= _accelerationMin;
            _accelerationMax -= _accelerationMin;
            // Inverted, so a smaller acceleration value fills more of the bar. For example, 4 with
            // min 2 and max 10 gives 1 − 2 / 8 = 0.75.
            AccelerationBar.fillAmount = 1f - (_acceleration / _accelerationMax);


            int _weight = dataStruct.Weight;
            int _weightMin = DataManager.Data.MinPossibleWeight;
            int _weightMax = DataManager.Data.MaxPossibleWeight;
            _weight -= _weightMin;
            _weightMax -= _weightMin;
            // Same min-to-max normalization as speed; the float casts keep the integer division
            // from truncating to 0.
            WeightBar.fillAmount = (float)_weight / (float)_weightMax;

            //style lives in its own data, per vehicle and skin
            float _style = DataManager.Data.VehicleStyleData.GetVehicleStyleData(_currentVehicle, _currentSkin);
            float _styleMin = DataManager.Data.MinStyle;
            float _styleMax = DataManager.Data.MaxStyle;
            _style -= _styleMin;
            _styleMax -= _styleMin;
            // Style is normalized like the other stats, but it reads the per-skin value rather
            // than the per-vehicle data.
            StyleBar.fillAmount = _style / _styleMax;

            //- - - - - - - - - - - -- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - 

            //show the "pop up"
            _canvasGroup.interactable = true;
            _canvasGroup.blocksRaycasts = true;
            _canvasGroup.DOFade(1f, .2f);

        }

        public void Hide() //public so MB can call it
        {
            // Clicks and raycasts are switched off only after the fade-out completes, so the
            // pop-up still catches input during those 0.2 s.
            _canvasGroup.DOFade(0f, .2f).OnComplete(()=> {
                _canvasGroup.interactable = false;
                _canvasGroup.blocksRaycasts = false;
            });
        }

        //button connections
        public void OnSelectedButtonPressed()
        {
            //set this vehicle to selected
            Hide();
            // Hides first, then raises the event with the vehicle and skin kept from display.
            OnVehicleSelectedButtonPressed?.Invoke(_currentVehicle, _currentSkin);
        }

        public void OnBuyButtonPressed()
        {
            // Without enough funds, nothing but a debug log happens: no hide and no event.
            if (_canAfford)
            {
                AnalyticsHandler.Instance.Log("VehicleBought", _currentVehicle.ToString(), _currentSkin.ToString());
                Hide();
                OnVehicleBoughtButtonPressed?.Invoke(_currentVehicle, _currentSkin, _purchasePrice, _isCurrency1);
            }
            else
            {
                Debug.Log("can't afford it");
            }
        }

        public void OnPlayButtonPressed()
        {
            Hide();
            // Raises the same select event as the Select button, then tells GarageScreen to go on
            // to play.
            OnVehicleSelectedButtonPressed?.Invoke(_currentVehicle, _currentSkin);
            GarageScreen.DisplayPopUpPlayButtonPressed();
        }

        public void OnCloseButtonPressed()
        {
            Hide();
            // The close event carries no data, because the pop-up's fields are only meaningful
            // while it is shown.
            OnGaragePopUpCloseButtonPressed?.Invoke();
        }
    }
}
