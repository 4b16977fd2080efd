using System;

namespace Syvelix.BravaVo.Billing
{
	/// <summary>
	/// Signs a phone number up for a carrier subscription: Auth sends the number, and when the PIN
	/// the carrier texts cannot be read in time, CheckAuth sends the PIN the user typed.
	/// </summary>
	public interface SubscriberInterface
	{
		/// <summary>
		/// Ends in success (the subscription, possibly null), in pinCodeTimeOut (area code and
		/// number for the manual PIN step), in fail (an error text) or in networkUnavailable.
		/// </summary>
		void Auth(AuthRequest request, Action<KiwiSubscription> success, Action<string, string> pinCodeTimeOut,
			Action<string> fail, Action networkUnavailable);

		/// <summary>
		/// Ends in success, in pending (the carrier confirms later), in fail or in
		/// networkUnavailable.
		/// </summary>
		void CheckAuth(AuthRequest request, Action<KiwiSubscription> success, Action pending,
			Action<string> fail, Action networkUnavailable);

		/// <summary>
		/// Has the carrier send the PIN again to the request's number.
		/// </summary>
		void Reauth(AuthRequest request);
	}
}
