/*
 * Drives the promo code popup with a state machine in LateUpdate. It stays idle in None until
 * ChangeState(FadeIn) is called. FadeIn ramps the back button, content panels, title and divider
 * in along _fadeInCurve; WaitInput listens for escape; FadeOut ramps everything out and then
 * closes. The redeem row's click checks the code from the promo code row and either shows an alert
 * or shows a loading popup and calls PromocodeUtils.RedeemCode.
 */
using UnityEngine;
using System.Collections;

public class PromocodeScreen : AbstractPopup
{
    public enum ScreenState
    {
        FadeIn,
        FadeOut,
        WaitInput,
		None
    }

    private float _currentTime;

    public float _fadeInTime;
    public AnimationCurve _fadeInCurve;
    public float _fadeOutTime;
    public AnimationCurve _fadeOutCurve;

    public PromocodeScreenBackButtonController _backButtonController;
	public PromocodeScreenContentController _contentController;
	public UILabel _titleLabel;
	public UISprite _divisor;

	public ListItemPromocode _promocodeItem;
	public ListItemRedeemCode _redeemCodeItem;

    /// <summary>
    /// LateUpdate does nothing in None; a caller has to start the fade-in.
    /// </summary>
    private ScreenState _state = ScreenState.None;

    void Awake()
    {
        _backButtonController = _backButtonController.GetComponent<PromocodeScreenBackButtonController>();
        _backButtonController.TouchNotification = CloseSettingsHandler;

		_contentController = _contentController.GetComponent<PromocodeScreenContentController>();

		_titleLabel.alpha = 0;
		_divisor.alpha = 0;

		if(LocationProvider.Instance != null)
		{
			_titleLabel.text = LocationProvider.Instance.GetString("PromocodeMenuTitle");
		}

		_redeemCodeItem.TouchNotification = RedeemCodeHandler;
    }

    void LateUpdate()
    {
        switch (_state)
        {
            case ScreenState.FadeIn:
                FadeIn();
                break;

            case ScreenState.FadeOut:
                FadeOut();
                break;

            case ScreenState.WaitInput:
                UpdateEscapeButton(CloseSettingsHandler);
                break;
        }
    }

	public override IEnumerator Init ()
	{
		yield return null;
	}
	public override IEnumerator Exit ()
	{
		yield return null;
	}

    void CloseSettingsHandler()
    {
        ChangeState(ScreenState.FadeOut);
    }

	void RedeemCodeHandler()
	{
		// An invalid format and an untouched placeholder both count as invalid.
		if (_promocodeItem.IsValidCode() == false || _promocodeItem.HasCode() == false)
		{
			WindowsManager.Instance.ShowAlertPopupOneButton("PromocodeInvalidCodeTitle", "PromocodeInvalidCodeMsg");
		}
		else
		{
			WindowsManager.Instance.ShowLoadingPopup();
			PromocodeUtils.RedeemCode(_promocodeItem.GetCodeText());
		}
	}

    /// <summary>
    /// Accepts transitions only from None or WaitInput, so a running fade cannot be interrupted: a
    /// back press during fade-in is ignored and returns false. Resetting _currentTime restarts the
    /// fade timer.
    /// </summary>
    public bool ChangeState(ScreenState state)
    {
        if (_state == ScreenState.None || _state == ScreenState.WaitInput)
        {
            _state = state;
            _currentTime = 0f;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Example with _fadeInTime 0.5: after 0.25 s the curve is sampled at 0.5 and every alpha moves
    /// to that fraction. The switch to WaitInput happens on the frame after the time is reached, so
    /// the last step may sample the curve at a ratio slightly above 1.
    /// </summary>
    void FadeIn()
    {
        if (_currentTime >= _fadeInTime)
        {
            _state = ScreenState.WaitInput;
        }
        else
        {
            _currentTime += Time.deltaTime;
            float t = _fadeInCurve.Evaluate(_currentTime / _fadeInTime);
            _backButtonController.FadeIn(t);
			_contentController.FadeIn(t);

			_titleLabel.alpha = Mathf.Lerp(0, 1, t);
			_divisor.alpha = Mathf.Lerp(0, 1, t);
        }
    }

    void FadeOut()
    {
        // Sets the state back to None first, and Close runs only after the fade time has elapsed.
        if (_currentTime >= _fadeOutTime)
        {
            _state = ScreenState.None;
            Close();
        }
        else
        {
            _currentTime += Time.deltaTime;
            float t = _fadeOutCurve.Evaluate(_currentTime / _fadeOutTime);
            _backButtonController.FadeOut(t);
			_contentController.FadeOut(t);

			_titleLabel.alpha = Mathf.Lerp(1, 0, t);
			_divisor.alpha = Mathf.Lerp(1, 0, t);
        }
    }
}
