/*
 * Debug button that parses two JSON-like strings with SimpleJSON, one with unquoted keys and
 * values and one fully quoted. It logs the "action" and "value" fields of each, so the two parses
 * can be compared.
 */
using UnityEngine;
using SimpleJSON;


public class TestJson : MonoBehaviour
{
    public bool ifShow = false;

    void OnGUI ()
    {
        if (ifShow)
        {
            if (GUILayout.Button ("Test json"))
            {
                JSONNode a1 = JSONNode.Parse ("{action:restore, value:123|122}");
                Debug.Log (a1 ["action"]);
                Debug.Log (a1 ["value"]);

                JSONNode a2 = JSONNode.Parse ("{\"action\":\"restore\", \"value\":\"123|122\"}");
                Debug.Log (a2 ["action"]);
                Debug.Log (a2 ["value"]);
            }
        }
    }
}
