/*
 * Holds one subscription read from a parsed JSON dictionary through DictionaryUtils, with
 * read-only properties. fromList converts a list of such dictionaries, and ToString formats the
 * fields for logging.
 */
using System.Collections.Generic;


public class KiwiSubscription
{
    public long id { get; private set; }
    public string sku { get; private set; }
    public string externalTransactionId { get; private set; }
    public int price { get; private set; }
    public string currencyCode { get; private set; }
    public bool createdAsTrial { get; private set; }
    public int trialDurationInDays { get; private set; }
    /// <summary>
    /// activatedAt and expiresAt are kept as raw long values with no conversion.
    /// </summary>
    public long activatedAt { get; private set; }
    public long expiresAt { get; private set; }

    public KiwiSubscription (Dictionary<string,object> dict)
    {
        this.id = DictionaryUtils.GetLong(dict, "id");
        this.sku = DictionaryUtils.GetString(dict, "sku");
        this.externalTransactionId = DictionaryUtils.GetString(dict, "externalTransactionId");
        // Read as long and narrowed by an explicit cast, so a value outside int range does not
        // survive the conversion intact.
        this.price = (int)DictionaryUtils.GetLong(dict, "price");
        this.currencyCode = DictionaryUtils.GetString(dict, "currencyCode");
        // The only field given an explicit default, false, when the key is absent.
        this.createdAsTrial = DictionaryUtils.GetBool(dict, "createdAsTrial", false);
        this.trialDurationInDays = (int)DictionaryUtils.GetLong(dict, "trialDurationInDays");
        this.activatedAt = DictionaryUtils.GetLong(dict, "activatedAt");
        this.expiresAt = DictionaryUtils.GetLong(dict, "expiresAt");
    }

    public static List<KiwiSubscription> fromList( List<object> items )
    {
        var list = new List<KiwiSubscription>();
        // Each item is cast to Dictionary<string,object> by the foreach, so any other type throws
        // InvalidCastException.
        foreach( Dictionary<string,object> dict in items )
            list.Add( new KiwiSubscription( dict ) );

        return list;
    }

    public override string ToString ()
    {
        return string.Format ("id: {0}, sku: {1}, externalTransactionId: {2}, price: {3}, currencyCode: {4}, createdAsTrial: {5}, trialDurationInDays: {6}, activatedAt: {7}expiresAt: {8}", 
            this.id, 
            this.sku, 
            this.externalTransactionId, 
            this.price, 
			this.currencyCode, 
			this.createdAsTrial, 
			this.trialDurationInDays, 
			this.activatedAt,
			this.expiresAt);
    }
}
