namespace Syvelix.BravaVo.Billing
{
	/// <summary>
	/// One step of a carrier sign-up: the phone step fills carrier, number and product, the PIN
	/// step only the PIN.
	/// </summary>
	public class AuthRequest
	{
		private string _carrierId;
		private string _msisdn;
		private string _sku;
		private string _pin;

		public AuthRequest(string carrierId, string msisdn, string sku, string pin)
		{
			_carrierId = carrierId;
			_msisdn = msisdn;
			_sku = sku;
			_pin = pin;
		}

		public string CarrierId { get { return _carrierId; } }

		/// <summary>
		/// The full phone number, country code first.
		/// </summary>
		public string Msisdn { get { return _msisdn; } }

		public string Sku { get { return _sku; } }

		public string Pin { get { return _pin; } }
	}
}
