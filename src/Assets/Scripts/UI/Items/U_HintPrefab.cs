using UnityEngine;
using UnityEngine.UI;

public class U_HintPrefab : MonoBehaviour {
    public Image BottomImage;
    public Image HintedImage;
    public Image AnsweredImage;
    public Text Character;

    public int WordIndex;
    public int CharacterInWordIndex;

    public TweenAlpha HintTween;
    public TweenAlpha AnswerTween;
    public TweenAlpha AnimAlphaText;

    /// <summary>
    /// 0-不提示也不回答 1-提示了 2-回答了
    /// </summary>
    public int state = 0;

    /// <summary>
    /// All three images share one square bottomSize. Init always ends in state 0, with the text
    /// hidden.
    /// </summary>
    public static void Init(U_HintPrefab HP, string character, int mapSize, int fontSize, int bottomSize) {
        HP.BottomImage.GetComponent<RectTransform>().sizeDelta = new Vector2(bottomSize, bottomSize);
        HP.HintedImage.GetComponent<RectTransform>().sizeDelta = new Vector2(bottomSize, bottomSize);
        HP.AnsweredImage.GetComponent<RectTransform>().sizeDelta = new Vector2(bottomSize, bottomSize);
        HP.Character.fontSize = fontSize;
        HP.Character.text = character;
        HP.Character.color = GameTween.Instance.CharacterUnpressedColor;
        ToClose(HP);
    }

    public static void ToClose(U_HintPrefab HP) {
        HP.state = 0;
        HP.HintedImage.gameObject.SetActive(false);
        HP.AnsweredImage.gameObject.SetActive(false);
        HP.Character.enabled = false;
    }

    public static void ToHinted(U_HintPrefab HP) {
        HP.state = 1;
        HP.HintedImage.gameObject.SetActive(true);
        HP.Character.enabled = true;
        HP.Character.color = GameTween.Instance.CharacterUnpressedColor;
        HP.HintTween.PlayForward();
        // The text alpha restarts from 0, so every hint fades the character in again.
        HP.AnimAlphaText.from = 0f;
        HP.AnimAlphaText.to = 1f;
        HP.AnimAlphaText.ResetToBeginning();
        HP.AnimAlphaText.PlayForward();
    }

    public static void ToOpen(U_HintPrefab HP) {
        HP.AnsweredImage.gameObject.SetActive(true);
        HP.Character.enabled = true;
        HP.Character.color = Color.white;
        // Coming from state 1 the text is already visible, so only the answer tween plays.
        // Otherwise the text also fades in from 0. Either way the state ends at 2.
        if (HP.state == 1) {
            HP.AnswerTween.PlayForward();
        }
        else {
            HP.AnswerTween.PlayForward();
            HP.AnimAlphaText.from = 0f;
            HP.AnimAlphaText.to = 1f;
            HP.AnimAlphaText.ResetToBeginning();
            HP.AnimAlphaText.PlayForward();
        }
        HP.state = 2;
    }

    public static void ToDisable(U_HintPrefab HP) {
        // State 3 hides the whole cell, bottom image included.
        HP.state = 3;
        HP.BottomImage.gameObject.SetActive(false);
        HP.HintedImage.gameObject.SetActive(false);
        HP.AnsweredImage.gameObject.SetActive(false);
        HP.Character.enabled = false;
    }
}
