/*
 * Drives one level tile on the level select grid. It hides tiles above the highest level and shows
 * a padlock until the player's star total meets the unlock target. It shows stars earned from the
 * level's record and runs a minutes:seconds timer lock, which either the countdown or a rewarded
 * ad for that level clears. A press is handled in priority order: shake the padlock, open the ad
 * popup, or raise the static OnLevelButtonPressed event.
 */
using System;
using DG.Tweening;
using Script.UI.Ads;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Script.UI.LevelSelect
{
    public class LevelSelectButton : MonoBehaviour
    {
        public delegate void LevelButtonPressed(int levelNumber);

        /// <summary>
        /// Static and shared by every button; the level details popup listens to it.
        /// </summary>
        public static event LevelButtonPressed OnLevelButtonPressed;

        public Image PadLock;
        public GameObject NoStars;
        public GameObject OneStar;
        public GameObject TwoStars;
        public GameObject ThreeStars;

        public GameObject FacebookLikeButton;

        public Image TimerGhost;
        private int _levelNumber;
        private TimeSpan _lockedTime;
        private bool _isTimeLocked;

        public TextMeshProUGUI LevelNumberText;
        public TextMeshProUGUI TimerText;

        /// <summary>
        /// The one-second step taken off the lock time on each countdown tick.
        /// </summary>
        private TimeSpan _secondCount = new TimeSpan(0, 0, 0, 1, 0);

        private Button _button;
        /// <summary>
        /// Blocks new punch tweens on the padlock while one is still playing.
        /// </summary>
        private bool _currentllyAnimating;


        public void Init(int levelNumberArg)
        {
            this._levelNumber = levelNumberArg;
            LevelNumberText.text = _levelNumber.ToString();
            _button = GetComponentInChildren<Button>();
            // The subscription is made before the early return below, so hidden tiles also receive
            // ad events until they are destroyed.
            RewardAdPopUpHandler.OnRewardAdViewed += rewardAdViewed;

            // Tiles above MaxLevel hide their button and number and skip all timer and star logic.
            if (_levelNumber > DataManager.Data.MaxLevel)
            {
                _button.gameObject.SetActive(false);
                LevelNumberText.alpha = 0;
                return;
            }

            // Timestamps use an index one below the level number, so level 1 reads index 0;
            // ClearTimeStamp uses the same index.
            _lockedTime = TimeHandler.Instance.GetTimeStamp(_levelNumber - 1);
            
            // A lock is shown only when the Minutes component is positive; 1m05s shows "01:05" and
            // starts the countdown.
            if (_lockedTime.Minutes <= 0)
            {
                TimerText.enabled = false;
            }
            else
            {
                TimerText.text = String.Format("{0:00}:{1:00}", _lockedTime.Minutes, _lockedTime.Seconds);
                TimerText.enabled = true;
                StartCoroutine(countingDownHandler());
            }

            // The time-lock flag and the ghost overlay both follow whether the timer text is
            // visible.
            _isTimeLocked = TimerGhost.enabled = TimerText.enabled;

            // Reset to locked with no stars before the unlock and star checks below reveal the
            // real state.
            PadLock.enabled = true;
            NoStars.SetActive(false);
            OneStar.SetActive(false);
            TwoStars.SetActive(false);
            ThreeStars.SetActive(false);

            var levelData = DataManager.Data.GetLevelDataStruct(_levelNumber);

            //Evaluate if level should be unlocked;
            if (!levelData.IsUnlocked)
            {
                NoStars.SetActive(true);
                var avaliableStars = DataManager.Data.AwardedStars;
                var unlockTarget = DataManager.Data.UnlockStars.GetStarTarget(_levelNumber);

                // For example, 12 awarded stars against a target of 10 unlocks the level.
                if (avaliableStars >= unlockTarget)
                {
                    levelData.IsUnlocked = true;
                }
            }

            if (levelData.IsUnlocked)
            {
                PadLock.enabled = false;

                var record = DataManager.Data.RecordsData.GetRecord(_levelNumber);
                var levelTargets = DataManager.Data.LevelTargets.GetLevelTargets(_levelNumber);

                // Only the highest tier reached is shown. With targets [100,200,300] and a record
                // of 250, TwoStars turns on and OneStar stays off. NoStars shows only for a record
                // below the first target.
                ThreeStars.SetActive(record >= levelTargets[2]);
                if (!ThreeStars.activeSelf)
                {
                    TwoStars.SetActive(record >= levelTargets[1]);
                    if (!TwoStars.activeSelf)
                    {
                        OneStar.SetActive(record >= levelTargets[0]);
                    }
                }
                NoStars.SetActive(record < levelTargets[0]);
            }
        }

        private void OnDestroy()
        {
            RewardAdPopUpHandler.OnRewardAdViewed -= rewardAdViewed;
            StopAllCoroutines();
        }

        private void rewardAdViewed(int levelNumber)
        {
            // Ads for other levels are ignored. The clean-up matches the end of the countdown: the
            // timer and ghost are hidden and the stored timestamp is cleared.
            if (_levelNumber == levelNumber)
            {
                StopAllCoroutines();
                TimerText.enabled = false;
                _isTimeLocked = false;
                TimerGhost.enabled = TimerText.enabled = false;
                TimeHandler.Instance.ClearTimeStamp(_levelNumber - 1);
            }
        }

        public void OnLevelSelectButtonPressed()
        {
            if (PadLock.enabled)
            {
                if (!_currentllyAnimating)
                {
                    float scale = 0.5f;
                    PadLock.transform.DOPunchScale(new Vector3(scale, scale, scale), 0.5f, 4, 0.3f)
                        .OnComplete(OnScaleComplete);
                    _currentllyAnimating = true;
                }

                return;
            }

            if (_isTimeLocked)
            {
                RewardAdPopUpHandler.Instance.DisplayAdPopUp(_levelNumber);
                return;
            }

            if (OnLevelButtonPressed != null)
            {
                OnLevelButtonPressed(_levelNumber);
            }
        }

        private void OnScaleComplete()
        {
            _currentllyAnimating = false;
        }

        private System.Collections.IEnumerator countingDownHandler()
        {
            // The loop ends when minutes and seconds both reach zero, so 1m05s takes 65 one-second
            // ticks.
            int counter = _lockedTime.Minutes + _lockedTime.Seconds;
            while (counter > 0)
            {
                yield return new WaitForSeconds(1f);
                _lockedTime = _lockedTime.Subtract(_secondCount);
                TimerText.text = String.Format("{0:00}:{1:00}", _lockedTime.Minutes, _lockedTime.Seconds);
                counter = _lockedTime.Minutes + _lockedTime.Seconds;
            }

            // When the countdown finishes, the level is no longer time-locked and its timestamp is
            // cleared.
            _isTimeLocked = false;
            TimerGhost.enabled = TimerText.enabled = false;
            TimeHandler.Instance.ClearTimeStamp(_levelNumber - 1);
        }
    }
}
