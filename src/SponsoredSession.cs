/*
 * Keeps the sponsor id and its expiry in PlayerPrefs. A session counts as sponsored while a
 * sponsor is stored and the current time is before that expiry. For the "kids_club" sponsor,
 * applying switches the language and resets the locomotive, and wagon ordering moves the learn
 * wagon first. Reverting removes any stored sponsor, also restoring the language for that sponsor.
 */
using System;
using System.Collections.Generic;
using static MainJsonData;
using UnityEngine;

public static class SponsoredSession
{
    private const string _sponsorKey = "Sponsor";
    private const string _expiresInKey = "ExpiresIn";
    private const string _sponsorKidsClub = "kids_club";

    public static void SetSponsor(string sponsor, int freeDays)
    {
        PlayerPrefs.SetString(_sponsorKey, sponsor);
        // Stored as local-time text from DateTime.ToString, and read back by DateTime.Parse, so
        // both sides use the current culture. With freeDays 7 the session lasts until this moment
        // seven days later.
        PlayerPrefs.SetString(_expiresInKey, DateTime.Now.AddDays(freeDays).ToString());
        PlayerPrefs.Save();
        
        Dictionary<string,string> analyticsParam = new Dictionary<string, string>();
        analyticsParam.Add(_sponsorKey, sponsor);
        analyticsParam.Add("FreeDays", freeDays.ToString());
        analyticsParam.Add("PromoCode", KiwiManager.Instance.GetLastUsedPromocode());
        // The analytics event is named with the same "Sponsor" key used for storage.
        AnalyticsManager.Instance.LogEvent(_sponsorKey, analyticsParam, 3, true);
    }

    public static bool HasSponsor()
    {
        return !string.IsNullOrEmpty(GetSponsor());
    }

    public static string GetSponsor()
    {
        return PlayerPrefs.GetString(_sponsorKey);
    }

    public static bool IsSponsoredSession()
    {
        if (HasSponsor())
        {
            string expiresIn = PlayerPrefs.GetString(_expiresInKey);
            if (!string.IsNullOrEmpty(expiresIn))
            {
                // DateTime.Parse throws if the stored text cannot be read in the current culture.
                DateTime expirationDate = DateTime.Parse(expiresIn);

                // Uses a strict comparison, so the session ends exactly at the stored moment.
                return DateTime.Now < expirationDate;
            }
        }

        return false;
    }

    public static void ApplySponsorLogic()
    {
        if (IsSponsoredSession() && GetSponsor().Equals(_sponsorKidsClub))
        {
            LocationProvider.Instance.ChangeLanguage("en-us");
            SkinnableLocomotiveController.ResetLocomotive();
        }
    }
    
    public static void ReorderWagonBySponsor(List<SegmentData> charactersCollection)
    {
        if (IsSponsoredSession() && GetSponsor().Equals(_sponsorKidsClub))
        {
            // if our sponsored is active, the learn wagon is always the fisrt one
            if (IsSponsoredSession())
            {
                // the wagon with segmentData type == learn_wagon or id contains learnwagon needs to be the first
                SegmentData learnWagon = charactersCollection.Find(c => c.Type == SegmentData.SegmentType.learn_wagon || c.Id.Contains("learnwagon"));

                if (learnWagon != null)
                {
                    charactersCollection.Remove(learnWagon);
                    charactersCollection.Insert(0, learnWagon);
                }
            }
        }
    }

    public static void RevertSponsorLogic()
    {
        // Does not check expiry, so an expired sponsor is also cleaned up.
        if (HasSponsor())
        {
            Debug.Log("[Sponsor] RevertSponsorLogic");
            
            // Only the kids-club sponsor changes the language back. Other sponsors only have their
            // keys removed.
            if (GetSponsor().Equals(_sponsorKidsClub))
            {
                LocationProvider.Instance.ChangeLanguage("pt-br");
            }
            
            PlayerPrefs.DeleteKey(_sponsorKey);
            PlayerPrefs.DeleteKey(_expiresInKey);
        }
    }
}
