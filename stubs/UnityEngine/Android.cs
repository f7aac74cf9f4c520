// Stand-in for UnityEngine's Android bridge (AndroidJavaObject, AndroidJavaClass): calls are printed and answer defaults; native alerts wait for the host (AndroidDevice).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        readonly string className;

        /// <summary>
        /// Unlike Unity, which builds a Java object of this class from these arguments, this stub
        /// ignores args and only keeps the class name.
        /// </summary>
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        public void Call(string methodName, params object[] args) { Print(methodName, args); }
        public void CallStatic(string methodName, params object[] args) { Print(methodName, args); }
        public ReturnType Call<ReturnType>(string methodName, params object[] args) { Print(methodName, args); return Default<ReturnType>(methodName); }
        public FieldType GetStatic<FieldType>(string fieldName) { Print(fieldName, null); return Default<FieldType>(fieldName); }
        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            Print(methodName, args);
            if (className == "com.unity.nativedialog.NativeDialog" && methodName == "OpenAlertDialog" && typeof(ReturnType) == typeof(int))
                return (ReturnType)(object)AndroidDevice.Open(args);
            return Default<ReturnType>(methodName);
        }

        public override string ToString() { return className; }

        void Print(string member, object[] args)
        {
            Console.WriteLine("[android] " + className + "." + member + "(" + string.Join(", ", (args ?? new object[0]).Select(a => a ?? "null")) + ")");
        }

        /// <summary>
        /// Takes the place of the Java result, unlike Unity, which returns what the Java member
        /// gives. A string gives "". An AndroidJavaClass or AndroidJavaObject gives a new one named
        /// after the member. Any other type gives its default, such as 0, false or null.
        /// </summary>
        static T Default<T>(string name)
        {
            if (typeof(T) == typeof(string)) return (T)(object)"";
            if (typeof(T) == typeof(AndroidJavaClass)) return (T)(object)new AndroidJavaClass(name);
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(name);
            return default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    // FOR THE HOST AND TESTS: the native alerts the game opened, answered like the device's dialog would
    public static class AndroidDevice
    {
        public sealed class Alert
        {
            public int id;
            public string title, message, receiver;
        }

        static readonly List<Alert> pending = new List<Alert>();
        static int lastId;

        public static IReadOnlyList<Alert> PendingAlerts { get { return pending; } }

        // args: title, message, labels..., receiver object name
        internal static int Open(object[] args)
        {
            var s = args.Select(a => a?.ToString() ?? "").ToArray();
            var alert = new Alert
            {
                id = ++lastId,
                title = s.Length > 0 ? s[0] : "",
                message = s.Length > 1 ? s[1] : "",
                receiver = s.Length > 0 ? s[s.Length - 1] : ""
            };
            pending.Add(alert);
            return alert.id;
        }

        // answers the oldest pending alert (status: 1 OK, 0 cancel, 2 neutral) through UnitySendMessage(receiver, "OnAlertDialogResult", "id|status")
        public static bool AnswerAlert(int status)
        {
            if (pending.Count == 0) return false;
            var alert = pending[0];
            pending.RemoveAt(0);
            UnitySendMessage(alert.receiver, "OnAlertDialogResult", alert.id + "|" + status);
            return true;
        }

        static void UnitySendMessage(string objectName, string methodName, string message)
        {
            var go = GameObject.Find(objectName);
            if (go is null) Debug.LogError("UnitySendMessage: no object " + objectName);
            else go.SendMessage(methodName, message);
        }

        internal static void Reset() { pending.Clear(); lastId = 0; }
    }
}
