/*
 * Asks the server to migrate the current player to a target id by posting the token and that id as
 * JSON; failures are tagged as the migrate request.
 */
using JsonFx.Json;

public class MigrateGameCenterRequest : SingleServerRequest
{
    private class Parameters
    {
        public string token;
        public string targetId;
    }

    private Parameters _parameters;
    public MigrateGameCenterRequest(string targetId):base()
    {
		_parameters = new Parameters();
        // The token is read at construction, not when the request is sent.
        _parameters.token = PlayerId.Token;
        _parameters.targetId = targetId;
    }

    protected override WWWRequest CreateWWWRequest()
    {
        string postData = JsonWriter.Serialize(_parameters);
        return new WWWPostRequest(GameInfo.ServerUrl + "/players/playservices/migrate", postData);
    }

    protected override void ReactOnFailure(string details)
    {
        ReactOnFailure(details, GameRequests.MigrateGameCenter, 0);
    }
}
