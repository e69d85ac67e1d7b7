/*
 * UI Graphic that builds an empty mesh and ignores material and vertex dirtying.
 */
using UnityEngine;
using UnityEngine.UI;

public class NonDrawingGraphic : Graphic
{
	public override void SetMaterialDirty() 
	{
	}

	public override void SetVerticesDirty()
	{
	}

	protected override void OnPopulateMesh(VertexHelper vh) 
	{
		vh.Clear();
	}
}
