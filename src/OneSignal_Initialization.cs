/*
 * Starts the OneSignal SDK with the appId set in the inspector and registers a handler for
 * notifications the user opens. Notifications that arrive while the app is in focus are shown as
 * notifications.
 */
using UnityEngine;

public class OneSignal_Initialization : MonoBehaviour
{
    public string appId;

    // Handle notification the user tapped on
    private static void HandleNotificationOpened(OSNotificationOpenedResult result)
    {
        


    }

    void Start()
    {
        //CODE: Initialize OneSignal
        OneSignal.StartInit(appId)
          .HandleNotificationOpened(HandleNotificationOpened)
          .EndInit();

        OneSignal.inFocusDisplayType = OneSignal.OSInFocusDisplayOption.Notification;
    }
}
