// Stand-in for the OneSignal push SDK: the result handed to the app when a notification is opened.
public class OSNotificationOpenedResult
{
    public OSNotification notification = new OSNotification();
}
