// Stand-in for Unity's Android bridge (AndroidJavaClass/AndroidJavaObject), not a JVM: a stand-in device
// that answers the plugin classes and methods the scripts call. A person on it allows every permission
// and accepts every dialog; its answers go back to the named object by UnitySendMessage (NativeMessages),
// in the next frame. Nothing is installed on it. Calls it doesn't know print a line and answer nothing.
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        private const string Plugin = "com.lanlara.melvovelfoundation.";

        private static readonly HashSet<string> grantedPermissions = new HashSet<string>();
        private static readonly List<string> installedPackages = new List<string>();

        private readonly string className;
        // What the Java object holds: a list's items or a package's name.
        private readonly object value;

        internal AndroidJavaObject(string className, object value = null)
        {
            this.className = className;
            this.value = value;
        }

        /// <summary>
        /// Unity's Dispose releases the reference to the Java object; here the body is empty
        /// because this stub holds no Java object.
        /// </summary>
        public void Dispose()
        {
        }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            return As<ReturnType>(Answer(methodName, args));
        }

        public FieldType Get<FieldType>(string fieldName)
        {
            return As<FieldType>(Answer(fieldName, null));
        }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            return As<FieldType>(Answer(fieldName, null));
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Answer(methodName, args);
        }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            return As<ReturnType>(Answer(methodName, args));
        }

        private static T As<T>(object answer)
        {
            return answer == null ? default(T) : (T)answer;
        }

        private object Answer(string member, object[] args)
        {
            switch (className + "." + member)
            {
                case Plugin + "Permission.hasPermission":
                    return grantedPermissions.Contains((string)args[0]);
                case Plugin + "Permission.hasPermissionDeniedForever":
                    // Only a refusal can become "denied forever"; the person here always allows.
                    return false;
                case Plugin + "Permission.requestPermission":
                    Console.WriteLine("Android: permission " + args[0] + " asked: allowed");
                    grantedPermissions.Add((string)args[0]);
                    NativeMessages.Send((string)args[1], (string)args[2], args[0]);
                    return null;
                case Plugin + "AlertBox.showAlertDialog":
                    Console.WriteLine("Android: dialog \"" + args[1] + "\": " + args[2] + " [" + args[3] + "] [" + args[5] + "]: tapped " + args[3]);
                    NativeMessages.Send((string)args[0], (string)args[4], null);
                    return null;
                case Plugin + "ImageShare.shareImage":
                    Console.WriteLine("Android: share \"" + args[0] + "\": " + args[1] + " (image: " + Convert.FromBase64String((string)args[2]).Length + " bytes)");
                    return null;
                case Plugin + "AppInstall.isAppInstalled":
                    return installedPackages.Contains((string)args[0]);
                case Plugin + "NetworkChangeReceiver.getConnectivityStatus":
                    return NetworkInterface.GetIsNetworkAvailable();
                case "com.unity3d.player.UnityPlayer.currentActivity":
                    return new AndroidJavaObject("android.app.Activity");
                case "android.app.Activity.getPackageManager":
                    return new AndroidJavaObject("android.content.pm.PackageManager");
                case "android.content.pm.PackageManager.getInstalledPackages":
                    return new AndroidJavaObject("java.util.List", installedPackages);
                case "java.util.List.size":
                    return ((List<string>)value).Count;
                case "java.util.List.get":
                    return new AndroidJavaObject("android.content.pm.PackageInfo", ((List<string>)value)[(int)args[0]]);
                case "android.content.pm.PackageInfo.packageName":
                    return value;
                default:
                    // Unity throws an AndroidJavaException when a Java member is not found. This
                    // stub only prints a line and answers null, which As turns into default(T), so
                    // a bool call reads as false.
                    Console.WriteLine("Android: " + className + "." + member + " is not on this device");
                    return null;
            }
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
