/*
 * Runs a Facebook friend-invite flow from a static coroutine. ShowFriendsSelector calls Init and
 * waits for OnInitComplete to set the shared status to Inited. It then calls LogIn and waits for
 * Logged, which LogIn sets only when FB.IsLoggedIn is already true, before opening the app-request
 * dialog. The dialog callback reads the invited ids from the JSON reply and drops those already
 * stored in PlayerPrefs as a comma-joined list. It then saves the merged list, logs an analytics
 * event and raises InviteEvent with the number of new ids.
 */
using System.Collections;
using System.Collections.Generic;
using Facebook.MiniJSON;
using UnityEngine;

public class FacebookFriendInviter
{
	private const string PlayerPrefsInvitedIdsKey = "InvitedIdsKey";
	
	public static System.Action<int> InviteEvent;

	private enum FacebookStatus
	{
		None,
		Inited,
		Logged
	}

	/// <summary>
	/// Shared by the callbacks and the wait loops in ShowFriendsSelector; it starts at None.
	/// </summary>
	private static FacebookStatus _facebookStatus;

	private static void Init()
	{
		FB.Init(OnInitComplete, OnHideUnity);
	}

	private static void LogIn()
	{
		if (!FB.IsLoggedIn)
		{
			FB.Login("publish_actions,user_friends", LoginCallback);
		}
		else
		{
			_facebookStatus = FacebookStatus.Logged;
		}
	}

	/// <summary>
	/// A successful login opens the request dialog directly, while errors and cancellation only
	/// log.
	/// </summary>
	private static void LoginCallback(FBResult result)
	{
		if (result.Error != null)
		{
			Debug.Log("Error Response:\n" + result.Error);
		}
		else if (!FB.IsLoggedIn)
		{
			Debug.Log("Login cancelled by Player");
		}
		else
		{
			AppRequestAsFriendSelector();
			Debug.Log("Login was successful!");
		}
	}

	/// <summary>
	/// Linear scan with ordinal comparison; an empty list gives false.
	/// </summary>
	private static bool AlreadyInvited(string id, List<string> invitedIds)
	{
		foreach( var item in invitedIds )
		{
			if (string.Equals(item, id)) return true;
		}
		
		return false;
	}

	/// <summary>
	/// Split always returns at least one element, so with nothing stored the result is a single
	/// empty string.
	/// </summary>
	private static string[] GetInvitedFriends()
	{
		string[] idsList  = null;
		string idsAsString = PlayerPrefs.GetString(PlayerPrefsInvitedIdsKey, string.Empty);

		idsList = idsAsString.Split(',');

		return idsList;
	}

	/// <summary>
	/// An error takes precedence over text, and the texture and empty cases only log a status.
	/// </summary>
	private static void AppRequestAsFriendSelectorCallback(FBResult result)
	{
		List<string> invitedIds = new List<string>(GetInvitedFriends());

		string status = null;

		if (string.IsNullOrEmpty(result.Error) == false)
		{
			status = "Error Response: " + result.Error;
		}
		else if (string.IsNullOrEmpty(result.Text) == false)
		{
			status = "Success Response: " + result.Text;

			try
            {                
                // If the reply is not a JSON object, dict is null, ContainsKey throws and the
                // catch below logs it.
                var dict = Json.Deserialize(result.Text) as Dictionary<string, object>;

                if (dict.ContainsKey("to"))
                {
                    var newInvites = dict["to"] as List<object>;
                    var invited = new List<string>();

                    foreach (var item in newInvites)
                    {                        
                        if (AlreadyInvited(item.ToString(), invitedIds) == true)
                        {
                            Debug.Log("[FacebookFriendInviter] " + item + " already installed.");
                        }
                        else
                        {
                            Debug.Log("[FacebookFriendInviter] new id: " + item);
                            invited.Add(item.ToString());
                        }
                    }
                    
					// The merged list is what gets saved, so earlier ids persist alongside the new
					// ones. Saving, analytics and the event run only when InviteEvent has a
					// subscriber.
					invitedIds.AddRange(invited);
					if (InviteEvent != null)
                    	{
	                    	if (invited != null)
	                    	{
		                    	string idsAsStr = string.Join(",", invitedIds.ToArray());
								PlayerPrefs.SetString(PlayerPrefsInvitedIdsKey, idsAsStr);	
								PlayerPrefs.Save();

								AnalyticsManager.Instance.LogEvent(
									"facebook_shared", 
									AnalyticsManager.BuildFacebookInviteEvent(invited.Count, FreeTimeManager.Instance.Mode.ToString(), FreeTimeManager.Instance.FreeMinutes, FreeTimeManager.Instance.FreeDaysPerInvite)
									, 2 , true );
								
								// Passes only the count of new ids; for example, a reply with ids
								// a and b, with a already stored, passes 1.
								InviteEvent.Invoke(invited.Count);
	                    	}
                    	}                    
                }         
            }
            catch 
            {                
                Debug.Log("JSON Parse error");
            }
		}
		else if (result.Texture != null)
		{
			status = "Success Response: texture ";
		}
		else
		{
			status = "Empty Response";
		}

		Debug.Log("[FacebookFriendInviter] " + status);
	}

	private static void OnInitComplete()
	{
		_facebookStatus = FacebookStatus.Inited;
		Debug.Log("[FacebookFriendInviter] Init completed");
	}

	private static void OnHideUnity(bool isGameShown)
	{

	}

	/// <summary>
	/// Must be run as a coroutine, because each loop yields one frame until a callback sets the
	/// awaited status.
	/// </summary>
	public static IEnumerator ShowFriendsSelector()
	{
		Init();
		while (_facebookStatus != FacebookStatus.Inited)
		{
			yield return null;
		}
		LogIn();
		while (_facebookStatus != FacebookStatus.Logged)
		{
			yield return null;
		}
		AppRequestAsFriendSelector();
	}

	private static void AppRequestAsFriendSelector()
	{
		FB.AppRequest(
			message: "Recommend BravaVo",
			title: "Title",
			callback: AppRequestAsFriendSelectorCallback
		);
	}
}
