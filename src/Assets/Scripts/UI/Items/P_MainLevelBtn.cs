/*
 * Drives one main-level button in a level list. Init hooks the click handler and tints the button
 * by mode once; UpdateInfo then fills it for a given main level and can be called again to reuse
 * it. A level is open when it is at or below the player's TopMainLevel. Clicking an open button
 * stores its level in the shared SelectedBtn and dispatches "MainLevelBtnClick" to the view
 * manager.
 */
using UnityEngine;
using DevelopEngine;
using UnityEngine.UI;
using SYVORIX;
using SYVORIX.UIFrame;

public class P_MainLevelBtn : MonoBehaviour {
    public AY_Button mButton;
    public GameObject Content;
    [HideInInspector]
    public int MainLevel;

    public CanvasGroup mCanvasGroup;
    public Text LevelNumber;
    public Image Arrow;
    public Text Name;
    public Text Info;

    public Sprite ArrowOn;
    public Sprite ArrowOff;

    /// <summary>
    /// Shared by every button: listeners of "MainLevelBtnClick" read the clicked level here.
    /// </summary>
    public static int SelectedBtn = 0;

    public Image ColorImage;

    public bool isOpen {
        get {
            return MainLevel <= GameApp.player.TopMainLevel;
        }
    }

    /// <summary>
    /// Call once per button; each call adds another click subscription.
    /// </summary>
    public void Init() {
        InitButton(this);
        InitColorImage(this);
    }

    /// <summary>
    /// MainLevel is set first because the open state and the text lookups read it.
    /// </summary>
    public void UpdateInfo(int mainLevel) {
        SetPrivateField(this, mainLevel);
        InitLevelNumber(this, mainLevel);
        SetButtonState(this);
        UpdateText(this);
    }

    private static void InitColorImage(P_MainLevelBtn b) {
        // Mode indexes 4 to 9 pick a tint; any other index leaves the color as it was.
        switch (GameApp.player.currentModeIndex) {
            case 4: b.ColorImage.color = GameTween.Instance.letter4; break;
            case 5: b.ColorImage.color = GameTween.Instance.letter5; break;
            case 6: b.ColorImage.color = GameTween.Instance.letter6; break;
            case 7: b.ColorImage.color = GameTween.Instance.letter7; break;
            case 8: b.ColorImage.color = GameTween.Instance.letter8; break;
            case 9: b.ColorImage.color = GameTween.Instance.letter9; break;
        }
    }

    void OnBtnClick() {
        if (isOpen) {
            SelectedBtn = MainLevel;
            AY_ViewManager.defaultInstance.Dispatch("MainLevelBtnClick");
        }

    }

    private static void UpdateText(P_MainLevelBtn b) {
        // Localization keys append the level number, so level 3 reads "MainLevelN3" and
        // "MainLevelT3".
        b.Name.text = AY_Localization.GetText("MainLevelN" + b.MainLevel);
        b.Info.text = AY_Localization.GetText("MainLevelT" + b.MainLevel);
    }

    private static void InitButton(P_MainLevelBtn b) {
        b.mButton.OnBtnClick += b.OnBtnClick;
    }



    public static void SetButtonState(P_MainLevelBtn b) {
        if (b.isOpen)
            SetButtonOpen(b);
        else
            SetButtonClose(b);
    }

    private static void SetButtonOpen(P_MainLevelBtn b) {
        b.Arrow.sprite = b.ArrowOn;
        b.Arrow.SetNativeSize();
        b.mCanvasGroup.alpha = 1f;
        b.mCanvasGroup.interactable = true;
        b.mCanvasGroup.blocksRaycasts = true;
    }

    private static void SetButtonClose(P_MainLevelBtn b) {
        b.Arrow.sprite = b.ArrowOff;
        b.Arrow.SetNativeSize();
        // Half alpha dims the button, and turning off interaction and raycasts stops it from
        // receiving clicks.
        b.mCanvasGroup.alpha = 0.5f;
        b.mCanvasGroup.interactable = false;
        b.mCanvasGroup.blocksRaycasts = false;
    }

    private static void SetPrivateField(P_MainLevelBtn b, int mainLevel) {
        b.MainLevel = mainLevel;
    }

    private static void InitLevelNumber(P_MainLevelBtn b, int mainLevel) {
        b.LevelNumber.text = mainLevel.ToString();
    }
}
