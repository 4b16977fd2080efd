/*
 * Abstract PIN-entry popup: subclasses supply submit, invalid-PIN and error handling, and may
 * override an optional body message.
 */
using UnityEngine;

public abstract class CarrierBillingPinInputPopup : AbstractPopup
{
	protected abstract void Submit();
	protected abstract void InvalidPinCode();
	public abstract void OnError(string errorMessage);

	public virtual void ShowBodyMessage(string message)
	{
	}
}
