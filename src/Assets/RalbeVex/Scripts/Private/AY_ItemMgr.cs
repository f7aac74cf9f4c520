/*
 * Loads goods definitions from the Data/goods resource into a dictionary once, then uses that
 * dictionary to buy, restore and look up goods. Item balances live in AY_Data under the
 * apprecorder store. A goods entry either goes through AY_IAPMgr.Purchase (is_iap 1) or exchanges
 * sourceCount of one item for destCount of another. Both paths grant through GetItemCount and
 * SetItemCount and report to AY_GTA with a source tag. ConsumeItem and ReceiveItem adjust a single
 * item's balance directly.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SimpleJSON;

namespace RalbeVex.Public
{
	public static partial class AY_ItemMgr
	{
		private const string itemFilePath = "Data/goods";

		private const string APP_RECORDER = "apprecorder";

		private const string SOURCE_ITEM = "source_item";
		private const string DEST_ITEM = "dest_item";
		private const string SOURCE_COUNT = "source_count";
		private const string DEST_COUNT = "dest_count";

		private static JSONNode jsonNodeItem;
		private static Dictionary<string, Goods> goodsDic;

		static AY_ItemMgr()
		{
			jsonNodeItem = JSONNode.Parse(AY_File.ReadFromResources(itemFilePath));

			goodsDic = new Dictionary<string, Goods>();

			foreach(string goodsId in jsonNodeItem.Keys)
			{
				Goods good = new Goods();
				good.goodsId = goodsId;
				// int.Parse throws on a missing or non-numeric is_iap, which fails the static
				// constructor and so every later use of the class.
				good.isIAP = int.Parse(jsonNodeItem[goodsId]["is_iap"].Value);
				good.sourceItem = jsonNodeItem[goodsId][SOURCE_ITEM].Value;
				good.destItem = jsonNodeItem[goodsId][DEST_ITEM].Value;

				// TryParse leaves a count at 0 when the field is absent or not a number, so such
				// goods cost or grant nothing on that side.
				int tmp;
				if (int.TryParse(jsonNodeItem[goodsId][SOURCE_COUNT].Value, out tmp))
				{
					good.sourceCount = tmp;
				}

				if (int.TryParse(jsonNodeItem[goodsId][DEST_COUNT].Value, out tmp))
				{
					good.destCount = tmp;	
				}

				goodsDic.Add(goodsId, good);
			}
		}

		public static int GetItemCount(string itemId)
		{
			// Falls back to the appparams value iap_vd_<itemId> when apprecorder has no entry,
			// then to 0; e.g. itemId coin with no stored balance and iap_vd_coin 50 yields 50.
			return AY_Data.GetInt(APP_RECORDER, itemId, 
				AY_Data.GetInt("appparams", string.Format("iap_vd_{0}", itemId), 0));
		}

		/// <summary>
		/// Gets the good count by identifier.
		/// </summary>
		/// <returns>The good count by identifier.</returns>
		/// <param name="goodsId">Goods identifier.</param>
		/// <param name="def">Def.</param>
		public static int GetGoodCountByID(string goodsId, int def = 0)
		{
			if (goodsDic.ContainsKey(goodsId))
			{
				return goodsDic[goodsId].destCount;
			}
			return def;
		}


		/// <summary>
		/// Gets the destItem by identifier.
		/// </summary>
		/// <returns>The destItem by identifier.</returns>
		/// <param name="goodsId">Goods identifier.</param>
		public static string GetDestItemByID(string goodsId)
		{
			if (goodsDic.ContainsKey(goodsId))
			{
				return goodsDic[goodsId].destItem;
			}
			return null;
		}
			
		public static void SetItemCount(string itemId, int count, bool saveNow = true)
		{
			AY_Data.SetInt(APP_RECORDER, itemId, count, saveNow);
		}

		/// <summary>
		/// Reports through callback: 1 for an unknown goodsId, 4 when the source balance is too
		/// low, 0 on a completed exchange, and for IAP goods whatever code AY_IAPMgr.Purchase
		/// returns.
		/// </summary>
		public static void BuyItem(string goodsId, Action<int> callback)
		{
			AY_Debug.Log("AY_ItemMgr BuyItem: goodsId " + goodsId);

			if (goodsDic.ContainsKey(goodsId))
			{
				Goods goods = goodsDic[goodsId];	

				if (goods.isIAP == 1)
				{
					AY_IAPMgr.Purchase(goods.goodsId, (ret) => {
					
						if (ret == 0)
						{
							// The balance is read inside the purchase callback, after the purchase
							// completes, so grants made while it was pending are included.
							int count = GetItemCount(goods.destItem);

							SetItemCount(goods.destItem, count + goods.destCount);

							AY_GTA.TrackeventItemGot(goods.destItem, goods.destCount, "1");
							if (callback != null) callback(ret);
						}
						else
						{					
							if (callback != null) callback(ret);
						}
					});
				}
				else
				{
					int sourceCount = GetItemCount(goods.sourceItem);
					int destCount = GetItemCount(goods.destItem);

					// Example: sourceCount 30, source balance 100 and destCount 5 leave 70 of the
					// source item and add 5 to the destination item.
					if (sourceCount >= goods.sourceCount)
					{
						// Only the destination write below requests an immediate save; the
						// deduction passes saveNow false.
						SetItemCount(goods.sourceItem, sourceCount - goods.sourceCount, false);
						SetItemCount(goods.destItem, destCount + goods.destCount);
				
						AY_GTA.TrackeventItemUse(goods.sourceItem, goods.sourceCount);
						AY_GTA.TrackeventItemGot(goods.destItem, goods.destCount, "4");
						if (callback != null) callback(0);
					}
					else
					{
						if (callback != null) callback(4);
					}
				}
			}
			else
			{
				if (callback != null) callback(1);
			}
		}

		public static void ConsumeItem(string itemId, int count, Action<bool> callback = null)
		{	
			int itemCount = GetItemCount(itemId);
			if (itemCount < count)
			{
				if (callback != null) callback(false);
			}
			else
			{				
				SetItemCount(itemId, itemCount - count);
				AY_GTA.TrackeventItemUse(itemId, count);
			
				if (callback != null) callback(true);
			}
		}

		public static void ReceiveItem(string itemId, int count = 1, Action<bool> callback = null, string source = null)
		{
			AY_Debug.Log(string.Format("AY_ItemMgr ReceiveItem itemId:{0} count{1}", itemId, count));
			SetItemCount(itemId, GetItemCount(itemId) + count);
			AY_GTA.TrackeventItemGot(itemId, count, string.IsNullOrEmpty(source) ? "3" : source);

			if (callback != null) callback(true);
		}

		public static void ResoreItem(string goodsId)
		{
			AY_Debug.Log("AY_ItemMgr ResoreItem: goodsId " + goodsId);

			// Goods that AY_IAPMgr reports as consumable are not restored; other known goods grant
			// their destCount again.
			if (!goodsDic.ContainsKey(goodsId) || AY_IAPMgr.IsConsumable(goodsId))
			{
				return;
			}
				
			Goods goods = goodsDic[goodsId];	

			SetItemCount(goods.destItem, GetItemCount(goods.destItem) + goods.destCount);
			AY_GTA.TrackeventItemGot(goods.destItem, goods.destCount, "2");
		}

		public static void Restore(Action<bool> callback)
		{
			AY_IAPMgr.Restore(callback);
		}

		private static string GetItemDefaultKey(string itemId)
		{
			return string.Format("iap_vd_{0}", itemId);
		}

	}
}
