/*
 * Dialog that only sizes itself to fill its parent.
 */
using UnityEngine;
using SYVORIX.UIFrame;
using RalbeVex.Public;

public class SwipeDialog : AY_DialogView
{

	public override void OnInit ()
	{
		AY_ViewUtil.TransformFullParent (this.rectTransform);
		base.OnInit ();
	}
}
