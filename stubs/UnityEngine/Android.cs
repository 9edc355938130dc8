// Stand-in for the Unity engine (not rebuilt: no rendering, no sound, no physics), written from the game's calls.
// AndroidJavaClass / AndroidJavaObject: the Android app shell is a device host, so each call is only logged.
using System;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        private readonly string className;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
        }

        private void LogCall(string method, object[] args)
        {
            string list = string.Join(", ", (args ?? Array.Empty<object>()).Select(a => a is string s ? "\"" + s + "\"" : a?.ToString() ?? "null"));
            Debug.Log($"AndroidJavaClass {className}.{method}({list})");
        }

        public void CallStatic(string methodName, params object[] args) => LogCall(methodName, args);

        public T CallStatic<T>(string methodName, params object[] args)
        {
            LogCall(methodName, args);
            return default;
        }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
