/*
 * Static record of where a subscription flow started. SetOrigin stores the origin and extra text,
 * ResetOrigin returns to Unknown with empty text, and GetStringOrigin builds a label by appending
 * the extra text to a fixed name per origin.
 */
namespace Syvelix.BravaVo
{
	public class SubscriptionUtils
	{

		static SubscriptionUtils()
		{
			Origin = OriginType.Unknown;
		}

		public static void SetOrigin(OriginType originType, string aditionalParams = "")
		{
			Origin = originType;
			OriginAditionalParams = aditionalParams;
		}

		public static OriginType Origin { get; private set; }

		public static string OriginAditionalParams { get; private set; }

		public static void ResetOrigin()
		{
			Origin 					= OriginType.Unknown;
			OriginAditionalParams 	= string.Empty;
		}

		public static string GetStringOrigin()
		{
			string origin = string.Empty;
			
			switch(Origin) {
				case OriginType.Settings: 	origin = "Configurações";	break;
				case OriginType.Wagon: 		origin = "Wagon - ";		break;
				case OriginType.Puzzles: 	origin = "Puzzles";			break;
				case OriginType.UrlScheme: 	origin = "UrlScheme";		break;
				case OriginType.ShopCart: 	origin = "ShopCart";		break;
                case OriginType.GoPremium:  origin = "GoPremium";       break;
				case OriginType.AccountTrial:		origin = "AccountTrial"; break;
                case OriginType.Unknown: 	origin = "Desconhecido";	break;
			}
			
			// Wagon's name ends with " - " so the extra text reads as a suffix. FreePlay has no
			// case and yields only the extra text. Before any SetOrigin the extra text is null,
			// which concatenation treats as empty.
			origin += OriginAditionalParams;
			
			return origin;
		}

		public enum OriginType
		{
			Settings,
			Wagon,
			Puzzles,
            ShopCart,
            UrlScheme,
            GoPremium,
			AccountTrial,
			FreePlay,
			Unknown
		}
	}
}
