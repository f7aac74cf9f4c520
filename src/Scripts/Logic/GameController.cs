/*
 * Runs one level of a letter-grid word game: it builds a square grid of pooled letter buttons from
 * a level's JSON, lets the player drag a path through neighbouring letters, and checks the spelled
 * string against the words still to find. On a match, the letters fly to their hint slots, and
 * each column's remaining letters shift toward row 0. Init must run once to name the 49 pooled
 * buttons; NormalLevelInit must run before ReLoad, which builds map, the grid and the hint pool in
 * that order. The pointer handlers and OnFinishSelect, which Update polls each frame, share the
 * selection state. Per-word hint progress is saved as a '_'-separated record keyed by level number
 * and read back when the level loads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SYVORIX.UIFrame;
using RalbeVex.Public;

public class GameController : MonoBehaviour
{
    /// <summary>
    /// Marks an empty cell in map and on a button's text; cells become this after their word is
    /// found.
    /// </summary>
    private const char nullChar = '-';
    public GameMode Mode{ get { return GameApp.Mode; } }

    /// <summary>
    /// Holds the pooled letter buttons; InitCharacterButtons fills it with 49 (7×7), named by row
    /// and column.
    /// </summary>
    public U_CBPool CBPool;
    public GridLayoutGroup GeneratePool;
    /// <summary>
    /// Temporary parent used only to pull buttons out of GeneratePool so they can be re-added in
    /// array order.
    /// </summary>
    public Transform CBPoolUpperFloor;


    //LevelInfo
    public LevelInfo CurrentLevelInfo;
    /// <summary>
    /// Set by NormalLevelInit; OnWinSaveHintInfo saves a Normal-mode win only when this is true.
    /// </summary>
    public bool isNewLevel;

    /// <summary>
    /// Letters of the board indexed [row, column], the same order as the two digits in a button's
    /// name.
    /// </summary>
    private char[,] map;
    /// <summary>
    /// While a path is being dragged, this holds its letters; otherwise it equals levelName, and
    /// SetTitleText then shows it untruncated.
    /// </summary>
    private string pressedString;
    private string levelName;

    private List<List<Vec2>> solution;

    /// <summary>
    /// Visible buttons for the current level, indexed row * mapSize + column.
    /// </summary>
    private U_CharacterButton[] allCharacterButtons;

    //text
    public Text TitleText;
    public Text MiddleText;

    //Input
    private bool isMoving;
    /// <summary>
    /// Counts every finished selection, right or wrong; NormalLevelInit resets it to 0.
    /// </summary>
    public int TryPressCount;

    /// <summary>
    /// Counts failed single-button taps for EventSwipeMention; it stops rising at 4.
    /// </summary>
    private int ClickTime;

    private int iTemp;
    private float solvePercent;
    private string cellName;
    /// <summary>
    /// Scratch row and column parsed from a button name, shared by both pointer handlers.
    /// </summary>
    private int tempx;
    private int tempy;
    private Vec2 tempVec2;

    //hint
    public GameObject HintPool;
    public GameObject HintLine;
    public GameObject HintPrefab;
    /// <summary>
    /// Per-size layout tables: MaxCountInLine and IntervalY are indexed by mapSize, while
    /// IntervalX, FontSize and HintBottomSize are indexed by the level's mode.
    /// </summary>
    public int[] MaxCountInLine;
    public int[] HintBottomSize;
    public int[] FontSize;
    public int[] IntervalX;
    public int[] IntervalY;
    public GameObject HintButton;
    public GameObject SolutionButton;
    public GameObject MoreHintButton;
    public Text HintCountT;

    /// <summary>
    /// One row object per hint line, destroyed and rebuilt by InitHintPool.
    /// </summary>
    private List<GameObject> HintLines;
    private List<U_HintPrefab> AllHPs;
    /// <summary>
    /// Hint slots still showing neither a hinted nor an opened letter; when it is empty, the
    /// solution button replaces the hint button.
    /// </summary>
    private List<U_HintPrefab> UnShowedHPs;
    /// <summary>
    /// Marks words found since the hint pool was built, so GetNextHintWordIndex skips them.
    /// </summary>
    private bool[] answeredInfoThisTurn;
    private string levelHintInfo;
    private string[] levelHintInfoSplit;
    /// <summary>
    /// Per word, how many leading letters have been revealed by hints; saved in the hint record.
    /// </summary>
    private int[] wordHintedInfo;
    /// <summary>
    /// Per word, whether it has ever been answered, saved in the record; hints on such words are
    /// free.
    /// </summary>
    private bool[] wordAnsweredInfo;
    private bool isSolutioned;
    private bool isSolved;

    /// <summary>
    /// Words not yet found; a found word is removed, and the level is won when the list is empty.
    /// </summary>
    private List<string> restWordsList = new List<string>();
    /// <summary>
    /// The dragged path in order, as (row, column) pairs.
    /// </summary>
    private List<Vec2> pressButtons = new List<Vec2>();
    /// <summary>
    /// Current and previous cells of the path; (-1, -1) means no cell, and no path has started
    /// while curPressedButtonPos holds it.
    /// </summary>
    private Vec2 curPressedButtonPos = new Vec2(-1, -1);
    private Vec2 lastPressedButtonPos = new Vec2(-1, -1);
    /// <summary>
    /// Cleared while a right answer animates and for one frame after the app regains focus; every
    /// pointer handler and OnFinishSelect check it.
    /// </summary>
    private bool canControl = true;

    /// <summary>
    /// Polls every frame, so a mouse release anywhere ends the drag.
    /// </summary>
    private void Update()
    {
        OnFinishSelect();
    }

    /// <summary>
    /// A release that happened while the app had no focus is never seen, so control is blocked for
    /// a frame and then the selection is ended by force.
    /// </summary>
    private void OnApplicationFocus(bool isFocus)
    {
        if(isFocus == true)
        {
            canControl = false;
            GameMethod.IENextFrameMethod(delegate(){
                canControl = true;
                OnFinishSelect(true);
            });
        }
    }

    public void Init()
    {
        InitCharacterButtons();
    }

    private void InitCharacterButtons()
    {
        // 49 matches the 7×7 naming done by InitCBsSetting.
        P_PoolHelper.InitPool(CBPool, 49);

        InitCBsSetting();
    }

    private int lastMapSize = -1;
    /// <summary>
    /// Reuses the existing buttons when the map size is unchanged; otherwise it returns all of them
    /// to the pool and fetches each cell's button by its "rowcol" name, for example "12" for row 1,
    /// column 2. Either way the grid layout is turned on so the buttons are placed, and
    /// CloseGridLayout turns it off again a frame later.
    /// </summary>
    private void GeneratePoolInit()
    {
        if (CurrentLevelInfo.mapSize != lastMapSize)
        {
            P_PoolHelper.BackToPool(CBPool);
            lastMapSize = CurrentLevelInfo.mapSize;
            OpenGridLayout();
            allCharacterButtons = new U_CharacterButton[CurrentLevelInfo.mapSize * CurrentLevelInfo.mapSize];
            for (int i = 0; i < CurrentLevelInfo.mapSize; i++)
            {
                for (int j = 0; j < CurrentLevelInfo.mapSize; j++)
                {
                    var temp = i * CurrentLevelInfo.mapSize + j;
                    cellName = i.ToString() + j.ToString();

                    GameObject TempCB = null;
                    for (int k = 0; k < CBPool.Count; k++)
                    {
                        if (CBPool.Pool[k].name == cellName)
                        {
                            TempCB = CBPool.Pool[k];
                            break;
                        }
                    }
                    TempCB.SetActive(true);

                    TempCB.transform.SetParent(GeneratePool.transform, true);

                    TempCB.transform.localScale = Vector3.one;

                    allCharacterButtons[temp] = TempCB.GetComponent<U_CharacterButton>();
                }
            }
        }
        else
        {
            OpenGridLayout();

            // SetParent appends a child as last sibling, so moving every button out and then back
            // puts them in GeneratePool in array order, which the grid lays out row by row.
            for (int i = 0; i < allCharacterButtons.Length; i++)
            {
                allCharacterButtons[i].transform.SetParent(CBPoolUpperFloor.transform, true);
            }

            for (int i = 0; i < allCharacterButtons.Length; i++)
            {
                allCharacterButtons[i].gameObject.SetActive(true);

                allCharacterButtons[i].transform.SetParent(GeneratePool.transform, true);

                allCharacterButtons[i].transform.localScale = Vector3.one;
            }
        }

        StartCoroutine(CloseGridLayout());
    }

    private void OpenGridLayout()
    {
        GeneratePool.enabled = true;
        // Spacing shrinks as the board grows; constraintCount makes each row hold mapSize buttons.
        GeneratePool.spacing = GameConst.CBPoolSize / (float)CurrentLevelInfo.mapSize;
        GeneratePool.constraintCount = CurrentLevelInfo.mapSize;

    }

    /// <summary>
    /// Yielding a plain value waits one frame, giving the grid a frame to position the buttons. It
    /// then disables the layout so tweens can move buttons freely, and SetPos is called on each
    /// button after they have been placed.
    /// </summary>
    private IEnumerator CloseGridLayout()
    {
        yield return 10;

        if (GeneratePool.enabled == true)
        {
            GeneratePool.enabled = false;

            for (int i = 0; i < allCharacterButtons.Length; i++)
            {
                U_CharacterButton.SetPos(allCharacterButtons[i]);
            }
        }
    }

    /// <summary>
    /// Re-reads each button's letter from map by its name, skipping buttons already empty, and
    /// disables any button whose cell has just become empty. Because CBFall moves letters inside
    /// map, this is what shows the fallen letters on the buttons.
    /// </summary>
    public void UpdateCBText()
    {
        for (int i = 0; i < allCharacterButtons.Length; i++)
        {
            if (allCharacterButtons[i].Character.text != nullChar.ToString())
            {
                // The name's two characters are single digits giving row and column, which holds
                // while the grid is at most 7 cells wide.
                allCharacterButtons[i].Character.text = map[int.Parse(allCharacterButtons[i].name[0].ToString()), int.Parse(allCharacterButtons[i].name[1].ToString())].ToString();
                if (allCharacterButtons[i].Character.text == nullChar.ToString())
                {
                    U_CharacterButton.CharacterButtonDisable(allCharacterButtons[i]);
                }
            }
        }
    }

    private void InitCBsSetting()
    {
        for (int i = 0; i < CBPool.Count; i++)
        {
            var temp = CBPool.Pool[i].GetComponent<U_CharacterButton>();
            // Row is i / 7 and column is i % 7, so for example i = 10 gives the name "13".
            cellName = (i / 7).ToString() + (i % 7).ToString();
            temp.name = cellName;
            temp.HoverArea.name = cellName;
            temp.ClickArea.name = cellName;

            U_CharacterButton.Init_GetPrivateField(temp, this);

            // A press on either area can start a path; entering the hover area extends it.
            temp.ClickArea.Add(OnCharacterButtonClick, temp.name, P_EventType.OnDown);
            temp.HoverArea.Add(OnCharacterButtonClick, temp.name, P_EventType.OnDown);
            temp.HoverArea.Add(OnCharacterButtonPointerEnter, temp.name, P_EventType.OnEnter);
        }
    }
    /// <summary>
    /// ResetCBsOnLoad and ResetCBsOnReload pass each button its letter from map, so SetMap must
    /// have run first.
    /// </summary>
    public void ResetCBsOnLoad()
    {
        for (var i = 0; i < allCharacterButtons.Length; i++)
        {
            U_CharacterButton.Reset_OnLoadNew(allCharacterButtons[i], CurrentLevelInfo.mapSize, map[int.Parse(allCharacterButtons[i].name[0].ToString()), int.Parse(allCharacterButtons[i].name[1].ToString())].ToString());
        }
    }
    public void ResetCBsOnReload()
    {
        for (var i = 0; i < allCharacterButtons.Length; i++)
        {
            U_CharacterButton.Reset_OnReload(allCharacterButtons[i], map[int.Parse(allCharacterButtons[i].name[0].ToString()), int.Parse(allCharacterButtons[i].name[1].ToString())].ToString());
        }
    }
    //select
    public void OnCharacterButtonClick(string pos)
    {
        if (canControl)
        {
            if (isMoving == false)
            {
                if (curPressedButtonPos.x == -1 && curPressedButtonPos.y == -1)
                {
                    isMoving = true;

                    AudioOnCBClicks(0);

                    pressedString = string.Empty;
                    U_CharacterButton.OnEffectivePress(FindCB(pos));

                    tempx = int.Parse(pos[0].ToString());
                    tempy = int.Parse(pos[1].ToString());
                    Vec2.Set(curPressedButtonPos, tempx, tempy);

                    pressButtons.Add(new Vec2(tempx, tempy));
                    pressedString += map[tempx, tempy];
                    SetTitleText();
                }
            }
        }
    }

    /// <summary>
    /// Extends, shrinks or starts the path as the pointer enters a cell. A cell is accepted if it
    /// differs by at most one in both row and column (diagonals count) and is not already in the
    /// path. Re-entering the previous cell undoes the last step. If no drag is active but the left
    /// button is held, entering acts like a press, so a drag can begin from outside the grid.
    /// </summary>
    public void OnCharacterButtonPointerEnter(string pos)
    {
        if (canControl)
        {
            if (isMoving == true)
            {
                if (curPressedButtonPos.x != -1 || curPressedButtonPos.y != -1)
                {
                    U_CharacterButton temp = FindCB(pos);
                    tempx = int.Parse(pos[0].ToString());
                    tempy = int.Parse(pos[1].ToString());

                    bool ifRightChoice = true;

                    if (ifNear(tempx, curPressedButtonPos.x) == true && ifNear(tempy, curPressedButtonPos.y) == true)
                    {
                        // Backtracking: the last cell is released, the current cell becomes the
                        // new last one, and the previous cell becomes the one before that, or (-1,
                        // -1) when only one cell is left. For example, path A-B-C, re-entering B
                        // leaves A-B with cur = B and last = A.
                        if (tempx == lastPressedButtonPos.x && tempy == lastPressedButtonPos.y)
                        {
                            ifRightChoice = false;
                            if (pressButtons.Count > 1)
                            {
                                // Plays the sound of the step being returned to, since its index
                                // is one below the removed cell's.
                                AudioOnCBClicks(pressButtons.Count - 2);

                                var tempCBPos = pressButtons[pressButtons.Count - 1].x.ToString() + (pressButtons[pressButtons.Count - 1].y).ToString();
                                U_CharacterButton.OnCancelPress(FindCB(tempCBPos), false);
                                pressButtons.RemoveAt(pressButtons.Count - 1);

                                Vec2.Set(curPressedButtonPos, pressButtons[pressButtons.Count - 1]);
                                if (pressButtons.Count > 1)
                                {
                                    Vec2.Set(lastPressedButtonPos, pressButtons[pressButtons.Count - 2]);
                                }
                                else
                                {
                                    Vec2.Set(lastPressedButtonPos, -1, -1);
                                }

                                pressedString = pressedString.Substring(0, pressedString.Length - 1);
                                SetTitleText();
                            }
                        }
                        else
                        {
                            // Also rejects the current cell itself, which is in the path.
                            ifRightChoice = !ifPressed(tempx, tempy);
                        }
                    }
                    else
                    {
                        ifRightChoice = false;
                    }

                    if (ifRightChoice == true)
                    {
                        // The sound index is the new cell's position in the path, so the pitch
                        // steps climb as the path grows.
                        AudioOnCBClicks(pressButtons.Count);

                        Vec2.Set(lastPressedButtonPos, curPressedButtonPos);
                        Vec2.Set(curPressedButtonPos, tempx, tempy);

                        pressButtons.Add(new Vec2(tempx, tempy));
                        U_CharacterButton.OnEffectivePress(temp);
                        pressedString += map[tempx, tempy];
                        SetTitleText();
                    }
                }
            }
            else
            {
                if (Input.GetMouseButton(0) == true)
                {
                    OnCharacterButtonClick(pos);
                }
            }
        }
    }

    /// <summary>
    /// Linear search by name; returns null when no visible button has that name.
    /// </summary>
    private U_CharacterButton FindCB(string pos)
    {
        for (int i = 0; i < allCharacterButtons.Length; i++)
        {
            if (allCharacterButtons[i].name == pos)
            {
                return allCharacterButtons[i];
            }
        }
        return null;
    }
    public U_CharacterButton FindCB(int x, int y)
    {
        string pos = x.ToString() + y.ToString();
        for (int i = 0; i < allCharacterButtons.Length; i++)
        {
            if (allCharacterButtons[i].name == pos)
            {
                return allCharacterButtons[i];
            }
        }
        return null;
    }

    /// <summary>
    /// True when the two coordinates differ by 0 or 1.
    /// </summary>
    private bool ifNear(int a, int b)
    {
        return (Mathf.Abs(a - b) <= 1);
    }
    private bool ifPressed(int x, int y)
    {
        for (int i = pressButtons.Count - 1; i >= 0; i--)
        {
            if (pressButtons[i].x == x && pressButtons[i].y == y)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// On release, or when forced, it counts the try and disables the view. It then either starts
    /// the right-answer sequence or undoes the path. Cur and last are reset here in both cases, but
    /// isMoving and pressButtons are cleared later by OnErrorAnswer or at the end of OnRightAnswer,
    /// so no new path can start until then.
    /// </summary>
    public void OnFinishSelect(bool force = false)
    {
        if (isMoving)
        {
            if (canControl)
            {
                if (Input.GetMouseButtonUp(0) || force)
                {
                    TryPressCount++;

                    AY_ViewManager.defaultInstance.SetDisable(0);

                    if (IfRightAnswer())
                    {
                        StartCoroutine(OnRightAnswer());
                    }
                    else
                    {
                        OnErrorAnswer();
                    }

                    Vec2.Set(curPressedButtonPos, -1, -1);
                    Vec2.Set(lastPressedButtonPos, -1, -1);
                    pressedString = levelName;
                    SetTitleText();
                }
            }
        }
    }
    /// <summary>
    /// Cancels and tweens every pressed button back, then clears the path and re-enables input at
    /// once.
    /// </summary>
    private void OnErrorAnswer()
    {
        for (int i = 0; i < pressButtons.Count; i++)
        {
            var CBTemp = FindCB(pressButtons[i].x, pressButtons[i].y);
            U_CharacterButton.OnCancelPress(CBTemp, false);

            U_CharacterButton.TweenOnCancelPress(CBTemp);
        }
        // A one-cell path counts as a tap rather than a swipe, which feeds the swipe tutorial
        // counter.
        if (pressButtons.Count == 1)
        {
            GameMethod.ConditionEvent("SwipeMention", EventSwipeMention);
        }
        pressButtons.Clear();
        isMoving = false;
        
        AY_ViewManager.defaultInstance.SetEnable();
    }
    /// <summary>
    /// Order matters: the word is removed first, then the letters fly to their hint slots, then
    /// cleared cells are filled by shifting. Only then are buttons reset and their text redrawn
    /// from map. Control returns after a 0.3 s pause, and the level is either won or checked for
    /// being stuck.
    /// </summary>
    private System.Collections.IEnumerator OnRightAnswer()
    {
        canControl = false;
        restWordsList.Remove(pressedString);
        // CBMoveToHP uses pressedString, which IfRightAnswer rebuilt from the path just before
        // this started.
        yield return StartCoroutine(CBMoveToHP());

        yield return StartCoroutine(CBFall());

        for (var i = 0; i < allCharacterButtons.Length; i++)
        {
            U_CharacterButton.ResetAfterTween(allCharacterButtons[i]);
        }
        UpdateCBText();
        pressButtons.Clear();

        if(CheckWin() == false)
            UpdateHintButton();

        yield return new WaitForSeconds(0.3f);
        isMoving = false;
        AY_ViewManager.defaultInstance.SetEnable();
        canControl = true;
        if (CheckWin() == true)
        {
            OnWinSaveHintInfo();
            AY_ViewManager.defaultInstance.Dispatch("NormalLevelWin");
        }
        else
        {
            GameMethod.ConditionEvent("StackMention", EventStackMention);
        }
    }

    /// <summary>
    /// Won when no words remain; an empty word list counts as won at once.
    /// </summary>
    private bool CheckWin()
    {
        if (restWordsList.Count <= 0)
        {
            return true;
        }
        return false;
    }
    private bool CheckIfStuck()
    {
        return LevelFactory.ifMapStuck(map, CurrentLevelInfo.mapSize, restWordsList);
    }

    /// <summary>
    /// Pairs the i-th pressed button with the i-th slot of the found word, since slots come back in
    /// letter order and the path spells the word. Buttons start one interval apart, and each slot
    /// opens once its button's flight time has passed.
    /// </summary>
    private System.Collections.IEnumerator CBMoveToHP()
    {
        var AnswerHPs = FindHPWithAnswerString(pressedString);

        for (int i = 0; i < pressButtons.Count; i++)
        {
            var temp = FindCB(pressButtons[i].x.ToString() + pressButtons[i].y.ToString());
            temp.StopAllCoroutines();
            StartCoroutine(HPToOpen(AnswerHPs[i]));
            StartCoroutine(CBMoveTween(temp, AnswerHPs[i]));
            yield return new WaitForSeconds(GameTween.Instance.CBToHPInterval);
        }
    }
    private System.Collections.IEnumerator HPToOpen(U_HintPrefab HP)
    {
        yield return new WaitForSeconds(GameTween.Instance.CBMoveToHPTime);
        DealHPToOpen(HP);
    }
    /// <summary>
    /// The slot is briefly parented to the button's parent so its localPosition is read in the
    /// button's coordinate space; it is then put back.
    /// </summary>
    private System.Collections.IEnumerator CBMoveTween(U_CharacterButton CB, U_HintPrefab HP)
    {
        var HPParent = HP.transform.parent;
        HP.transform.SetParent(CB.transform.parent.transform);
        U_CharacterButton.TweenOnMove(CB, HP.GetComponent<RectTransform>().localPosition, true, GameTween.Instance.CBMoveToHPTime);
        HP.transform.SetParent(HPParent);
        yield return null;
    }
    /// <summary>
    /// Clears the found cells in map and then, per column, moves each gap's first non-empty cell
    /// further along the column into it, animating that button to the gap's position. For example,
    /// a column holding [-, -, C] becomes [C, -, -]. When no letter lies beyond a gap, the column
    /// scan ends early. The wait matches the longer animation that ran.
    /// </summary>
    private System.Collections.IEnumerator CBFall()
    {
        var ifFall = false;

        for (int i = 0; i < pressButtons.Count; i++)
        {
            map[pressButtons[i].x, pressButtons[i].y] = nullChar;
        }

        for (int i = 0; i < CurrentLevelInfo.mapSize; i++)
        {
            for (int j = 0; j < CurrentLevelInfo.mapSize - 1; j++)
            {
                if (map[j, i] == nullChar)
                {
                    for (int k = j + 1; k < CurrentLevelInfo.mapSize; k++)
                    {
                        if (map[k, i] != nullChar)
                        {
                            #region DoTween
                            var temp = map[k, i];
                            map[k, i] = map[j, i];
                            map[j, i] = temp;
                            U_CharacterButton needMove = FindCB(k, i);
                            var moveTo = FindCB(j, i).mPos;
                            U_CharacterButton.TweenOnMove(needMove, moveTo, false, GameTween.Instance.CBFallTime);
                            #endregion DoTween
                            ifFall = true;
                            break;
                        }

                        if (k == CurrentLevelInfo.mapSize - 1)
                        {
                            // No letters remain further along this column, so setting j past the
                            // end stops its scan.
                            j = CurrentLevelInfo.mapSize;
                        }
                    }
                }
            }
        }

        if (ifFall)
        {
            yield return new WaitForSeconds(GameTween.Instance.CBFallTime);
        }
        else
        {
            yield return new WaitForSeconds(GameTween.Instance.CBMoveToHPTime);
        }
    }

    /// <summary>
    /// Staggers each button's appear delay by its index over the whole grid, from a base of 1 s
    /// when loading and 0.5 s otherwise. Input stays off until the full spread has run.
    /// </summary>
    private void InitCBsTween(bool ifDelay)
    {
        AY_ViewManager.defaultInstance.SetDisable(0.1f + GameTween.Instance.CBInitDur + GameTween.Instance.CBInitDel);
        for (int i = 0; i < allCharacterButtons.Length; i++)
        {
            if (ifDelay)
            {
                allCharacterButtons[i].AnimScale.delay = 1 + GameTween.Instance.CBInitDel / allCharacterButtons.Length * i;
            }
            else
            {
                allCharacterButtons[i].AnimScale.delay = 0.5f + GameTween.Instance.CBInitDel / allCharacterButtons.Length * i;
            }

            U_CharacterButton.TweenOnInit(allCharacterButtons[i]);
        }
    }
    /// <summary>
    /// Rebuilds pressedString from the path's cells in map and compares it with each remaining
    /// word. On a match, it plays the answer sound: sound 9 for the last word, otherwise one chosen
    /// by how many words were already found.
    /// </summary>
    private bool IfRightAnswer()
    {
        pressedString = string.Empty;
        for (int i = 0; i < pressButtons.Count; i++)
        {
            pressedString += map[pressButtons[i].x, pressButtons[i].y];
        }

        for (int i = 0; i < restWordsList.Count; i++)
        {
            if (pressedString == restWordsList[i])
            {
                //correct Answer
                if (restWordsList.Count == 1)
                {
                    AudioOnRightAnswer(1, true);
                }
                else
                {
                    AudioOnRightAnswer(CurrentLevelInfo.words.Length - restWordsList.Count);
                }
                return true;
            }
        }
        return false;
    }


    /// <summary>
    /// Loads the level, sets the title to the localized main-level name plus sub-level number,
    /// refreshes the middle text and reports the level start with the words joined by commas. The
    /// grid is not built here; ReLoad does that.
    /// </summary>
    public void NormalLevelInit(SimpleJSON.JSONNode levelInfoJsn, int level, int mode, bool isNewLevel)
    {
        LoadJsonMapInfo(levelInfoJsn, level, mode);
        this.isNewLevel = isNewLevel;

        int mainLevel, subLevel;
        GameMethod.ConvertLevel(level, out mainLevel, out subLevel);
        levelName = AY_Localization.GetText("MainLevelN" + mainLevel) + " - " + subLevel;
        pressedString = levelName;

        SetTitleText();
        SetMiddleText();

        TryPressCount = 0;

        {
            string joinedWords = string.Empty;
            if (CurrentLevelInfo.words != null && CurrentLevelInfo.words.Length > 0)
            {
                joinedWords = string.Join(",", CurrentLevelInfo.words);
            }

            AY_GTA.TrackeventLevelBegin(CurrentLevelInfo.GetGTALevel(), CurrentLevelInfo.mode, joinedWords);
        }
    }


    public void DL_Load(SimpleJSON.JSONNode mapinfo, int level)
    {
    }
    /// <summary>
    /// Rebuilds map and the word list from the level data, lays out the buttons, sets their letters
    /// and plays their appear tween. It then may raise the how-to-play event and, by default,
    /// rebuilds the hint pool.
    /// </summary>
    public void ReLoad(bool ifInitHint = true, bool ifLoad = false)
    {
        SetMap();
        GeneratePoolInit();

        ResetCBsOnLoad();
        InitCBsTween(ifLoad);

        if (Mode == GameMode.Normal)
            GameMethod.ConditionEvent("FirstHTP", EventFirstHTP);
        else if (Mode == GameMode.Daily)
            GameMethod.ConditionEvent("FirstHTP", EventFirstHTP);

        if (ifInitHint)
            InitHintPool();
    }
    public void LoadJsonMapInfo(SimpleJSON.JSONNode levelInfoJsn, int level, int mode)
    {
        CurrentLevelInfo = new LevelInfo(levelInfoJsn, level, mode);
        // The JSON node's text form carries quotes, which are trimmed to leave the raw letter
        // string.
        CurrentLevelInfo.queue = levelInfoJsn["queue"].ToString().Trim(new char[]{'"'});

        // The side is the i from 2 to 8 whose square equals the letter count; for example, 16
        // letters give a 4×4 map.
        for (int i = 2; i < 9; i++)
        {
            if(CurrentLevelInfo.queue.Length == i * i)
            {
                CurrentLevelInfo.mapSize = i;
                break;
            }
        }
        var count = levelInfoJsn["words"].Count;
        CurrentLevelInfo.words = new string[count];
        for (int i = 0; i < count; i++)
        {
            CurrentLevelInfo.words[i] = levelInfoJsn["words"][i];
        }
    }
    /// <summary>
    /// Fills map row by row from the queue, so for "ABCD" on a 2×2 map, row 0 is A B and row 1 is C
    /// D. It also restores the full word list, keeping duplicate words as separate entries.
    /// </summary>
    public void SetMap()
    {
        map = new char[CurrentLevelInfo.mapSize, CurrentLevelInfo.mapSize];
        for (int i = 0; i < CurrentLevelInfo.mapSize; i++)
        {
            for (int j = 0; j < CurrentLevelInfo.mapSize; j++)
            {
                map[i, j] = CurrentLevelInfo.queue[i * CurrentLevelInfo.mapSize + j];
            }
        }
        restWordsList.Clear();
        for (int i = 0; i < CurrentLevelInfo.words.Length; i++)
        {
            restWordsList.Add(CurrentLevelInfo.words[i]);
        }
    }
    public void SetTitleText()
    {
        if (pressedString != levelName)
        {
            TitleText.text = pressedString;
            if (pressedString.Length > 14)
            {
                // Keeps the first 6 and last 7 letters around "...", so a 20-letter path shows as
                // 16 characters.
                TitleText.text = pressedString.Substring(0, 6) + "..." + pressedString.Substring(pressedString.Length - 7);
            }
        }
        else
        {
            TitleText.text = pressedString;
        }
    }
    private void SetMiddleText()
    {
        if (Mode == GameMode.Normal)
        {
            // The percentage is stored in solvePercent and shown with two decimals only when it is
            // above zero.
            if((solvePercent = GameMethod.SolvePercentGet(GameApp.player.SelectedLevel)) > 0)
                MiddleText.text = string.Format(AY_Localization.GetText("PlayGround1"), solvePercent.ToString("f2"));
            else
                MiddleText.text = string.Empty;
        }
        else if (Mode == GameMode.Daily)
        {
            MiddleText.text = string.Empty;
        }
    }

    public bool EventFirstHTP()
    {
        AY_GTA.TrackeventTutorialView("howtoplay", "autohowtoplay");
        AY_ViewManager.defaultInstance.DefPopupDialog("HowToPlayDialog");
        return true;
    }
    /// <summary>
    /// On the third failed tap it shows the swipe dialog once; after four calls the counter stops
    /// and no further dialog is shown.
    /// </summary>
    bool EventSwipeMention()
    {
        if (ClickTime < 4)
        {
            ClickTime++;
            if (ClickTime == 3)
            {
                AY_GTA.TrackeventTutorialView("howtoswipe", "autoswipe");
                AY_ViewManager.defaultInstance.DefPopupDialog("SwipeDialog");
                return true;
            }
        }
        return false;
    }
    private bool EventSizeMention()
    {
        if (isNewLevel == true && GameApp.player.TopMainLevel == 3 && GameApp.player.TopSubLevel == 1)
        {
            AY_ViewManager.defaultInstance.DefPopupDialog("SizeMentionDialog");
            return true;
        }
        return false;
    }

    /// <summary>
    /// When no remaining word can be formed on the current map, it dispatches GameStuck.
    /// </summary>
    private bool EventStackMention()
    {
        if (CheckIfStuck())
        {
            AY_ViewManager.defaultInstance.Dispatch("GameStuck");
            return true;
        }
        return false;
    }

    public void AudioOnCBClicks(int index)
    {
        // Maps any index to sounds 1 to 9 in turn, so for example index 10 plays "OnClickCB/2".
        AY_AudioMgr.PlaySound("OnClickCB/" + (index % 9 + 1));
    }
    public void AudioOnRightAnswer(int index, bool ifLast = false)
    {
        if (ifLast)
        {
            AY_AudioMgr.PlaySound("OnCBToHP/" + 9);
        }
        else
        {
            AY_AudioMgr.PlaySound("OnCBToHP/" + (index % 9 + 1));
        }
    }
    /// <summary>
    /// Order matters: answeredInfoThisTurn and the slot lists must exist before CreateNewHintPool
    /// reads the saved record and builds slots. Old hint lines are destroyed first when there are
    /// any.
    /// </summary>
    public void InitHintPool()
    {
        AllHPs = new List<U_HintPrefab>();
        UnShowedHPs = new List<U_HintPrefab>();
        answeredInfoThisTurn = new bool[CurrentLevelInfo.words.Length];

        if (HintLines != null)
        {
            DeleteOldPool();
        }
        HintLines = new List<GameObject>();

        HintCountUpdate();

        CreateNewHintPool(CurrentLevelInfo.words, CurrentLevelInfo.mapSize, CurrentLevelInfo.level);
    }
    /// <summary>
    /// Enables the layouts, loads the hint record, creates slots, gives them letters and states,
    /// sets the button, and lets the layouts be closed after one frame.
    /// </summary>
    private void CreateNewHintPool(string[] words, int mapSize, int level)
    {
        OpenLayout();

        LoadHintInfo();
        GenerateHintPool(words, mapSize);

        InitAllHPs(words);

        UpdateHintButton();

        // Runs on GameApp.Instance rather than this component.
        GameApp.Instance.StartCoroutine(CloseLayout());
    }

    public void OpenLayout()
    {
        HintPool.GetComponent<GridLayoutGroup>().enabled = true;
        for (int i = 0; i < HintLines.Count; i++)
        {
            HintLines[i].GetComponent<HorizontalLayoutGroup>().enabled = true;
        }
    }
    /// <summary>
    /// Waits one frame so the layout groups can place the slots, then disables them so later
    /// reparenting does not move the slots.
    /// </summary>
    public IEnumerator CloseLayout()
    {
        yield return null;

        HintPool.GetComponent<GridLayoutGroup>().enabled = false;
        for (int i = 0; i < HintLines.Count; i++)
        {
            HintLines[i].GetComponent<HorizontalLayoutGroup>().enabled = false;
        }
    }
    public void DeleteOldPool()
    {
        for (int i = 0; i < HintLines.Count; i++)
        {
            DestroyImmediate(HintLines[i]);
        }
    }
    /// <summary>
    /// Packs words greedily into lines: count starts at -1 and each word adds its length plus one
    /// separator. A word is taken while the line limit is still greater than the new count. For
    /// example, with a limit of 10, "CAT" (3) and "DOG" (7) fit, while "BIRD" would reach 12 and so
    /// starts the next line with count 4.
    /// </summary>
    public void GenerateHintPool(string[] words, int mapSize)
    {
        HintPool.GetComponent<GridLayoutGroup>().cellSize = new Vector2(1920, IntervalY[mapSize]);

        List<string> restWordsTemp = new List<string>();
        int filledWords = 0;

        for (int i = 0; i < words.Length; i++)
        {
            restWordsTemp.Add(words[i]);
        }

        List<string> wordsInThisLine = new List<string>();

        while (restWordsTemp.Count > 0)
        {
            wordsInThisLine.Clear();
            int count = -1;
            while (true)
            {
                if(restWordsTemp.Count > 0){
                    if(MaxCountInLine[mapSize] > count + 1 + restWordsTemp[0].Length){
                        count = count + 1 + restWordsTemp[0].Length;
                        wordsInThisLine.Add(restWordsTemp[0]);
                        restWordsTemp.RemoveAt(0);
                    }else{
                        break;
                    }
                }else{
                    break;
                }
            }
            //Call GenerateLine
            GenerateLine(wordsInThisLine, count, IntervalX[CurrentLevelInfo.mode], words, ref filledWords);
        }
    }

    /// <summary>
    /// Creates count slots for one line. Letter slots take the current word index and letter
    /// position. A slot past the first word's length is a disabled gap named "No", which moves on
    /// to the next word. For [CAT, DOG] with count 7, slots 0-2 are word 0, slot 3 is the gap and
    /// slots 4-6 are word 1. The final increment after the loop accounts for the line's last word.
    /// </summary>
    public void GenerateLine(List<string> wordsInThisLine, int count, int intervalX, string[] words, ref int filledWords)
    {
        var tempLine = Instantiate(HintLine);

        tempLine.transform.SetParent(HintPool.transform, true);
        tempLine.transform.localScale = Vector3.one;
        tempLine.GetComponent<HorizontalLayoutGroup>().spacing = intervalX;

        HintLines.Add(tempLine);

        int characterInWordIndex = 0;
        for (int i = 0; i < count; i++)
        {
            var tempPrefab = Instantiate(HintPrefab);
            tempPrefab.transform.SetParent(tempLine.transform, true);
            tempPrefab.transform.localScale = Vector3.one;
            if (characterInWordIndex < wordsInThisLine[0].Length)
            {
                var tempHP = tempPrefab.GetComponent<U_HintPrefab>();
                tempHP.WordIndex = filledWords;
                tempHP.CharacterInWordIndex = characterInWordIndex;
                AllHPs.Add(tempHP);
                UnShowedHPs.Add(tempHP);
                characterInWordIndex++;
            }
            else
            {
                tempPrefab.name = "No";
                U_HintPrefab.ToDisable(tempPrefab.GetComponent<U_HintPrefab>());
                characterInWordIndex = 0;
                filledWords++;
                wordsInThisLine.RemoveAt(0);
            }
        }
        filledWords++;
    }

    //hinted
    public void LoadHintInfo()
    {
        if (Mode == GameMode.Normal)
        {
            levelHintInfo = AY_Data.GetString(CurrentLevelInfo.hintrecorder, CurrentLevelInfo.level.ToString(), "n");
        }
        else if (Mode == GameMode.Daily)
        {
            levelHintInfo = AY_Data.GetString("dailyrecorder", CurrentLevelInfo.level.ToString(), "n");
        }
        
        // A saved record is "q", then one hint count per word, one answered flag per word, then
        // the solutioned and solved flags, so n words give 2n + 3 parts.
        if(levelHintInfo == "n" || levelHintInfo[0] != 'q')
        {
            levelHintInfo = GetNewHintInfo();
        }

        levelHintInfoSplit = levelHintInfo.Split('_');
        //isEnough
        if (CheckHintInfoSplitLength(levelHintInfoSplit.Length, CurrentLevelInfo.words.Length) == false)
        {
            levelHintInfo = GetNewHintInfo();
            levelHintInfoSplit = levelHintInfo.Split('_');
        }
        //load "hinted"
        var hintedValid = LoadHintedInfo(levelHintInfoSplit);

        //load "answered"&&"if(is)solutioned ifSoled"
        if (hintedValid)
        {
            isSolved         = levelHintInfoSplit[levelHintInfoSplit.Length - 1] == "1";
            isSolutioned    = levelHintInfoSplit[levelHintInfoSplit.Length - 2] == "1";
            LoadAnsweredInfo(levelHintInfoSplit);
        }
        //re build hintinfo by used hint times
        else
        {
            isSolved         = levelHintInfoSplit[levelHintInfoSplit.Length - 1] == "1";
            isSolutioned    = levelHintInfoSplit[levelHintInfoSplit.Length - 2] == "1";
            LoadAnsweredInfo(levelHintInfoSplit);

            int usedHintCount;
            bool solved;
            GameMethod.HintGetLevelUsedCount(CurrentLevelInfo.level, CurrentLevelInfo.mode, out solved, out usedHintCount);

            ReBuildHintedInfo(usedHintCount);
        }
    }

    /// <summary>
    /// Replays the given number of hints from zero, without touching slots, saving or consuming
    /// items. It stops early when no word can take another hint, and then saves once.
    /// </summary>
    private void ReBuildHintedInfo(int hintedCount)
    {
        wordHintedInfo = new int[CurrentLevelInfo.words.Length];

        for (; hintedCount > 0 && GetNextHintWordIndex() >= 0; hintedCount--)
        {
            UseHint(false, false, false);
        }
        SaveHintInfo();
    }
    private bool CheckHintInfoSplitLength(int splitLength, int wordCount)
    {
        return (splitLength - 3) / 2 == wordCount;
    }
    /// <summary>
    /// For two words this gives "q_0_0_0_0_0_0", which has 7 parts.
    /// </summary>
    private string GetNewHintInfo()
    {
        var hintInfo = "q";
        for (var i = 0; i < CurrentLevelInfo.words.Length; i++)
        {
            hintInfo += "_0_0";
        }
        hintInfo += "_0_0";

        return hintInfo;
    }

    /// <summary>
    /// Parts 1 to n are the hint counts; a count larger than its word's length makes the record
    /// invalid.
    /// </summary>
    private bool LoadHintedInfo(string[] infoSplit)
    {
        wordHintedInfo = new int[CurrentLevelInfo.words.Length];
        int temp = 0;
        for (int i = 0; i < wordHintedInfo.Length; i++)
        {
            if (Mode == GameMode.Normal)
            {
                temp = int.Parse(infoSplit[1 + i]);
                if (temp > CurrentLevelInfo.words[i].Length) { return false; }
                wordHintedInfo[i] = temp;
            }
            else if(Mode == GameMode.Daily)
            {
                temp = int.Parse(infoSplit[1 + i]);
                if (temp > CurrentLevelInfo.words[i].Length) { return false; }
                wordHintedInfo[i] = temp;
            }
        }
        return true;
    }
    private void LoadAnsweredInfo(string[] infoSplit)
    {
        // Answered flags follow the n hint counts, at parts n + 1 to 2n.
        wordAnsweredInfo = new bool[CurrentLevelInfo.words.Length];
        for (int i = 0; i < wordAnsweredInfo.Length; i++)
        {
            wordAnsweredInfo[i] = infoSplit[1 + CurrentLevelInfo.words.Length + i] == "1";
        }
    }

    public void InitAllHPs(string[] words)
    {
        InitHPsCharacter(words);
        InitHPsState();
    }

    private void InitHPsCharacter(string[] words)
    {
        for (int i = 0; i < AllHPs.Count; i++)
        {
            if (AllHPs[i].name != "No")
            {
                U_HintPrefab.Init(    AllHPs[i], 
                                      words[AllHPs[i].WordIndex][AllHPs[i].CharacterInWordIndex].ToString(), 
                                      CurrentLevelInfo.mapSize, 
                                      FontSize[CurrentLevelInfo.mode],
                                      HintBottomSize[CurrentLevelInfo.mode]);
            }
        }
    }
    /// <summary>
    /// A letter shows as hinted when its position is below its word's hint count; for example, a
    /// count of 2 on "CAT" marks C and A.
    /// </summary>
    private void InitHPsState()
    {
        for (int i = 0; i < AllHPs.Count; i++)
        {
            if (AllHPs[i].name != "No")
            {
                if (AllHPs[i].CharacterInWordIndex < wordHintedInfo[AllHPs[i].WordIndex])
                {
                    DealHPToHinted(AllHPs[i]);
                }
            }
        }
    }
    private void DealHPToHinted(U_HintPrefab temp)
    {
        U_HintPrefab.ToHinted(temp);
        if (UnShowedHPs.Contains(temp))
        {
            UnShowedHPs.Remove(temp);
        }
    }

    /// <summary>
    /// Reveals the next letter of the word chosen by GetNextHintWordIndex. It saves unless the
    /// level is solved, and consumes a hint item unless the level is solved or the word was
    /// answered before. The parameters let ReBuildHintedInfo replay hints on the counts alone.
    /// </summary>
    public void UseHint(bool ifDealHPToHinted = true, bool ifDoSave = true, bool ifDoConsume = true)
    {
        if(UnShowedHPs.Count <= 0 && ifDealHPToHinted) return;   // a rebuild of the record comes before the pool

        var wordHintIndex = GetNextHintWordIndex();

        //fix hintInfo
        for (int i = 0; i < AllHPs.Count; i++)
        {
            // The slot to reveal is the word's letter at the position equal to its current hint
            // count, which the following line then increases.
            if (AllHPs[i].WordIndex == wordHintIndex && AllHPs[i].CharacterInWordIndex == wordHintedInfo[wordHintIndex])
            {
                if (ifDealHPToHinted)
                    DealHPToHinted(AllHPs[i]);
                break;
            }
        }
        wordHintedInfo[wordHintIndex]++;

        //save new info
        if (IsHintInfoNeedSave() && ifDoSave)
        {
            SaveHintInfo();
        }

        //consume hint
        if (IsHintConsume(wordHintIndex) && ifDoConsume)
        {
            ConsumeHint();
        }

        //update
        HintCountUpdate();
        UpdateHintButton();
    }
    private bool IsHintInfoNeedSave()
    {
        return !isSolved;
    }
    private bool IsHintConsume(int hintWordIndex)
    {
        if (isSolved)
        {
            return false;
        }
        return !wordAnsweredInfo[hintWordIndex];
    }
    private void ConsumeHint()
    {
        AY_ItemMgr.ConsumeItem("hint", 1);
    }

    /// <summary>
    /// Picks the word with the fewest revealed letters among those not fully hinted and not found
    /// since the pool was built. Ties go to the lower index, since only a strict less-than replaces
    /// the pick. For example, counts [2, 0, 1] on three-letter words pick word 1. It returns -1
    /// when no word qualifies.
    /// </summary>
    public int GetNextHintWordIndex()
    {
        var temp = -1;
        for (int i = 0; i < CurrentLevelInfo.words.Length; i++)
        {
            if (temp == -1)
            {
                if (wordHintedInfo[i] < CurrentLevelInfo.words[i].Length && answeredInfoThisTurn[i] == false)
                {
                    temp = i;
                }
            }
            else
            {
                if (wordHintedInfo[i] < wordHintedInfo[temp] && wordHintedInfo[i] < CurrentLevelInfo.words[i].Length && answeredInfoThisTurn[i] == false)
                {
                    temp = i;
                }
            }
        }

        return temp;
    }
    /// <summary>
    /// Finds the first word equal to the answer and records it as answered, then returns that
    /// word's slots in creation order, which is letter order.
    /// </summary>
    public List<U_HintPrefab> FindHPWithAnswerString(string AnswerString)
    {
        var HPs2Open = new List<U_HintPrefab>();

        int TargetWordIndex = 0;
        for (; TargetWordIndex < CurrentLevelInfo.words.Length; TargetWordIndex++)
        {
            if (AnswerString == CurrentLevelInfo.words[TargetWordIndex])
            {
                SaveAnsweredInfo(TargetWordIndex);
                break;
            }
        }
        for (int i = 0; i < AllHPs.Count; i++)
        {
            if (AllHPs[i].name != "No")
            {
                if (AllHPs[i].WordIndex == TargetWordIndex)
                {
                    HPs2Open.Add(AllHPs[i]);
                }
            }
        }
        return HPs2Open;
    }
    /// <summary>
    /// The persisted flag changes only before the level is solved, but the word is always locked
    /// out of hints for this pool.
    /// </summary>
    private void SaveAnsweredInfo(int i)
    {
        if (!isSolved)
        {
            wordAnsweredInfo[i] = true;
            SaveHintInfo();
        }
        answeredInfoThisTurn[i] = true;//register hint lock wordIndex
    }
    public void DealHPToOpen(U_HintPrefab HPs2Open)
    {
        U_HintPrefab.ToOpen(HPs2Open);
        if (UnShowedHPs.Contains(HPs2Open))
        {
            UnShowedHPs.Remove(HPs2Open);
        }
    }
    /// <summary>
    /// Precedence: with no unshowed slots, the solution button is shown; otherwise, with no hints
    /// left, the more-hints button; otherwise, the hint button.
    /// </summary>
    public void UpdateHintButton()
    {
        int ButtonIndex = 0;

        if (UnShowedHPs.Count != 0)
        {
            ButtonIndex = 0;
        }
        if (HintMgr.hintCount <= 0)
        {
            ButtonIndex = 2;
        }
        if (UnShowedHPs.Count == 0)
        {
            ButtonIndex = 1;
        }
        HintButton.SetActive(ButtonIndex == 0);
        SolutionButton.SetActive(ButtonIndex == 1);
        MoreHintButton.SetActive(ButtonIndex == 2);
    }
    /// <summary>
    /// In Normal mode, a win is written only for a new level; in Daily mode, only on the first win.
    /// </summary>
    public void OnWinSaveHintInfo()
    {
        if (Mode == GameMode.Normal && isNewLevel)
        {
            isSolved = true;
            SaveHintInfo();
        }
        else if (Mode == GameMode.Daily)
        {
            if (!isSolved)
            {
                isSolved = true;
                SaveHintInfo();
            }
        }
    }
    /// <summary>
    /// Records are stored by level number, under the level's hintrecorder key in Normal mode and
    /// under "dailyrecorder" in Daily mode.
    /// </summary>
    public void SaveHintInfo()
    {
        if(Mode == GameMode.Normal)
        {
            AY_Data.SetString(CurrentLevelInfo.hintrecorder, CurrentLevelInfo.level.ToString(), CurInfoToString(), true);
        }
        else if (Mode == GameMode.Daily)
        {
            AY_Data.SetString("dailyrecorder", CurrentLevelInfo.level.ToString(), CurInfoToString(), true);
        }
    }
    /// <summary>
    /// For hint counts [1, 0], answered [true, false], not solutioned and solved, this gives
    /// "q_1_0_1_0_0_1".
    /// </summary>
    private string CurInfoToString()
    {
        string temp = "q";
        for (int i = 0; i < wordHintedInfo.Length; i++)
        {
            temp += "_" + wordHintedInfo[i];
        }
        for (int i = 0; i < wordAnsweredInfo.Length; i++)
        {
            temp += "_" + (wordAnsweredInfo[i] ? "1" : "0");
        }
        temp += "_" + (isSolutioned ? 1 : 0);
        temp += "_" + (isSolved ? 1 : 0);
        return temp;
    }

    public void HintCountUpdate()
    {
        UpdateHintButton();
        HintCountT.text = HintMgr.hintCount.ToString();
    }
    /// <summary>
    /// True once every slot shows a hinted or opened letter.
    /// </summary>
    public bool CheckIfSolution()
    {
        return UnShowedHPs.Count == 0;
    }
    /// <summary>
    /// Sets the flag in memory only; it reaches storage with the next SaveHintInfo.
    /// </summary>
    public void UseSolution()
    {
        isSolutioned = true;
    }
}
