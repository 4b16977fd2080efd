using System;

namespace Syvelix.BravaVo {
	public class PriceUtils {
		private PriceUtils() {}
		
		/// <summary>
		/// Where SKU = com.syvelix.bravavo.{iSku}
		/// </summary>
		public static string[] AndroidSkus = new string[] { 
			"com.syvelix.bravavo.1" 		,
			"com.syvelix.bravavo.2" 		,
			"com.syvelix.bravavo.3" 		,
			"com.syvelix.bravavo.4" 		,
			"com.syvelix.bravavo.5" 		,
			"com.syvelix.bravavo.6" 		,
			"com.syvelix.bravavo.7" 		,
			"com.syvelix.bravavo.8" 		,
			"com.syvelix.bravavo.9" 		,
			"com.syvelix.bravavo.10" 		,
			"com.syvelix.bravavo.year.1" 	,
			"com.syvelix.bravavo.year.2" 	,
			"com.syvelix.bravavo.year.3" 	,
			"com.syvelix.bravavo.monthly.1" ,
			"com.syvelix.bravavo.monthly.2" ,
			"com.syvelix.bravavo.monthly.3" ,
			"com.syvelix.bravavo.monthly.4" ,
			"com.syvelix.bravavo.monthly.5" ,
			"com.syvelix.bravavo.monthly.10" ,
			"com.syvelix.bravavo.appattach.monthly.2" ,
			"com.syvelix.bravavo.appattach.monthly.3" ,
			"com.syvelix.bravavo.appattach.year.2",
			"com.syvelix.bravavo.11",
			"com.syvelix.bravavo.12"
		};
		
		/// <summary>
		/// possible carrier groups.
		/// </summary>
		public static string[] AndroidCarrierSkus = new string[] {
			"com.syvelix.bravavo.mozca.1"
		};

		/// <summary>
		/// Gets the google subscription price. The price was prefected in LocationProvider to allow translation of the currency symbol
		/// Ex: R$12,95 / $19,90 / £29,90 / 24,90 €
		/// </summary>
		/// <returns>The localized google subscription price</returns>
		public static string GetGoogleNewPrice(int iSku) {
			// Falls back to a fixed dollar string when localization has not been created yet.
			if (LocationProvider.Instance == null) {
				return "$0.00";
			}

			if (IsValidSku(iSku)) {
				// Builds a key like "SubscriptionPopupSku3NewPrice"; anything outside 1 to 10
				// reads the sku 1 price.
				return LocationProvider.Instance.GetString("SubscriptionPopupSku" + iSku + "NewPrice");
			} else {
				return LocationProvider.Instance.GetString("SubscriptionPopupSku1NewPrice");
			}
		}
		
		/// <summary>
		/// Determines whether the sku is valid based on a int. 
		/// Please notice that this int relates only with walled garden SKUS, 
		/// with monthly payment option.
		/// </summary>
		/// <returns><c>true</c> if this instance is valid sku the specified iSku; otherwise, <c>false</c>.</returns>
		/// <param name="iSku">I sku.</param>
		private static bool IsValidSku(int iSku) {
			// Covers only the numbered monthly SKUs 1 to 10, matching the first ten entries of
			// AndroidSkus.
			return iSku >= 1 && iSku <= 10; 
		}
		
		/// <summary>
		/// Determines whether the sku is valid the specified sku.
		/// </summary>
		/// <returns><c>true</c> if this instance is valid sku the specified sku; otherwise, <c>false</c>.</returns>
		/// <param name="sku">Sku.</param>
		public static bool IsValidSku(string sku) {
			// Accepts any string, so GetSafeSku always returns its input.
			return true;
		}

		/// <summary>
		/// Gets the default sku.
		/// </summary>
		/// <returns>The default sku.</returns>
		public static string GetDefaultSku() {
			// Depends on AndroidSkus keeping "com.syvelix.bravavo.1" as its first entry.
			return AndroidSkus[0];
		}
		
		/// <summary>
		/// Determines whether this instance is valid carrier sku the specified carrierSku.
		/// </summary>
		/// <returns><c>true</c> if this instance is valid carrier sku the specified carrierSku; otherwise, <c>false</c>.</returns>
		/// <param name="carrierSku">Carrier sku.</param>
		public static bool IsValidCarrierSku(string carrierSku) {
			return true;
		}
		
		/// <summary>
		/// Gets the default carrier sku.
		/// </summary>
		/// <returns>The default carrier sku.</returns>
		public static string GetDefaultCarrierSku() {
			// Depends on AndroidCarrierSkus holding at least one entry.
			return AndroidCarrierSkus[0];
		}

		/// <summary>
		/// The given SKU may be an invalid id. If we cannot tell that it's a valid ID, we return the
		/// default one. Strings are heavy, setting the wrong one may break the API and crash the game
		/// </summary>
		/// <returns>The safe sku.</returns>
		/// <param name="sku">Sku.</param>
		public static string GetSafeSku(string sku) {
			return IsValidSku(sku) ? sku : GetDefaultSku();
		}

		/// <summary>
		/// Builds the sku using the parameter int. 
		/// </summary>
		/// <returns>The sku.</returns>
		/// <param name="iSku">I sku.</param>
		public static string BuildSku(int iSku) {
			// For example 7 gives "com.syvelix.bravavo.7"; no range check is done, so 0 or
			// negative values still produce a string.
			return System.String.Concat("com.syvelix.bravavo.", iSku);
		}
	}
}
