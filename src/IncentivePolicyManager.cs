/*
 * Finds an IncentivePolicyManager placed in the scene for static access; both invite methods have
 * empty bodies, so calling them has no effect.
 */
using System;
using UnityEngine;

public class IncentivePolicyManager : MonoBehaviour
{
	public static IncentivePolicyManager _instance;

	public static IncentivePolicyManager Instance
	{
		get
		{
			// The lookup runs only while the cached field is null, and it logs an error if no
			// instance exists.
			if (IncentivePolicyManager._instance == null)
			{
				IncentivePolicyManager._instance = (IncentivePolicyManager)UnityEngine.Object.FindObjectOfType(typeof(IncentivePolicyManager));
				if (IncentivePolicyManager._instance == null)
				{
					Debug.LogError("IncentivePolicyManager not found on scene.");
				}
			}
			return IncentivePolicyManager._instance;
		}
	}

	public void Invite(int freeDaysReward)
	{
	}

	public void InviteCallback(int numberOfInvitedPeople)
	{
	}
}
