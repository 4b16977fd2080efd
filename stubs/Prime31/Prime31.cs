// Stand-in for Prime31 (Google Play billing plugin for Unity): GooglePurchase, fire() on actions, JSON helper
using System;
using System.Collections.Generic;
using MiniJSON;

namespace Prime31
{
	public static class ActionExtensions
	{
		public static void fire(this Action action) { if (action != null) action(); }
		public static void fire<T>(this Action<T> action, T arg) { if (action != null) action(arg); }
		public static void fire<T1, T2>(this Action<T1, T2> action, T1 arg1, T2 arg2) { if (action != null) action(arg1, arg2); }
	}

	public static class MiniJsonExtensions
	{
		/// <summary>Null when the text is not a JSON object.</summary>
		public static Dictionary<string, object> dictionaryFromJson(this string json)
		{
			return Json.Deserialize(json) as Dictionary<string, object>;
		}
	}

	/// <summary>A purchase as the store plugin reports it.</summary>
	public class GooglePurchase
	{
		public GooglePurchase(Dictionary<string, object> dict)
		{
			orderId = Text(dict, "orderId");
			productId = Text(dict, "productId");
			purchaseToken = Text(dict, "purchaseToken");
			developerPayload = Text(dict, "developerPayload");
		}

		public string orderId { get; private set; }
		public string productId { get; private set; }
		public string purchaseToken { get; private set; }
		public string developerPayload { get; private set; }

		public static List<GooglePurchase> fromList(List<object> items)
		{
			var purchases = new List<GooglePurchase>();
			if (items != null)
				foreach (object item in items)
					if (item is Dictionary<string, object> dict)
						purchases.Add(new GooglePurchase(dict));
			return purchases;
		}

		static string Text(Dictionary<string, object> dict, string key)
		{
			object value;
			return dict != null && dict.TryGetValue(key, out value) && value != null ? value.ToString() : null;
		}
	}
}

namespace P31.Localization
{
	// Imported by a script that uses nothing from it; a namespace needs a type to exist.
	internal static class NamespaceHolder { }
}
