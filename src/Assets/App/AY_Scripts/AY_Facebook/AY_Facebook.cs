/*
 * Wraps the Facebook Unity SDK in static calls for login, a cached profile and friend lists, app
 * requests, sharing, Canvas payments and app events. Most public actions go through CheckConnect.
 * It logs in if needed and makes sure the profile and friends are cached. If the Graph API reports
 * an OAuthException, it disconnects and tries once more. The cache lives in the static fields me,
 * fbFriends and fbInvitableFriends: CallUpdateMeAndFriends replaces them, DisConnect clears them,
 * and CheckMeAndFriends treats non-null me and fbFriends as loaded. Init starts the SDK, reads the
 * default object id and registers OnSystemCall, which refreshes the cache at most once an hour.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Timers;
using Facebook.MiniJSON;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using RalbeVex.Private;

namespace RalbeVex.Public
{
	/// <summary>
	/// One Graph user entry. The fields are copied from the query built in UpdateMeAndFriends, and
	/// any of them stays null when the response lacks that key.
	/// </summary>
	public class FBFriend
	{
		/// <summary>
		/// Graph user id; used as the dictionary key in fbFriends and fbInvitableFriends.
		/// </summary>
		public string fbId;
		public string firstName;
		public string middleName;
		public string lastName;
		public string name;
		/// <summary>
		/// Taken from the nested picture.data.url value of a 100x100 picture request.
		/// </summary>
		public string picUrl;

		//extended
		public Dictionary<string, string> property = new Dictionary<string, string> ();
	}

	/// <summary>
	/// Static facade with no instance state; every member reads or writes the shared static cache
	/// below.
	/// </summary>
	public class AY_Facebook
	{
		//user info
		public static FBFriend me;
		/// <summary>
		/// Friends keyed by fbId; null until the first successful Graph load and again after
		/// DisConnect.
		/// </summary>
		public static Dictionary<string, FBFriend> fbFriends;
		/// <summary>
		/// Same shape as fbFriends, filled from the invitable_friends part of the same Graph
		/// response.
		/// </summary>
		public static Dictionary<string, FBFriend> fbInvitableFriends;

		//Init AY_Facebook
		public static void Init (Action<bool> callback = null)
		{
			// The callback runs after the SDK finishes initializing. A session restored by the SDK
			// counts as logged in, so the profile and friends are loaded before reporting success.
			// Without a session the caller gets false, and no login dialog is opened here.
			FB.Init (delegate {
				if (FB.IsLoggedIn) {
					CheckMeAndFriends (delegate(int ret) {
						if (callback != null) {
							callback (ret == AY_ERROR.SUCCEED);
						}
					});
				} else if (callback != null) {
					callback (false);
				}
				// Runs on both branches, after the profile load has only been started, not
				// finished.
				FB.ActivateApp ();
			});
			// Read at once, not in the init callback, so the ask and send methods have a default
			// object id as soon as Init returns; before Init it is the empty string.
			DEFAULT_OBJECT_ID = AY_Data.GetString ("appcfg", "fb_object_id", string.Empty);
			// Hooks OnSystemCall so the SDK is reactivated and the friend cache refreshed when the
			// hook fires with false.
			AY_Helper.AddOnSystem (OnSystemCall);
		}

		public static string GetUserId ()
		{
			// Stays null unless there is a session and a current token with a non-empty UserId.
			string userId = null;
			if (FB.IsLoggedIn) {
				if(AccessToken.CurrentAccessToken!=null){
					if(!string.IsNullOrEmpty(AccessToken.CurrentAccessToken.UserId)){
						userId = AccessToken.CurrentAccessToken.UserId;
					}
				}
			}
			return userId;
		}

		//check connected
		public static bool IsConnected ()
		{
			return FB.IsLoggedIn;
		}

		public static bool IsConnectedAndUpdate ()
		{
			AY_Debug.Log ("AY_Facebook IsConnected " + FB.IsLoggedIn);
			// Stricter than IsConnected: it also needs the cached profile and friend list, the
			// same test CheckMeAndFriends uses. fbInvitableFriends is not checked.
			return FB.IsLoggedIn && me != null && fbFriends != null;
		}

		//connect to Facebook
		public static void Connect (Action<bool> callback = null)
		{
			AY_Debug.Log ("AY_Facebook Connect");
			AY_GTA.TrackeventFbConnBegin ();
			// Analytics delegate that runs before the caller's callback. The success branch reads
			// me and fbFriends, which CheckConnect has filled when it reports true.
			Action<bool> finalCallback = delegate(bool isSuccess) {
				if (isSuccess) {
					AY_GTA.TrackeventFbConnEndSucc (me.fbId, fbFriends.Count);
				} else {
					AY_GTA.TrackeventFbConnEndFail ();
				}
			};
			if (callback != null) {
				// Delegate combination makes a multicast: the tracking delegate runs first, then
				// the caller's callback, each with the same bool.
				finalCallback += callback;
			}
			CheckConnect (finalCallback);
		}

		//disconnect Facebook
		public static void DisConnect (Action callback = null)
		{
			// Runs as a coroutine on the AY_Helper instance so it can wait across frames until the
			// SDK reports logged out.
			AY_Helper.GetInstance ().StartCoroutine (DisConnectEnumerator (callback));
		}

		private static IEnumerator DisConnectEnumerator (Action callback = null)
		{
			AY_Debug.Log ("AY_Facebook DisConnect");
			AY_GTA.TrackeventFbDisconnect ();

			FB.LogOut ();

			// The cache is cleared right after LogOut, so IsConnectedAndUpdate and
			// CheckMeAndFriends see no data even while the SDK is still logged in.
			me = null;

			fbFriends = null;
			fbInvitableFriends = null;

			// Polls once per frame until FB.IsLoggedIn turns false; the callback only runs after
			// that.
			while (FB.IsLoggedIn) {
				yield return 0;
			}

			if (callback != null) {
				callback ();
			} 
		}

		//invite friends
		public static void InviteFriends (string title, string message, List<string> userIds,
		                           Action<bool> callback = null)
		{
			AY_Debug.Log ("AY_Facebook InviteFriends userCount:" + userIds.Count);
			AY_GTA.TrackeventFbInvite ();
			// An empty list reports false at once, with no login or dialog.
			if (userIds.Count > 0) {
				CheckConnect (delegate(bool result) {
					if (result) {
						string[] optionalRecipients = userIds.ToArray ();

						// Opens the request dialog prefilled with the given user ids. For all the
						// dialogs in this class, a cancel or a non-empty Error maps to false and
						// anything else to true.
						FB.AppRequest (message,
					        optionalRecipients,
					        null,
					        null,
					        0,
					        string.Empty,
							title,
					        delegate(IAppRequestResult iAppRequestResult) {
							if (iAppRequestResult.Cancelled || !string.IsNullOrEmpty(iAppRequestResult.Error)) {
									AY_Debug.Log ("AY_Facebook InviteFriends Error:" + iAppRequestResult.Error);
									if (callback != null) {
										callback (false);
									}
								} else {
									if (callback != null) {
										callback (true);          
									}                    
								}
					        }
						);
					} else {
						if (callback != null) {
							callback (false);
						}
					}
				});
			} else if (callback != null) {
				callback (false);
			}
		}

		public static void InviteFriends (string title, string message,
					           Action<bool> callback = null)
		{
			AY_Debug.Log ("AY_Facebook InviteFriends");
			AY_GTA.TrackeventFbInvite ();
			CheckConnect (delegate(bool result) {
				if (result) {
					// With no recipients, the app_non_users filter lets the dialog offer people
					// who don't use the app.
					List<object> filters = new List<object> ();
					filters.Add ("app_non_users");

					FB.AppRequest (message,
					        null,
					        filters,
					        null,
					        0,
					        string.Empty,
							title,
					        delegate(IAppRequestResult iAppRequestResult) {
							if (iAppRequestResult.Cancelled || !string.IsNullOrEmpty(iAppRequestResult.Error)) {
									AY_Debug.Log ("AY_Facebook InviteFriends Error:" + iAppRequestResult.Error);
									if (callback != null) {
										callback (false);
									}
								} else {
									if (callback != null) {
										callback (true);          
									}                    
								}
					        }
					);
				} else {
					if (callback != null) {
						callback (false);
					}
				}
			});
		}



		//AskForObject
		public static void AskForObject (string title, string message, List<string> userIds, string objectId = null,
		                          Action<bool> callback = null)
		{
			AY_Debug.Log ("AY_Facebook AskFroObject");
			AY_GTA.TrackeventFbAsk ();
			// Only null falls back to DEFAULT_OBJECT_ID; an empty string passed in is used as it
			// is.
			if (objectId == null) {
				objectId = DEFAULT_OBJECT_ID;
			}
			CheckConnect (delegate(bool result) {
				if (result) {
					string[] optionalRecipients = userIds.ToArray ();

					// ASKFOR request tied to objectId, sent to the listed ids.
					FB.AppRequest (message,
					        OGActionType.ASKFOR,
					        objectId,
					        optionalRecipients,
					        string.Empty,
							title,
					        delegate(IAppRequestResult iAppRequestResult) {
							if (iAppRequestResult.Cancelled || !string.IsNullOrEmpty(iAppRequestResult.Error)) {
									AY_Debug.Log ("AY_Facebook AskForObject Error:" + iAppRequestResult.Error);
									if (callback != null) {
										callback (false);
									}
								} else {
									if (callback != null) {
										callback (true);          
									}                    
								}
					        }
					);
				} else {
					if (callback != null) {
						callback (false);
					}
				}
			});
		}

		public static void AskForObject (string title, string message, string objectId = null,
					          Action<bool> callback = null)
		{
			AY_Debug.Log ("AY_Facebook AskFroObject");
			AY_GTA.TrackeventFbAsk ();
			if (objectId == null) {
				objectId = DEFAULT_OBJECT_ID;
			}
			CheckConnect (delegate(bool result) {
				if (result) {
					List<object> filters = new List<object> ();
					// The app_users filter lets the dialog offer only people who already use the
					// app, since the object request is meant for them.
					filters.Add ("app_users");

					FB.AppRequest (message,
					        OGActionType.ASKFOR,
					        objectId,
					        filters,
					        null,
					        null,
							string.Empty,
							title,
					        delegate(IAppRequestResult iAppRequestResult) {
							if (iAppRequestResult.Cancelled || !string.IsNullOrEmpty(iAppRequestResult.Error)) {
									AY_Debug.Log ("AY_Facebook AskForObject Error:" + iAppRequestResult.Error);
									if (callback != null) {
										callback (false);
									}
								} else {
									if (callback != null) {
										callback (true);          
									}                    
								}
					        }
					);
				} else {
					if (callback != null) {
						callback (false);
					}
				}
			});
		}

		//SendObject
		public static void SendObject (string title, string message, List<string> userIds, string objectId = null,
		                        Action<bool> callback = null)
		{
			AY_Debug.Log ("AY_Facebook SendObject " + userIds.Count);
			AY_GTA.TrackeventFbSend ();

			if (objectId == null) {
				objectId = DEFAULT_OBJECT_ID;
			}

			// As in InviteFriends, an empty id list reports false without connecting.
			if (userIds.Count > 0) {
				CheckConnect (delegate(bool result) {
					if (result) {
						string[] optionalRecipients = userIds.ToArray ();
						// Same as the list overload of AskForObject but with the SEND action type.
						FB.AppRequest (message,
						        OGActionType.SEND,
						        objectId,
						        optionalRecipients,
						        string.Empty,
								title,
						        delegate(IAppRequestResult iAppRequestResult) {
								if (iAppRequestResult.Cancelled || !string.IsNullOrEmpty(iAppRequestResult.Error)) {
										AY_Debug.Log ("AY_Facebook SendObject Error:" + iAppRequestResult.Error);
										if (callback != null) {
											callback (false);
										}
									} else {
										if (callback != null) {
											callback (true);          
										}                    
									}
						        }
						);
					} else {
						if (callback != null) {
							callback (false);
						}
					}
				});
			} else if (callback != null) {
				callback (false);
			}
		}

		public static void SendObject (string title, string message, string objectId = null,
					        Action<bool> callback = null)
		{
			AY_Debug.Log ("AY_Facebook SendObject");
			AY_GTA.TrackeventFbSend ();
			if (objectId == null) {
				objectId = DEFAULT_OBJECT_ID;
			}
			CheckConnect (delegate(bool result) {
				if (result) {
					List<object> filters = new List<object> ();
					// Recipients are chosen in the dialog, limited to people who already use the
					// app.
					filters.Add ("app_users");
					FB.AppRequest (message,
					        OGActionType.SEND,
					        objectId,
					        filters,
					        null,
					        null,
							string.Empty,
							title,
					        delegate(IAppRequestResult iAppRequestResult) {
							if (iAppRequestResult.Cancelled || !string.IsNullOrEmpty(iAppRequestResult.Error)) {
									AY_Debug.Log ("AY_Facebook SendObject Error:" + iAppRequestResult.Error);
									if (callback != null) {
										callback (false);
									}
								} else {
									if (callback != null) {
										callback (true);          
									}                    
								}
					        }
					);
				} else {
					if (callback != null) {
						callback (false);
					}
				}
			});
		}

		//GetRequests
		public static void GetAppRequests (Action<Dictionary<string, object>> callback)
		{
			// Unlike the other methods, this one does not log in; without a session it reports
			// null at once.
			if (!FB.IsLoggedIn) {
				AY_Debug.Log ("AY_Facebook GetAppRequests: not login");
				callback (null);
				return;
			}
			AY_Debug.Log ("AY_Facebook GetAppRequests");
			// One GET fetches the user's pending requests with the fields the filter below reads:
			// application, to, action_type and id.
			string query = "me/apprequests?fields=id,application,to,from,data,message,action_type,object,created_time";
			FacebookDelegate<IGraphResult> appReqCallback = delegate(IGraphResult iGraphResult) {
				if (!string.IsNullOrEmpty(iGraphResult.Error)) {
					AY_Debug.LogError ("AY_Facebook GetAppRequests: " + iGraphResult.Error);
					if (callback != null) {
						callback (null);
					}          
					return;
				}
				AY_Debug.Log ("AY_Facebook GetAppRequests: " + iGraphResult.RawResult);
				// An empty dictionary, not null, is returned when the response has no data key or
				// nothing passes the filter.
				Dictionary<string, object> invitedrequests = new Dictionary<string, object> ();
				object temp;
				if (iGraphResult.ResultDictionary.TryGetValue ("data", out temp)) {
					List<object> results = temp as List<object>;
					foreach (object item in results) {
						// you can iterate over the list and use TryGetValue and cast calls
						Dictionary<string, object> tempdictionary = item as Dictionary<string, object>;
						// Keeps only requests made by this app and addressed to the current user.
						// The casts assume every item has application and to objects with an id; a
						// missing key would throw inside the callback.
						if ((string)((Dictionary<string, object>)tempdictionary ["application"]) ["id"] == FB.AppId
							&& (string)((Dictionary<string, object>)tempdictionary ["to"]) ["id"] == GetUserId ()) {    
							if (tempdictionary.TryGetValue ("action_type", out temp)) {
								// Only send and askfor requests, such as those from SendObject and
								// AskForObject, are kept; plain invites are dropped. Each kept
								// item is stored as the raw dictionary under its request id.
								if ((string)temp == "send" || (string)temp == "askfor") {
									invitedrequests.Add ((string)tempdictionary ["id"], item);
								}
							}
						}
					}
				}
				if (callback != null) {
					callback (invitedrequests);
				}          
			};
			FB.API (query, HttpMethod.GET, appReqCallback);
		}

		//DeleteApprequests
		public static void DeleteApprequest (string requestId, Action<bool> callback)
		{
			AY_Debug.Log ("AY_Facebook DeleteApprequest requestId:" + requestId);
			if (!FB.IsLoggedIn) {
				if (callback != null) {
					callback (false);
				}
				return;
			}
			AY_Debug.Log ("AY_Facebook DeleteApprequest " + requestId);
			// The request id is used directly as the Graph path for the DELETE.
			FB.API (requestId, HttpMethod.DELETE, delegate(IGraphResult iGraphResult) {
				if (callback != null) {
					callback (string.IsNullOrEmpty (iGraphResult.Error));
				}          
			});
		}

		public static void DeleteApprequests (List<string> requestIds, Action<bool> callback)
		{
			AY_Debug.Log ("AY_Facebook DeleteApprequests requestIdsCount:" + requestIds.Count);
			if (!FB.IsLoggedIn) {
				if (callback != null) {
					callback (false);
				}
				return;
			}
			AY_Debug.Log ("AY_FacebookDeleteApprequest " + requestIds.Count);
			
			// Builds one batch path that deletes every id in a single call. For ids "11" and "22":
			// "/?ids=" then "/?ids=11" then "/?ids=11,22".
			string str = "/?ids=";
			for (int i = 0; i < requestIds.Count; i++) {
				if (i > 0) {
					str = str + ",";
				}
				str = str + requestIds [i];
			}
			// One bool covers the whole batch; a single error makes the whole result false, with
			// no per-id detail.
			FB.API (str, HttpMethod.DELETE, delegate(IGraphResult iGraphResult) {
				if (callback != null) {
					callback (string.IsNullOrEmpty (iGraphResult.Error));
				}          
			});
		}

		public static void Share (Action<bool> callback = null,
		                          string mode = "app", int level = 0)
		{
			AY_GTA.TrackeventFbShare ();
			// Only adds tracking; the share itself and its callback are handled by AY_Share.
			AY_Share.ShareWithFacebook (callback, mode, level);
		}
		
		public static void ShareNewLink(Action<bool> callback = null,
		                           string mode = "app", int level = 0)
		{
			string linkStr = "http://share-link.example/nfs/a{0}_v{1}_t{2}_m{3}_l{4}.html?rt={5}";
			// Fills the six placeholders in order: app id and version from config, target type,
			// mode, level and the escaped Base64 tracking params. For example, mode "app" and
			// level 3 give the _mapp_l3 part of the page name.
			string url = string.Format(linkStr,
				AY_Data.GetString("appcfg", "aid", string.Empty),
	            AY_Data.GetString("appcfg", "ver", string.Empty),
			    AY_Utils.GetTargetType(),mode,level,WWW.EscapeURL(AY_GTA.GetBase64Params()));

			CheckConnect(delegate(bool result) {
				if(result){
					// Title and description are left empty and no picture is passed.
					FB.ShareLink (new Uri(url),string.Empty,string.Empty,null, delegate(IShareResult ishareResult) {
						if (ishareResult.Cancelled || !string.IsNullOrEmpty(ishareResult.Error)) {
							AY_Debug.Log ("AY_Facebook Share Error:" + ishareResult.Error);
							if (callback != null) {
								callback (false);
							}
						} else {
							if (callback != null) {
								callback (true);          
							}                    
						}
					});
				}else{
					if(callback!=null){
						callback(false);
					}
				}
			});
		}

		public static void ShareLink (string link, string picUrl = null,
		                       Action<bool> callback = null)
		{
			AY_Debug.Log ("AY_Facebook ShareLink");
			CheckConnect (delegate(bool result) {
				if (result) {
					// An empty title and description are passed; a null picUrl sends no image Uri.
					FB.ShareLink (new Uri (link), string.Empty, string.Empty, 
					              picUrl == null ? null : new Uri (picUrl), delegate(IShareResult ishareResult) {
						if (ishareResult.Cancelled || !string.IsNullOrEmpty(ishareResult.Error)) {
							AY_Debug.Log ("AY_Facebook ShareLink Error:" + ishareResult.Error);
							if (callback != null) {
								callback (false);
							}
						} else {
							if (callback != null) {
								callback (true);          
							}                    
						}
					});
				} else {
					if (callback != null) {
						callback (false);
					}
				}
			});
		}

		public static void ShareLink (string link, string picUrl, string title, string description,
		                              Action<bool> callback = null)
		{
			AY_Debug.Log ("AY_Facebook ShareLink");
			CheckConnect (delegate(bool result) {
				if (result) {
					// Same as the overload above, but the caller supplies the title and
					// description.
					FB.ShareLink (new Uri (link), title, description, 
					              picUrl == null ? null : new Uri (picUrl), delegate(IShareResult ishareResult) {
						if (ishareResult.Cancelled || !string.IsNullOrEmpty(ishareResult.Error)) {
							AY_Debug.Log ("AY_Facebook ShareLink Error:" + ishareResult.Error);
							if (callback != null) {
								callback (false);
							}
						} else {
							if (callback != null) {
								callback (true);          
							}                    
						}
					});
				} else {
					if (callback != null) {
						callback (false);
					}
				}
			});
		}

		public static void CheckConnect(Action<bool> callback)
		{
			// PRIVATE_INVALID comes from UpdateMeAndFriends when Graph reports an OAuthException.
			// The stale session is dropped through DisConnect and the whole check runs once more.
			// The second result is reported directly, so there are at most two attempts.
			CheckConnectInternal (delegate(int ret) {
				if (ret == AY_ERROR.PRIVATE_INVALID) {
					DisConnect (delegate {
						CheckConnectInternal (delegate(int ret2) {
							if (callback != null) {
								callback (ret2 == AY_ERROR.SUCCEED);
							}
						});
					});
				} else {
					if (callback != null) {
						callback (ret == AY_ERROR.SUCCEED);
					}
				}
			});
		}

		/////////////////////////////////////////////////////// for Canvas //////////////////////////////////////////
		public static void Purchase (string productUrl, Action<IPayResult> callback)
		{
			FacebookDelegate<IPayResult> paramsCallback = delegate(IPayResult iPayResult) {
				if (callback != null) {
					callback (iPayResult);
				}       
			};
			// Fixed action "purchaseitem" with quantity 1 and no extra options; the raw IPayResult
			// is forwarded, so the caller must inspect it.
			FB.Canvas.Pay (productUrl, "purchaseitem", 1, null, null, null, null, null, paramsCallback);
		}

		/////////////////////////////////////////////////////// Log Event //////////////////////////////////////////
		public static void LogEventLevelEnd(string levelStr)
		{
			var log = new Dictionary<string, object>();
			log.Add("fb_level", levelStr);
			// Standard level-achieved app event with the level string as its only parameter.
			FB.LogAppEvent("fb_mobile_level_achieved",null,log);
		}

		public static void LogEventPurchase(float logPurchase,string currency, string itemStr, string levelStr)
		{
			var log = new Dictionary<string, object>();
			log.Add("fb_level", levelStr);
			log.Add("fb_num_items", itemStr);
			// logPurchase is the amount in the given currency; level and item count travel as
			// string parameters.
			FB.LogPurchase(logPurchase, currency, log);
		}

		/////////////////////////////////////////////////////// Private //////////////////////////////////////////
		static private string DEFAULT_OBJECT_ID = string.Empty;

		/// <summary>
		/// Reports an AY_ERROR code rather than a bool so CheckConnect can tell an invalid session
		/// (PRIVATE_INVALID) apart from USER_CANCEL and FAIL.
		/// </summary>
		static void CheckConnectInternal (Action<int> callback)
		{
			if (FB.IsLoggedIn) {
				// Already logged in: uses the cache if it is loaded, or fetches it.
				CheckMeAndFriends (callback);
			} else {
				Login (delegate(ILoginResult iLoginResult) {
					AY_Debug.Log ("AY_Facebook Login: " + iLoginResult.RawResult);
					// A cancel comes back with no Error, so Cancelled is checked only inside the
					// no-error branch.
					if (string.IsNullOrEmpty(iLoginResult.Error)) {
						if(iLoginResult.Cancelled){
							AY_Debug.Log ("AY_Facebook Login: user cancelled");
							callback(AY_ERROR.USER_CANCEL);
						} else {
							AY_Debug.Log ("AY_Facebook Login Success: " + iLoginResult.RawResult);
							CheckMeAndFriends (callback);
						}
					} else {
						AY_Debug.Log ("AY_Facebook Login Error: " + iLoginResult.RawResult);
						if (callback != null) {
							callback (AY_ERROR.FAIL);
						}
					}
				});
			}
		}

		static void OnSystemCall(bool pauseStatus){   
			// Acts only when the hook passes false. The SDK is reactivated first, initializing it
			// if needed, and only then is the friend refresh throttled.
			if(!pauseStatus){
				if(FB.IsInitialized){
					FB.ActivateApp ();
				}else{
					FB.Init (delegate {
						FB.ActivateApp ();
					});
				}

				string last_update_fbfriend_str=AY_Data.GetString("sys","last_update_fbfriend",string.Empty);
				if(!string.IsNullOrEmpty(last_update_fbfriend_str)){
					// Hours since the last successful load stored by CallUpdateMeAndFriends. Saved
					// 40 minutes ago gives 0.67, so nothing is reloaded; 2 hours gives 2.0, so the
					// reload runs. An empty value always reloads.
					double span = (DateTime.UtcNow - DateTime.Parse(last_update_fbfriend_str)).TotalHours;
					if(span<1){
						return;
					}		
				}

				if(FB.IsLoggedIn){
					// The refresh runs without a callback; an error only leaves the old cache in
					// place.
					UpdateMeAndFriends(null);
				}
			}
		}

		static void UpdateMeAndFriends (Action<int> callback)
		{
			// A single Graph call returns the user, friends and invitable friends, each with a
			// 100x100 picture, so one response fills all three cache fields.
			string query = "me?fields=first_name," +
						"middle_name," +
						"last_name," +
						"name," +
						"id," +
						"picture.width(100).height(100)," +
						//friends
						"friends.fields(first_name,"+
							"middle_name,"+
							"last_name,"+
							"name,"+
							"id,"+
							"picture.width(100).height(100))," +
						//invitable friends
						"invitable_friends.fields(first_name,"+
							"middle_name,"+
							"last_name,"+
							"name,"+
							"id,"+
							"picture.width(100).height(100))";
			AY_Debug.Log ("UpdateMeAndFriends:E");
			FacebookDelegate<IGraphResult> meAndFriendsCallback = delegate(IGraphResult iGraphResult) {
				AY_Debug.Log ("UpdateMeAndFriends: " + iGraphResult.RawResult);
				int finalRet = AY_ERROR.FAIL;
				if (string.IsNullOrEmpty (iGraphResult.Error)) {
					finalRet = AY_ERROR.SUCCEED;
					CallUpdateMeAndFriends (iGraphResult);
				} else {
					finalRet = AY_ERROR.FAIL;
					// The raw error body is parsed again to read error.type; only OAuthException
					// is treated as an invalid session, and any other error stays FAIL.
					Dictionary<string, object> errorR = Json.Deserialize (iGraphResult.RawResult) as Dictionary<string, object>;
					if (errorR != null && errorR.ContainsKey ("error")) {
						Dictionary<string, object> errorE = errorR ["error"] as Dictionary<string, object>;
						if (errorE != null) {
							if (errorE.ContainsKey ("type")) {
								if (errorE ["type"].ToString () == "OAuthException") {
									finalRet = AY_ERROR.PRIVATE_INVALID;
								}
							}
						}
					}
				}
				if (callback != null) {
					callback (finalRet);
				}		
			};
			FB.API (query, HttpMethod.GET, meAndFriendsCallback);
		}

		static void CallUpdateMeAndFriends (IGraphResult iGraphResult)
		{
			// Written first, before any parsing, and is the timestamp OnSystemCall uses for its
			// one-hour throttle.
			AY_Data.SetString("sys","last_update_fbfriend",DateTime.UtcNow.ToString(),true);
			IDictionary<string, object> graph = iGraphResult.ResultDictionary;
			// New objects replace the old ones, so references a caller kept from an earlier load
			// are not updated.
			me = new FBFriend ();
			fbFriends = new Dictionary<string, FBFriend> ();
			fbInvitableFriends = new Dictionary<string, FBFriend> ();
			AY_Debug.Log ("AY_Facebook CallUpdateMeAndFriends: fbId: " + AccessToken.CurrentAccessToken.UserId);
			object obj;
			//get me
			if (graph.TryGetValue ("first_name", out obj)) {
				me.firstName = (string)obj;
			}
			if (graph.TryGetValue ("middle_name", out obj)) {
				me.middleName = (string)obj;
			}
			if (graph.TryGetValue ("last_name", out obj)) {
				me.lastName = (string)obj;
			}
			if (graph.TryGetValue ("name", out obj)) {
				me.name = (string)obj;
			}
			if (graph.TryGetValue ("id", out obj)) {
				me.fbId = (string)obj;
			}
			if (graph.TryGetValue ("picture", out obj)) {
				// The picture comes nested as picture.data.url; the casts assume that shape.
				var temp = ((Dictionary<string, object>)obj) ["data"];
				me.picUrl = (string)((Dictionary<string, object>)temp) ["url"];
			}
			//get friend
			if (graph.TryGetValue ("friends", out obj)) {
				// Friends come under friends.data as a list of user dictionaries; when the key is
				// missing, fbFriends stays empty but not null, so the cache still counts as
				// loaded.
				List<object> friendList = (List<object>)((Dictionary<string, object>)obj)["data"];
				foreach (object item in friendList) {
					// you can iterate over the list and use TryGetValue and cast calls
					FBFriend friendTmp = new FBFriend ();
					Dictionary<string, object> tempdictionary = item as Dictionary<string, object>;
					if (tempdictionary.TryGetValue ("first_name", out obj)) {
						friendTmp.firstName = (string)obj;
					}
					if (tempdictionary.TryGetValue ("middle_name", out obj)) {
						friendTmp.middleName = (string)obj;
					}
					if (tempdictionary.TryGetValue ("last_name", out obj)) {
						friendTmp.lastName = (string)obj;
					}
					if (tempdictionary.TryGetValue ("name", out obj)) {
						friendTmp.name = (string)obj;
					}
					if (tempdictionary.TryGetValue ("id", out obj)) {
						friendTmp.fbId = (string)obj;
					}
					if (tempdictionary.TryGetValue ("picture", out obj)) {
						var temp = ((Dictionary<string, object>)obj) ["data"];
						friendTmp.picUrl = (string)((Dictionary<string, object>)temp) ["url"];
					}
					// Keyed by fbId; Dictionary.Add throws if an entry has no id or repeats an id.
					fbFriends.Add (friendTmp.fbId, friendTmp);
				}
			}
			//get invitable friends
			if (graph.TryGetValue ("invitable_friends", out obj)) {
				List<object> friendList = (List<object>)((Dictionary<string, object>)obj)["data"];
				foreach (object item in friendList) {
					// you can iterate over the list and use TryGetValue and cast calls
					FBFriend friendTmp = new FBFriend ();
					Dictionary<string, object> tempdictionary = item as Dictionary<string, object>;
					if (tempdictionary.TryGetValue ("first_name", out obj)) {
						friendTmp.firstName = (string)obj;
					}
					if (tempdictionary.TryGetValue ("middle_name", out obj)) {
						friendTmp.middleName = (string)obj;
					}
					if (tempdictionary.TryGetValue ("last_name", out obj)) {
						friendTmp.lastName = (string)obj;
					}
					if (tempdictionary.TryGetValue ("name", out obj)) {
						friendTmp.name = (string)obj;
					}
					if (tempdictionary.TryGetValue ("id", out obj)) {
						friendTmp.fbId = (string)obj;
					}
					if (tempdictionary.TryGetValue ("picture", out obj)) {
						var temp = ((Dictionary<string, object>)obj) ["data"];
						friendTmp.picUrl = (string)((Dictionary<string, object>)temp) ["url"];
					}
					// Same parsing and keying as the friends loop, filling fbInvitableFriends.
					fbInvitableFriends.Add (friendTmp.fbId, friendTmp);
				}
			}
			if (fbFriends != null) {
				AY_Debug.Log ("AY_Facebook CallUpdateMeAndFriends fbFriends: " + fbFriends.Count);            
			} else {
				AY_Debug.Log ("AY_Facebook CallUpdateMeAndFriends fbFriends null");
			}
			if (fbInvitableFriends != null) {
				AY_Debug.Log ("AY_Facebook CallUpdateMeAndFriends fbInvitableFriends: " + fbInvitableFriends.Count);
			} else {
				AY_Debug.Log ("AY_Facebook CallUpdateMeAndFriends fbInvitableFriends null");
			}
		}

		static void Login (FacebookDelegate<ILoginResult> callback)
		{
			// If login fails while a token still exists, the session is logged out and login is
			// tried again with the same callback; otherwise the result is passed through as it is.
			FacebookDelegate<ILoginResult> loginCallback = delegate(ILoginResult iloginResult) {
				if (!string.IsNullOrEmpty(iloginResult.Error) && AccessToken.CurrentAccessToken != null) {
					FB.LogOut ();
					Login (callback);
				} else {
					callback (iloginResult);
				}        
			};   
			// Asks for public_profile, email and user_friends; user_friends is needed for the
			// friends part of the Graph query. If the SDK is not initialized, it is initialized
			// first and the same request is made in its callback.
			if (FB.IsInitialized) {
				List<string> permissions = new List<string> ();
				permissions.Add ("public_profile");
				permissions.Add ("email");
				permissions.Add ("user_friends");
				FB.LogInWithReadPermissions (permissions, loginCallback);
			} else {
				FB.Init (delegate {
					AY_Debug.Log ("AY_Facebook Facebook init complete.");
					List<string> permissions = new List<string> ();
					permissions.Add ("public_profile");
					permissions.Add ("email");
					permissions.Add ("user_friends");
					FB.LogInWithReadPermissions (permissions, loginCallback);
				});
			}
		}

		static void CheckMeAndFriends (Action<int> callback = null)
		{
			// A loaded profile and friend list short-circuit to SUCCEED with no network call;
			// fbInvitableFriends is not checked.
			if (me != null && fbFriends != null) {
				if (callback != null) {
					callback (AY_ERROR.SUCCEED);
				}
			} else {
				UpdateMeAndFriends (callback);
			}
		}
	}
}
