/*
 * Sets up the OneSignal SDK and turns a notification whose additional data holds a virtualCurrency
 * entry into a coin amount, title and message kept in static fields. Received and opened
 * notifications both go through ProcessNotification. The grant is shown at once through
 * PushNotification.Instance when no UI view is open, or when the current view is none; otherwise
 * isPushNotificationPending is set. ResetVariables clears the amount, title and message but not
 * the pending flag. SetPlayerExpertise tags the user by high score.
 */
using UnityEngine;
using System.Collections.Generic;
using MelvoVel.Foundation;

namespace com.ralvetro.services.PushNotificationService
{
    public class PushNotificationHandler : MonoBehaviour
    {
        #region Variables
        public static PushNotificationHandler Instance;

        [SerializeField] string oneSignalId_Android;
        [SerializeField] string oneSignalId_Iphone;
        [SerializeField] string googleAppId;
        [SerializeField] string SCENE_TO_SHOW_PN;

        const string KEY_VIRTUAL_CURRENCY = "virtualCurrency";
        const string KEY_COME_BACK = "comeback";

        // Player Expertise
        const string playerType = "playerType";
        const string beginner = "beginner";
        const string average = "average";
        const string expert = "expert";


        /// <summary>
        /// The expert check runs first, so if the expert threshold is at or below the average one,
        /// no score is ever tagged average.
        /// </summary>
        [SerializeField] int averageScoreThreshold;
        [SerializeField] int expertScoreThreshold;

        /// <summary>
        /// These are static, so code outside this handler can read the pending grant.
        /// </summary>
        public static int amount;
        public static bool titleFromServerAvailable;
        public static bool isPushNotificationPending;

        public const string defaultNotificationTitle = "CONGRATULATIONS !";
        const string KEY_TITLE = "title";
        Dictionary<string, object> additionalData;
        public static string message = string.Empty;
        public static string title = string.Empty;
        #endregion

        #region Unity_LC
        void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
            }
        }
        #endregion

        #region Init
        public void Init()
        {
            // In-focus display is None, so the SDK itself shows nothing for notifications that
            // arrive while the app is in focus.
            OneSignal.StartInit(oneSignalId_Android, googleAppId)
                .HandleNotificationOpened(HandleNotificationOpened)
                .HandleNotificationReceived(HandleNotificationReceived)
                .InFocusDisplaying(OneSignal.OSInFocusDisplayOption.None)
                .Settings(new Dictionary<string, bool>() { { "kOSSettingsAutoPrompt", true } })
                .EndInit();

        }
        #endregion

        #region Handle Notification
        void HandleNotificationReceived(OSNotification notification)
        {
            // --> Notification Payload
            OSNotificationPayload payload = notification.payload;
            ProcessNotification(payload);
        }

        void HandleNotificationOpened(OSNotificationOpenedResult result)
        {
            // --> Notification Payload

            OSNotificationPayload payload = result.notification.payload;
            ProcessNotification(payload);
        }

        /// <summary>
        /// A payload without additional data, or without the virtualCurrency key, grants nothing.
        /// With the key, the title falls back to defaultNotificationTitle when empty, and the body
        /// becomes the message.
        /// </summary>
        void ProcessNotification(OSNotificationPayload payload)
        {
            additionalData = payload.additionalData;


            // Additional data is not null ==> that means our request is valid
            if (additionalData != null)
            {
                // Check Keys ==> get Data
                if (additionalData.ContainsKey(KEY_VIRTUAL_CURRENCY))
                {
                    // The value must be a string holding an integer; a non-string value throws on
                    // the cast and a non-numeric one throws in int.Parse, before the dictionary is
                    // cleared and before a pending grant's title and message are touched.
                    amount = int.Parse(((string)additionalData[KEY_VIRTUAL_CURRENCY]));
                    title = !string.IsNullOrEmpty(payload.title) ? payload.title : defaultNotificationTitle;
                    message = payload.body;

                    // If the grant can't be shown now, it waits under the pending flag; its
                    // amount, title and message stay in the static fields.
                    if (IsToShowNow() && PushNotification.Instance != null)
                    {

                        PushNotification.Instance.ShowNotification();
         
                    }
                    else
                    {
                        isPushNotificationPending = true;
                    }
                }
                // The field and the payload share this dictionary, so clearing it empties both.
                additionalData.Clear();
            }
        }
        #endregion
        #region Public
        /// <summary>
        /// For example, with thresholds 100 and 500, a score of 600 is tagged expert, 250 average
        /// and 50 beginner. The old playerType tag is deleted first only in the expert and average
        /// branches.
        /// </summary>
        public void SetPlayerExpertise(int highScore)
        {
            if (highScore >= expertScoreThreshold)
            {
                OneSignal.DeleteTag(playerType);
                OneSignal.SendTag(playerType, expert);
            }
            else if (highScore >= averageScoreThreshold)
            {
                OneSignal.DeleteTag(playerType);
                OneSignal.SendTag(playerType, average);
            }
            else
            {
                OneSignal.SendTag(playerType, beginner);
            }
        }
        #endregion

        #region Helper
        void DebugForError()
        {
            OneSignal.SetLogLevel(OneSignal.LOG_LEVEL.DEBUG, OneSignal.LOG_LEVEL.DEBUG);
        }

        public static void ResetVariables()
        {
            message = string.Empty;
            title = string.Empty;
            amount = 0;
        }

        /// <summary>
        /// Returns true when no UI view is current, or when the current view's name is
        /// UiViewName.none; any other open view defers the grant.
        /// </summary>
        public static bool IsToShowNow()
        {
            if (UiManager.GetCurrentUiView() == null)            
                return true;            
            else if (UiManager.GetCurrentUiView().name.view == UiViewName.none)            
                return true;
            else
                return false;
        }
        #endregion
    }
}
