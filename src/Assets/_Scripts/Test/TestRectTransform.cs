/*
 * While ifShow is set, prints this object's RectTransform values as OnGUI labels on every GUI
 * pass: anchored position in 2D and 3D, both anchors, and local and world position.
 */
using UnityEngine;

public class TestRectTransform : MonoBehaviour
{
    public bool ifShow = false;
    /// <summary>
    /// Calls GetComponent on every access, so each label line in OnGUI fetches the component again.
    /// </summary>
    RectTransform mRect
    {
        get
        {
            return GetComponent<RectTransform> ();
        }
    }
    Transform mTran
    {
        get
        {
            return transform;
        }
    }

    void OnGUI ()
    {
        if (ifShow)
        {
            GUILayout.Label ("anchoredPosition " + mRect.anchoredPosition.ToString ());
            GUILayout.Label ("anchoredPosition3D " + mRect.anchoredPosition3D.ToString ());
            GUILayout.Label ("anchorMax " + mRect.anchorMax.ToString ());
            GUILayout.Label ("anchorMin " + mRect.anchorMin.ToString ());
            GUILayout.Label ("localPosition " + mRect.localPosition.ToString ());
            GUILayout.Label ("position " + mRect.position.ToString ());
        }
    }
}
