namespace RalbeVex.Public
{
	/// <summary>
	/// AY_Event is a wrapper of event information.it includes event type,data and trigger object.
	/// </summary>
    public class AY_Event
    {
        /// <summary>
        /// The constructors leave target null; AY_EventDispatcher sets it when it dispatches the
        /// event.
        /// </summary>
        public AY_Event() {
        }

        public AY_Event(object type, object data)
        {
            this.type = type;
            this.data = data;
        }

        public object type
        {
            get;
            set;
        }

        public object target
        {
            get;
            set;
        }

        public object data
        {
            get;
            set;
        }
    }
}
