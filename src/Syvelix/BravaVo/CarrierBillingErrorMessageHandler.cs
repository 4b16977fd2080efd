/*
 * Turns a carrier billing error string into a localized message. The string is parsed as an
 * integer and matched against the private enum. Pin code failures, a subscription already held by
 * another SKU, and a billing platform error in South Cone locations each map to their own text
 * key. Any other value gets the generic text.
 */
namespace Syvelix.BravaVo {
public class CarrierBillingErrorMessageHandler
{
	private string _error;

	public CarrierBillingErrorMessageHandler(string error)
	{
		_error = error;
	}

	public string GetMessage()
	{
		string message = string.Empty;
		int code = -1;
		// When parsing fails, TryParse leaves code at 0, which matches no enum value, so
		// non-numeric errors reach the generic branch.
		int.TryParse(_error, out code);
		if (code == (int)ErrorCodes.NO_PINCODE_FOUND || code == (int)ErrorCodes.INVALID_PINCODE) {
			message = LocationProvider.Instance.GetString("CarrierSubscriptionFailed");
		} else if (code == (int)ErrorCodes.SUBSCRIPTION_ALREADY_REGISTERED_TO_OTHER_SKU) {
			message = LocationProvider.Instance.GetString("CarrierSubscriptionErrorAlreadySubscribed");
		} else if (code == (int)ErrorCodes.BILLING_PLATFORM_ERROR && LocationProvider.Instance.IsSouthCone()) {
			message = LocationProvider.Instance.GetString("MaybeAlreadySubscribedErrorKey");
		} else {
			message = LocationProvider.Instance.GetString("ErrorOcurred");
			if (!string.IsNullOrEmpty(_error)) {
				// For example, error "17" gives the generic text followed by ": 17"; a null or
				// empty error gives the generic text alone.
				message = string.Format("{0}: {1}", message, _error);
			}
		}
		return message;
	}

	private enum ErrorCodes
	{
		NO_SUBSCRIPTION_FOUND = 3,

		SUBSCRIPTION_WILL_BE_CREATED_EXTERNALLY = 4,

		SUBSCRIPTION_ALREADY_REGISTERED_TO_OTHER_SKU = 5,

		NO_SUFFICIENT_CREDIT = 7,

		CANT_SKIP_AUTH = 8,

		PINCODE_SENT_SUCCESSFULLY = 9,

		NO_PINCODE_FOUND = 10,

		INVALID_PINCODE = 11,

		UNSUPPORTED_CARRIER = 12,

		ERROR_COULD_NOT_DETECT_CARRIER = 13,

		MAX_RETRY_LIMIT_EXCEEDED = 14,

		NO_APPLICATION_CONFIG_FOUND = 15,

		INVALID_PARAMETER = 16,

		SERVER_ERROR = 17,

		CLIENT_ERROR = 18,

		BILLING_PLATFORM_ERROR = 19,

		UNKNOWN_ERROR = 20,
	}
}

}
