/*
 * Records gameplay, purchase, ad, social and lifecycle analytics events and keeps a persisted JSON
 * store of the player state that those events change. Init must run first: it loads the saved
 * state, merges in the caller's values, fills in device and version data, wires pause, quit and
 * day-end hooks, and fires the install and open events. Each public Trackevent method builds a
 * small JSON event with positional fields v1, v2 and so on and passes it to TrackEvent. TrackEvent
 * first lets HandleEvent update the shared paramsJson counters and then adds common fields and a
 * signature. It hands the result to AY_GTA_Uploader and finally forwards qualifying events to
 * Adjust and AY_Facebook. The static fields hold all state, so every caller shares one store, one
 * event-source trail and one scene trail.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

namespace RalbeVex.Public {
	public class AY_GTA {
		private const string paramsName = "gta_params.jsn";
		private static JSONNode paramsJson; // 存储gta参数 & 游戏参数
		private static JSONNode paramsTrans; // 存储gta参数对应的翻译名
		
		/// <summary>
		/// Holds the two most recent event sources as "view.action" strings under curr_event_from
		/// and prev_event_from; many events report them through TrackeventGetEventFrom.
		/// </summary>
		private static JSONNode eventFromJson;

		private static JSONNode runtimeParams; // 运行期间的参数，例如：curr_scene
		private static JSONNode useItems; // clear at level_begin
		private static bool reserveUseItems; // reserve use_items for analytics

		/// <summary>
		/// Set only after the Adjust SDK has been started in InitAdjust; TrackEventExtensionAdjust
		/// does nothing while it is false, so a missing adj_id leaves Adjust fully out of the flow.
		/// </summary>
		private static bool adjustInitialized;
		
// =====================================  API  =====================================
		public static void TrackeventSetDescTable(string eventName, JSONNode paramsDesc){
			if (TrackeventGetDescTable(eventName) != null) {
				return;
			}
			paramsTrans[eventName] = JSON.Parse(paramsDesc.ToString());
		}
		
		/// <summary>
		/// Returns a parsed copy of the field-name table, or null when none is registered. The copy
		/// keeps callers from editing the shared table, and SetDescTable relies on the null result
		/// to detect a new name.
		/// </summary>
		public static JSONNode TrackeventGetDescTable(string eventName){
			if (paramsTrans == null) {
				paramsTrans = JSON.Parse("{}");
			}
			JSONNode eventDetail = paramsTrans[eventName];
			if (eventDetail != null) {
				 return JSON.Parse(eventDetail.ToString());
			}
			return null;
		}
		
		// 因为是手机端制作游戏，所以这里以scene名字为level_id的数据
		public static void TrackeventSetCurrScene(string sceneName) {
			if (runtimeParams == null) {
				runtimeParams = JSON.Parse("{}");
			}
			
			if (runtimeParams["cur_scene"] != null) {
				runtimeParams["pre_scene"] = runtimeParams["cur_scene"].Value;
			}
			runtimeParams["cur_scene"] = (sceneName == null ? "" : sceneName);
		}
		
		private static string getCurrentSceneName() {
			if (runtimeParams != null && runtimeParams["cur_scene"] != null) {
				return runtimeParams["cur_scene"].Value;
			}
			return "";
		}
		
		private static string getPreviousSceneName() {
			if (runtimeParams != null && runtimeParams["pre_scene"] != null) {
				return runtimeParams["pre_scene"].Value;
			}
			return "";
		}
		
		/// <summary>
		/// Builds the source as "viewName.eventFromName" and pushes the old current source into the
		/// previous slot, so the trail always holds the last two calls. For example, ("buy",
		/// "shop") followed by ("play", "home") leaves current "home.play" and previous "shop.buy".
		/// </summary>
		public static void TrackeventSetEventFrom(string eventFromName, string viewName) {
			string event_from = "";

			if (eventFromJson == null) {
				eventFromJson = JSON.Parse("{}");
			}
			
			event_from = String.Format (
				"{0}.{1}",
				viewName,
				eventFromName
			);
			
			eventFromJson["prev_event_from"] = eventFromJson["curr_event_from"];
			eventFromJson["curr_event_from"] = event_from;
			
		}
		
		/// <summary>
		/// Sets cur_level and raises max_level when the new level is higher; max never goes down.
		/// With max_level 5, passing 7 gives cur 7 and max 7, while passing 3 gives cur 3 and max
		/// stays 5. A missing max_level counts as 0.
		/// </summary>
		public static void TrackeventSetCurrLevel(int levelNum) {
			if (paramsJson == null) {
				paramsJson = JSON.Parse("{}");
			}
			
			int levelMaxLevel = 0;
			if (paramsJson["max_level"] != null) {
				levelMaxLevel = paramsJson["max_level"].AsInt;
			}
			
			paramsJson["cur_level"].AsInt = levelNum;
			if (levelNum > levelMaxLevel) {
				paramsJson["max_level"].AsInt = levelNum;
			}
		}
		
		public static string TrackeventGetEventFrom() {
			string event_from = "";
			if (eventFromJson == null) {
				eventFromJson = JSON.Parse("{}");
			}

			if (eventFromJson["curr_event_from"] != null) {
				event_from += eventFromJson["curr_event_from"].Value;
			}

			if (eventFromJson["prev_event_from"] != null) {
				event_from += "@" + eventFromJson["prev_event_from"].Value;
			}
			return event_from;
		}

		/// <summary>
		/// Sent once from BindSysEvent when InitSysParams finds a first run (0) or a changed
		/// version (1). v4 keeps the first two letters of the language enum name, so English
		/// becomes "En". v6 carries the previous version only for updates.
		/// </summary>
		public static void TrackeventInstall(int is_update) {
			JSONNode eventJson = JSON.Parse("{}");
				
			eventJson["event_name"] 	= "install";
			eventJson["v1"].AsInt 		= is_update;
			eventJson["v2"]				= GetModel();
			eventJson["v3"]				= GetSysVer();
			eventJson["v4"]				= Application.systemLanguage.ToString().Substring(0, 2);
			eventJson["v5"]				= GetTimezone();
			eventJson["v6"]				= (is_update == 1) ? GetLastVer() : "";
			eventJson["v7"]				= GetLocaleCountry();
			
			TrackEvent(eventJson);
		}
		
		/// <summary>
		/// Fires on pause, quit and at day end. The field order matters: GetCurrPlaySeconds in v3
		/// folds the session into today's total and clears the session start, so v4 then reads a
		/// total that already includes this session.
		/// </summary>
		public static void TrackeventClose() {
			JSONNode eventJson = JSON.Parse("{}");
				
			eventJson["event_name"] 	= "close";
			eventJson["v1"]				= GetItems();
			eventJson["v2"].AsInt		= GetCoins();
			eventJson["v3"].AsInt		= GetCurrPlaySeconds();
			eventJson["v4"].AsInt		= GetTodayPlaySeconds();
			eventJson["v5"]				= TrackeventGetEventFrom();
			
			//device info
			eventJson["v6"]				= GetSysVer();
			eventJson["v7"]				= Application.systemLanguage.ToString().Substring(0, 2);
			eventJson["v8"]				= GetTimezone();
			
			TrackEvent(eventJson);
		}
		
		/// <summary>
		/// Fired at start with 0 and on resume with 1. Calling GetTodayOpenTimes here also advances
		/// the daily open counter as a side effect, so every open event counts once for today.
		/// </summary>
		public static void TrackeventOpen(int isResume) {
			JSONNode eventJson = JSON.Parse("{}");
				
			eventJson["event_name"] 	= "open";
			eventJson["v1"]				= GetItems();
			eventJson["v2"].AsInt		= GetCoins();
			eventJson["v3"].AsInt		= isResume;
			eventJson["v4"].AsInt       = GetTodayOpenTimes();

			TrackEvent(eventJson);
		}
		
		/// <summary>
		/// Falls back to level 1 when no level has been set yet, which matches the default state
		/// Init writes.
		/// </summary>
		public static int TrackeventGetCurLevel(){
			if (paramsJson == null) {
				paramsJson = JSON.Parse("{}");
			}
			if (paramsJson["cur_level"] != null) {
				return paramsJson["cur_level"].AsInt;
			}
			return 1;
		}

		/// <summary>
		/// Only raises max_level; a smaller or equal levelId leaves it unchanged.
		/// </summary>
		public static void TrackeventSetMaxLevel(int levelId){
			if (paramsJson == null) {
				paramsJson = JSON.Parse("{}");
			}
			if (paramsJson["max_level"] == null || paramsJson["max_level"].AsInt < levelId) {
				paramsJson["max_level"].AsInt = levelId;
			}
		}
		
		/// <summary>
		/// Uses the current level when no max has been stored, so the maximum is never reported
		/// below a known current level.
		/// </summary>
		public static int TrackeventGetMaxLevel(){
			if (paramsJson == null) {
				paramsJson = JSON.Parse("{}");
			}
			
			if (paramsJson["max_level"] != null) {
				return paramsJson["max_level"].AsInt;
			}
			return TrackeventGetCurLevel();
		}
		
		/// <summary>
		/// Sets the current level first so that the level info and the common c/m fields refer to
		/// the new level. v4 is read before TrackEvent runs EventDoLevelBegin, so it holds the play
		/// count from before this attempt: the first play of a level reports 0.
		/// </summary>
		public static void TrackeventLevelBegin(int levelNum, int levelDifficulty = 0, string levelAnswer = "") {
			TrackeventSetCurrLevel(levelNum);
			
			JSONNode eventJson = JSON.Parse("{}");
			
			eventJson["event_name"] = "level_begin";
			
			int levelId = TrackeventGetCurLevel();
			JSONNode levelInfo = GetEventLevelInfo(levelId);
			eventJson["v1"]			= GetItems();
			eventJson["v2"].AsInt	= GetCoins();
			eventJson["v3"].AsInt	= levelDifficulty;
			eventJson["v4"].AsInt	= levelInfo["num_played"].AsInt;
			eventJson["v5"]			= levelAnswer == null ? "" : levelAnswer;

			TrackEvent(eventJson);
		}
		
		/// <summary>
		/// The result goes in v1 (0 fail, 1 pass; other values are sent but not counted). v4 and v5
		/// are read before EventDoLevelEnd updates them, so they show the counts from before this
		/// result. v2 lists items used since the last level_begin that cleared them.
		/// </summary>
		public static void TrackeventLevelEnd(int levelPassed = 0, int levelDifficulty = 0, int levelTrynum = 0, int levelScore = 0) {
			JSONNode eventJson = JSON.Parse("{}");
			eventJson["event_name"] = "level_end";
			
			int levelId = TrackeventGetCurLevel();
			JSONNode levelInfo = GetEventLevelInfo(levelId);
			
			eventJson["v1"].AsInt 	= levelPassed;
			eventJson["v2"]			= GetItemsUsed();
			eventJson["v3"].AsInt	= levelDifficulty;
			eventJson["v4"].AsInt	= levelInfo["num_succ"].AsInt;
			eventJson["v5"].AsInt	= levelInfo["num_fail"].AsInt;
			eventJson["v6"]			= "";
			eventJson["v7"].AsInt	= levelTrynum;
			eventJson["v8"].AsInt	= levelScore;
			
			TrackEvent(eventJson);
		}
		
		public static void TrackeventDailyLevelEnter(int state = 0, string source = "HomeScreen") {
			JSONNode eventJson = JSON.Parse("{}");
			
			eventJson["event_name"] = "daily";
			eventJson["v1"].AsInt = state; 	// 0: arrive daily level; 1: redeem;
			eventJson["v2"] = source;  // HomeScreen or LevelList
			TrackEvent(eventJson);
		}
		
		/// <summary>
		/// Updates the scene trail before building the event, so v1 is the scene just entered and
		/// v2 the one before it.
		/// </summary>
		public static void TrackeventScreenEnter(string sceneName) {
			TrackeventSetCurrScene(sceneName);
			JSONNode eventJson = JSON.Parse("{}");

			eventJson["event_name"] 	= "screen_enter";
			eventJson["v1"]				= getCurrentSceneName();
			eventJson["v2"]				= getPreviousSceneName();
			
			TrackEvent(eventJson);
		}
		
		public static void TrackeventIapUpdate() {
			JSONNode eventJson = JSON.Parse("{}");

			eventJson["event_name"] 	= "iap_update";
			eventJson["v1"]				= TrackeventGetEventFrom();

			TrackEvent(eventJson);
		}
		
		/// <summary>
		/// v3 is left empty when there is no item info or price. v6 is 1 only for the exact method
		/// "purchase"; any other method string, null included, gives 0. v5 is the purchase count
		/// before this attempt.
		/// </summary>
		public static void TrackeventIapBegin(string itemId, JSONNode itemInfo, string iapMethod) {
			JSONNode eventJson = JSON.Parse("{}");

			eventJson["event_name"] 	= "iap_begin";
			eventJson["v1"].AsInt		= 0; // always return zero. not used
			eventJson["v2"]				= (itemId == null ? "" : itemId);
			eventJson["v3"]				= (itemInfo == null || itemInfo["iap_price"] == null ? "" : itemInfo["iap_price"].Value);
			eventJson["v4"]				= TrackeventGetEventFrom();
			eventJson["v5"].AsInt		= GetIapNum();
			eventJson["v6"].AsInt		= iapMethod == "purchase" ? 1 : 0;

			TrackEvent(eventJson);
		}
		
		/// <summary>
		/// The result goes in v1 as a string, but EventDoIapEnd and both extensions read it with
		/// AsInt. Only result 1 with method "purchase" raises iap_num and iap_total. The price
		/// falls back to "0" here so that the parse in EventDoIapEnd yields zero. The detail string
		/// goes under key "vt", which TrackEvent copies like any other field.
		/// </summary>
		public static void TrackeventIapEnd(string itemId, JSONNode itemInfo, int iapResult, string iapMethod, string iapDetail = "", string failReason = "") {
			JSONNode eventJson = JSON.Parse("{}");

			eventJson["event_name"] 	= "iap_end";
			eventJson["v1"]				= iapResult.ToString(); // 0: fail, 1: success, 2: cancel, 3: reject
			eventJson["v2"]				= (itemId == null ? "" : itemId);
			eventJson["v3"]				= (itemInfo == null || itemInfo["iap_price"] == null ? "0" : itemInfo["iap_price"].Value);
			eventJson["v4"]				= TrackeventGetEventFrom();
			eventJson["v5"].AsInt		= GetIapNum();
			eventJson["v6"].AsInt		= iapMethod == "purchase" ? 1 : 0;
			eventJson["v7"]				= (failReason == null ? "" : failReason);
			eventJson["vt"]				= (iapDetail == null ? "" : iapDetail);

			TrackEvent(eventJson);
		}
		
		public static void TrackeventStartClick(string btnName) {
			JSONNode eventJson = JSON.Parse("{}");

			eventJson["event_name"] 	= "start_click";
			eventJson["v1"]				= (btnName == null ? "" : btnName);

			TrackEvent(eventJson);
		}
		
		public static void TrackeventStageBegin(string stageId) {
			JSONNode eventJson = JSON.Parse("{}");

			eventJson["event_name"] 	= "stage_begin";
			eventJson["v1"]				= (stageId == null ? "" : stageId);
			eventJson["v2"]				= GetItems();
			eventJson["v3"].AsInt		= GetCoins();

			TrackEvent(eventJson);
		}
		
		/// <summary>
		/// Counts passes per stage under "stageid_&lt;id&gt;" in paramsJson and sends stage_end
		/// only on the first pass of each stage; later passes only raise num_pass. It relies on
		/// paramsJson having been created by Init.
		/// </summary>
		public static void TrackeventStageEnd(string stageId) {
			stageId = (stageId == null ? "" : stageId);
			string stageIdKey = "stageid_" + stageId;
			if (paramsJson[stageIdKey]["num_pass"] != null) {
				paramsJson[stageIdKey]["num_pass"].AsInt += 1;
			} else {
				paramsJson[stageIdKey]["num_pass"].AsInt = 1;
				
				JSONNode eventJson = JSON.Parse("{}");
				
				eventJson["event_name"] = "stage_end";
				eventJson["v1"]			= stageId;
				eventJson["v2"]				= GetItems();
				eventJson["v3"].AsInt		= GetCoins();
				
				TrackEvent(eventJson);
			}
		}
		
		/// <summary>
		/// An empty or null get method is replaced by "1", the same default as the parameter, so v3
		/// is never empty.
		/// </summary>
		public static void TrackeventStageUnlock(string stageId, string iapPrice = "0", string itemGetMethod = "1") {
			if (string.IsNullOrEmpty(itemGetMethod)) {
				itemGetMethod = "1";
			}
			JSONNode eventJson = JSON.Parse("{}");

			eventJson["event_name"] 	= "stage_unlock";
			eventJson["v1"]				= (stageId == null ? "" : stageId);
			eventJson["v2"]				= (iapPrice == null ? "" : iapPrice);
			eventJson["v3"]				= (itemGetMethod == null ? "" : itemGetMethod);
			eventJson["v4"]				= TrackeventGetEventFrom();

			TrackEvent(eventJson);
		}
				
		/// <summary>
		/// HandleEvent adds itemNum to the stored inventory for this item, creating it at 0 first
		/// if it is missing.
		/// </summary>
		public static void TrackeventItemGot(string itemId, int itemNum = 1, string itemGetMethod = "1") {
			if (string.IsNullOrEmpty(itemGetMethod)) {
				itemGetMethod = "1";
			}
			JSONNode eventJson = JSON.Parse("{}");

			eventJson["event_name"] 	= "item_got";
			eventJson["v1"]				= (itemId == null ? "" : itemId);
			eventJson["v2"].AsInt		= itemNum;
			eventJson["v3"]				= (itemGetMethod == null ? "" : itemGetMethod);
			eventJson["v4"]				= TrackeventGetEventFrom();
			
			TrackEvent(eventJson);
		}
		
		/// <summary>
		/// HandleEvent subtracts itemUseNum from the stored inventory only when the item already
		/// exists, and it records the use for the next level_end. v3 is only the millisecond part
		/// of the current UTC time, 0 to 999.
		/// </summary>
		public static void TrackeventItemUse(string itemId, int itemUseNum = 1) {
			JSONNode eventJson = JSON.Parse("{}");

			eventJson["event_name"] 	= "item_use";
			eventJson["v1"]				= (itemId == null ? "" : itemId);
			eventJson["v2"].AsInt		= itemUseNum;
			eventJson["v3"].AsInt		= DateTime.UtcNow.Millisecond; // because quest item

			TrackEvent(eventJson);
		}
		
		public static void TrackeventShare(string shareType, string shareContent, string puzzleId) {
			JSONNode eventJson = JSON.Parse("{}");

			eventJson["event_name"] 	= "share";
            eventJson["v1"] = TrackeventGetEventFrom();
            eventJson["v2"]				= (shareType == null ? "" : shareType); // FB, E-mail
			eventJson["v3"]				= (shareContent == null ? "" : shareContent);
			eventJson["v4"]				= (puzzleId == null ? "" : puzzleId);

			TrackEvent(eventJson);
		}
		
		/// <summary>
		/// Skips the event when the attribution string matches the stored one, so repeated
		/// callbacks with the same attribution send it once. The stored value also becomes the "sc"
		/// base field on every later event.
		/// </summary>
		public static void TrackeventAdjust(string eventFrom) {
			if (paramsJson["adjust_type"] != null && paramsJson["adjust_type"].Value == eventFrom) {
				return;
			}
			
			eventFrom = (eventFrom == null ? "" : eventFrom);
			paramsJson["adjust_type"] = eventFrom;
			
			JSONNode eventJson = JSON.Parse("{}");
			
			eventJson["event_name"] 	= "adjust";
			eventJson["v1"]				= eventFrom;
			
			TrackEvent(eventJson);
		}
		
		/// <summary>
		/// Changes the stored coin total without sending any event; coins are not clamped, so
		/// spending more than the balance gives a negative total.
		/// </summary>
		public static void TrackeventCoinUse(int coinNum) {
			int coins = GetCoins();
			
			JSONNode info = JSON.Parse("{}");
			info["coins"].AsInt = coins - coinNum;
			SetInfo(info);
		}
		
		/// <summary>
		/// v1 is the balance before the gain. EventDoCoinGot stores v1 plus v2 as the new total, so
		/// with 10 coins and coinNum 5 the event reports 10 and the stored balance becomes 15.
		/// </summary>
		public static void TrackeventCoinGot(int coinNum, string coinIapPrice, string coinGetMethod = "1") {
			JSONNode eventJson = JSON.Parse("{}");
			eventJson["event_name"] = "coin_got";
			eventJson["v1"].AsInt = GetCoins();
			eventJson["v2"].AsInt = coinNum;
			eventJson["v3"] = coinGetMethod;
			eventJson["v4"] = TrackeventGetEventFrom();
			eventJson["v5"] = (coinIapPrice == null ? "" : coinIapPrice);
				
			TrackEvent(eventJson);
		}
		
		/// <summary>
		/// Shared sender for all "set" events; the wrappers below differ only in the fixed set id.
		/// </summary>
		public static void TrackeventSet(string setId) {
			JSONNode eventJson = JSON.Parse("{}");
			eventJson["event_name"] = "set";
			eventJson["v1"] = (setId == null ? "" : setId);
				
			TrackEvent(eventJson);
		}
		
		public static void TrackeventSetNotificationsOn() {
			TrackeventSet("notifications_on");
		}
		
		public static void TrackeventSetNotificationsOff() {
			TrackeventSet("notifications_off");
		}
		
		public static void TrackeventSetMusicOn() {
			TrackeventSet("music_on");
		}
		
		public static void TrackeventSetMusicOff() {
			TrackeventSet("music_off");
		}
		
		public static void TrackeventSetSoundOn() {
			TrackeventSet("sound_on");
		}
		
		public static void TrackeventSetSoundOff() {
			TrackeventSet("sound_off");
		}
		
		public static void TrackeventSetRestart() {
			TrackeventSet("restart");
		}
		
		public static void TrackeventSetEnter() {
			TrackeventSet("enter");
		}
		
		public static void TrackeventSetExit() {
			TrackeventSet("exit");
		}
		
		/// <summary>
		/// When the ad type maps to a code, the event name carries the codes and no fields, for
		/// example "ad_view_b" or "ad_view_b_&lt;provider code&gt;". Only an unknown type falls
		/// back to a plain "ad_view" event with the raw names in v1 and v2.
		/// </summary>
		public static void TrackeventAdView(string adType, string adProvider) {
			JSONNode eventJson = JSON.Parse("{}");

			String adTypeCode = TrackeventGetAdData("ad_type", adType);
			String adProviderCode = TrackeventGetAdData("ad_provider", adProvider);
			
			if (adTypeCode != null) {
				if (adProviderCode != null) {
					eventJson["event_name"] 	= String.Format("ad_view_{0}_{1}", adTypeCode, adProviderCode);
				} else {
					eventJson["event_name"] 	= String.Format("ad_view_{0}", adTypeCode);
				}
			} else {
				eventJson["event_name"] 	= "ad_view";
				eventJson["v1"] = adType;
				eventJson["v2"] = adProvider;
			}

			TrackEvent(eventJson);	
		}
		
		/// <summary>
		/// Same naming scheme as TrackeventAdView, with the prefix "ad_click".
		/// </summary>
		public static void TrackeventAdClick(string adType, string adProvider){
			JSONNode eventJson = JSON.Parse("{}");

			String adTypeCode = TrackeventGetAdData("ad_type", adType);
			String adProviderCode = TrackeventGetAdData("ad_provider", adProvider);
			
			if (adTypeCode != null) {
				if (adProviderCode != null) {
					eventJson["event_name"] 	= String.Format("ad_click_{0}_{1}", adTypeCode, adProviderCode);
				} else {
					eventJson["event_name"] 	= String.Format("ad_click_{0}", adTypeCode);
				}
			} else {
				eventJson["event_name"] 	= "ad_click";
				eventJson["v1"] = adType;
				eventJson["v2"] = adProvider;
			}
			
			TrackEvent(eventJson);	
		}
		
		/// <summary>
		/// Finds the first table key that appears, ignoring case, anywhere inside adName and
		/// returns its short code. So "Banner_Top" under ad_type matches "banner" and returns "b".
		/// It returns null for a null argument or when nothing matches. The tables are written by
		/// InitAdParams, so Init must run first.
		/// </summary>
		public static string TrackeventGetAdData(string adKey, string adName){
			if (adKey == null || adName == null) {
				return null;
			}
			
			if (paramsJson["ad"][adKey] == null) {
				return null;
			}

			JSONNode node = paramsJson["ad"][adKey];
			
			String adNameLower = adName.ToLower();
			
			// Keys are tried in table order and the first substring hit wins, so an ad name that
			// contains two keys maps to whichever key comes first.
			IEnumerator i = node.Keys.GetEnumerator();
			while (i.MoveNext()) {
				String key = (String)i.Current;
				String keyLower = key.ToLower();

				if (adNameLower.Contains(keyLower)) {
					return node[key].Value;
				}
			}
			return null;
		}
		
		public static void TrackeventShopView(string type) {
			JSONNode eventJson = JSON.Parse("{}");

			eventJson["event_name"] 	= "shop_view";
			eventJson["v1"]				= TrackeventGetEventFrom();
            eventJson["v2"]				= (type == null ? "" : type);

			TrackEvent(eventJson);
		}

		/// <summary>
		/// A null button name sends nothing, which keeps shop_click events from having an empty
		/// button.
		/// </summary>
		public static void TrackeventShopClick(string btnName) {
			if (btnName == null) {
				return;
			}
			
			JSONNode eventJson = JSON.Parse("{}");

			eventJson["event_name"] 	= "shop_click";
			eventJson["v1"]				= TrackeventGetEventFrom();
			eventJson["v2"]				= (btnName == null ? "" : btnName);

			TrackEvent(eventJson);
		}

		public static void TrackeventTutorialView(string type, string btnName) {
			JSONNode eventJson = JSON.Parse("{}");

			eventJson["event_name"] 	= "tour";
			eventJson["v1"]				= (type == null ? "" : type);
			eventJson["v2"]				= (btnName == null ? "" : btnName);

			TrackEvent(eventJson);
		}
		
		public static void TrackeventMoreClick() {
			JSONNode eventJson = JSON.Parse("{}");

			eventJson["event_name"] 	= "more_click";
			eventJson["v1"]				= TrackeventGetEventFrom();

			TrackEvent(eventJson);
		}
		
		public static void TrackeventMoreShow() {
			JSONNode eventJson = JSON.Parse("{}");

			eventJson["event_name"] 	= "more_show";
			eventJson["v1"]				= TrackeventGetEventFrom();

			TrackEvent(eventJson);
		}

		public static void TrackeventRateView() {
			JSONNode eventJson = JSON.Parse("{}");

			eventJson["event_name"] 	= "rate_view";
			eventJson["v1"]				= TrackeventGetEventFrom();

			TrackEvent(eventJson);
		}

		/// <summary>
		/// A null button name sends nothing.
		/// </summary>
		public static void TrackeventRateClick(string btnName) {
			if (btnName == null) {
				return;
			}
			
			JSONNode eventJson = JSON.Parse("{}");

			eventJson["event_name"] 	= "rate_click";
			eventJson["v1"]				= TrackeventGetEventFrom();
			eventJson["v2"]				= (btnName == null ? "" : btnName);

			TrackEvent(eventJson);
		}
		
		public static void TrackeventTaskView() {
			JSONNode eventJson = JSON.Parse("{}");

			eventJson["event_name"] 	= "task_show";
			eventJson["v1"]				= TrackeventGetEventFrom();

			TrackEvent(eventJson);
		}
		
		/// <summary>
		/// A null button name sends nothing.
		/// </summary>
		public static void TrackeventTaskClick(string btnName) {
			if (btnName == null) {
				return;
			}
			
			JSONNode eventJson = JSON.Parse("{}");

			eventJson["event_name"] 	= "task_click";
			eventJson["v1"]				= TrackeventGetEventFrom();
			eventJson["v2"]				= (btnName == null ? "" : btnName);

			TrackEvent(eventJson);
		}
		
		public static void TrackeventFbConnBegin() {
			JSONNode eventJson = JSON.Parse("{}");

			eventJson["event_name"] 	= "fb_conn_begin";
			eventJson["v1"]				= TrackeventGetEventFrom();

			TrackEvent(eventJson);
		}
		
		/// <summary>
		/// A failed connection (fbConn 0) always sends empty v2 and v3, whatever id and friend
		/// count were passed in; any other value sends the id and count.
		/// </summary>
		public static void TrackeventFbConnEnd(int fbConn, string fbId = "", int fbFriendsNum = 0) {
			JSONNode eventJson = JSON.Parse("{}");

			eventJson["event_name"] 	= "fb_conn_end";
			
			if (fbConn == 0) {
				eventJson["v1"].AsInt	= fbConn;
				eventJson["v2"]			= "";
				eventJson["v3"]			= "";
			} else {
				eventJson["v1"].AsInt	= fbConn;
				eventJson["v2"]			= (fbId == null ? "" : fbId);
				eventJson["v3"].AsInt	= fbFriendsNum;
			}
			TrackEvent(eventJson);
		}
		
		public static void TrackeventFbConnEndFail() {
			TrackeventFbConnEnd(0, "", 0);
		}
		
		public static void TrackeventFbConnEndSucc(string fbId, int fbFriendsNum) {
			TrackeventFbConnEnd(1, fbId, fbFriendsNum);
		}
		
		public static void TrackeventFbShare() {
			JSONNode eventJson = JSON.Parse("{}");

			eventJson["event_name"] 	= "fb_share";
			eventJson["v1"]				= TrackeventGetEventFrom();

			TrackEvent(eventJson);
		}
		
		public static void TrackeventFbAsk() {
			JSONNode eventJson = JSON.Parse("{}");

			eventJson["event_name"] 	= "fb_ask";
			eventJson["v1"]				= TrackeventGetEventFrom();

			TrackEvent(eventJson);
		}
		
		public static void TrackeventFbSend() {
			JSONNode eventJson = JSON.Parse("{}");

			eventJson["event_name"] 	= "fb_send";
			eventJson["v1"]				= TrackeventGetEventFrom();

			TrackEvent(eventJson);
		}
		
		public static void TrackeventFbInvite() {
			JSONNode eventJson = JSON.Parse("{}");

			eventJson["event_name"] 	= "fb_invite";
			eventJson["v1"]				= TrackeventGetEventFrom();

			TrackEvent(eventJson);
		}
		
		public static void TrackeventFbDisconnect() {
			JSONNode eventJson = JSON.Parse("{}");

			eventJson["event_name"] 	= "fb_disconnect";
			eventJson["v1"]				= TrackeventGetEventFrom();

			TrackEvent(eventJson);
		}
		
		public static void TrackeventPuzzleCreate(string puzzleId, int result, string puzzleInfo) {
			JSONNode eventJson = JSON.Parse("{}");

			eventJson["event_name"] 	= "puzzle_create";
			eventJson["v1"]				= TrackeventGetEventFrom();
			eventJson["v2"]				= (puzzleId == null ? "" : puzzleId);
			eventJson["v3"].AsInt		= result;
			eventJson["v4"]				= (puzzleInfo == null ? "" : puzzleInfo);

			TrackEvent(eventJson);
		}
		
		public static void TrackeventPuzzleFetch(string puzzleId, int result, string puzzleInfo) {
			JSONNode eventJson = JSON.Parse("{}");

			eventJson["event_name"]		= "puzzle_fetch";
			eventJson["v1"]				= TrackeventGetEventFrom();
			eventJson["v2"]				= (puzzleId == null ? "" : puzzleId);
			eventJson["v3"].AsInt		= result;
			eventJson["v4"]				= (puzzleInfo == null ? "" : puzzleInfo);

			TrackEvent(eventJson);
		}
		
		public static void TrackeventPuzzleEnd(string puzzleId, int result) {
			JSONNode eventJson = JSON.Parse("{}");

			eventJson["event_name"] 	= "puzzle_end";
			eventJson["v1"]				= TrackeventGetEventFrom();
			eventJson["v2"]				= (puzzleId == null ? "" : puzzleId);
			eventJson["v3"].AsInt		= result;

			TrackEvent(eventJson);
		}
		
		public static void TrackeventRedeem(string redeemId, int result) {
			JSONNode eventJson = JSON.Parse("{}");

			eventJson["event_name"] 	= "redeem";
			eventJson["v1"]				= TrackeventGetEventFrom();
			eventJson["v2"]				= (redeemId == null ? "" : redeemId);
			eventJson["v3"].AsInt		= result;

			TrackEvent(eventJson);
		}
		
		public static void TrackeventSupportView() {
			JSONNode eventJson = JSON.Parse("{}");

			eventJson["event_name"] 	= "support_view";
			eventJson["v1"]				= TrackeventGetEventFrom();

			TrackEvent(eventJson);
		}
		
		public static void TrackeventSupportClose() {
			JSONNode eventJson = JSON.Parse("{}");

			eventJson["event_name"] 	= "support_close";
			eventJson["v1"]				= TrackeventGetEventFrom();

			TrackEvent(eventJson);
		}
		
// =====================================  INIT & MAIN =====================================
		public static void Init(JSONNode infoParams) {
			RalbeVex.Private.AY_GTA_Uploader.Init();
			
			InitTrackeventDescTable();
			InitTrackEventExtension();

			// An empty or missing save file comes back as an empty object, which takes the
			// defaults branch below.
			JSONNode paramsInfo = ReadParamsInfo();

			if (paramsInfo == null || paramsInfo.Count == 0) {
				// Defaults for a first run: level 1, max level 1, no coins and an empty inventory.
				JSONNode paramsJsonTmp = JSON.Parse("{ max_level : 1, cur_level : 1, coins : 0, items : {} }");
				SetInfo(paramsJsonTmp);
			} else {
				SetInfo(paramsInfo);
			}
			// Merged after the saved state so that the caller's values replace saved keys; items
			// are merged per item by SetInfo.
			SetInfo(infoParams);

			// Runs after the saved state is loaded because install and update detection compares
			// the saved app_ver with the current version. BindSysEvent comes last because it sends
			// events whose base fields and signature need the system params set here.
			InitSysParams();
			InitAdParams();
			BindSysEvent();
		}
		
		/// <summary>
		/// Every event passes through this method. State is updated first so that the common fields
		/// reflect it: on the first open, EventDoOpen raises open_count to 1 before "o" is read.
		/// The common fields are v (app version), t (UTC seconds), c and m (current and max level),
		/// o (open count) and p (seconds since install).
		/// </summary>
		public static void TrackEvent(JSONNode eventJson) {
			// Do update params info by event
			HandleEvent(eventJson);

			// generate event final
			JSONNode eventFinal = JSON.Parse("{}");
			eventFinal["v"]				= paramsJson["app_ver"].Value;
			eventFinal["t"].AsInt		= GetUtcDtSec();
			eventFinal["c"].AsInt		= TrackeventGetCurLevel();
			eventFinal["m"].AsInt		= TrackeventGetMaxLevel();
			eventFinal["o"].AsInt		= GetOpenCount();
			eventFinal["p"].AsInt		= GetPlaySecondsFromInstall();
			
			// Copies every field as a string under the same key, except event_name, which is
			// renamed to "e". Integer fields set with AsInt are therefore sent as their text.
			IEnumerator i = eventJson.Keys.GetEnumerator();
			while (i.MoveNext()) {
				string key = (string) i.Current;
				
				if (key == "event_name") {
					eventFinal["e"] = eventJson[key].Value;
				} else {
					eventFinal[key] = eventJson[key].Value;
				}
			}
			
			// finish event
			eventFinal["s"] = GetEventSign(eventFinal);
			
			RalbeVex.Private.AY_GTA_Uploader.UploadEvent(GetBaseParams(), eventFinal);
			
			// Do on trackevent specified in channel
			TrackEventExtension(eventJson);
		}

// =====================================  PARMAS INFO GETTERS =====================================	
		static int currPlaySeconds = -1;
		/// <summary>
		/// Returns the seconds since the session start, or 0 when no session is open, and adds them
		/// to today's total. currPlaySeconds is set to 0 before AddTodayPlaySecond runs so that the
		/// GetTodayPlaySeconds it calls does not call back into this method.
		/// </summary>
		public static int GetCurrPlaySeconds() {
			currPlaySeconds = 0;
			if (paramsJson["curr_time_session_start"] != null) {
				currPlaySeconds = GetUtcDtSec() - paramsJson["curr_time_session_start"].AsInt;
			}
			
			AddTodayPlaySecond(currPlaySeconds);
			paramsJson.Remove("curr_time_session_start");   // counted: a second close adds nothing until the session starts again
			return currPlaySeconds;
		}

		/// <summary>
		/// When no session length has been taken yet (currPlaySeconds is still -1), it first folds
		/// the open session into the total and then restores -1. Afterwards it returns the stored
		/// daily total, or 0 when none exists.
		/// </summary>
		public static int GetTodayPlaySeconds() {
			if (currPlaySeconds == -1) {
				GetCurrPlaySeconds();
				currPlaySeconds = -1;
			}
			
			if (paramsJson["curr_time_session_total"] != null) {
				return paramsJson["curr_time_session_total"].AsInt;
			}
			return 0;
		}

		/// <summary>
		/// The "zzz" offset without its colon, so UTC+08:00 becomes "+0800".
		/// </summary>
		public static string GetTimezone() {
			return String.Format ("{0}", 
				System.DateTime.Now.ToString("zzz").Replace(":", "")
			);
		}
		
		// It will reserve use items for one time the next time a level begins.
		public static void ReserveUseItems() {
			// Keeps the items-used list through one level_begin. With the flag set, the next
			// level_begin keeps the list and clears the flag, and the begin after that clears the
			// list again.
			reserveUseItems = true;
		}
		
		/// <summary>
		/// Formats the items used since the list was last cleared as "id.count" pairs joined by
		/// commas, such as "hint.2,bomb.1". It returns an empty string when nothing is recorded.
		/// </summary>
		public static string GetItemsUsed() {
			if (useItems == null) {
				return "";
			}
			
			string result = "";
			IEnumerator i = useItems.Keys.GetEnumerator();
			while (i.MoveNext()) {
				string key = (string) i.Current;
				if (result != "") {
					result += ","; 
				}
				result +=  key + "." + useItems[key].Value;
			}
			
			return result;
		}

		/// <summary>
		/// Formats the stored inventory the same way, for example items {hint:3, bomb:1} give
		/// "hint.3,bomb.1".
		/// </summary>
		public static string GetItems() {
			if (paramsJson["items"] == null) {
				return "";
			}
			
			string result = "";
			IEnumerator i = paramsJson["items"].Keys.GetEnumerator();
			while (i.MoveNext()) {
				string key = (string) i.Current;
				if (result != "") {
					result += ","; 
				}
				result +=  key + "." + paramsJson["items"][key].Value;
			}
			
			return result;
		}
		
		public static int GetCoins() {
			if (paramsJson == null || paramsJson["coins"] == null) {
				return 0;
			}
			return paramsJson["coins"].AsInt;
		}
		
// ===================== params getters ===================== 

		/// Serialize infos to base64 string
		/// @return: params and other infos, such as app_ver...
		public static string GetBase64Params() {
			if (paramsJson == null) {
				paramsJson = JSON.Parse("{}");
			}
			
			JSONNode paramsInfo = GetBaseParams();
			
			if (paramsJson["app_ver"] != null) {
				paramsInfo["v"] = paramsJson["app_ver"];
			} else {
				paramsInfo["v"] = "";
			}
			
			if (paramsJson["cur_level"] != null) {
				paramsInfo["c"].AsInt = paramsJson["cur_level"].AsInt;
			} else {
				paramsInfo["c"].AsInt = 1;
			}
			
			if (paramsJson["max_level"] != null) {
				paramsInfo["m"].AsInt = paramsJson["max_level"].AsInt;
			} else {
				paramsInfo["m"].AsInt = 1;
			}
			
			paramsInfo["o"].AsInt		= GetOpenCount();
			paramsInfo["p"].AsInt		= GetPlaySecondsFromInstall();	
			paramsInfo["in"]			= TrackeventGetEventFrom();

			byte[] bytes = Encoding.UTF8.GetBytes(paramsInfo.ToString());
			return Convert.ToBase64String(bytes);
		}

		/// Serialize infos to base64 string
		/// here is the PARAMS INTERFACES
		/// @return: params and other infos, such as app_ver...
		public static string GetBase64ParamsForSupport() {
			if (paramsJson == null) {
				paramsJson = JSON.Parse("{}");
			}
			
			JSONNode paramsInfo = GetBaseParams();
			
			if (paramsJson["app_ver"] != null) {
				paramsInfo["v"] = paramsJson["app_ver"];
			} else {
				paramsInfo["v"] = "";
			}
			
			if (paramsJson["cur_level"] != null) {
				paramsInfo["c"].AsInt = paramsJson["cur_level"].AsInt;
			} else {
				paramsInfo["c"].AsInt = 1;
			}
			
			if (paramsJson["max_level"] != null) {
				paramsInfo["m"].AsInt = paramsJson["max_level"].AsInt;
			} else {
				paramsInfo["m"].AsInt = 1;
			}
			
			paramsInfo["o"].AsInt		= GetOpenCount();
			paramsInfo["p"].AsInt		= GetPlaySecondsFromInstall();	
			paramsInfo["in"]			= TrackeventGetEventFrom();
			
			paramsInfo["dv"]			= SystemInfo.operatingSystem;
			paramsInfo["dm"]			= SystemInfo.deviceModel;
			paramsInfo["dc"].AsInt		= AY_Utils.GetDeviceType();
			paramsInfo["isc"].AsInt		= GetIapNum();
			paramsInfo["ist"].AsDouble	= GetIapTotal();
			paramsInfo["im"]			= GetItems();
			paramsInfo["cn"].AsInt		= GetCoins();

			byte[] bytes = Encoding.UTF8.GetBytes(paramsInfo.ToString());
			return Convert.ToBase64String(bytes);
		}
		
// ===================== utilities functions ===================== 

		public static void SetInfo(JSONNode infoParams) {
			if (infoParams != null) {
				// The copy keeps later changes to the caller's node from reaching the shared
				// store.
				JSONNode infoParamsTmp = JSON.Parse(infoParams.ToString());

				if (paramsJson == null) {
					paramsJson = JSON.Parse("{}");
				}
				
				IEnumerator i = infoParamsTmp.Keys.GetEnumerator();
				while (i.MoveNext()) {
					string key = (string) i.Current;
					
					if (key == "items") {
						IEnumerator j = infoParamsTmp[key].Keys.GetEnumerator();
						while (j.MoveNext()) {
							string keyItem = (string) j.Current;
							paramsJson[key][keyItem] = infoParamsTmp[key][keyItem];
						}
					} else {
						paramsJson[key] = infoParamsTmp[key];
					}

				}
			}
		}
		
		/// <summary>
		/// Concatenates aid, did and st from the base fields and then the value of every event
		/// field in insertion order, and returns the Md5Sum of that string. Adding, removing or
		/// reordering event fields changes the signature.
		/// </summary>
		private static string GetEventSign(JSONNode rtParams) {
			string salt = "";
			
			JSONNode baseParams = GetBaseParams();
			if (baseParams["aid"] != null) {
				salt += baseParams["aid"].Value;
			}
			
			if (baseParams["did"] != null) {
				salt += baseParams["did"].Value;
			}

			if (baseParams["st"] != null) {
				salt += baseParams["st"].Value;
			}

			IEnumerator i = rtParams.Childs.GetEnumerator();
			while (i.MoveNext()) {
				JSONNode child = (JSONNode) i.Current;
				salt += child.Value;
			}
			
			return AY_Utils.Md5Sum(salt);
		}

		private static string GetModel() {
			return GetStringFromParams("model");
		}

		private static string GetSysVer() {
			return GetStringFromParams("sys_ver");
		}

		private static string GetLastVer() {
			return GetStringFromParams("app_last_ver");
		}
		
		/// <summary>
		/// Missing keys read as an empty string.
		/// </summary>
		private static string GetStringFromParams(string key) {
			if (paramsJson[key] != null) {
				return paramsJson[key].Value;
			}
			return "";
		}
		
		
		// part of EventDoLevelBegin
		private static void RmvUseItems(){
			if (reserveUseItems == false) {
				useItems = JSON.Parse("{}");
			}
			reserveUseItems = false;
		}
		
		/// <summary>
		/// Adds to the running count for an item, so using a hint twice with count 1 records hint
		/// 2.
		/// </summary>
		private static void AddUseItems(string itemId, int itemNum = 1){
			if (useItems == null) {
				useItems = JSON.Parse("{}");
			}
			if (useItems[itemId] == null) {
				useItems[itemId].AsInt = itemNum;
			} else {
				useItems[itemId].AsInt = useItems[itemId].AsInt + itemNum;
			}
		}
		
		// Part of TrackeventLevelBegin
		static JSONNode GetEventLevelInfo(int levelId) {
			string levelKey = GetLevelKey(levelId);
			if (paramsJson[levelKey] == null) {
				paramsJson[levelKey] = JSON.Parse("{}");
			}
			return paramsJson[levelKey];
		}
		
		static string GetLevelKey(int levelId) {
			return string.Format ("levelid_{0}", levelId);
		}

// -------------------------------- params setter/getter  --------------------------------
		static void SetIapNum(int num) {
			paramsJson["iap_num"].AsInt = num;
		}

		/// <summary>
		/// A missing count is stored as 0 before it is read, so the key exists afterwards.
		/// </summary>
		static int GetIapNum() {
			if (paramsJson["iap_num"] == null) {
                SetIapNum(0);
			}
			return paramsJson["iap_num"].AsInt;
		}
		
		static void IncIapNum() {
			int num = GetIapNum();
			SetIapNum(num + 1);
		}

		/// <summary>
		/// A missing total is stored as 0 before it is read.
		/// </summary>
		static float GetIapTotal() {
			if (paramsJson["iap_total"] == null) {
                paramsJson["iap_total"].AsFloat = 0;
			}
			return paramsJson["iap_total"].AsFloat;
		}

		static void IncIapTotal(float iapPrice) {
			paramsJson["iap_total"].AsFloat = GetIapTotal() + iapPrice;
		}

// -------------------------------- event handler  --------------------------------
		static void EventDoLevelBegin(JSONNode eventJson = null) {
			string levelKey = GetLevelKey(TrackeventGetCurLevel());
			JSONNode levelInfo = GetEventLevelInfo(TrackeventGetCurLevel());

			if (levelInfo["num_played"] == null) {
				paramsJson[levelKey]["num_played"].AsInt = 1;
			} else {
				paramsJson[levelKey]["num_played"].AsInt += 1;
			}
			RmvUseItems();
		}		
		
		static void EventDoLevelEndSucc(JSONNode eventJson = null) {
			string levelKey = GetLevelKey(TrackeventGetCurLevel());
			JSONNode levelInfo = GetEventLevelInfo(TrackeventGetCurLevel());

			if (levelInfo["num_succ"] == null) {
				paramsJson[levelKey]["num_succ"].AsInt = 1;
			} else {
				paramsJson[levelKey]["num_succ"].AsInt += 1;
			}
		}
		
		static void EventDoLevelEndFail(JSONNode eventJson = null) {
			string levelKey = GetLevelKey(TrackeventGetCurLevel());
			JSONNode levelInfo = GetEventLevelInfo(TrackeventGetCurLevel());
			
			if (levelInfo["num_fail"] == null) {
				paramsJson[levelKey]["num_fail"].AsInt = 1;
			} else {
				paramsJson[levelKey]["num_fail"].AsInt += 1;
			}
		}

		/// <summary>
		/// v1 0 counts a failure and v1 1 a success; any other value changes no counter.
		/// </summary>
		private static void EventDoLevelEnd(JSONNode eventJson) {
			if (eventJson["v1"].AsInt == 0) {
				EventDoLevelEndFail(eventJson);
			} else if (eventJson["v1"].AsInt == 1) {
				EventDoLevelEndSucc(eventJson);
			}		
		}

		/// <summary>
		/// Always records the use, but changes the inventory only when the item is already stored.
		/// There is no floor, so using 3 of an item held twice leaves -1.
		/// </summary>
		static void EventDoItemUse(JSONNode eventJson) {
			string itemId = eventJson["v1"].Value;
			int itemNum = eventJson["v2"].AsInt;

			AddUseItems(itemId, itemNum);
			
			if (paramsJson["items"][itemId] != null) {
				JSONNode itemJson = JSON.Parse("{}");
				int origNum = paramsJson["items"][itemId].AsInt;
				itemJson[itemId].AsInt = origNum - itemNum;
				
				JSONNode infoJson = JSON.Parse("{}");
				infoJson["items"] = itemJson;
				SetInfo(infoJson);
			}
		}
		
		/// <summary>
		/// A missing item starts from 0, so getting 2 of a new item stores 2. The change goes
		/// through SetInfo, which merges it into items.
		/// </summary>
		static void EventDoItemGot(JSONNode eventJson) {
			string itemId = eventJson["v1"].Value;
			int itemNum = eventJson["v2"].AsInt;

			int origNum = 0;
			if (paramsJson["items"][itemId] != null) {
				origNum = paramsJson["items"][itemId].AsInt;
			}
			
			JSONNode itemJson = JSON.Parse("{}");
			itemJson["items"][itemId].AsInt = origNum + itemNum;
		
			SetInfo(itemJson);
		}

		/// <summary>
		/// Takes the new balance as the reported balance (v1) plus the gain (v2) instead of reading
		/// the store again.
		/// </summary>
		static void EventDoCoinGot(JSONNode eventJson) {
			int coinNum = eventJson["v2"].AsInt;
			int coins = eventJson["v1"].AsInt;
			
			JSONNode infoJson = JSON.Parse("{}");
			infoJson["coins"].AsInt = coins + coinNum;
			
			SetInfo(infoJson);
		}
		
		/// <summary>
		/// Only result 1 with method flag 1 is counted. The price string is parsed as a float, and
		/// a failed parse adds 0 to the total.
		/// </summary>
		private static void EventDoIapEnd(JSONNode eventJson) {
			if (eventJson["v1"].AsInt == 1 && eventJson["v6"].AsInt == 1) {
				IncIapNum();
				if (eventJson["v3"] != null) {
					float iapPrice = 0;
					float.TryParse(eventJson["v3"].Value, out iapPrice);
					IncIapTotal(iapPrice);
				}
			}
		}

		private static void EventDoOpen(JSONNode eventJson = null) {
			if (paramsJson["open_count"] == null) {
				paramsJson["open_count"].AsInt = 0;
			}
			paramsJson["open_count"].AsInt += 1;
		}
		
		private static void EventDoClose(JSONNode eventJson = null) {
			if (paramsJson["close_count"] == null) {
				paramsJson["close_count"].AsInt = 0;
			}
			paramsJson["close_count"].AsInt += 1;
		}
		
		/// <summary>
		/// install_seconds is kept from the first install only, so later update events do not move
		/// it; install_count rises on every install event.
		/// </summary>
		private static void EventDoInstall(JSONNode eventJson = null) {
			if (paramsJson["install_seconds"] == null) {
				paramsJson["install_seconds"].AsInt = GetUtcDtSec();
			}
			
			if (paramsJson["install_count"] == null) {
				paramsJson["install_count"].AsInt = 0;
			}
			paramsJson["install_count"].AsInt += 1;
		}
		
		
		/// <summary>
		/// Updates state for the events listed here; every other event name changes nothing.
		/// TrackEvent calls it before building the outgoing event.
		/// </summary>
		static void HandleEvent(JSONNode eventJson) {
			string eventName = eventJson["event_name"].Value;
			
			switch (eventName) {
				case "level_begin":
					EventDoLevelBegin(eventJson);
					break;
				case "level_end":
					EventDoLevelEnd(eventJson);
					break;
				case "item_use":
					EventDoItemUse(eventJson);
					break;
				case "item_got":
					EventDoItemGot(eventJson);
					break;
				case "coin_got":
					EventDoCoinGot(eventJson);
					break;
				case "iap_end":
					EventDoIapEnd(eventJson);
					break;
				case "install":
					EventDoInstall(eventJson);
					break;
				case "open":
					EventDoOpen(eventJson);
					break;
				case "close":
					EventDoClose(eventJson);
					break;
			}
		}
		
		/// <summary>
		/// Writes the lookup tables used by TrackeventGetAdData, which map a lowercase substring of
		/// an ad name to a short code. They are rewritten on every Init, replacing any tables
		/// loaded from the save.
		/// </summary>
		static void InitAdParams() {
			paramsJson["ad"]["ad_provider"] = JSON.Parse("{chartboost : cb, vungle : vg, applovin : al, adcolony : ac, admob : am}");
			paramsJson["ad"]["ad_type"] = JSON.Parse("{screen : s, banner : b}");
		}

		/// <summary>
		/// An empty or missing file is parsed as "{}" so that Init applies its defaults.
		/// </summary>
		static JSONNode ReadParamsInfo() {
			string jsonContent  = AY_File.ReadFromFile(paramsName);
			if (string.IsNullOrEmpty(jsonContent)) {
				jsonContent = "{}";
			}
			return JSON.Parse(jsonContent);
		}
		
		/// <summary>
		/// Writes the whole store, counters and per-level data included; BindSysEvent calls it on
		/// pause and on quit.
		/// </summary>
		static void WriteParamsInfo() {
			AY_File.WriteToFile(paramsName, paramsJson.ToString (), false);
		}
		
		static void SetTodayPlaySecond(int seconds) {
			paramsJson["curr_time_session_total"].AsInt = seconds;
		}
		
		static void AddTodayPlaySecond(int seconds) {
			SetTodayPlaySecond(GetTodayPlaySeconds() + seconds);
		}

		static void SetCurrPlaySeconds(int utcDtSec) {
			paramsJson["curr_time_session_start"].AsInt = utcDtSec;
		}
				
		/// <summary>
		/// Seconds since 1970-01-01 as an int. The parsed date has no kind and UtcNow is UTC, and
		/// the subtraction uses their raw ticks, so the result counts from midnight UTC.
		/// </summary>
		public static int GetUtcDtSec() {
			DateTime oldDate = DateTime.Parse("1970-01-01");
			DateTime newDate = DateTime.UtcNow;
			
			TimeSpan sinceEpoch  = newDate - oldDate;
			return (int) sinceEpoch.TotalSeconds;
		}
		
		static System.DateTime GetUtcDt() {
			return System.DateTime.UtcNow;
		}
		
		static string GetUtcDtDate() {
			return System.DateTime.UtcNow.ToString("yyyy-MM-dd");
		}
		
		/// <summary>
		/// Marks events as test traffic (1) in the editor or when debug is on, and 0 otherwise.
		/// </summary>
		static int GetDeviceIsTest() {
			if (AY_Utils.isEditor() || AY_RalbeVex.GetDebug()) {
				return 1; // 1 test
			}
			return 0;
		}

		private static string GetLocaleCountry() {
			return AY_Utils.GetCountryCode();
		}
		
		/// <summary>
		/// Returns 0 until an install event has stored install_seconds.
		/// </summary>
		static int GetPlaySecondsFromInstall() {
			if (paramsJson["install_seconds"] == null) {
				return 0;
			}
			return GetUtcDtSec() - paramsJson["install_seconds"].AsInt;
		}
		
		/// <summary>
		/// Counts opens per UTC day: on the same date as last_open_date the count goes up,
		/// otherwise the date is reset to today and the count to 1. Two opens today followed by one
		/// tomorrow give 1, 2, then 1.
		/// </summary>
		static int GetTodayOpenTimes() {
			if (paramsJson["last_open_date"] != null && paramsJson["open_count_today"] != null) {
				if ((DateTime.UtcNow.Date - DateTime.Parse(paramsJson["last_open_date"].Value)).TotalDays == 0) {
					paramsJson["open_count_today"].AsInt ++;
				} else {
					paramsJson["last_open_date"] = DateTime.UtcNow.ToShortDateString();
					paramsJson["open_count_today"].AsInt = 1;
				}
			} else {
				paramsJson["last_open_date"] = DateTime.UtcNow.ToShortDateString();
				paramsJson["open_count_today"].AsInt = 1;
			}
			return paramsJson["open_count_today"].AsInt;
		}

		static int GetOpenCount() {
			if (paramsJson["open_count"] == null) {
				return 0;
			}
			return paramsJson["open_count"].AsInt;
		}

		static int GetCloseCount() {
			if (paramsJson["close_count"] == null) {
				return 0;
			}
			return paramsJson["close_count"].AsInt;
		}
		
		static int GetInstallCount() {
			if (paramsJson["install_count"] == null) {
				return 0;
			}
			return paramsJson["install_count"].AsInt;
		}

		/// <summary>
		/// Builds the identity fields attached to each upload and used in each signature. Missing
		/// attribution and model become " ", a missing device class becomes "0", and "it" uses the
		/// current time until install_seconds exists.
		/// </summary>
		static JSONNode GetBaseParams() {
			JSONNode baseParams = JSON.Parse("{}");
			
			baseParams["aid"]			= paramsJson["aid"].Value;
			baseParams["did"]			= paramsJson["did"].Value;
			baseParams["uuid"]			= paramsJson["uuid"].Value;
			baseParams["st"]			= paramsJson["st"].Value;
			baseParams["tt"].AsInt		= GetDeviceIsTest();
			baseParams["it"].AsInt		= paramsJson["install_seconds"] == null ? GetUtcDtSec() : paramsJson["install_seconds"].AsInt;
			baseParams["ct"]			= paramsJson["country"].Value;
			baseParams["sc"]			= paramsJson["adjust_type"] == null ? " " : paramsJson["adjust_type"].Value;
			baseParams["dml"]			= paramsJson["model"] == null ? " " : paramsJson["model"].Value;
			baseParams["dcl"]			= paramsJson["device_class"] == null ? "0" : paramsJson["device_class"].Value;
			
			return baseParams;
		}
		
		/// <summary>
		/// Set by InitSysParams to "install", "update" or an empty string; BindSysEvent reads it to
		/// decide which install event to send.
		/// </summary>
		private static string appInstallInfo = "";
		static string GetAppInstallInfo() {
			return appInstallInfo;
		}
		
		static void InitSysParams(){
			if (paramsJson == null) {
				paramsJson = JSON.Parse("{}");
			}

			paramsJson["country"] = GetLocaleCountry();
			
			// app not installed & update
			paramsJson["v"]				= AY_Data.GetString("appcfg", "ver", ""); // version code
			
			appInstallInfo = "";
			// No saved app_ver means a first run: the last version becomes "0". A different saved
			// version means an update: the old version moves to app_last_ver. An unchanged version
			// sends no install event.
			if (paramsJson["app_ver"] == null) {
				paramsJson["app_last_ver"]	= "0";
				paramsJson["app_ver"]		= paramsJson["v"].Value;
				appInstallInfo = "install";
			} else if (paramsJson["app_ver"].Value != paramsJson["v"].Value) {
				paramsJson["app_last_ver"]	= paramsJson["app_ver"].Value;
				paramsJson["app_ver"]		= paramsJson["v"].Value;
				appInstallInfo = "update";
			}
			
			paramsJson["st"].AsInt		= AY_Utils.GetTargetType();
			
			paramsJson["sys_ver"]		= SystemInfo.deviceModel + " " + SystemInfo.operatingSystem;
			// The device id is stored without hyphens.
			paramsJson["did"]			= AY_Utils.GetDeviceId().Replace("-", "");
			paramsJson["uuid"]			= AY_Utils.GetDeviceUuid();
			paramsJson["aid"]			= AY_Data.GetString("appcfg", "aid", "");
			
			paramsJson["device_class"].AsInt = 0; // 0 unknown; 1 iphone; 2 ipad; 4 ipod, 5 android tablet; 6 android phone; 7 other
			
			string model = SystemInfo.deviceModel;
			paramsJson["model"]			= model;
			// Models starting with iPhone, iPad or iPod get device classes 1, 2 and 4. Every other
			// model is labelled Android and takes its class from AY_Utils.GetDeviceType.
			if (model.StartsWith("iPad") || model.StartsWith("iPhone") || model.StartsWith("iPod")) {
				paramsJson["client"]	= "iOS";
				if (model.StartsWith("iPhone")) {
					paramsJson["device_class"].AsInt = 1;
				} else if (model.StartsWith("iPad")) {
					paramsJson["device_class"].AsInt = 2;					
				} else if (model.StartsWith("iPod")) {
					paramsJson["device_class"].AsInt = 4;
				}
			} else {
				paramsJson["client"]	= "Android";
				paramsJson["device_class"].AsInt = AY_Utils.GetDeviceType();
			}
		}

		/// <summary>
		/// Fills the built-in field-name tables. Because TrackeventSetDescTable ignores names that
		/// already exist, these tables cannot be replaced later.
		/// </summary>
		static void InitTrackeventDescTable() {
			if (paramsTrans == null) {
				paramsTrans = JSON.Parse("{}");
			}
			
			paramsTrans["install"] 		= JSON.Parse("{ v1 : \"is_update\", v2 : \"model\", v3 : \"sys_ver\", v4 : \"ui_lang\", v5 : \"timezone\", v6 : \"last_ver\", v7 : \"sys_country\" }");
			paramsTrans["close"] 		= JSON.Parse("{ v1 : \"items\", v2 : \"coins\", v3 : \"curr_play_seconds\", v4 : \"today_play_seconds\", v5 : \"event_from\", v6 : \"sys_ver\", v7 : \"ui_lang\", v8 : \"timezone\" }");
			paramsTrans["open"] 		= JSON.Parse("{ v1 : \"items\", v2 : \"coins\", v3 : \"resume\" }");
			paramsTrans["level_begin"] 		= JSON.Parse("{ v1 : \"items\", v2 : \"coins\", v3 : \"level_difficulty\", v4 : \"level_num_played\", v5 : \"level_answer\" }");
			paramsTrans["level_end"] 		= JSON.Parse("{ v1 : \"level_passed\", v2 : \"use_items\", v3 : \"level_difficulty\", v4 : \"success_num\", v5 : \"failure_num\", v7 : \"level_trynum\", v8 : \"level_score\" }");
			paramsTrans["iap_begin"] 	= JSON.Parse("{ v2 : \"item_id\", v3 : \"iap_price\", v4 : \"event_from\", v5 : \"iap_num\", v6 : \"iap_method\" }");
			paramsTrans["iap_end"] 		= JSON.Parse("{ v1 : \"buy_result\", v2 : \"item_id\", v3 : \"iap_price\", v4 : \"event_from\", v5 : \"iap_num\", v6 : \"iap_method\", v7 : \"fail_reason\" }");
			paramsTrans["screen_enter"] 		= JSON.Parse("{ v1 : \"curr_scene\", v2 : \"prev_scene\" }");
			paramsTrans["start_click"] 		= JSON.Parse("{ v1 : \"btn_name\" }");
			paramsTrans["stage_begin"]  = JSON.Parse("{ v1 : \"stage_id\", v2 : \"items\", v3 : \"coins\" }");
			paramsTrans["stage_end"]    = JSON.Parse("{ v1 : \"stage_id\", v2 : \"items\", v3 : \"coins\" }");
			paramsTrans["stage_unlock"] = JSON.Parse("{ v1 : \"stage_id\", v2 : \"iap_price\", v3 : \"item_get_method\" }");
			paramsTrans["item_got"] 	= JSON.Parse("{ v1 : \"item_id\", v2 : \"item_num\", v3 : \"get_method\", v4 : \"event_from\" }");
			paramsTrans["item_use"]   	= JSON.Parse("{ v1 : \"item_id\", v2 : \"item_num\" }");
			paramsTrans["share"] 		= JSON.Parse("{ v1 : \"event_from\", v2 : \"share_type\", v3 : \"share_content\", v4 : \"puzzle_id\" }");
			paramsTrans["coin_got"] 	= JSON.Parse("{ v1 : \"coins\", v2 : \"coin_num\", v3 : \"get_method\", v4 : \"event_from\", v5 : \"iap_price\" }");
			paramsTrans["set"] 			= JSON.Parse("{ v1 : \"set_id\" }");
			paramsTrans["ad_view"] 		= JSON.Parse("{ v1 : \"ad_type\", v2 : \"ad_provider\" }");
			paramsTrans["ad_click"] 	= JSON.Parse("{ v1 : \"ad_type\", v2 : \"ad_provider\" }");
			paramsTrans["shop_view"] 	= JSON.Parse("{ v1 : \"event_from\", v2 : \"type\" }");
			paramsTrans["shop_click"] 	= JSON.Parse("{ v1 : \"event_from\", v2 : \"btn_name\" }");
			paramsTrans["all_done"] 	= JSON.Parse("{}");
			
			paramsTrans["more_click"] 	= JSON.Parse("{ v1 : \"event_from\" }");
			paramsTrans["more_show"] 	= JSON.Parse("{ v1 : \"event_from\" }");
			paramsTrans["rate_view"] 	= JSON.Parse("{ v1 : \"event_from\" }");
			paramsTrans["rate_click"] 	= JSON.Parse("{ v1 : \"event_from\", v2 : \"btn_name\" }");
			paramsTrans["task_show"] 	= JSON.Parse("{ v1 : \"event_from\" }");
			paramsTrans["task_click"] 	= JSON.Parse("{ v1 : \"event_from\", v2 : \"btn_name\" }");
			paramsTrans["fb_conn_begin"] = JSON.Parse("{}");
			paramsTrans["fb_conn_end"] 	= JSON.Parse("{ v1 : \"fb_conn\", v2 : \"fb_id\", v3 : \"fb_friends_num\" }");
			
		}

		/// <summary>
		/// Starts the session clock before the first events so that a close reports the real
		/// session length. It then sends install or update if needed and the cold-start open, and
		/// registers the pause, quit and day-end handlers.
		/// </summary>
		static void BindSysEvent() {
			SetCurrPlaySeconds(GetUtcDtSec());
			if (GetAppInstallInfo() == "install") {
				TrackeventInstall(0);// 0 new user, 1 update user
			} else if (GetAppInstallInfo() == "update"){
				TrackeventInstall(1);// 0 new user, 1 update user
			}
			TrackeventOpen(0); // 0 not resume, 1 resume

			// Pausing sends close and saves the store and the event log. Resuming restarts the
			// session clock and sends an open with the resume flag.
			Action<bool> onPause = delegate(bool pauseStatus) {
				if (pauseStatus) {
					TrackeventClose();
					WriteParamsInfo();
					RalbeVex.Private.AY_GTA_Uploader.WriteGtaLogList();
				} else {
					SetCurrPlaySeconds(GetUtcDtSec());
					TrackeventOpen(1); // 0 not resume, 1 resume
				}
			};
			RalbeVex.Private.AY_Helper.AddOnSystem(onPause);
			
			Action onQuit = delegate() {
				TrackeventClose();
				WriteParamsInfo();
				RalbeVex.Private.AY_GTA_Uploader.WriteGtaLogList();
			};
			RalbeVex.Private.AY_Helper.AddOnQuit(onQuit);
			
			// The day-end check runs at this interval. The window below is as wide as the
			// interval, so a check between 23:59:49 and 23:59:59 UTC matches.
			int checkIntervalSec = 10;
			JSONNode dayEndTime = JSON.Parse("{ hour : 23, min : 59, sec : 59 }");
			bool converted = false;
			Action checkDayEnd = delegate () {
				DateTime dt = GetUtcDt();
				// When the "tclose" test flag is set, the flag is cleared and the target moves to
				// second 59 of the next minute, for example 14:30 becomes 14:31:59 and 14:59
				// becomes 15:00:59. "converted" restores 23:59:59 after it fires.
				if (AY_Data.GetBool("sys", "tclose", false)) {
					converted = true;
					AY_Data.SetBool("sys", "tclose", false, true);
					DateTime testNow = GetUtcDt();
					if (testNow.Minute < 59) {
						dayEndTime["hour"].AsInt = testNow.Hour;
						dayEndTime["min"].AsInt = testNow.Minute + 1;
					} else {
						dayEndTime["hour"].AsInt = (testNow.Hour + 1) % 24;
						dayEndTime["min"].AsInt = 0;
					}
					dayEndTime["sec"].AsInt = 59;
				}
				// On a match it sends close, restarts the session clock and resets today's play
				// total to 0, so the next day starts from zero.
				if (dt.Hour == dayEndTime["hour"].AsInt && dt.Minute == dayEndTime["min"].AsInt && Mathf.Abs(dt.Second - dayEndTime["sec"].AsInt) <= checkIntervalSec) {
					TrackeventClose ();
					SetCurrPlaySeconds(GetUtcDtSec());
					SetTodayPlaySecond(0);
					if (converted) {
						converted = false;
						dayEndTime = JSON.Parse("{ hour : 23, min : 59, sec : 59 }");
					}
				}
			};
			RalbeVex.Private.AY_Helper.PerformWithDelay(checkIntervalSec, checkDayEnd, -1);
		}
	
		
//===============================  Extension for tracker （adjust报工具包括AdRoll、Criteo等）  ===============================
		static void InitTrackEventExtension () {
			InitAdjust ();
		}
		
		/// <summary>
		/// Runs after upload for every event; each extension filters for the events it handles.
		/// </summary>
		static void TrackEventExtension(JSONNode eventJson) {
			TrackEventExtensionAdjust (eventJson);
			TrackEventExtensionFB (eventJson);
		}

		/// <summary>
		/// Starts Adjust only when an app token is configured and marks it ready. Attribution
		/// changes come back through responseDelegate.
		/// </summary>
		static void InitAdjust () {
			// the key must be inited
			string adjustKey = AY_Data.GetString("appcfg", "adj_id", "");
			if (string.IsNullOrEmpty(adjustKey)) {
				return;
			}

			GameObject adjustObj = new GameObject ("Adjust", typeof(com.adjust.sdk.Adjust));
			
			// instantiate a new AdjustConfig object with your app token and its current environment
			com.adjust.sdk.AdjustConfig adjustConfig = new com.adjust.sdk.AdjustConfig(
				adjustKey, // app token
				com.adjust.sdk.AdjustEnvironment.Production	
			);
			
			adjustConfig.setStartAutomatically(true);
			adjustConfig.setLogLevel(com.adjust.sdk.AdjustLogLevel.Info);
			adjustConfig.setAttributionChangedDelegate(responseDelegate, "Adjust");

			// start sdk
			com.adjust.sdk.Adjust.start(adjustConfig);
			adjustInitialized = true;
		}
		
		static void TrackEventExtensionAdjust(JSONNode eventJson) {
			if (adjustInitialized == false) {
				return ;
			}
			// Only a successful iap_end (v1 1) with an adj_iap event token configured is sent,
			// with v3 as revenue in USD. Restore and purchase methods are both sent.
			if (eventJson["event_name"].Value == "iap_end" && eventJson["v1"].AsInt == 1) {
				string adjustIapKey = AY_Data.GetString("appcfg", "adj_iap", "");
				if (!string.IsNullOrEmpty(adjustIapKey)) {
					// when iap purchsed and verified successfully
					com.adjust.sdk.AdjustEvent iapEvent = new com.adjust.sdk.AdjustEvent(adjustIapKey);
					
					// parameters for callback
					iapEvent.setRevenue(Convert.ToDouble(eventJson["v3"].Value), "USD");
					
					com.adjust.sdk.Adjust.trackEvent(iapEvent);
				}
			}

		}
		
		/// <summary>
		/// Builds "tracker.label" from the attribution, for example a tracker with no label gives
		/// just the tracker name. An empty result becomes " " so that TrackeventAdjust stores a
		/// non-empty value.
		/// </summary>
		private static void responseDelegate(com.adjust.sdk.AdjustAttribution responseData) {
			String trackStr = "";
			if(responseData.trackerName != null) {
				trackStr += responseData.trackerName;
			}
			
			if(responseData.clickLabel != null) {
				trackStr += "." + responseData.clickLabel;
			}
			
			if(string.IsNullOrEmpty(trackStr)) {
				trackStr = " ";
			}
			TrackeventAdjust(trackStr);
		}

		/// <summary>
		/// Handles only a passed level_end (v1 1) and a successful iap_end. A level end logs the
		/// current level. A purchase logs the parsed v3 price (0 if it does not parse) in USD, the
		/// item id, and the max level as text, which is "1" when none is stored.
		/// </summary>
		static void TrackEventExtensionFB(JSONNode eventJson) {
			if ((eventJson["event_name"].Value == "iap_end" && eventJson["v1"].AsInt == 1) 
				|| (eventJson["event_name"].Value == "level_end" && eventJson["v1"].AsInt == 1)
			) {
				if (eventJson["event_name"].Value == "level_end") {
					AY_Facebook.LogEventLevelEnd(TrackeventGetCurLevel().ToString());
				} else if (eventJson["event_name"].Value == "iap_end") {
					float iapPrice = 0;
					float.TryParse(eventJson["v3"].Value , out iapPrice);
					string level = "1";
					if (paramsJson != null && paramsJson["max_level"] != null) {
						level = paramsJson["max_level"].Value;
					}
					AY_Facebook.LogEventPurchase(iapPrice, "USD", (string)eventJson["v2"], level);
				}
			}
		}
	}
}
