/*
 * Demo MonoBehaviour that initializes the RalbeVex and GTA helpers in Start, then draws three
 * stacked immediate-mode buttons, each one fifteenth of the screen height tall, two of which open
 * support mail and app rating.
 */
using UnityEngine;
using SimpleJSON;

public class TwitterTest : MonoBehaviour {



	// Use this for initialization
	void Start () {
		RalbeVex.Public.AY_RalbeVex.Init ();
		RalbeVex.Public.AY_GTA.Init(JSONNode.Parse("{}"));
	}
	
	void OnGUI () {
		GUILayout.BeginVertical ();
		if (GUILayout.Button ("shate twitter", GUILayout.Height(Screen.height/15))) {
		}
		if (GUILayout.Button ("send mail", GUILayout.Height(Screen.height/15))) {
			RalbeVex.Public.AY_RalbeVex.SendSupportMail();
		}
		if (GUILayout.Button ("rate app", GUILayout.Height(Screen.height/15))) {
			RalbeVex.Public.AY_RalbeVex.RateApp();
		}
		GUILayout.EndVertical ();
	}
}
