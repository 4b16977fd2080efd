using UnityEngine;

/// <summary>
/// Asset holding the carrier billing locations that LocationProvider searches.
/// </summary>
public class SupportedCarrierBillingLocations : ScriptableObject 
{
    public LocationCarrierData[] _locations;

    public LocationCarrierData[] Locations
    {
        get { return _locations; }
    }
}
