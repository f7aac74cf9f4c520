/*
 * While ifShow is set, sets this RectTransform's height every frame to the ad banner height from
 * AY_RalbeVex and keeps its width. Awake caches the component.
 */
using UnityEngine;


public class TestBanner : MonoBehaviour
{
    public bool ifShow = false;
    RectTransform tran;

    void Awake ()
    {
        tran = GetComponent<RectTransform> ();
    }
    void Update ()
    {
        if (ifShow)
        {
            AutoHeight ();
        }
    }
    void AutoHeight ()
    {
        tran.sizeDelta = new Vector2 (tran.sizeDelta.x, RalbeVex.Public.AY_RalbeVex.GetADBannerHeight ());
    }
}
