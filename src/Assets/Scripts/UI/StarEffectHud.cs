/*
 * A lazily created HUD singleton that plays a star burst. OnInit builds a fixed pool of count
 * stars, half with Star1 and half with Star2, parked under the inactive Pool. DoEffect moves the
 * first count stars to EffectRect at the given position, starts them, and schedules their return
 * after 2.5 seconds. A static call counter makes only the most recent call's delayed stop return
 * the stars.
 */
using System.Collections.Generic;
using SYVORIX.UIFrame;
using UnityEngine.UI;
using UnityEngine;
using RalbeVex.Public;
public class StarEffectHud : AY_HudView
{
    public RectTransform EffectRect;
    /// <summary>
    /// Incremented on every DoEffect. Each scheduled stop keeps the value current at its own call
    /// and compares it later.
    /// </summary>
    private static int doTime = 0;
    private static StarEffectHud instance = null;
    public static StarEffectHud Instance
    {
        get
        {
            if (instance == null)
            {
                // The first access adds the HUD through the view manager and caches it. Later
                // accesses reuse the cached instance.
                AY_ViewManager.defaultInstance.AddHud("StarEffectHud");
                instance = AY_ViewManager.defaultInstance.GetHud("StarEffectHud") as StarEffectHud;
            }
            return instance;
        }
    }

    public RectTransform Pool;
    public GameObject prefab;
    public Sprite Star1;
    public Sprite Star2;
    public int count = 60;

    List<U_StarEffectPrefab> poolPrefabs = new List<U_StarEffectPrefab>();

    public override void OnInit()
    {
        Pool.gameObject.SetActive(false);
        U_StarEffectPrefab star;
        // The split uses integer division. For example, count 61 gives 30 Star1 and 31 Star2.
        for (int i = 0; i < count / 2; i++)
        {
            star = (Instantiate(prefab) as GameObject).GetComponent<U_StarEffectPrefab>();
            poolPrefabs.Add(star);
            star.transform.SetParent(Pool.transform);
            star.transform.localScale = Vector3.one;
            star.GetComponent<Image>().sprite = Star1;
        }
        for (int i = count / 2; i < count; i++)
        {
            star = (Instantiate(prefab) as GameObject).GetComponent<U_StarEffectPrefab>();
            poolPrefabs.Add(star);
            star.transform.SetParent(Pool.transform);
            star.transform.localScale = Vector3.one;
            star.GetComponent<Image>().sprite = Star2;
        }
    }
    public void DoEffect(Vector3 position)
    {
        doTime++;
        List<U_StarEffectPrefab> starAll = new List<U_StarEffectPrefab>();
        // Indexes poolPrefabs up to count, so count must not grow above the pool size built in
        // OnInit.
        for (int i = 0; i < count; i++)
        {
            U_StarEffectPrefab star = poolPrefabs[i];
            starAll.Add(star);
            star.transform.SetParent(EffectRect);
            star.transform.position = position;
            star.StartMove();
        }

        StopEffect(2.5f, starAll, doTime);

    }

    void StopEffect(float delay, List<U_StarEffectPrefab> stars, int thisDoTime)
    {
        GameMethod.IEDelayMethod(delay, () =>
        {
            // A newer DoEffect during the delay makes this stop only drop its list. For example,
            // with calls at 0 s and 1 s, the first stop at 2.5 s sees 2 ≠ 1 and skips, and the
            // second at 3.5 s returns every star.
            if (doTime == thisDoTime)
            {
                while (stars.Count != 0)
                {
                    // Unity's object comparison skips stars whose object has been destroyed, but
                    // each entry is still removed from the list.
                    if (stars[0].gameObject)
                    {
                        stars[0].StopMove();
                        stars[0].transform.SetParent(Pool);
                    }
                    stars.RemoveAt(0);
                }
            }
            else
            {
                stars.Clear();
            }
        });
    }
}
