// Stand-in for Unity's engine (UnityEngine): the Java bridge. The activity of
// com.unity3d.player.UnityPlayer is the device: getmanifest_param and getOSLanguage answer the values that the
// host set, and every other call is printed.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public static readonly Dictionary<string, string> ManifestParams = new Dictionary<string, string>();
        public static string OSLanguage = string.Empty;

        /// <summary>
        /// Unlike Unity, which invokes the Java method through JNI, this stub answers only
        /// getmanifest_param and getOSLanguage from host-set values. Any other call is only
        /// printed, and no Java value comes back.
        /// </summary>
        public T Call<T>(string methodName, params object[] args)
        {
            object result = null;
            if (methodName == "getmanifest_param")
            {
                string value;
                result = ManifestParams.TryGetValue((string)args[0], out value) ? value : null;
            }
            else if (methodName == "getOSLanguage")
            {
                result = OSLanguage;
            }
            else
            {
                Call(methodName, args);
            }
            return (T)result;
        }

        public void Call(string methodName, params object[] args)
        {
            Console.WriteLine("[device] " + methodName + "(" + string.Join(", ", args) + ")");
        }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        private readonly string _className;

        public AndroidJavaClass(string className)
        {
            _className = className;
        }

        public T GetStatic<T>(string fieldName)
        {
            if (_className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
            {
                return (T)(object)new AndroidJavaObject();
            }
            return default(T);
        }
    }
}
