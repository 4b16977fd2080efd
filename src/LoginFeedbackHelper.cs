/*
 * Maps server error codes to the localization keys used for account feedback messages.
 */
using System.Collections.Generic;

public class LoginFeedbackHelper 
{
	private static Dictionary<string, string> errorFeedbackMessage = new Dictionary<string, string>{
		{ "UNKNOWN_ERROR", "AccountServerErrorKey" },
		{ "INVALID_PARAMETERS", "AccountInvalidParameters" },
		{ "SERVER_ERROR_CREDENTIAL_ALREADY_EXISTS", "CreateAccountCredentialAlreadyExists" },
		{ "SERVER_ERROR_INVALID_CREDENTIAL", "SignInCredentialNotFound" },
		{ "SERVER_ERROR_CREDENTIAL_NOT_VALIDATED", "SignInCredentialNotValidated" },
		{ "SERVER_ERROR_CONNECTION_FAILURE", "AccountServerErrorKey" },
		{ "SERVER_ERROR_UNEXPECTED_RESPONSE", "AccountServerErrorKey" },
		{ "SERVER_ERROR_PARSING_RESPONSE", "AccountServerErrorKey" }
	};
	
	/// <summary>
	/// A known code returns its key; for example, "SERVER_ERROR_INVALID_CREDENTIAL" gives
	/// "SignInCredentialNotFound". Any other code falls back to "AccountServerErrorKey". A null
	/// code makes TryGetValue throw.
	/// </summary>
	public static string GetErrorFeedbackMessage(string errorMessage)
	{
		string feedbackMessage = string.Empty;
		
		if (errorFeedbackMessage.TryGetValue(errorMessage, out feedbackMessage))
		{
			return feedbackMessage;
		}
		
		return "AccountServerErrorKey";
	}
}
