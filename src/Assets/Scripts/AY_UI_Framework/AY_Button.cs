using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 界面按钮: a click raises OnBtnClick (a view binds it to BtnActions[name of the GameObject]).
/// The last pressed button is kept, so that a scroll view can click it after a short drag.
/// </summary>
public class AY_Button : MonoBehaviour, IPointerDownHandler, IPointerClickHandler
{
    public static AY_Button SelectedButton;

    public event Action OnBtnClick;

    public void OnPointerDown(PointerEventData eventData)
    {
        SelectedButton = this;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        SelectedButton = null;
        if (OnBtnClick != null)
        {
            OnBtnClick();
        }
    }
}
