/*
 * Help dialog that routes its buttons to the support web view, the how-to-play and stuck popups,
 * or closing itself; each popup is tracked before it opens.
 */
using UnityEngine;
using SYVORIX.UIFrame;
using RalbeVex.Public;

public class HelpDialog : AY_DialogView
{

	public override void OnInit ()
	{
		AY_ViewUtil.TransformFullParent (this.rectTransform);
		base.OnInit ();
	}

	protected override void InitButton ()
	{
		BtnActions.Add ("btn_CloseDialog", BtnBack);
		BtnActions.Add ("btn_AndroidBack", BtnBack);
		BtnActions.Add ("btn_HTPHelp", BtnHowToPlay);
		BtnActions.Add ("btn_Stack", BtnStack);
		BtnActions.Add ("btn_SupportConfig", BtnSupportConfig);
		base.InitButton ();
	}

	/// <summary>
	/// Both close buttons first dismiss an open support web view, so only a second press closes the
	/// dialog itself.
	/// </summary>
	void BtnBack ()
	{
		if (AY_WebView.IsWebViewShown ()) {
			AY_WebView.HideSupport ();
		} else {
			NormalCloseDialog ();
		}
	}

	void BtnSupportConfig ()
	{
		AY_WebView.ShowSupport ();
	}

	void BtnStack ()
	{
		AY_GTA.TrackeventTutorialView ("iamstuck", "btn_stuckHelp");
		AY_ViewManager.defaultInstance.DefPopupDialog ("StackDialog");
	}

	void BtnHowToPlay ()
	{
		AY_GTA.TrackeventTutorialView ("howtoplay", "btn_HTPHelp");
		AY_ViewManager.defaultInstance.DefPopupDialog ("HowToPlayDialog");
	}
}
