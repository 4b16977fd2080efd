/*
 * Symetix MX variant of the white popup. The white base constructor fills texts and buttons first,
 * then this constructor overwrites the template and reads a country code and a SubscriptionItem
 * from the nested carrier dictionary.
 */
namespace Syvelix.BravaVo
{
	using System.Collections.Generic;
	using UnityEngine;

	public class ShowSymetixMXSubscriptionPopupAction : ShowWhiteSubscriptionPopupAction
	{
		private const string CarrierDescriptionKey = "carrier";

		public ShowSymetixMXSubscriptionPopupAction(Dictionary<string, object> context)
			: base(context)
		{
			_template = SubscriptionPopupTemplate.SymetixMX;
			_restoreButtonText = DictionaryUtils.GetString(context, OptionTextKey);

			// Without a carrier entry, CountryCode stays 0 and Item stays null. With a carrier
			// entry but no items, only CountryCode is set.
			if (context.ContainsKey(CarrierDescriptionKey))
			{
				Dictionary<string, object> carrierDict = context[CarrierDescriptionKey] as Dictionary<string, object>;
				CountryCode = (int)DictionaryUtils.GetLong(carrierDict, "country_code");

				if (carrierDict.ContainsKey("items"))
				{
					Dictionary<string, object> itemsDict = carrierDict["items"] as Dictionary<string, object>;
					// Throws if "items" has no "symetix" entry.
					Item = SubscriptionItem.FromDictionary(itemsDict["symetix"] as Dictionary<string, object>);
				}
			}
		}

		public int CountryCode
		{
			get; private set;
		}

		public SubscriptionItem Item
		{
			get; private set;
		}

		/// <summary>
		/// Fixed at Blue whatever the context holds.
		/// </summary>
		public SubscriptionAction.SubscriptionPopupFlowTemplate FlowTemplate
		{
			get
			{
				return SubscriptionAction.SubscriptionPopupFlowTemplate.Blue;
			}
		}
	}
}
