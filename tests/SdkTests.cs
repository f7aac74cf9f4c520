// The RalbeVex SDK layer through its real code: saved data, items, purchases, backdoor, Facebook.
using System;
using System.IO;
using RalbeVex.Public;
using UnityEngine;
using Xunit;

public class SdkTests
{
	// A purchase signed with the private half of appcfg_google's google_key (made for these tests; the private key is not kept).
	const string PaidJson = "{\"orderId\":\"GPA.0001\",\"productId\":\"com.example.wordsmart.hint_1\",\"purchaseState\":0}";
	/// <summary>
	/// Signs PaidJson byte for byte, so any change to the JSON, such as the orderId swap in the
	/// shop test, makes the check fail.
	/// </summary>
	const string PaidSig = "R6V3LDKsyU4ieFbAtIHLIpgVN+0Sj5bk/rWpQcpYPTtaCWRRxrxMZzCDwnpPZDZfI9lNzjM0t0SARtTrUb1MKzc4+hqjSc4fTycA6Vd33tiIcRGgYr/+PISj1b3Us2iy0b9KpHGSd31Iro4m5Snre2HqP/brWcF9BgpDyDRgwRZ51POJQjQLobRsrgUN753gGQCtkjKFdz+s1YT+ghN0AaiEvpccOSRjTFB2ypph7EwkI24Yzwuj98tiHld8naggIiPuLl272aitH8tt2Omk4dPEndv6/Xp2AX9bhgsW4x+94aNALmUG3LaEf3jppT6czyhRwnepTK8XbIN3GYPRNg==";

	[Fact]
	public void Data_KeepsSavedValuesAndReadsResources()
	{
		GameRun.Install();
		AY_Data.SetString("apprecorder", "music", "True");
		// Written between Install and ReadData, so the saved value of 7 overrides the resource
		// value. Keys missing from the file, such as iap_vd_letter_4, still come from resources.
		File.WriteAllText(Path.Combine(Application.persistentDataPath, "appparams_google.jsn"), "{\"levelup_reward\":7}");
		GameRun.ReadData();
		Assert.True(AY_Data.GetBool("apprecorder", "music"));
		Assert.Equal("1.2.0", AY_Data.GetString("appcfg", "ver_string"));
		Assert.Equal(7, AY_Data.GetInt("appparams", "levelup_reward"));
		Assert.Equal(1, AY_Data.GetInt("appparams", "iap_vd_letter_4"));
	}

	[Fact]
	public void ItemMgr_StartsFromDefaultsExchangesAndRefusesWhenShort()
	{
		GameRun.Install();
		Assert.Equal(1, AY_ItemMgr.GetItemCount("letter_4"));
		Assert.Equal(0, AY_ItemMgr.GetItemCount("letter_5"));
		int ret = -1;
		AY_ItemMgr.BuyItem("letter_5_by_hints", r => ret = r);
		// 4 is the answer when hints are short. Nothing is taken.
		Assert.Equal(4, ret);
		AY_ItemMgr.ReceiveItem("hint", 45);
		AY_ItemMgr.BuyItem("letter_5_by_hints", r => ret = r);
		// 0 is the answer on success. The exchange takes hints, so 45 received leaves 5.
		Assert.Equal(0, ret);
		Assert.Equal(5, AY_ItemMgr.GetItemCount("hint"));
		Assert.Equal(1, AY_ItemMgr.GetItemCount("letter_5"));
		bool consumed = true;
		AY_ItemMgr.ConsumeItem("hint", 6, ok => consumed = ok);
		// Asking for 6 with 5 held fails and takes none.
		Assert.False(consumed);
		Assert.Equal(5, AY_ItemMgr.GetItemCount("hint"));
	}

	// a tap on the shop's first pack (marked paid with these values unless null), then the views shown; the top dialog is closed
	static string Buy(string paidJson)
	{
		// Must be marked before the tap, because the store answers the purchase made on that tap.
		if (paidJson != null) OnePF.OpenIAB.MarkNextPurchasePaid("hint_1", paidJson, PaidSig);
		Program.Command("tap btn_Buy1");
		Program.Command("wait 1");
		string shown = Program.Show();
		Program.Command("tap btn_CloseDialog");
		Program.Command("wait 1");
		return shown;
	}

	// The home screen's shop, played in this process (only a test's own call pays): unpaid and badly signed
	// purchases open ShopFailedDialog and deliver nothing; the paid one delivers, and the home count shows it at once.
	[Fact]
	public void Shop_OnHome_UnpaidOrBadSignatureFails_PaidShowsTheNewCountAtOnce()
	{
		GameRun.StartInProcess();
		Program.Command("tap btn_Shop");
		Program.Command("wait 1");
		int hints = HintMgr.hintCount;
		Assert.Contains("[ShopFailedDialog]", Buy(null));
		// Same signature with a changed orderId: the signature no longer matches, so nothing is
		// delivered.
		Assert.Contains("[ShopFailedDialog]", Buy(PaidJson.Replace("0001", "0002")));
		Assert.Equal(hints, HintMgr.hintCount);
		string shown = Buy(PaidJson);
		Assert.True(HintMgr.hintCount > hints);   // 10 more, twice over if another test here started the SDK (its store events are static)
		Assert.Contains("[HomeScreen]\n  HintCount: " + HintMgr.hintCount + "\n", shown);
	}

	[Fact]
	public void Backdoor_ReachesDataAndTestMode()
	{
		GameRun.Install();
		var log = new StringWriter();
		TextWriter stdout = Console.Out;
		// getdata prints its answer through the log helper to the console, so the console is
		// captured. The finally restores it even when an assert fails.
		Console.SetOut(log);
		try
		{
			Assert.True(AY_Backdoor.DealCommand("setdata,bdcat,color,blue"));
			Assert.Equal("blue", AY_Data.GetString("bdcat", "color"));
			Assert.True(AY_Backdoor.DealCommand("getdata,bdcat,color"));
			Assert.Contains("[AY_LogHelper] blue", log.ToString());
		}
		finally { Console.SetOut(stdout); }
		Assert.True(AY_Backdoor.DealCommand("buyfree"));
		Assert.True(AY_IAPMgr.isTestMode);
		// Turns the static test mode back off so it does not carry into later tests in this
		// process.
		AY_Backdoor.DealCommand("buyfreeclose");
	}

	[Fact]
	public void Facebook_InitWithoutSignInAnswers_ConnectGivesPlayerAndFriends()
	{
		GameRun.Install();
		// Starts signed out, whatever an earlier test left in the static Facebook state.
		Facebook.Unity.FB.LogOut();
		bool? signedIn = null;
		AY_Facebook.Init(ok => signedIn = ok);
		Assert.False(signedIn);   // not signed in: the caller is answered all the same

		bool? connected = null;
		AY_Facebook.Connect(ok => connected = ok);
		// Connect answers over later frames. The loop is capped at 60 steps so a lost answer fails
		// instead of hanging.
		for (int i = 0; i < 60 && connected == null; i++) Engine.Step();
		Assert.True(connected);
		Assert.Equal("10000000000000001", AY_Facebook.me.fbId);
		Assert.Equal("10000000000000001", AY_Facebook.GetUserId());
		Assert.Equal(new[] { "10000000000000002", "10000000000000003", "10000000000000004" }, AY_Facebook.fbFriends.Keys);
	}
}
