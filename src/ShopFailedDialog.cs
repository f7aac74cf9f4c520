/*
 * Dialog shown after a failed purchase; its retry button closes it, blocks input behind the
 * loading hud, and on the next frame asks HintMgr to repeat the purchase.
 */
using UnityEngine;
using SYVORIX.UIFrame;
using FullInspector;
using RalbeVex.Public;

public class ShopFailedDialog : AY_DialogView
{
	public override void OnInit ()
	{
		AY_ViewUtil.TransformFullParent (this.rectTransform);
		base.OnInit ();
	}

	protected override void InitButton ()
	{
		BtnActions.Add ("btn_StoreTryAgain", BtnStoreTryAgain);
		base.InitButton ();
	}

	void BtnStoreTryAgain ()
	{
		viewManager.CloseCurrentDialog (AY_EffectType.None);

		SYVORIX.UIFrame.AY_ViewManager.defaultInstance.SetDisable (0);
		SYVORIX.UIFrame.AY_ViewManager.SetLoadingHud (true, 8, false);

		GameMethod.IENextFrameMethod (() => {
			HintMgr.TryBuyAgain ();
		});
	}
}
