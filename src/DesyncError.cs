/*
 * Holds an error's type, details and a short code, and turns the type into a popup's title, body
 * text and button label. Both constructors compute the code once through GenerateErrorCode, from
 * the game request plus an error number that is either passed in or taken from the details text.
 * GetPopupText then puts that stored code into the messages that carry a {0} placeholder, by way
 * of AppendErrorCode.
 */
using System.Text.RegularExpressions;

public class DesyncError
{
	DesyncErrorType _type;
	string _details;
	/// <summary>
	/// Both constructors overwrite this initial value, so it is never what a popup shows.
	/// </summary>
	string _code = "000000";

	public DesyncError(DesyncErrorType type)
	{
		_type = type;
		_details = string.Empty;
		// With no error number the code is the request number followed by "000".
		_code = GenerateErrorCode(GameRequests.Unknown);
	}
	
	public DesyncError(DesyncErrorType type, string details, GameRequests gameRequest, int errorCode = 0)
	{
		_type = type;
		_details = details;

		// Extract error code from error message if available.
		if (errorCode == 0 && !string.IsNullOrEmpty(details))
		{
			// Takes the first run of digits anywhere in details: "error 404 at 12" gives 404. A
			// run beyond int range leaves the error code at 0.
			string errorCodeStr = Regex.Match(details, @"\d+").Value;
			// This parse is reached only when the caller passed 0, so a non-zero errorCode always
			// wins over digits in details.
			if (!string.IsNullOrEmpty(errorCodeStr))
				int.TryParse(errorCodeStr, out errorCode);
		}

		_code = GenerateErrorCode(gameRequest, errorCode);
	}
	
	public DesyncErrorType Type
	{
		get
		{
			return _type;
		}
	}
	
	public string Details
	{
		get
		{
			return _details;
		}
	}

	/// <summary>
	/// Returns a human readable string representation of the error.
	/// </summary>
	public override string ToString()
	{
		// For example, a type name, then "timed out", then code 3000 gives "<type> timed out
		// (3000)".
		return _type + " " + _details + " (" + _code + ")";
	}
	
	public string GetPopupTitle()
	{
		switch(Type)
		{
		case DesyncErrorType.RequestFailed:
			return "Connection error";
		case DesyncErrorType.MapDimensionsChanged:
			return "Map dimensions changed";
		case DesyncErrorType.LoginFailed:
			return "Login failed";
		case DesyncErrorType.AppSuspended:
			return "Lost connection";
		case DesyncErrorType.InvalidPlayerId:
			return "Invalid player";
		case DesyncErrorType.Timeout:
			return "Too long to connect server";
		case DesyncErrorType.InputIdle:
			return "Connection lost";
		case DesyncErrorType.PlayerUnderAttack:
			return "You are under attack";
		case DesyncErrorType.InAppFailed:
			return "In-App Failed";
		case DesyncErrorType.Maintenance:
			return "Server Maintenance";
		case DesyncErrorType.InvalidSignature:
			return "Invalid Signature";
		}

		// Types not listed here get a null title, so callers must handle null.
		return null;
	}
	
	public string GetPopupText()
	{
		switch(Type)
		{
		case DesyncErrorType.RequestFailed:
			return AppendErrorCode("M'lord I'm afraid something went wrong. Email us the following error code {0} with a brief description of what you were doing or try reconnecting.");
		case DesyncErrorType.LoginFailed:
			return AppendErrorCode("M'lord I'm afraid something went wrong. Email us the following error code {0} with a brief description of what you were doing or try reconnecting.");
		case DesyncErrorType.MapDimensionsChanged:
			return AppendErrorCode("M'lord I'm afraid something went wrong. Email us the following error code {0} with a brief description of what you were doing or try reconnecting.");
		case DesyncErrorType.AppSuspended:
			// Messages without a placeholder skip AppendErrorCode and so show no code.
			return "The game was inactive for too long. Press Reconnect to reload.";
		case DesyncErrorType.InvalidPlayerId:
			return AppendErrorCode("Player not recognized by the server. Please try again. Email us the following error code {0} with a brief description of what you were doing or try reconnecting.");
		case DesyncErrorType.Timeout:
			return "Too long to connect server. Please try again later.";
		case DesyncErrorType.InputIdle:
			return "You have been idle for too long. Press Reconnect to reload.";
		case DesyncErrorType.PlayerUnderAttack:
			return "Your village is under attack. Please wait a few seconds.";
		case DesyncErrorType.InAppFailed:
			return "Error during purchase. Please tap OK to restore inApp.";
		case DesyncErrorType.Maintenance:
			return "Server is under maintenance. Please try again later.";
		case DesyncErrorType.InvalidSignature:
			return "Invalid Signature.";
		}

		// Any type not listed falls back to the generic message, which includes the code.
		return AppendErrorCode("M'lord I'm afraid something went wrong. Email us the following error code {0} with a brief description of what you were doing or try reconnecting.");
	}
	
	public string GetPopupButtonText()
	{
		switch(Type)
		{
		case DesyncErrorType.RequestFailed:
			return "Try Again";
		case DesyncErrorType.MapDimensionsChanged:
			return "Try Again";
		case DesyncErrorType.LoginFailed:
			return "Try Again";
		case DesyncErrorType.AppSuspended:
			return "Reconnect";
		case DesyncErrorType.InvalidPlayerId:
			return "Try Again";
		case DesyncErrorType.Timeout:
			return "Try Again";
		case DesyncErrorType.InputIdle:
			return "Reconnect";
		case DesyncErrorType.PlayerUnderAttack:
			return "OK";
		case DesyncErrorType.InAppFailed:
			return "OK";
		case DesyncErrorType.Maintenance:
			return "Try Again";
		case DesyncErrorType.InvalidSignature:
			return "Try Again";
		}

		// As with the title, unlisted types return null here.
		return null;
	}

	/// <summary>
	/// Helper method to append error messages with a formatted error code.
	/// </summary>
	private string AppendErrorCode(string errorMessage)
	{
		// The stored code replaces {0} in the message.
		return string.Format(errorMessage, _code);
	}

	/// <summary>
	/// Helper method to generate an error code from the request number and the error number
	/// </summary>
	private string GenerateErrorCode(GameRequests gameRequest, int errorCode = 0)
	{
		// A zero error number becomes a "000" suffix: request value 3 gives "3000".
		if (errorCode == 0)
		{
			return (int)gameRequest + "000";
		}

		// The two numbers are joined with no separator or padding: request 3 with error 404 gives
		// "3404", and request 12 with error 5 gives "125".
		return ((int)gameRequest).ToString() + errorCode;
	}
}
