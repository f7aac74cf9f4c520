using UnityEngine;

namespace RalbeVex.Public
{
	/// <summary>
	/// Const values are copied into callers at compile time, so dependent assemblies must be
	/// rebuilt after a change.
	/// </summary>
	public class AY_Const
	{
        /// <summary>
        /// The urls below repeat this base rather than build on it; change them together.
        /// </summary>
        public const string baseUrl = "https://links.example";
        public const int ver = 100;
        /// <summary> The active url. </summary>
        public const string activeUrl = "https://links.example/a/";
        /// <summary> The link url. </summary>
        public const string linkUrl = "https://links.example/l/";
        /// <summary> The Facebook UR. </summary>
        public const string fbUrl = "https://links.example/fb2/";

        public const string CATEG_SYS = "sys"; 
        public const string CATEG_APP_RECORDER = "apprecorder";
        public const string CATEG_CFG = "appcfg";//readonly fromResources
        public const string CATEG_APP_PARAMS = "appparams";//readonly default from res update from file
	}
}
