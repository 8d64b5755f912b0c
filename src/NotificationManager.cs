using System;
using UnityEngine;
using UnityEngine.iOS;

/// <summary>
/// Single instance kept across scenes; a later copy destroys its own GameObject in Awake.
/// </summary>
public class NotificationManager : MonoBehaviour
{
    public static NotificationManager Instance;

    //Called by Unity when the MonoBehaviour instance is first awoken.
    //Awake is called by Unity before anything else in the level begins to load. 
    //This function runs once at the initial level load, and is the perfect place for you to set game rules, or initialize variables.
    void Awake()
    {
        //If an instance is present and it is not this, Destroy itself that there is only one instance of current Script
        if (Instance)
        {
            DestroyImmediate(gameObject);
        }
        else
        {
            // The first instance claims the static reference and survives scene loads.
            Instance = this;
            //DontDestroyOnLoad is used to not destory the object when moved to next scene
            DontDestroyOnLoad(gameObject);
        }
    }

    void RegisterForiOSNotifications()
    {
        NotificationServices.RegisterForNotifications(NotificationType.Alert | NotificationType.Badge | NotificationType.Sound);
    }

    // Use this for initialization
    void Start()
    {
        RegisterForiOSNotifications();
    }


    public void ScheduleiOSNotification(System.DateTime datetime, string body)
    {
        LocalNotification notification = new LocalNotification();
        notification.fireDate = datetime;
        notification.alertBody = body;
        NotificationServices.ScheduleLocalNotification(notification);
    }

}
