/*
 * Sends puzzle create, fetch and pass requests to one server URL through AY_Helper.NetworkHelper.
 * Each request is a single form field holding a JSON object with the fields target, device_model,
 * device_type, did, aid and ver. Responses are parsed with SimpleJSON inside the network callback,
 * which then calls the caller's callback and reports the outcome to AY_GTA. The number of entries
 * in a puzzle's words array is sent to tracking as puzzleInfo.
 */
using UnityEngine;
using System;
using SimpleJSON;
using RalbeVex.Private;

namespace RalbeVex.Public
{
	public class AY_Puzzle
	{
		private const string serverUrl = "https://service.example/p/";

		public static void CreatePuzzle(string puzzleJson, Action<string> callback)
		{
			// Starts from an empty object; each indexer assignment adds a key, and the AsInt
			// setters store numbers rather than strings.
			JSONNode jsonNode = JSONNode.Parse("{}");
			jsonNode["puzzle"] = puzzleJson;
			jsonNode["target"].AsInt = AY_Utils.GetTargetType();
			jsonNode["device_model"] = SystemInfo.deviceModel;
			jsonNode["device_type"].AsInt = AY_Utils.GetDeviceType();
			jsonNode["did"] = AY_Utils.GetDeviceId();
			jsonNode["aid"] = AY_Data.GetString("appcfg", "aid", string.Empty);
			jsonNode["ver"] = AY_Data.GetString("appcfg", "ver", string.Empty);

			string puzzleInfo = string.Empty;

			// The puzzle string is parsed again only to count its words for tracking; e.g. a words
			// array of three entries gives puzzleInfo 3.
			JSONNode node = JSONNode.Parse(puzzleJson);
			if (node != null && node["words"] != null)
			{
				puzzleInfo = node["words"].Count.ToString();
			}

			// Timeout passed to NetworkHelper; the callback treats an unfinished www as a timeout
			// and logs TIMEOUT.
			int connectTimeout = 10;

			WWWForm wwwForm = new WWWForm();
			wwwForm.AddField("createpuzzle", jsonNode.ToString());
			AY_Helper.NetworkHelper(serverUrl, connectTimeout, wwwForm, (www)=>{
				
				// Stays nonzero unless the response has a puzzle_id; a nonzero value ends in
				// callback(null) and a tracking event with id 0.
				int ret = 1;

				if (www.isDone)
				{
					AY_Debug.Log("CreatePuzzle: " + www.text);
					if (string.IsNullOrEmpty(www.error))
					{
						JSONNode respJson = JSONNode.Parse(www.text);
						if (respJson != null && respJson["puzzle_id"] != null)
						{
							ret = 0;
							if (callback != null) callback(respJson["puzzle_id"].Value);

							AY_GTA.TrackeventPuzzleCreate(respJson["puzzle_id"].Value, 1, puzzleInfo);
						}
					}
				}
				else
				{
					ret = 2;
				}

				if (ret != 0)
				{
					if (www.isDone)
					{
						AY_Debug.Log("CreatePuzzle error: " + www.text + " E:  " + www.error);
					}
					else
					{
						AY_Debug.Log("CreatePuzzle error: TIMEOUT");
					}

					if (callback != null) callback(null);

					AY_GTA.TrackeventPuzzleCreate("0", 0, puzzleInfo);
				}

			});
		}

		public static void FetchPuzzle(string puzzleId, Action<int, string> callback)
		{
			JSONNode jsonNode = JSONNode.Parse("{}");
			jsonNode["puzzle_id"] = puzzleId;
			jsonNode["target"].AsInt = AY_Utils.GetTargetType();
			jsonNode["device_model"] = SystemInfo.deviceModel;
			jsonNode["device_type"].AsInt = AY_Utils.GetDeviceType();
			jsonNode["did"] = AY_Utils.GetDeviceId();
			jsonNode["aid"] = AY_Data.GetString("appcfg", "aid", string.Empty);
			jsonNode["ver"] = AY_Data.GetString("appcfg", "ver", string.Empty);

			int connectTimeout = 10;

			WWWForm wwwForm = new WWWForm();
			wwwForm.AddField("fetchpuzzle", jsonNode.ToString());
			AY_Helper.NetworkHelper(serverUrl, connectTimeout, wwwForm, (www)=>{

				// Ends as 0 on a result of 1 with a puzzle, 2 on a network error or unfinished
				// request, and 1 for any other response; on failure the caller gets this code with
				// null.
				int ret = 1;
				string puzzleInfo = string.Empty;

				if (www.isDone)
				{
					if (string.IsNullOrEmpty(www.error))
					{
						JSONNode respJson = JSONNode.Parse(www.text);
						if (respJson != null && respJson["result"] != null 
							&& respJson["result"].AsInt == 1 && respJson["puzzle"] != null)
						{	
							ret = 0;
							// The callback receives the puzzle JSON as a string before it is
							// parsed for the tracking word count.
							if (callback != null) callback(ret, respJson["puzzle"].Value);

							JSONNode node = JSONNode.Parse(respJson["puzzle"].Value);
							if (node != null && node["words"] != null)
							{
								puzzleInfo = node["words"].Count.ToString();
							}
							AY_GTA.TrackeventPuzzleFetch(puzzleId, 1, puzzleInfo);
						}
					}
					else
					{
						ret = 2;
					}
				}
				else
				{
					ret = 2;
				}

				if (ret != 0)
				{
					if (www.isDone)
					{
						AY_Debug.Log("FetchPuzzle error: " + www.text + " E:  " + www.error);
					}
					else
					{
						AY_Debug.Log("FetchPuzzle error: TIMEOUT");
					}

					if (callback != null) callback(ret, null);

					AY_GTA.TrackeventPuzzleFetch(puzzleId, 0, puzzleInfo);
				}
			});
		}

		public static void PassPuzzle(string puzzleId, Action<bool> callback)
		{
			JSONNode jsonNode = JSONNode.Parse("{}");
			jsonNode["puzzle_id"] = puzzleId;
			jsonNode["target"].AsInt = AY_Utils.GetTargetType();
			jsonNode["device_model"] = SystemInfo.deviceModel;
			jsonNode["device_type"].AsInt = AY_Utils.GetDeviceType();
			jsonNode["did"] = AY_Utils.GetDeviceId();
			jsonNode["aid"] = AY_Data.GetString("appcfg", "aid", string.Empty);
			jsonNode["ver"] = AY_Data.GetString("appcfg", "ver", string.Empty);

			WWWForm wwwForm = new WWWForm();
			wwwForm.AddField("passpuzzle", jsonNode.ToString());
			// Uses the NetworkHelper overload without a timeout argument.
			AY_Helper.NetworkHelper(serverUrl, wwwForm, (www)=>{
				
				bool bRet = false;
				if (string.IsNullOrEmpty(www.error))
				{
					JSONNode respJson = JSONNode.Parse(www.text);
					if (respJson != null && respJson["result"] != null 
						&& respJson["result"].AsInt == 1)
					{
						bRet = true;
						if (callback != null) callback(true);
					}

					AY_GTA.TrackeventPuzzleEnd(puzzleId, 1);
				}

				if (!bRet)
				{
					AY_Debug.Log("PassPuzzle error: " + www.text + " E:" + www.error);
					if (callback != null) callback(false);

					AY_GTA.TrackeventPuzzleEnd(puzzleId, 0);
				}
			});
		}	
	}
}
