/*
 * Shows a single localized hint bubble above the level-select screen whenever that screen raises
 * its tooltip event. Awake caches the components and builds three lookups keyed by tip: the text
 * term, the horizontal position and which arrow sprite to use. display applies all three, fades
 * the bubble in and schedules a fade-out eight seconds later. A new tip cancels any pending
 * fade-out.
 */
using System.Collections.Generic;
using DG.Tweening;
using I2.Loc;
using Script.Data;
using Script.UI.LevelSelect;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Script.UI.ToolTip
{
    public class ToolTip : MonoBehaviour
    {
        private TextMeshProUGUI _toolTipText;
        private CanvasGroup _canvasGroup;
        private Localize _localize;

        public Sprite TutorialArrowLeft;
        public Sprite TutorialArrowRight;

        private Image _toolTipSurround;

        private RectTransform _rectTransform;

        /// <summary>
        /// Starting anchored position. Each tip replaces only x, so y and z keep their default
        /// values.
        /// </summary>
        private Vector3 _defaultPos;

        private Dictionary<ToolTipsEnum, string> _tipsLookUp;
        private Dictionary<ToolTipsEnum, float> _xPosLookUp;
        private Dictionary<ToolTipsEnum, bool> _useLeftArrowLookUp;

        private Tween _delayedCall;
        private Tween _fadeDown;
        
        void Awake()
        {
            _canvasGroup = GetComponent<CanvasGroup>();
            _canvasGroup.alpha = 0f;
            
            _toolTipText = this.GetComponentInChildren<TextMeshProUGUI>();
            _localize = _toolTipText.GetComponent<Localize>();

            _toolTipSurround = this.GetComponent<Image>();

            _rectTransform = this.GetComponent<RectTransform>();

            _defaultPos = _rectTransform.anchoredPosition;

            // All three lookups hold the same eleven keys. A tip missing from any of them would
            // make the dictionary indexer throw in display.
            _tipsLookUp = new Dictionary<ToolTipsEnum, string>()
            {
                {ToolTipsEnum.UnlockLeaderboard, "The leaderboard opens at level 2"},
                {ToolTipsEnum.UnlockGarage, "Complete level 3 to unlock the garage"},
                {ToolTipsEnum.UnlockMultiplayer, "Multiplayer is coming soon!"},
                {ToolTipsEnum.UnlockShop, "Earn 100 coins to unlock the shop"},
                {ToolTipsEnum.UnlockDailyChallenges, "Play level 4 to view the daily challenges"},
                {ToolTipsEnum.ChangeYourName, "Change your name on your profile page to unlock multiplayer"},
                {ToolTipsEnum.ViewLeaderboard, "Check out the leaderboard!"},
                {ToolTipsEnum.ViewShop, "The shop is open- go buy stuff!"},
                {ToolTipsEnum.ViewGarage, "Check out your new vehicle!"},
                {ToolTipsEnum.ViewChallenges, "Check out today’s challenges."},
                {ToolTipsEnum.ViewMultiPlayer, "Multiplayer is coming soon"},
                
            };
            
            // Each Unlock tip and its matching View tip share one x offset and one arrow side,
            // since both point at the same element.
            _xPosLookUp = new Dictionary<ToolTipsEnum, float>()
            {
                {ToolTipsEnum.UnlockGarage, -138f},
                {ToolTipsEnum.UnlockMultiplayer, 72f},
                {ToolTipsEnum.UnlockDailyChallenges, -152f},
                {ToolTipsEnum.UnlockShop, 142f},
                {ToolTipsEnum.UnlockLeaderboard, 2f},
                {ToolTipsEnum.ChangeYourName, -411f},
            
                {ToolTipsEnum.ViewGarage, -138f},
                {ToolTipsEnum.ViewMultiPlayer, 72f},
                {ToolTipsEnum.ViewChallenges, -152f},
                {ToolTipsEnum.ViewShop, 142f},
                {ToolTipsEnum.ViewLeaderboard, 2f},
            };
            
            _useLeftArrowLookUp = new Dictionary<ToolTipsEnum, bool>()
            {
                {ToolTipsEnum.UnlockGarage, true},
                {ToolTipsEnum.UnlockMultiplayer, true},
                {ToolTipsEnum.UnlockDailyChallenges, false},
                {ToolTipsEnum.UnlockShop, false},
                {ToolTipsEnum.UnlockLeaderboard, false},
                {ToolTipsEnum.ChangeYourName, true},
                
                {ToolTipsEnum.ViewGarage, true},
                {ToolTipsEnum.ViewMultiPlayer, true},
                {ToolTipsEnum.ViewChallenges, false},
                {ToolTipsEnum.ViewShop, false},
                {ToolTipsEnum.ViewLeaderboard, false},
            };
        }

        void OnEnable()
        {
            // The tip only listens while this object is enabled.
            LevelSelectScreen.OnShowToolTip += display;
        }

        void OnDisable()
        {
            LevelSelectScreen.OnShowToolTip -= display;
        }

        void display(ToolTipsEnum tipToDisplay)
        {
            string termName = _tipsLookUp[tipToDisplay];
            _localize.SetTerm(termName);

            if ( _useLeftArrowLookUp[tipToDisplay])
            {
                _toolTipSurround.sprite = TutorialArrowLeft;
            }
            else
            {
                _toolTipSurround.sprite = TutorialArrowRight;
            }

            Vector3 newPos = _defaultPos;
            newPos.x = _xPosLookUp[tipToDisplay];
            _rectTransform.anchoredPosition = newPos;
            
            // Cancels the pending 8 s timer and any fade-out already running, so a tip shown
            // during that time stays up for a fresh eight seconds.
            _delayedCall.Kill();
            _fadeDown.Kill();
            _canvasGroup.DOFade(1f, 0.2f);
            // The fade-out tween is stored so that the next display can cancel it.
            _delayedCall = DOVirtual.DelayedCall(8f, () =>
            {
                _fadeDown = _canvasGroup.DOFade(0f, 0.2f);
            });
        }
    }
}
