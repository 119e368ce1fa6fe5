// Stand-in for the OneSignal push SDK, not the service: init settings, handlers and tags are kept in
// memory (tags are printed when sent); DeliverNotification posts a received notification to the handler
// given at init, as the service would (the host's push command calls it).
using System;
using System.Collections.Generic;

/// <summary>
/// Imitates the OneSignal API. StartInit's builder collects the handlers and settings, and EndInit
/// stores it as the one active setup. DeliverNotification later hands a payload to that setup's
/// received handler. Tags live in a static dictionary that is printed on each change.
/// </summary>
public class OSNotificationPayload
{
    public string title;
    public string body;
    public Dictionary<string, object> additionalData;
}

public class OSNotification
{
    public OSNotificationPayload payload;
}

public class OSNotificationOpenedResult
{
    public OSNotification notification;
}

public class OneSignal
{
    public delegate void NotificationReceived(OSNotification notification);

    public delegate void NotificationOpened(OSNotificationOpenedResult result);

    public enum LOG_LEVEL
    {
        NONE,
        FATAL,
        ERROR,
        WARN,
        INFO,
        DEBUG,
        VERBOSE
    }

    public enum OSInFocusDisplayOption
    {
        None,
        InAppAlert,
        Notification
    }

    private static UnityBuilder init;
    private static readonly Dictionary<string, string> tags = new Dictionary<string, string>();
    private static LOG_LEVEL logLevel = LOG_LEVEL.WARN;
    private static LOG_LEVEL visualLevel = LOG_LEVEL.NONE;

    public class UnityBuilder
    {
        internal string appID;
        internal string googleProjectNumber;
        internal NotificationReceived received;
        /// <summary>
        /// Never called in this stub, unlike OneSignal, which calls the opened handler when the
        /// player taps a notification.
        /// </summary>
        internal NotificationOpened opened;
        internal OSInFocusDisplayOption display = OSInFocusDisplayOption.InAppAlert;
        internal Dictionary<string, bool> settings;

        public UnityBuilder HandleNotificationReceived(NotificationReceived inNotificationReceivedDelegate)
        {
            received = inNotificationReceivedDelegate;
            return this;
        }

        public UnityBuilder HandleNotificationOpened(NotificationOpened inNotificationOpenedDelegate)
        {
            opened = inNotificationOpenedDelegate;
            return this;
        }

        public UnityBuilder InFocusDisplaying(OSInFocusDisplayOption display)
        {
            this.display = display;
            return this;
        }

        public UnityBuilder Settings(Dictionary<string, bool> settings)
        {
            this.settings = settings;
            return this;
        }

        public void EndInit()
        {
            init = this;
            Console.WriteLine("OneSignal: initialized for app " + appID + " (in focus: " + display + ")");
        }
    }

    public static UnityBuilder StartInit(string appID, string googleProjectNumber = null)
    {
        return new UnityBuilder { appID = appID, googleProjectNumber = googleProjectNumber };
    }

    public static void SendTag(string tagName, string tagValue)
    {
        tags[tagName] = tagValue;
        PrintTags();
    }

    public static void DeleteTag(string key)
    {
        tags.Remove(key);
        PrintTags();
    }

    /// <summary>
    /// Only stored in this stub; nothing here logs by these levels.
    /// </summary>
    public static void SetLogLevel(LOG_LEVEL inLogLevel, LOG_LEVEL inVisualLevel)
    {
        logLevel = inLogLevel;
        visualLevel = inVisualLevel;
    }

    /// <summary>A notification arrives: its payload goes to the received handler set at init.</summary>
    public static void DeliverNotification(string title, string body, Dictionary<string, object> additionalData)
    {
        Console.WriteLine("OneSignal: notification \"" + title + "\": " + body);
        if (init?.received == null)
        {
            Console.WriteLine("OneSignal: not initialized, notification dropped");
            return;
        }
        var payload = new OSNotificationPayload { title = title, body = body, additionalData = additionalData };
        init.received(new OSNotification { payload = payload });
    }

    private static void PrintTags()
    {
        var pairs = new List<string>();
        foreach (var tag in tags)
        {
            pairs.Add(tag.Key + "=" + tag.Value);
        }
        Console.WriteLine("OneSignal: tags {" + string.Join(", ", pairs) + "}");
    }
}
