/*
 * Fills one row of a friend invite list from a friend record: it shows the row, sets the name,
 * starts a picture download and clears the row's toggle. The row's selection state is read from
 * that toggle.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DevelopEngine;

public class U_InvitePrefab : MonoBehaviour {
    [HideInInspector]
    public RalbeVex.Public.FBFriend aFriend;
    public GameObject Content;
    public U_InviteToggle selectToggle;
    public Text FBName;
    public Image pic;

    public bool isSelected {
        get { return selectToggle.isSelected; }
    }

    void Update() { }

    public static void Init(U_InvitePrefab item) {
        U_InviteToggle.Init(item.selectToggle);
    }

    public static void Update(U_InvitePrefab item, RalbeVex.Public.FBFriend aFriend) {
        SetActive(item, true);
        item.aFriend = aFriend;
        SetName(item);
        item.StartCoroutine(SetPic(item));
        U_InviteToggle.SetSelected(item.selectToggle, false);

    }

    public static void SetActive(U_InvitePrefab item, bool ifActive) {
        item.gameObject.SetActive(ifActive);
    }

    static void SetName(U_InvitePrefab item) {
        item.FBName.text = item.aFriend.name;
        // Names longer than 14 characters keep the first 13 plus "...", so a 20-character name
        // shows as 16 characters.
        if (item.FBName.text.Length > 14) {
            item.FBName.text = item.FBName.text.Substring(0, 13) + "...";
        }
    }

    static IEnumerator SetPic(U_InvitePrefab item) {
        WWW picWWW = new WWW(item.aFriend.picUrl);
        while(!picWWW.isDone) {
            // Polls once a second until the download finishes.
            yield return new WaitForSeconds(1f);
        }
        if (string.IsNullOrEmpty(picWWW.error)) {
            // Crops a square from the lower-left corner, so a 200x150 image gives 150x150. On an
            // error the old sprite stays.
            int side = Mathf.Min(picWWW.texture.width, picWWW.texture.height);
            Rect textureRect = new Rect(0f, 0f, side, side);
            item.pic.sprite = Sprite.Create(picWWW.texture, textureRect, new Vector2(0.5f, 0.5f));
        }
        picWWW.Dispose();
    }
}
