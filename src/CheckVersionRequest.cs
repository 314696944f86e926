/*
 * Fetches the version data for the running platform with a GET to a platform-specific version
 * path, deserializes it into the public response field, and passes it to the version cache.
 * UpdateCacheOnSuccess uses response, so it depends on ProcessResponse having completed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using P31RestKit;
using JsonFx.Json;

public class CheckVersionRequest : SingleServerRequest
{
  public class Response {
    public string version          = null;
    public string download         = null;
    public string spreadsheetVersion = null;
    public string supportLink      = null;
  }

  public Response response = null;

  public CheckVersionRequest() : base() {
  }

  protected override WWWRequest CreateWWWRequest() {
    string platform = string.Empty;
    // Only Android gets its own path; iPhone and every other platform, editor players included,
    // request the ios path.
    switch (Application.platform) {
      case RuntimePlatform.Android:
        platform = "android";
        break;
      case RuntimePlatform.IPhonePlayer:
        platform = "ios";
        break;
      default:
        platform = "ios";
        break;
    }

    return new WWWGetRequest(GameInfo.ServerUrl + "/version/" + platform);
  }
  protected override IEnumerator ProcessResponse( string jsonResponse)
  {
    ThreadedJsonDeserialization <Response> deserialization = new ThreadedJsonDeserialization <Response>( jsonResponse );

    while ( !deserialization.IsDone() ) {
      yield return null;
    }

    response = deserialization.GetResult();
  }

  protected override void UpdateCacheOnSuccess() {
    CacheVersion.NotifyInfoLoaded(CompleteVersionInfo.FromCheckVersionResponse(response));
  }

  protected override void ReactOnFailure(string details) {
    ReactOnFailure(details, GameRequests.CheckVersionRequest);
  }

}
