/*
 * Tells the user their free minutes are over and offers two ways forward. Subscribe hands off to
 * ScenarioManager; invite passes the days-per-invite reward given at setup to
 * IncentivePolicyManager. Each action, and the close button, closes the popup, with the subscribe
 * and invite calls made before Close.
 */
using UnityEngine;
using System.Collections;

public class FreeMinutesOverPopup : AbstractPopup
{
    public Clickable _closeButton;
    public Clickable _signButton;
    public Clickable _inviteButton;
    public UILabel _title;
    public UILabel _message;
    public UILabel _signButtonLabel;
    public UILabel _inviteButtonLabel;
    /// <summary>
    /// Reward in days passed to Invite; only SetupPopup sets it, so it is zero until then.
    /// </summary>
    private int _freeDaysPerInvite;

    public void SetupPopup(int freeMinutes, int freeDaysRewarded)
    {
        _closeButton.AddMethodToCallOnClick(Close);
        _signButton.AddMethodToCallOnClick(Sign);
        _inviteButton.AddMethodToCallOnClick(inviteFriends);

        _title.text = LocationProvider.Instance.GetString("FreeMinutesOverTitle");
        _message.text = string.Format(LocationProvider.Instance.GetString("FreeMinutesOverText"), freeMinutes);
        _signButtonLabel.text = LocationProvider.Instance.GetString("FreeMinutesOverSign");
        _inviteButtonLabel.text = LocationProvider.Instance.GetString("FreeMinutesOverInvite");
        _freeDaysPerInvite = freeDaysRewarded;
    }

    public void Sign()
    {
        ScenarioManager.Instance.HandleOnClickFreeTimeSubscription();
        Close();
    }

    public void inviteFriends()
    {
        IncentivePolicyManager.Instance.Invite(_freeDaysPerInvite);
        Close();
    }

    public override IEnumerator Init()
    {
        yield return null;
    }

    public override IEnumerator Exit()
    {
        yield return null;
    }
}
