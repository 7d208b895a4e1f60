/*
 * Runs the player profile screen. PreStart loads the name, avatar icon and lifetime stats from
 * DataManager, and the name field's select, deselect and end-edit handlers manage the generated
 * suggestion, validation and the warning popup. Navigation buttons raise the static
 * OnLoadScreenButtonPressed with a target screen and then hide this one, so the screen switch
 * belongs to whoever listens.
 */
using Script.Base;
using Script.Data;
using Assets.Script.UI.Profile;
using DG.Tweening;
using Script.Services;
using Script.UI.Avatar;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Script.UI.Profile
{
    public class ProfilePage : ScreenBoilerPlate
    {
        public TMP_InputField PlayerName;
        public Image Icon;

        public TextMeshProUGUI CarsDestroyed;
        public TextMeshProUGUI TotalCost;
        public TextMeshProUGUI DistanceDriven;
        public TextMeshProUGUI DistanceFlown;
        public TextMeshProUGUI HighestSpeed;
        public TextMeshProUGUI VehiclesOwned;
        public TextMeshProUGUI StarsWon;
        public TextMeshProUGUI NitrosUsed;
        public CanvasGroup WarningPopUp;

        [SerializeField] private ProfilePageTutorial _profilePageTutorial;

        public delegate void LoadScreenButtonPressed(UIScreens sceneToLoad);

        /// <summary>
        /// The event is static, so subscribers hear every ProfilePage and stay referenced until
        /// they unsubscribe.
        /// </summary>
        public static event LoadScreenButtonPressed OnLoadScreenButtonPressed;

        public delegate void NameUpdated();

        public static event NameUpdated OnNameUpdated;

        private DataManager _dataManager;

        public override void PreStart()
        {
            _dataManager = Context.Instance.Get<DataManager>();
            
            CurrentScreen = UIScreens.ProfilePage;

            PlayerName.text = _dataManager.PlayerName;
            Icon.sprite = Context.Instance.Get<AvatarDataManager>().GetSprite(_dataManager.CurrentAvatar);
            // Removed again in OnDestroy; because the event is static, the handler would otherwise
            // keep calling into a destroyed page.
            AvatarPageController.OnAvatarChanged += OnAvatarChanged;

            // A name different from the default placeholder counts as already chosen and is
            // locked. Otherwise the field shows the generated suggestion and the warning popup is
            // reset.
            if (_dataManager.PlayerName != _dataManager.DefaultPlayerName)
            {
                PlayerName.interactable = false;
            }
            else
            {
                PlayerName.text = _dataManager.DefaultGeneratedName;
                BackButtonPressedExtra();
            }
            
            // Tells the tutorial whether a name has already been set.
            _profilePageTutorial.Init(_dataManager.PlayerName != _dataManager.DefaultPlayerName);

            // "N0" adds group separators and drops decimals: 1234567 becomes "1,234,567" under an
            // English culture.
            var formattedString = _dataManager.Stats.GetStat(Stats_SO.StatOffsets.CarsDestroyed).ToString("N0");//Format with comma
            CarsDestroyed.text = formattedString;

            formattedString = _dataManager.Stats.GetStat(Stats_SO.StatOffsets.TotalCost).ToString("N0");//Format with comma
            TotalCost.text = _dataManager.Stats.GetPrefix(Stats_SO.StatOffsets.TotalCost) + formattedString;
            
            formattedString = _dataManager.Stats.GetStat(Stats_SO.StatOffsets.DistanceDriven).ToString("N0");//Format with comma
            DistanceDriven.text = formattedString + _dataManager.Stats.GetSurfix(Stats_SO.StatOffsets.DistanceDriven);
            
            formattedString = _dataManager.Stats.GetStat(Stats_SO.StatOffsets.DistanceFlown).ToString("N0");//Format with comma
            DistanceFlown.text = formattedString + _dataManager.Stats.GetSurfix(Stats_SO.StatOffsets.DistanceFlown);
            
            // Unlike the values above, the highest speed is appended without "N0" formatting.
            HighestSpeed.text = _dataManager.Stats.GetStat(Stats_SO.StatOffsets.HighestSpeed) + _dataManager.Stats.GetSurfix(Stats_SO.StatOffsets.HighestSpeed);
            VehiclesOwned.text = _dataManager.Stats.GetStat(Stats_SO.StatOffsets.VehiclesOwned).ToString();
            StarsWon.text = _dataManager.Stats.GetStat(Stats_SO.StatOffsets.StarsWon).ToString();
            NitrosUsed.text = _dataManager.Stats.GetStat(Stats_SO.StatOffsets.NitrosUsed).ToString();

            // The warning popup starts invisible and does not block clicks until a rejected name
            // fades it in.
            WarningPopUp.interactable = false;
            WarningPopUp.blocksRaycasts = false;
            WarningPopUp.alpha = 0;
        }

        public override void BackButtonPressedExtra()
        {
            WarningPopUp.interactable = false;
            WarningPopUp.blocksRaycasts = false;
            WarningPopUp.alpha = 0;
        }


        public void OnShopButtonPressed()
        {
            AnalyticsHandler.Instance.Log("ShopSelected", "Profile", "1");

            // Set before the event is raised, so handlers already see the flag as true.
            MenuManager.Instance.IsShopShortCut = true;

            if (OnLoadScreenButtonPressed != null)
            {
                OnLoadScreenButtonPressed(UIScreens.Shop);
            }

            HideScreen();
        }

        public void OnSettingsButtonPressed()
        {
            AnalyticsHandler.Instance.Log("SettingsSelected", "Profile", "1");

            if (OnLoadScreenButtonPressed != null)
            {
                OnLoadScreenButtonPressed(UIScreens.Settings);
            }

            HideScreen();
        }

        /// <summary>
        /// Acts only when the text differs from the generated suggestion. A valid name is saved,
        /// logged and announced through OnNameUpdated; an invalid one is replaced by the suggestion
        /// while the warning fades in over 0.2 s.
        /// </summary>
        public void OnEndEdit()
        {
            if (PlayerName.text != _dataManager.DefaultGeneratedName)//If player enters something different to the default name then update the datamanager
            {
                if (_dataManager.InputVerifier.IsValid(PlayerName.text))//Name was ok - continue
                {
                    _dataManager.PlayerName = PlayerName.text;

                    AnalyticsHandler.Instance.Log("PlayerSetName");

                    if (OnNameUpdated != null)
                    {
                        OnNameUpdated();
                    }
                }
                else//Name was inapropriate - show popup
                {
                    PlayerName.text = _dataManager.DefaultGeneratedName;

                    WarningPopUp.interactable = true;
                    WarningPopUp.blocksRaycasts = true;
                    WarningPopUp.DOFade(1, 0.2f);
                }
            }
        }

        public void OnSelect()
        {
            // Clears the generated suggestion on focus so the player types into an empty field.
            if (PlayerName.text == _dataManager.DefaultGeneratedName)
            {
                PlayerName.text = "";
            }

            _profilePageTutorial.OnNameSetted();
        }

        public void OnDeselect()
        {
            // Restores the suggestion if the field was left empty; a typed name tells the tutorial
            // the step is done.
            if (string.IsNullOrEmpty(PlayerName.text))
            {
                PlayerName.text = _dataManager.DefaultGeneratedName;
            }
            else
            {
                              _profilePageTutorial.OnNameSetted();
            }
        }

        public void OnWarningPopUpClosed()
        {
            // Input is switched off only after the fade-out completes.
            WarningPopUp.DOFade(0, 0.2f).OnComplete(() =>
            {
                WarningPopUp.interactable = false;
                WarningPopUp.blocksRaycasts = false;
            });
        }

        public void OnFBButtonPressed()
        {
        }

        /// <summary>
        /// Records this screen in ScreenHistory and resets the warning popup at once. It then
        /// disables input immediately and fades out over 0.2 s before turning the canvas off.
        /// </summary>
        void HideScreen()
        {
            ScreenHistory.Instance.AddToHistory(CurrentScreen);

            CoverAllCanvas.Instance.FadeUp();

            WarningPopUp.alpha = 0;
            WarningPopUp.interactable = false;
            WarningPopUp.blocksRaycasts = false;

            CanvasGroup.interactable = false;
            CanvasGroup.blocksRaycasts = false;

            CanvasGroup.DOFade(0, 0.2f).OnComplete(() =>
            {
                Canvas.enabled = false;
            });
        }

        public void OnAvatarChangeButton()
        {
            OnLoadScreenButtonPressed?.Invoke(UIScreens.Avatar);
            HideScreen();
        }

        private void OnAvatarChanged(AvatarDataManager avatarDataManager, int index)
        {
            Icon.sprite = avatarDataManager.GetSprite(index);
        }

        private void OnDestroy()
        {
            AvatarPageController.OnAvatarChanged -= OnAvatarChanged;
        }
    }
}
