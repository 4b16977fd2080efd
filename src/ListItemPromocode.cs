/*
 * Provides the promo code entry row. On submit it strips dashes, puts them back after the third
 * and sixth characters and upper-cases the value. The promo code screen uses its validity and
 * presence checks.
 */
using System;
using UnityEngine;

public class ListItemPromocode : MonoBehaviour
{
	public UILabel _title;
	public UIInput _codeInput;

	void Awake()
	{
		if(LocationProvider.Instance != null)
		{
			_title.text = LocationProvider.Instance.GetString("PromocodeCodeTitle");
			_codeInput.label.text = LocationProvider.Instance.GetString("PromocodeCode");
			_codeInput.characterLimit = 11;
			EventDelegate.Set(_codeInput.onSubmit, InputChanged);
		}
	}

	/// <summary>
	/// Example: "abc1234xyz" gets a dash at index 3 ("abc-1234xyz"), then one at index 7
	/// ("abc-123-4xyz"), then becomes "ABC-123-4XYZ". Removing existing dashes first keeps repeated
	/// submits from doubling them.
	/// </summary>
	public void InputChanged()
	{
		_codeInput.value = _codeInput.value.Replace("-", string.Empty);

		if(_codeInput.value.Length > 3)
		{
			_codeInput.value = _codeInput.value.Insert(3, "-");
		}
		if(_codeInput.value.Length > 7)
		{
			_codeInput.value = _codeInput.value.Insert(7, "-");
		}

		_codeInput.value = _codeInput.value.ToUpper();		
	}

	void Update()
	{
		
	}

	public bool IsValidCode()
	{
		return PromocodeUtils.IsValid(_codeInput.value);
	}
	
	public bool HasCode()
	{
		// The code counts as present whenever the shown label differs from the localized
		// placeholder text.
		if (_codeInput.label.text.Equals(LocationProvider.Instance.GetString("PromocodeCode")) == false)
		{
			return true;
		}
		return false;
	}

	public void SetFocus()
	{
		_codeInput.isSelected = true;
	}

	public string GetCodeText()
	{
		if (HasCode())
		{
			return _codeInput.value.ToUpper();
		}
		return string.Empty;
	}
}
