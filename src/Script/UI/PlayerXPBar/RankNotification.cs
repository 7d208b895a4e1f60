/*
 * A singleton kept across scene loads that slides two kinds of notification in from the left: a
 * rank-up floater and a daily reward banner. Each one moves to its start x over 1 s, waits 4 s,
 * slides off to the right and then disables its canvas. IsShowing stays true while either canvas
 * is enabled, and callers poll it to wait for a notification to finish.
 */
using System;
using DG.Tweening;
using I2.Loc;
using Script.Base;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Script.UI.PlayerXPBar
{
    public class RankNotification : MonoBehaviour
    {
        public RectTransform RectTransform;
        public TextMeshProUGUI NotificationText;
        public TextMeshProUGUI NoteText;
        public GameObject NewItemsTextHolder;
        /// <summary>
        /// The first instance wins; any later copy destroys itself in Awake.
        /// </summary>
        public static RankNotification Instance { get; private set; }
        public bool IsShowing => Canvas.enabled || DailyCanvas.enabled;
        
        private Vector3 _startPos;
        private Localize _localize;
        public Canvas Canvas;
        private DataManager _dataManager;
        
      
        [Header("DailyReward")] 
        public Canvas DailyCanvas;
        public RectTransform DailyRectTransform;
        public Localize DailyLocalize;
        public I2.Loc.LocalizationParamsManager DailyParamsManager;
    

        private void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
                DontDestroyOnLoad(gameObject);
                _localize = NotificationText.GetComponent<Localize>();
                _dataManager = Context.Instance.Get<DataManager>();

                // Taken from the rank notification only, so the daily banner also slides in to
                // this x position.
                _startPos = RectTransform.position;
                Canvas.enabled = false;
                DailyCanvas.enabled = false;
            }
            else
                Destroy(gameObject);
        }

        private void OnEnable()
        {
            
        }

       

        private void OnDisable()
        {
        }
        

        public void DisplayFloater()
        {
            var rank = _dataManager.Rank.ToString();
            rank = rank.TrimStart('0');
            // Shows "+5" when the rank is above 5 and leaves remainder 1 when divided by 5 (6, 11,
            // 16), and "+2" otherwise, including rank 1.
            NoteText.text = _dataManager.Rank % 5 == 1 && _dataManager.Rank > 5 ?"+5":"+2";
                // The rank is added after the localized term, for example ": 12", and
                // OnLocalize(true) forces the text to refresh.
                _localize.TermSuffix = ": " + rank;
                _localize.OnLocalize(true);
            
            
            ShowNotification(RectTransform,Canvas);
       
        }

        private void ShowNotification(Transform notificationTransform, Canvas canvas)
        {
            var pos = _startPos;
            // Starts a third of the screen width off the left edge; only x changes.
            pos.x = -Screen.width / 3;
            notificationTransform.position = pos;
            canvas.enabled = true;
            notificationTransform.DOMoveX(_startPos.x, 1f).SetEase(Ease.InExpo).OnComplete(()=>{
                removeNotification(notificationTransform,canvas);
            });
        }

        private void removeNotification(Transform transformRemoved, Canvas canvas)
        {
            // Exits to 1.3 times the screen width after a 4 s delay. The canvas is disabled at the
            // end, so IsShowing turns false about 6 s after the show began.
            transformRemoved.DOMoveX(Screen.width * 1.3f, 1f).SetEase(Ease.OutExpo).SetDelay(4f).OnComplete(() =>
            {
                canvas.enabled = false;
            });
        }

        public void DisplayDailyReward(string term, string amount)
        {
            DailyLocalize.Term = term;
            DailyParamsManager.SetParameterValue("Amount",amount,true);
            ShowNotification(DailyRectTransform,DailyCanvas);
        }

       
    }
}
