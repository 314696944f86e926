/*
 * Saves tutorial progress by posting the whole tutorial state array, snapshotted from the cache at
 * construction. It logs completion to analytics once the main tutorial is done.
 */
using JsonFx.Json;

public class CompleteTutorialStepRequest : SingleServerRequest {
  private class Parameters {
    public string token;
    public int[] tutorialState;
  }

  private Parameters _parameters = null;
  private bool _userIsRegistered;
  private TutorialType _tutorialType;

  public CompleteTutorialStepRequest(TutorialType tutorialType) : base() {
    _tutorialType = tutorialType;

    _parameters = new Parameters();
    _parameters.token = PlayerId.Token;
    _parameters.tutorialState = CacheTutorial.GetStateValues();
  }

  protected override WWWRequest CreateWWWRequest() {
    string json = JsonWriter.Serialize(_parameters);
    return new WWWPostRequest(GameInfo.ServerUrl + "/players/tutorialState", json);
  }

  protected override void UpdateCacheOnSuccess() {
    // Completion is logged only for a Main step, and only once the cache reports the Main tutorial
    // over, so earlier steps save state without logging.
    if (_tutorialType == TutorialType.Main && CacheTutorial.IsTutorialOver(TutorialType.Main)) {
      AnalyticsManager.Instance.Logger.LogTutorialComplete();
    }
  }

  protected override void ReactOnFailure(string details) {
    ReactOnFailure(details, GameRequests.CompleteTutorialStepRequest);
  }
}
