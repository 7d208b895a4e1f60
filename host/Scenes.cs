// The scenes of the game, as their scene files would hold them: which objects and components
// each has and the references between them. Art is a blank placeholder.
using System;
using System.Collections.Generic;
using System.Linq;
using Script;
using Script.Base;
using Script.Data;
using Script.GamePlay.Audio;
using Script.Services;
using Script.UI;
using Script.UI.PlayerXPBar;
using Script.UI.Settings;
using Script.UI.Start;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;

namespace GameHost
{
    public static partial class Scenes
    {
        /// <summary>
        /// The scene Game.Boot loads first; RegisterAll maps this name to the Start builder below.
        /// </summary>
        public const string First = "Start";

        // The level files that ship (StreamingAssets/Levels), the number DataManager's MaxLevel holds.
        private const int LevelFiles = 5;

        // The project's mixer asset, shared by every scene that routes sound through it.
        private static AudioMixer _masterMixer;

        // The other project assets several scenes share, made on first use in a run.
        private static readonly Dictionary<Type, ScriptableObject> RunAssets = new Dictionary<Type, ScriptableObject>();

        /// <summary>
        /// Maps each scene name to the method that builds its objects, so SceneManager.LoadScene
        /// with that name, from Game.Boot or a load command, runs that builder. Game.Boot calls
        /// this after Engine.Reset and before loading First; the mixer and asset cache are remade
        /// here, so a second boot does not see objects from the first run.
        /// </summary>
        public static void RegisterAll()
        {
            // One mixer per run: DataManager, MusicPlayer and SettingsScreen are all handed this
            // same instance when their scenes are built, so it must exist before any of those
            // builders runs.
            _masterMixer = new AudioMixer {name = "MasterMixer"};
            // Emptied so assets cached in RunAssets during an earlier boot are not handed to the
            // new run's scenes.
            RunAssets.Clear();
            SceneManager.Register(First, Start);
            SceneManager.Register("TitleScreen", TitleScreen);
            SceneManager.Register("SettingsScreen", SettingsScreen);
            SceneManager.Register("Loader", Loader);
            SceneManager.Register("LevelSelectScreen", LevelSelectScreen);
            SceneManager.Register("GarageScreen", GarageScreen);
            SceneManager.Register("ShopScreen", ShopScreen);
            SceneManager.Register("ProfilePage", ProfilePage);
            SceneManager.Register("AvatarScreen", AvatarScreen);
            SceneManager.Register("ScoreboardScreen", ScoreboardScreen);
            SceneManager.Register("GamePlay", GamePlay);
            SceneManager.Register("SpotLightScreen", SpotLightScreen);
            SceneManager.Register("Test", Test);
            SceneManager.Register("LicenceScreen", LicenceScreen);
        }

        // The boot scene: Context with the managers, StartScene on its own object (so that loading the
        // scene again starts the game over), and the singletons that live across scenes.
        private static void Start()
        {
            var context = Wire.Object("Context");
            context.AddComponent<Context>();
            context.AddComponent<GameSaveManager>();
            // The data manager gets the shared mixer and LevelFiles as its MaxLevel, which is 5,
            // the count of shipped level files.
            var data = context.AddComponent<DataManager>();
            (data.masterMixer, data.MaxLevel) = (_masterMixer, LevelFiles);
            context.AddComponent<AuthenticationManager>();
            context.AddComponent<DiscountManager>();
            // Sixteen avatar sprites, Avatar0 to Avatar15, filled into the field named
            // _avatarSprites.
            context.AddComponent<AvatarDataManager>().Set("_avatarSprites", Enumerable.Range(0, 16).Select(i => Ui.Art("Avatar" + i)).ToArray());
            context.AddComponent<QuitHandler>();
            Wire.Object("StartScene").AddComponent<StartScene>();
            // These handlers sit on their own root objects rather than on Context.
            Wire.Object("SoftPurchaseHandler").AddComponent<SoftPurchaseHandler>();
            Wire.Object("ChallengeHandler").AddComponent<ChallengeHandler>();
        }

        /// <summary>
        /// Builds the title scene: menu manager, screen history and time handler, then the cover,
        /// music and notifications, then the title UI with its language buttons and GDPR pop-up.
        /// </summary>
        private static void TitleScreen()
        {
            Wire.Object("MenuManager").AddComponent<MenuManager>();
            Wire.Object("ScreenHistory").AddComponent<ScreenHistory>();
            Wire.Object("TimeHandler").AddComponent<TimeHandler>();
            CoverAll();
            Music();
            Notifications();

            var title = Ui.Screen<TitleScreen>("TitleScreen");
            var t = title.transform;
            Ui.Label(t, "Title", "Title");
            var menu = Ui.Node("MainMenu", t).AddComponent<CanvasGroup>();
            Ui.Button(menu.transform, "Single Player", title.OnSinglePlayerPressed);
            Ui.Button(menu.transform, "Multiplayer", title.OnMultiPlayerPressed);
            Ui.Button(menu.transform, "Settings", title.OnSettingsPressed);
            // Set to true although the Multiplayer button is created and wired just above.
            title.IgnoreMultiplayerButton = true;
            title.Set("_mainMenuGroup", menu);
            title.Set("_languageImage", Ui.Image(t, "LanguageFlag"));
            // The sprites follow the order of Flags, as the language buttons below do, so sprite i
            // and button i belong to the same country code.
            title.Set("_languageSprites", Flags.Select(code => Ui.Art("Flag_" + code)).ToArray());
            var languages = Ui.Node("Languages", t).transform;
            foreach (var code in Flags)
            {
                var button = Ui.Node("Language_" + code, languages);
                Ui.Image(button.transform, "Flag", "Flag_" + code);
                // Each button carries its country code; its flag image uses the same Flag_ plus
                // code name as the sprite list.
                button.AddComponent<LanguageButton>().CountryCode = code;
            }

            // The GDPR pop-up is a canvas nested under the title screen, and its three buttons
            // call handlers on the GDPRPopUp component.
            var gdpr = Ui.Canvas("GDPRPopUp", t);
            title.GDPRPopUp = gdpr.gameObject.AddComponent<GDPRPopUp>();
            Ui.Label(gdpr.transform, "Text", "GDPR Text");
            Ui.Button(gdpr.transform, "Terms", title.GDPRPopUp.OnTermsPressed);
            Ui.Button(gdpr.transform, "Privacy", title.GDPRPopUp.OnPrivacyPressed);
            Ui.Button(gdpr.transform, "Accept", title.GDPRPopUp.OnAcceptPressed);
        }

        /// <summary>
        /// One entry per value of CountryCodes, in the order Enum.GetValues returns them (sorted by
        /// underlying value), which sets the order of the language sprites and buttons.
        /// </summary>
        private static readonly DataManager.CountryCodes[] Flags =
            (DataManager.CountryCodes[])System.Enum.GetValues(typeof(DataManager.CountryCodes));

        // The cover shown over scene changes, with the splash image, a tip and the loading text.
        private static void CoverAll()
        {
            var canvas = Ui.Canvas("CoverAllCanvas");
            var cover = canvas.gameObject.AddComponent<CoverAllCanvas>();
            cover.OnByDefault = true;
            cover.SplashScreen = Ui.Image(canvas.transform, "Splash", "Splash");
            // The tip label starts with empty text and is filled into the cover's field named
            // _tipLocalization.
            cover.Set("_tipLocalization", Ui.Label(canvas.transform, "Tip", ""));
            cover.LoadingText = Ui.Label(canvas.transform, "LoadingText", "Loading").gameObject;
        }

        /// <summary>
        /// Two looping sources: the title music on the MusicPlayer object itself and the menu music
        /// on its UIMusic child, with the shared mixer handed to the player.
        /// </summary>
        private static void Music()
        {
            var go = Wire.Object("MusicPlayer");
            var music = go.AddComponent<AudioSource>();
            music.clip = Resources.Load<AudioClip>("Audio/TitleMusic");
            music.loop = true;
            var player = go.AddComponent<MusicPlayer>();
            player.MasterMixer = _masterMixer;
            player.UIMusic = Wire.Object("UIMusic", go.transform).AddComponent<AudioSource>();
            player.UIMusic.clip = Resources.Load<AudioClip>("Audio/MenuMusic");
            player.UIMusic.loop = true;
        }

        // The rank-up / daily reward and challenge notifications, kept across scenes.
        private static void Notifications()
        {
            // The rank and daily-reward canvases are children of the Notifications object, while
            // the challenge bar below is a root canvas of its own.
            var rank = Wire.Object("Notifications").AddComponent<RankNotification>();
            rank.Canvas = Ui.Canvas("RankNotification", rank.transform);
            // The cast throws if the canvas's transform is not a RectTransform; the daily and
            // challenge canvases are cast the same way.
            rank.RectTransform = (RectTransform)rank.Canvas.transform;
            rank.NotificationText = Ui.Label(rank.Canvas.transform, "NotificationText", "New Rank").GetComponent<TMPro.TextMeshProUGUI>();
            rank.NoteText = Ui.Text(rank.Canvas.transform, "NoteText");
            rank.NewItemsTextHolder = Ui.Label(rank.Canvas.transform, "NewItems", "New Items").gameObject;
            rank.DailyCanvas = Ui.Canvas("DailyReward", rank.transform);
            rank.DailyRectTransform = (RectTransform)rank.DailyCanvas.transform;
            rank.DailyLocalize = Ui.Label(rank.DailyCanvas.transform, "DailyText", "");
            // The params manager is added on the same object as the daily text label it works
            // with.
            rank.DailyParamsManager = rank.DailyLocalize.gameObject.AddComponent<I2.Loc.LocalizationParamsManager>();

            var challenge = Ui.Canvas("ChallengeNotificationBar").gameObject.AddComponent<ChallengeNotificationBar>();
            challenge.Canvas = challenge.GetComponent<Canvas>();
            challenge.RectTransform = (RectTransform)challenge.transform;
            challenge.NotificationText = Ui.Label(challenge.transform, "NotificationText", "").GetComponent<TMPro.TextMeshProUGUI>();
            challenge.XPAmount = Ui.Text(challenge.transform, "XPAmount");
        }

        private static void SettingsScreen()
        {
            // Built with UIScreens.Settings, unlike the title and licence screens, which pass only
            // a name.
            var settings = Ui.Screen<SettingsScreen>("SettingsScreen", UIScreens.Settings);
            var t = settings.transform;
            settings.masterMixer = _masterMixer;
            Ui.Label(t, "Heading", "Settings");
            Ui.Label(t, "SFXLabel", "SFX");
            // Each slider callback discards the new value and calls the screen's parameterless
            // handler.
            settings.SFXSlider = Ui.Slider(t, "SFXSlider", _ => settings.OnSFXSliderChange());
            Ui.Label(t, "MusicLabel", "Music");
            settings.MusicSlider = Ui.Slider(t, "MusicSlider", _ => settings.OnMusicSliderChange());
            Ui.Button(t, "Credits", settings.OnCreditsButtonPressed);
            Ui.Button(t, "Shop", settings.OnShopPressed);

            var credits = Ui.Node("Credits", t);
            credits.AddComponent<CanvasGroup>();
            settings.CreditsHandler = credits.AddComponent<CreditsHandler>();
            // The credits text is placed under Scroller, the transform the handler holds, with
            // ScrollerMaxY set beside it.
            settings.CreditsHandler.Scroller = Ui.Node("Scroller", credits.transform).transform;
            settings.CreditsHandler.ScrollerMaxY = 1200f;
            Ui.Label(settings.CreditsHandler.Scroller, "CreditsText", "Credits Text");
            Ui.Button(credits.transform, "Close", settings.CreditsHandler.OnCloseButtonPressed);
        }

        /// <summary>
        /// The loading scene holds only a LoadHandler on its own object.
        /// </summary>
        private static void Loader()
        {
            Wire.Object("LoadHandler").AddComponent<LoadHandler>();
        }
    }
}
