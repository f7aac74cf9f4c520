/*
 * Shows a frame-rate readout. ShowFPS creates or destroys one persistent object; its Update counts
 * frames against unscaled time, and its OnGUI draws the last figure.
 */
using UnityEngine;

namespace RalbeVex
{
	/// <summary>Frames per second, counted over each second of real time and drawn in a corner.</summary>
	public class AY_FPSInfo : MonoBehaviour
	{
		private static AY_FPSInfo instance = null;
		private float elapsed = 0;
		private int frames = 0;
		private float fps = 0;

		public static void ShowFPS (bool show)
		{
			if (show && !instance) {
				GameObject go = new GameObject ("AY_FPSInfo");
				DontDestroyOnLoad (go);
				instance = go.AddComponent<AY_FPSInfo> ();
			} else if (!show && instance) {
				Destroy (instance.gameObject);
				instance = null;
			}
		}

		void Update ()
		{
			frames++;
			// Unscaled time keeps counting while timeScale is 0; for example, 58 frames in 1.02 s
			// gives 56.9.
			elapsed += Time.unscaledDeltaTime;
			if (elapsed >= 1f) {
				fps = frames / elapsed;
				frames = 0;
				elapsed = 0;
			}
		}

		void OnGUI ()
		{
			GUILayout.Label ("FPS: " + fps.ToString ("f1"));
		}
	}
}
