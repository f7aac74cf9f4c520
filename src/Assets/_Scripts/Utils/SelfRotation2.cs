/*
 * Turns this object about its z axis by angle degrees in discrete steps. A step happens each time
 * more than Interval seconds have passed since the last one.
 */
using UnityEngine;

public class SelfRotation2 : MonoBehaviour
{
    float mTime;
    public float angle;
    public float Interval;

    void Update ()
    {
        if (Time.time - mTime > Interval)
        {
            mTime = Time.time;
            gameObject.transform.Rotate (Vector3.forward, angle);
        }
    }
}
