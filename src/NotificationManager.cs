/*
 * Registers the device for push notifications with the game server and schedules local reminder
 * notifications from cached game state. InitPushNotification skips all of this once the saved
 * register state is Completed. Otherwise it gets a GCM token, either from saved prefs or by
 * registering and waiting, then sends it to the server, retrying while the server allows.
 * ScheduleAllNotifications clears the local notifications and schedules the heroes, peace treaty,
 * resource and inactivity reminders afresh. The component keeps its instance across scene loads.
 */
using UnityEngine;
using System;
using System.Collections;

public class NotificationManager : MonoBehaviour
{
    #region definitions
    
    public enum PushRegisterState
    {
        Init = 0
        , DetailsPopupShown = 1
        , Completed = 2
    }
    
    #endregion

    #region consts
    
    private const string _savePushTokenId = "PushToken";
    private const string _savePushTokenRegisterState = "PushTokenRegistered";
    
    #endregion
    
    #region privateVariables
    
    private string _pushToken;
    private bool _registrationFinished = false;
    /// <summary>
    /// Seconds to wait before resending the token after a failure the server marks as retryable.
    /// </summary>
    private float _tryAgainTime = 5.0f;
    #endregion    
	
    #region Singleton

    private static NotificationManager _instance = null;
	
    public static NotificationManager Instance 
    {
        get 
        {
            if (_instance)
            {
                _instance = FindObjectOfType(typeof(NotificationManager)) as NotificationManager;
            }
            return _instance;
        }
    }
	
    public void Awake() 
    {
        gameObject.name ="NotificationManager"; 
        _instance = FindObjectOfType(typeof(NotificationManager)) as NotificationManager; 
        DontDestroyOnLoad(gameObject);
    }
	
    void OnDestroy() 
    {
        _instance = null;
    }
    #endregion
    
    #region publicAPI
	
    public IEnumerator InitPushNotification()
    {
        // The state is kept in player prefs, so a device that completed registration once does not
        // register again on later runs.
        if (GetPushRegisterCurrentState() != PushRegisterState.Completed)
        {
            yield return StartCoroutine(RetrievePushToken());
            yield return StartCoroutine(SendPushTokenToProvider(_pushToken));
        }
        yield return null;
    }
    
    private IEnumerator RetrievePushToken()
    {
        // A token saved by an earlier run is reused. Registration with Google starts only when no
        // token is saved and the cache is in sync.
        _pushToken = ValteRixPlayerPrefs.GetString(_savePushTokenId);
        if (!CentralCache.IsDesynchronized() && string.IsNullOrEmpty(_pushToken))
        {
            _registrationFinished = false;
            // Handlers are added before register so the result cannot be missed. Either handler
            // sets _registrationFinished and ends the wait.
            AddGCMRegistrationCallbacks();
            GoogleCloudMessaging.register("YOUR_GCM_SENDER_ID");
            StopWatch stopWatch = new StopWatch();
            stopWatch.Start();
            // Checks once a second and stops once Duration exceeds 30, whether or not a result has
            // arrived.
            do
            {
                //Wait 30 seconds until the token is retrieved from Google.
                yield return new WaitForSeconds(1.0f);
                if (stopWatch.Duration > 30.0f)
                {
                    stopWatch.Stop();
                    Debug.Log("Can't Retrieve Push Token. Giving up...");
                    break;
                }
            }
            while (!_registrationFinished);

            RemoveGCMRegistrationCallbacks();

            // Only a non-null token is written back to prefs.
            if (_pushToken != null)
            {
                ValteRixPlayerPrefs.SetString(_savePushTokenId, _pushToken);
                ValteRixPlayerPrefs.Save();
            }           
        }
        yield return null;
    }

    private void GoogleCloudMessagingRegistrationSucceeded(string registrationId)
    {
        _pushToken = registrationId;
        _registrationFinished = true;
    }
    
    /// <summary>
    /// A failure only ends the wait; _pushToken keeps whatever was read from prefs.
    /// </summary>
    private void GoogleCloudMessagingRegistrationFailed(string failMessage)
    {        
        _registrationFinished = true;
    }

    private void AddGCMRegistrationCallbacks()
    {
        GoogleCloudMessagingManager.registrationSucceededEvent += GoogleCloudMessagingRegistrationSucceeded;
        GoogleCloudMessagingManager.registrationFailedEvent += GoogleCloudMessagingRegistrationFailed;
    }

    private void RemoveGCMRegistrationCallbacks()
    {
        GoogleCloudMessagingManager.registrationSucceededEvent -= GoogleCloudMessagingRegistrationSucceeded;
        GoogleCloudMessagingManager.registrationFailedEvent -= GoogleCloudMessagingRegistrationFailed;
    }

    private IEnumerator SendPushTokenToProvider(string pushToken)
    {
        // An empty token, left by a timeout or failed registration, is never sent. The state then
        // stays short of Completed, so the next InitPushNotification tries again.
        if (!CentralCache.IsDesynchronized() && !string.IsNullOrEmpty(pushToken))
        {
            bool tokenSent = false;
            while (!tokenSent)
            {
                RegisterPushNotificationRequest request = new RegisterPushNotificationRequest(pushToken);
                RequestQueue.Instance.Add(request);
                // The wait runs on RequestQueue's coroutine host.
                yield return RequestQueue.Instance.StartCoroutine(request.WaitForCompletion());
                if (request.WasSuccessful())
                {
                    tokenSent = true;
                    Debug.Log("Push Registered!");
                    SetPushRegisterCurrentState(PushRegisterState.Completed);
                }
                else if(request.ShouldTryAgain)
                {
                    // Retryable failures loop every _tryAgainTime seconds with no limit on
                    // retries. Any other failure gives up and leaves the state short of Completed.
                    Debug.Log("Push Register failed! Trying again...");
                    yield return new WaitForSeconds(_tryAgainTime);
                }
                else
                {
                    Debug.LogWarning("Push Register failed! Giving up...");
                    break;
                }

            }
        }
        else
        {
            Debug.LogWarning("Cant register push token with provider. Push token is null or empty!");
        }

        yield return null;
    }
    
    public void SetPushRegisterCurrentState(PushRegisterState pushState)
    {
        // Saved immediately so the state survives the app closing.
        ValteRixPlayerPrefs.SetInt(_savePushTokenRegisterState, (int)pushState);
        ValteRixPlayerPrefs.Save();
    }
    
    public PushRegisterState GetPushRegisterCurrentState()
    {
        // The stored int is cast back without a range check, so a value outside the enum comes
        // back as is.
        return (PushRegisterState) ValteRixPlayerPrefs.GetInt(_savePushTokenRegisterState);
    }
    #endregion
    #region Local Notifications

    public void UnregisterAllNotifications()
    {
        Notifications.UnregisterLocalNotifications();
    }

    public void ScheduleAllNotifications()
    {
        if (CentralCache.HasLoaded())
        {
            // Clearing first makes this call replace the scheduled notifications rather than add
            // to them, so repeated calls do not stack duplicates. The schedulers' return values
            // are ignored.
            UnregisterAllNotifications();

            //Heroes restored
            ScheduleHeroesLifeRestore();

            //Peace treaty finished
            SchedulePeaceTreatyFinish();

            //Resources full
            ScheduleResourcesFull();

            //Player inactive
            SchedulePlayerInactive();
        }
    }

    /// <summary>
    /// Uses the longest restore time in the team so the notification fires once every hero has
    /// recovered. For restore times of 120 and 600 seconds it schedules 630 seconds from now.
    /// Nothing is scheduled when no hero is restoring or the tutorial has not passed the armory.
    /// </summary>
    public bool ScheduleHeroesLifeRestore()
    {
        //Heroes restored
        if (CacheTutorial.GetTutorialState(TutorialType.Main) > CacheTutorial.TutorialStateFromTutorialType(MainTutorialType.Armory)) // they have clicked on continue in the armory
        {
            TeamInformation teamInformation = CacheTeamInfo.GetTeamInformation();
            int longestRestoreTimer = 0;
            for (int i = 0; i < teamInformation.chars.Length; i++)
            {
                // Empty team slots and characters with no life info are skipped.
                if (teamInformation.chars[i] != null)
                {
                    LifeInfo characterLifeInfo = CacheLife.GetLifeInfo(teamInformation.chars[i].charType);

                    if (characterLifeInfo != null && characterLifeInfo.timeToRestoreInSeconds > 0)
                    {
                        if (characterLifeInfo.timeToRestoreInSeconds > longestRestoreTimer)
                        {
                            longestRestoreTimer = characterLifeInfo.timeToRestoreInSeconds;
                        }
                    }
                }
            }
            if (longestRestoreTimer != 0)
            {
                int addedTime = 30; // add a small offset to this local notification to avoid race conditions with the server
                longestRestoreTimer += addedTime;

                ScheduleSingleLocalNotification("Band of Heroes", "Your heroes are recovered and ready to fight!", longestRestoreTimer, string.Empty);
                return true;
            }
        }
            return false;
    }

    /// <summary>
    /// For each building, time to full is the cap minus what was produced since the last collect,
    /// divided by the per-second rate. Example: 3600 per hour gives 1 per second, and with a cap of
    /// 1000 and 400 seconds since collect, 600 seconds remain. Each resource gets one notification
    /// at its longest time, so it fires when the last building fills.
    /// </summary>
    public bool ScheduleResourcesFull()
    {
        //Silver Mint
        int silverMintBuildingCount = CentralCache.info.completeBuildingsInfo.GetBasicInfoByType(BuildingType.Silvermint).GetFloorNumber;
        // Starts at 0, so buildings that are already full, whose times come out negative, never
        // raise it.
        int longestSilverTimer = 0;
        for (int i = 0; i < silverMintBuildingCount; i++)
        {
            Upgradeable currentId = CentralCache.info.completeBuildingsInfo.GetSpecificInfo().Silvermint[i].current;
            SchemaTBTableBuilding.SchemaSilvermint currentStats = TBTable.Info.Building.GetBuilding(currentId) as SchemaTBTableBuilding.SchemaSilvermint;
            float hourlyRate = currentStats.productionSilverPerHour / 3600f;
            int maxCap = currentStats.storageLimitSilver;
            // Every building uses its own collect time, and the loop picks the one with the
            // largest gap to fill.
            int elapsedTimeSinceLastSilverCollect = (int)(DateTime.UtcNow - CacheTeamInfo.GetCollectTime(Currency.Silver, i)).TotalSeconds;//Offline Local time
            float collectedSilver = hourlyRate * elapsedTimeSinceLastSilverCollect;
            int timeForFullSilver = Mathf.RoundToInt((maxCap - collectedSilver) / hourlyRate);
            if (timeForFullSilver > longestSilverTimer)
                longestSilverTimer = timeForFullSilver;
        }

        //Stone Cutter
        int stoneCutterBuildingCount = CentralCache.info.completeBuildingsInfo.GetBasicInfoByType(BuildingType.Stonecutter).GetFloorNumber;
        // Stone cutters use the same calculation as silver mints, with their own rate, cap and
        // collect time.
        int longestStoneTimer = 0;
        for (int i = 0; i < stoneCutterBuildingCount; i++)
        {
            Upgradeable currentId = CentralCache.info.completeBuildingsInfo.GetSpecificInfo().Stonecutter[i].current;
            SchemaTBTableBuilding.SchemaStonecutter currentStats = TBTable.Info.Building.GetBuilding(currentId) as SchemaTBTableBuilding.SchemaStonecutter;
            
            float hourlyRate = currentStats.productionStonePerHour / 3600f;
            int maxCap = currentStats.storageLimitStone;
            int elapsedTimeSinceLastStoneCollect = (int)(DateTime.UtcNow - CacheTeamInfo.GetCollectTime(Currency.Stone, i)).TotalSeconds;//Offline Local time
            float collectedStone = hourlyRate * elapsedTimeSinceLastStoneCollect;
            int timeForFullStone = Mathf.RoundToInt( (maxCap - collectedStone) / hourlyRate);
            if (timeForFullStone > longestStoneTimer)
                longestStoneTimer = timeForFullStone;
        }

        //schedule longested silver
        bool retValue = false;
        // Only positive timers are scheduled. True means at least one notification was set.
        if (longestSilverTimer > 0)
        {
            ScheduleSingleLocalNotification("Band of Heroes", "Your Silver Mint is full! Come back to collect your resources.", longestSilverTimer, string.Empty);
            retValue = true;
        }
            

        //schedule longest stone
        if (longestStoneTimer > 0)
        {
            ScheduleSingleLocalNotification("Band of Heroes", "Your Stone Cutter is full! Come back to collect your resources.", longestStoneTimer, string.Empty);
            retValue = true;
        }
            

        return retValue;
    }

    public bool SchedulePeaceTreatyFinish()
    {
        int remainingSeconds = CachePeaceTreaties.GetPeaceTreatyRemainingSeconds();
        if (remainingSeconds > 0)
        {
            int treatyEndingOffset = 1800; // Set the desired duration to be notified before the peace treaty will end
            // Example: with 5000 seconds left the notification comes in 3200 seconds. With 1000
            // left the result clamps to 0.
            remainingSeconds = Mathf.Max(0, remainingSeconds - treatyEndingOffset);
            
            ScheduleSingleLocalNotification("Band of Heroes", "Your Peace Treaty is about to end! Come back to protect your castle!", remainingSeconds, string.Empty);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Schedules reminders at 1, 2 and 7 days from now and always returns true. Because
    /// ScheduleAllNotifications clears first, each call pushes all three back.
    /// </summary>
    public bool SchedulePlayerInactive()
    {
        int timeInSeconds = 24 * 60 * 60;
        ScheduleSingleLocalNotification("Band of Heroes", "M'lord our heroes are waiting to see what you'll win in the daily prize. Collect it now!", timeInSeconds, string.Empty);
        
        timeInSeconds = 2 * 24 * 60 * 60;
        ScheduleSingleLocalNotification("Band of Heroes", "My Lord, our champions grow restless! There are plenty of castles full of silver to loot!", timeInSeconds, string.Empty);

        timeInSeconds = 7 * 24 * 60 * 60;
        ScheduleSingleLocalNotification("Band of Heroes", "Commander our village awaits your return. Your heroes need a commander to lead them into battle. Return to the battlefield now.", timeInSeconds, string.Empty);

        return true;
    }

    /// <summary>
    /// Forwards the call with sound placed before the delay, the order
    /// Notifications.ScheduleLocalNotification takes. timeFromNow is in seconds, as the callers'
    /// values show.
    /// </summary>
    public void ScheduleSingleLocalNotification(string title, string message, int timeFromNow, string userData, string sound = "")
    {
        Notifications.ScheduleLocalNotification(title, message, sound, timeFromNow, userData);
    }
    #endregion
}
