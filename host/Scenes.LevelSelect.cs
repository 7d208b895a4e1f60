// The level select screen with the menu progress: XP bar, daily reward, currencies, challenges, discounts.
using Script.UI;
using Script.UI.Ads;
using Script.UI.Challenges;
using Script.UI.LevelSelect;
using Script.UI.PlayerCurrencyBar;
using Script.UI.PlayerXPBar;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

namespace GameHost
{
    public static partial class Scenes
    {
        /// <summary>
        /// Every part built here hangs under the screen's transform, and the screen reaches each
        /// part later through the component reference stored in its fields. For private fields, the
        /// reference goes through Set with the field name as a string.
        /// </summary>
        private static void LevelSelectScreen()
        {
            var screen = Ui.Screen<LevelSelectScreen>("LevelSelectScreen");
            var t = screen.transform;
            XPBar(t);
            // Currencies returns the coin and note holder objects. The screen has no fields for
            // them, so the tuple is dropped here, whereas the garage keeps both.
            Currencies(t);

            // The wallet's cash and note texts are assigned straight to its public fields,
            // separately from the currency display built just above.
            var wallet = Ui.Node("Wallet", t).AddComponent<SelfMoneyDisplay>();
            wallet.CashText = Ui.Text(wallet.transform, "Cash");
            wallet.NoteText = Ui.Text(wallet.transform, "Notes");

            var buttons = Ui.Node("Buttons", t).transform;
            (Image locked, Image fresh) Lockable(string term, UnityEngine.Events.UnityAction onClick)
            {
                // The local function captures the Buttons node, so every lockable button it
                // creates is parented there beside Profile and Settings.
                var button = Ui.Button(buttons, term, onClick).transform;
                var newly = Ui.Image(button, "NewlyUnlocked", "New");
                // The badge starts disabled. Its reference is returned so the screen can switch it
                // on for a newly unlocked feature.
                newly.enabled = false;
                // The returned tuple order is (lock, badge), and each deconstruction below assigns
                // in that order. For example, Garage's padlock lands in GarageButtonLock and its
                // badge in GarageButtonNewlyUnlocked.
                return (Ui.Image(button, "Lock", "Padlock"), newly);
            }

            (screen.GarageButtonLock, screen.GarageButtonNewlyUnlocked) = Lockable("Garage", screen.OnGarageButtonPressed);
            (screen.ShopButtonLock, screen.ShopButtonNewlyUnlocked) = Lockable("Shop", screen.OnShopButtonPressed);
            (screen.ChallengesButtonLock, screen.ChallengesButtonNewlyUnlocked) = Lockable("Challenges", screen.OnChallengesButtonPressed);
            (screen.ArenaButtonLock, screen.ArenaButtonNewlyUnlocked) = Lockable("Leaderboard", screen.OnLeaderboardButtonPressed);
            (screen.MultiPlayerButtonLock, screen.MultiPlayerButtonNewlyUnlocked) = Lockable("Multiplayer", screen.OnMultiPlayerPressed);
            // Profile and Settings get no padlock or badge, so they use a plain button rather than
            // Lockable.
            Ui.Button(buttons, "Profile", screen.OnProfileButtonPressed);
            Ui.Button(buttons, "Settings", screen.OnSettingsButtonPressed);

            var scroll = Ui.Node("Levels", t);
            // The ScrollRect and the CanvasGroup share the Levels node. The screen holds both, so
            // it can scroll the list and also fade or block it as a group.
            screen.ScrollRect = scroll.AddComponent<ScrollRect>();
            screen.ScrollRectCanvasGroup = scroll.AddComponent<CanvasGroup>();
            screen.ScrollerHolder = Ui.Node("Content", scroll.transform).transform;
            // ScrollRect.content must be a RectTransform. The cast throws InvalidCastException if
            // the Content node's transform is a plain Transform.
            screen.ScrollRect.content = (RectTransform)screen.ScrollerHolder;
            // Only one template row is built here, inside the scroll content, and the screen keeps
            // it as the master.
            screen.LevelSelectRowMaster = LevelRow(screen.ScrollerHolder);

            // The popups, banner, tutorial and ad handler are built after the scroll list and are
            // parented to the screen, not to the list.
            screen.LevelDetailsPopUp = LevelDetails(t);
            screen.DiscountBanner = Banner(t, screen);
            Challenges(t);
            ToolTip(t);
            Ui.Node("LevelSelectTutorial", t).AddComponent<LevelSelectTutorial>();

            // The ad popup gets its own canvas. The handler keeps only the watch button; the close
            // button is just wired to the handler's callback.
            var ad = Ui.Canvas("RewardAdPopUp", t).gameObject.AddComponent<RewardAdPopUpHandler>();
            Ui.Label(ad.transform, "Text", "Watch a video to skip the timer");
            ad.AdWatchButton = Ui.Button(ad.transform, "Watch", ad.OnAdButtonPressed);
            Ui.Button(ad.transform, "Close", ad.OnCloseButtonPressed);
        }

        private static void XPBar(Transform parent)
        {
            // The XP bar fill image, rank text and player name text are stored on the bar handler.
            // The rank reward handler is added to the same object and linked through
            // RewardHandler.
            var bar = Ui.Node("XPBar", parent).AddComponent<XPBarHandler>();
            bar.XPBar = Ui.Image(bar.transform, "Fill", "XPBarFill");
            bar.RankNumber = Ui.Text(bar.transform, "Rank");
            bar.PlayerName = Ui.Text(bar.transform, "PlayerName");
            bar.RewardHandler = bar.gameObject.AddComponent<RankNoteRewardHandler>();
            // The gray overlay is parented to the screen, not to the bar, so it is a sibling of
            // the bar. The bar reaches it through its private _grayScreen field.
            bar.Set("_grayScreen", Ui.Image(parent, "GrayScreen", "Gray").gameObject);
        }

        // The first row of level buttons; the screen copies it for the other levels.
        private static LevelSelectRow LevelRow(Transform parent)
        {
            var row = Ui.Node("LevelRow", parent).AddComponent<LevelSelectRow>();
            // The count is read from the row component just after AddComponent, so it is the value
            // the component holds on creation. A value of zero leaves the template row with no
            // buttons.
            for (int i = 0; i < row.NumberOfButtonsPerRow; i++)
            {
                var go = Ui.Node("Level", row.transform);
                go.AddComponent<Image>().sprite = Ui.Art("LevelButton");
                var level = go.AddComponent<LevelSelectButton>();
                // Each button's click goes to the LevelSelectButton on the same object, so the
                // copied rows keep one handler per button.
                go.AddComponent<Button>().onClick.AddListener(level.OnLevelSelectButtonPressed);
                level.LevelNumberText = Ui.Text(go.transform, "Number");
                // There are four star images, one for each possible star count from zero to three,
                // using the sprites Stars0 to Stars3.
                level.NoStars = Ui.Image(go.transform, "NoStars", "Stars0").gameObject;
                level.OneStar = Ui.Image(go.transform, "OneStar", "Stars1").gameObject;
                level.TwoStars = Ui.Image(go.transform, "TwoStars", "Stars2").gameObject;
                level.ThreeStars = Ui.Image(go.transform, "ThreeStars", "Stars3").gameObject;
                level.PadLock = Ui.Image(go.transform, "PadLock", "Padlock");
                // The timer ghost and timer text sit over the padlock on the same button.
                level.TimerGhost = Ui.Image(go.transform, "TimerGhost", "TimerGhost");
                level.TimerText = Ui.Text(go.transform, "Timer");
            }

            return row;
        }

        private static LevelDetailsPopUp LevelDetails(Transform parent)
        {
            var go = Ui.Node("LevelDetailsPopUp", parent);
            go.AddComponent<CanvasGroup>();
            var popUp = go.AddComponent<LevelDetailsPopUp>();
            Ui.Label(go.transform, "RecordLabel", "Record");
            popUp.RecordText = Ui.Text(go.transform, "Record");
            popUp.OneStarTargetText = Ui.Text(go.transform, "OneStarTarget");
            popUp.TwoStarTargetText = Ui.Text(go.transform, "TwoStarTarget");
            popUp.ThreeStarTargetText = Ui.Text(go.transform, "ThreeStarTarget");
            // The stack pictures come from an atlas resource that is loaded once and then given a
            // freshly built sprite array.
            var atlas = Resources.Load<SpriteAtlas>("Art/StackImages");
            // The array holds 101 slots. Slot i gets the sprite "stack" + (i + 1), so slot 0 is
            // stack1 and slot 100 is stack101.
            var stacks = new Sprite[101];
            for (int i = 0; i < stacks.Length; i++)
            {
                stacks[i] = Ui.Art("stack" + (i + 1));
            }

            atlas.SetSprites(stacks);
            // The atlas and the stack image are handed to private fields, so the popup picks its
            // picture from the bank instead of loading art itself.
            popUp.Set("_stackImageBank", atlas);
            popUp.Set("_stackImage", Ui.Image(go.transform, "Stack"));
            Ui.Button(go.transform, "Play", popUp.OnPlayButtonPressed);
            Ui.Button(go.transform, "Close", popUp.OnCloseButtonPressed);
            return popUp;
        }

        private static DiscountBanner Banner(Transform parent, LevelSelectScreen screen)
        {
            var banner = Ui.Node("DiscountBanner", parent).AddComponent<DiscountBanner>();
            var image = Ui.Image(banner.transform, "Banner");
            // The banner image starts inactive, so nothing shows until the DiscountBanner turns it
            // on.
            image.gameObject.SetActive(false);
            image.gameObject.AddComponent<Button>().onClick.AddListener(banner.BannerClick);
            var description = Ui.Label(image.transform, "Description", "");
            // The I2 LocalizationParamsManager on the description lets the localized text take
            // parameters at runtime.
            description.gameObject.AddComponent<I2.Loc.LocalizationParamsManager>();
            banner.Set("_bannerImage", image);
            banner.Set("_timer", Ui.Text(image.transform, "Timer"));
            banner.Set("_description", description);
            // The banner keeps a reference back to the level select screen, which also stores the
            // banner as DiscountBanner.
            banner.Set("_levelSelectScreen", screen);
            return banner;
        }

        private static void Challenges(Transform parent)
        {
            var go = Ui.Node("ChallengesPopUp", parent);
            go.AddComponent<CanvasGroup>();
            var popUp = go.AddComponent<ChallengesPopUp>();
            var g = go.transform;
            Ui.Label(g, "Heading", "Daily Challenges");
            // There are three fixed challenge slots. Each slot has a localized label whose
            // TextMeshProUGUI is stored, a progress fill image, and an XP reward text.
            popUp.Challenge1Text = Ui.Label(g, "Challenge1", "").GetComponent<TMPro.TextMeshProUGUI>();
            popUp.Challenge1Progress = Ui.Image(g, "Challenge1Progress", "ProgressFill");
            popUp.Challenge1XPRewardText = Ui.Text(g, "Challenge1XP");
            popUp.Challenge2Text = Ui.Label(g, "Challenge2", "").GetComponent<TMPro.TextMeshProUGUI>();
            popUp.Challenge2Progress = Ui.Image(g, "Challenge2Progress", "ProgressFill");
            popUp.Challenge2XPRewardText = Ui.Text(g, "Challenge2XP");
            popUp.Challenge3Text = Ui.Label(g, "Challenge3", "").GetComponent<TMPro.TextMeshProUGUI>();
            popUp.Challenge3Progress = Ui.Image(g, "Challenge3Progress", "ProgressFill");
            popUp.Challenge3XPRewardText = Ui.Text(g, "Challenge3XP");
            Ui.Button(g, "Close", popUp.OnCloseButtonPressed);
        }

        private static void ToolTip(Transform parent)
        {
            var go = Ui.Node("ToolTip", parent);
            go.AddComponent<CanvasGroup>();
            go.AddComponent<Image>();
            // The tooltip's root carries a CanvasGroup and an Image. The left and right arrow
            // sprites are stored so the tooltip can point either way.
            var tip = go.AddComponent<Script.UI.ToolTip.ToolTip>();
            tip.TutorialArrowLeft = Ui.Art("ToolTipLeft");
            tip.TutorialArrowRight = Ui.Art("ToolTipRight");
            Ui.Label(go.transform, "Text", "");
        }
    }
}
