/*
 * Runs the garage screen, which has two scrollable lists of vehicle buttons: every vehicle skin,
 * and the skins the player owns. Init builds both lists once, moves a glow marker onto the current
 * vehicle and fades the screen in. Static events from the vehicle buttons and the details pop-up
 * drive the rest: opening a pop-up dims and locks the list, selecting stores the choice in
 * DataManager, and buying adds a button to the owned list. Leaving for the shop, settings, play or
 * back goes through hideScreen, which blocks input, fades out and then disables the canvas.
 */
using Script.Base;
using Script.Services;
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using TMPro;

namespace Script.UI.Garage
{
    public class GarageScreen : ScreenBoilerPlate
    {
        public delegate void LoadScreenButtonPressed(UIScreens sceneToLoad);
        public static event LoadScreenButtonPressed OnLoadScreenButtonPressed;
    
        public delegate void SelectedVehicleChanged();
        public static event SelectedVehicleChanged OnSelectedVehicleChanged;

        public GarageSpriteReferences GarageSpriteReferences;
        public GarageVehicleButton GarageButton;
        /// <summary>
        /// Every vehicle and skin in SortingOrder, sized from the sprite references' total count.
        /// </summary>
        private GarageVehicleButton[] _allStorage;
    
        [Header("Scroller Properties")]
        public CanvasGroup AllScrollRectCanvasGroup;
        public ScrollRect AllScrollRect;

        /// <summary>
        /// Set in popUpOpened and used by vehicleBought, so a purchase must follow a pop-up opened
        /// from a button.
        /// </summary>
        private GarageVehicleButton PressedVehicleButton;

        public RectTransform AllScrollerHolder;
        public RectTransform MyScrollerHolder;

        [SerializeField] private Transform _allGlow;
        [SerializeField] private Transform _myGlow;
        [Header("Info Properties")]
        public GameObject Currency1Holder;
        public GameObject Currency2Holder;
        public GameObject SettingsButton;

        [Header("Switch screen properties")]
        [SerializeField] private Button _switchScreenButton;
        [SerializeField] private Sprite _allSprite;
        [SerializeField] private Sprite _mySprite;
        [SerializeField] private GameObject _allTextObject;
        [SerializeField] private GameObject _myTextObject;
        /// <summary>
        /// Only the owned skins; replaced in plotColumns and added to after each purchase.
        /// </summary>
        private List<GarageVehicleButton> _myStorage = new List<GarageVehicleButton>();
        private bool _allCarsToShow = true;

        private bool _usingPlayButton;

        private bool _isInited = false;
        public IReadOnlyCollection<GarageVehicleButton> AllStorage => _allStorage;
        public IReadOnlyCollection<GarageVehicleButton> MyStorage => _myStorage;
        public bool UsingPlayButton => _usingPlayButton;
        public bool IsInited => _isInited;

        public override void PreStart()
        {
            CurrentScreen = UIScreens.Garage;

            // The currency and settings buttons are hidden while the screen is in play-button
            // mode.
            Currency1Holder.SetActive(!_usingPlayButton);
            Currency2Holder.SetActive(!_usingPlayButton);
            SettingsButton.SetActive(!_usingPlayButton);
        }
        public override void OnEnableExtra()
        {
            // Each subscription here must have a matching removal in OnDisableExtra, or handlers
            // pile up on the static events.
            GarageVehicleButton.OnVehicleIcondButtonPressed += popUpOpened;
            GarageDetailsPopUp.OnGaragePopUpCloseButtonPressed += popUpclosed;
            GarageDetailsPopUp.OnVehicleSelectedButtonPressed += vehicleSelected;
            GarageDetailsPopUp.OnVehicleBoughtButtonPressed += vehicleBought;
            BackButton.OnBackButtonPressed += OnBackButtonPressed;
        }

        public override void OnDisableExtra()
        {
            GarageVehicleButton.OnVehicleIcondButtonPressed -= popUpOpened;
            GarageDetailsPopUp.OnGaragePopUpCloseButtonPressed -= popUpclosed;
            GarageDetailsPopUp.OnVehicleSelectedButtonPressed -= vehicleSelected;
            GarageDetailsPopUp.OnVehicleBoughtButtonPressed -= vehicleBought;
            BackButton.OnBackButtonPressed -= OnBackButtonPressed;
        }

        public void OnShopPressed()
        {
            AnalyticsHandler.Instance.Log("ShopSelected", "GarageScreen", "1");
            // The shortcut flag is set before the load event is raised, so its handlers can see
            // it.
            MenuManager.Instance.IsShopShortCut = true;
            OnLoadScreenButtonPressed?.Invoke(UIScreens.Shop);

            hideScreen();
        }

        public void OnSettingsPressed()
        {
            AnalyticsHandler.Instance.Log("SettingsSelected", "GarageScreen", "1");

            OnLoadScreenButtonPressed?.Invoke(UIScreens.Settings);

            hideScreen();
        }

        public void DisplayPopUpPlayButtonPressed()
        {
            hideScreen();
        
            MenuManager.Instance.LeaveGarage();
        }

        private void OnBackButtonPressed(UIScreens screenType, UIScreens callingScreen)
        {
            // The back event is shared by screens, so it is ignored unless it names this screen.
            if (screenType != CurrentScreen) return;
            hideScreen();
        }
    
        private void hideScreen()
        {
            // A normal exit records the garage in the screen history; in play-button mode the
            // splash screen is requested instead.
            if (!_usingPlayButton)
                ScreenHistory.Instance.AddToHistory(CurrentScreen);
            else
                CoverAllCanvas.Instance.ShowSplashScreen = true;

            // Input is turned off before the 0.2 second fade, so taps during the fade do nothing;
            // the canvas is only disabled once the fade ends.
            CanvasGroup.interactable = false;
            CanvasGroup.blocksRaycasts = false;

            CoverAllCanvas.Instance.FadeUp();
            CanvasGroup.DOFade(0f, 0.2f).OnComplete(() =>
            {
                Canvas.enabled = false;
            });
        }

        public override void Init()
        {
            Debug.Log("garage? = " + DataManager.Data.HasViewedGarage);
            Canvas.enabled = true;
            
            // The buttons and the switch listener are set up only on the first Init, so opening
            // the screen again does not add duplicates.
            if (!_isInited)
            {
                plotColumns();
                _isInited = true;
                
                _switchScreenButton.onClick.AddListener(SwitchScreen);
            }
            
            // Moves the glow onto the stored vehicle. It also logs a VehicleSelected event and
            // raises OnSelectedVehicleChanged on each Init.
            vehicleSelected(DataManager.Data.CurrentVehicle, DataManager.Data.CurrentSkin);

            
            // Input comes back only after the fade-in finishes.
            CanvasGroup.DOFade(1f, 0.2f).OnComplete(() =>
            {
                CanvasGroup.interactable = true;
                CanvasGroup.blocksRaycasts = true;
            });
            
            DataManager.Data.HasViewedGarage = true;
            
        }

        private void vehicleSelected(Vehicles vehicle, int skin)
        {
            DataManager.Data.CurrentVehicle = vehicle;
            DataManager.Data.CurrentSkin = skin;

            AnalyticsHandler.Instance.Log("VehicleSelected", vehicle.ToString(), skin.ToString());

            // The glow goes to the first button matching both vehicle and skin. SetAsFirstSibling
            // puts it behind the button's other children, and the zero local position centres it
            // on the button.
            foreach (var storage in _allStorage)
            {
                if (storage.Vehicle == vehicle && storage.CurrentSkin == skin)
                {
                    _allGlow.SetParent(storage.transform);
                    _allGlow.SetAsFirstSibling();
                    _allGlow.localPosition = Vector3.zero;
                    break;
                }
            }

            foreach (var storage in _myStorage)
            {
                if (storage.Vehicle == vehicle && storage.CurrentSkin == skin)
                {
                    _myGlow.SetParent(storage.transform);
                    _myGlow.SetAsFirstSibling();
                    _myGlow.localPosition = Vector3.zero;
                    break;
                }
            }

            // Selecting also closes the pop-up state, so the list is usable again.
            popUpclosed();
            OnSelectedVehicleChanged?.Invoke();
        }

        /// <summary>
        /// Dims the list to 70% alpha and stops scrolling and input so the details pop-up is the
        /// only thing that reacts.
        /// </summary>
        private void popUpOpened(Vehicles vehicle, int skin, GarageVehicleButton buttonRef)
        {
            PressedVehicleButton = buttonRef;
            AllScrollRect.enabled = false;
            AllScrollRectCanvasGroup.interactable = false;
            AllScrollRectCanvasGroup.blocksRaycasts = false;
            AllScrollRectCanvasGroup.alpha = 0.7f;
        }

        private void popUpclosed()
        {
            AllScrollRectCanvasGroup.interactable = true;
            AllScrollRectCanvasGroup.blocksRaycasts = true;
            AllScrollRectCanvasGroup.alpha = 1f;
            AllScrollRect.enabled = true;
        }

        private void vehicleBought(Vehicles vehicle, int skin, int cost, bool isCurrency1)
        {
            // Updates the button the pop-up was opened from, then adds a fresh button for the new
            // skin at the end of the owned list.
            PressedVehicleButton.VehiclePurchased();
            popUpclosed();

            //instantiate button in MyScroller
            var button = Instantiate(GarageButton, MyScrollerHolder);
            button.Init(GarageSpriteReferences, vehicle, skin);

            _myStorage.Add(button);
        }

        private void plotColumns()
        {
        
            // Buttons are created in SortingOrder, with all skins of a vehicle in a row. For
            // example, vehicles with 3 and 2 skins fill indices 0 to 4 of a 5-slot array.
            var vehicleData = DataManager.Data.VehiclesData.GetAllVehicleData().OrderBy(e => e.SortingOrder);
            // The array length comes from the sprite references while the loop walks the vehicle
            // data, so both sources must list the same vehicles and skin counts.
            _allStorage = new GarageVehicleButton[GarageSpriteReferences.GetTotalNumberOfVehicles()];
            _myStorage = new List<GarageVehicleButton>(_allStorage.Length);
            int index = 0;
            foreach (var data in vehicleData)
            {
                // The sprite lookup is a Dictionary, so a vehicle in the data with no sprite entry
                // throws here.
                int totalSkins = GarageSpriteReferences.GetNumberOfVehicleSkins(data.enumID);
                for (int i = 0; i < totalSkins; i++)
                {
                    //instantiate button in All Scroller
                    var button = Instantiate(GarageButton, AllScrollerHolder);

                    button.Init(GarageSpriteReferences,data.enumID, i);
                    _allStorage[index] = button;
                    index++;

                    //if the vechile is owned instatiate also in my scroller
                    if (DataManager.Data.OwnedVehicles.IsOwned(data.enumID, i))
                    {
                        // The owned copy is cloned from the button just created and then
                        // initialised again for the owned list.
                        button = Instantiate(button, MyScrollerHolder);
                        button.Init(GarageSpriteReferences,data.enumID, i);
                        _myStorage.Add(button);
                        // Forces the layout to update right away, so the new owned button gets its
                        // size and position without waiting for the next layout pass.
                        MyScrollerHolder.ForceUpdateRectTransforms();
                        button.GetComponent<RectTransform>().ForceUpdateRectTransforms();
                    }
                }
            }
        }
    
        private void SwitchScreen()
        {
            // The flag starts true, so the first press switches to the owned list.
            _allCarsToShow = !_allCarsToShow;
            AllScrollerHolder.gameObject.SetActive(_allCarsToShow);
            MyScrollerHolder.gameObject.SetActive(!_allCarsToShow);
            _myTextObject.SetActive(!_allCarsToShow);
            _allTextObject.SetActive(_allCarsToShow);
            // One ScrollRect serves both lists; its content is pointed at whichever holder is now
            // visible.
            AllScrollRect.content = _allCarsToShow ? AllScrollerHolder : MyScrollerHolder;
            _switchScreenButton.GetComponent<Image>().sprite = _allCarsToShow ? _allSprite : _mySprite;
        }
    }
}
