/*
 * Holds one restore entry built from a string-keyed dictionary: a carrier id plus image URL, link
 * URL, link text, name and SKU strings. FromDictionary fills every field through DictionaryUtils.
 */
using System.Collections.Generic;

public class RestoreItem
{
	public RestoreItem()
	{

	}

	public int _carrierId;
	public int CarrierId { get { return _carrierId; } set { _carrierId = value; } }

	public string _imageUrl;
	public string ImageUrl { get { return _imageUrl; } set { _imageUrl = value; } }

	public string _linkUrl;
	public string LinkUrl { get { return _linkUrl; } set { _linkUrl = value; } }

	public string _linkText;
	public string LinkText { get { return _linkText; } set { _linkText = value; } }

	public string _name;
	public string Name { get { return _name; } set { _name = value; } }

	public string _sku;
	public string Sku { get { return _sku; } set { _sku = value; } }

	public static RestoreItem FromDictionary(Dictionary<string, object> source)
	{
		RestoreItem result = new RestoreItem();

		// The long read for carrier_id is cast to int without a checked context, so a value above
		// int.MaxValue wraps around instead of throwing.
		result.CarrierId = (int)DictionaryUtils.GetLong(source, "carrier_id");
		result.ImageUrl = DictionaryUtils.GetString(source, "image_url");
		result.LinkUrl = DictionaryUtils.GetString(source, "link_url");
		result.LinkText = DictionaryUtils.GetString(source, "link_text");
		result.Name = DictionaryUtils.GetString(source, "name");
		result.Sku = DictionaryUtils.GetString(source, "sku");

		return result;
	}
}
