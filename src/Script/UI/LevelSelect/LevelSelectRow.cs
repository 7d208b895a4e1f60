/*
 * Sets up the level buttons in a row with consecutive level numbers, and can make one of them
 * pulse without end.
 */
using DG.Tweening;
using UnityEngine;

namespace Script.UI.LevelSelect
{
    public class LevelSelectRow : MonoBehaviour
    {
        [HideInInspector]
        public int NumberOfButtonsPerRow = 6;

        private LevelSelectButton[] _buttonStorage;

        public void Init(int levelNumber)
        {
            // Buttons are numbered in hierarchy order; a row started at 7 with six buttons covers
            // levels 7 to 12.
            _buttonStorage = GetComponentsInChildren<LevelSelectButton>();
            foreach (var levelSelectButton in _buttonStorage)
            {
                levelSelectButton.Init(levelNumber++);
            }
        }
        /// <summary>
        /// The index follows child order from Init. The start scale is captured once, so each pulse
        /// returns to it and the size does not drift.
        /// </summary>
        public void AddPulse(int index) {
            var buttonTransform = _buttonStorage[index].transform;
            var startScale = buttonTransform.localScale;
            buttonTransform.DOScale(startScale * 1.25f, 1f)
                .OnComplete(()=>{ShrinkAndRestart(buttonTransform, startScale);}); 
        }
        /// <summary>
        /// Shrinks over 1 s, grows 25% over 1 s, then calls itself again, giving a 2-second cycle
        /// that repeats indefinitely.
        /// </summary>
        public void ShrinkAndRestart(Transform usedTransform, Vector3 startScale){
            usedTransform.DOScale(startScale, 1f)
                .OnComplete(()=>{usedTransform.DOScale(startScale * 1.25f, 1f)
                .OnComplete(()=>{ShrinkAndRestart(usedTransform, startScale);}); }); 
        }
    }
}
