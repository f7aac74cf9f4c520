/*
 * Dialog for a locked pack: it reads an underscore-joined argument, shows a localized lock message
 * and store price, and buys the pack's unlock item. Results arrive through HintMgr.onBuyResult,
 * subscribed in OnLoad and removed in OnUnload; success closes the dialog and selects the bought
 * pack's mode.
 */
using UnityEngine;
using SYVORIX.UIFrame;
using FullInspector;
using UnityEngine.UI;
using RalbeVex.Public;

public class LockLetterDialog : AY_DialogView
{
	public Text LockLetter;
	public Text PriceTag;
	public Text PriceTitle;

	int packID;

	public override void OnInit ()
	{
		AY_ViewUtil.TransformFullParent (this.rectTransform);
		base.OnInit ();
	}

	public override void OnLoad (object args)
	{
		base.OnLoad (args);
		// For "A_3", keys[1] is "3" and packID becomes 3, while both parts fill the text; a null
		// argument or one without an underscore throws here.
		string[] keys = (args as string).Split (new char[]{'_'});
		packID = int.Parse (keys [1]);
		LockLetter.text = AY_Localization.GetText (LockLetter.name, new string[] { keys [0], keys [1] });
		UpdatePriceTag ();
		HintMgr.onBuyResult.AddListener (OnBuyResult);
	}

	public override void OnUnload ()
	{
		HintMgr.onBuyResult.RemoveListener (OnBuyResult);
		base.OnUnload ();
	}

	protected override void InitButton ()
	{
		BtnActions.Add ("btn_BuyPack", BuyPack);
		BtnActions.Add ("btn_TestBuyPack", TestBuyPack);
		base.InitButton ();
	}

	/// <summary>
	/// Grants the unlock item straight through the item manager, with no store purchase.
	/// </summary>
	void TestBuyPack ()
	{
		Debug.Log ("TestBuyPack Start...");
		string GoodsID = RecordConst.GetLevelUnlockGoodKey (packID);
		Debug.Log ("goodsId : " + GoodsID);
		AY_ItemMgr.ReceiveItem (GoodsID, 1, null, null);
	}

	void BuyPack ()
	{
		AY_GTA.TrackeventShopClick ("btn_BuyPack" + packID);
		BuyPack (packID);
	}

	void UpdatePriceTag ()
	{
		PriceTag.text = AY_IAPMgr.GetIapData (RecordConst.GetLevelUnlockGoodKey (packID), "localized_price");
	}

	void BuyPack (int packID)
	{
		string goodsId = RecordConst.GetLevelUnlockGoodKey (packID);
		SYVORIX.UIFrame.AY_ViewManager.defaultInstance.SetDisable (0);
		SYVORIX.UIFrame.AY_ViewManager.SetLoadingHud (true, 8, false);
		// The purchase starts on the next frame, after the disable and loading hud are applied.
		GameMethod.IENextFrameMethod (() => {
			HintMgr.BuyItem (goodsId, false);
		});
	}

	void OnBuyResult (int feedback, string goodsId)
	{
		SYVORIX.UIFrame.AY_ViewManager.defaultInstance.SetEnable ();
		SYVORIX.UIFrame.AY_ViewManager.SetLoadingHud (false, 8, false);
		if (feedback == 0) {
			// Acts only if this instance is the open LockLetterDialog; the pack id comes from the
			// returned goods id, not the stored field.
			if (viewManager.GetDialog ("LockLetterDialog") == this) {
				NormalCloseDialog ();
				int packID = RecordConst.GetPackIDByGoodKey (goodsId);
				ModeScreen.OnBtnSelectedMode (packID);
			}
		} else if (feedback == 1) {
			AY_ViewManager.defaultInstance.DefPopupDialog ("ShopFailedDialog");
		} else if (feedback == 2) {
			//NotFoundGood
		} 
	}
}
