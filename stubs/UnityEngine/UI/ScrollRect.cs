// Stand-in for Unity's UnityEngine.UI ScrollRect, written for this project: holds its content,
// scroll position and velocity (no layout or drag is simulated).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        [SerializeField] private RectTransform m_Content;
        private float _verticalNormalizedPosition = 1f;

        public RectTransform content
        {
            get => m_Content;
            set => m_Content = value;
        }

        public float verticalNormalizedPosition
        {
            get => _verticalNormalizedPosition;
            set => _verticalNormalizedPosition = value;
        }

        public Vector2 velocity { get; set; }
    }
}
