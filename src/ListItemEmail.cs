/*
 * Feedback form row with an e-mail field and a comment field, both pre-filled with localized
 * placeholder text. A field counts as filled only when its text differs from its placeholder, and
 * the getters return an empty string otherwise.
 */
using UnityEngine;
using System.Text.RegularExpressions;

public class ListItemEmail : MonoBehaviour {

    public UILabel _title;

    public UILabel _email;

    public UILabel _msg;

    public UIInput _emailInput;

    void Awake()
    {
        if(LocationProvider.Instance != null)
        {
            _title.text = LocationProvider.Instance.GetString("FeedbackEmailTitle");
            _email.text = LocationProvider.Instance.GetString("FeedbackEmail");
            _msg.text = LocationProvider.Instance.GetString("FeedbackEmailMsg");
        }
    }

    public bool IsValidEmail() 
    {
        // Accepts a local part of word characters and listed symbols, optionally dot-separated,
        // then @ and either dotted names ending in a 2 to 4 letter top level, or four dotted
        // groups of 1 to 3 digits.
        Regex r = new Regex(@"^[\w!#$%&'*+\-/=?\^_`{|}~]+(\.[\w!#$%&'*+\-/=?\^_`{|}~]+)*@((([\-\w]+\.)+[a-zA-Z]{2,4})|(([0-9]{1,3}\.){3}[0-9]{1,3}))$");
        Match match = r.Match(_email.text);
        if (match.Success)
        {
            return true;
        }

        return false;
    }

    public bool HasEmail()
    {
        if (!_email.text.Equals(LocationProvider.Instance.GetString("FeedbackEmail")))
        {
            return true;
        }

        return false;
    }

    public bool HasComment()
    {
        if (!_msg.text.Equals(LocationProvider.Instance.GetString("FeedbackEmailMsg")))
        {
            return true;
        }

        return false;
    }

    public void SetFocus()
    {
        // Gives the e-mail input focus so the user can type at once.
        _emailInput.isSelected = true;
    }

    public string GetEmailText()
    {
        if (HasEmail())
        {
            return _email.text;
        }
        return string.Empty;
    }

    public string GetCommentText()
    {
        if (HasComment())
        {
            return _msg.text;
        }
        return string.Empty;
    }
}
