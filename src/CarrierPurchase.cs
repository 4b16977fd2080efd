/*
 * Builds a purchase record from a parsed JSON dictionary. Each field is set only when its key is
 * present, so absent keys leave null, 0 or the first enum value.
 */
using System.Collections.Generic;

public class CarrierPurchase
{
	public string activedDate { get; private set; }
	public string expirationDate { get; private set; }
	public string externalProductId { get; private set; }
	public string externalTransactionId { get; private set; }
	public string currency { get; private set; }
	public int price { get; private set; }

	public CarrierPurchaseState purchaseState { get; private set; }

	public enum CarrierPurchaseState
	{
		Active, WaitingRenew
	}
	
	public CarrierPurchase (Dictionary<string,object> dict)
	{
		if (dict.ContainsKey("activedDate")) { activedDate = dict["activedDate"].ToString(); }
		if (dict.ContainsKey("expirationDate")) { expirationDate = dict["expirationDate"].ToString(); }
		if (dict.ContainsKey("externalProductId")) { externalProductId = dict["externalProductId"].ToString(); }
		if (dict.ContainsKey("externalTransactionId")) { externalTransactionId = dict["externalTransactionId"].ToString (); }
		// Uses as string rather than ToString, so a non-string value leaves currency null.
		if (dict.ContainsKey("currency")) { currency = dict["currency"] as string; }
		// Parsed through int.Parse, so a value like "12.5" throws FormatException.
		if (dict.ContainsKey("price")) { price = int.Parse(dict["price"].ToString()); }
		// Only the exact text "ACTIVE" gives Active; any other status gives WaitingRenew, and a
		// missing key leaves the default Active.
		if (dict.ContainsKey("subscriptionStatus"))
		{ 
			var subscriptionStatus = dict["subscriptionStatus"].ToString();
			if (subscriptionStatus == "ACTIVE")
				this.purchaseState = CarrierPurchaseState.Active;
			else
				this.purchaseState = CarrierPurchaseState.WaitingRenew;
		}
	}
	
	public static List<CarrierPurchase> fromList( List<object> items )
	{
		var list = new List<CarrierPurchase>();
		// The foreach casts each item to Dictionary<string,object>, so an item of another type
		// throws InvalidCastException.
		foreach( Dictionary<string,object> dict in items )
			list.Add( new CarrierPurchase( dict ) );

		return list;
	}

	public override string ToString ()
	{
		return string.Format ("<CarrierPurchase> activedDate: {0}, expirationDate: {1}, externalProductId: {2}, externalTransactionId: {3}, purchaseState: {4}, price: {5}, currency: {6}", 
		                      this.activedDate, 
		                      this.expirationDate, 
		                      this.externalProductId, 
		                      this.externalTransactionId, 
		                      this.purchaseState, 
		                      this.price, 
		                      this.currency);
	}
}
