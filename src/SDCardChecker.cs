/*
 * Asks Android whether external storage is in the "mounted" state. The first time it is not, the
 * code shows an alert and quits the app after the player clicks OK. The component persists across
 * scene loads and checks once at Start. Other code uses the static Check, which finds an instance
 * in the scene and reports storage as available when there is none.
 */
using System;
using System.Collections;
using UnityEngine;

public class SDCardChecker : MonoBehaviour 
{
    /// <summary>
    /// Limits each instance to one alert, so repeated failed checks don't stack popups or quit
    /// coroutines.
    /// </summary>
    bool alreadyPopuped = false;


    public static string storageState
    {
        get
        {
            string state;

            // Each read queries android.os.Environment again; nothing is cached.
            AndroidJavaClass environmentCls = new AndroidJavaClass("android.os.Environment");
            state = environmentCls.CallStatic<string>("getExternalStorageState");

            return state;
        }
    }

    public bool StorageCheck()
    {
        string state = SDCardChecker.storageState;

        bool isAvailable = (state
                         == "mounted");

        if (!isAvailable && !alreadyPopuped)
        {
            alreadyPopuped = true;
            StartCoroutine(this.DisplayAlertAndLeaveGame());
        }
        return isAvailable;
    }

    private IEnumerator DisplayAlertAndLeaveGame()
    {
        AlertPopup popup = AlertDialogManager.Instance.OpenAlert1("Error: USB MASS STORAGE is enabled",
                                                                 ("Connecting your device in 'USB MASS STORAGE' " +
                                                                  "mode disables [gameName] or any other application to write data on a SD Card while " +
                                                                  "charging your Android device on a PC. Please disable USB STORAGE mode or " +
                                                                  "reconnect your device and choose a different mode to allow [gameName] to write data on your SD " +
                                                                  "CARD. [gameName] will now close to prevent you from losing any progress.").Replace("[gameName]", "BandOfHeroes"),
                                                                 "OK");

        // The quit waits until the player has dismissed the popup.
        yield return StartCoroutine(popup.WaitForClick());
        Application.Quit();
    }


    void Start()
    {
        DontDestroyOnLoad(gameObject);
        StorageCheck();
    }

    public static bool Check()
    {
        SDCardChecker instance = SDCardChecker.FindObjectOfType(typeof(SDCardChecker)) as SDCardChecker;

        if (instance != null)
        {
            return instance.StorageCheck();
        }

        // With no checker in the scene, storage counts as available, so saving and loading go
        // ahead.
        return true;
    }
}
