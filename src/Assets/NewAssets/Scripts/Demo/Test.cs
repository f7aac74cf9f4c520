/*
 * Draws an immediate-mode GUI with a text field and two buttons, each of which posts a form
 * through AY_Helper.NetworkHelper and logs the response text from its callback. The text field's
 * contents are kept in levelValue and sent with the "set" request. Start logs the result of
 * AY_Utils.GetStoreTarget once. TestSort builds FBFriend entries and orders them by numeric level,
 * highest first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;
using RalbeVex.Private;
using RalbeVex.Public;

public class Test:MonoBehaviour{

	public static Action<string> callback;

	/// <summary>
	/// Holds the text field contents between OnGUI calls; it is sent as a raw string and never
	/// parsed here.
	/// </summary>
	private string levelValue = "1";

	void Start(){
		Debug.Log(RalbeVex.Public.AY_Utils.GetStoreTarget());
	}

	void OnGUI(){
		GUILayout.BeginVertical ();
		// OnGUI runs many times per frame, so the returned string must be stored back or typed
		// edits would be lost.
		levelValue = GUILayout.TextField(levelValue);

		if (GUILayout.Button ("testtesttesttesttest")) {
			SetLargeFBData ();
		}
		if (GUILayout.Button ("GetFBData")) {
			GetFBData ();
		}
		GUILayout.EndVertical ();
	}

	/// <summary>
	/// Sends two name/value/type triples, one unsuffixed and one with suffix "1", both carrying
	/// levelValue, with action "set".
	/// </summary>
	void SetLargeFBData(){
		WWWForm form = new WWWForm ();
		form.AddField ("fbu", "100000000000000");
		form.AddField ("aid", RalbeVex.Public.AY_Data.GetString ("appcfg", "aid", string.Empty));
		form.AddField ("n", "level");
		form.AddField ("v", levelValue);
		form.AddField ("t", "large");

		form.AddField ("n1", "level1");
		form.AddField ("v1", levelValue);
		form.AddField ("t1", "large");

		form.AddField ("a", "set");

		AY_Helper.NetworkHelper ("https://social-data.example/fb2/", form, (www) => {
			Debug.Log (www.text);
		});

	}

	private void GetFBData(){
		WWWForm form = new WWWForm ();
		form.AddField ("fbu", "100000000000000");
		form.AddField ("aid", RalbeVex.Public.AY_Data.GetString ("appcfg", "aid", string.Empty));
		form.AddField ("n", "*");
		form.AddField ("d", 1);
		form.AddField ("a", "get");
		AY_Helper.NetworkHelper ("https://social-data.example/fb2/", form, (www) => {
			Debug.Log (www.text);
		});
	}

	void TestApiD(){
		WWWForm form = new WWWForm ();
		form.AddField ("fbu", "100000000000000");
		form.AddField ("aid", RalbeVex.Public.AY_Data.GetString ("appcfg", "aid", string.Empty));
		form.AddField ("n", "level");
		form.AddField ("d", 1);
		form.AddField ("a", "get");
		AY_Helper.NetworkHelper ("https://social-data.example/fb2/", form, (www) => {
			Debug.Log (www.text);
		});
	}


	void TestSort(){
		JSONNode jsonNode = JSONNode.Parse ("{}");
		FBFriend testf1 = new FBFriend ();
		testf1.name = "fbFriend1";
		testf1.property.Add("level",jsonNode["response"]["level"].Value);

		FBFriend testf2 = new FBFriend ();
		testf2.name = "fbFriend2";
		testf2.property.Add("level","3");

		FBFriend testf3 = new FBFriend ();
		testf3.name = "fbFriend3";
		testf3.property.Add("level","5");

		FBFriend testf4 = new FBFriend ();
		testf4.name = "fbFriend4";
		testf4.property.Add("level","4");

		FBFriend testf5 = new FBFriend ();
		testf5.name = "fbFriend5";
		testf5.property.Add("level","5");

		FBFriend testf6 = new FBFriend ();
		testf6.name = "fbFriend6";
		testf6.property.Add("level","3");



		List<FBFriend> flist = new List<FBFriend> ();
		flist.Add (testf1);
		flist.Add (testf2);
		flist.Add (testf3);
		flist.Add (testf4);
		flist.Add (testf5);
		flist.Add (testf6);

		// Sorts by level, highest first; on equal levels fbFriend2 comes first, so fbFriend2 (3)
		// precedes fbFriend6 (3).
		flist.Sort ((x,y)=>{
			int xlevel = 0;
			// A level that does not parse as an integer counts as 0.
			if(!int.TryParse(x.property["level"], out xlevel)){
				xlevel = 0;
			}

			int ylevel = 0;
			if(!int.TryParse(y.property["level"], out ylevel)){
				ylevel = 0;
			}

			if(xlevel == ylevel){
				if(x.name == "fbFriend2" || y.name == "fbFriend2"){
					return x.name=="fbFriend2" ? -1 : 1; 
				}
			}
			// Arguments are swapped to sort descending: with x at 5 and y at 3, 3.CompareTo(5) is
			// negative, so x comes first.
			return ylevel.CompareTo(xlevel);
		});



		foreach (var item in flist) {
			Debug.Log (item.name+":"+item.property["level"]+",");
		}

	}
}
