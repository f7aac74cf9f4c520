/*
 * A checkbox for an invite row: pointer down makes it the EventSystem selection, and a click flips
 * isSelected and its sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using SYVORIX;
using SYVORIX.UIFrame;

public class U_InviteToggle : U_MonoSelectItem {
    public bool isSelected;
    public Image mImage;
    public Sprite tog_selected;
    public Sprite tog_unselected;

    public static void Init(U_InviteToggle toggle) {
        toggle.Trigger.Add(toggle.SelectThis, P_EventType.OnDown);
        toggle.Trigger.Add(toggle.OnClick, P_EventType.OnClick);
    }

    public void OnClick() {
        SetSelected(this, !isSelected);
        mImage.sprite = isSelected ? tog_selected : tog_unselected;
    }

    public static void SetSelected(U_InviteToggle toggle, bool ifSelected) {
        toggle.isSelected = ifSelected;
        toggle.mImage.sprite = toggle.isSelected ? toggle.tog_selected : toggle.tog_unselected;
        // Dispatches "SetDoInviteBtn" on every call, even when the value does not change.
        OnChangeInvitePrefabToggle();
    }

    public static void OnChangeInvitePrefabToggle() {
        AY_ViewManager.defaultInstance.Dispatch("SetDoInviteBtn");
    }
}
