/*
 * Hint shop dialog: each of five buy buttons requests goods id "hint_N", prices and titles come
 * from store data, and HintMgr.onBuyResult reports the outcome. Success dispatches
 * "UpdateHintCount", failure opens ShopFailedDialog, and the not-found code does nothing.
 */
using UnityEngine;
using SYVORIX.UIFrame;
using FullInspector;
using UnityEngine.UI;
using UnityEngine.Events;
using RalbeVex.Public;

public class ShopDialog : AY_DialogView
{
	/// <summary>
	/// Each PriceTag object's name is the store product id for its row; PriceTitle must be at least
	/// as long, matched by index.
	/// </summary>
	public Text[] PriceTag;
	public Text[] PriceTitle;

	public override void OnInit ()
	{
		UpdatePriceTag ();
		AY_GTA.TrackeventShopView (null);
		base.OnInit ();
		AY_ViewUtil.TransformFullParent (this.rectTransform);
	}

	public override void OnLoad (object args)
	{
		base.OnLoad (args);
		HintMgr.onBuyResult.AddListener (OnBuyResult);
	}

	public override void OnUnload ()
	{
		HintMgr.onBuyResult.RemoveListener (OnBuyResult);
		base.OnUnload ();
	}

	protected override void InitButton ()
	{
		BtnActions.Add ("btn_Buy1", BtnBuy1);
		BtnActions.Add ("btn_Buy2", BtnBuy2);
		BtnActions.Add ("btn_Buy3", BtnBuy3);
		BtnActions.Add ("btn_Buy4", BtnBuy4);
		BtnActions.Add ("btn_Buy5", BtnBuy5);
		base.InitButton ();
	}

	void BtnBuy5 ()
	{
		AY_GTA.TrackeventShopClick ("btn_Buy5");
		BuyHint (5);
	}

	void BtnBuy4 ()
	{
		AY_GTA.TrackeventShopClick ("btn_Buy4");
		BuyHint (4);
	}

	void BtnBuy3 ()
	{
		AY_GTA.TrackeventShopClick ("btn_Buy3");
		BuyHint (3);
	}

	void BtnBuy2 ()
	{
		AY_GTA.TrackeventShopClick ("btn_Buy2");
		BuyHint (2);
	}

	void BtnBuy1 ()
	{
		AY_GTA.TrackeventShopClick ("btn_Buy1");
		BuyHint (1);
	}

	void UpdatePriceTag ()
	{
		for (int i = 0; i < PriceTag.Length; i++) {
			PriceTag [i].text = AY_IAPMgr.GetIapData (PriceTag [i].name, "localized_price");
			PriceTitle [i].text = AY_IAPMgr.GetIapData (PriceTag [i].name, "title").ToUpper ();
		}
	}

	void BuyHint (int type)
	{
		// For the third button, type 3 gives "hint_3"; the request waits a frame so the disable
		// and hud apply first.
		string goodsId = "hint_" + type;
		SYVORIX.UIFrame.AY_ViewManager.defaultInstance.SetDisable (0);
		SYVORIX.UIFrame.AY_ViewManager.SetLoadingHud (true, 8, false);
		GameMethod.IENextFrameMethod (() => {
			HintMgr.BuyItem (goodsId, false);
		});
	}

	void OnBuyResult (int feedback, string goodsId)
	{
		// Input and the hud are released for every feedback code, including ones the branches
		// below ignore.
		SYVORIX.UIFrame.AY_ViewManager.defaultInstance.SetEnable ();
		SYVORIX.UIFrame.AY_ViewManager.SetLoadingHud (false, 8, false);
		if (feedback == 0) {
			AY_ViewManager.defaultInstance.Dispatch ("UpdateHintCount");
		} else if (feedback == 1) {
			AY_ViewManager.defaultInstance.DefPopupDialog ("ShopFailedDialog");
		} else if (feedback == 2) {
			//NotFoundGood
		} 
	}
}
