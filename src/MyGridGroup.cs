/*
 * Exposes a public call that re-enables and re-dirties this grid's layout.
 */
using UnityEngine;
using UnityEngine.UI;

public class MyGridGroup : GridLayoutGroup
{

    public void MySetDirty()
    {
        OnEnable();
        OnCanvasGroupChanged();
        SetDirty();
    }
}
