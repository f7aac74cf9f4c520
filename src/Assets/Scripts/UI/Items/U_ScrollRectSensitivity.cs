/*
 * A scroll view that treats a short, slow drag as a click. If the content moved less than 25 units
 * and the speed at both start and end stayed under 300, the press is forwarded to
 * AY_Button.SelectedButton, which is then cleared. For example, a 10-unit drag at speeds 120 and
 * 80 counts as a click.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class U_ScrollRectSensitivity : ScrollRect {

    private Vector3 mPos;
    private float beginSpeed;
    private float endSpeed;
    float maxDistance = 25f;

    public override void OnBeginDrag(PointerEventData eventData) {
        mPos = content.transform.localPosition;
        beginSpeed = velocity.magnitude;
        base.OnBeginDrag(eventData);
    }

    public override void OnEndDrag(PointerEventData eventData) {
        float dist = Vector2.Distance(mPos, content.transform.localPosition);
        endSpeed = velocity.magnitude;
        if(dist < maxDistance && beginSpeed < 300f && endSpeed < 300f && AY_Button.SelectedButton != null) {
            AY_Button.SelectedButton.OnPointerClick(eventData);
            AY_Button.SelectedButton = null;
        }
        base.OnEndDrag(eventData);
    }
}
