/*
 * Dialog showing the localized "UnlockLetterPop" text with the string passed to OnLoad filled in.
 */
using UnityEngine;
using SYVORIX.UIFrame;
using UnityEngine.UI;
using RalbeVex.Public;

public class UnlockLetterDialog : AY_DialogView
{
	public Text UnlockLetter;

	public override void OnInit ()
	{
		AY_ViewUtil.TransformFullParent (this.rectTransform);
		base.OnInit ();
	}

	public override void OnLoad (object args)
	{
		base.OnLoad (args);
		string letter = args as string;
		UnlockLetter.text = AY_Localization.GetText ("UnlockLetterPop", new string[] { letter });
	}
}
