/*
 * Runs the shop's storefront and its sub-panels. Each category button sets CurrentShopLevel, logs
 * an analytics event and swaps the real back button for a fake one. The fake back button restores
 * the real one and closes whichever panel CurrentShopLevel names. The real back button, through
 * the static BackButton event, hides the whole shop. Opening settings also hides the shop, after
 * raising OnLoadScreenButtonPressed.
 */
using DG.Tweening;
using Script.UI.Shop.Arena;
using Script.UI.Shop.Promos;
using UnityEngine;
using UnityEngine.UI;

namespace Script.UI.Shop
{
    public class ShopScreen : ScreenBoilerPlate
    {
        public BoostsScreen BoostsScreen;
        public ArenaShopScreen ArenaShopScreen;
        public PromoScreen PromoScreen;
        
        public Button BackButtonRef;
        public Button FakeBackButtonRef;
        
        public delegate void LoadScreenButtonPressed( UIScreens sceneToLoad);
        public static event LoadScreenButtonPressed OnLoadScreenButtonPressed;

        public ShopLevel CurrentShopLevel;
        public GameObject TutorialPopup;

        /// <summary>
        /// StoreFront is the top level; the other values name the open sub-panel.
        /// </summary>
        public enum ShopLevel
        {
            StoreFront,

            Currency,
            Boosts,
            Arena,
            Promos
        }

        public override void PreStart()
        {
            CurrentScreen = UIScreens.Shop;
            CurrentShopLevel = ShopLevel.StoreFront;
            
            BackButtonRef.gameObject.SetActive(true); 
            FakeBackButtonRef.gameObject.SetActive(false);

            // The tutorial popup is hidden if either the garage or the shop was viewed before, and
            // otherwise left as it is. HasViewedShop is set afterwards, so every later visit hides
            // it.
            if (DataManager.Data.HasViewedGarage)
            {
                TutorialPopup.gameObject.SetActive(false);
            }
            
            if (DataManager.Data.HasViewedShop)
            {
                TutorialPopup.gameObject.SetActive(false);
            }

            DataManager.Data.HasViewedShop = true;
            Debug.Log("Has Viewed Shop = " + DataManager.Data.HasViewedShop);
        }

        public override void OnEnableExtra()
        {
            // Subscribed only while enabled; OnDisableExtra removes it.
            BackButton.OnBackButtonPressed += OnBackButtonPressed;
        }

        public override void OnDisableExtra()
        {
            BackButton.OnBackButtonPressed -= OnBackButtonPressed;
        }

        public void OnCurrencyButtonPressed()
        {
            // Currency opens no panel here, so at this level the fake back button only restores
            // the buttons.
            BackButtonRef.gameObject.SetActive(false);
            FakeBackButtonRef.gameObject.SetActive(true);
            AnalyticsHandler.Instance.Log("ShopScreen", "Currency", "1");
            CurrentShopLevel = ShopLevel.Currency;
        }

        public void OnBoostsButtonPressed()
        {
            BackButtonRef.gameObject.SetActive(false);
            FakeBackButtonRef.gameObject.SetActive(true);
            AnalyticsHandler.Instance.Log("ShopScreen", "Boosts", "1");
            CurrentShopLevel = ShopLevel.Boosts;
            BoostsScreen.Display();
        }

        public void OnArenaButtonPressed()
        {
            BackButtonRef.gameObject.SetActive(false);
            FakeBackButtonRef.gameObject.SetActive(true);
            AnalyticsHandler.Instance.Log("ShopScreen", "Arena", "1");
            CurrentShopLevel = ShopLevel.Arena;
            ArenaShopScreen.Display();
        }

        public void OnPromosButtonPressed()
        {
            BackButtonRef.gameObject.SetActive(false);
            FakeBackButtonRef.gameObject.SetActive(true);
            AnalyticsHandler.Instance.Log("ShopScreen", "Promos", "1");
            CurrentShopLevel = ShopLevel.Promos;
            PromoScreen.Display();
        }

        public void OnSettingsButtonPressed()
        {
            AnalyticsHandler.Instance.Log("SettingsSelected", "Shop", "1");

            // Listeners are told before the shop starts hiding.
            if (OnLoadScreenButtonPressed != null)
            {
                OnLoadScreenButtonPressed(UIScreens.Settings);
            }
            
            hideScreen();
        }

        public void OnFakeBackButtonPressed()
        {
            BackButtonRef.gameObject.SetActive(true);
            FakeBackButtonRef.gameObject.SetActive(false);
            if(CurrentShopLevel != ShopLevel.Currency)
            {
                if (CurrentShopLevel == ShopLevel.Boosts)
                {
                    BoostsScreen.OnCloseButtonPressed();
                    return;
                }
                if (CurrentShopLevel == ShopLevel.Arena)
                {
                    ArenaShopScreen.OnCloseButtonPressed();
                    return;
                }
                if (CurrentShopLevel == ShopLevel.Promos)
                {
                    PromoScreen.OnCloseButtonPressed();
                }
            }
        }

        private void OnBackButtonPressed(UIScreens screenType, UIScreens callingScreen)
        {
            // The event is raised for any screen; only this screen's own type hides it.
            if (screenType == CurrentScreen)
            {
                hideScreen();
            }
        }

        private void hideScreen()
        {
            // Shortcut visits to the shop are not added to the screen history.
            if (!MenuManager.Instance.IsShopShortCut)
            {
                ScreenHistory.Instance.AddToHistory(CurrentScreen);
            }

            CoverAllCanvas.Instance.FadeUp();

            // Interaction and raycasts are turned off only after the 0.2 second fade finishes.
            CanvasGroup.DOFade(0.0f, 0.2f)
                .OnComplete(() =>
                {
                    Canvas.enabled = false;
                    CanvasGroup.interactable = false;
                    CanvasGroup.blocksRaycasts = false;
                });
        }
    }
}
