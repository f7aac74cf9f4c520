/*
 * Moves a UI element like a thrown particle. StartMove gives it a random velocity inside a circle
 * of radius InitSpeed. While ifMove is set, each frame pulls the vertical velocity down by
 * AccSpeed per second and shifts anchoredPosition by the velocity. StopMove freezes the element
 * without resetting its velocity.
 */
using UnityEngine;

public class U_StarEffectPrefab : MonoBehaviour
{
    public bool ifMove = false;
    public float InitSpeed;
    public float AccSpeed;
    Vector2 velocity = new Vector2 ();
    RectTransform rectTrans;

    void Start ()
    {
        rectTrans = GetComponent<RectTransform> ();
    }
    void Update ()
    {
        if (ifMove)
        {
            Move ();
        }
    }
    public void StartMove ()
    {
        ifMove = true;
        velocity = Random.insideUnitCircle * InitSpeed;
    }
    public void StopMove ()
    {
        ifMove = false;
    }
    void Move ()
    {
        // Gravity-like pull: with AccSpeed 100 and a 0.02 s frame, y velocity drops by 2 each
        // frame.
        velocity.y -= AccSpeed * Time.deltaTime;
        rectTrans.anchoredPosition += velocity * Time.deltaTime;
    }
}
