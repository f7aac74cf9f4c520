/*
 * Dialog asking the player to connect to Facebook, then resuming whichever action the static
 * mState names: invite, leaderboard, level share or stage share.
 */
using UnityEngine;
using SYVORIX.UIFrame;
using FullInspector;
using RalbeVex.Public;

public class FBDialog : AY_DialogView
{
	/// <summary>
	/// Static, so callers set it before popping the dialog; any other value makes the button only
	/// close the dialog.
	/// </summary>
	public static FBUtilsHelper.State mState;

	public override void OnInit ()
	{
		AY_ViewUtil.TransformFullParent (this.rectTransform);
		base.OnInit ();
	}

	protected override void InitButton ()
	{
		BtnActions.Add ("btn_ConnectFB", BtnConnectFB);
		base.InitButton ();
	}

	void BtnConnectFB ()
	{
		viewManager.CloseCurrentDialog (AY_EffectType.None);

		if (mState == FBUtilsHelper.State.Invite)
			FBUtilsHelper.ConnectInvite ();
		else if (mState == FBUtilsHelper.State.LeaderBoard)
			FBUtilsHelper.ConnectLB ();
		else if (mState == FBUtilsHelper.State.ShareLevel)
			WinMainLevelScreen.BtnMainShareF ();
		else if (mState == FBUtilsHelper.State.ShareStage)
			MoreHintDialog.BtnShareF ();
	}
}
