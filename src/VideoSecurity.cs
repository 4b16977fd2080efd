using System.Collections.Generic;
using UnityEngine;

public static class VideoSecurity
{

    /// <summary>
    /// Numeric values are fixed; do not reorder if they are stored or compared as integers.
    /// </summary>
    public enum Profiles
    {
        Download = 0,
        DownloadEncrypted = 1,
        Stream = 2,
        StreamEncrypted = 3,
        Irdeto = 4,
        Other = 5
    }

    /// <summary>
    /// Dictionary that matches the string value of a VideoSecurity to a corresponding Profiles enum.
    /// </summary>
    private static Dictionary<string, Profiles> ProfilesDict;

    /// <summary>
    /// Static contructor of the VideoSecurity class. Initializes the dictionary.
    /// </summary>
    static VideoSecurity()
    {
		Dictionary<string, Profiles> tmp = new Dictionary<string, Profiles> ();

		// Keys are exact strings: "0" and "0.0" differ, so "0.0" falls through to Other.
		tmp.Add ("0", Profiles.Download);
		tmp.Add ("1.0", Profiles.DownloadEncrypted);
		tmp.Add ("2.0", Profiles.Stream);
		tmp.Add ("2.1", Profiles.StreamEncrypted);
		tmp.Add ("3.0", Profiles.Irdeto);

		ProfilesDict = tmp;
    }

    /// <summary>
    /// Any unknown, empty or null-free string maps to Other, which IsEncrypted treats as encrypted.
    /// </summary>
    public static Profiles GetSecurityProfile(string profile)
    {
		if (ProfilesDict.ContainsKey (profile))
			return ProfilesDict[profile];

		return Profiles.Other;
    }
}
