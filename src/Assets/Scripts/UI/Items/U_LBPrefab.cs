/*
 * Fills one leaderboard row from a friend record and a rank. It sets the level text from the
 * friend's "Level" property, shows the name or "You", writes the rank number, shows a cup for the
 * top ranks and downloads a picture.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;
using DevelopEngine;
using RalbeVex.Public;

public class U_LBPrefab : MonoBehaviour {
    public GameObject Content;
    RalbeVex.Public.FBFriend aFriend;
    int rank;
    int level;

    public Text FBName;
    public Text info;
    public Text rankText;
    public Image pic;
    public Image cap;
    public Sprite unknowperson;

    public static void Update(U_LBPrefab item, RalbeVex.Public.FBFriend friend, int rank) {
        SetActive(item, true);
        item.aFriend = friend;
        SetInfo(item, friend);
        SetNameRankCup(item, rank);
        item.StartCoroutine(SetPic(item));
    }

    public static void SetInfo(U_LBPrefab item, RalbeVex.Public.FBFriend friend) {
        item.info.text = friend.property["Level"];
    }

    static void SetNameRankCup(U_LBPrefab item, int rank) {
        // The player's own entry, matched against AY_Facebook.me, shows as "You"; long names are
        // cut to 13 characters plus "...".
        if (item.aFriend != AY_Facebook.me)
            item.FBName.text = item.aFriend.name;
        else
            item.FBName.text = "You";
        if (item.FBName.text.Length > 14) {
            item.FBName.text = item.FBName.text.Substring(0, 13) + "...";
        }
        item.rank = rank;
        // Ranks below 4 load a cup sprite by number, so rank 2 loads "LeaderBoardPrefab/lb_cup2";
        // other ranks hide the cup.
        if (rank < 4) {
            item.cap.enabled = true;
            item.cap.sprite = AY_Resources.LoadSprite("LeaderBoardPrefab/lb_cup" + rank);
        }
        else
            item.cap.enabled = false;
        item.rankText.text = item.rank.ToString();
    }

    static IEnumerator SetPic(U_LBPrefab item) {
        WWW picWWW = new WWW(item.aFriend.picUrl);
        while (!picWWW.isDone) {
            yield return new WaitForSeconds(1f);
        }
        // Crops a square the size of the shorter side from the lower-left corner, with the pivot
        // centered.
        int side = Mathf.Min(picWWW.texture.width, picWWW.texture.height);
        Rect textureRect = new Rect(0f, 0f, side, side);
        item.pic.sprite = Sprite.Create(picWWW.texture, textureRect, new Vector2(0.5f, 0.5f));
        // On a download error the placeholder sprite replaces the picture.
        if (!String.IsNullOrEmpty(picWWW.error)) {
            item.pic.sprite = item.unknowperson;
        }
        picWWW.Dispose();
    }

    internal static void SetActive(U_LBPrefab item, bool ifActive) {
        item.gameObject.SetActive(ifActive);
    }
}
