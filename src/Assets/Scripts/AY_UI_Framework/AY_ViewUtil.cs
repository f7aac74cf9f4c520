using UnityEngine;

namespace SYVORIX.UIFrame
{
    public static class AY_ViewUtil
    {
        /// <summary>
        /// 铺满父节点: anchors on the parent's corners, no offsets
        /// </summary>
        public static void TransformFullParent(RectTransform rt)
        {
            rt.anchorMin = new Vector2(0f, 0f);
            rt.anchorMax = new Vector2(1f, 1f);
            rt.sizeDelta = new Vector2(0f, 0f);
            rt.anchoredPosition = new Vector2(0f, 0f);
        }

        /// <summary>
        /// 底部留出空间 (e.g. for the ad banner): the bottom edge goes up to offset, the top edge stays
        /// </summary>
        public static void TransformSetBottomOffset(RectTransform rt, float offset)
        {
            // edges relative to the anchors, the pivot in the middle
            float top = rt.anchoredPosition.y + rt.sizeDelta.y * 0.5f;
            float height = top - offset;
            rt.sizeDelta = new Vector2(rt.sizeDelta.x, height);
            rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, offset + height * 0.5f);
        }
    }
}
