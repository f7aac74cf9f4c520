/*
 * Fades in the direct children of this object one at a time in random order and sets each one
 * drifting. Init must run first: it records each child, adds a CanvasGroup with alpha 0, and fills
 * the list that Effect drains. DoEffect starts a coroutine that reveals one child per interval and
 * starts it on an endless random wander. CloseEffect fades all children back to alpha 0 but does
 * not refill the list or stop the wander.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using RalbeVex.Public;

public class BubbleEffect : MonoBehaviour
{
    int count;
    List<GameObject> bubbles;

    public void Init ()
    {
        bubbles = new List<GameObject> ();
        count = transform.childCount;
        for (int i = 0; i < count; i++)
        {
            GameObject temp = transform.GetChild (i).gameObject;
            bubbles.Add (temp);
            CanvasGroup canvasGroup = temp.AddComponent<CanvasGroup> ();
            canvasGroup.alpha = 0f;
        }
    }

    public void DoEffect (float dur = 0.3f, float perTime = 0.2f)
    {
        StartCoroutine (Effect (dur, perTime));
    }
    public IEnumerator Effect (float dur, float perTime)
    {
        // Spaces the reveals so the whole sequence spans dur; e.g. dur 0.3 with 6 children gives
        // 0.05 s per child. With no children the list is empty, so the loop never waits.
        float interval = dur / count;
        while (bubbles.Count > 0)
        {
            GameObject bubble = bubbles [Random.Range (0, bubbles.Count)];
            LoopRandomMove (bubble);
            AY_Tween.UGUIFadeTo (bubble, AY_Tween.Hash ("alpha", 1, "time", perTime));
            // Removing the chosen child makes each child appear exactly once. The list is empty
            // afterwards, so a second DoEffect with no Init in between reveals nothing.
            bubbles.Remove (bubble);
            yield return new WaitForSeconds (interval);
        }
    }

    void LoopRandomMove (GameObject a)
    {
        // Each leg moves up to 50 units on each axis over 2 seconds and names this method, with
        // the same object, as its completion callback, so every finished leg schedules the next.
        AY_Tween.MoveTo (a, AY_Tween.Hash (
            "x", a.transform.position.x + Random.Range (-50f, 50f),
            "y", a.transform.position.y + Random.Range (-50f, 50f),
            "time", 2f,
            "easetype", AY_Tween.EaseType.linear,
            "oncompletetarget", gameObject,
            "oncomplete", "LoopRandomMove",
            "oncompleteparams", a));
    }

    public void CloseEffect ()
    {
        count = transform.childCount;
        for (int i = 0; i < count; i++)
        {
            GameObject temp = transform.GetChild (i).gameObject;
            AY_Tween.UGUIFadeTo (temp, AY_Tween.Hash ("alpha", 0, "time", 0.1f));
        }
    }
}
