/*
 * Gives IMGUI buttons for trying Unity coroutine start and stop calls. The coroutines log after a
 * one-second wait, which makes it visible whether a stop call took effect.
 */
using UnityEngine;
using System.Collections;

public class TestIEnumerator : MonoBehaviour
{
    public bool ifShow;
    int count = 0;
    TestOtherIEnumerator Other;

    IEnumerator LogCountLater ()
    {
        // StartCoroutine runs up to the first yield at once, so count is taken and incremented
        // before the wait. The first start logs 0, the next 1, and count still advances even when
        // the coroutine is stopped right away.
        int a = count++;
        yield return new WaitForSeconds (1f);
        Debug.Log ("this is IEnumerator : " + a);
    }
    IEnumerator LogValueLater (int a)
    {
        yield return new WaitForSeconds (1f);
        Debug.Log ("this is int IEnumerator : " + a);
    }
    void Awake ()
    {
        Other = new TestOtherIEnumerator ();
    }
    void OnGUI ()
    {
        if (ifShow)
        {
            if (GUILayout.Button ("StartCoroutine"))
            {
                StartCoroutine (LogCountLater ());
            }
            if (GUILayout.Button ("StopCoroutine"))
            {
                // Each call builds a new enumerator object, not the one passed to an earlier
                // StartCoroutine.
                StopCoroutine (LogCountLater ());
            }
            if (GUILayout.Button ("StopAllCoroutines"))
            {
                StopAllCoroutines ();
            }

            if (GUILayout.Button ("StartCoroutine2"))
            {
                StartCoroutine (LogValueLater (2));
            }
            if (GUILayout.Button ("StopCoroutine2Error"))
            {
                // The same applies here: a new enumerator object is built on every press.
                StopCoroutine (LogValueLater (1));
            }
            if (GUILayout.Button ("StopCoroutine2Right"))
            {
                StopCoroutine (LogValueLater (2));
            }

            if (GUILayout.Button ("StartCoroutine and StopAllCoroutines"))
            {
                StartCoroutine (LogCountLater ());
                StopAllCoroutines ();
            }


            if (GUILayout.Button ("StartOtherCoroutine"))
            {
                StartCoroutine (Other.LogCountLater ());
            }
            if (GUILayout.Button ("StartOtherCoroutine and StopAllCoroutines"))
            {
                // The enumerator comes from Other, but the coroutine belongs to this
                // MonoBehaviour, so StopAllCoroutines here also stops it.
                StartCoroutine (Other.LogCountLater ());
                StopAllCoroutines ();
            }
        }
    }
}
