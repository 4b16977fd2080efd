/*
 * Web-template popup that reads a remote URL, a local URL and the title. It delegates button
 * setup, button presses and the carrier action to a ShowSubscriptionPopupActionHelper.
 */
namespace Syvelix.BravaVo
{
	using System.Collections.Generic;
	using UnityEngine;

	public class ShowWebSubscriptionPopupAction : ShowSubscriptionPopupAction
	{
		private const string RemoteUrlKey = "popup_web_remote_url";
		private const string LocalUrlKey = "popup_web_local_url";

		public ShowWebSubscriptionPopupAction(Dictionary<string, object> context)
			: base(context)
		{
			_template = SubscriptionPopupTemplate.Web;
			RemoteUrl = DictionaryUtils.GetString(context, RemoteUrlKey);
			LocalUrl = DictionaryUtils.GetString(context, LocalUrlKey);
			_title = DictionaryUtils.GetString(context, PopupTitleKey);
			// The helper must exist before the call below. That call resolves to this class's
			// SetButtons, which hides the base method and forwards to the helper, so the base
			// button and action fields stay null. IsValid is always true here.
			_helper = new ShowSubscriptionPopupActionHelper();
			SetButtons(context);

		}
		public string RemoteUrl { get; private set; }

		public string LocalUrl { get; private set; }

		private ShowSubscriptionPopupActionHelper _helper;
		
		public bool ExecuteCarrierAction()
		{
			return _helper.ExecuteCarrierAction();
		}
		
		public void ButtonPressed(string stringIndex)
		{
			_helper.ButtonPressed(stringIndex);
		}

		public void SetButtons(Dictionary<string,object> context){
			_helper.SetButtons(context);
		}

		public override bool IsValid ()
		{
			return true;
		}
	}
}
