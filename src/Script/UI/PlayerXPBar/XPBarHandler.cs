/*
 * Animates the player's XP bar when the screen starts. Start adds XP for pending social messages
 * and draws the bar at the XP last seen. FillBar then handles the daily reward, works through
 * queued challenge notifications and tweens the bar to the current XP. When XP reaches the next
 * rank's threshold, increaseRank raises the rank, shows the rank floater, broadcasts a
 * RankIncreaseEvent and repeats through LevelNotificationAwaiter until XP fits within the current
 * rank. The fill is always relative to the band between the previous and the next rank thresholds.
 */
using DG.Tweening;
using Script.Base;
using Script.UI.Profile;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
namespace Script.UI.PlayerXPBar
{
    public class XPBarHandler : MonoBehaviour
    {
        public Image XPBar;
        public TextMeshProUGUI RankNumber;
        public TextMeshProUGUI PlayerName;
        public RankNoteRewardHandler RewardHandler;
        private DataManager _dataManager;
        /// <summary>
        /// The bar grows by 25% while animating, and SetNativeSize restores it.
        /// </summary>
        private const float SCALE_MODIFIER = 1.25f;

        private int _xp;
        private int _prevXP;
        private int _nextRankXP;
        private Vector3 _nativeSize;
        [SerializeField] private GameObject _grayScreen;
        /// <summary>
        /// When set, Start skips FillBar, so the bar stays at the previous XP fill.
        /// </summary>
        [SerializeField] private bool _lazyInitialization;

        private void Start()
        {
            _dataManager = Context.Instance.Get<DataManager>();
            var rank = _dataManager.Rank;
            RankNumber.text = rank.ToString();
            _nativeSize = transform.localScale;
            if (PlayerName != null)
            {
                PlayerName.text = _dataManager.PlayerName == _dataManager.DefaultPlayerName ? _dataManager.DefaultGeneratedName : _dataManager.PlayerName;
            }
            // Each pending social message is worth 500 XP, so 3 messages add 1500. The counter is
            // reset right after, so they are not counted twice.
            _dataManager.XP+= ChallengeHandler.Instance.SocialMessage * 500;
            Debug.Log("Social Message = " + ChallengeHandler.Instance.SocialMessage + " adding " + _dataManager.XP);
            ChallengeHandler.Instance.SocialMessage = 0;
            _xp = _dataManager.XP;
            _prevXP =  _dataManager.PreviousXP;
            // PreviousXP is updated now, so the next screen animates from this value.
            _dataManager.PreviousXP = _xp;
            _nextRankXP = _dataManager.RankData.GetNextRankXP(rank);
            // The fill is relative to the rank band. With thresholds of 1000 and 2000 and a
            // previous XP of 1500, the bar starts at 0.5.
            XPBar.fillAmount = (float) (_prevXP - _dataManager.RankData.GetNextRankXP(rank - 1)) /
                               (_nextRankXP - _dataManager.RankData.GetNextRankXP(rank - 1));
            if(!_lazyInitialization)
            {
                Debug.Log("starting FILLBAR");
                StartCoroutine(FillBar());
            }

        }

        private void OnEnable() 
        { 
            ProfilePage.OnNameUpdated += nameRefreshed;
        }

        private void OnDisable() 
        {
            ProfilePage.OnNameUpdated -= nameRefreshed;
        }

        private void increaseRank()
        {
            // Empties the bar for the new rank. The rank is saved at once, but completeXPIncrease
            // and the event broadcast wait for the punch animation to finish.
            XPBar.fillAmount = 0f;
            Debug.Log("starting increaseRank");
            _dataManager.Rank++;
            int newRank = _dataManager.Rank;
            RankNumber.text = newRank.ToString();
            RankNumber.transform.DOPunchScale(new Vector3(1.2f, 1.2f, 1.2f), 0.5f, 10, 1f).OnComplete(() =>
            {
                completeXPIncrease();
                RankMassageSend(newRank);
            });
            // The reward handler is told about the new rank right away, before the punch animation
            // completes.
            if(RewardHandler != null) { RewardHandler.RankIncreased(newRank); }
        }

        public void RankMassageSend(int rank) {
            RankIncreaseEvent massage = new RankIncreaseEvent {
                rank = rank
            };
            Context.Instance.EventShell.Broadcast(massage);
        }
        
        private void completeXPIncrease()
        {
            Debug.Log("completeXPIncrease");

            var rank = _dataManager.Rank;
            var nextRankXP = _dataManager.RankData.GetNextRankXP(rank);

            // The tween to the in-band fill and the rank notification coroutine start together.
            XPBar.DOFillAmount(CalculateFill(), 1f).SetEase(Ease.OutExpo)
                .OnComplete(SetNativeSize);
           
            StartCoroutine(LevelNotificationAwaiter());
        }


        private void nameRefreshed()
        {
            if(PlayerName != null)
            {
                PlayerName.text = _dataManager.PlayerName;
            }
        }

    private IEnumerator FillBar()
        {
            Debug.Log("FillBar");
            var timer = new DailyRewardTimer();
            // The daily reward is given at most once a day after LastClaim. Combo resets to 0 when
            // BrakeTime is more than a day old, and the value before the increment picks the
            // reward, so a combo of 2 gives reward 2 and stores 3.
            if (DateTime.UtcNow > timer.LastClaim+TimeSpan.FromDays(1))
            {
                if (DateTime.UtcNow > timer.BrakeTime + TimeSpan.FromDays(1))
                {
                    timer.Combo = 0;
                }
                var comboNumber = timer.Combo;
                timer.Combo++;
                timer.BrakeTime = DateTime.Now;
                timer.LastClaim = DateTime.Now;
                yield return StartCoroutine(DailyRewardAwaiter(comboNumber));
            }
            // Each pass waits until the challenge bar has stopped showing before asking the queue
            // for the next one, and stops when InvokeFromQueue returns false.
            while(ChallengeNotificationBar.Instance.InvokeFromQueue()){
                yield return new WaitWhile(() => ChallengeNotificationBar.Instance.IsShowing);
                Debug.Log("InvokeFromQueue");
            }
            // With no XP change and a gray screen, the screen is hidden and the method ends;
            // without a gray screen, the animation below still runs.
            if (_prevXP == _xp && _grayScreen != null)
            {
                _grayScreen.SetActive(false);
                Debug.Log("_prevXP == _xp && _grayScreen!= null");
                yield break;
            } 
            transform.DOScale(_nativeSize * SCALE_MODIFIER, .5f).SetEase(Ease.Linear);

            // Below the threshold, the bar tweens to its in-band fill and then shrinks back;
            // otherwise it fills completely and the rank goes up.
            if (_xp < _nextRankXP)
            {
                Debug.Log("_xp < _nextRankXP1");
                float fill = (float) _xp / _nextRankXP;
                XPBar.DOFillAmount(CalculateFill(), 1f).SetEase(Ease.OutExpo).SetDelay(0.5f)
                    .OnComplete(SetNativeSize);
            }
            else
            {
                Debug.Log("_xp < _nextRankXP2");
                XPBar.DOFillAmount(1, 1f).SetEase(Ease.OutExpo).SetDelay(0.5f).OnComplete(() => increaseRank());
               
            }
            
        }
        private void SetNativeSize()
        {
            transform.DOScale(_nativeSize, .5f).SetEase(Ease.Linear).OnComplete(()=>
            {
                if (_grayScreen != null) { _grayScreen.SetActive(false); }
            });
        }
        /// <summary>
        /// With thresholds of 1000 for the previous rank and 2000 for the current one, an XP of
        /// 1750 gives 750 / 1000 = 0.75.
        /// </summary>
        private float CalculateFill()
        {
            var rank = _dataManager.Rank;
            var nextRankXP = _dataManager.RankData.GetNextRankXP(rank) - _dataManager.RankData.GetNextRankXP(rank - 1);
            var progress = _xp - _dataManager.RankData.GetNextRankXP(rank - 1);
            Debug.Log("fill = "+(progress / (float)nextRankXP));

            return progress / (float) nextRankXP;
        }
        /// <summary>
        /// After the floater finishes, XP still at or above the next threshold triggers another
        /// rank-up, so a large gain climbs one rank per pass. Otherwise the bar settles at the
        /// in-band fill.
        /// </summary>
        private IEnumerator LevelNotificationAwaiter()
        {
            RankNotification.Instance.DisplayFloater();
            while (RankNotification.Instance.IsShowing)
            {
                yield return new WaitForEndOfFrame();
            }
            if (RewardHandler != null) { RewardHandler.GetRewardCount(_dataManager.Rank); }
            yield return new WaitForEndOfFrame();
            if (_xp >= _dataManager.RankData.GetNextRankXP(_dataManager.Rank))
            {
                XPBar.DOFillAmount(1, 1f).SetEase(Ease.OutExpo).OnComplete(() => increaseRank());
                yield break;
            }
            XPBar.DOFillAmount(CalculateFill(), 1f).SetEase(Ease.OutExpo).OnComplete(SetNativeSize);
        }

        private IEnumerator DailyRewardAwaiter(int combo)
        {
            // The combo number indexes the reward list directly, and Execute applies the reward
            // before it is shown.
            IDailyReward dailyReward = new DailyRewardProvider().DataRewards[combo];
            dailyReward.Execute();
            RankNotification.Instance.DisplayDailyReward(dailyReward.Term,dailyReward.Amount.ToString());
            
            // Holds FillBar until the daily reward notification has finished showing.
            while (RankNotification.Instance.IsShowing)
            {
                yield return new WaitForEndOfFrame();
            }
        }
    }
}
