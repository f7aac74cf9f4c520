/*
 * Plain class whose coroutine must be started by a MonoBehaviour. It keeps its own counter,
 * separate from TestIEnumerator's.
 */
using UnityEngine;
using System.Collections;

public class TestOtherIEnumerator
{
    int count = 0;
    public IEnumerator LogCountLater ()
    {
        int a = count++;
        yield return new WaitForSeconds (1f);
        Debug.Log ("this is Other's IEnumerator : " + a);
    }
}
