/*
 * Wraps OpenIAB in-app billing for Apple, Google Play and Amazon behind static methods. Init loads
 * the bundled product table and any saved store data, hooks the OpenIAB events, maps each product
 * key to the store's product id and then opens the store. UpdatePrice, Purchase and Restore each
 * start an OpenIAB call and park the caller's callback in a static field; the matching event
 * handler later reads that field, reports the result, calls Deliver and lowers the busy flag.
 * Store prices are cached in iapUpdateDatas and saved through AY_Data, and GetIapData prefers them
 * over the bundled table. Test mode replaces store calls with simulator dialogs.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;
using System.Security.Cryptography;  
using OnePF;
using SimpleJSON;
using RalbeVex.Private;
 
namespace RalbeVex.Public
{
  public class AY_IAPMgr
  {
    /// <summary>
    /// Resources path of the bundled product table; each top-level key is an iap key whose object
    /// holds fields such as is_comsume, localized_price, is_removeads and the per-store product
    /// ids.
    /// </summary>
    private const string IAPFilePath = "Data/iap";
    public static bool isTestMode = false;        //內購模擬器開關
    public static bool isInitialized = false;     //是否初始化完成
    /// <summary>
    /// Set by MapSku to the JSON field that holds this store's product id; GetKeyByProductId and
    /// the Apple receipt check read it.
    /// </summary>
    private static string productIdField = string.Empty;
    private static string storeTarget = "apple";  //預設為 apple (值為apple, google 或 amazon)
    private static string googlePublicKey = string.Empty;  //google 內購 key，用於 Receipt 驗證

    /// <summary>
    /// Built in MapSku and passed to OpenIAB.init; store names, store key and verification settings
    /// all follow storeTarget.
    /// </summary>
    private static Options options;
    private static Inventory inventory = null;              //用於記錄登入後內購歷史
    private static Action<int> callbackPurchase = null;     //回呼購買結果的callback
    /// <summary>
    /// purchasingIapKey and purchasingItemInfo are cleared together with purchaseBusying through
    /// SetPurchaseBusying whenever a purchase ends.
    /// </summary>
    private static string purchasingIapKey = null;    //正在購買的商品key
    private static JSONNode purchasingItemInfo = null;    //正在購買的商品之內購Info
    private static bool updatingPrice = false;            //現在是在更新商品倒數
    private static bool purchaseBusying = false;          //現在是在購買中
    private static bool restoreBusying = false;           //現在是在購買修復中
    /// <summary>
    /// Incremented by OnTransactionRestored for each restored transaction and reset by
    /// RestoreForIOS; OnRestoreSucceeded shows "Nothing to restore." when it is still 0.
    /// </summary>
    private static int restoreItemCount = 0;              //修復購買成功次數
    private static Action<bool> callbackRestore = null;   //回呼購買回復的callback
    private static Action<bool> callbackQueryInventory = null;    //回呼初始化傳回商品倒數結果 (供修復購買使用)  

    private static JSONNode jsonNodeIAP = null;           //用於記錄內購初始Json檔
    /// <summary>
    /// Keyed like jsonNodeIAP, holding per-key localized_price, price and description from the
    /// store; loaded from AY_Data at Init and rewritten per SKU on each successful inventory query.
    /// </summary>
    private static JSONNode iapUpdateDatas = null;        //用於記錄update之內購更新Json檔 (與 jsonNodeIAP混和使用)

    /// <summary>
    /// Must run before the other methods, since every lookup reads jsonNodeIAP. In the editor it
    /// stops after loading data, so no store is opened and isInitialized stays false; UpdatePrice
    /// then fails its check, while test-mode Purchase and Restore still work through their dialogs.
    /// </summary>
    public static void Init()
    {
      storeTarget = AY_Utils.GetStoreTarget();
      googlePublicKey = AY_Data.GetString("appcfg", "google_key");
      
      //Be sure include: ios set as "apple" ; android set as "google" and amazon set as "amazon" in storeTarget.
      jsonNodeIAP = JSONNode.Parse(AY_File.ReadFromResources(IAPFilePath));
      // The log call below calls ToString on this node, so AY_Data must return a node here even
      // when nothing has been saved yet.
      iapUpdateDatas = AY_Data.GetJsonNode("iap");
      AY_Debug.Log("AY_IAPMgr: iapUpdateDatas\n" + iapUpdateDatas.ToString());
      if (AY_Utils.isEditor())
        return;

      // Reuses an existing OpenIABEventManager object found by its type name, otherwise creates
      // one carrying that component.
      GameObject eventManager = GameObject.Find(typeof(OpenIABEventManager).ToString());
      if (eventManager == null)
        eventManager = new GameObject("OpenIABEventManager", new Type[]{ typeof(OpenIABEventManager) });

      // Handlers are attached before MapSku calls OpenIAB.init, so events raised by store setup,
      // starting with billing support, reach this class. Each Init call adds them again, so a
      // second call would run every handler twice.
      AddEvent();
      MapSku();

      // OnSystemCall runs on pause and resume to refresh prices and to close a Google purchase
      // that was left open.
      AY_Helper.AddOnSystem(OnSystemCall);
    }

    /// <summary>取得AY_Iap.json檔中所有的iapKeys。</summary>
    public static IEnumerable<string> GetAllIapKeys()
    {
      return jsonNodeIAP.Keys;
    }

    /// <summary>IsConsumable</summary>
    public static bool IsConsumable(string iapKey){
      // Returns true only when the key's is_comsume field exists and equals 1; a missing field,
      // any other number or a null table count as non-consumable.
      return jsonNodeIAP != null && jsonNodeIAP[iapKey]["is_comsume"] != null ? jsonNodeIAP[iapKey]["is_comsume"].AsInt == 1 : false;
    }

    /// <summary>取得iapKey的AY_iap.json內的資料。category = null 表取該iapKey的json內容</summary>
    public static string GetIapConstData(string iapKey, string category = null)
    {
      // With a category, returns that field's text; without one, returns the key's whole object as
      // JSON text. Either way the result stays string.Empty when the table or entry is missing.
      string iapValue = string.Empty;
      //get category value
      if (category != null)
      {
        if (jsonNodeIAP != null && jsonNodeIAP[iapKey][category] != null)
          iapValue = jsonNodeIAP[iapKey][category].Value;        
      }
      else
      { // 傳入category = null 表取該iapKey的json內容
        if (jsonNodeIAP != null && jsonNodeIAP[iapKey] != null)
          iapValue = jsonNodeIAP[iapKey].ToString();  
      }       
      return iapValue;
    }

    /// <summary>取得iapKey的更新內容，目前只有price一種。</summary>
    public static string GetIapData(string iapKey, string category)
    {
      //取iapUpdateDatas
      if (iapUpdateDatas != null && iapUpdateDatas[iapKey][category] != null)
        return iapUpdateDatas[iapKey][category].Value;

      //若無iapUpdateDatas則取json的iapKeys值
      if (jsonNodeIAP[iapKey][category] == null )
        return null;         
      // Reached only when the saved store data lacks this key or field; for example "price" for a
      // key the store never returned comes from the bundled table, and null is returned when that
      // table lacks it too.
      return jsonNodeIAP[iapKey][category].Value;
    }

    /// <summary>(網路購買用) 更新內購商品的 localized_price 與 price實際值</summary>
    /// <param name="callback">callback(true) for success; callback(false) for failure</param>
    public static void UpdatePrice(Action<bool> callback = null)
    {
      // Starts an inventory query for every key in the bundled table; OnQueryInventorySucceeded or
      // OnQueryInventoryFailed finishes it, clears updatingPrice and, when a callback was stored,
      // reports a restore result.
      AY_Debug.Log ("AY_Iap UpdatePrice");    
      if (!isInitialized)
      {
        // A callback marks this call as part of a restore, so the failure paths here also show the
        // restore-failed dialog and track a failed restore; calls without a callback fail
        // silently.
        AY_Debug.LogError("AY_Iap not initialize.");
        if(callback != null)
        {
          callback(false);
          NotificationRestoreResult(1);
          AY_GTA.TrackeventIapEnd(string.Empty, null, 0, "restore");
        } 
        return;
      }
      // Only one query runs at a time; a second call while updatingPrice is set fails at once and
      // does not replace the stored callback.
      if (updatingPrice)
      {
        AY_Debug.LogError("AY_Iap previous update_price isn't finished.");
        if(callback != null)
        {
          callback(false);
          NotificationRestoreResult(1);
          AY_GTA.TrackeventIapEnd(string.Empty, null, 0, "restore");
        } 
        return;
      }
      updatingPrice = true;
      // Kept for OnQueryInventorySucceeded, which treats a non-null value as a restore request and
      // delivers the owned SKUs.
      callbackQueryInventory = callback;
      OpenIAB.queryInventory(jsonNodeIAP.Keys.ToArray());
    }

    /// <summary>開始購買 iap</summary>
    /// <param name="iapKey">內購Key</param>
    /// <param name="callback">回呼購買int結果(0 for success; 1 for failure; 2 for cancel; 3 for busying)。</param>
    public static void Purchase(string iapKey, Action<int> callback)
    {
      // While a purchase is open, new requests get 3 and leave the open purchase's state
      // untouched.
      if (purchaseBusying)
      {
        AY_Debug.Log("AY_Iap Previous purchase isn't finished.");
        callback(3);  //3 為忙碌中
        return;
      }
      AY_Debug.Log ("AY_Iap Purchase: " + iapKey);
      purchasingItemInfo = JSONNode.Parse("{}");
      // The price sent to tracking comes from the bundled table, not from the store refresh, with
      // leading dollar signs trimmed, so "$0.99" becomes "0.99".
      purchasingItemInfo["iap_price"] = jsonNodeIAP[iapKey]["localized_price"].Value.TrimStart('$');
      // The busy flag goes up before the store call and is lowered by OnPurchaseFailed, by
      // IapPurchaseVerify, or by the simulator buttons in test mode.
      SetPurchaseBusying(true, iapKey, purchasingItemInfo);
      callbackPurchase = callback;
      AY_GTA.TrackeventIapBegin(iapKey, purchasingItemInfo, "purchase");
      if (isTestMode)
      {
        // int結果(0 for success; 1 for failure; 2 for cancel)
        AY_Utils.OpenAlertDialog("Purchase simulator", "purchase " + iapKey, "Success", "Failed", () => {
          if (callbackPurchase != null)
          {
            callbackPurchase(0);
            callbackPurchase = null;
          }
          Deliver(iapKey);
          AY_GTA.TrackeventIapEnd(iapKey, purchasingItemInfo, 0, "purchase", "simulator click true");
          SetPurchaseBusying(false, null, null);
        }, () => {
          if (callbackPurchase != null)
          {
            callbackPurchase(1);
            callbackPurchase = null;
          }
          AY_GTA.TrackeventIapEnd(iapKey, purchasingItemInfo, 0, "purchase", string.Empty, "simulator click false");
          SetPurchaseBusying(false, null, null);
        });
      }
      else
      {
        // The result arrives through OnPurchaseSucceeded or OnPurchaseFailed.
        OpenIAB.purchaseProduct(iapKey);
      }
    }

    //沙盒解除iap
    /// <summary>清除玩家所有非消費內購資訊。</summary>
    public static void RestAllUnConsumableProduct()
    {
      // Google only: consumes every owned SKU, consumable or not, so each can be bought again; it
      // does nothing until an inventory query has filled inventory.
      if (!isInitialized || inventory == null || AY_Utils.GetStoreTarget() != "google")
        return;
      foreach (string sku in inventory.GetAllOwnedSkus())
      {
        OpenIAB.consumeProduct(inventory.GetPurchase(sku));
      }
    }

    /// <summary>消費所有的消費型道具（for Google Play，避免玩家無法重新購買新商品）。</summary>
    private static void ConsumePurchase()
    {
      if (!isInitialized)
      {
        AY_Debug.LogError("AY_Iap not initialize.");
        return;
      }
      else if (inventory == null)
      {
        Debug.LogError ("AY_Iap inventor is null. Do queryInventory first.");
        return;
      }
      else if (AY_Utils.GetStoreTarget() != "google")
      {
        Debug.Log ("AY_Iap ConsumePurchase return for not google");
        return; //GooglePlay有此問題 目前只使用Google相同Code
      }        

      // Runs after each successful inventory query on Google, consuming owned consumables so the
      // store lets them be bought again; non-consumables stay owned.
      foreach (string sku in inventory.GetAllOwnedSkus())
      {
        if (IsConsumable(sku))
        {
          OpenIAB.consumeProduct(inventory.GetPurchase(sku));
        }
      }
    }

    /// <summary>修復已購買的商品（恢復所有非消費型商品）。</summary>
    /// <param name="callback">修復購買回呼(true for sussess; false for failure)。</param>
    public static void Restore(Action<bool> callback)
    {
      // Test mode restores and delivers every non-consumable key in the bundled table without
      // asking the store; target type 1 asks the store to replay transactions, and other targets
      // use the queried inventory.
      if (isTestMode)
      {
        AY_Utils.OpenAlertDialog("Restore simulator", "Restore all unconsumable products? ", "Success", "Failed", ()=>{
          if (jsonNodeIAP != null)
            foreach (string iapKey in jsonNodeIAP.Keys)
            {
              if (!IsConsumable(iapKey))
              {
                AY_ItemMgr.ResoreItem(iapKey);
                Deliver(iapKey);        
              }
            }
          if (callback != null)
            callback(true);    
        }, ()=>{
          if (callback != null)
            callback(false);
        });
      }
      else if (AY_Utils.GetTargetType() == 1/*IOS*/)
      {
        RestoreForIOS(callback);
      }
      else
      {
        RestoreFromQueryInventory(callback);
      }
    }

    /// <summary>修復已購買的商品（恢復所有非消費型商品）- for iOS only。</summary>
    private static void RestoreForIOS(Action<bool> callback)
    {
      // Unlike the other restore paths, this one rejects overlapping requests, answering false
      // without a dialog.
      if (restoreBusying)
      {
        AY_Debug.Log("AY_Iap Previous restore isn't finished.");
        callback(false);
        return;
      }   

      AY_Debug.Log ("AY_Iap Restore");    
      restoreBusying = true;
      // Counter and callback are reset here and read later by OnTransactionRestored and by
      // OnRestoreSucceeded or OnRestoreFailed.
      restoreItemCount = 0;
      callbackRestore = callback;
      OpenIAB.restoreTransactions();
      AY_GTA.TrackeventIapBegin(string.Empty, null, "restore");
    }

    /// <summary>
    /// 恢復所有非消費型商品（不查伺服器站台）
    /// </summary>
    private static void RestoreFromQueryInventory(Action<bool> callback)
    {
      AY_Debug.Log ("AY_Iap RestoreFromQueryInventory");    
      AY_GTA.TrackeventIapBegin(string.Empty, null, "restore");    
      // With a cached inventory, every owned SKU is restored and delivered right away, consumable
      // or not; an inventory with no owned SKUs shows "Nothing to restore." (status 2).
      if (inventory != null)
      {
        foreach (string sku in inventory.GetAllOwnedSkus())
        {
          AY_ItemMgr.ResoreItem(sku);
          Deliver(sku);
        }

        callback(true);
        int statusCode = 0;
        if (inventory.GetAllOwnedSkus().Count <= 0)
          statusCode = 2;
        NotificationRestoreResult(statusCode);
        AY_GTA.TrackeventIapEnd(string.Empty, null, 1, "restore");
      }
      else 
      {      
        // Without an inventory the query finishes the restore: UpdatePrice stores the callback,
        // and OnQueryInventorySucceeded repeats the delivery and dialog steps above.
        UpdatePrice(callback);
        AY_GTA.TrackeventIapUpdate();
      }
    }

    //--------------------------私有方法--------------------------
    /// <summary>當App回到前台時呼叫(for GooglePlay 若購買中回到前台，則延遲後將購買狀態還原)</summary>
    private static void OnSystemCall(bool pauseStatus)
    {       
      // pauseStatus true means the app went to the background, where nothing is done.
      if (pauseStatus)   //pauseStatus = true 進入後台
      {
      }
      else  //前台
      {
        //1)開啟App時更新：若沒在購買中 & 十分鐘未更新 -> 再更新
        if (!purchaseBusying) 
        {
          string iapUpdateTime = AY_Data.GetString("sys", "iap_update_time");
          // Refreshes at most once per ten minutes (600 seconds) after the last saved query: a
          // timestamp 4 minutes old gives 240 seconds and returns, one 11 minutes old gives 660
          // and calls UpdatePrice. A missing timestamp always refreshes.
          if (!string.IsNullOrEmpty(iapUpdateTime) && (DateTime.UtcNow - DateTime.Parse(iapUpdateTime)).TotalSeconds < 10 * 60)
            return;
          UpdatePrice(null);
        }

        //2)若正在Purchase中，且Google Play，則延遲後將購買狀態視為失敗
        if (purchaseBusying && storeTarget == "google")
        {
          // If the Google purchase is still open half a second after resuming, it is closed
          // through OnPurchaseFailed with code -1, which matches neither the cancel code nor the
          // owned code and so reports 1 to the caller.
          Action setPurchaseBackToNormal = ()=>{
            if (purchaseBusying)
            {
              OnPurchaseFailed(-1, "Game suspend on purchaseBusying");
            }
          };
          AY_Helper.PerformWithDelay(0.5f, setPurchaseBackToNormal);   //0.5 for sending response and show dialog, eliminating user confusion.
        }
      }
    }

    /// <summary>商品發貨</summary>
    private static void Deliver(string iapKey){
      //移除廣告發放Code
      if (jsonNodeIAP[iapKey]["is_removeads"] != null && jsonNodeIAP[iapKey]["is_removeads"].AsInt == 1)
      {
        // Only keys flagged is_removeads = 1 have an effect here: the saved flag is set once, and
        // the banner is hidden on every such delivery. Other keys do nothing in this method.
        if (AY_Data.GetInt("sys", "is_removeads") != 1)
        {
          AY_Data.SetInt("sys", "is_removeads", 1);
        }
        //隱藏Banner
        AY_AdsUtils.HideADBanner();
      }
    }

    /// <summary>依對應的Key及Value，找出該iapKey</summary>
    private static string GetiapKeyFromKey(string key, string value)
    {
      // Returns the first key whose field named key equals value, or string.Empty when none
      // matches.
      string iapKey = string.Empty;
      foreach (string iap in jsonNodeIAP.Keys)
      {
        if (jsonNodeIAP[iap][key] != null && jsonNodeIAP[iap][key].Value == value)
        {
          return iap;
        }
      }
      return iapKey;
    }

    /// <summary>設置狀態。</summary>
    private static void SetPurchaseBusying(bool mPurchaseBusying, string mPurchasingIapKey, JSONNode mPurchasingItemInfo)
    {
      // The three fields move together; every path that ends a purchase passes false and nulls, so
      // the next Purchase is accepted.
      purchaseBusying = mPurchaseBusying;
      purchasingIapKey = mPurchasingIapKey;
      purchasingItemInfo = mPurchasingItemInfo;
    }

    /// <summary>初始化交易事件— 商店開了之後會出現連線OK or Error，取得Key。</summary>
    private static void OnBillingSupported() 
    {
      // isInitialized is set only here, so UpdatePrice and ConsumePurchase stay unavailable until
      // the store reports billing support; the first price refresh starts right away.
      isInitialized = true;
      UpdatePrice();
      AY_Debug.Log("AY_Iap OnBillingSupported");
    }

    /// <summary>初始化交易事件— 商店開了之後會出現連線OK or Error，取得Key。</summary>
    private static void OnBillingNotSupported(string error) 
    {
      // Nothing else happens on this event, so isInitialized stays false and later UpdatePrice
      // calls fail their initialization check.
      AY_Debug.Log("AY_Iap OnBillingNotSupported: " + error);
    }

    /// <summary>取得商品訊息回呼，商品價格等。</summary>
    private static void OnQueryInventorySucceeded(Inventory inventory) 
    {
      // Caches the inventory for RestoreFromQueryInventory and the consume methods, then refreshes
      // the saved store data.
      AY_Debug.Log("AY_Iap Query inventory succeeded: " + inventory);

      //首先跑平台更新price Data
      AY_IAPMgr.inventory = inventory;
      foreach (SkuDetails skuDetail in inventory.GetAllAvailableSkus())
      {
        // Each SKU entry is replaced with a fresh object, so fields from an older query do not
        // survive.
        iapUpdateDatas[skuDetail.Sku] = JSON.Parse("{}");
        if (skuDetail.Price != null)
        {
          var localized_price = (string)skuDetail.Price;
          iapUpdateDatas[skuDetail.Sku]["localized_price"] = localized_price;
        }        
        iapUpdateDatas[skuDetail.Sku]["price"] = skuDetail.PriceValue;
        iapUpdateDatas[skuDetail.Sku]["description"] = skuDetail.Description;
      }
      // The saved data and UTC timestamp feed GetIapData and the ten-minute check in OnSystemCall.
      AY_Data.SetJsonNode("iap", iapUpdateDatas);   
      AY_Data.SetString("sys", "iap_update_time", DateTime.UtcNow.ToString());   
      ConsumePurchase();

      // A stored callback means a restore started this query; every owned SKU is restored and
      // delivered, then the callback and dialog report the outcome, with status 2 when nothing is
      // owned.
      if (callbackQueryInventory != null)
      {     
        foreach (string sku in AY_IAPMgr.inventory.GetAllOwnedSkus())
        { 
          AY_ItemMgr.ResoreItem(sku);
          Deliver(sku);
        }
        callbackQueryInventory(true);
        callbackQueryInventory = null;
        int statusCode = 0;
        if (AY_IAPMgr.inventory.GetAllOwnedSkus().Count <= 0)
          statusCode = 2;
        NotificationRestoreResult(statusCode);
        AY_GTA.TrackeventIapEnd(string.Empty, null, 1, "restore");
      }
      // Cleared last on both success and failure so the next UpdatePrice can start.
      updatingPrice = false;
    }

    /// <summary>取得商品訊息回呼失敗。</summary>
    private static void OnQueryInventoryFailed(string error) 
    {
      AY_Debug.Log("AY_Iap OnQueryInventoryFailed: " + error);      
      // Only a restore-driven query reports failure to the caller and shows the dialog; plain
      // price refreshes fail quietly.
      if (callbackQueryInventory != null)
      {
        callbackQueryInventory(false);
        callbackQueryInventory = null;
        NotificationRestoreResult(1);
        AY_GTA.TrackeventIapEnd(string.Empty, null, 0, "restore");
      }
      updatingPrice = false;
    }

    /// <summary>購買商品回呼。 雙方交易結束 for Google Play.</summary>
    private static void OnPurchaseSucceeded(Purchase purchase) 
    {
      // Consumables are consumed before verification so the store can sell them again; the
      // purchase callback is handed to IapPurchaseVerify and then cleared, so a later event cannot
      // report to it a second time.
      AY_Debug.Log("AY_Iap OnPurchaseSucceeded: " + purchase.Serialize());
      //如果是消貨就馬上消掉- 沖掉驗證資料
      if (IsConsumable(purchase.Sku))
      {
        OpenIAB.consumeProduct(purchase);
      }      
      IapPurchaseVerify(purchase, callbackPurchase);
      callbackPurchase = null;
    }

    /// <summary>購買商品回呼</summary>
    private static void OnPurchaseFailed(int errorCode, string errorMessage) 
    {
      // Mapping
      // unity UI_CMD  user_action    err_code  err_msg
      //
      // Top,Right      none            0       successfully validated.
      // Left,Right     Cancel          1005    The user canceled the purchase
      // Left,Right     Screen alert    3/7     Wait for other progress to complete. Try your purchase again later.
      // Right          Else            else    Sorry, something went wrong. Try your purchase again.

      AY_Debug.Log("AY_Iap OnPurchaseFailed: " + errorCode +" "+ errorMessage);
      // Key and info are captured before SetPurchaseBusying clears them, because the tracking
      // calls and dialog callbacks below still need them.
      string currentIapKey = purchasingIapKey;
      JSONNode currentItemInfo = purchasingItemInfo;
      // Cancels are recognised per store: on Apple any message containing "cancel" in any letter
      // case, on Google code -1005, on Amazon code 6. For example, Google code -1005 reports 2 to
      // the caller.
      SetPurchaseBusying(false, null, null);
      // ios_x64=-22, ios_others=4001, android_billlingv3=6, and android_amazon=5
      // GooglePlay: errorMessage is empty, amazon: "PurchaseResult_USER_CANCELED", iOS: "Error Domain=SKErrorDomain Code=2 "
      if ((storeTarget == "apple" && errorMessage.ToLower().Contains("cancel")) 
        || (storeTarget == "google" && errorCode == -1005) 
        || (storeTarget == "amazon" && errorCode == 6))
      {
        if (callbackPurchase != null)
        {
          callbackPurchase(2);
          callbackPurchase = null;
        }
        //結果為取消則為"purchase", if err_code = -1005, else err_code = errorCode
        AY_GTA.TrackeventIapEnd(currentIapKey, currentItemInfo, 0, "purchase", jsonNodeIAP[currentIapKey].ToString(), errorMessage);
      }
      else
      {
          // Google itemAlreadyOwned Code and Message
          if ((storeTarget == "google" || storeTarget == "amazon") && errorCode == 7)
          {
            // Code 7 on Google or Amazon means the SKU is already owned. For a consumable,
            // UpdatePrice queries the inventory so that ConsumePurchase can consume the owned
            // copy, and the caller gets 1.
            if (IsConsumable(currentIapKey))  //for 消費型
            {
              // 免費贈送此商品，因為消費型商品於Android端會丟出訊息，所以忽略該訊息，設定允結合該商品
              UpdatePrice();
              // int結果(0 for success; 1 for failure; 2 for cancel)
              if (callbackPurchase != null)
              {
                callbackPurchase(1);
                callbackPurchase = null;
              }
              //結果為失敗則為"purchase", if err_code = -1005, else err_code = errorCode
              AY_GTA.TrackeventIapEnd(currentIapKey, currentItemInfo, 0, "purchase", jsonNodeIAP[currentIapKey].ToString(), errorMessage);
            }
            else    //for 非消費型
            {
              // IAP fail
              // 提示玩家該商品已擁有無法購買
              string title = "Free Purchase";
              // For a non-consumable the player is offered the item: OK reports 0, tracks a
              // restore and runs Deliver; Cancel reports 2. callbackPurchase is read when a button
              // is pressed, not when the dialog opens.
              string msg = "You've already purchased this item. Would you like to get it for free now?";
              string okText = "OK";
              string noText = "Cancel";

              Action okCallback = ()=> {
                // int結果(0 for success; 1 for failure; 2 for cancel)
                if (callbackPurchase != null)
                {
                  callbackPurchase(0);
                  callbackPurchase = null;
                }
                AY_GTA.TrackeventIapEnd(currentIapKey, currentItemInfo, 1, "restore");
                // 讓玩家在Android上，可以免費拿到該商品。
                Deliver(currentIapKey);
              };

              Action noCallback = ()=> {
                // int結果(0 for success; 1 for failure; 2 for cancel)
                if (callbackPurchase != null)
                {
                  callbackPurchase(2);
                  callbackPurchase = null;
                }
                //結果為取消則為"purchase", if err_code = -1005, else err_code = errorCode
                AY_GTA.TrackeventIapEnd(currentIapKey, currentItemInfo, 0, "purchase", jsonNodeIAP[currentIapKey].ToString(), errorMessage);
              };
              AY_Utils.OpenAlertDialog(title, msg, okText, noText, okCallback, noCallback);
            }
          }
          else
          {
            // int結果(0 for success; 1 for failure; 2 for cancel)
            if (callbackPurchase != null)
            {
              // Every other code, including -1 from OnSystemCall, reports 1.
              callbackPurchase(1);
              callbackPurchase = null;
            }
            //結果為失敗則為"purchase", if err_code = -1005, else err_code = errorCode
            AY_GTA.TrackeventIapEnd(currentIapKey, currentItemInfo, 0, "purchase", jsonNodeIAP[currentIapKey].ToString(), errorMessage);
          }
      }
    }

    /// <summary>消耗商品回呼。</summary>
    private static void OnConsumePurchaseSucceeded(Purchase purchase) 
    {
      AY_Debug.Log("AY_Iap OnConsumePurchaseSucceeded: " + purchase);
    }

    /// <summary>消耗商品回呼。</summary>
    private static void OnConsumePurchaseFailed(string error) 
    {
      AY_Debug.Log("AY_Iap OnConsumePurchaseFailed: " + error);
    }

    /// <summary>修復購買內容。</summary>
    private static void OnTransactionRestored(string sku) 
    {
      AY_Debug.Log("AY_Iap Transaction restored: " + sku);
      // Apple reports the store product id, so it is mapped back to an iap key through
      // iap_id_apple before the item is restored and delivered.
      string restoreIapKey = GetiapKeyFromKey("iap_id_apple", sku);
      AY_ItemMgr.ResoreItem(restoreIapKey);
      Deliver(restoreIapKey);
      restoreItemCount++;
    }

    /// <summary>修復内購成功。</summary>
    private static void OnRestoreSucceeded() 
    {
      AY_Debug.Log("AY_Iap OnRestoreSucceeded");
      // bool結果(true for success; false for failure)
      if (callbackRestore != null)
      {
        callbackRestore(true);
        callbackRestore = null;
      }
      
      // Status 2 ("Nothing to restore.") when no transaction arrived since RestoreForIOS reset the
      // counter.
      int statusCode = 0;
      if (restoreItemCount <= 0)
        statusCode = 2;
      NotificationRestoreResult(statusCode);
      // Clearing restoreBusying lets RestoreForIOS accept the next request; OnRestoreFailed does
      // the same.
      restoreBusying = false;
      //內購修復成功只會回傳一次。
      AY_GTA.TrackeventIapEnd(string.Empty, null, 1, "restore");
    }

    /// <summary>修復内購失敗。</summary>
    private static void OnRestoreFailed(string error) 
    {
      AY_Debug.Log("AY_Iap OnRestoreFailed: " + error);      
      if (callbackRestore != null)
      {
        callbackRestore(false);
      }
      callbackRestore = null;
      NotificationRestoreResult(1);
      AY_GTA.TrackeventIapEnd(string.Empty, null, 0, "restore", string.Empty, error);
      restoreBusying = false;
    }

    /// <summary>購買授權成功訊息。</summary>
    private static void NotificationRestoreResult(int statusCode)
    {
      // Status 0 gives the success text, 2 gives "Nothing to restore.", and 1 or any other value
      // keeps the failure text. The dialog has only an OK button and no callback.
      string title = "Restore";
      string msg = "Restore failed!";
      string okText = "OK";
      if (statusCode == 0)
        msg = "Restore succeeded!";
      else if (statusCode == 1)
        msg = "Restore failed!";
      else if (statusCode == 2)
        msg = "Nothing to restore.";
      
      AY_Utils.OpenAlertDialog(title, msg, okText, (Action)null);
    }

    /// <summary>新增事件。</summary>
    private static void AddEvent()
    {
      OpenIABEventManager.billingSupportedEvent += OnBillingSupported;
      OpenIABEventManager.billingNotSupportedEvent += OnBillingNotSupported;
      OpenIABEventManager.queryInventorySucceededEvent += OnQueryInventorySucceeded;
      OpenIABEventManager.queryInventoryFailedEvent += OnQueryInventoryFailed;
      OpenIABEventManager.purchaseSucceededEvent += OnPurchaseSucceeded;
      OpenIABEventManager.purchaseFailedEvent += OnPurchaseFailed;
      OpenIABEventManager.consumePurchaseSucceededEvent += OnConsumePurchaseSucceeded;
      OpenIABEventManager.consumePurchaseFailedEvent += OnConsumePurchaseFailed;
      OpenIABEventManager.transactionRestoredEvent += OnTransactionRestored;
      OpenIABEventManager.restoreSucceededEvent += OnRestoreSucceeded;
      OpenIABEventManager.restoreFailedEvent += OnRestoreFailed;
    }

    /// <summary>辨別與其他平台連接的方式。</summary>
    private static void MapSku()
    {
      options = new Options();
      // Each store sets its product id field, store names and mapped SKUs; a key without that
      // field is not mapped. Any unrecognised target is set up as the Apple store. Only Google
      // gets a store key, the public key read in Init.
      if (storeTarget == "apple")
      {
        AY_Debug.Log("AY_Iap MapSku for apple store.");
        productIdField = "iap_id_apple";
        options.prefferedStoreNames = new [] { OpenIAB_iOS.STORE };
        options.availableStoreNames = new [] { OpenIAB_iOS.STORE };
        foreach (string iapKey in jsonNodeIAP.Keys)
        {          
          if (jsonNodeIAP[iapKey][productIdField] != null)
            OpenIAB.mapSku(iapKey, OpenIAB_iOS.STORE, jsonNodeIAP[iapKey][productIdField]);
        }          
      }
      else if (storeTarget == "google")
      {
        AY_Debug.Log("AY_Iap MapSku for google play.");
        productIdField = "iap_id_google";
        options.storeKeys = new Dictionary<string, string> { { OpenIAB_Android.STORE_GOOGLE, googlePublicKey } };
        options.prefferedStoreNames = new [] { OpenIAB_Android.STORE_GOOGLE };
        options.availableStoreNames = new [] { OpenIAB_Android.STORE_GOOGLE };
        foreach (string iapKey in jsonNodeIAP.Keys)
        {          
          if (jsonNodeIAP[iapKey][productIdField] != null)
            OpenIAB.mapSku(iapKey, OpenIAB_Android.STORE_GOOGLE, jsonNodeIAP[iapKey][productIdField]);
        }          
      }    
      else if (storeTarget == "amazon")
      {
        AY_Debug.Log("AY_Iap MapSku for amazon app store.");
        productIdField = "iap_id_amazon";
        options.prefferedStoreNames = new [] { OpenIAB_Android.STORE_AMAZON };
        options.availableStoreNames = new [] { OpenIAB_Android.STORE_AMAZON };
        foreach (string iapKey in jsonNodeIAP.Keys)
        {          
          if (jsonNodeIAP[iapKey][productIdField] != null)
            OpenIAB.mapSku(iapKey, OpenIAB_Android.STORE_AMAZON, jsonNodeIAP[iapKey][productIdField]);
        }          
      }
      //沒設定，可能是在PC或Editor上測試，則做iOS測試
      else
      {
        AY_Debug.Log("AY_Iap MapSku for apple store.");
        productIdField = "iap_id_apple";
        options.prefferedStoreNames = new [] { OpenIAB_iOS.STORE };
        options.availableStoreNames = new [] { OpenIAB_iOS.STORE };
        foreach (string iapKey in jsonNodeIAP.Keys)
        {          
          if (jsonNodeIAP[iapKey][productIdField] != null)
            OpenIAB.mapSku(iapKey, OpenIAB_iOS.STORE, jsonNodeIAP[iapKey][productIdField]);
        }          
      }

      // queryInventory every time to update price info(it only responses listed items)
      options.checkInventory = false;

      // The store is opened only after all SKUs are mapped and options set, since OpenIAB.init
      // receives these options; billing support then arrives through OnBillingSupported.
      options.verifyMode = OptionsVerifyMode.VERIFY_EVERYTHING;
      options.storeSearchStrategy = SearchStrategy.INSTALLER_THEN_BEST_FIT;
      //Debug
      OpenIAB.enableDebugLogging(true);
      //open store
      OpenIAB.init(options);
    }

    /// <summary>由productId取得iapKey。</summary>
    private static string GetKeyByProductId(string productId)
    {
      // Returns the key whose current store product id field equals productId, or null when none
      // matches.
      foreach (string key in jsonNodeIAP.Keys)
      {
        if (jsonNodeIAP[key][productIdField] != null
        && jsonNodeIAP[key][productIdField].Value == productId)
        {
          return key;
        }
      }
      return null;
    }

    //------------Verify Iap Purchase------------
    /// <summary>購買驗證流程。</summary>
    /// <param name="action">購買錯誤訊息</param>
    private static void IapPurchaseVerify(Purchase purchase, Action<int> action = null)
    {
      // On iOS the caller gets 0 and the item is delivered before the receipt check; the check
      // result only changes what is tracked. itemInfo is a parsed copy because SetPurchaseBusying
      // clears purchasingItemInfo before the network reply arrives.
      if (AY_Utils.GetTargetType() == 1/*IOS*/)
      {
        if (action != null)
          action(0);
        string iapKey = GetiapKeyFromKey("iap_id_apple", purchase.Sku);
        Deliver(iapKey);
        JSONNode itemInfo = JSONNode.Parse(purchasingItemInfo.ToString());
        SetPurchaseBusying(false, null, null);
        Action<int> onVerifyComplete = (iapStatus) => {
          if (iapStatus == 0)
            AY_GTA.TrackeventIapEnd(iapKey, itemInfo, 1, "purchase", purchase.Receipt);
          else if (iapStatus == 1)
            AY_GTA.TrackeventIapEnd(iapKey, itemInfo, 0, "purchase", purchase.Receipt, "verify failed");
          else if (iapStatus == 2)
            AY_GTA.TrackeventIapEnd(iapKey, itemInfo, 1, "restore", purchase.Receipt);
        };
        IapPurchaseVerifyIOS(purchase, onVerifyComplete);
      }
      else if (AY_Utils.GetTargetType() == 2/*android*/)
      {
        // On Android the busy state is kept until the signature check returns, so tracking can
        // still read purchasingIapKey and purchasingItemInfo; success reports 0 and delivers,
        // failure reports 1.
        Action<bool> onVerifyComplete = (isSuccess) => {
          if (isSuccess)
          {
            if (action != null)
              action(0);
            //處理購買成功
            Deliver(purchase.Sku);
            AY_GTA.TrackeventIapEnd(purchasingIapKey, purchasingItemInfo, 1, "purchase", purchase.OriginalJson);
          }
          else
          {
            if (action != null)
              action(1);
            AY_GTA.TrackeventIapEnd(purchasingIapKey, purchasingItemInfo, 0, "purchase", jsonNodeIAP[purchasingIapKey].ToString(), "verify failed");
          }
          SetPurchaseBusying(false, null, null);
        };
        IapPurchaseVerifyGoogle(purchase, onVerifyComplete);
      }
      else
      {
        // Other targets skip verification and treat the purchase as successful.
        if (action != null)
          action(0);
        Deliver(purchase.Sku);
        AY_GTA.TrackeventIapEnd(purchasingIapKey, purchasingItemInfo, 1, "purchase", purchase.OriginalJson);
        SetPurchaseBusying(false, null, null);
      }       
    }

    /// <summary>GooglePlayStore購買驗證流程。</summary>
    /// <param name="action">購買錯誤訊息</param>
    private static void IapPurchaseVerifyGoogle(Purchase purchase, Action<bool> action = null)
    {
      // A missing purchase, signature or original JSON fails without running the check.
      if (purchase == null || string.IsNullOrEmpty(purchase.Signature) || string.IsNullOrEmpty(purchase.OriginalJson))
      {
        if (action != null)
          action(false);
        return;
      }
      // The key is read again from AY_Data when Init left it empty.
      if (string.IsNullOrEmpty(googlePublicKey))
      {
        googlePublicKey = AY_Data.GetString("appcfg", "google_key");
      }

      // The signature covers the UTF-8 bytes of the original JSON, and both the signature and
      // public key are Base64 text; Convert.FromBase64String throws FormatException on invalid
      // Base64, before action is called.
      byte[] data = System.Text.Encoding.UTF8.GetBytes(purchase.OriginalJson);
      byte[] signature = Convert.FromBase64String(purchase.Signature);
      byte[] publicKey = Convert.FromBase64String(googlePublicKey);
      bool isSignatureRight = AY_CryptUtil.VerifySignature_2048_Bit_PKCS1_v1_5(data, signature, publicKey);
      if (action != null)
        action(isSignatureRight);
    }

    /// <summary>AppleStore購買驗證流程。</summary>
    /// <param name="action">購買錯誤訊息</param>
    private static void IapPurchaseVerifyIOS(Purchase purchase, Action<int> action = null)
    {
      // Codes passed to action: 0 new purchase, 1 failure, 2 restore. A missing receipt fails at
      // once.
      if (purchase == null || string.IsNullOrEmpty(purchase.Receipt))
      {
        if (action != null)
          action(1);  //1 為驗證失敗
        return;
      }
      //使用http://docs.unity3d.com/ScriptReference/WWW.html
      bool isSendToSandboxMode = AY_Data.GetInt("sys", "sandbox", 0) > 0;
      // A positive sys/sandbox setting sends the receipt to the sandbox endpoint instead of the
      // production one.
      string verifyUrl = isSendToSandboxMode
      ? "https://sandbox.itunes.apple.com/verifyReceipt" 
      : "https://buy.itunes.apple.com/verifyReceipt";
      string verifyData = "{\"receipt-data\": \"" + purchase.Receipt + "\"}";
    
      AY_Helper.NetworkHelper(verifyUrl, verifyData, (www) => {
        AY_Debug.Log("IapPurchaseVerifyIOS\n text: " + www.text + "\n error: " + www.error);
        // Starts as failure; only a reply with no error, status 0 and all three receipt fields can
        // change it.
        int iapStatus = 1; // 1 為驗證失敗
        if (string.IsNullOrEmpty(www.error))
        {
          JSONNode verifyResult = JSONNode.Parse(www.text);
          if (verifyResult != null 
            && verifyResult["status"] != null
            && verifyResult["status"].AsInt == 0 //0 為驗證成功
            && verifyResult["receipt"]["purchase_date_ms"] != null
            && verifyResult["receipt"]["product_id"] != null
            && verifyResult["receipt"]["original_purchase_date_ms"] != null)
          {
            string purchaseDateMSec = verifyResult["receipt"]["purchase_date_ms"].Value;
            string purchaseOriginalDateMSec = verifyResult["receipt"]["original_purchase_date_ms"].Value;
            long purchaseDateMSecValue = 0;
            long.TryParse(purchaseDateMSec, out purchaseDateMSecValue);

            //驗證商品是否為正確
            string appleProductId = verifyResult["receipt"]["product_id"].Value;
            string iapKey = GetiapKeyFromKey("iap_id_apple", purchase.Sku);
            // The purchase time must lie within 7 days (604800 seconds) of AY_Utils.GetUtcDtSec(),
            // with milliseconds cut by integer division, so 5000123 ms becomes 5000 s; a failed
            // parse leaves 0. The product id must also match this key's configured id. Equal
            // purchase and original dates give 0 (new purchase), different dates give 2 (restore).
            if (Mathf.Abs(AY_Utils.GetUtcDtSec() - purchaseDateMSecValue / 1000) < 7 * 24 * 60 * 60
              && appleProductId == GetIapConstData(iapKey, productIdField))
            {
              //VERIFY 成功
              if (purchaseDateMSec == purchaseOriginalDateMSec)
                iapStatus = 0; //0 為新購買
              else
              {
                iapStatus = 2; //2 為Restore
              }
            }
          }
        }
        if (action != null)
          action(iapStatus);
      }, null);
    }
  }
}
