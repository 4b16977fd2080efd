/*
 * White-template popup. After the base constructor sets the action type, this constructor reads
 * title, subtitle, three message lines and the restore text, then builds buttons through the base
 * SetButtons. Subclass constructors run after this one, so their _template assignments replace
 * White.
 */
namespace Syvelix.BravaVo
{
	using System.Collections.Generic;
	using UnityEngine;

	public class ShowWhiteSubscriptionPopupAction : ShowSubscriptionPopupAction
	{

		protected const string PopupMessage1Key = "popup_msg_1";
		protected const string PopupMessage2Key = "popup_msg_2";
		protected const string PopupMessage3Key = "popup_msg_3";
		
		protected string _message1;
		protected string _message2;
		protected string _message3;
		public ShowWhiteSubscriptionPopupAction(Dictionary<string, object> context)
			: base(context)
		{
			_template = SubscriptionPopupTemplate.White;
			SetTexts(context);
			SetButtons(context);
		}

		public string Message1
		{
			get { return _message1; }
		}

		public string Message2
		{
			get { return _message2; }
		}

		public string Message3
		{
			get { return _message3; }
		}

		/// <summary>
		/// This method is private and not virtual, so a subclass's own SetTexts does not replace
		/// this call; both run.
		/// </summary>
		private void SetTexts(Dictionary<string, object> context)
		{
			_title = DictionaryUtils.GetString(context, PopupTitleKey);
			_subtitle = DictionaryUtils.GetString(context, PopupSubtitleKey);
			_message1 = DictionaryUtils.GetString(context, PopupMessage1Key);
			_message2 = DictionaryUtils.GetString(context, PopupMessage2Key);
			_message3 = DictionaryUtils.GetString(context, PopupMessage3Key);
			_restoreButtonText = DictionaryUtils.GetString(context, OptionTextKey);
		}
	}
}
