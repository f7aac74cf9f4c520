/*
 * A recycled scroll list of main levels. It creates one empty cell per main level
 * (GameConst.BreakMainLevel) under the scroll content, but only ShowCount button instances. Those
 * buttons are moved into the cells starting at the current scroll anchor. After entry ends, Update
 * re-places the buttons whenever scrolling changes the anchor index. A button click stores
 * P_MainLevelBtn.SelectedBtn as the selected main level and moves forward to SubLevelScreen.
 */
using UnityEngine;
using UnityEngine.UI;
using SYVORIX.UIFrame;

public class MainLevelScreen : AY_ScreenView
{
    public ScrollRect mScrollRect;
    P_MainLevelBtn[] allbtnMainLevel;
    RectTransform[] btnCell;

    public int ShowCount = 10;
    public Text Title;
    int lastAnchor = -1;
    int mainLevelCount = GameConst.BreakMainLevel;
    float layoutSpacing;
    public GameObject MainLevelPrefab;

    bool ifUpdate = false;

    public override void OnInit()
    {
        // Order matters here. Spacing must be read before SetPoolLocation and GetAnchorPos use it,
        // and the cells must exist before the buttons are parented into them.
        GetPrivateField();
        ScrollCellInit();
        SetPoolLocation();
        MainLevelBtnInit();
        viewManager.AddListener("MainLevelBtnClick", OnMainLevelBtnClick);
        base.OnInit();
    }
    public override void OnLoad(object args)
    {
        base.OnLoad(args);
        Title.text = AY_Localization.GetText("MainLevelTitle", GameApp.player.currentModeIndex.ToString());
    }
    public override void OnExitBegin()
    {
        viewManager.RemoveListener("MainLevelBtnClick", OnMainLevelBtnClick);
        base.OnExitBegin();
    }
    public override void OnEnterEnd()
    {
        // Scroll tracking starts only once the enter transition ends. Nothing in the shown code
        // turns it off.
        ifUpdate = true;
        base.OnEnterEnd();
    }
    void Update()
    {
        if (ifUpdate)
            ScrollRectUpdate();
        base.Update();
    }
    protected override void InitButton()
    {
        BtnActions.Add("btn_Home", BtnMode);
        BtnActions.Add("btn_AndroidBack", BtnMode);
        base.InitButton();
    }
    static void BtnMode()
    {
        AY_ViewManager.defaultInstance.GotoScreenBack("ModeScreen");
    }

    void OnMainLevelBtnClick()
    {
        GameApp.player.SelectedMainLevel = P_MainLevelBtn.SelectedBtn;
        AY_ViewManager.defaultInstance.GotoScreenForward("SubLevelScreen");
    }
    void ScrollCellInit()
    {
        btnCell = new RectTransform[mainLevelCount];
        for (int i = 0; i < mainLevelCount; i++)
        {
            Transform cell = new GameObject().GetComponent<Transform>();
            cell.name = (i + 1).ToString();
            cell.SetParent(mScrollRect.content);
            // Adding a RectTransform lets the content's VerticalLayoutGroup lay the cell out like
            // the other UI rows.
            btnCell[i] = cell.gameObject.AddComponent<RectTransform>();
            btnCell[i].localScale = Vector3.one;
        }
    }
    void MainLevelBtnInit()
    {
        allbtnMainLevel = new P_MainLevelBtn[ShowCount];
        for (int i = 0; i < ShowCount; i++)
        {
            GameObject btnTemp = Instantiate(MainLevelPrefab) as GameObject;
            btnTemp.name = "btn_MainLevel";
            // Buttons start under cell 0. MainLevelBtnUpdate reparents them right after, using the
            // anchor.
            btnTemp.transform.SetParent(btnCell[0]);
            btnTemp.transform.localScale = Vector3.one;
            allbtnMainLevel[i] = btnTemp.GetComponent<P_MainLevelBtn>();
            allbtnMainLevel[i].Init();
        }
        lastAnchor = GetAnchorPos();
        MainLevelBtnUpdate(lastAnchor);
    }
    void MainLevelBtnUpdate(int StartIndex)
    {
        int i = 0;
        for (int j = 0; j < ShowCount; j++)
        {
            // Slot j shows level j + StartIndex + 1. For example, with StartIndex 45, ShowCount 10
            // and 50 levels, slots 0 to 4 show levels 46 to 50 and slots 5 to 9 are hidden.
            i = j + StartIndex;
            if (i < mainLevelCount)
            {
                allbtnMainLevel[j].gameObject.SetActive(true);
                allbtnMainLevel[j].transform.SetParent(btnCell[i]);
                allbtnMainLevel[j].transform.localPosition = Vector3.zero;
                allbtnMainLevel[j].UpdateInfo(i + 1);
            }
            else
            {
                allbtnMainLevel[j].gameObject.SetActive(false);
            }
        }
    }
    void ScrollRectUpdate()
    {
        // Rebinds only while the content is moving and the anchor has changed, so a still list
        // costs no rebinding.
        if (mScrollRect.velocity.sqrMagnitude != 0 && lastAnchor != GetAnchorPos())
        {
            lastAnchor = GetAnchorPos();
            MainLevelBtnUpdate(lastAnchor);
        }
    }
    void SetPoolLocation()
    {
        // The target level is clamped to mainLevelCount - 6 so the view is not scrolled past the
        // last rows. With 50 levels and a top level of 48, top becomes 44 and y becomes spacing ×
        // 43.
        int top = GameApp.player.TopMainLevel < mainLevelCount - 6 ? GameApp.player.TopMainLevel : mainLevelCount - 6;
        mScrollRect.content.anchoredPosition = new Vector3(mScrollRect.content.localPosition.x, layoutSpacing * (top - 1));
    }
    void GetPrivateField()
    {
        layoutSpacing = mScrollRect.content.GetComponent<VerticalLayoutGroup>().spacing;
    }
    int anchorIndex;
    public int GetAnchorPos()
    {
        // The anchor is the scrolled height divided by the row spacing, truncated and then clamped
        // to [0, mainLevelCount - 1]. For example, y = 250 with spacing 100 gives 2.
        anchorIndex = (int)(mScrollRect.content.anchoredPosition.y / layoutSpacing);
        if (anchorIndex < 0)
        {
            anchorIndex = 0;
        }
        if (anchorIndex > mainLevelCount - 1)
        {
            anchorIndex = mainLevelCount - 1;
        }
        return anchorIndex;
    }
}
