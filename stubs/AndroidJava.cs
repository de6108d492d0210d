// Stand-in for Unity's Android Java bridge: there is no Java side, so each call is only recorded, one log line per call.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        /// <summary>Every recorded line, in order, as also written to the log.</summary>
        public static readonly List<string> calls = new List<string>();

        private readonly string className;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            Record("new " + className + "(" + FormatArgs(args) + ")");
        }

        // For AndroidJavaClass and returned objects: names a class or object without constructing one.
        private protected AndroidJavaObject(string className, bool unused)
        {
            this.className = className;
        }

        public void Call(string methodName, params object[] args)
        {
            RecordCall(methodName, args);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            RecordCall(methodName, args);
            return Result<T>(className);
        }

        public void CallStatic(string methodName, params object[] args)
        {
            RecordCall(methodName, args);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            RecordCall(methodName, args);
            return Result<T>(className);
        }

        /// <summary>A string field reads as its own full name, e.g. "android.content.Intent.ACTION_SEND".</summary>
        public T GetStatic<T>(string fieldName)
        {
            string field = className + "." + fieldName;
            Record("get " + field);
            if (typeof(T) == typeof(string)) return (T)(object)field;
            return Result<T>(field);
        }

        // A method's returned object is taken to be of the caller's class (Uri.parse gives a Uri,
        // Intent.setAction the Intent); a static field's object is named after the field.
        private static T Result<T>(string name)
        {
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(name, false);
            return default(T);
        }

        private void RecordCall(string methodName, object[] args)
        {
            Record(className + "." + methodName + "(" + FormatArgs(args) + ")");
        }

        private static void Record(string line)
        {
            calls.Add(line);
            Debug.Log("Android: " + line);
        }

        private static string FormatArgs(object[] args)
        {
            if (args == null) return string.Empty;
            string[] parts = new string[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                AndroidJavaObject obj = args[i] as AndroidJavaObject;
                parts[i] = obj != null ? obj.className
                    : args[i] == null ? "null"
                    : Convert.ToString(args[i], CultureInfo.InvariantCulture);
            }
            return string.Join(", ", parts);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, false)
        {
        }
    }
}
