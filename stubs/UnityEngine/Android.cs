// Stand-in for Unity's Android Java bridge (AndroidJavaObject, AndroidJavaClass): serves UnityPlayer.currentActivity and the alarm plug-in only.
using System;
using StandIn;

namespace UnityEngine
{
    public class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message) { }
    }

    /// <summary>
    /// Knows only UnityPlayer.currentActivity and the alarm plug-in's GetInstance, CancelAlarm and
    /// SetAlarm, which print a line; any other class or member throws AndroidJavaException, where
    /// Unity on Android reaches the Java class itself.
    /// </summary>
    public class AndroidJavaObject
    {
        const string Player = "com.unity3d.player.UnityPlayer", Alarm = "com.example.googleplayplugin.Alarm";
        internal readonly string kind;

        internal AndroidJavaObject(string kind, bool known) { this.kind = kind; }
        public AndroidJavaObject(string className, params object[] args)
        {
            if (className != Player && className != Alarm) throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
            kind = className;
        }

        static Exception Missing(string member) => new AndroidJavaException("java.lang.NoSuchMethodError: " + member);

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            if (kind == Player && fieldName == "currentActivity" && typeof(FieldType) == typeof(AndroidJavaObject))
                return (FieldType)(object)new AndroidJavaObject("activity", true);
            throw Missing(fieldName);
        }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            if (kind == Alarm && methodName == "GetInstance" && typeof(ReturnType) == typeof(AndroidJavaObject))
                return (ReturnType)(object)new AndroidJavaObject("alarm", true);
            throw Missing(methodName);
        }

        public void Call(string methodName, params object[] args)
        {
            if (kind == "alarm" && methodName == "CancelAlarm" && args.Length == 1) { Engine.Output("alarm: cancelled"); return; }
            if (kind == "alarm" && methodName == "SetAlarm" && args.Length == 6)
            {
                Engine.Output("alarm: set in " + args[1] + " s: \"" + args[3] + "\" \"" + args[2] + "\"");
                return;
            }
            throw Missing(methodName);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
