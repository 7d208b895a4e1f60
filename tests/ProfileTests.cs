// Profile, Avatars, Scoreboard, Sign-in.
using System.Linq;
using Assets.Script.UI.Avatar;
using Script;
using Script.Data;
using Script.Services;
using Script.UI;
using Script.UI.Profile;
using UnityEngine;
using Xunit;

namespace GameTests
{
    public class ProfileTests : GameTest
    {
        // As level select opens them: through MenuManager, over the screen that is up.
        private void Open(UIScreens screen)
        {
            // buttonPressed opens the screen over whatever is currently up. The 1.5 s wait covers
            // the menu delay and the additive load.
            MenuManager.Instance.buttonPressed(screen);
            Wait(1.5f);
        }

        [Fact]
        public void TheProfileShowsStatsAndTheGeneratedNameUntilAValidNameIsSetWhichIsKept()
        {
            Start();
            // The stats are written before level select loads, so the profile reads them when it
            // opens. The expected formatting is 12345 → "$12,345" and 88 → "88 mph".
            DataManager.Data.Stats.SetStat(Stats_SO.StatOffsets.TotalCost, 12345);
            DataManager.Data.Stats.SetStat(Stats_SO.StatOffsets.HighestSpeed, 88);
            UnityEngine.SceneManagement.SceneManager.LoadScene("LevelSelectScreen");
            Wait(3f);
            Tap("LevelSelectScreen.OnProfileButtonPressed");
            Wait(1.5f);
            var generated = DataManager.Data.DefaultGeneratedName;
            // An unchanged player shows the generated default, "Driver" followed by five digits,
            // with the "Change your name" prompt rendered right beneath it.
            Assert.Matches("^Driver[0-9]{5}$", generated);
            Assert.Contains($"\"{generated}\"\n  \"Change your name\"", Screen());
            Assert.Contains("\"$12,345\"", Screen());
            Assert.Contains("\"88 mph\"", Screen());

            // Selecting the field hides the prompt. set_text followed by OnEndEdit stands in for
            // typing a name and confirming it.
            Tap("ProfilePage.OnSelect");
            Assert.DoesNotContain("Change your name", Screen());
            Tap("TMP_InputField.set_text", "Racer7");
            Tap("ProfilePage.OnEndEdit");
            Assert.Equal("Racer7", DataManager.Data.PlayerName);
            Assert.Contains("[analytics] PlayerSetName", Log);
            Assert.Equal("Racer7", Find<Script.UI.PlayerXPBar.XPBarHandler>().PlayerName.text);
            // A valid name is saved, sent to analytics, copied to the XP bar and counted once
            // toward the social challenge. HasChangedName is also set.
            Assert.Equal(1, ChallengeHandler.Instance.SocialMessage);
            Assert.True(DataManager.Data.HasChangedName);

            Quit();
            Start();
            Open(UIScreens.ProfilePage);
            Assert.Contains("\"Racer7\"", Screen());
            Assert.DoesNotContain("Change your name", Screen());
            // After a restart the saved name shows without the prompt. The name field is no longer
            // interactable, so a name can be set only once.
            Assert.False(Find<ProfilePage>().PlayerName.interactable);
        }

        /// <summary>
        /// Two rejected inputs run as separate cases: a disallowed word, and a name that starts
        /// with a digit. "Racer7" above is accepted, while "7Racer" is rejected.
        /// </summary>
        [Theory]
        [InlineData("Admin")]
        [InlineData("7Racer")]
        public void ABannedOrMalformedNameShowsTheWarningAndKeepsTheOldName(string name)
        {
            Start();
            Open(UIScreens.ProfilePage);
            Tap("ProfilePage.OnSelect");
            Tap("TMP_InputField.set_text", name);
            Tap("ProfilePage.OnEndEdit");
            Wait(0.5f);

            // A rejected name leaves the stored name at its default, and the field falls back to
            // the generated name.
            Assert.Equal(DataManager.Data.DefaultPlayerName, DataManager.Data.PlayerName);
            Assert.Equal(DataManager.Data.DefaultGeneratedName, Find<ProfilePage>().PlayerName.text);
            Assert.Contains("\"Name Warning\"", Screen());
            // The warning stays on screen until it is closed explicitly.
            Tap("ProfilePage.OnWarningPopUpClosed");
            Wait(0.5f);
            Assert.DoesNotContain("\"Name Warning\"", Screen());
        }

        [Fact]
        public void TheLikeButtonSetsTheFlagOpensThePageAndCountsItsChallenge()
        {
            Start();
            Open(UIScreens.ProfilePage);
            // A single tap sets the liked flag, opens the page URL (seen in the log) and counts
            // one social challenge step.
            Tap("FacebookLikeButton.OnFBLikeButtonPressed");

            Assert.True(DataManager.Data.IsLikedOnFB);
            Assert.Contains(Log, l => l.EndsWith("facebook.com/ExampleGamePage/"));
            Assert.Equal(1, ChallengeHandler.Instance.SocialMessage);
        }

        [Fact]
        public void ConnectSignsInWithFacebookCountsItsChallengeAndRestartsAtTheTitleWithTheSocialIdSaved()
        {
            Start();
            // Before sign-in, the social id is the bare device id.
            Assert.Equal(SystemInfo.deviceUniqueIdentifier, DataManager.Data.SocialId);
            Open(UIScreens.ProfilePage);
            Tap("FacebookButton.OnFacebookClick");
            // Connecting restarts the game at the title. ErrorCount staying 0 shows the restart
            // threw nothing, and the challenge log line records a 500 XP reward.
            Wait(2f);

            Assert.Contains("# TitleScreen", Screen());
            Assert.Equal(0, Engine.ErrorCount);
            Assert.Contains("Challenge Complete. Added to queue-Connect to FacebookXP= 500 XP", Log);
            Assert.Equal(1, ChallengeHandler.Instance.SocialMessage);
            Quit();
            // The id is read from PlayerPrefs after Quit, so the prefixed id must already be saved
            // by then.
            Assert.Equal("fb" + SystemInfo.deviceUniqueIdentifier, PlayerPrefs.GetString("SocialId"));
        }

        [Fact]
        public void TheAvatarPageListsPricesOfLockedAvatarsAndAnOwnedOneBecomesCurrent()
        {
            Start();
            Open(UIScreens.ProfilePage);
            // New players show Avatar0 under the Profile label.
            Assert.Contains("\"Profile\"\n  [image: Avatar0]", Screen());
            Tap("ProfilePage.OnAvatarChangeButton");
            Wait(1.5f);
            var screen = Screen();
            // Avatars 0–7 start owned, so they are listed without a price. Avatar8 is the first
            // one followed by a coin price of 500, and Avatar15 costs 20 in the note currency.
            Assert.Contains("[image: Avatar7]\n  [image: Avatar8]\n  [image: CoinIcon]\n  \"500\"", screen);
            Assert.Contains("[image: Avatar15]\n  [image: NoteIcon]\n  \"20\"", screen);

            // Tapping owned avatar 3 makes it current, updates the profile icon, counts a social
            // step and moves SelectionLight onto that tile. The NotEqual check ensures the tiles
            // are not all at one position, which would make the position match meaningless.
            Tap("AvatarButton#3.OnPointerClick");
            Assert.Equal(3, DataManager.Data.CurrentAvatar);
            Assert.Equal(1, ChallengeHandler.Instance.SocialMessage);
            Assert.Equal("Avatar3", Find<ProfilePage>().Icon.sprite.name);
            var tiles = Object.FindObjectsOfType<AvatarButton>();
            Assert.Equal(tiles[3].transform.position, GameObject.Find("SelectionLight").transform.position);
            Assert.NotEqual(tiles[0].transform.position, tiles[3].transform.position);
        }

        [Fact]
        public void ALockedAvatarIsBoughtWithCoinsOrNotesOnlyWhenAffordableAndSaved()
        {
            Start();
            // The player has 1000 coins and no notes.
            DataManager.Data.Currency1 = 1000;
            Open(UIScreens.Avatar);

            // Avatar 12 is priced in notes, so with none the purchase does nothing and the popup
            // stays open.
            Tap("AvatarButton#12.OnPointerClick");
            Tap("AvatarInfoPopup.BuyItem");
            Assert.DoesNotContain(12, DataManager.Data.OpenedAvatars);
            Assert.NotNull(Find<AvatarInfoPopup>());

            Tap("AvatarButton#9.OnPointerClick");
            Assert.Contains("[image: Avatar9]\n  [image: CoinIcon]\n  \"750\"\n  \"Buy\"", Screen());
            // Avatar 9 costs 750 coins: 1000 − 750 = 250. The bought avatar becomes current, the
            // popup closes, and Avatar10 now follows Avatar9 with no price between them.
            Tap("AvatarInfoPopup.BuyItem");
            Assert.Equal(250, DataManager.Data.Currency1);
            Assert.Equal(9, DataManager.Data.CurrentAvatar);
            Assert.Null(Find<AvatarInfoPopup>());
            Assert.Contains("[image: Avatar9]\n  [image: Avatar10]", Screen());

            // Exactly 5 notes buys avatar 12, leaving 0.
            DataManager.Data.Currency2 = 5;
            Tap("AvatarButton#12.OnPointerClick");
            Tap("AvatarInfoPopup.BuyItem");
            Assert.Equal(0, DataManager.Data.Currency2);

            Quit();
            Start();
            // After the restart the opened list holds the starting 0–7, followed by 9 and 12 in
            // purchase order, and the last purchase is still current.
            Assert.Equal(new[] {0, 1, 2, 3, 4, 5, 6, 7, 9, 12}, DataManager.Data.OpenedAvatars);
            Assert.Equal(12, DataManager.Data.CurrentAvatar);
        }

        [Fact]
        public void TheScoreboardOpensWithItsBoardResetAndItsButtonsWork()
        {
            Start();
            Open(UIScreens.Scoreboard);
            Assert.Contains("# ScoreboardScreen\n  \"Leaderboard\"", Screen());
            // The scoreboard opens with its RootHolder inactive.
            Assert.False(Find<ScoreBoardManager>().RootHolder.activeSelf);

            // Settings replaces the scoreboard, and Back from settings returns to the scoreboard
            // instead of the title.
            Tap("ScoreboardScreen.OnSettingsButtonPressed");
            Wait(1.5f);
            Assert.DoesNotContain("# ScoreboardScreen", Screen());
            Assert.Contains("# SettingsScreen", Screen());
            Tap("BackButton#1.OnPress");
            Wait(1.5f);
            Assert.Contains("# ScoreboardScreen", Screen());

            // The shop button follows the same shortcut path as the one in settings and closes the
            // scoreboard.
            Tap("ScoreboardScreen.OnShopButtonPressed");
            Wait(1.5f);
            Assert.True(MenuManager.Instance.IsShopShortCut);
            Assert.Contains("[scene] loading ShopScreen (Additive)", Log);
            Assert.DoesNotContain("# ScoreboardScreen", Screen());
        }
    }
}
