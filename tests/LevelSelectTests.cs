// XP bar and rank-up, Daily reward, Currency display, Daily challenges,
// Level list, Level popup and play, Locked buttons and tooltips, Discounts.
using System.Linq;
using Script;
using Script.Base;
using Script.Data;
using Script.Data.Challenges;
using Script.Services;
using Script.UI;
using Script.UI.Challenges;
using Script.UI.LevelSelect;
using Script.UI.PlayerCurrencyBar;
using Script.UI.PlayerXPBar;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace GameTests
{
    /// <summary>
    /// Each test boots on a fresh save and loads the level select scene, then checks its bars,
    /// pop-ups, level buttons and banner against the saved data.
    /// </summary>
    public class LevelSelectTests : GameTest
    {
        /// <summary>
        /// The wait is longer for screens that play rank-up animations, and as short as half a
        /// second where a pop-up is checked as it opens.
        /// </summary>
        private void OpenLevelSelect(float seconds = 3f)
        {
            SceneManager.LoadScene("LevelSelectScreen");
            Wait(seconds);
        }

        [Fact]
        public void EnoughXPRaisesTheRankPaysNotesAndUnlocksTheShop()
        {
            Start();
            var data = DataManager.Data;
            // With 600 XP on a fresh save, opening the level select plays the rank-up. It reaches
            // rank 1, pays 2 notes and unlocks the shop.
            data.XP = 600;
            OpenLevelSelect(9f);
            Assert.Contains("# RankNotification\n  \"New Rank: 1\"", Screen());
            Wait(3f);

            Assert.Equal(1, data.Rank);
            Assert.Equal(2, data.Currency2);
            Assert.True(data.CanViewShop);
            Assert.False(Find<LevelSelectScreen>().ShopButtonLock.gameObject.activeSelf);
            Assert.Contains(Log, l => l == "starting increaseRank");
            Assert.Equal("1", Find<XPBarHandler>().RankNumber.text);
        }

        [Fact]
        public void XPPastTwoRanksRaisesBothAndTheSixthRankPaysTheExtraNotes()
        {
            Start();
            var data = DataManager.Data;
            (data.Rank, data.XP) = (4, data.RankData.GetNextRankXP(5));
            OpenLevelSelect(25f);

            Assert.Equal(6, data.Rank);
            // The 2 notes plus 5 more add up to 7 across the two rank-ups.
            Assert.Equal(2 + 5, data.Currency2);
            Assert.Equal("6", Find<XPBarHandler>().RankNumber.text);
        }

        [Fact]
        public void TheDailyRewardIsPaidOnceADay()
        {
            Start();
            OpenLevelSelect(0.5f);
            // The first boot's reward pays 100 coins.
            Assert.Contains("# DailyReward\n  \"CoinDailyReward 100\"", Screen());
            Assert.Equal(100, DataManager.Data.Currency1);
            Quit();

            Start();
            OpenLevelSelect();
            // A second boot on the same day pays nothing more, and the combo stays at 1.
            Assert.Equal(100, DataManager.Data.Currency1);
            Assert.Equal(1, new DailyRewardTimer().Combo);
        }

        [Fact]
        public void CurrencyDisplaysFollowEveryGainAndSpend()
        {
            Start();
            OpenLevelSelect();
            var bar = Find<CurrencyDisplayHandler>();
            var wallet = Find<SelfMoneyDisplay>();
            // The coins start at 100 from the daily reward, so adding 400 shows 500 on both
            // displays.
            SoftPurchaseHandler.Instance.IncreaseCurrency1(400);
            SoftPurchaseHandler.Instance.IncreaseCurrency2(7);
            Assert.Equal("500", bar.Currency1Amount.text);
            Assert.Equal("500", wallet.CashText.text);
            Assert.Equal("7", bar.Currency2Amount.text);
            SoftPurchaseHandler.Instance.BoughtItem(150);
            // Passing false takes the cost from notes, 7 - 5 = 2. The 150 before it came from
            // coins, 500 - 150 = 350.
            SoftPurchaseHandler.Instance.BoughtItem(5, false);
            Assert.Equal("350", bar.Currency1Amount.text);
            Assert.Equal("350", wallet.CashText.text);
            Assert.Equal("2", wallet.NoteText.text);
        }

        [Fact]
        public void TodaysChallengesShowAndACompletedOneIsAnnouncedWithItsXP()
        {
            Start();
            var data = DataManager.Data;
            data.Rank = 2;
            data.CanViewChallenges = true;
            data.ChallengeMaster.ChallengeData.Challenge1 = Tier1.BuyACar;
            data.ChallengeMaster.ChallengeData.Challenge1Progress = 0;
            // Quitting and booting again makes the challenges come from the save. Data is then
            // fetched again for the new instance.
            Quit();
            Start();
            data = DataManager.Data;
            OpenLevelSelect();
            Tap("LevelSelectScreen.OnChallengesButtonPressed");
            Wait(0.5f);
            var popUp = Find<ChallengesPopUp>();
            Assert.Equal(1f, popUp.GetComponent<CanvasGroup>().alpha);
            Assert.Equal("Buy a new car", popUp.Challenge1Text.text);
            Assert.Equal(ChallengeHandler.Instance.Tier2Description, popUp.Challenge2Text.text);
            Assert.Equal(data.ChallengeMaster.Tier1XP + " XP", popUp.Challenge1XPRewardText.text);
            Assert.Equal(0f, popUp.Challenge1Progress.fillAmount);

            int xp = data.XP;
            // Buying a car completes Tier1.BuyACar, adds its XP reward once and sets its progress
            // to 1.
            SoftPurchaseHandler.Instance.vehicleBoughtButtonPressed(Vehicles.BWN_3M, 1, 0, true);
            Assert.Equal(xp + data.ChallengeMaster.Tier1XP, data.XP);
            Assert.Equal(1, data.ChallengeMaster.ChallengeData.Challenge1Progress);
            // Reopening the level select shows the completion bar with the challenge and its XP.
            OpenLevelSelect(0.5f);
            var bar = ChallengeNotificationBar.Instance;
            Assert.True(bar.Canvas.enabled);
            Assert.Equal("Buy a new car", bar.NotificationText.text);
            Assert.Equal(data.ChallengeMaster.Tier1XP + " XP", bar.XPAmount.text);
        }

        [Fact]
        public void LevelsShowTheirLocksStarsTimersAndTheCursor()
        {
            Start();
            var data = DataManager.Data;
            // Three stars are enough to open level 3, but level 2 is stamped and so shows a timer
            // starting at "29:".
            data.AwardedStars = 3;
            data.RecordsData.SetNewRecord(1, 100);
            // A record exactly at level 2's first target shows one star.
            data.RecordsData.SetNewRecord(2, data.LevelTargets.GetLevelTargets(2)[0]);
            TimeHandler.Instance.SetTimeStamp(2);
            OpenLevelSelect();

            Assert.True(Level(1).ThreeStars.activeSelf);
            Assert.True(Level(2).OneStar.activeSelf && !Level(2).TwoStars.activeSelf && !Level(2).NoStars.activeSelf);
            Assert.False(Level(3).PadLock.enabled);
            Assert.True(Level(3).TimerText.enabled);
            Assert.StartsWith("29:", Level(3).TimerText.text);
            // The first locked level is the first one whose star target exceeds the 3 stars
            // awarded.
            int firstLocked = Enumerable.Range(1, data.MaxLevel).First(n => data.UnlockStars.GetStarTarget(n) > 3);
            Assert.True(Level(firstLocked).PadLock.enabled);
            int shipped = System.IO.Directory.GetFiles(System.IO.Path.Combine(Application.streamingAssetsPath, "Levels")).Length;
            // Only buttons whose number is visible count as levels. There must be as many as there
            // are files in StreamingAssets/Levels.
            Assert.Equal(shipped, Object.FindObjectsOfType<LevelSelectButton>().Count(b => b.LevelNumberText.alpha > 0));
            Assert.Equal(firstLocked, PlayerPrefs.GetInt("_lastOpenedLevel"));
        }

        [Fact]
        public void TheLastLevelOpensItsDetailsAndPlaysItsOwnLevelFileToAKeptRecord()
        {
            Start();
            var data = DataManager.Data;
            int last = data.MaxLevel;
            (data.AwardedStars, data.TutorialSeen, data.CurrentTutorialStage) = (10, true, DataManager.TutorialStages.None);
            data.RecordsData.SetNewRecord(last, 42);
            OpenLevelSelect();
            // Button indexes start at 0, so the last level's button is at last - 1.
            Tap($"LevelSelectButton#{last - 1}.OnLevelSelectButtonPressed");
            Wait(0.5f);
            var popUp = Find<LevelDetailsPopUp>();
            Assert.Equal(1f, popUp.GetComponent<CanvasGroup>().alpha);
            Assert.Equal("42%", popUp.RecordText.text);

            Tap("LevelDetailsPopUp.OnPlayButtonPressed");
            Wait(2f);
            Assert.Equal(last, data.Level);
            // Play goes through the Loader scene before GamePlay, and GamePlay loads the last
            // level's own file.
            Assert.Contains(Log, l => l == "[scene] loading Loader (Single)");
            Assert.Contains(Log, l => l == "[scene] loading GamePlay (Single)");
            Assert.Contains($"LevelIO::LoadInGame {last}", Log);
            Drive();
            WaitUntil(ResultShown);
            Wait(6f);
            int percentage = Find<Script.GamePlay.GameController>().GameResult.CompletePercentage;
            // A run scoring over the stored 42 replaces it, and the new record survives a restart.
            Assert.True(percentage > 42);
            Quit();

            Start();
            Assert.Equal(percentage, DataManager.Data.RecordsData.GetRecord(last));
        }

        [Fact]
        public void ALockedButtonShakesAndTellsWhyAnOpenOneOpensItsScreen()
        {
            Start();
            OpenLevelSelect(1f);
            var screen = Find<LevelSelectScreen>();
            Tap("LevelSelectScreen.OnShopButtonPressed");
            Wait(0.25f);
            // A locked shop button shakes, so its lock is still off scale a quarter second in. The
            // tooltip then gives the unlock rule, and no ShopScreen is loaded.
            Assert.NotEqual(Vector3.one, screen.ShopButtonLock.transform.localScale);
            Wait(0.6f);
            Assert.Equal("Earn 100 coins to unlock the shop", Find<Script.UI.ToolTip.ToolTip>().GetComponentInChildren<TMPro.TextMeshProUGUI>().text);
            Assert.DoesNotContain(Log, l => l.Contains("ShopScreen"));

            // Garage access is saved, and the next boot's button loads the garage additively.
            DataManager.Data.CanViewGarage = true;
            Quit();
            Start();
            OpenLevelSelect(1f);
            Tap("LevelSelectScreen.OnGarageButtonPressed");
            Wait(0.6f);
            Assert.Contains(Log, l => l == "[scene] loading GarageScreen (Additive)");
        }

        [Fact]
        public void TheOpenSaleShowsOnTheBannerWithItsCountdownAndOpensTheGarage()
        {
            Start();
            long now = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            // The banner opens a minute ago and closes a day (86400 seconds) later.
            DataManager.Data.BannerTimeData.LoadDataFromJson($"[{{\"BannerID\": 1, \"StartDate\": {now - 60}, \"EndDate\": {now + 86400}}}]"); // the sale open today
            Wait(1f);
            var discount = Context.Instance.Get<DiscountManager>();
            Assert.True(discount.GetCarDiscount(CarDiscount.UK, out var modifier));
            // It gives UK cars 0.2 off and Italian cars none.
            Assert.Equal(0.2f, modifier);
            Assert.False(discount.GetCarDiscount(CarDiscount.IT, out _));
            DataManager.Data.CanViewGarage = true;
            OpenLevelSelect();

            Assert.Contains("[image: UKCarSale]", Screen());
            Assert.Contains("\"20% off British cars\"", Screen());
            var remaining = discount.CurrentDiscount.EndOfDiscount - System.DateTime.UtcNow;
            // The countdown starts with the whole hours left until the discount ends.
            Assert.Contains($"\"{(int)remaining.TotalHours}:", Screen());
            // Clicking the banner loads the garage additively.
            Tap("DiscountBanner.BannerClick");
            Wait(0.6f);
            Assert.Contains(Log, l => l == "[scene] loading GarageScreen (Additive)");
        }
    }
}
