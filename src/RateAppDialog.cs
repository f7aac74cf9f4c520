/*
 * Dialog sending the player to rate the app: the button records the click, flags the exit and
 * closes, and the rating call waits until the exit finishes.
 */
using UnityEngine;
using SYVORIX.UIFrame;
using FullInspector;
using RalbeVex.Public;

public class RateAppDialog : AY_DialogView
{
	bool OnExitToAppStore = false;

	public override void OnInit ()
	{
		AY_ViewUtil.TransformFullParent (this.rectTransform);
		AY_GTA.TrackeventRateView ();
		base.OnInit ();
	}

	protected override void InitButton ()
	{
		BtnActions.Add ("btn_ToAppWin", BtnToAppWin);
		base.InitButton ();
	}

	public override void OnExitEnd ()
	{
		base.OnExitEnd ();
		if (OnExitToAppStore) {
			viewManager.SetCurrentOverlay (false);
			// The overlay is cleared and the rating request deferred a frame, so it starts once
			// the dialog is gone.
			GameMethod.IENextFrameMethod (() => {
				RalbeVex.Public.AY_RalbeVex.RateApp ();
			});
		}
	}

	void BtnToAppWin ()
	{
		AY_GTA.TrackeventRateClick ("btn_ToAppWin");
		AY_Data.SetBool ("apprecorder", "HaveClickRate", true);
		OnExitToAppStore = true;
		AY_ViewManager.defaultInstance.DefCloseDialog ();
	}
}
