/*
 * Dialog offering hints for a one-time Facebook or Twitter share, plus a shop link. Persistent
 * share flags decide whether each share button or its mask shows. The "ShareFB" and "ShareTwitter"
 * events (TwitterUtils dispatches the latter on a first share) make the listeners added in OnInit
 * refresh the buttons after setBtnDelay. The share methods are static so other screens, such as
 * FBDialog, can call them.
 */
using UnityEngine;
using SYVORIX.UIFrame;
using FullInspector;
using RalbeVex.Public;

public class MoreHintDialog : AY_DialogView
{
	public GameObject FBShareMask;
	public GameObject FBSharebtn;
	public GameObject TwitterShareMask;
	public GameObject TwitterSharebtn;
	/// <summary>
	/// Seconds used both to block input after a share and to wait before refreshing the buttons.
	/// </summary>
	public static float setBtnDelay = 1f;

	public override void OnInit ()
	{
		AY_ViewUtil.TransformFullParent (this.rectTransform);
		SetMoreHintShareBtn ();
		viewManager.AddListener ("ShareFB", SetFBShareBtnDelay);
		viewManager.AddListener ("ShareTwitter", SetTwitterShareBtnDelay);
		base.OnInit ();
	}

	public override void OnExitBegin ()
	{
		// Removed as the exit begins, so a later share event no longer touches this dialog's
		// buttons.
		viewManager.RemoveListener ("ShareFB", SetFBShareBtnDelay);
		viewManager.RemoveListener ("ShareTwitter", SetTwitterShareBtnDelay);
		base.OnExitBegin ();
	}

	protected override void InitButton ()
	{
		BtnActions.Add ("btn_ShareF", BtnShareF);
		BtnActions.Add ("btn_ShareT", BtnShareT);
		BtnActions.Add ("btn_Shop", BtnShop);
		base.InitButton ();
	}

	static void BtnShop ()
	{
		AY_ViewManager.defaultInstance.DefPopupDialog ("ShopDialog");
	}

	public static void BtnShareT ()
	{
		// The Twitter callback fires only on the first recorded share, so the hint reward arrives
		// at most once, one second after input is blocked.
		GameMethod.IENextFrameMethod (() => {
			AY_ViewManager.defaultInstance.SetDisable (setBtnDelay);
			TwitterUtils.TwitterShareOnce (success=>{
				if (success) {
					AY_ViewManager.defaultInstance.SetDisable (setBtnDelay);
					GameMethod.IEDelayMethod (1, () => {
						HintMgr.IncreaseHint (10, "3", "10_2");
					});
				}
			});
		});
	}

	public static void BtnShareF ()
	{
		GameMethod.IENextFrameMethod (() => {
			AY_ViewManager.defaultInstance.SetDisable (0);
			FBUtilsHelper.OnbtnFBShareOnce (success=>{
				if (success) {
					AY_ViewManager.defaultInstance.SetDisable (setBtnDelay);
					GameMethod.IEDelayMethod (1, () => {
						HintMgr.IncreaseHint (10, "3", "10_1");
					});
				}
			});
		});
	}

	void SetMoreHintShareBtn ()
	{
		SetTwitterShareBtn ();
		SetFBShareBtn ();
	}

	void SetTwitterShareBtnDelay ()
	{
		GameMethod.IEDelayMethod (setBtnDelay, SetTwitterShareBtn);
	}

	void SetTwitterShareBtn ()
	{
		bool IfTwitterShared = AY_Data.GetBool ("apprecorder", "TwitterShare", false);
		TwitterShareMask.SetActive (IfTwitterShared);
		TwitterSharebtn.SetActive (!IfTwitterShared);
	}

	void SetFBShareBtnDelay ()
	{
		GameMethod.IEDelayMethod (setBtnDelay, SetFBShareBtn);
	}

	void SetFBShareBtn ()
	{
		bool IfFacebookShared = AY_Data.GetBool ("apprecorder", "FBShare", false);
		FBShareMask.SetActive (IfFacebookShared);
		FBSharebtn.SetActive (!IfFacebookShared);
	}
}
