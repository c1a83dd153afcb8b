// Stand-in for the Unity engine: AndroidJavaClass/AndroidJavaObject, answering as an Android device on which
// the game's package is installed with one signing certificate. Only the calls the game makes are known.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        static readonly byte[] Certificate = Encoding.ASCII.GetBytes("stand-in device signing certificate");
        static readonly Dictionary<string, int> Constants = new Dictionary<string, int>
        {
            { "GET_SIGNATURES", 64 }, { "FLAG_ACTIVITY_NEW_TASK", 0x10000000 }, { "FLAG_ACTIVITY_CLEAR_TASK", 0x8000 },
        };
        readonly string _className;

        /// <summary>
        /// The arguments are ignored and no Java object is made, whereas Unity's constructor
        /// creates one through JNI.
        /// </summary>
        public AndroidJavaObject(string className, params object[] args) { _className = className; }

        public T Get<T>(string fieldName) => GetStatic<T>(fieldName);
        public T GetStatic<T>(string fieldName)
        {
            object v;
            switch (fieldName)
            {
                case "currentActivity": v = new AndroidJavaObject("android.app.Activity"); break;
                case "signatures": v = new[] { new AndroidJavaObject("android.content.pm.Signature") }; break;
                default: v = Constants.TryGetValue(fieldName, out int c) ? (object)c : null; break;
            }
            return v is T t ? t : default(T);
        }

        public void Call(string methodName, params object[] args) => Answer(methodName, args);
        public T Call<T>(string methodName, params object[] args) => Answer(methodName, args) is T t ? t : default(T);
        public void CallStatic(string methodName, params object[] args) => Answer(methodName, args);
        public T CallStatic<T>(string methodName, params object[] args) => Answer(methodName, args) is T t ? t : default(T);

        /// <summary>
        /// A method not listed here gives null or default, whereas Unity throws an
        /// AndroidJavaException.
        /// </summary>
        object Answer(string method, object[] args)
        {
            switch (method)
            {
                case "getPackageName": return Application.identifier;
                case "getBaseContext": return new AndroidJavaObject("android.content.Context");
                case "getPackageManager": return new AndroidJavaObject("android.content.pm.PackageManager");
                case "getPackageInfo": return new AndroidJavaObject("android.content.pm.PackageInfo");
                case "getLaunchIntentForPackage": case "makeMainActivity": case "addFlags": return new AndroidJavaObject("android.content.Intent");
                case "getComponent": return new AndroidJavaObject("android.content.ComponentName");
                case "toByteArray": return (byte[])Certificate.Clone();
                case "startActivity": Application.relaunchRequested = true; return null;
                case "exit": Application.Quit(); return null;
                default: Debug.Log("Android call " + _className + "." + method); return null;
            }
        }

        /// <summary>
        /// This is empty here, whereas Unity's Dispose releases the reference to the Java object.
        /// </summary>
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
