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

    public static void Update(U_LBPrefab temp, RalbeVex.Public.FBFriend friend, int rank) {
        SetActive(temp, true);
        temp.aFriend = friend;
        SetInfo(temp, friend);
        SetNameRankCup(temp, rank);
        temp.StartCoroutine(SetPic(temp));
    }

    public static void SetInfo(U_LBPrefab temp, RalbeVex.Public.FBFriend friend) {
        temp.info.text = friend.property["Level"];
    }

    static void SetNameRankCup(U_LBPrefab temp, int rank) {
        if (temp.aFriend != AY_Facebook.me)
            temp.FBName.text = temp.aFriend.name;
        else
            temp.FBName.text = "You";
        if (temp.FBName.text.Length > 14) {
            temp.FBName.text = temp.FBName.text.Substring(0, 13) + "...";
        }
        temp.rank = rank;
        if (rank < 4) {
            temp.cap.enabled = true;
            temp.cap.sprite = AY_Resources.LoadSprite("LeaderBoardPrefab/lb_cup" + rank);
        }
        else
            temp.cap.enabled = false;
        temp.rankText.text = temp.rank.ToString();
    }

    static IEnumerator SetPic(U_LBPrefab temp) {
        WWW picWWW = new WWW(temp.aFriend.picUrl);
        while (!picWWW.isDone) {
            yield return new WaitForSeconds(1f);
        }
        int side = Mathf.Min(picWWW.texture.width, picWWW.texture.height);
        Rect textureRect = new Rect(0f, 0f, side, side);
        temp.pic.sprite = Sprite.Create(picWWW.texture, textureRect, new Vector2(0.5f, 0.5f));
        if (!String.IsNullOrEmpty(picWWW.error)) {
            temp.pic.sprite = temp.unknowperson;
        }
        picWWW.Dispose();
    }

    internal static void SetActive(U_LBPrefab temp, bool ifActive) {
        temp.gameObject.SetActive(ifActive);
    }
}
