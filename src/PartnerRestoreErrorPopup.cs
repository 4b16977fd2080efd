/*
 * Error popup that offers to retry a partner subscription restore. SetupPopup keeps the SKU, wires
 * both buttons, localizes the labels and fades the panel in. The action button picks a restore
 * flow and then, like the close button, fades the panel out over 0.25 seconds before Close.
 */
using System;
using System.Collections;
using Syvelix.BravaVo;
using UnityEngine;

public class PartnerRestoreErrorPopup : AbstractPopup
{
	[SerializeField]
	private UIPanel _uiPanel;

	[SerializeField]
	private Clickable _goButton;

	[SerializeField]
	private Clickable _closeButton;

	[SerializeField]
	private UILabel _titleLabel;

	[SerializeField]
	private UILabel _bodyLabel;

	[SerializeField]
	private UILabel _buttonLabel;

	private const string _titleKey = "PartnerAutoRestoreSubscriptionTitleKey";

	private const string _bodyKey = "PartnerAutoRestoreSubscriptionErrorKey";

	private const string _buttonKey = "PartnerAutoRestoreSubscriptionButtonKey";

	private string _sku;

	public override IEnumerator Init()
	{
		yield return null;
	}

	public override IEnumerator Exit()
	{
		yield return null;
	}

	public void SetupPopup(string sku)
	{
		_sku = sku;
		_closeButton.AddMethodToCallOnClick(OnClose);
		_goButton.AddMethodToCallOnClick(OnCallToAction);

		_titleLabel.text = LocationProvider.Instance.GetString("PartnerAutoRestoreSubscriptionTitleKey");
		_bodyLabel.text = LocationProvider.Instance.GetString("PartnerAutoRestoreSubscriptionErrorKey");
		_buttonLabel.text = LocationProvider.Instance.GetString("PartnerAutoRestoreSubscriptionButtonKey");
		StartCoroutine(_uiPanel.AlphaFade(0f, 1f, 0.25f));
	}

	private void OnCallToAction()
	{
		// A non-empty SKU that PartnerUtils accepts restores with that SKU. Otherwise, a current
		// content location of "BR" opens the partner restore popup, and every other case restores
		// with an empty SKU.
		if (!string.IsNullOrEmpty(_sku) && PartnerUtils.IsClaroKidsSKU(_sku))
		{
			StartRestoreFlowLATAM(_sku);
		}
		else if (LocationProvider.Instance.CurrentContentLocation.LocationCode.Equals("BR"))
		{
			StartRestoreFlowBR();
		}
		else
		{
			StartRestoreFlowLATAM(string.Empty);
		}

		// This runs after the chosen flow has begun, so the fade-out overlaps it.
		OnClose();
	}

	private void StartRestoreFlowLATAM(string sku)
	{
		RestoreController restoreController = SubscriptionFactory.CreateRestoreSubscriptionControllerKiwiSBS(sku);
		restoreController.Restore();
	}

	private void StartRestoreFlowBR()
	{
		WindowsManager.Instance.ShowRestoreSubscriptionPartnerPopup();
	}

	private void OnClose()
	{
		StartCoroutine(OnCloseAsync());
	}

	private IEnumerator OnCloseAsync()
	{
		// Close waits until the fade coroutine has finished.
		yield return StartCoroutine(_uiPanel.AlphaFade(1f, 0f, 0.25f));
		Close();
	}
}
