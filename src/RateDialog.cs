/*
 * Five-star rating dialog: tapping a star fills that many stars yellow, waits a quarter second,
 * closes, then opens the app-rating dialog for five stars or the support email dialog for fewer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SYVORIX.UIFrame;
using FullInspector;
using UnityEngine.UI;
using RalbeVex.Public;

public class RateDialog : AY_DialogView
{
	public Image[] RateStar;
	public Sprite WhiteStar, YellowStar;

	public override void OnInit ()
	{
		AY_ViewUtil.TransformFullParent (this.rectTransform);
		// Stars start white each time the dialog initializes.
		ResetRateStar ();
		base.OnInit ();
	}

	protected override void InitButton ()
	{
		BtnActions.Add ("btn_Star1", BtnStar1);
		BtnActions.Add ("btn_Star2", BtnStar2);
		BtnActions.Add ("btn_Star3", BtnStar3);
		BtnActions.Add ("btn_Star4", BtnStar4);
		BtnActions.Add ("btn_Star5", BtnStar5);
		base.InitButton ();
	}

	void BtnStar5 ()
	{
		StartCoroutine (DealRateStar (5));
	}

	void BtnStar4 ()
	{
		StartCoroutine (DealRateStar (4));
	}

	void BtnStar3 ()
	{
		StartCoroutine (DealRateStar (3));
	}

	void BtnStar2 ()
	{
		StartCoroutine (DealRateStar (2));
	}

	void BtnStar1 ()
	{
		StartCoroutine (DealRateStar (1));
	}

	IEnumerator DealRateStar (int index)
	{
		// Fills stars 0 to index-1; for 3 that is RateStar[0..2], so RateStar needs at least five
		// entries for the five-star button.
		for (int i = 0; i < index; i++) {
			RateStar [i].sprite = YellowStar;
		}
		yield return new WaitForSeconds (0.25f);
		viewManager.CloseCurrentDialog (AY_EffectType.None);
		if (index != 5) {
			AY_ViewManager.defaultInstance.DefPopupDialog ("SendEmailDialog");
		} else {
			AY_ViewManager.defaultInstance.DefPopupDialog ("RateAppDialog");
		}
	}

	void ResetRateStar ()
	{
		for (int i = 0; i < RateStar.Length; i++) {
			RateStar [i].sprite = WhiteStar;
		}
	}
}
