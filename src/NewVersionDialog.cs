/*
 * Dialog announcing a new version; its play button just closes it.
 */
using UnityEngine;
using SYVORIX.UIFrame;
using RalbeVex.Public;

public class NewVersionDialog : AY_DialogView
{
	public override void OnInit ()
	{
		AY_ViewUtil.TransformFullParent (this.rectTransform);
		base.OnInit ();
	}

	protected override void InitButton ()
	{
		// The play button is bound to the base close, with no tracking or navigation.
		BtnActions.Add ("btn_Play", NormalCloseDialog);
		base.InitButton ();
	}

	void BtnMainLevel ()
	{
		AY_GTA.TrackeventStartClick ("btn_Play");
		NormalCloseDialog ();
		AY_ViewManager.defaultInstance.GotoScreenForward ("ModeScreen", null);
	}
}
