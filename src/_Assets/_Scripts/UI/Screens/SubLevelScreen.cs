/*
 * Shows the sublevels of one main level in a scroll list that reuses a small pool of buttons.
 * Twenty empty cells are made once. On each load, CheckCell decides whether 10 or 20 of them are
 * active, and a pool of ShowCount buttons is moved into whichever cells the scroll position is
 * over. The scroll offset is turned into a starting cell index by dividing by the layout spacing.
 * After the enter animation, Update moves the buttons again whenever scrolling crosses into a new
 * cell. A click stores the chosen sublevel and opens the play screen.
 */
using RalbeVex.Public;
using SYVORIX.UIFrame;
using UnityEngine;
using UnityEngine.UI;

public class SubLevelScreen : AY_ScreenView
{
    public ScrollRect mScrollRect;
    public GameObject SubLevelPrefab;
    public Text Title;

    /// <summary>
    /// Pool of reused buttons, sized ShowCount, placed into btnCell by SubLevelBtnUpdate.
    /// </summary>
    P_SubLevelBtn[] allbtnSubLevel;
    RectTransform[] btnCell;

    float layoutSpacing;
    /// <summary>
    /// The last start cell the pool was laid out for. -1 means it has not been laid out yet.
    /// </summary>
    int lastAnchor = -1;
    bool if20;
    bool ifUpdate;
    int anchorIndex;

    public int ShowCount = 10;

    public override void OnInit()
    {
        GetPrivateField();
        ScrollCellInit();
        base.OnInit();

    }

    public override void OnLoad(object args)
    {
        base.OnLoad(args);
        
        SetTitleText();
        viewManager.AddListener("SubLevelBtnClick", OnSubLevelBtnClick);
        // CheckCell must run first, because SetPoolLocation and SubLevelBtnUpdate both read if20.
        CheckCell();
        SetPoolLocation();
        SubLevelBtnInit();

    }

    public override void OnEnterEnd()
    {
        // Scroll tracking starts only once the enter animation has ended.
        ifUpdate = true;
        base.OnEnterEnd();
    }

    public override void OnExitBegin()
    {
        viewManager.RemoveListener("SubLevelBtnClick", OnSubLevelBtnClick);
        base.OnExitBegin();
    }

    void Update () {
        if(ifUpdate)
        {
		    ScrollRectUpdate();
        }
        base.Update();
	}

    protected override void InitButton()
    {
        BtnActions.Add("btn_Back", BtnBack);
        BtnActions.Add("btn_AndroidBack", BtnBack);
        base.InitButton();
    }

    static void BtnBack()
    {
        AY_ViewManager.defaultInstance.GotoScreenBack("MainLevelScreen");
    }

    void OnSubLevelBtnClick()
    {
        GameApp.player.SelectedSubLevel = P_SubLevelBtn.SelectedButtonSublevel;
        GameApp.Mode = GameMode.Normal;
        AY_ViewManager.defaultInstance.GotoScreenForward("PlayGroundScreen");
    }
    
    void SubLevelBtnInit()
    {
        // The pool is built again each time OnLoad runs. Each button starts under cell 0 until the
        // layout step moves it.
        allbtnSubLevel = new P_SubLevelBtn[ShowCount];

        for (var i = 0; i < ShowCount;i++ )
        {
            var subLevelBtnObj = Object.Instantiate(SubLevelPrefab);
            subLevelBtnObj.name = "btn_SubLevel";
            subLevelBtnObj.transform.SetParent(btnCell[0]);
            subLevelBtnObj.transform.localScale = Vector3.one;
            allbtnSubLevel[i] = subLevelBtnObj.GetComponent<P_SubLevelBtn>();
            allbtnSubLevel[i].Init();
        }

        lastAnchor = GetAnchorPos();

        // Example: at anchor 3 with 10 cells, buttons 0 to 6 fill cells 3 to 9 showing numbers 4
        // to 10, and buttons 7 to 9 are hidden.
        SubLevelBtnUpdate(lastAnchor);
    }

    void SubLevelBtnUpdate(int StartIndex)
    {
        var index = 0;
        for(int i = 0;i<ShowCount;i++)
        {
            // Button i goes to cell StartIndex + i and shows that index plus one, so numbers start
            // at 1. The 20 or 10 limit keeps the index inside the active cells.
            index = i + StartIndex;
            if (if20)
            {
                if (index < 20)
                {
                    allbtnSubLevel[i].gameObject.SetActive(true);
                    allbtnSubLevel[i].transform.SetParent(btnCell[index]);
                    allbtnSubLevel[i].transform.localPosition = Vector3.zero;
                    allbtnSubLevel[i].UpdateInfo(index + 1);                        
                }
                else
                {
                    allbtnSubLevel[i].gameObject.SetActive(false);
                }
            }
            else
            {
                if (index < 10)
                {
                    allbtnSubLevel[i].gameObject.SetActive(true);
                    allbtnSubLevel[i].transform.SetParent(btnCell[index]);
                    allbtnSubLevel[i].transform.localPosition = Vector3.zero;
                    allbtnSubLevel[i].UpdateInfo(index + 1);
                }
                else
                {
                    allbtnSubLevel[i].gameObject.SetActive(false);
                }

            }


        }
    }
    void SetPoolLocation()
    {
        var tempTopSubLevel = 0;
        // If the selected main level is below the top one, the list jumps to a fixed row. If it is
        // the top one, it jumps to TopSubLevel capped at that row. If it is above the top one, the
        // value stays 0.
        if (GameApp.player.SelectedMainLevel < GameApp.player.TopMainLevel)
        {
            if (if20)
            {
                tempTopSubLevel = 14;
            }
            else
            {
                tempTopSubLevel = 4;
            }
        }
        else if (GameApp.player.SelectedMainLevel == GameApp.player.TopMainLevel)
        {
            if (if20)
            {
                tempTopSubLevel = GameApp.player.TopSubLevel < 14 ? GameApp.player.TopSubLevel : 14;
            }
            else
            {
                tempTopSubLevel = GameApp.player.TopSubLevel < 4 ? GameApp.player.TopSubLevel : 4;
            }
        }
        // y = spacing × (row − 1). With spacing 200 and row 4, y is 600. A row of 0 gives a
        // negative y, which GetAnchorPos clamps to 0.
        mScrollRect.content.anchoredPosition = new Vector3(mScrollRect.content.localPosition.x, layoutSpacing * (tempTopSubLevel - 1));
    }
    void SetTitleText()
    {
            Title.text = AY_Localization.GetText("MainLevelN" + GameApp.player.SelectedMainLevel).ToUpper();;
        
    }

    void GetPrivateField()
    {
        // Must be read before any anchor is worked out, because GetAnchorPos divides by this
        // spacing.
        layoutSpacing = mScrollRect.content.GetComponent<VerticalLayoutGroup>().spacing;
    }
    void ScrollCellInit()
    {
        btnCell = new RectTransform[20];
        for(var i =0;i<20;i++)
        {


            // AddComponent<RectTransform> on a plain GameObject puts a RectTransform in place of
            // its Transform. Cells are named "1" to "20".
            var cell = new GameObject().GetComponent<Transform>();
	        cell.name = (i + 1).ToString();
	        cell.SetParent(mScrollRect.content);
	        btnCell[i] = cell.gameObject.AddComponent<RectTransform>();
	        btnCell[i].localScale = Vector3.one;



        }



    }

    void CheckCell()
    {
        // Main levels 1 and 2 get 10 cells and a content height of 2200. Later levels get 20 cells
        // and 4200.
        if(GameApp.player.SelectedMainLevel<=2)
        {
            if20 = false;//false代表为10关
            var i = 0;
            for (; i < 10; i++)
            {
                btnCell[i].gameObject.SetActive(true);
            }
            for (; i < 20; i++)
            {
                btnCell[i].gameObject.SetActive(false);
            }
            mScrollRect.content.sizeDelta = new Vector2(mScrollRect.content.sizeDelta.x , 2200);
        }
        else
        {
            if20 = true;//true代表20关
            for (var i = 0; i < 20; i++)
            {
                btnCell[i].gameObject.SetActive(true);
            }
            mScrollRect.content.sizeDelta = new Vector2( mScrollRect.content.sizeDelta.x, 4200);
        }
    }
    int GetAnchorPos()
    {
        // The offset is divided by the spacing and cut to a whole number. For example, 650 / 200
        // gives 3. Negative values are clamped to 0. The result is also stored in anchorIndex.
        anchorIndex = (int)(mScrollRect.content.anchoredPosition.y / layoutSpacing);
        if (anchorIndex < 0)
        {
            anchorIndex = 0;
        }
        return anchorIndex;
    }

    void ScrollRectUpdate()
    {
        // The pool is laid out again only while the list is moving and has crossed into a new
        // cell, not every frame.
        if(mScrollRect.velocity.sqrMagnitude != 0 && lastAnchor != GetAnchorPos())
        {
            lastAnchor = GetAnchorPos();
            SubLevelBtnUpdate(lastAnchor);
        }
    }
}
