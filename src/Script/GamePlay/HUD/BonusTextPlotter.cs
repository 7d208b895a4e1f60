/*
 * Shows up to five stacked bonus messages on a canvas that starts hidden. Display and Hide switch
 * the canvas and clear the lines. RequestBonusText writes each new message into the next text
 * slot. From the fourth message on, it slides the holder up to keep new lines in view. After the
 * fifth, it shifts the texts back and reuses slots from ValueToResetTo.
 */
using DG.Tweening;
using UnityEngine;

namespace Script.GamePlay.HUD
{
    public class BonusTextPlotter : MonoBehaviour
    {
        private Canvas _canvas;
        private CanvasGroup _canvasGroup;

        public RectTransform Holder;
        private Vector3 _defaultHolderPosition, _currentHolderPosition;

        public TMPro.TextMeshProUGUI[] TextInstances;
        /// <summary>
        /// Parallel to TextInstances: entry i is the Localize component on TextInstances[i], cached
        /// once in Awake.
        /// </summary>
        private I2.Loc.Localize[] _localizeInstances;
        public int ValueToResetTo;

        /// <summary>
        /// Index of the slot the next RequestBonusText writes into; Display resets it to 0.
        /// </summary>
        private int _textOffset;

        void Awake()
        {
            _canvas = GetComponent<Canvas>();
            _canvasGroup = GetComponent<CanvasGroup>();

            _defaultHolderPosition = Holder.anchoredPosition;
            int length = TextInstances.Length;
            _localizeInstances = new I2.Loc.Localize[length];

            int iterator = -1;
            while ((++iterator) != length)
            {
                _localizeInstances[iterator] = TextInstances[iterator].GetComponent<I2.Loc.Localize>();
            }

            _canvas.enabled = false;
        }

        public void Display()
        {
            // Also resets the cached position, because each upward step in RequestBonusText builds
            // on _currentHolderPosition.
            Holder.anchoredPosition = _currentHolderPosition = _defaultHolderPosition;

            foreach (var text in TextInstances)
            {
                text.gameObject.SetActive(false);
            }

            _textOffset = 0;
            _canvas.enabled = true;
        }

        public void Hide()
        {
            _canvas.enabled = false;

            foreach (var text in TextInstances)
            {
                text.gameObject.SetActive(false);
            }
        }

        public void RequestBonusText(string copy)
        {
            // Needs at least five TextInstances, since _textOffset reaches 4 before it wraps.
            var text = TextInstances[_textOffset];
            var localize = _localizeInstances[_textOffset];
            text.text = copy;
            localize.SetTerm(copy);

            text.gameObject.SetActive(true);

            // Trace from 0: slots 0–2 leave the holder still; after slot 2 (offset 3) it tweens up
            // 50; after slot 3 (offset 4) up to 100; after slot 4 (offset 5) it wraps.
            if ((++_textOffset) > 2)
            {
                if (_textOffset > 4)
                {
                    _textOffset = ValueToResetTo;

                    // Only the displayed strings move down two slots; the Localize terms and the
                    // active state of slots 3 and 4 stay as they were.
                    TextInstances[0].text = TextInstances[2].text;
                    TextInstances[1].text = TextInstances[3].text;
                    TextInstances[2].text = TextInstances[4].text;

                    Holder.anchoredPosition = _currentHolderPosition = _defaultHolderPosition;
                }
                else
                {
                    Vector3 position = _currentHolderPosition;
                    position.y += 50;
                    _currentHolderPosition = position;
                    Holder.DOAnchorPos(position, 0.5f);
                }
            }
        }
    }
}
