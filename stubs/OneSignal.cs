// Stand-in for the OneSignal push service (not its code): it keeps the device's tags and hands the
// notifications the host delivers to the registered handler.
using System.Collections.Generic;

public static class OneSignal
{
    public delegate void NotificationReceived(string message, Dictionary<string, object> additionalData, bool isActive);

    static NotificationReceived s_Handler;
    public static readonly Dictionary<string, string> tags = new Dictionary<string, string>();

    public static void Init(string appId, string googleProjectNumber, NotificationReceived handler) { s_Handler = handler; }
    public static void SendTag(string key, string value) { tags[key] = value; }
    public static void DeleteTag(string key) { tags.Remove(key); }

    /// <summary>The host delivers a push notification.</summary>
    public static void Deliver(string message, Dictionary<string, object> additionalData)
    {
        if (s_Handler != null) s_Handler(message, additionalData, true);
    }

    internal static void Reset()
    {
        tags.Clear();
        s_Handler = null;
    }
}
