/*
 * Shows a pop-up with the three challenge tiers' descriptions, XP rewards and progress bars,
 * opened when the level select screen raises its display event. Awake hides the canvas group, and
 * Start fills in the XP texts once from the challenge data. Each display reads the current terms
 * and progress from ChallengeHandler, so the bars always show the values at the moment the pop-up
 * opens. A static Active field allows only one instance to be shown at a time; Hide and OnDestroy
 * clear it so the next display request is accepted.
 */
using DG.Tweening;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Script.UI.Challenges
{
    public class ChallengesPopUp : MonoBehaviour
    {
        public TextMeshProUGUI Challenge1Text;
        public TextMeshProUGUI Challenge2Text;
        public TextMeshProUGUI Challenge3Text;
        public TextMeshProUGUI ChallengeSText;

        public TextMeshProUGUI Challenge1XPRewardText;
        public TextMeshProUGUI Challenge2XPRewardText;
        public TextMeshProUGUI Challenge3XPRewardText;
        public TextMeshProUGUI ChallengeSXPRewardText;

        public Image Challenge1Progress;
        public Image Challenge2Progress;
        public Image Challenge3Progress;
        public Image ChallengeSProgress;

        public delegate void ChallengesCloseButtonPressed();
        public static event ChallengesCloseButtonPressed OnChallengesCloseButtonPressed;

        private Localize _localize1;
        private Localize _localize2;
        private Localize _localize3;
        private CanvasGroup _canvasGroup;
        /// <summary>
        /// Shared by every instance: while set, further display requests are ignored until Hide or
        /// OnDestroy clears it.
        /// </summary>
        private static ChallengesPopUp Active;

        private void Awake()
        {
            // The pop-up starts invisible and lets clicks pass through to the screen behind it.
            _canvasGroup = GetComponent<CanvasGroup>();
            _canvasGroup.alpha = 0f;
            _canvasGroup.interactable = false;
            _canvasGroup.blocksRaycasts = false;
        }

        private void Start()
        {
            // Set once in Start, so later changes to the tier XP values only show after the object
            // is created again.
            Challenge1XPRewardText.text = DataManager.Data.ChallengeMaster.Tier1XP + " XP";
            Challenge2XPRewardText.text = DataManager.Data.ChallengeMaster.Tier2XP + " XP";
            Challenge3XPRewardText.text = DataManager.Data.ChallengeMaster.Tier3XP + " XP";
        }

        private void OnEnable()
        {
            // Paired with the unsubscribe in OnDisable, so only enabled pop-ups react to the level
            // select event.
            LevelSelect.LevelSelectScreen.OnDisplayChallengePopUp += display;
        }

        private void OnDisable()
        {
            LevelSelect.LevelSelectScreen.OnDisplayChallengePopUp -= display;
        }

        private void display()
        {
            // A second display request while a pop-up is showing returns here without refreshing
            // anything.
            if (Active != null)
            {
                return;
            }
            Active = this;
            
            // The Localize components are looked up again on every display.
            _localize1 = Challenge1Text.GetComponent<Localize>();
            _localize2 = Challenge2Text.GetComponent<Localize>();
            _localize3 = Challenge3Text.GetComponent<Localize>();

            _localize1.SetTerm(ChallengeHandler.Instance.Tier1Description);
            _localize2.SetTerm(ChallengeHandler.Instance.Tier2Description);
            _localize3.SetTerm(ChallengeHandler.Instance.Tier3Description);

            int challenge1Target = ChallengeHandler.Instance.Tier1Target;
            int challenge1Progress = ChallengeHandler.Instance.Tier1Progress;
            // Fill is progress over target as floats, e.g. 3 of 5 gives 0.6; the float casts keep
            // integer division from rounding it down to 0.
            Challenge1Progress.fillAmount = (float) challenge1Progress / (float) challenge1Target;

            int challenge2Target = ChallengeHandler.Instance.Tier2Target;
            int challenge2Progress = ChallengeHandler.Instance.Tier2Progress;
            Challenge2Progress.fillAmount = (float) challenge2Progress / (float) challenge2Target;

            int challenge3Target = ChallengeHandler.Instance.Tier3Target;
            int challenge3Progress = ChallengeHandler.Instance.Tier3Progress;
            Challenge3Progress.fillAmount = (float) challenge3Progress / (float) challenge3Target;

            // Input is enabled before the 0.2 second fade-in starts, so the pop-up can be clicked
            // while it is still fading.
            _canvasGroup.interactable = true;
            _canvasGroup.blocksRaycasts = true;
            _canvasGroup.DOFade(1f, 0.2f);
        }

        public void Hide()
        {
            if (Active != null)
            {
                Active = null;
            }
            // Interaction stays on until the fade-out finishes, and only then is turned off.
            _canvasGroup.DOFade(0f, 0.2f).OnComplete(() =>
            {
                _canvasGroup.interactable = false;
                _canvasGroup.blocksRaycasts = false;
            });
        }

        private void OnDestroy()
        {
            if (Active != null)
            {
                Active = null;
            }
        }

        /// <summary>
        /// Close button handler; it only hides the pop-up.
        /// </summary>
        public void OnCloseButtonPressed()
        {
            Hide();
        }
    }
}
