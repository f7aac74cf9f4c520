/*
 * Lets the user enter a redeem code, cleaning the field to uppercase letters and digits while
 * typing, and submits it through AY_Redeem.FetchRedeem with the screen disabled and a loading HUD
 * shown; both back buttons go to SettingScreen.
 */
using SYVORIX.UIFrame;
using RalbeVex.Public;
using UnityEngine;
using UnityEngine.UI;

public class RedeemScreen : AY_ScreenView 
{
    public InputField CodeInputField;

    public override void OnInit()
    {
        AY_ViewUtil.TransformFullParent(rectTransform);
        base.OnInit();
    }

    public override void OnLoad(object args)
    {
        base.OnLoad(args);
        CodeInputField.onValueChanged.AddListener(InputHandle);

    }

    /// <summary>
    /// Setting CodeInputField.text below fires this handler again; the equality check ends that
    /// second pass, since already cleaned text cleans to itself. For example "ab-1" becomes "AB1",
    /// and the re-entry with "AB1" returns early.
    /// </summary>
    void InputHandle(string input)
    {
        if (string.IsNullOrEmpty(input))
        {
            return;
        }

        var upperInput = input.ToUpper();

        var finalInput = string.Empty;
        for (var index = 0; index < upperInput.Length; index ++)
        {
            if ((upperInput[index] >= 'A' && upperInput[index] <= 'Z') ||(upperInput[index] >= '0' && upperInput[index] <= '9'))
            {
                finalInput += upperInput[index];                
            }
        }

        if (finalInput == input)
        {
            return;
        }

        CodeInputField.text = finalInput;
    }
    protected override void InitButton()
    {
        BtnActions.Add("btn_ExcuteRedeem", BtnExcuteRedeem);
        BtnActions.Add("btn_Back", BtnBack);
        BtnActions.Add("btn_AndroidBack", BtnBack);
        base.InitButton();
    }

    void BtnBack()
    {
        SetDisable(0);
        AY_ViewManager.defaultInstance.GotoScreenForward("SettingScreen");
    }

    /// <summary>
    /// The field is cleared before the empty check, and the callback restores input and hides the
    /// HUD whatever ret holds.
    /// </summary>
    void BtnExcuteRedeem()
    {
        var code = CodeInputField.text;
        CodeInputField.text = string.Empty;

        if (code == string.Empty)
        {
            return;
        }

        SetDisable(0);
        AY_ViewManager.SetLoadingHud(true, 0);
        AY_Redeem.FetchRedeem(code, (ret) =>
        {
            SetEnable();
            AY_ViewManager.defaultInstance.SetEnable();
            AY_ViewManager.SetLoadingHud(false, 8);
        });
    }
}
