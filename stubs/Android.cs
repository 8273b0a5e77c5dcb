// Stand-in for Unity's Java bridge (AndroidJavaClass, AndroidJavaObject) and the game's Android
// side behind it: it records each call with its arguments, and answers a request for a video with
// a UnitySendMessage to the object named in the call: watched, unless a test's own call set
// videoWatched to false.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        public static List<string> calls = new List<string>();
        public static bool videoWatched = true;

        public T GetStatic<T>(string fieldName) where T : AndroidJavaObject, new() => new T();

        public void Call(string methodName, params object[] args)
        {
            calls.Add(methodName + "(" + string.Join(", ", args) + ")");
            if (methodName == "showVideo")
                GameObject.Find((string)args[0]).SendMessage((string)args[1], videoWatched ? "true" : "false");
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { }
    }
}
