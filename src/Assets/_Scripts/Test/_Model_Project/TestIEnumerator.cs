using UnityEngine;
using System.Collections;

public class TestIEnumerator : MonoBehaviour
{
    public bool ifShow;
    int count = 0;
    TestOtherIEnumerator Other;

    IEnumerator fuck ()
    {
        int a = count++;
        yield return new WaitForSeconds (1f);
        Debug.Log ("this is IEnumerator : " + a);
    }
    IEnumerator fuck2 (int a)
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
                StartCoroutine (fuck ());
            }
            if (GUILayout.Button ("StopCoroutine"))
            {
                StopCoroutine (fuck ());
            }
            if (GUILayout.Button ("StopAllCoroutines"))
            {
                StopAllCoroutines ();
            }

            if (GUILayout.Button ("StartCoroutine2"))
            {
                StartCoroutine (fuck2 (2));
            }
            if (GUILayout.Button ("StopCoroutine2Error"))
            {
                StopCoroutine (fuck2 (1));
            }
            if (GUILayout.Button ("StopCoroutine2Right"))
            {
                StopCoroutine (fuck2 (2));
            }

            if (GUILayout.Button ("StartCoroutine and StopAllCoroutines"))
            {
                StartCoroutine (fuck ());
                StopAllCoroutines ();
            }


            if (GUILayout.Button ("StartOtherCoroutine"))
            {
                StartCoroutine (Other.fuck ());
            }
            if (GUILayout.Button ("StartOtherCoroutine and StopAllCoroutines"))
            {
                StartCoroutine (Other.fuck ());
                StopAllCoroutines ();
            }
        }
    }
}
