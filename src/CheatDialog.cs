/*
 * Dialog that takes text typed into an input field and hands it to the game's cheat handler when
 * the cheat button is pressed.
 */
using UnityEngine;
using SYVORIX.UIFrame;
using RalbeVex.Public;
using FullInspector;
using UnityEngine.UI;

public class CheatDialog : AY_DialogView
{

	public InputField CheatInputField;

	public override void OnInit ()
	{
		AY_ViewUtil.TransformFullParent (this.rectTransform);
		base.OnInit ();
	}

	protected override void InitButton ()
	{
		BtnActions.Add ("btn_DoCheat", BtnDoCheat);
		base.InitButton ();
	}

	void BtnDoCheat ()
	{
		string CheatCode = CheatInputField.text;
		// The field is emptied before the code runs, so it starts blank next time.
		CheatInputField.text = string.Empty;
		GameCheat.ExcuteCheatCode (CheatCode);
	}

}
