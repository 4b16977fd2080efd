/*
 * Shows up to four carrier choices and reports the picked carrier's id and SKU to a
 * caller-supplied action. SetupPopup fills fixed button slots from the carrier data. Each
 * CarrierButton closes the popup after firing, and the close button fires the close action
 * instead.
 */
using System;
using System.Collections;
using Syvelix.BravaVo;
using UnityEngine;

public class CarrierSelectPopupBlue : AbstractPopup
{
	[Serializable]
	public class CarrierButton
	{
		[SerializeField]
		private GameObject _buttonRoot;

		[SerializeField]
		private Clickable _button;

		[SerializeField]
		private UILabel _carrierName;

		private CarrierSubscriptionData _carrierData;

		private Action<string, string> _clickAction;

		private AbstractPopup _popup;

		public void SetCarrierData(CarrierSubscriptionData data)
		{
			_carrierData = data;
			_carrierName.text = data.CarrierName;
		}

		public void SetPopup(AbstractPopup popup)
		{
			_popup = popup;
		}

		public void SetClickAction(Action<string, string> action)
		{
			_clickAction = action;
			// The delegate reads _carrierData at click time, not when it is added, so
			// SetCarrierData may come after this call as long as it runs before any click.
			_button.AddMethodToCallOnClick(delegate
			{
				_clickAction.Fire(_carrierData.CarrierId, _carrierData.Sku);
				_popup.Close();
			});
		}

		public void Hide()
		{
			_buttonRoot.SetActive(false);
		}
	}

	[SerializeField]
	private Clickable _closeButton;

	[SerializeField]
	private CarrierButton[] _carrierButtons;

	[SerializeField]
	private UILabel _title;

	private Action _closeAction;

	public override IEnumerator Init()
	{
		yield return null;
	}

	public override IEnumerator Exit()
	{
		yield return null;
	}

	public void SetupPopup(Action<string, string> proceedAction, Action closeAction, CarrierSubscriptionData[] carrierData)
	{
		_title.text = LocationProvider.Instance.GetString("SelectCarrierKey");
		_closeAction = closeAction;

		_closeButton.AddMethodToCallOnClick(ClosePopup);

		// One carrier goes to slot 1 and two carriers go to slots 1 and 2, leaving the outer slots
		// hidden; both branches need at least four slots.
		if (carrierData.Length == 1)
		{
			_carrierButtons[0].Hide();

			_carrierButtons[1].SetCarrierData(carrierData[0]);
			_carrierButtons[1].SetPopup(this);
			_carrierButtons[1].SetClickAction(proceedAction);

			_carrierButtons[2].Hide();
			_carrierButtons[3].Hide();
		}
		else if (carrierData.Length == 2)
		{
			_carrierButtons[0].Hide();

			_carrierButtons[1].SetCarrierData(carrierData[0]);
			_carrierButtons[1].SetPopup(this);
			_carrierButtons[1].SetClickAction(proceedAction);

			_carrierButtons[2].SetCarrierData(carrierData[1]);
			_carrierButtons[2].SetPopup(this);
			_carrierButtons[2].SetClickAction(proceedAction);

			_carrierButtons[3].Hide();
		}
		else
		{
			// Zero, three or more carriers fill the slots in order. Carriers beyond the slot count
			// are dropped, and with zero carriers every slot is hidden.
			int i;
			for (i = 0; i < _carrierButtons.Length && i < carrierData.Length; i++)
			{
				_carrierButtons[i].SetCarrierData(carrierData[i]);
				_carrierButtons[i].SetPopup(this);
				_carrierButtons[i].SetClickAction(proceedAction);
			}

			for (; i < _carrierButtons.Length; i++)
			{
				_carrierButtons[i].Hide();
			}
		}
	}

	public void ClosePopup()
	{
		// The close action fires before Close, while the popup is still open.
		_closeAction.Fire();
		Close();
	}
}
