/*
 * A UI Graphic that never marks itself dirty and emits an empty mesh.
 */
using UnityEngine.UI;

public class NonDrawingGraphic : Graphic
{
    public override void SetMaterialDirty() { }
    public override void SetVerticesDirty() { }
    protected override void OnPopulateMesh(VertexHelper vh) { vh.Clear(); }
}
