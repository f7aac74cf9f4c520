/*
 * Holds one puzzle level: a letter queue, its word list and a grid side length worked out from the
 * queue, plus the level and mode numbers passed in. Set reads the level from a JSON node, and
 * ToJson (through mJson) writes only queue and words back.
 */
using System;
using SimpleJSON;
using DevelopEngine;
using UnityEngine;

public class LevelInfo
{
    public int mode = 0;
   	public int level = 0;
   	public string queue = null;
	public string[] words = null;
	public int mapSize = 0;

	public LevelInfo(JSONNode levelNode, int level=0, int mode=0)
	{
		Set(levelNode);
		this.level = level;
		this.mode = mode;
	}

	public string hintrecorder {
		get {
			return GameConst.GetHintRecorder(mode);
		}
	} 

	public JSONNode mJson {
		get {
			return ToJson ();
		}
		set {
			Set (value);
		}
	}
	
	// mode * 10000 + level
	public int GetGTALevel(){
		// The result stays distinct per mode only while level is below 10000; mode 5, level 37
		// gives 50037.
		return mode * 10000 + level;
	}

	public void Set(JSONNode levelNode) {
		queue = levelNode ["queue"].ToString ().Trim(new char[] { '"' }); 
		// mapSize is the smallest side from 2 to 8 whose square holds the queue: a 10-letter queue
		// gives 4, since 9 < 10 <= 16. A queue over 64 letters leaves mapSize at its previous
		// value.
		for (int j = 2; j < 9; j++) {
			if(queue.Length <= j*j) {
				mapSize = j;
				break;
			}
		}
		int wordCount = levelNode ["words"].Count;
		words = new string[wordCount];
		for (int j = 0; j < wordCount; j++) {
			words[j] = levelNode ["words"][j];
		}
	}

	private JSONNode ToJson() {
		JSONNode result = JSONNode.Parse ("{}");
		result ["queue"] = queue;
		for (int j = 0; j < words.Length; j++) {
            result["words"][j] = words[j];
		}
		return result;
	}

	public string ToInfoString() {
		string info = string.Empty;
		info += "MapSize : " + mapSize;
		info += "\nQueue : " + queue;
		info += "\nWords : ";
		for (int i = 0; i < words.Length; i++) {
			info += words[i] + " ";
		}
		return info;
	}

}
