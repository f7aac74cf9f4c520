/*
 * While ifShow is set, a debug button plays StarEffectHud's effect at effectTransform's world
 * position.
 */
using UnityEngine;


public class TestStar : MonoBehaviour
{
    public bool ifShow = false;
    public Transform effectTransform;

    void OnGUI ()
    {
        if (ifShow)
        {
            if (GUILayout.Button ("DoEffect"))
            {
                StarEffectHud.Instance.DoEffect (effectTransform.position);
            }
        }
    }
}
