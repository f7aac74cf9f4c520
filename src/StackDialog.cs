/*
 * Popup opened from help's stuck button; it only sizes itself to its parent.
 */
using UnityEngine;
using SYVORIX.UIFrame;
using FullInspector;
using RalbeVex.Public;

public class StackDialog : AY_DialogView
{

	public override void OnInit ()
	{
		AY_ViewUtil.TransformFullParent (this.rectTransform);
		base.OnInit ();
	}
}
