/// <summary>
/// Mostly used in ContentDataManager class. Lists the keys of all Json hierarchy appears in main json.
/// </summary>
public class JsonKeys
{
	// Age of the video
    public const string AGES = "age";

    /// <summary>
    /// These strings must match the keys in the served JSON exactly; renaming a constant without
    /// the server side makes the lookup miss.
    /// </summary>
    public const string ASSETS_VERSION = "assets_ver";

    // URLs
    public const string BANNER = "banner";
    /// <summary>
    /// Banner keys differ by file: "banner" in group lists, "banner_img" in video lists.
    /// </summary>
    public const string BANNER_IMAGE = "banner_img";
    public const string BASE_URL = "base_url";
    public const string IMAGE_BASE_URL = "image_base_url";
    /// <summary>
    /// Progressive and high quality URLs share this base, while stream URLs use the stream base
    /// below.
    /// </summary>
    public const string VIDEO_BASE_URL = "pd_video_base_url";
    public const string STREAM_VIDEO_BASE_URL = "stream_pd_video_base_url";
    public const string HIGH_QUALITY_URL = "hq_url";
    /// <summary>
    /// Video list files use "img_base_url" whereas the group file uses "image_base_url"; the two
    /// are not interchangeable.
    /// </summary>
    public const string IMAGE_VIDEO_LIST_BASE_URL = "img_base_url";
    public const string PROGRESSIVE_URL = "progressive_url";
    public const string STREAM_URL = "stream_url";

    // Keys to return correct subtype of group
    public const string CONSUMPTION = "consumption";
    public const string DEFINITION = "def";
    public const string DESCRIPTION = "description";

    // Video lists
    public const string GROUPS = "groups";
    public const string LISTS = "lists";

    // Video Properties
    public const string HAS_CLOSED_CAPTION = "closed_caption";
    public const string IMAGE = "img";
    public const string IS_FREE = "free";
    public const string ID = "id";
    public const string MESSAGE = "msg";
    public const string NAME = "name";
    public const string PLAYABLES = "playables";
    public const string POPULARITY = "popularity";
    public const string PUBLISH_DATE = "publish_date";
    public const string TAGS = "tags";

    // Video Properties
    public const string SECURITY_PROFILE = "security_profile";

    // Segments
    public const string SEGMENTS = "segments";
    public const string TYPE = "type";
    public const string URL = "url";

    // Versions
    public const string VERSION = "ver";
    /// <summary>
    /// Main json's video version is compared with the group file's "ver" to decide whether that
    /// file must be downloaded again.
    /// </summary>
    public const string VIDEO_VERSION = "video_ver";
    public const string VIDEOS = "videos";
    public const string WIDE_IMAGE = "wide_image";
}
