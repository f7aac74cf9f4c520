/*
 * Button subclass that draws an extra IMGUI button labelled "11". Pressing it logs the name of the
 * aEnum value chosen in the Inspector.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class TestButtonEditor : Button
{
    public Text aText;
    public Image aImage;
    public GameObject aGameObject;
    public SpriteMeshType aEnum;

    void OnGUI ()
    {
        if (GUILayout.Button ("11"))
        {
            Debug.Log (aEnum.ToString ());
        }
    }
}
