/*
 * A fading popup that shows a level's record and stack image. It opens when any LevelSelectButton
 * raises its static pressed event while this popup is enabled. Pressing play or close raises this
 * class's own static events. Visibility is handled through the CanvasGroup's alpha, interactable
 * and raycast flags rather than by deactivating the object.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

namespace Script.UI.LevelSelect
{
    public class LevelDetailsPopUp : MonoBehaviour
    {
        public delegate void LevelPlayButtonPressed(int levelNumber);

        public delegate void LevelCloseButtonPressed();

        /// <summary>
        /// Static, so every subscriber receives the level number that display stored last.
        /// </summary>
        public static event LevelPlayButtonPressed OnLevelPlayButtonPressed;

        public static event LevelCloseButtonPressed OnLevelCloseButtonPressed;

        public TextMeshProUGUI OneStarTargetText;

        public TextMeshProUGUI TwoStarTargetText;

        public TextMeshProUGUI ThreeStarTargetText;

        public TextMeshProUGUI RecordText;

        private int _levelNumber;

        private CanvasGroup _canvasGroup;

        [SerializeField]
        private SpriteAtlas _stackImageBank;

        [SerializeField]
        private Image _stackImage;

        private void Awake()
        {
            // The popup starts invisible but stays active, so the subscription made in OnEnable
            // keeps working while it is hidden.
            _canvasGroup = GetComponent<CanvasGroup>();
            _canvasGroup.alpha = 0;
            _canvasGroup.interactable = false;
            _canvasGroup.blocksRaycasts = false;
        }

        private void OnEnable()
        {
            // Listens only while enabled, so a disabled popup ignores level button presses.
            LevelSelectButton.OnLevelButtonPressed += display;
        }

        private void OnDisable()
        {
            LevelSelectButton.OnLevelButtonPressed -= display;
        }

        private void display(int levelNumber)
        {
            _levelNumber = levelNumber;
                RecordText.text = DataManager.Data.RecordsData.GetRecordAsString(_levelNumber);
            // The sprite name is built from the level number; for example, level 7 loads "stack7"
            // from the atlas.
            _stackImage.sprite = _stackImageBank.GetSprite($"stack{levelNumber}");
            // Input is turned on at once, before the 0.2 s fade-in finishes.
            _canvasGroup.interactable = true;
            _canvasGroup.blocksRaycasts = true;
            _canvasGroup.DOFade(1, 0.2f);
        }

        public void Hide()
        {
            // Input is turned off only after the fade-out completes, so the popup can still take
            // clicks for 0.2 s.
            _canvasGroup.DOFade(0, 0.2f).OnComplete(() => {
                _canvasGroup.interactable = false;
                _canvasGroup.blocksRaycasts = false;
            });
        }

        public void OnPlayButtonPressed()
        {
            Hide();
            if (OnLevelPlayButtonPressed != null)
            {
                // Sends the level last passed to display, or 0 if display never ran.
                OnLevelPlayButtonPressed(_levelNumber);
            }
        }

        public void OnCloseButtonPressed()
        {
            Hide();
            if (OnLevelCloseButtonPressed != null)
            {
                OnLevelCloseButtonPressed();
            }
        }
    }
}
