using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using SimpleJSON;

namespace RalbeVex.Public
{
	/// <summary>
	/// The Game App manager.
	/// </summary>
	public class AY_BaseGameApp : MonoBehaviour 
	{

        private static AY_BaseGameApp instance;

        [SerializeField] private bool isAdBannerBGShow;

        [SerializeField] private Color adBannerBGColor;

		/// <summary>
		/// The first instance wins and is kept across scene loads. A later copy destroys its own
		/// GameObject.
		/// </summary>
		protected void Awake()
		{	
            if (instance != null)
			{
				Destroy(gameObject);
			}
			else
			{
                instance = this;
			}
			DontDestroyOnLoad(gameObject);
        }

        /// <summary>
        /// Get instance object.
        /// </summary>
        /// <returns>The instance.</returns>
		public static AY_BaseGameApp GetInstance()
		{
			return instance;
		}

        /// <summary>
        /// Is the AD Banner BG show.
        /// </summary>
        /// <returns><c>true</c> if this instance is AD Banner BG show; otherwise, <c>false</c>.</returns>
        public static bool IsADBannerBGShow()
        {
            // Before any instance exists, the static accessors give defaults: no banner
            // background, white colour, redeem not handled, version updates ignored.
            if (instance != null)
            {
                return instance.isAdBannerBGShow;
            }
            return false;
        }

        /// <summary>
        /// Gets the AD Banner BGColor.
        /// </summary>
        /// <returns>The AD Banner BGColor.</returns>
        public static Color GetADBannerBGColor()
        {
            if (instance != null)
            {
                return instance.adBannerBGColor;
            }
            return new Color(1,1,1);
        }

        /// <summary>
        /// Deals the redeem action inter.
        /// </summary>
        /// <returns><c>true</c>, if redeem action inter was dealed, <c>false</c> otherwise.</returns>
        /// <param name="actionJson">Action json.</param>
        public static bool DealRedeemActionInter(JSONNode actionJson)
        {
            if(instance != null)
            {
                // Routes to the game's override. The base class handles no redeem action and
                // returns false.
                return instance.DealRedeemAction(actionJson);
            }
            return false;
        }

        /// <summary>
        /// Deals the redeem action when the players redeem the specific redeem code.
        /// </summary>
        /// <returns><c>true</c>, if redeem action was dealed, <c>false</c> otherwise.</returns>
        /// <param name="actionJson">If set to <c>true</c> action json.</param>
        protected virtual bool DealRedeemAction(JSONNode actionJson)
        {
            return false;
        }

        /// <summary>
        /// When the version value is updated, trigger the event.
        /// </summary>
        public static void OnVersionUpdateInter()
        {
            if(instance != null)
            {
                instance.OnVersionUpdate();
            }
        }

        /// <summary>
        /// Override to react to a version update. It is called only while an instance exists.
        /// </summary>
        protected virtual void OnVersionUpdate()
        {
        }
	}
}
