// Stand-in for NGUI (Tasharen's UI library): EventDelegate, UIButtonColor, UIButton, UIToggle, UIProgressBar, UISlider, UIInput
using System;
using System.Collections.Generic;
using UnityEngine;

/// A callback kept in a list.
[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	Callback mCallback;

	public EventDelegate(Callback call) { mCallback = call; }

	public bool Execute()
	{
		if (mCallback == null) return false;
		mCallback();
		return true;
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; i++)
			if (list[i] != null) list[i].Execute();
	}

	public static EventDelegate Set(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return null;
		EventDelegate del = new EventDelegate(callback);
		list.Clear();
		list.Add(del);
		return del;
	}
}

/// Tints the widget on its object while pressed.
public class UIButtonColor : MonoBehaviour
{
	public Color hover = Color.white;
	public Color pressed = Color.grey;

	Color mDefaultColor;
	bool mInit;

	public Color defaultColor
	{
		get { Init(); return mDefaultColor; }
		set { Init(); mDefaultColor = value; }
	}

	void Init()
	{
		if (mInit) return;
		mInit = true;
		UIWidget w = GetComponent<UIWidget>();
		mDefaultColor = w != null ? w.color : Color.white;
	}

	protected virtual void OnPress(bool isDown)
	{
		UIWidget w = GetComponent<UIWidget>();
		if (!enabled || w == null) return;
		Color c = isDown ? pressed : defaultColor;
		w.color = c;
	}
}

/// A button; when not enabled its collider is off and it takes no touches.
public class UIButton : UIButtonColor
{
	[SerializeField] bool mIsEnabled = true;

	public bool isEnabled
	{
		get
		{
			Collider c = GetComponent<Collider>();
			return enabled && mIsEnabled && (c == null || c.enabled);
		}
		set
		{
			mIsEnabled = value;
			Collider c = GetComponent<Collider>();
			if (c != null) c.enabled = value;
		}
	}

	internal bool TakesTouches { get { return mIsEnabled; } }
}

/// A checkbox: a click flips its value; onChange runs when the value changes.
public class UIToggle : MonoBehaviour
{
	public bool optionCanBeNone;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] bool mIsActive;

	public bool value
	{
		get { return mIsActive; }
		set
		{
			if (mIsActive == value) return;
			mIsActive = value;
			EventDelegate.Execute(onChange);
		}
	}

	void OnClick()
	{
		if (enabled) value = !value;
	}
}

/// A 0..1 value; onChange runs when it changes.
public class UIProgressBar : MonoBehaviour
{
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] float mValue = 1f;

	public float value
	{
		get { return mValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (mValue == v) return;
			mValue = v;
			EventDelegate.Execute(onChange);
		}
	}
}

public class UISlider : UIProgressBar
{
}

/// A text field: keeps its value and shows it (or the default text when empty) on its label.
public class UIInput : MonoBehaviour
{
	public enum KeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress }
	public enum Validation { None, Integer }

	static UIInput mSelection;

	public UILabel label;
	public int characterLimit;
	public KeyboardType keyboardType = KeyboardType.Default;
	public Validation validation = Validation.None;
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] string mValue = "";
	[SerializeField] string mDefaultText;
	bool mInit;

	void Init()
	{
		if (mInit) return;
		mInit = true;
		if (mDefaultText == null) mDefaultText = label != null ? label.text : "";
	}

	public string defaultText
	{
		get { Init(); return mDefaultText; }
		set { Init(); mDefaultText = value; UpdateLabel(); }
	}

	public string value
	{
		get { Init(); return mValue; }
		set
		{
			Init();
			string v = value ?? "";
			if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
			if (mValue == v) return;
			mValue = v;
			UpdateLabel();
			EventDelegate.Execute(onChange);
		}
	}

	public bool isSelected
	{
		get { return mSelection == this; }
		set
		{
			if (value) mSelection = this;
			else if (mSelection == this) mSelection = null;
			UpdateLabel();
		}
	}

	/// The host's keyboard: the field is selected and the keyboard's text becomes its value a character at
	/// a time (the number and phone pads and Integer validation take digits only; past the character limit
	/// nothing is taken), return runs onSubmit, then the keyboard closes.
	public void Type(string text, bool pressReturn)
	{
		isSelected = true;
		value = "";
		bool digitsOnly = validation == Validation.Integer || keyboardType == KeyboardType.NumberPad || keyboardType == KeyboardType.PhonePad;
		foreach (char c in text)
			if (!digitsOnly || char.IsDigit(c)) value = mValue + c;
		if (pressReturn) EventDelegate.Execute(onSubmit);
		isSelected = false;
	}

	void UpdateLabel()
	{
		Init();
		if (label != null) label.text = string.IsNullOrEmpty(mValue) && !isSelected ? mDefaultText : mValue;
	}

	void OnDisable()
	{
		if (mSelection == this) mSelection = null;
	}
}
