/*
 * Notice dialog sized to its parent and closed by the back button through the base close.
 */
using UnityEngine;
using SYVORIX.UIFrame;
using RalbeVex.Public;

public class SizeMentionDialog : AY_DialogView
{

	public override void OnInit ()
	{
		AY_ViewUtil.TransformFullParent (this.rectTransform);
		base.OnInit ();
	}

	protected override void InitButton ()
	{
		BtnActions.Add ("btn_AndroidBack", NormalCloseDialog);
		base.InitButton ();
	}
}
