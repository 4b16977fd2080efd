/// <summary>
/// Read-only holder for a wagon's id and its thumbnail, banner and collection URLs, plus a VideoBox
/// array that starts empty. The constructor is private, so instances can be created only from
/// inside the class, and each getter hands back the stored reference, the array included.
/// </summary>
public class VideoWagon
{
    private string _id;
    private string _thumbURL;
    private string _bannerURL;
    private string _collectionURL;
    private VideoBox[] _collection;

    private VideoWagon(string id, string thumbURL, string bannerURL, string collectionURL)
    {
        this._id = id;
        this._thumbURL = thumbURL;
        this._bannerURL = bannerURL;
        this._collectionURL = collectionURL;
        this._collection = new VideoBox[0];
    }

    public string ID
    {
        get
        {
            return this._id;
        }
    }

    public string ThumbURL
    {
        get
        {
            return this._thumbURL;
        }
    }

    public string BannerURL
    {
        get
        {
            return this._bannerURL;
        }
    }

    public string CollectionURL
    {
        get
        {
            return this._collectionURL;
        }
    }

    public VideoBox[] Collection
    {
        get
        {
            return this._collection;
        }
    }
}
