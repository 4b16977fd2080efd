/*
 * Builds local storage paths under StoragePlugin.InternalDataPath for wagon textures, banners and
 * character or group thumbnails, and creates their directories; the class is static-only, with a
 * private constructor blocking instances.
 */
using UnityEngine;

public class DirectoriesManager
{
    public const string CHARACTER_THUMBS_FOLDER = "Thumbs";
    public const string CHARACTER_THUMBS_PREFIX_FOLDER = "Thumb_";
    
    public const string GROUP_THUMBS_FOLDER = "GroupThumbs";
    public const string GROUP_THUMBS_PREFIX_FOLDER = "GroupThumb_";

    private const string BANNERS_FOLDER = "Banner";
    private const string WAGON_TEXTURES_FOLDER = "WagonTextures";

    private const string CHARS_V3_FOLDER = "chars_v3";
    private const string CHARS_FOLDER = "chars";

    private DirectoriesManager() { }

    /// <summary>
    /// Creates five directories: WagonTextures, Thumbs, GroupThumbs, Banner and Banner/chars_v3;
    /// the per-segment thumb folders are made separately.
    /// </summary>
    public static void CreateWagonTextureDirectories()
    {
        FileHelper.CreateDirectoryIfNotExists(string.Format("{0}/{1}", StoragePlugin.InternalDataPath, WAGON_TEXTURES_FOLDER));        
        FileHelper.CreateDirectoryIfNotExists(string.Format("{0}/{1}", StoragePlugin.InternalDataPath, CHARACTER_THUMBS_FOLDER));
        FileHelper.CreateDirectoryIfNotExists(string.Format("{0}/{1}", StoragePlugin.InternalDataPath, GROUP_THUMBS_FOLDER));
        FileHelper.CreateDirectoryIfNotExists(string.Format("{0}/{1}", StoragePlugin.InternalDataPath, BANNERS_FOLDER));
        FileHelper.CreateDirectoryIfNotExists(string.Format("{0}/{1}/{2}", StoragePlugin.InternalDataPath, BANNERS_FOLDER, CHARS_V3_FOLDER));
    }

    /// <summary>
    /// Each segment id gets its own subfolder under Thumbs.
    /// </summary>
    public static void CreateCharacterThumbsDirectory(string segmentId)
    {
        FileHelper.CreateDirectoryIfNotExists(string.Format("{0}/{1}/{2}", StoragePlugin.InternalDataPath, CHARACTER_THUMBS_FOLDER, segmentId));
    }

    public static void CreateGroupThumbsDirectory(string segmentId)
    {
        FileHelper.CreateDirectoryIfNotExists(string.Format("{0}/{1}/{2}", StoragePlugin.InternalDataPath, GROUP_THUMBS_FOLDER, segmentId));
    }

    /// <summary>
    /// The remote part is appended to the directory with no separator before the file name is
    /// taken, and the result is rejoined with a slash; with data path P the result is
    /// P/WagonTextures/ followed by that name.
    /// </summary>
    public static string GetLocalWagonTextureUrl(string imageUrl)
    {
        string localUrl = null;

        string dir = string.Format("{0}/{1}", StoragePlugin.InternalDataPath, WAGON_TEXTURES_FOLDER);
        string fileName = FileHelper.GetFileNameFromLocalURL(dir + imageUrl);
        localUrl = string.Format("{0}/{1}", dir, fileName);

        return localUrl;
    }
    
    public static string GetLocalBannerUrl(string remoteUrl)
    {
        // GetBannerBasePath already ends in a slash, giving P/Banner/ plus the file name.
        return GetBannerBasePath() + FileHelper.GetFileNameFromLocalURL(remoteUrl);
    }

    public static void GetCharacterThumbUrls(string folderName, string imageUrl, out string localUrl)
    {
        GetThumbUrls(CHARACTER_THUMBS_FOLDER, folderName, imageUrl, out localUrl);
    }

    public static void GetGroupThumbUrls(string folderName, string imageUrl, out string localUrl)
    {
        GetThumbUrls(GROUP_THUMBS_FOLDER, folderName, imageUrl, out localUrl);
    }

    static string GetBannerBasePath()
    {
        return string.Format("{0}/{1}/", StoragePlugin.InternalDataPath, BANNERS_FOLDER);
    }

    /// <summary>
    /// Yields P/root/folder/ plus the file name, e.g. P/Thumbs/seg1/name for a character thumb;
    /// this matches the directory CreateCharacterThumbsDirectory or CreateGroupThumbsDirectory
    /// creates for the same segment id.
    /// </summary>
    static void GetThumbUrls(string rootFolder, string folderName, string imageUrl, out string localUrl)
    {
        localUrl = string.Format("{0}/{1}/{2}/", StoragePlugin.InternalDataPath, rootFolder, folderName);
        localUrl = localUrl + FileHelper.GetFileNameFromLocalURL(imageUrl);
    }
    
}
