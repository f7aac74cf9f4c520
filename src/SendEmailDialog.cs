/*
 * Dialog whose only button closes it and opens the support web view; RateDialog opens it for
 * ratings below five stars.
 */
using UnityEngine;
using SYVORIX.UIFrame;
using FullInspector;
using UnityEngine.UI;
using RalbeVex.Public;

public class SendEmailDialog : AY_DialogView
{
	public override void OnInit ()
	{
		AY_ViewUtil.TransformFullParent (this.rectTransform);
		base.OnInit ();
	}

	protected override void InitButton ()
	{
		BtnActions.Add ("btn_SendEmailWin", BtnSendEmailWin);
		base.InitButton ();
	}

	void BtnSendEmailWin ()
	{
		viewManager.CloseCurrentDialog (AY_EffectType.None);
		AY_WebView.ShowSupport ();
	}
}
