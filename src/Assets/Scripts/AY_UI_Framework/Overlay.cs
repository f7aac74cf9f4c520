using UnityEngine;
using UnityEngine.UI;

namespace SYVORIX.UIFrame
{
    /// <summary>
    /// 遮罩层: dims what lies under the dialogs; one for the whole dialog stack
    /// </summary>
    public class Overlay : MonoBehaviour
    {
        void Awake()
        {
            gameObject.AddComponent<Image>().color = new Color(0f, 0f, 0f, 0.6f);
        }

        public void Close()
        {
            Destroy(gameObject);
        }
    }
}
