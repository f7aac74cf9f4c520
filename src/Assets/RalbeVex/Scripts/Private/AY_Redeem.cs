/*
 * Submits a support code to a redeem server and applies what the server returns. FetchRedeem posts
 * a JSON form field and maps the outcome to a numeric code for the callback and tracking. It then
 * shows an alert in every case, using text from the response when present. Actions listed in the
 * response go first to DealRedeemAction and, if it does not handle them, to
 * AY_BaseGameApp.DealRedeemActionInter.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;
using RalbeVex.Private;

namespace RalbeVex.Public
{
	public class AY_Redeem
	{
		private const string serverUrl = "https://service.example/r/";
		private const int connectTimeout = 8;

		public static void FetchRedeem(string redeemId, Action<int> callback = null)
		{
			string alertTitle = "Error!";
			string alertMessage = "Please check your network and try again later.";
			string okLabel ="OK";

			// Codes: 1 for an empty redeemId, 2 when the request is unfinished, 3 on a network
			// error, 4 when result is not 1, 0 on success. The lambda below writes to this and the
			// alert strings, so unchanged defaults carry into the dialog.
			int ret = 1;

			if (string.IsNullOrEmpty(redeemId))
			{
				alertMessage = "Invalid support code. Please check and re-enter it.";
				if (callback != null) callback (ret);
				AY_Utils.OpenAlertDialog(alertTitle, alertMessage, okLabel);
				return;
			}

			WWWForm wwwForm = new WWWForm();

			JSONNode jsonNode = JSONNode.Parse("{}");
			jsonNode["target"].AsInt = AY_Utils.GetTargetType();
			jsonNode["device_model"] = SystemInfo.deviceModel;
			jsonNode["device_type"].AsInt = AY_Utils.GetDeviceType();
			// Hyphens are removed from the device id for this request only.
			jsonNode["did"] = AY_Utils.GetDeviceId().Replace("-", string.Empty);
			jsonNode["aid"] = AY_Data.GetString("appcfg", "aid", string.Empty);
			jsonNode["ver"] = AY_Data.GetString("appcfg", "ver", string.Empty);
			jsonNode["redeem_id"] = redeemId;

			AY_Debug.Log("FetchRedeem: " + jsonNode.ToString());
			wwwForm.AddField("fetchredeem", jsonNode.ToString());

			AY_Helper.NetworkHelper(serverUrl, connectTimeout, wwwForm, (www) => {
			
				if (www.isDone)
				{
					AY_Debug.Log("FetchRedeem: " + www.text);

					if (string.IsNullOrEmpty(www.error))
					{
						JSONNode respJson = JSONNode.Parse(www.text);
						if (respJson["result"] != null && respJson["result"].AsInt == 1)
						{
							ret = 0;
							alertTitle = "Succeed!";
							alertMessage = "Issue solved!";

							if (respJson["redeem_data"] != null)
							{
								if (respJson["redeem_data"]["complete_msg"] != null
								    && !string.IsNullOrEmpty(respJson["redeem_data"]["complete_msg"].Value))
								{
									alertMessage = respJson["redeem_data"]["complete_msg"].Value;
								}

								if (respJson["redeem_data"]["actions"] != null)
								{
									// actions arrives as a JSON string inside the response and is
									// parsed a second time to iterate its children.
									JSONNode actions = JSONNode.Parse(respJson["redeem_data"]["actions"].Value);
									if (actions != null)
									{
										foreach(JSONNode actionJson in actions.Childs)
										{
											if (!DealRedeemAction(actionJson))
											{
												AY_BaseGameApp.DealRedeemActionInter(actionJson);
											}
										}
									}
								}
							}
						}
						else
						{
							ret = 4;
							if (respJson["error_msg"] != null
								&& !string.IsNullOrEmpty(respJson["error_msg"].Value))
							{
								alertMessage = respJson["error_msg"].Value;
							}
						}
					}
					else
					{
						ret = 3;
					}
				}
				else
				{
					ret = 2;
				}

				if (callback != null) callback (ret);
				AY_GTA.TrackeventRedeem(redeemId, (ret == 0) ? 1 : 0);
				AY_Utils.OpenAlertDialog(alertTitle, alertMessage, okLabel);
			});
		}

		/// <summary>
		/// Returns true for get_item and remove_ad, even when get_item lacks item_name or value and
		/// grants nothing; any other or missing action returns false so the caller hands it on.
		/// </summary>
		private static bool DealRedeemAction(JSONNode actionJson)
		{
			bool result = false;
			if (actionJson != null && actionJson["action"] != null)
			{
				string action = actionJson["action"].Value;
				if(action == "get_item")
				{
					if (actionJson["item_name"] != null && actionJson["value"] != null)
					{
						string source = "5";
						// Source tag 5 marks redeem grants in tracking; the same item and amount
						// are then dispatched as redeem_get_item.
						AY_ItemMgr.ReceiveItem(actionJson["item_name"].Value, actionJson["value"].AsInt,
							null, source);

						Dictionary<string, int> itemGetDic = new Dictionary<string, int>()
						{
							{actionJson["item_name"].Value, actionJson["value"].AsInt}
						};

						AY_EventDispatcher.Instance.Dispatch("redeem_get_item", itemGetDic);
					}
					result = true;
				}
				else if (action == "remove_ad")
				{
					if (AY_Data.GetInt("sys", "is_removeads") != 1)
					{
						AY_Data.SetInt("sys", "is_removeads", 1);
					}

					AY_AdsUtils.HideADBanner();
					result = true;
				}
			}
			return result;
		}
	}
}
