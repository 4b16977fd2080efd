using System.Collections;
using UnityEngine;

/// <summary>
/// Feedback screen where the user rates the app twice, can leave an email and comment, and then
/// sends. A small state machine run from LateUpdate fades the panel in, waits for input, and fades
/// out to close. ChangeState accepts a new state only from None or WaitInput, so a request made
/// during a fade is ignored. Feedback is sent only when some field has content, and sending can
/// lead to a rating prompt that stores a never-again flag in PlayerPrefs.
/// </summary>
public class FeedbackScreen : AbstractPopup
{
	private const string RatingURL = "https://play.google.com/store/apps/details?id=com.syvelix.playkids";

	public enum ScreenState
	{
		FadeIn, FadeOut, WaitInput, None
	}

	private float _currentTime;

	public float _fadeInTime;
	public AnimationCurve _fadeInCurve;
	public float _fadeOutTime;
	public AnimationCurve _fadeOutCurve;

	public FeedbackScreenBackButtonController _backButtonController;
	public FeedbackScreenContentController _contentController;

    public UILabel _titleLabel;

    public UIScrollView _contentList;

	public ListItemAvaliation _likeAppItem;
	public ListItemAvaliation _recommendUsItem;
	public ListItemEmail _emailItem;
	public ListItemSendFeedback _sendItem;

	private ScreenState _state = ScreenState.None;

	public UIPanel _panel;

	private void Awake()
	{
		// GetComponent fetches the component of that type on the assigned object, so the field
		// holds that exact component.
		this._backButtonController = this._backButtonController.GetComponent<FeedbackScreenBackButtonController>();
		this._backButtonController.TouchNotification = CloseSettingsHandler;

		this._contentController = this._contentController.GetComponent<FeedbackScreenContentController>();

        // The panel starts transparent and stays hidden until a FadeIn state is requested.
        this._panel.alpha = 0;

        if (LocationProvider.Instance != null)
		{
			_titleLabel.text = LocationProvider.Instance.GetString("FeedbackMenuTitle");
		}

		// When the like-app glow ends, the recommend item can glow next, so missing ratings light
		// up one after the other.
		this._likeAppItem.GlowButtonsEnded = GlowRecommendButtonsHandler;

		this._sendItem.TouchNotification = SendFeedbackToSyvelixHandler;
	}

	void LateUpdate()
    {
		switch(this._state)
		{
			case ScreenState.FadeIn:
				FadeIn();
				break;

			case ScreenState.FadeOut:
		        FadeOut();
		        break;

            case ScreenState.WaitInput:
                // The escape button is handled only while waiting for input, and it closes the
                // screen the same way the X button does.
                this.UpdateEscapeButton(CloseSettingsHandler);
                break;
        }
	}

    public override IEnumerator Init()
    {
        yield return null;
    }

    public override IEnumerator Exit()
    {
        yield return null;
    }

	private void CloseSettingsHandler()
	{
		// The X button also sends feedback, tagged as from the X button, if any field has content.
		SendFeedbackToSyvelix("From_X_Button");
		ChangeState(ScreenState.FadeOut);
	}

	private void SendFeedbackToSyvelixHandler()
	{
		// Both ratings are required. When one is missing, the list scrolls back to the top, a 2 s
		// warning appears if localization is available, and the first missing item glows.
		if (!_likeAppItem.HasAvaliation() || !_recommendUsItem.HasAvaliation())
		{
			_contentList.ResetPosition();

			if (LocationProvider.Instance != null)
			{
				WindowsManager.Instance.ShowInformationPopup(LocationProvider.Instance.GetString("FeedbackWarningFields"), 2f, true);
			}

			if (!_likeAppItem.HasAvaliation())
			{
				_likeAppItem.GlowButtons();
			}
			else if (!_recommendUsItem.HasAvaliation())
			{
				_recommendUsItem.GlowButtons();
			}
		}
		else if (_emailItem.HasComment() && !_emailItem.IsValidEmail())
		{
			WindowsManager.Instance.ShowAlertPopup(AlertPopup.PopupSize.Big, "FeedbackInvalidEmailTitle", "FeedbackInvalidEmailMsg", "No", "Yes", CloseAndAskForRate, InvalidEmailYesAction);
		}
		else
		{
			CloseAndAskForRate();
		}
	}

	private void GlowRecommendButtonsHandler()
	{
		if (!_recommendUsItem.HasAvaliation())
		{
			_recommendUsItem.GlowButtons();
		}
	}

	public bool ChangeState(ScreenState state)
    {
		// Returns false and keeps the current state while a fade is running.
		if (this._state == ScreenState.None || this._state == ScreenState.WaitInput)
        {
            this._state = state;
            this._currentTime = 0;

            return true;
        }

        return false;
    }

    private void FadeIn()
    {
        if (this._currentTime >= this._fadeInTime)
        {
			this._state = ScreenState.WaitInput;
        }
        else
        {
            // The list scroll position is reset only on the first fade-in frame.
            if (this._currentTime == 0)
            {
                this._contentController.ResetListDraggablePanelPosition();
            }

            this._currentTime += Time.deltaTime;

			float animationValue = this._fadeInCurve.Evaluate(this._currentTime / this._fadeInTime);
            this._panel.alpha = Mathf.Lerp(0, 1, animationValue);
        }
    }
    
    private void FadeOut()
    {
        if (this._currentTime >= this._fadeOutTime)
        {
			this._state = ScreenState.None;
            this.Close();
        }
        else
        {
            this._currentTime += Time.deltaTime;

			float animationValue = this._fadeOutCurve.Evaluate(this._currentTime / this._fadeOutTime);
            this._panel.alpha = Mathf.Lerp(1, 0, animationValue);
        }
    }

	private void SendFeedbackToSyvelix(string extraInfo)
	{
		if (AnyFieldHasContent())
		{
			Debug.Log(" **** Sending this FEEDBACK to Syvelix: " + extraInfo);
		    Feedback.Send(_likeAppItem.Avaliation,
				_recommendUsItem.Avaliation,
				_emailItem.GetEmailText(),
				_emailItem.GetCommentText(),
				extraInfo);
		}
	}

	private void CloseAndAskForRate()
	{
		SendFeedbackToSyvelix("From_Send_Button");

		ChangeState(ScreenState.FadeOut);

		// Conditions to show rating
		bool shouldShowRate = ((_likeAppItem.Avaliation + _recommendUsItem.Avaliation) >= 9) && (PlayerPrefs.GetInt("NeverShowRateAgain", 0) == 0);
			
		if (shouldShowRate)
		{
			WindowsManager.Instance.ShowAlertPopup(AlertPopup.PopupSize.Bigger, "RatingTitle", "RatingMsg", "RatingNo", "RatingYes", RatingNoAction, RatingYesAction);
		}
	}

	private void InvalidEmailYesAction()
	{
		_emailItem.SetFocus();
	}

	private void RatingYesAction()
	{
		// Only the No answer sets the never-again flag, so after Yes the prompt can appear again.
		Application.OpenURL(RatingURL);
	}

	private void RatingNoAction()
	{
		NeverShowRateAgain();
	}

	private void NeverShowRateAgain()
	{
		PlayerPrefs.SetInt("NeverShowRateAgain", 1);
		// The save is forced so the choice persists even if the app exits before PlayerPrefs would
		// be written on its own.
		PlayerPrefs.Save();
	}

	private bool AnyFieldHasContent()
	{
		return _likeAppItem.HasAvaliation() || _recommendUsItem.HasAvaliation() || _emailItem.HasComment() || _emailItem.HasEmail();
	}

}
