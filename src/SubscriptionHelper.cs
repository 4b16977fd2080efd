/*
 * Classifies a SKU by substring: ".direct" marks Vindi and ".stripe" marks Stripe. Null gives
 * false, and a SKU holding both matches both.
 */
using System;

public class SubscriptionHelper
{
  private const string VindiSkuKey = ".direct";
  private const string StripeSkuKey = ".stripe";

  public SubscriptionHelper ()
	{
	}

  public static bool IsVindiSku (string sku)
  {
    return sku != null && sku.Contains(VindiSkuKey);
  }

  public static bool IsStripeSku (string sku)
  {
    return sku != null && sku.Contains(StripeSkuKey);
  }
}
