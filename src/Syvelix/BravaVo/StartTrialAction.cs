/*
 * Scenario action that grants free subscription days through SubscriptionManager, but only when
 * the day count is positive.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Syvelix.BravaVo
{
	public class StartTrialAction : ScenarioAction
	{
		private const string FreeDaysKey = "trial_days";
		private int _freeDays;

		public StartTrialAction(int freeDays)
		{
			_type = ActionType.StartTrial;
			_freeDays = freeDays;
		}

		public StartTrialAction(Dictionary<string, object> context)
		{
			_type = ActionType.StartTrial;
			// -1 remains when the key is missing or parsing fails, and it makes IsValid false. A
			// non-string value becomes null through as, so int.Parse throws and the exception is
			// caught. "7" gives 7 days, while "abc" or "0" gives none.
			_freeDays = -1;

			if (context.ContainsKey(FreeDaysKey))
			{
				try
				{
					string substr = context[FreeDaysKey] as string;
					_freeDays = int.Parse(substr);
				}
				catch (Exception e)
				{
					Debug.Log("Could not parse free days: " + e.Message);
				}
			}
		}

		public int FreeDays
		{
			get { return _freeDays; }
		}

		public override bool IsValid()
		{
			return _freeDays > 0;
		}

		public override bool Execute()
		{
			if (IsValid())
			{
				SubscriptionManager.Instance.AddFreeDays(_freeDays);
				return true;
			}

			return false;
		}

	}
}
