/*
 * Maps a SKU or carrier id to a fixed code string by substring tests checked in order. The first
 * match wins, and null, empty or unmatched input gives an empty string.
 */
using System;


public class CarrierIabHelper
{
	public CarrierIabHelper ()
	{
	}

	public static string GetLaFromSku(string sku)
	{
		if(!string.IsNullOrEmpty(sku))
		{
			if(sku.Contains(".vivo")){
				return "99076";
			}
			else if(sku.Contains(".oi")){
				return "30151";
			}
			else if(sku.Contains(".tim")){
				return "49602";
			}
			else if(sku.Contains(".claro")){
				return "49602";
			}
		}
		return String.Empty;
	}

	public static string GetLaFromCarrierId(string carrierId)
	{
			if(!string.IsNullOrEmpty(carrierId))
			{
					// Substring match, so an id such as "41" hits the "1" branch before "4".
					if(carrierId.Contains ("1")){
							return "99076";
					}
					else if(carrierId.Contains ("4")){
							return "30151";
					}
					else if(carrierId.Contains ("5")){
							return "49602";
					}
					else if (carrierId.Contains ("2")){
							return "49602";
					}
			}
			return String.Empty;

	}
}
