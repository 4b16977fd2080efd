/*
 * A serializable record for one subscription offer. Public fields hold the data and each property
 * simply reads or writes its matching field. FromDictionary fills an item from a deserialized JSON
 * object by mapping snake_case keys such as carrier_id and foot_note onto the properties. Absent
 * keys get whatever DictionaryUtils returns for them.
 */
using System.Collections.Generic;

[System.Serializable]
public class SubscriptionItem
{
    /// <summary>
    /// These are public fields rather than private backing fields, so a serializer that reads
    /// public fields sees them. The properties below add no checks.
    /// </summary>
    public string _name;
    public int _carrierId;
    public string _imageUrl;
    public string _linkUrl;
    public string _linkText;
    public string _sku;
    public string _footNote;
    public string _price;
    public string _frequency;

    public string Name
    {
        get { return _name; }
        set { _name = value; }
    }

    public int CarrierId
    {
        get { return _carrierId; }
        set { _carrierId = value; }
    }

    public string ImageUrl
    {
        get { return _imageUrl; }
        set { _imageUrl = value; }
    }

    public string LinkUrl
    {
        get { return _linkUrl; }
        set { _linkUrl = value; }
    }

    public string LinkText
    {
        get { return _linkText; }
        set { _linkText = value; }
    }

    public string Sku
    {
        get { return _sku; }
        set { _sku = value; }
    }

    public string FootNote
    {
        get { return _footNote; }
        set { _footNote = value; }
    }

    public string Price
    {
        get { return _price; }
        set { _price = value; }
    }

    public string Frequency
    {
        get { return _frequency; }
        set { _frequency = value; }
    }

    public static SubscriptionItem FromDictionary(Dictionary<string, object> source)
    {
        SubscriptionItem item = new SubscriptionItem();
        // carrier_id is read as a long and narrowed to int with no range check, so values outside
        // int range are not rejected.
        item.CarrierId = (int)DictionaryUtils.GetLong(source, "carrier_id");
        item.ImageUrl = DictionaryUtils.GetString(source, "image_url");
        item.LinkUrl = DictionaryUtils.GetString(source, "link_url");
        item.LinkText = DictionaryUtils.GetString(source, "link_text");
        item.Name = DictionaryUtils.GetString(source, "name");
        item.Sku = DictionaryUtils.GetString(source, "sku");
        item.FootNote = DictionaryUtils.GetString(source, "foot_note");
        item.Price = DictionaryUtils.GetString(source, "price");
        item.Frequency = DictionaryUtils.GetString(source, "frequency");

        return item;
    }
}
