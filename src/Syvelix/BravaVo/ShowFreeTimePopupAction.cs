/*
 * Holds free-minutes settings read from the context (mode, minutes and per-invite bonus) for
 * FreeTimeManager. IsValid logs a message and returns false, so the && in Execute short-circuits.
 * As a result Init is never called and Execute returns false.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Syvelix.BravaVo
{
    public class ShowFreeTimePopupAction : ScenarioAction
    {
        public enum Mode
        {
            PerDay,
            OneShot
        }
        private const string FreeMinutesModeKey = "free_minutes_mode";
        private const string FreeMinutesKey = "free_minutes";
        private const string BonusForEachInviteKey = "bonus_for_each_invite";
        private const string FreeMinutesModePerDay = "per_day";
        private const string FreeMinutesModeOneShot = "one_shot";

        /// <summary>
        /// Cached once in the constructor, and nothing in this class changes them afterwards.
        /// </summary>
        private Mode _mode;
        private int _freeMinutes;
        private int _bonusForEachInvite;

        public ShowFreeTimePopupAction(Dictionary<string, object> context)
            : base()
        {
            _type = ActionType.ShowFreeTimePopup;
            // A missing or unrecognised mode string falls back to PerDay, and only "one_shot"
            // selects OneShot.
            _mode = this.GetModeByString(DictionaryUtils.GetString(context, FreeMinutesModeKey));
            // Both longs are narrowed to int by a plain cast.
            _freeMinutes = (int)DictionaryUtils.GetLong(context, FreeMinutesKey);
            _bonusForEachInvite = (int)DictionaryUtils.GetLong(context, BonusForEachInviteKey);
        }

        private Mode GetModeByString(string mode)
        {
            Mode returnMode = Mode.PerDay;

            switch (mode)
            {
                case FreeMinutesModePerDay:
                    {
                        returnMode = Mode.PerDay;
                        break;
                    }
                case FreeMinutesModeOneShot:
                    {
                        returnMode = Mode.OneShot;
                        break;
                    }
                default:
                    {
                        returnMode = Mode.PerDay;
                        break;
                    }
            }

            return returnMode;
        }

        public override bool IsValid()
        {
            Debug.Log("Free Time scenario invalid in UNITY 5 due to facebook sdk limitations");
            return false;
        }

        public override bool Execute()
        {
            // Init runs only when IsValid is true, and Execute reports true only if Init also
            // returns true.
            return this.IsValid() &&
            FreeTimeManager.Instance.Init(_freeMinutes, _bonusForEachInvite, _mode);
        }
    }
}
