using System;
using System.Collections;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.UI;

namespace MelvoVel.Foundation
{
    public static class Helper
    {
        private const string unityPackage = "com.lanlara.melvovelfoundation.";

        private static Texture2D screenShot = null;

        private static bool hasImageShareProcessPending = false;

        [DllImport("__Internal", EntryPoint  = "_Share")]
        private static extern void _Share(string text, string image);

        #region Social Post

        /// <summary>
        /// Share screen as image using android or ios platform specific sharing method.
        /// </summary>
        /// <param name="mono">Need monobehaviour for starting coroutine. This is mandato for native call for iOS device</param>
        /// <param name="title">subject title</param>
        /// <param name="text">post text</param>
        /// <param name="callback">callback</param>
        public static void ShareScreen(MonoBehaviour mono, string title, string text, Action callback = null)
        {
            if (!hasImageShareProcessPending)
            {
                InternalShareScreen(mono, new Rect(0, 0, Screen.width, Screen.height), title, text, callback);
            }
        }

        /// <summary>
        /// Share screen as image using android or ios platform specific sharing method.
        /// </summary>
        /// <param name="mono">Need monobehaviour for starting coroutine. This is mandato for native call for iOS device</param>
        /// <param name="rect">The screen portion which we need to share only</param>
        /// <param name="title">subject title</param>
        /// <param name="text">post text</param>
        /// <param name="callback">callback</param>
        public static void ShareScreen(MonoBehaviour mono, Rect rect, string title, string text, Action callback = null)
        {
            if (!hasImageShareProcessPending)
            {
                InternalShareScreen(mono, rect, title, text, callback);
            }
        }

        /// <summary>
        /// Take a screenshot of the given screen portion and share it as image using android and ios platform specific sharing method.
        /// </summary>
        /// <param name="mono">Need monobehaviour for starting coroutine. This is mandato for native call for iOS device</param>
        /// <param name="rect">The screen portion which we need to share only</param>
        /// <param name="title">Subject title</param>
        /// <param name="text">post text</param>
        /// <param name="callback">callback</param>
        private static void InternalShareScreen(MonoBehaviour mono, Rect rect, string title, string text, Action callback = null)
        {
            mono.StartCoroutine(ITakeScreenShot(rect, () =>
            {
                ShareImage(title, text, screenShot);
                GameObject.Destroy(screenShot);
                if (callback != null)
                    callback();
            }));
        }

        /// <summary>
        /// Share a given texture as image using android and ios platform specific sharing method.
        /// </summary>
        /// <param name="title">subject title</param>
        /// <param name="text">post text</param>
        /// <param name="image">2D Texture image</param>
        /// <param name="callback">callback</param>
        public static void ShareImage(string title, string text, Texture2D image, Action callback = null)
        {
            string encodedImage;
            if (image != null)
            {
                byte[] imageBytes = image.EncodeToPNG();
                encodedImage = Convert.ToBase64String(imageBytes);
            }
            else
            {
                encodedImage = string.Empty;
            }

#if UNITY_IOS
            _Share(text, encodedImage);
#elif UNITY_ANDROID
            using (var pluginClass = new AndroidJavaClass(unityPackage + "ImageShare"))
            {
                pluginClass.CallStatic("shareImage", title, text, encodedImage);
            }
#endif
            if (callback != null)
                callback();
        }

        #endregion

        private static IEnumerator ITakeScreenShot(Rect rect, Action endAction = null)
        {
            hasImageShareProcessPending = true;
            yield return new WaitForEndOfFrame();
            screenShot = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
            screenShot.ReadPixels(rect, 0, 0);
            screenShot.wrapMode = TextureWrapMode.Clamp;
            screenShot.Apply();

            if (endAction != null)
                endAction();

            hasImageShareProcessPending = false;
        }

        /// <summary>
        /// Clear unity log console from editor
        /// </summary>
        public static void ClearConsole()
        {
            System.Type logEntries = System.Type.GetType("UnityEditorInternal.LogEntries,UnityEditor.dll");
            System.Reflection.MethodInfo clearConsoleMethod = logEntries.GetMethod("Clear", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
            clearConsoleMethod.Invoke(null, null);
        }

        #region Android Permission callback

        public static event Action<string> OnAndroidPermissionGrantedCallback;

        public static event Action<string> OnAndroidPermissionDeniedOnceCallback;

        public static event Action<string> OnAndroidPermissionDeniedForeverCallback;

        #endregion

        #region Android Permission Functions

        /// <summary>
        /// Only for android
        /// Check if permission is granted or not
        /// </summary>
        /// <param name="permission">Permissions</param>
        /// <returns>Permission status</returns>
        public static bool HasPermission(AndroidPermission permission)
        {
#if UNITY_ANDROID
            var pluginClass = new AndroidJavaClass(unityPackage + "Permission");
            return pluginClass.CallStatic<bool>("hasPermission", GetPermissionString(permission));
#endif
            return false;
        }

        /// <summary>
        /// Only for android
        /// Request permission if permission is granted
        /// </summary>
        /// <param name="permission">Permission</param>
        /// <param name="grantedCallback">If permission is granted then callback the method</param>
        public static void RequestPermission(AndroidPermission permission, Action<string> grantedCallback  = null, Action<string> deniedOnceCallback = null, Action<string> deniedForeverCallback = null)
        {
            SetPermissionCallback(grantedCallback, deniedOnceCallback, deniedForeverCallback);
#if UNITY_ANDROID
            var pluginClass = new AndroidJavaClass(unityPackage + "Permission");
            pluginClass.CallStatic("requestPermission", GetPermissionString(permission), "app", "OnAndroidPermissionGranted", "OnAndroidPermissionDeniedOnce", "OnAndroidPermissionDeniedForever");
#endif
        }

        /// <summary>
        /// Only for android
        /// Check of permission has been denied forver or not
        /// </summary>
        /// <param name="permission">Permisison</param>
        /// <returns>denied forever status</returns>
        public static bool HasPermissionDeniedForever(AndroidPermission permission)
        {
#if UNITY_ANDROID
            var pluginClass = new AndroidJavaClass(unityPackage + "Permission");
            return pluginClass.CallStatic<bool>("hasPermissionDeniedForever", GetPermissionString(permission));
#endif
            return false;
        }

        // Only the previous request's granted callback is swapped, so AppController still hears grants.
        private static Action<string> requestGrantedCallback;

        private static void SetPermissionCallback(Action<string> grantedCallback = null, Action<string> deniedOnceCallback = null, Action<string> deniedForeverCallback = null)
        {
            OnAndroidPermissionGrantedCallback -= requestGrantedCallback;
            OnAndroidPermissionGrantedCallback += requestGrantedCallback = grantedCallback;
            OnAndroidPermissionDeniedOnceCallback = deniedOnceCallback;
            OnAndroidPermissionDeniedForeverCallback = deniedForeverCallback;
        }

        public static void RaiseOnAndroidPermissionGrantedCallback(string permission)
        {
            if (OnAndroidPermissionGrantedCallback != null)
                OnAndroidPermissionGrantedCallback(permission);
        }

        public static void RaiseOnAndroidPermissionDeniedOnceCallback(string permission)
        {
            if (OnAndroidPermissionDeniedOnceCallback != null)
                OnAndroidPermissionDeniedOnceCallback(permission);
        }

        public static void RaiseOnAndroidPermissionDeniedForeverCallback(string permission)
        {
            if (OnAndroidPermissionDeniedForeverCallback != null)
                OnAndroidPermissionDeniedForeverCallback(permission);
        }

        #endregion

        #region Android alert dialog callback

        public static event Action OnAndroidAlertDialogPositiveCallback;

        public static event Action OnAndroidAlertDialogNegativeCallback;

        #endregion

        #region Android AlertDialog

        public static void ShowAndroidAlertDialog(string title, string message, string positiveButtonString, string negativeButtonString, Action positiveCallback = null, Action negativeCallback = null)
        {
            OnAndroidAlertDialogPositiveCallback = positiveCallback;
            OnAndroidAlertDialogNegativeCallback = negativeCallback;
#if UNITY_ANDROID
            var pluginClass = new AndroidJavaClass(unityPackage + "AlertBox");
            pluginClass.CallStatic("showAlertDialog", "app", title, message, positiveButtonString, "OnClickedAndroidAlertDialogPositiveButton", negativeButtonString, "OnClickedAndroidAlertDialogNegativeButton");
#endif
        }

        public static void RaiseOnAndroidAlertDialogNegativeCallback()
        {
            if (OnAndroidAlertDialogNegativeCallback != null)
                OnAndroidAlertDialogNegativeCallback();
        }

        public static void RaiseOnAndroidAlertDialogPositiveCallback()
        {
            if (OnAndroidAlertDialogPositiveCallback != null)
                OnAndroidAlertDialogPositiveCallback();
        }

        #endregion

        #region Android install app
        /// <summary>
        /// Check if app with given app is installed
        /// </summary>
        /// <param name="packageName">App Package name</param>
        /// <returns></returns>
        public static bool IsAndroidAppInstalled(string packageName)
        {
            bool isInstalled = false;
#if UNITY_ANDROID
            var pluginClass = new AndroidJavaClass(unityPackage + "AppInstall");
            isInstalled = pluginClass.CallStatic<bool>("isAppInstalled", packageName);
#endif
            return isInstalled;
        }
        #endregion

        #region Android network status
        public static void SetAndroidNetworkStateChangeCallback(Action<bool> isConnectedToInternet = null)
        {
        }

        public static event Action<bool> OnAndroidNetworkStateChangeCallback;

        public static bool IsConnectedToInternet()
        {
#if UNITY_ANDROID
            using (var pluginClass = new AndroidJavaClass(unityPackage + "NetworkChangeReceiver"))
            using (var playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (var activity = playerClass.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                var isConnectedToInternet = pluginClass.CallStatic<bool>("getConnectivityStatus", activity);

                return isConnectedToInternet;
            }
#else
            return UnityEngine.Application.internetReachability != NetworkReachability.NotReachable;
#endif
        }

        public static void RaiseOnAndroidNetworkStateChangeCallback(bool isConnectedToInternet)
        {
            if (OnAndroidNetworkStateChangeCallback != null)
                OnAndroidNetworkStateChangeCallback(isConnectedToInternet);
        }
        #endregion

        #region Extension

        public static bool IsNumeric(this string value)
        {
            int result;
            return int.TryParse(value, out result);
        }

        public static bool IsNumeric(this char value)
        {
            int result;
            return int.TryParse(value.ToString(), out result);
        }

        #endregion

        #region Native iOS call

        [DllImport ("__Internal")]
        public static extern void iOSReportAchievement (string achievementId, float progress,
             bool showsCompletionBanner);

        #endregion

        public static void Animate(MonoBehaviour mono, Vector2 start, Vector2 middle, Vector2 end, float time, Action<Vector2, float> runAction, Action endCallback = null)
        {
            mono.StartCoroutine(AnimateEnumerator(start, middle, end, time, runAction, endCallback));
        }

        public static void Animate(MonoBehaviour mono, float time, Action<float> start, Action<float> end, Action callback = null)
        {
            mono.StartCoroutine(AnimateEnumerator(time, start, end, callback));
        }

        public static void Animate(MonoBehaviour mono, float time, Action<float> run, Action callback = null)
        {
            mono.StartCoroutine(AnimateEnumerator(time, run, callback));
        }

        #region Private methods

        private static string GetPermissionString(AndroidPermission permission)
        {
            return "android.permission." + permission.ToString();
        }

        #endregion

        #region Enumerators

        private static IEnumerator AnimateEnumerator(float time, Action<float> run, Action callback = null)
        {
            float t = 0;
            while (t <= 1f)
            {
                run(t);
                yield return null;
                t += (Time.deltaTime / time);
            }
            run(1f);
            if (callback != null)
            {
                callback();
            }
        }

        private static IEnumerator AnimateEnumerator(float time, Action<float> start, Action<float> end, Action callback = null)
        {
            float t = 0;
            while (t <= 1f)
            {
                start(t);
                yield return null;
                t += (Time.deltaTime / time);
            }
            start(1f);
            t = 0;
            while (t <= 1f)
            {
                end(t);
                yield return null;
                t += (Time.deltaTime / time);
            }
            end(1f);
            if (callback != null)
            {
                callback();
            }
        }

        private static IEnumerator AnimateEnumerator(Vector2 start, Vector2 middle, Vector2 end, float time, Action<Vector2, float> runAction, Action endCallback = null)
        {
            float t = 0;
            while (t <= 1f)
            {
                runAction(Vector2.Lerp(start, middle, t), t);
                yield return null;
                t += (Time.deltaTime / time);
            }
            runAction(middle, 1f);

            t = 0;
            while (t <= 1f)
            {
                runAction(Vector2.Lerp(middle, end, t), t);
                yield return null;
                t += (Time.deltaTime / time);
            }
            runAction(end, 1f);
            if (endCallback != null)
            {
                endCallback();
            }
        }
        #endregion
    }
}
