// Stand-in for the OneSignal push SDK: the content of a notification.
public class OSNotificationPayload
{
    public string body;
}
