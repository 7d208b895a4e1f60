// Play, Language, GDPR popup, Settings, Menu navigation, Music.
using System.Linq;
using Script.GamePlay.Audio;
using Script.UI;
using Script.UI.Settings;
using Script.UI.Shop;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using Xunit;

namespace GameTests
{
    public class MenuTests : GameTest
    {
        /// <summary>
        /// Returns the current value of an exposed mixer parameter, in decibels. The bool that
        /// GetFloat returns is discarded, so a name the mixer does not expose is not reported here.
        /// </summary>
        private static float Mixer(string parameter)
        {
            DataManager.Data.masterMixer.GetFloat(parameter, out var value);
            return value;
        }

        [Fact]
        public void PlayGoesStraightToTheFirstLevelUntilAStarIsWon()
        {
            // With no stars awarded, Play loads GamePlay directly. The 0.6 s wait covers the delay
            // before the scene load is logged.
            Start();
            Tap("TitleScreen.OnSinglePlayerPressed");
            Wait(0.6f);
            Assert.Contains(Log, l => l == "[scene] loading GamePlay (Single)");
            Assert.True(CoverAllCanvas.Instance.SplashScreen.enabled);

            // The star count is changed on the live data, and Quit/Start follows. The second Play
            // therefore routes to level select only if AwardedStars survives the restart.
            DataManager.Data.AwardedStars = 1;
            Quit();
            Start();
            Tap("TitleScreen.OnSinglePlayerPressed");
            Wait(0.6f);
            Assert.Contains(Log, l => l == "[scene] loading LevelSelectScreen (Single)");
        }

        [Fact]
        public void ALanguageButtonSetsTheCountryAndTheTitleFlagAndIsSaved()
        {
            Start();
            // The test expects the third language button (#2) to select German.
            Tap("LanguageButton#2.OnClick");

            Assert.Equal(DataManager.CountryCodes.de, DataManager.Data.CountryCode);
            // The flag image must be rendered directly under the Settings label, so the title flag
            // follows the chosen country.
            Assert.Contains("\"Settings\"\n  [image: Flag_de]", Screen());
            Quit();
            Start();
            Assert.Equal(DataManager.CountryCodes.de, DataManager.Data.CountryCode);
        }

        [Fact]
        public void TheGdprPopUpOpensItsLinksHidesOnAcceptAndOnceAStarIsWon()
        {
            Start();
            var popUp = Find<GDPRPopUp>();
            // Both link taps are only checked through the log, by the endings of the opened URLs.
            // Opening them must leave the popup showing; only Accept hides it.
            Tap("GDPRPopUp.OnTermsPressed");
            Tap("GDPRPopUp.OnPrivacyPressed");
            Assert.Contains(Log, l => l.EndsWith("tos.php"));
            Assert.Contains(Log, l => l.EndsWith("pp.php"));
            Assert.True(popUp.GetComponent<Canvas>().enabled);
            Tap("GDPRPopUp.OnAcceptPressed");
            Assert.False(popUp.GetComponent<Canvas>().enabled);

            // After a restart with two stars on record, the popup starts hidden.
            DataManager.Data.AwardedStars = 2;
            Quit();
            Start();
            Assert.False(Find<GDPRPopUp>().GetComponent<Canvas>().enabled);
        }

        [Fact]
        public void SettingsSlidersSetTheVolumesAndTheMixerAndAreSaved()
        {
            Start();
            Tap("TitleScreen.OnSettingsPressed");
            // The settings scene needs about a second to load before its sliders can be tapped.
            Wait(1f);
            // From the assertions, Slider#0 drives sound effects and Slider#1 drives music.
            Tap("Slider#0.set_value", "0.5");
            Tap("Slider#1.set_value", "0");

            Assert.Equal(0.5f, DataManager.Data.SFXVolume);
            // Worked value: 20·log10(0.5) ≈ −6.021 dB, compared to three decimal places. The same
            // figure must reach both the menu and the gameplay SFX parameters.
            Assert.Equal(20f * Mathf.Log10(0.5f), Mixer("SFXVolume"), 3);
            Assert.Equal(20f * Mathf.Log10(0.5f), Mixer("GamePlaySFX"), 3);
            Assert.Equal(0f, DataManager.Data.MusicVolume);
            // A zero slider must give −144 dB rather than 20·log10(0), which is negative infinity.
            Assert.Equal(-144f, Mixer("MusicVolume"));
            Quit();
            Start();
            Assert.Equal(0.5f, DataManager.Data.SFXVolume);
            // The gameplay music parameter is checked only after the restart. This shows that
            // saved volumes are pushed to the mixer at start-up and not only when a slider moves.
            Assert.Equal(-144f, Mixer("GamePlayMusik"));
        }

        [Fact]
        public void CreditsScrollAndCloseAndTheShopShortcutOpensTheShopThatLevelSelectOpensAgain()
        {
            // One star makes Play open level select later in this test. CanViewShop is set
            // together with it on the live data.
            Start();
            (DataManager.Data.AwardedStars, DataManager.Data.CanViewShop) = (1, true);
            Tap("TitleScreen.OnSettingsPressed");
            Wait(1f);
            var credits = Find<SettingsScreen>().CreditsHandler;
            Tap("SettingsScreen.OnCreditsButtonPressed");
            // Five seconds lets the credits scroll. A positive local y means the scroller has
            // moved up from its start.
            Wait(5f);
            Assert.True(credits.gameObject.activeSelf);
            Assert.True(credits.Scroller.localPosition.y > 0f);
            Tap("CreditsHandler.OnCloseButtonPressed");
            Wait(0.5f);
            Assert.False(credits.gameObject.activeSelf);

            Tap("SettingsScreen.OnShopPressed");
            Wait(0.6f);
            // Reaching the shop from settings marks the trip as a shortcut and loads ShopScreen
            // additively over the current scene.
            Assert.True(MenuManager.Instance.IsShopShortCut);
            Assert.Contains(Log, l => l == "[scene] loading ShopScreen (Additive)");

            Wait(1f);
            // Back leaves the shortcut shop, and Play (a star is awarded) opens level select.
            // Level select's own shop button must still show the shop that was loaded earlier.
            Tap("BackButton.OnPress");
            Wait(1.5f);
            Tap("TitleScreen.OnSinglePlayerPressed");
            Wait(3f);
            Tap("LevelSelectScreen.OnShopButtonPressed");
            Wait(1.5f);
            Assert.True(Find<ShopScreen>().Canvas.enabled);
        }

        [Fact]
        public void ScreensOpenAfterTheDelayAndBackReturnsToTheTitle()
        {
            Start();
            var title = Find<TitleScreen>();
            Tap("TitleScreen.OnSettingsPressed");
            // The cover canvas appears on the same frame as the tap and hides the transition. At
            // 0.3 s the settings scene does not exist yet; by about 1.8 s it is shown, and the
            // title and cover are both hidden.
            Assert.True(CoverAllCanvas.Instance.GetComponent<Canvas>().enabled);
            Wait(0.3f);
            Assert.Null(Find<SettingsScreen>());
            Wait(1.5f);
            Assert.True(Find<SettingsScreen>().Canvas.enabled);
            Assert.False(title.Canvas.enabled);
            Assert.False(CoverAllCanvas.Instance.GetComponent<Canvas>().enabled);

            Tap("BackButton.OnPress");
            Wait(1.5f);
            Assert.False(Find<SettingsScreen>().Canvas.enabled);
            Assert.True(title.Canvas.enabled);
            // Back must restore the title's alpha fully to 1, not leave it part-way through a
            // fade.
            Assert.Equal(1f, title.CanvasGroup.alpha);
            Assert.False(CoverAllCanvas.Instance.GetComponent<Canvas>().enabled);

            Tap("TitleScreen.OnSettingsPressed");
            Wait(1.5f);
            Assert.True(Find<SettingsScreen>().Canvas.enabled);
            // A second visit must reuse the existing SettingsScreen instead of loading another
            // copy.
            Assert.Single(Object.FindObjectsOfType<SettingsScreen>());
        }

        [Fact]
        public void AnotherScreensBackLeavesTheClosedSettingsAndTheCoverAlone()
        {
            Start();
            // The star is set before Play so that Play goes to level select.
            DataManager.Data.AwardedStars = 1;
            Tap("TitleScreen.OnSinglePlayerPressed");
            Wait(3f);
            Tap("LevelSelectScreen.OnSettingsButtonPressed");
            Wait(1.5f);
            Tap("BackButton.OnPress");
            Wait(1.5f);
            Tap("LevelSelectScreen.OnProfileButtonPressed");
            Wait(1.5f);
            Assert.False(CoverAllCanvas.Instance.GetComponent<Canvas>().enabled);

            // The settings screen, now closed, keeps its BackButton alongside the profile page's
            // own. The index is therefore looked up by CurrentScreen, so only the profile page's
            // back is pressed. The cover must stay off, and nothing tied to the closed settings
            // may reopen it.
            var backs = Object.FindObjectsOfType<BackButton>().ToList();
            Tap($"BackButton#{backs.FindIndex(b => b.CurrentScreen == UIScreens.ProfilePage)}.OnPress");
            Assert.False(CoverAllCanvas.Instance.GetComponent<Canvas>().enabled);
        }

        [Fact]
        public void MusicStartsAtTheSavedVolumeAndFadesAsAsked()
        {
            Start();
            // Music volume is saved through a restart. On the next start the music must already be
            // playing at −6.021 dB.
            DataManager.Data.MusicVolume = 0.5f;
            Quit();
            Start();
            var player = MusicPlayer.Instance;
            var music = player.GetComponent<AudioSource>();
            Assert.True(music.isPlaying);
            Assert.Equal(20f * Mathf.Log10(0.5f), Mixer("MusicVolume"), 3);

            // FadeDown stops the main track within 1.1 s and starts the UI music instead. FadeUp
            // brings the UI music back to the saved 0.5 within 2.1 s.
            player.FadeDown();
            Wait(1.1f);
            Assert.False(music.isPlaying);
            Assert.True(player.UIMusic.isPlaying);
            player.FadeUp();
            Wait(2.1f);
            Assert.Equal(0.5f, player.UIMusic.volume, 3);
            // The expected 0.25 is the argument 0.5 times the saved volume of 0.5.
            player.FadeDown(0.5f);
            Wait(2.1f);
            Assert.Equal(0.25f, player.UIMusic.volume, 3);
        }
    }
}
