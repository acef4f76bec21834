// Stands in for the engine (Unity 4) Android bridge: AndroidJavaClass/AndroidJavaObject answer as a phone would and print the calls.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        public void Call(string methodName, params object[] args) { Print(methodName, args); }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            object r;
            switch (methodName)
            {
                case "isNetworkAccess": r = true; break;
                case "GetSDKLevel": r = 19; break;
                case "GetMemoryInfo": r = 1024L; break;
                case "getModel": r = "host"; break;
                case "internalGetTimeLeft": r = 0L; break;
                case "internalIsAdsFree": r = false; break;
                // Any other method name is only printed and gives default(ReturnType) here (null,
                // 0 or false), where on a device Unity calls the Java method and returns its
                // result.
                default: Print(methodName, args); return default(ReturnType);
            }
            return (ReturnType)r;
        }

        public FieldType GetStatic<FieldType>(string fieldName) { return (FieldType)(object)new AndroidJavaObject(); }

        static void Print(string methodName, object[] args) { Console.WriteLine("[phone] " + methodName + (args.Length > 0 ? " " + string.Join(" ", Array.ConvertAll(args, a => "" + a)) : "")); }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { }
    }
}
