/*
 * Runs the login sequence without a network call by reading a login JSON reply from the
 * "anonLogin" text asset in the loaded asset bundle. WaitForCompletion must be driven as a
 * coroutine: it deserializes the reply off the main thread, stores the session token, waits for
 * table loading, builds the team info and updates the caches, and only then sets the flag that
 * WasSuccessful reports.
 */
using System.Collections;
using UnityEngine;

public class AnonLoginRequest
{
    private CompleteTeamInfo _completeTeamInfo;
    private LoginRequest.LoginResponse _anonLoginResponse;

    private bool _successful;

    public AnonLoginRequest ()
    {
        this._successful = false;
    }

    /// <summary>
    /// Returns the asset's text, which WaitForCompletion deserializes as the login reply; despite
    /// the variable name, no URL is built.
    /// </summary>
    public string Execute()
    {
        WWWRequest.PrintServerInteraction("AnonLogin", LogLevel.Important, true);
        
        string textUrl = string.Empty;
        
        TextAsset t = (TextAsset) AssetBundleManager.Instance.LoadedBundle.Load("anonLogin", typeof(TextAsset));
        textUrl =  t.ToString();
        return textUrl;            
    }
    
    public IEnumerator WaitForCompletion()
    {
        string jsonResponse = Execute();
        
        ThreadedJsonDeserialization<LoginRequest.LoginResponse> deserialization = new ThreadedJsonDeserialization<LoginRequest.LoginResponse>(jsonResponse);
        while (!deserialization.IsDone())
        {
            yield return null;
        }
        _anonLoginResponse = deserialization.GetResult();

        PlayerId.Token = _anonLoginResponse.login.token;
        
        string spreadSheetTestVersion = _anonLoginResponse.player.spreadsheetABTestingVersion;
        if (CentralCache.loginDelegate != null)
        {
            // Team info is built only after this table load coroutine finishes; with no
            // loginDelegate the wait is skipped.
            yield return CentralCache.loginDelegate.StartCoroutine(CentralCache.WaitForTableLoad(spreadSheetTestVersion));
        }
        
        _completeTeamInfo = CompleteTeamInfo.FromLoginResponse (_anonLoginResponse);
        UpdateCacheOnSuccess();

        // Reached only after every step above; if one of them throws, the coroutine stops and
        // WasSuccessful stays false.
        this._successful = true;

        yield return null;
    }
    
    protected void UpdateCacheOnSuccess()
    {
        CentralCache.NotifyInfoLoaded (this._completeTeamInfo);
        CachePVP.SetAddArcherTimestampToNow ();
        CachePVP.SetCatapultReloadTimestampToNow ();
        CacheMap.SetInitialWorldRect (this._anonLoginResponse.worldRect);
        CacheTeamInfo.RecalculateFullCollectorTime();
    }

    public bool WasSuccessful()
    {
        return this._successful;
    }
}
