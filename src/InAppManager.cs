/*
 * Runs Google Play in-app purchases and has the game server validate each one before it is
 * consumed. Start subscribes to the billing callbacks and initializes GoogleIAB. Once billing is
 * supported, a coroutine queries the store inventory every 30 seconds and sends each owned
 * purchase to the server as a receipt. Buy validates nothing itself: it pings the server and opens
 * the store, and a successful store purchase only shortens the current polling wait. Store
 * handlers are subscribed just before each store call and removed by whichever result handler
 * fires, and EventTransactionFinished reports outcomes to listeners.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InAppManager : MonoBehaviour
{
    #region Consts
    private const string _purchaseCountSaveEntry = "PurchaseCount";
    private const float _inAppPollingTime = 30.0f;
    private const float _appPauseTimeLimit = 300.0f; //time in seconds to wait before restarting the app.
    #endregion

    #region Private Variables
    /// <summary>
    /// Set by Buy and read when a receipt validates, to log the purchase. It stays 0 until Buy is
    /// first called.
    /// </summary>
    private int _productIndex = 0;     
    private string[] _packageIds = null;
    /// <summary>
    /// Shared by two methods: CustomWaitForSeconds counts it up, and TriggerTransactionPolling sets
    /// it to the full wait to end the current poll delay early.
    /// </summary>
    private float _currentWaitTime = 0.0f;
    public Action<bool> EventTransactionFinished;
    private bool _billingSupported = false;
    /// <summary>
    /// Holds the result of the last server ping made by IsTokenValid. A coroutine cannot return a
    /// value, so PurchaseProduct reads it from here.
    /// </summary>
    private bool _isTokenValid = true;
    /// <summary>
    /// Allows one re-login per purchase. ProcessPurchase and SimulatePurchase set it, and the first
    /// expired-token failure clears it, so a second such failure marks the cache desynchronized
    /// instead of retrying again.
    /// </summary>
    private bool _handleTokenExpired = true;
    #endregion Private Variables

    #region Public Static INSTANCE
    private static InAppManager _instance = null;

    public float AppPauseTimeLimit
    {
        get
        {
            return _appPauseTimeLimit;
        }
    }

	public static InAppManager Instance 
	{
        get 
		{
			// Returns the field as is, with no scene lookup, so it is null until this object's
			// Awake has run.
			return _instance;
        }
    }
    #endregion Public Static INSTANCE
	
	#region Event Functions
    void Awake() 
	{
		gameObject.name ="InAppManager"; 
		_instance = FindObjectOfType(typeof(InAppManager)) as InAppManager; 
		DontDestroyOnLoad(gameObject);
    }

	void OnDestroy() 
	{
		_instance = null;
	}
	
    void Start()
    {
        _billingSupported = false;
        // Callbacks are added before init so that whichever billing event init raises reaches this
        // object.
        AddInitializationCallbacks();
        GoogleIAB.init("YOUR_GOOGLE_PLAY_PUBLIC_KEY");
    }
	#endregion
    
    #region IAP Logic Functions

    public class Transaction
    {
        public string productIdentifier;
        public string transactionIdentifier;
        public string base64EncodedReceipt;
        public int quantity;
    }
    #endregion

    #region Public API
    public void Setup(string[] packageIds)
    {
        _packageIds = packageIds;
    }
    
    /// <summary>
    /// No result is returned here. Listeners learn it through EventTransactionFinished, which fires
    /// false on a store failure, or true once the server accepts the receipt on a later poll.
    /// </summary>
    public void Buy(int productIndex)  
    {
        PrintIAPDebug("[IAP_MANAGER] Purchasing product:" + ProductInfoRequester.GetProductId(productIndex));
        _productIndex = productIndex;
        StartCoroutine(PurchaseProduct());
    }
    
    public void FinishPendingTransactions() 
    {
    }
    #endregion

    #region Private Functions
    private IEnumerator PurchaseProduct()
    {
        // Waits for the ping to finish. If the ping fails, billing is unsupported, or the platform
        // is not Android, nothing is bought and EventTransactionFinished is not raised.
        yield return StartCoroutine(IsTokenValid());

        if (_isTokenValid)
        {
            if (Application.platform == RuntimePlatform.Android && _billingSupported)
            {
                GameManager.Instance.SetPauseReason = GameManager.PauseReason.InApp;
                // Handlers are added before the store call so its result event is not missed.
                AddProductPurchaseCallbacks();
                GoogleIAB.purchaseProduct(ProductInfoRequester.GetProductId(_productIndex));
            }
        }
    }

    /// <summary>
    /// Asks the server to grant the package without a store purchase. On success the cached
    /// resources are reloaded before listeners hear true; on failure no event is raised.
    /// </summary>
    private IEnumerator SimulatePurchase(string packageId)
    {
        PrintIAPDebug("Simulate Purchase.");
        if (!string.IsNullOrEmpty(packageId))
        {
            _handleTokenExpired = true;

            InAppSimulateRequest request = new InAppSimulateRequest(packageId);
            RequestQueue.Instance.Add(request);
            yield return StartCoroutine(request.WaitForCompletion());

            if (request.WasSuccessful())
            {
                yield return StartCoroutine(CentralCache.ForceLoadResources(0.0f));

                PrintIAPDebug("Transaction finished.");
                if (EventTransactionFinished != null)
                    EventTransactionFinished(true); 
            }
        }
    }
    

    private IEnumerator ProcessPurchase(string productId, string receipt)
    {
        PrintIAPDebug("[IAP_MANAGER] Processing Purchase:" + productId);
        // Product ids outside the six known ones map to an empty string and are skipped, as are
        // empty purchase tokens.
        string packageId = ConvertProductIdToPackageId(productId);
        if (!string.IsNullOrEmpty(packageId) && !string.IsNullOrEmpty(receipt))
        {
            // Resetting here gives each purchase its own single re-login attempt.
            _handleTokenExpired = true;
            yield return StartCoroutine(ProcessPurchaseReceipt(productId, packageId, receipt));
        }        
    }

    /// <summary>
    /// The product is consumed only after the server accepts the receipt, so an unaccepted purchase
    /// stays in the store inventory and the next poll sends it again. Resources are reloaded before
    /// listeners are told, so the cache is already refreshed when they hear true.
    /// </summary>
    public IEnumerator ProcessPurchaseReceipt(string productId, string packageId, string receipt)
    {
        InAppReceiptRequest request = new InAppReceiptRequest(packageId, receipt);
        RequestQueue.Instance.Add(request);
        yield return StartCoroutine(request.WaitForCompletion());

        if (request.WasSuccessful())
        {
            ReportPurchaseToAnalytcs(_productIndex);
            
            yield return StartCoroutine(CentralCache.ForceLoadResources(0.0f));
            PrintIAPDebug("[IAP_MANAGER] Valid receipt! Transaction finished for:" + productId);
            
            AddConsumePurchaseCallbacks();
            GoogleIAB.consumeProduct(productId);

            if (EventTransactionFinished != null)
                EventTransactionFinished(true);
        }
        else if (request.failureReason.Contains("642")) //TOKEN IS NO LONGER VALID.
        {
            // On the first expiry it logs in again and resends the same receipt. The retry runs as
            // a separate coroutine, so this one ends right away.
            if (_handleTokenExpired)
            {
                _handleTokenExpired = false;
                StartCoroutine(RenewTokenAndValidate(productId, packageId, receipt));
            }
            else
                CentralCache.NotifyDesync(new DesyncError(DesyncErrorType.InAppFailed));
        }
        else if (request.failureReason.Contains("641"))
        {
            // This failure reports false. A failure reason containing neither value raises no
            // event at all.
            PrintIAPDebug("[IAP_MANAGER] Invalid receipt! Transaction finished for:" + productId);
            if (EventTransactionFinished != null)
                EventTransactionFinished(false);
        }
    }

    private void ReportPurchaseToAnalytcs(int productIndex)
    {
        AnalyticsManager.Instance.Logger.LogIAP(productIndex);
    }

    private void AddInitializationCallbacks()
    {
        GoogleIABManager.billingSupportedEvent += BillingSupportedEvent;
        GoogleIABManager.billingNotSupportedEvent += BillingNotSupportedEvent;
    }

    private void RemoveInitializationCallbacks()
    {
        GoogleIABManager.billingSupportedEvent -= BillingSupportedEvent;
        GoogleIABManager.billingNotSupportedEvent -= BillingNotSupportedEvent;
    }

    private void BillingSupportedEvent()
    {
        PrintIAPDebug("[IAP_MANAGER] Billing is supported");
        // Polling starts here and the callbacks are then removed, so a repeated billing event
        // cannot start a second polling loop.
        _billingSupported = true;
        StartCoroutine(TransactionPolling());
        RemoveInitializationCallbacks();
    }

    private void BillingNotSupportedEvent(string error)
    {
        PrintIAPDebug("[IAP_MANAGER] Billing is not supported:" + error);
        RemoveInitializationCallbacks();
    }

    private void AddProductPurchaseCallbacks()
    {
        GoogleIABManager.purchaseSucceededEvent += PurchaseSucceededEvent;
        GoogleIABManager.purchaseFailedEvent += PurchaseFailedEvent;
    }

    private void RemoveProductPurchaseCallbacks()
    {
        GoogleIABManager.purchaseSucceededEvent -= PurchaseSucceededEvent;
        GoogleIABManager.purchaseFailedEvent -= PurchaseFailedEvent;
    }

    void PurchaseSucceededEvent(GooglePurchase purchase)
    {
        PrintIAPDebug("[IAP_MANAGER] PurchaseSucceededEvent: " + purchase);
        // The purchase is not validated here. Ending the poll wait early makes the loop query the
        // inventory again soon after, if CanPerformInApp allows, and that query sends the purchase
        // to the server.
        TriggerTransactionPolling();
        RemoveProductPurchaseCallbacks();
    }

    void PurchaseFailedEvent(string error)
    {
        PrintIAPDebug("[IAP_MANAGER] PurchaseFailedEvent: " + error);
        RemoveProductPurchaseCallbacks();

        if (EventTransactionFinished != null)
            EventTransactionFinished(false);
    }

    private void AddConsumePurchaseCallbacks()
    {
        GoogleIABManager.consumePurchaseSucceededEvent += ConsumePurchaseSucceededEvent;
        GoogleIABManager.consumePurchaseFailedEvent += ConsumePurchaseFailedEvent;
    }

    private void RemoveConsumePurchaseCallbacks()
    {
        GoogleIABManager.consumePurchaseSucceededEvent -= ConsumePurchaseSucceededEvent;
        GoogleIABManager.consumePurchaseFailedEvent -= ConsumePurchaseFailedEvent;
    }

    void ConsumePurchaseSucceededEvent(GooglePurchase purchase)
    {
        PrintIAPDebug("[IAP_MANAGER] ConsumePurchaseSucceededEvent: " + purchase);
        RemoveConsumePurchaseCallbacks();
    }

    void ConsumePurchaseFailedEvent(string error)
    {
        PrintIAPDebug("[IAP_MANAGER] ConsumePurchaseFailedEvent: " + error);
        // A failed consume leaves the product owned, so the next inventory query returns it and it
        // is sent to the server again.
        RemoveConsumePurchaseCallbacks();
    }

    private void AddQueryInventoryCallbacks()
    {
        GoogleIABManager.queryInventorySucceededEvent += QueryInventorySucceededEvent;
        GoogleIABManager.queryInventoryFailedEvent += QueryInventoryFailedEvent;
    }

    private void RemoveQueryInventoryCallbacks()
    {
        GoogleIABManager.queryInventorySucceededEvent -= QueryInventorySucceededEvent;
        GoogleIABManager.queryInventoryFailedEvent -= QueryInventoryFailedEvent;
    }

    /// <summary>
    /// The sku details are ignored. The query handlers stay subscribed for as long as polling runs.
    /// </summary>
    void QueryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
    {
        PrintIAPDebug("[IAP_MANAGER] QueryInventorySucceded");
        StartCoroutine(ProcessPurchases(purchases));
    }

    private IEnumerator ProcessPurchases(List<GooglePurchase> purchases)
    {
        // Purchases are validated one at a time. The loop stops once the cache is desynchronized,
        // for example after a second expired-token failure.
        foreach (GooglePurchase purchase in purchases)
        {            
            if (!CentralCache.IsDesynchronized())
                yield return StartCoroutine(ProcessPurchase(purchase.productId, purchase.purchaseToken));
            else
                break;
        }
    }

    void QueryInventoryFailedEvent(string error)
    {
        PrintIAPDebug("[IAP_MANAGER] QueryInventoryFailedEvent: " + error);
    }
    
    private IEnumerator TransactionPolling()
    {
        PrintIAPDebug("[IAP_MANAGER] Starting Transaction Polling");
        
        AddQueryInventoryCallbacks();
        
        // These ids match the cases in ConvertProductIdToPackageId. A purchase of any other
        // product is skipped there.
        string[] skus = new string[]
        {
            "com.valterix.boh.gold1",
            "com.valterix.boh.gold2",
            "com.valterix.boh.gold3",
            "com.valterix.boh.gold4",
            "com.valterix.boh.gold5",
            "com.valterix.boh.gold6"
        };
        
        // Runs for the life of the object. When CanPerformInApp is false, only the query is
        // skipped and the loop still waits.
        while (true)
        {
            if (CanPerformInApp())
            {
                GoogleIAB.queryInventory(skus);
                PrintIAPDebug("[IAP_MANAGER] Querying inventory");
            }
            
            yield return StartCoroutine(CustomWaitForSeconds(_inAppPollingTime));
        }          
    }

    private void TriggerTransactionPolling()
    {
        _currentWaitTime = _inAppPollingTime;
    }

    /// <summary>
    /// Accumulates Time.deltaTime, so the wait follows scaled game time and stalls while
    /// Time.timeScale is 0. Example: at 12.5 seconds TriggerTransactionPolling sets the counter to
    /// 30, the loop ends on its next check, the counter returns to 0, and one more frame passes.
    /// </summary>
    private IEnumerator CustomWaitForSeconds(float waitTime)
    {
        while (_currentWaitTime < waitTime)
        {
            _currentWaitTime += Time.deltaTime;
            yield return null;
        }

        _currentWaitTime = 0.0f;
        yield return null;
    }

    /// <summary>
    /// Blocks polling while the cache is desynchronized, before the player has a real id, until
    /// loading is finished, and in the None, LoginScreen and Battle states.
    /// </summary>
    private bool CanPerformInApp()
    {
        return !CentralCache.IsDesynchronized()
               && CentralCache.HasRealId()
               && GameManager.Instance.CurrentState != GameManager.State.None
               && GameManager.Instance.CurrentState != GameManager.State.LoginScreen
               && GameManager.Instance.CurrentState != GameManager.State.Battle
               && GameManager.Instance.IsLoadingFinished == true;
    }

    private IEnumerator IsTokenValid()
    {
        PingRequest pingRequest = new PingRequest(true);
        RequestQueue.Instance.Add(pingRequest);
        yield return StartCoroutine(pingRequest.WaitForCompletion());
        _isTokenValid = pingRequest.WasSuccessful();
    }

    private IEnumerator RenewTokenAndValidate(string productId, string packageId, string receipt)
    {
        LoginRequest request = new LoginRequest();
        RequestQueue.Instance.Add(request);
        // The wait runs on RequestQueue's coroutine host, while the retry below is started on this
        // object.
        yield return RequestQueue.Instance.StartCoroutine(request.WaitForCompletion());

        // _handleTokenExpired is already false here, so another expiry on the retry notifies a
        // desync. A failed login ends the attempt with no event.
        if (request.WasSuccessful())
        {
            PrintIAPDebug("[IAP_MANAGER]...trying to validate the purchase again.");
            StartCoroutine(ProcessPurchaseReceipt(productId, packageId, receipt));
        }
    }

    #endregion

    #region Utility Functions
    private void PrintIAPDebug(string text)
    {
    }

    private string ConvertProductIdToPackageId(string productId)
    {
        // Any unmatched id falls through and returns the empty string.
        string packageId = string.Empty;
        switch (productId)
        {
            case "com.valterix.boh.gold1": packageId = "Inapp1";
                break;
            case "com.valterix.boh.gold2": packageId = "Inapp2";
                break;
            case "com.valterix.boh.gold3": packageId = "Inapp3";
                break;
            case "com.valterix.boh.gold4": packageId = "Inapp4";
                break;
            case "com.valterix.boh.gold5": packageId = "Inapp5";
                break;
            case "com.valterix.boh.gold6": packageId = "Inapp6";
                break;
        }
        return packageId;
    }
    #endregion    
}
