/*
 * White popup variant that can also carry a carrier hub action. After the white base constructor
 * runs, this constructor overwrites the template, re-reads title, subtitle and restore text, and
 * rebuilds the buttons and actions from the same context. It builds a ShowCarrierHubAction only
 * when a carrier entry exists.
 */
using System.Collections.Generic;

namespace Syvelix.BravaVo
{
	public class ShowWhiteGoogleAndPartnerPopupAction : ShowWhiteSubscriptionPopupAction
	{
		private const string CarrierDescriptionKey = "carrier";
		private ShowCarrierHubAction _carrierHubAction;

		public ShowCarrierHubAction CarrierHubAction
		{
			get { return _carrierHubAction; }
		}

		public SubscriptionAction.SubscriptionPopupFlowTemplate FlowTemplate
		{
			get
			{
				return SubscriptionAction.SubscriptionPopupFlowTemplate.Blue;
			}
		}

		public bool ExecuteCarrierAction()
		{
			// Returns false without doing anything when the context had no carrier entry.
			return _carrierHubAction != null && _carrierHubAction.Execute();
		}

		public ShowWhiteGoogleAndPartnerPopupAction(Dictionary<string, object> context)
			: base(context)
		{
			_template = SubscriptionPopupTemplate.WhiteGoogleAndPartner;
			SetTexts(context);
			SetButtons(context);
			SetCarrierItems(context);
		}

		private void SetTexts(Dictionary<string, object> context)
		{
			_title = DictionaryUtils.GetString(context, PopupTitleKey);
			_subtitle = DictionaryUtils.GetString(context, PopupSubtitleKey);
			_restoreButtonText = DictionaryUtils.GetString(context, OptionTextKey);
		}

		private void SetCarrierItems(Dictionary<string, object> context)
		{
			if (context.ContainsKey(CarrierDescriptionKey))
			{
				_carrierHubAction = new ShowCarrierHubAction(context);
			}
		}
	}
}
