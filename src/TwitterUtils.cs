/*
 * Static helpers that post a fixed Twitter message. The Once and Index variants also keep
 * persistent flags of whether the player has shared; only a first share per flag dispatches
 * "ShareTwitter" and reports success.
 */
using UnityEngine;
using RalbeVex.Public;

public abstract class TwitterUtils
{
	public static void TwitterShare ()
	{
		AY_Share.ShareWithTwitter("Word Smart\nA brain training game to find hidden words!" +
			" Challenge your brain and be a real Word Puzzle Expert!");
	}

	public static void TwitterShareOnce (System.Action<bool> callback)
	{
		AY_Share.ShareWithTwitter("Word Smart\nA brain training game to find hidden words!" +
			" Challenge your brain and be a real Word Puzzle Expert!");
		// Passes true directly; the callback runs only when the TwitterShare flag was unset, and a
		// repeat share calls nothing.
		ShareOnceCallBack(true, callback);
	}

	static void ShareOnceCallBack (bool ifSuccess, System.Action<bool> callback)
	{
		if (ifSuccess) {
			if (!AY_Data.GetBool ("apprecorder", "TwitterShare", false)) {
				AY_Data.SetBool ("apprecorder", "TwitterShare", true);
				SYVORIX.UIFrame.AY_ViewManager.defaultInstance.Dispatch ("ShareTwitter");
				callback (true);
			}
		}
	}

	public static void TwitterShareIndex (int index, System.Action<bool> callback)
	{
		AY_Share.ShareWithTwitter("Word Smart\nA brain training game to find hidden words!" +
			" Challenge your brain and be a real Word Puzzle Expert!");
		ShareStageCallBack(true, index, callback);
	}

	/// <summary>
	/// Each index has its own flag; for index 2 the key is "ShareIndex2", and unlike the single
	/// flag a repeat share reports false.
	/// </summary>
	static void ShareStageCallBack (bool ifSuccess, int index, System.Action<bool> callback)
	{
		if (ifSuccess) {
			if (!AY_Data.GetBool ("apprecorder", "ShareIndex" + index, false)) {
				AY_Data.SetBool ("apprecorder", "ShareIndex" + index, true);
				SYVORIX.UIFrame.AY_ViewManager.defaultInstance.Dispatch ("ShareTwitter");
				callback (true);
			} else {
				callback (false);
			}
		}
	}
}
