// Reward ads.
using System.Linq;
using Script.UI.Ads;
using Script.UI.LevelSelect;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace GameTests
{
    public class AdTests : GameTest
    {
        [Fact]
        public void WatchingTheSkipAdClearsALevelsLock()
        {
            Start();
            DataManager.Data.AwardedStars = 1;
            // Timer 1 is stamped before the scene loads. The asserts below read it back: it stays
            // above 29 minutes when the ad is only closed and drops below 0 once the ad has been
            // watched.
            TimeHandler.Instance.SetTimeStamp(1);
            SceneManager.LoadScene("LevelSelectScreen");
            Wait(3f);
            var level2 = Level(2);
            var ad = RewardAdPopUpHandler.Instance;

            level2.OnLevelSelectButtonPressed();
            Wait(1.5f);
            // The first press on the locked level opens the ad popup, while the details popup
            // stays hidden behind a canvas group alpha of 0.
            Assert.True(ad.GetComponent<Canvas>().enabled);
            Assert.Equal(0f, Find<LevelDetailsPopUp>().GetComponent<CanvasGroup>().alpha);
            Tap("RewardAdPopUpHandler.OnAdButtonPressed");
            Wait(0.5f);
            Assert.False(ad.GetComponent<Canvas>().enabled);
            Assert.False(level2.TimerText.enabled);
            Assert.True(TimeHandler.Instance.GetTimeStamp(1).TotalMinutes < 0);

            // A second press after the ad opens the details popup at full alpha, so watching the
            // ad is what removed the lock.
            level2.OnLevelSelectButtonPressed();
            Wait(0.5f);
            Assert.Equal(1f, Find<LevelDetailsPopUp>().GetComponent<CanvasGroup>().alpha);
        }

        [Fact]
        public void ClosingTheSkipAdKeepsTheLock()
        {
            Start();
            DataManager.Data.AwardedStars = 1;
            TimeHandler.Instance.SetTimeStamp(1);
            SceneManager.LoadScene("LevelSelectScreen");
            Wait(3f);
            Level(2).OnLevelSelectButtonPressed();
            Wait(1.5f);
            // Closing instead of watching must still hide the popup but leave timer 1 running.
            Tap("RewardAdPopUpHandler.OnCloseButtonPressed");
            Wait(0.5f);
            Assert.False(RewardAdPopUpHandler.Instance.GetComponent<Canvas>().enabled);
            Assert.True(TimeHandler.Instance.GetTimeStamp(1).TotalMinutes > 29);
        }
    }
}
