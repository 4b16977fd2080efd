/*
 * Banner-style message popup that sizes itself to its text. SetupPopup sets the message, then
 * either shows a button that runs the callback and closes, or hides the button and, when asked,
 * makes the whole banner clickable. Resize lays the icon, text and button out left to right on a
 * background sized to fit. The background is capped at screen width, in which case the text wraps.
 * On exit the panel fades out, and the stored callback fires only after a banner click.
 */
using UnityEngine;
using System.Collections;
using System;

public class InformationPopup : AbstractPopup
{
    public UIPanel _panel;
    public UISprite _icon;
    public UILabel _text;
    public AutoResizeButton _button;
    public Clickable _clickable;
    private Action _callback;
    public UISprite _background;
    public float _fadeOutTime = 1f;
	/// <summary>
	/// Set by Clicked and read in Exit, so the callback runs only when the banner itself was
	/// clicked, not when the timer closes it; cleared after each exit.
	/// </summary>
	private	bool _linkClicked;
    
    public void SetupPopup(string message, string buttonText, Action callback, bool isClickable = false)
    {
        _text.text = message;
        if (!string.IsNullOrEmpty(buttonText))
        {
            _button.SetButtonText(buttonText);
            _button.Callback = callback;
            _button.Close = delegate {
                Close ();
            };
        }
        else
        {
            if (isClickable && _clickable != null)
            {
               _callback = callback;
               _clickable.AddMethodToCallOnClick(Clicked);    
            }

            _button.Hide();
        }

        Resize();
    }

    private void Clicked()
    {
		_linkClicked = true;
        Close();
    }
    
    public void SetTimer(float time)
    {
        StartCoroutine(AutoClose(time));   
    }

    private IEnumerator AutoClose(float time)
    {
        yield return new WaitForSeconds(time);   
        Close();
    }

    private IEnumerator FadeOut()
    {
        float currentTime = 0;
        while (currentTime < _fadeOutTime)
        {
            _panel.alpha = 1 - currentTime / _fadeOutTime;
            currentTime += Time.deltaTime;
            yield return null;
        }
    }

    private void Resize()
    {
        // The text width gets a 10% margin; e.g. a 200-wide label at scale 1 counts as 220.
        float textWidth = _text.width * 1.1f * _text.transform.localScale.x;
        float offset = 0;
        if (_icon != null)
        {
            offset = _icon.width * _icon.transform.localScale.x;
        }

        float buttonWidth = (_button.IsHidden()) ? 0 : _button.Width;
        float newWidth = textWidth + 2f * offset + buttonWidth;
        // The icon width pads both sides of the icon and the right edge, and a visible button adds
        // one more pad. Example: text 220, icon 40, button 100 gives 220 + 80 + 100 + 80 = 480;
        // without the button it gives 220 + 80 + 40 = 340.
        newWidth += _button.IsHidden() ? offset : 2f * offset;

        bool isTooBig = false;
        
        UIRoot root = NGUITools.FindInParents<UIRoot>(SceneManager.Instance.gameObject);

        int screenWidth = Syvelix.BravaVo.ScreenUtils.GetNGUIScreenWidth(root);

        if (newWidth > screenWidth)
        {
            newWidth = screenWidth;
            isTooBig = true;
        }

        int newWidthInt = (int)newWidth;

        _background.width = newWidthInt;

        if (_icon != null)
        {
            _icon.transform.localPosition = new Vector3(-newWidthInt / 2f + offset, 0, _icon.transform.localPosition.z);
        }

        _text.transform.localPosition = new Vector3(-newWidthInt / 2f + 2f * offset + textWidth / 2f, 0, _text.transform.localPosition.z);

        _button.transform.localPosition = _background.transform.localPosition + new Vector3(newWidth / 2f - buttonWidth / 2f - offset, 0, -0.1f);

        if (isTooBig)
        {
            // With the width capped, the text takes what remains after the button and its pads, or
            // four pads when there is no button, converted back to unscaled label units.
            var btnMargin = buttonWidth != 0 ? 2f * offset + buttonWidth : 4f * offset;
            _text.width = (int)((newWidthInt - btnMargin) / _text.transform.localScale.x);
            _text.overflowMethod = UILabel.Overflow.ResizeHeight;
            _text.transform.localPosition = Vector3.zero;
            _text.alignment = NGUIText.Alignment.Justified;
        }

        //Resize colider
        if (_clickable != null)
        {
            BoxCollider b = _clickable.GetComponent<BoxCollider>();
            b.size = _background.localSize;
        }
    }
    
    public override IEnumerator Init()
    {
        yield return null;
    }

    public override IEnumerator Exit()
    {
        yield return StartCoroutine(FadeOut());

        if (_linkClicked)
        {
            _callback.Fire();  
        }
		_linkClicked = false;
    }

	public void LateUpdate()
	{
		UpdateEscapeButton();
	}
}
