/*
 * Defines a fixed set of location groups as TypeSafeEnum instances, each with an integer value and
 * a code name, and lets callers look one up by name or by value. Both lookups fall back to
 * UnitedStates when nothing matches. Each element's value equals its position in the internal
 * array, which is what lets FromInt index the array directly.
 */
using UnityEngine;
using System.Collections.Generic;

public sealed class LocationGroup : TypeSafeEnum
{
    public static readonly LocationGroup Brazil = new LocationGroup (0, "BR");
    public static readonly LocationGroup Canada = new LocationGroup (1, "CA");
    public static readonly LocationGroup GreatBritain = new LocationGroup (2, "GB");
    public static readonly LocationGroup UnitedStates = new LocationGroup (3, "US");
    public static readonly LocationGroup Global = new LocationGroup (4, "GLOBAL");
    public static readonly LocationGroup LatinAmerica = new LocationGroup (5, "LATAM");
    public static readonly LocationGroup France = new LocationGroup (6, "FR");
    public static readonly LocationGroup Germany = new LocationGroup (7, "DE");
    public static readonly LocationGroup Australia = new LocationGroup (8, "AU");
    public static readonly LocationGroup Spain = new LocationGroup (9, "ES");
    public static readonly LocationGroup Japan = new LocationGroup (10, "JP");
    public static readonly LocationGroup China = new LocationGroup (11, "CN");
    public static readonly LocationGroup Russia = new LocationGroup (12, "RU");
    public static readonly LocationGroup Taiwan = new LocationGroup (13, "TW");
    public static readonly LocationGroup Korea = new LocationGroup (14, "KR");
    public static readonly LocationGroup Italy = new LocationGroup (15, "IT");
    public static readonly LocationGroup Netherlands = new LocationGroup (16, "NL");
    public static readonly LocationGroup Malaysia = new LocationGroup (17, "MY");
    public static readonly LocationGroup India = new LocationGroup (18, "IN");
    public static readonly LocationGroup Thailand = new LocationGroup (19, "TH");
    public static readonly LocationGroup SouthAfrica = new LocationGroup (20, "ZA");

    /// <summary>
    /// Returns the internal array itself, so writing into it changes what FromInt returns.
    /// </summary>
    public static LocationGroup[] Elements {
        get { return _array; }
    }
    
    /// <summary>
    /// Keyed by each element's ToString(). It is declared after the elements because static field
    /// initializers run in textual order, and the elements must already exist when this dictionary
    /// is built.
    /// </summary>
    private static Dictionary<string, LocationGroup> _dictionary = new Dictionary<string, LocationGroup>(){
        {Brazil.ToString(), Brazil},
        {Canada.ToString(), Canada},
        {GreatBritain.ToString(), GreatBritain},
        {UnitedStates.ToString(), UnitedStates},
        {Global.ToString(), Global},
        {LatinAmerica.ToString(), LatinAmerica},
        {France.ToString(), France},
        {Germany.ToString(), Germany},
        {Australia.ToString(), Australia},
        {Spain.ToString(), Spain},
        {Japan.ToString(), Japan},
        {China.ToString(), China},
        {Russia.ToString(), Russia},
        {Taiwan.ToString(), Taiwan},
        {Korea.ToString(), Korea},
        {Italy.ToString(), Italy},
        {Netherlands.ToString(), Netherlands},
        {Malaysia.ToString(), Malaysia},
        {India.ToString(), India},
        {Thailand.ToString(), Thailand},
        {SouthAfrica.ToString(), SouthAfrica}
	};
    
    /// <summary>
    /// The order must match the constructor values 0 to 20, so that FromInt(v) returns the element
    /// created with value v.
    /// </summary>
    private static readonly LocationGroup[] _array = new LocationGroup[] {
        Brazil, Canada, GreatBritain, UnitedStates, Global, LatinAmerica, France, Germany, Australia, Spain,
        Japan, China, Russia, Taiwan, Korea, Italy, Netherlands, Malaysia, India, Thailand, SouthAfrica
    };
    
    /// <summary>
    /// Private, so the static fields above are the only instances that exist.
    /// </summary>
    private LocationGroup(int value, string name) : base(value, name){}
    
    public static LocationGroup FromString(string name) {
        // Unknown names give UnitedStates: FromString("GLOBAL") returns Global, while
        // FromString("XX") returns UnitedStates. Matching is case-sensitive, because the
        // dictionary uses the default string comparer.
        return _dictionary.ContainsKey(name) ?  _dictionary[name] : UnitedStates;
    }
    
    public static LocationGroup FromInt(int value) {
        // Values at or beyond the array length give UnitedStates: FromInt(4) returns Global, while
        // FromInt(21) returns UnitedStates.
        return (_array.Length > value) ?  _array[value] : UnitedStates;
    }
}
