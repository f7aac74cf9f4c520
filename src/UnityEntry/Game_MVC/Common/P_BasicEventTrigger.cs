/*
 * Routes Unity EventSystem pointer events on this GameObject to callbacks registered in code. Each
 * pointer handler maps its event to a P_EventType and calls Execute, which runs the stored entries
 * with that type in registration order. The Add overloads pass a method and zero, one or two
 * arguments to a P_Aciton wrapper, then store the wrapper's parameterless Method in an
 * EventEntrance. Nothing in this class removes entries, so each Add call adds another callback.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;
using System.Collections.Generic;

public class P_BasicEventTrigger : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler, IPointerUpHandler
{
    /// <summary>
    /// Hidden from the Inspector, so entries are expected to arrive through Add at runtime.
    /// </summary>
    [HideInInspector]
    public List<EventEntrance> delegates = new List<EventEntrance>();

    public void OnPointerClick(PointerEventData eventData)
    {
        this.Execute(P_EventType.OnClick);
    }
    public void OnPointerDown(PointerEventData eventData)
    {
        this.Execute(P_EventType.OnDown);
    }
    public void OnPointerEnter(PointerEventData eventData)
    {
        this.Execute(P_EventType.OnEnter);
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        this.Execute(P_EventType.OnExit);
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        this.Execute(P_EventType.OnUp);
    }

    void Execute(P_EventType id)
    {
        // The count is read once, so entries added by a callback during this pass are not run
        // until the next event.
        for (int i = 0, imax = this.delegates.Count; i < imax; ++i)
        {
            EventEntrance del = this.delegates[i];
            // Callbacks that are null are skipped. A method added twice for one type runs twice.
            if (del.TypeID == id && del.Callback != null)
            {
                del.Callback();
            }
        }
    }

    public void Add(Action method, P_EventType type)
    {
        P_Aciton del = new P_Aciton(method);
        EventEntrance de = new EventEntrance(del.Method, type);
        this.delegates.Add(de);
    }

    public void Add<T>(Action<T> method, T paraT, P_EventType type)
    {
        // The argument is given to the wrapper now, so the callback receives this value rather
        // than one from the event.
        P_Aciton<T> del = new P_Aciton<T>(method, paraT);
        EventEntrance de = new EventEntrance(del.Method, type);
        this.delegates.Add(de);
    }

    public void Add<T, V>(Action<T, V> method, T paraT, V paraV, P_EventType type)
    {
        P_Aciton<T, V> del = new P_Aciton<T, V>(method, paraT, paraV);
        EventEntrance de = new EventEntrance(del.Method, type);
        this.delegates.Add(de);
    }

    public class EventEntrance
    {
        public Action Callback;
        public P_EventType TypeID;

        public EventEntrance(Action method, P_EventType type)
        {
            this.Callback = method;
            this.TypeID = type;
        }
    }
}
/// <summary>
/// Holds a parameterless method; the non-generic Add registers its Method field as the entry's
/// callback.
/// </summary>
public class P_Aciton
{
    public Action Method;

    public P_Aciton(Action method)
    {
        this.Method = method;
    }
}
