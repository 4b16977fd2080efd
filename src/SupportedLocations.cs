using UnityEngine;

/// <summary>
/// Asset holding the content locations that LocationProvider indexes by LocationCode.
/// </summary>
public class SupportedLocations : ScriptableObject 
{
    public LocationData[] _locations;

    public LocationData[] Locations
    {
        get { return _locations; }
    }
}
