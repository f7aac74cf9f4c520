using UnityEngine;
using System;
using System.Collections.Generic;

namespace RalbeVex.Public
{
    /// <summary>
    /// The delegate for common event handler.
    /// </summary>
    public delegate void AY_EventHandler(AY_Event evt);

	/// <summary>
	/// The delegate for the event, which has an empty parameter.
	/// </summary>
	public delegate void AY_EmptyHandler();

    /// <summary>
    /// The class with a event type and a delegate.
    /// </summary>
    class AY_EventListener
    {
        public object eventType;
        public object handler;

        public AY_EventListener(object eventType, object handler)
        {
            this.eventType = eventType;
            this.handler = handler;
        }
    }

    /// <summary>
    /// AY_EventDispatcher manage the event handler with the event type and the event handler.
    /// users can manage the event handler by this class,including add listener,remove listener and dispatch event etc.
    /// </summary>
    public class AY_EventDispatcher
    {
        /// <summary>
        /// The constructor throws unless this flag is set, and only the Instance getter sets it,
        /// around its own construction.
        /// </summary>
        static private bool singleton = false;
        private Dictionary<object, List<AY_EventListener>> listenerDict =
            new Dictionary<object, List<AY_EventListener>>();
        private object target;

        public AY_EventDispatcher(object target = null)
        {
            if (!singleton)
            {
                throw new Exception("Can't new a AY_EventDispatcher directly, use AY_EventDispatcher.Instance to get instance.");
            }
            // Without a target the dispatcher names itself. This value becomes target on every
            // event it sends.
            this.target = target == null ? this : target;
        }

        static AY_EventDispatcher _Instance = null;
        /// <summary>
        /// The single dispatcher is created on first access.
        /// </summary>
        public static AY_EventDispatcher Instance {
            get {
                if (_Instance == null) {
                    singleton = true;
                    _Instance = new AY_EventDispatcher();
                    singleton = false;
                }
                return _Instance;
            }
        }

        /// <summary>
        /// Dispatch the event with the specified eventType.
		/// </summary>
		/// <param name="eventType">Event type.</param>
        public void Dispatch(object eventType)
        {
            Dispatch(eventType, null);
        }

        /// <summary>
        /// Dispatch the event with the specified eventType and data.
		/// </summary>
		/// <param name="eventType">Event type.</param>
		/// <param name="data">Data.</param>
        public void Dispatch(object eventType, object data)
        {
            // An event type with no listener list returns before any event object is built.
            if (!listenerDict.ContainsKey(eventType))
            {
                return;
            }
            AY_Event evtObj = conformDataToEvent(eventType, data);
            // a copy: a handler may add or remove listeners of this event while it is sent
            List<AY_EventListener> elList = new List<AY_EventListener>(listenerDict[eventType]);
            // Handlers run in the order they were added, and one event type can mix both handler
            // kinds. A handler that throws stops the rest of this dispatch.
            for (int i = 0; i < elList.Count; i++)
            {
                AY_EventListener evtLis = elList[i];

                if (evtLis == null) {
                    continue;
                }
                if (elList[i].handler == null) {
                    continue;
                }
                if (elList[i].handler is AY_EventHandler) {
                    invokeEventCallback(evtObj, elList[i].handler as AY_EventHandler);
                } else if (elList[i].handler is AY_EmptyHandler) {
                    (elList[i].handler as AY_EmptyHandler)();
                }
            }
        }

        /// <summary>
        /// create a AY_event with specified event type and data.
		/// </summary>
		/// <param name="eventType">event type.</param>
		/// <param name="data">data.</param>
		/// <returns>return AY_Event object</returns>
        AY_Event createEvent(object eventType, object data)
        {
            // conformDataToEvent overwrites this target with the dispatcher's configured target.
            return new AY_Event {type = eventType, target = this, data = data};
        }

        AY_Event conformDataToEvent(object eventType, object data) {
            AY_Event evtObj = null;
            if (eventType == null)
            {
                throw new Exception("Attempt to Dispatch to null.");
            }
            if (data == null)
            {
                evtObj = createEvent(eventType, null);
            }
            else
            {
                evtObj = createEvent(eventType, data);
            }
            evtObj.target = target;
            return evtObj;
        }

        /// <summary>
        /// An InvalidCastException from a handler is rethrown as an Exception naming the handler's
        /// method. Any other exception propagates unchanged.
        /// </summary>
        void invokeEventCallback(object data, AY_EventHandler handler) {
            try
            {
                handler(data as AY_Event);
            }
            catch (InvalidCastException)
            {
                string methodName = handler.Method.Name;
                String msg = "call method exception: " + methodName;

                throw new Exception(msg);
            }
        }

        /// <summary>
        /// Duplicates are allowed: adding a handler twice makes it run twice per dispatch and need
        /// two removals. Lists stay in the dictionary after they are emptied.
        /// </summary>
        void ToAddListener(object eventType, object handler)
        {
            if (!listenerDict.ContainsKey(eventType))
            {
                listenerDict[eventType] = new List<AY_EventListener>();
            }
            AY_EventListener evtLis = new AY_EventListener(eventType, handler);
            listenerDict[eventType].Add(evtLis);
        }

        /// <summary>
        /// Adds the listener with the specified eventType and handler.
		/// </summary>
		/// <param name="eventType">Event type.</param>
		/// <param name="handler">Handler.</param>
        public void AddListener(object eventType, AY_EventHandler handler)
        {
            ToAddListener(eventType, handler);
        }

        /// <summary>
		/// Adds the listener with eventType and handler.
		/// </summary>
		/// <param name="eventType">Event type.</param>
		/// <param name="handler">Handler.</param>
        public void AddListener(object eventType, AY_EmptyHandler handler)
        {
            ToAddListener(eventType, handler);
        }

        /// <summary>
        /// Delegates compare equal when the target and method match, so a new delegate built from
        /// the same method finds the stored entry. Only the first match is returned.
        /// </summary>
        AY_EventListener GetListener(List<AY_EventListener> listeners, object eventType, object handler)
        {
            AY_EventListener evtLis = null;
            for (int i = 0; i < listeners.Count; i++) {
                if (listeners[i].eventType.Equals(eventType) && listeners[i].handler.Equals (handler)) {
                    evtLis = listeners[i];
                    break;
                }
            }
            return evtLis;
        }

        void ToRemoveListener(object eventType, object handler)
        {
            if (!listenerDict.ContainsKey(eventType))
            {
                return;
            }
            AY_EventListener evtLis = GetListener(listenerDict[eventType], eventType, handler);
            if (evtLis != null)
            {
                listenerDict[eventType].Remove(evtLis);
            }
        }

        /// <summary>
        /// Remove listener with specified eventType and handler.
        /// </summary>
        /// <param name="eventType">Event type.</param>
        /// <param name="handler">Handler.</param>
        public void RemoveListener(object eventType, AY_EventHandler handler)
        {
            ToRemoveListener(eventType, handler);
        }

        /// <summary>
		/// Remove listener with specified eventType and handler.
		/// </summary>
		/// <param name="eventType">Event type.</param>
		/// <param name="handler">Handler.</param>
        public void RemoveListener(object eventType, AY_EmptyHandler handler)
        {
            ToRemoveListener(eventType, handler);
        }

        /// <summary>
        /// Removes the listener of specified object.
		/// </summary>
		/// <param name="obj">Object.</param>
        public void RemoveListenerOfObject(object obj)
        {
            // Matches are gathered before removal so that removing entries does not shift the
            // index loop. obj must not be null. Handlers of static methods have a null Target and
            // never match.
            List<AY_EventListener> toRemove = new List<AY_EventListener>();

            foreach (KeyValuePair<object, List<AY_EventListener>> kvp in listenerDict)
            {
                for (int i = 0; i < kvp.Value.Count; i++)
                {
                    if (obj.Equals((kvp.Value[i].handler as Delegate).Target))
                    {
                        toRemove.Add(kvp.Value[i]);
                    }
                }
            }
            if (toRemove.Count > 0)
            {
                for (int i = 0; i < toRemove.Count; i++)
                {
                    // Each call removes one equal entry, so a handler added twice is collected
                    // twice and removed twice.
                    ToRemoveListener(toRemove[i].eventType, toRemove[i].handler);
                }
            }
        }

        /// <summary>
        /// Determines whether has listener the specified eventType and handler.
		/// </summary>
		/// <returns><c>true</c> if has listener the specified eventType handler; otherwise, <c>false</c>.</returns>
		/// <param name="eventType">Event type.</param>
		/// <param name="handler">Handler.</param>
        public bool HasListener(object eventType, AY_EventHandler handler)
        {
            // True if at least one equal entry is registered for this event type.
            if (!listenerDict.ContainsKey(eventType))
            {
                return false;
            }
            return !(GetListener(listenerDict[eventType], eventType, handler) == null);
        }

        /// <summary>
        /// Determines whether has listener the specified eventType and handler.
		/// </summary>
		/// <returns><c>true</c> if has listener the specified eventType handler; otherwise, <c>false</c>.</returns>
		/// <param name="eventType">Event type.</param>
		/// <param name="handler">Handler.</param>
        public bool HasListener(object eventType, AY_EmptyHandler handler)
        {
            if (!listenerDict.ContainsKey(eventType))
            {
                return false;
            }
            return !(GetListener(listenerDict[eventType], eventType, handler) == null);
        }

        /// <summary>
        /// true adds the callback even if it is already present; false removes a single matching
        /// entry.
        /// </summary>
        public void UpdateListener(bool toAdd, object eventType, AY_EventHandler callback)
        {
            if (toAdd) {
                AddListener(eventType, callback);
            } else {
                RemoveListener(eventType, callback);
            }
        }

        /// <summary>
        /// Updates the listener with AY_EmptyHandler.
		/// </summary>
		/// <param name="toAdd">If set to <c>true</c> to add.</param>
		/// <param name="eventType">Event type.</param>
		/// <param name="callback">Callback.</param>
        public void UpdateListener(bool toAdd, object eventType, AY_EmptyHandler callback)
        {
            if (toAdd) {
                AddListener(eventType, callback);
            } else {
                RemoveListener(eventType, callback);
            }
        }
    }

}
