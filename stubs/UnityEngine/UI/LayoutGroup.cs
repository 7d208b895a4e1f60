// Stand-in for Unity's UnityEngine.UI LayoutGroup and GridLayoutGroup, written for this project.
// Child positions are not computed: the text renderer (ScreenDump) lists children in hierarchy
// order, which is all a layout changes on screen here.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class LayoutGroup : UIBehaviour
    {
        protected override void OnEnable()
        {
            SetDirty();
        }

        protected void SetDirty()
        {
        }
    }

    public class GridLayoutGroup : LayoutGroup
    {
    }
}
