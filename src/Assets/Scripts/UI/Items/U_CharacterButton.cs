/*
 * Controls one letter tile on the game board and its animations. Init_GetPrivateField runs once to
 * cache the controller and the tweens. Reset_OnLoadNew sizes and labels the tile for a new level,
 * and Reset_OnReload relabels it for a replay. SetPos records the home position, which TweenOnMove
 * starts from and ResetAfterTween returns to. A press shows the cover through an alpha tween, and
 * a cancel either fades the cover back or snaps it to its start color.
 */
using UnityEngine;
using UnityEngine.UI;
using DevelopEngine;

public class U_CharacterButton : MonoBehaviour {
    
    GameController mGame;

    public GameObject Content;
    public Image BottomImage;
	public Image CoverImage;
	public Text Character;

	public P_BasicEventTrigger ClickArea;
	public P_BasicEventTrigger HoverArea;

    public TweenScale AnimScale;
	public TweenPosition AnimPos;
    public TweenAlpha AnimAlp;

    /// <summary>
    /// Set while a move tween is pending, so ResetAfterTween restores the tile only once per move.
    /// </summary>
    public bool WaitForReset;
	public Vector3 mPos;

    public static void Init_GetPrivateField(U_CharacterButton CB, GameController game) {
        CB.WaitForReset = false;
        CB.mGame = game;
        CB.AnimScale = CB.GetComponent<TweenScale>();
        CB.AnimPos = CB.GetComponent<TweenPosition>();
    }

    public static void Reset_OnLoadNew(U_CharacterButton CB, int mapSize, string character) {
        CB.WaitForReset = false;
        // mapSize indexes both GameConst.CBImageSize and CBFontSize, so it must be a valid index
        // into both.
        CB.BottomImage.GetComponent<RectTransform>().sizeDelta = new Vector2(GameConst.CBImageSize[mapSize], GameConst.CBImageSize[mapSize]);
        CB.CoverImage.GetComponent<RectTransform>().sizeDelta = new Vector2(GameConst.CBImageSize[mapSize], GameConst.CBImageSize[mapSize]);
        // The tile is enabled first so a reused tile that was hidden shows again, unless its
        // character is "-", which hides it.
        CharacterButtonEnable(CB);
        CB.Character.text = character;
        if(character == "-")
            CharacterButtonDisable(CB);
        CB.Character.fontSize = GameConst.CBFontSize[mapSize];
        CB.Character.color = GameTween.Instance.CharacterUnpressedColor;
    }

    public static void Reset_OnReload(U_CharacterButton CB, string character) {
        CB.WaitForReset = false;
        CB.CoverImage.color = GameTween.Instance.CoverInitColor;
        CB.Character.text = character;
        CB.Character.color = GameTween.Instance.CharacterUnpressedColor;
    }

    public static void SetPos(U_CharacterButton CB) {
        // Call after the tile is laid out; the move and reset steps both read this position.
        CB.mPos = CB.transform.localPosition;
    }

    public static void TweenOnInit(U_CharacterButton CB) {
		CB.AnimScale.style = UITweener.Style.Once;
        CB.AnimScale.animationCurve = GameTween.Instance.CBInitCur;
		CB.AnimScale.from = Vector3.zero;
        CB.AnimScale.to = Vector3.one;
        CB.AnimScale.duration = GameTween.Instance.CBInitDur;
        CB.AnimScale.ResetToBeginning();
        CB.AnimScale.PlayForward();
    }

    public static void TweenOnCancelPress(U_CharacterButton CB) {
        CB.AnimScale.style = UITweener.Style.Once;
        CB.AnimScale.delay = 0f;
        CB.AnimScale.duration = GameTween.Instance.CBOnCancelTime;
        CB.AnimScale.animationCurve = GameTween.Instance.CBOnCancelCur;
        CB.AnimScale.from = Vector3.one;
        // Shrinks the tile from full size to 90% in x and y and keeps z at 1.
        CB.AnimScale.to = new Vector3(0.9f, 0.9f, 1f);
        CB.AnimScale.ResetToBeginning();
        CB.AnimScale.PlayForward();
    }

	public static void TweenOnMove(U_CharacterButton CB, Vector3 toPos, bool isToHP, float durationTime) {
        CB.WaitForReset = true;
        // Moving the tile under CBPoolUpperFloor takes it out of its pool parent while it travels;
        // ResetAfterTween puts it back.
        CB.transform.SetParent(CB.mGame.CBPoolUpperFloor);
        CB.AnimPos.style = UITweener.Style.Once;
        if (isToHP) {
            CB.AnimPos.animationCurve = GameTween.Instance.CBToHpPosCur;
            CB.AnimScale.animationCurve = GameTween.Instance.CBToHpScaCur;
        } else {
            CB.AnimPos.animationCurve = GameTween.Instance.CBFallCur;
        }
        CB.AnimPos.delay = 0f;
        CB.AnimPos.duration = durationTime;
        CB.AnimPos.from = CB.mPos;
        CB.AnimPos.to = toPos;
        CB.AnimPos.ResetToBeginning();
        CB.AnimPos.PlayForward();

        if (isToHP) {
            CB.AnimScale.style = UITweener.Style.Once;
            // When flying to HP, the tile also shrinks from 1 to 0 over the same duration, and its
            // scale is forced to 1 first so the tween starts from full size. A fall leaves the
            // scale unchanged.
            CB.AnimScale.enabled = false;
            CB.AnimScale.delay = 0f;
            CB.AnimScale.duration = durationTime;
            CB.transform.localScale = Vector3.one;
            CB.AnimScale.from = Vector3.one;
            CB.AnimScale.to = Vector3.zero;
            CB.AnimScale.ResetToBeginning();
            CB.AnimScale.PlayForward();
        }
	}
    
    public static void ResetAfterTween(U_CharacterButton CB) {
        if(CB.WaitForReset) {
            CB.WaitForReset = false;
            CB.transform.SetParent(CB.mGame.GeneratePool.transform);
            CB.transform.localScale = Vector3.one;
            CB.transform.localPosition = CB.mPos;
            // noAlp snaps the cover back to its start color instead of playing the fade in
            // reverse.
            OnCancelPress(CB, noAlp: true);
        }
    }

    public static void CharacterButtonDisable(U_CharacterButton CB) {
		CB.Content.SetActive(false);
	}

	public static void CharacterButtonEnable(U_CharacterButton CB) {
		CB.Content.SetActive(true);
	}

	public static void OnEffectivePress(U_CharacterButton CB) {
        if (!CB.CoverImage.IsActive()) {
            CB.CoverImage.gameObject.SetActive(true);
        }
        CB.AnimAlp.PlayForward();
        CB.Character.color = GameTween.Instance.CharacterWhite;
	}

    public static void OnCancelPress(U_CharacterButton CB, bool noAlp=false) {
        if(noAlp) {
            CB.AnimAlp.ResetToBeginning();
            CB.CoverImage.color = GameTween.Instance.CoverInitColor;
        }
        else {
            CB.AnimAlp.PlayReverse();
        }
        CB.Character.color = GameTween.Instance.CharacterUnpressedColor;
    }

}
