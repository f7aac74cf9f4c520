/*
 * Shows a friends leaderboard. Loading shows a loading HUD for up to 8 seconds. After entry ends,
 * the "Level" leaderboard is requested, and its callback restores input and hides the HUD. The
 * callback then builds up to 50 ranked rows under LBPool, but only if this screen is still the
 * current one.
 */
using UnityEngine;
using SYVORIX.UIFrame;
using RalbeVex.Public;
using System.Collections.Generic;

public class LeaderBoardScreen : AY_ScreenView
{
    public RectTransform LBPool;
    public GameObject LBPrefab;

    List<U_LBPrefab> AllLBs = new List<U_LBPrefab>();


    public override void OnLoad(object args)
    {
        base.OnLoad(args);
        GameMethod.RectTransformSetBannerBottom(mADBannerMode, rectTransform);
        AY_ViewManager.SetLoadingHud(true, 8f, false);
    }

    public override void OnEnterEnd()
    {
        base.OnEnterEnd();
        UpdateLB();
    }

    protected override void InitButton()
    {
        BtnActions.Add("btn_Back", BtnBack);
        BtnActions.Add("btn_Invite", BtnInvite);
        BtnActions.Add("btn_AndroidBack", BtnBack);
        base.InitButton();
    }

    static void BtnInvite()
    {
        FBUtilsHelper.OnbtnInvite();
    }
    
    static void BtnBack()
    {
        AY_ViewManager.defaultInstance.GotoScreenBack("HomeScreen");
    }

    public void UpdateLB()
    {
        // Clears only the tracking list. Row objects already under LBPool are left in place by
        // this method.
        AllLBs.Clear();
        // A zero duration is passed here, and input stays blocked until UpdateLBPool calls
        // SetEnable.
        AY_ViewManager.defaultInstance.SetDisable(0);
        AY_ViewManager.SetLoadingHud(true, 8f, false);
        AY_Api.GetNewLeaderBoards("Level", UpdateLBPool, true);
    }

    public void UpdateLBPool(List<FBFriend> ret)
    {
        AY_ViewManager.defaultInstance.SetEnable();
        AY_ViewManager.SetLoadingHud(false);
        // If the user left while the request was pending, no rows are built, though input and the
        // HUD are still restored above.
        if (viewManager.GetCurrentScreen() == this)
        {
            Debug.Log("LBs : " + ret.Count);
            // At most 50 rows are built. A result of 120 entries gives ranks 1 to 50, passed as i
            // + 1.
            int count = ret.Count > 50 ? 50 : ret.Count;
            for (int i = 0; i < count; i++)
            {
                U_LBPrefab lb = (Instantiate(LBPrefab) as GameObject).GetComponent<U_LBPrefab>();
                lb.transform.SetParent(LBPool, true);
                lb.transform.localScale = Vector3.one;

                AllLBs.Add(lb);
                U_LBPrefab.Update(lb, ret[i], i + 1);
            }
        }
    }

}
