// Stand-in for Unity's UnityEngine.UI LayoutGroup and GridLayoutGroup, written for this project.
// A layout is done at once when it is set dirty (on enable, when a child is added and when asked):
// a grid places its active children in cells from the upper left, row by row, as many to a row as
// its width holds.
// The text renderer (ScreenDump) lists children in hierarchy order, whatever their positions.
using System;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class LayoutGroup : UIBehaviour
    {
        protected override void OnEnable()
        {
            SetDirty();
        }

        protected virtual void OnTransformChildrenChanged()
        {
            SetDirty();
        }

        protected void SetDirty()
        {
            Layout();
        }

        internal virtual void Layout()
        {
        }
    }

    public class GridLayoutGroup : LayoutGroup
    {
        [SerializeField] private Vector2 m_CellSize = new Vector2(100f, 100f);
        [SerializeField] private Vector2 m_Spacing = Vector2.zero;

        internal override void Layout()
        {
            var width = ((RectTransform)transform).rect.width;
            int columns = Math.Max(1, (int)((width + m_Spacing.x) / (m_CellSize.x + m_Spacing.x)));
            var children = transform.Cast<Transform>().Where(c => c.gameObject.activeSelf).OfType<RectTransform>().ToList();
            for (int i = 0; i < children.Count; i++)
            {
                var child = children[i];
                child.anchorMin = child.anchorMax = new Vector2(0f, 1f);
                child.sizeDelta = m_CellSize;
                child.anchoredPosition = new Vector2((i % columns) * (m_CellSize.x + m_Spacing.x) + m_CellSize.x * child.pivot.x,
                    -((i / columns) * (m_CellSize.y + m_Spacing.y) + m_CellSize.y * (1f - child.pivot.y)));
            }
        }
    }
}
