/*
 * Shows a short timed message about added hints. OnLoad reads a "count_id" string and passes it to
 * Show, which picks the localized text. Once the screen has finished entering, DoEffect plays the
 * tween forward, holds it, plays it back and then removes the hud by name.
 */
using UnityEngine;
using SYVORIX.UIFrame;
using RalbeVex.Public;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// 增加作弊提示说明
/// </summary>
public class AddHintHud : AY_HudView
{

	public GameObject MessageBar;

	public Text Message;
	public TweenPosition mEffect;
	float delay = 3f;

	public override void OnInit()
	{
		AY_ViewUtil.TransformFullParent(rectTransform);
		base.OnInit();
		MessageBar.SetActive(false);

	}

	public override void OnLoad(object args)
	{
		base.OnLoad(args);
		// args must be a string of two underscore-separated integers, for example "3_0" gives
		// Show(3, 0); text without an underscore or with non-numeric parts throws here.
		string[] info = (args as string).Split('_');
		Show(int.Parse(info[0]), int.Parse(info[1]));
	}
	public override void OnEnterEnd()
	{
		base.OnEnterEnd();
		StartCoroutine(DoEffect());
	}

	public void Show(int count, int id = 0)
	{
		MessageBar.SetActive(true);

		// Ids 0 to 2 share the count text and ids 3 and 4 use fixed texts. Any other id shows the
		// bar with whatever text it already had.
		switch (id)
		{
			case 0:
				SetCountText(count);
				break;
			case 1:
				SetCountText(count);
				break;
			case 2:
				SetCountText(count);
				break;
			case 3:
				Message.text = AY_Localization.GetText("FacebookSend");
				break;
			case 4:
				Message.text = AY_Localization.GetText("TwitterSend");
				break;
		}
	}
	void SetCountText(int count)
	{
		// A count of exactly 1 uses its own string; any other count, zero included, is put into
		// the {0} slot of the plural string.
		if (count == 1)
		{
			Message.text = AY_Localization.GetText("PlusHintsPop2");
		}
		else
		{
			Message.text = string.Format(AY_Localization.GetText("PlusHintsPop1"), count);
		}

	}

	/// <summary>
	/// The waits add up to 3.8 seconds (0.3 + 3 + 0.5) before the hud removes itself, on top of the
	/// tween's own timing.
	/// </summary>
	IEnumerator DoEffect()
	{
		yield return new WaitForSeconds(0.3f);
		mEffect.PlayForward();
		yield return new WaitForSeconds(delay);
		mEffect.PlayReverse();
		yield return new WaitForSeconds(0.5f);
		Remove();
	}
	void Remove()
	{
		AY_ViewManager.defaultInstance.RemoveHud("AddHintHud", AY_EffectType.None);
	}
}
