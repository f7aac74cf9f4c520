/*
 * The dialog shown after a sub level is won. OnLoad takes the LevelWinInfo passed as args. Normal
 * mode sets a random title from the '>'-separated localized list, a points message and the from/to
 * values for a score counter. Daily mode sets a fixed message and empties the distance text. When
 * entry ends, a new normal level counts the score up and then auto-closes after one second;
 * otherwise it auto-closes after one second directly. Closing dispatches "AfterWinSubLevel" with
 * the win info and closes the dialog.
 */
using UnityEngine;
using System.Collections;
using SYVORIX.UIFrame;
using RalbeVex.Public;
using UnityEngine.UI;

public class WinSubLevelDialog : AY_DialogView
{

    public Transform EffectCenter;

    public Text Title;
    public Text WinSubText;
    public Text Distance;

    private string[] Titles;
    private Player.LevelWinInfo winInfo;

    private bool ifDoAddScoreTween = false;
    /// <summary>
    /// The first read sets closeSig and returns false, and every later read returns true. The
    /// button and AutoClose can both reach CloseAfterWinSubDialog, but only the first call acts.
    /// </summary>
    private bool ifClose { get { if (!closeSig) { closeSig = true; return false; } return true; } }
    private bool closeSig = false;
    private string distanceFormat;


    /// <summary>
    /// Counter settings: wait is the delay before counting, dur the total counting time, and time
    /// the number of steps.
    /// </summary>
    public int from = 0;
    public int to;
    public float wait;
    public float dur;
    public float time;

    private float stepTime;
    private float interval;
    private float shownScore;
    private int now;


    public override void OnInit()
    {
        AY_ViewUtil.TransformFullParent(rectTransform);
        Titles = AY_Localization.GetText("WinSubLevel1").Split('>');
        distanceFormat = AY_Localization.GetText("WinSubLevel4");
        base.OnInit();
    }
    public override void OnLoad(object args)
    {
        base.OnLoad(args);
        WinInfoInit(args);
    }
    public override void OnEnterEnd()
    {
        DoWinSubTween();

        StarEffectHud.Instance.DoEffect(EffectCenter.position);
    }
    protected override void InitButton()
    {
        BtnActions.Add("btn_AfterWinSub", BtnAfterWinSub);
        BtnActions.Add("btn_AndroidBack", BtnAfterWinSub);
        base.InitButton();
    }
    void BtnAfterWinSub() {
        CloseAfterWinSubDialog();
    }
    void CloseAfterWinSubDialog() {
        if (!ifClose) {
            viewManager.Dispatch("AfterWinSubLevel", winInfo);

            AY_ViewManager.defaultInstance.DefCloseDialog();
        }
    }

    #region WinSubInit
    void WinInfoInit(object levelWinInfo) {
        winInfo = levelWinInfo as Player.LevelWinInfo;

        if (GameApp.Mode == GameMode.Normal)
        {
            NL_WinSubInit(winInfo.IsNewLevel, winInfo.SelectedSubLevel, winInfo.SelectedMainLevel, GameApp.levelMgr.GetMainLevelName(winInfo.SelectedMainLevel));
            // Only a new level in Normal mode gets the count-up; other cases go straight to
            // AutoClose.
            ifDoAddScoreTween = winInfo.IsNewLevel;
        }
        else if (GameApp.Mode == GameMode.Daily)
        {
            DL_WinSubInit();
        }
    }
    public void NL_WinSubInit(bool isNewLevel, int subLevel, int mainLevel, string mainLevelName) {
        Title.text = Titles[Random.Range(0, Titles.Length)];
        if (isNewLevel)
        {
            // Five points per sub level, doubled for main levels 1 and 2. Sub level 3 in main
            // level 2 gives 30; in main level 5 it gives 15.
            int point = 5 * subLevel;
            if (mainLevel <= 2)
            {
                point *= 2;
            }
            WinSubText.text = string.Format(AY_Localization.GetText("WinSubLevelA1"), point, mainLevelName.ToUpper());
            to = GameMethod.GetTotalScoreRecord();
            // The count starts at the total score minus winInfo.Mode and runs up to the total.
            from = to - winInfo.Mode;
            SetDistanceText(from);
        }
        else
        {
            WinSubText.text = AY_Localization.GetText("WinSubLevelA2");
            to = GameMethod.GetTotalScoreRecord();
            SetDistanceText(to);
            }
        }
    public void DL_WinSubInit() {
        Title.text = Titles[Random.Range(0, Titles.Length)];

        WinSubText.text = string.Format(AY_Localization.GetText("WinSubLevelA3"), "2");
        Distance.text = string.Empty;
    }


    #endregion

    #region
    private void DoWinSubTween()
    {
        if (ifDoAddScoreTween)
            WinSubTween();
        else
            StartCoroutine(AutoClose());
    }
    public void WinSubTween()
    {
        StartCoroutine(PlayAdd());
    }

    public void SetDistanceText(int count)
    {
        Distance.text = distanceFormat + count;
    }
    public void SetFromTo(int from, int to)
    {
        this.from = from;
        this.to = to;
    }
    public IEnumerator PlayAdd()
    {
        SetDistanceText(from);
        AY_ViewManager.defaultInstance.SetDisable(wait);
        yield return new WaitForSeconds(wait);
        shownScore = from;
        // The difference is divided by a float, so steps are fractional. With from 100, to 130,
        // time 10 and dur 1, each 0.1 s step adds 3.0, showing 103 through 130.
        stepTime = dur / time;
        interval = (to - from) / time;
        // The loop compares against float time, so time 2.5 runs 3 steps.
        for (int i = 0; i < time; i++)
        {
            shownScore += interval;
            now = (int)shownScore;
            SetDistanceText(now);
            yield return new WaitForSeconds(stepTime);
        }
        // Sets the exact target afterwards, because truncating shownScore can leave the last step
        // short.
        SetDistanceText(to);
        StartCoroutine(AutoClose());
    }
    IEnumerator AutoClose()
    {
        yield return new WaitForSeconds(1f);
        CloseAfterWinSubDialog();
    }
    #endregion

}
