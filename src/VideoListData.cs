/*
 * Holds one deserialized video-list JSON: the list's metadata plus the VideoData entries built in
 * FromDictionary, whose stream, progressive, high-quality and image paths are prefixed with the
 * list's base URLs. Each VideoData turns its security profile string into a VideoSecurity.Profiles
 * value, which IsEncrypted and IsStreamOnly test. GetCurrentQualityUrl picks between the
 * high-quality and progressive URL. The string indexer finds a video by id, and ClearError lets a
 * failed list be loaded again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Text;
using Syvelix.BravaVo;

public class VideoListData : JsonData
{
    #region Class
	
    /// <summary>
    /// Holds all the info of a video inside the app (healthy food, transportation, healthy mind, etc)
    /// </summary>
    public class VideoData
    {
        /// <summary>
        /// Copies fields straight from the parsed JSON. The relative URLs and image path are made
        /// absolute afterwards by VideoListData.FromDictionary.
        /// </summary>
        public VideoData (Dictionary<string, object> dictionariedData)
        {
            Id              = DictionaryUtils.GetString(dictionariedData, JsonKeys.ID);
            Name            = DictionaryUtils.GetString(dictionariedData, JsonKeys.NAME);
            Description     = DictionaryUtils.GetString(dictionariedData, JsonKeys.DESCRIPTION);
            Image           = DictionaryUtils.GetString(dictionariedData, JsonKeys.IMAGE);
            Tags            = DictionaryUtils.GetStringList(dictionariedData, JsonKeys.TAGS);
            Ages            = DictionaryUtils.GetStringList(dictionariedData, JsonKeys.AGES);
            Popularity      = (int)DictionaryUtils.GetLong(dictionariedData, JsonKeys.POPULARITY);
            StreamUrl       = DictionaryUtils.GetString(dictionariedData, JsonKeys.STREAM_URL);
            ProgressiveUrl  = DictionaryUtils.GetString(dictionariedData, JsonKeys.PROGRESSIVE_URL);
            HighQualityUrl  = DictionaryUtils.GetString(dictionariedData, JsonKeys.HIGH_QUALITY_URL);
            // The free and closed_caption flags default to false when they are absent.
            IsFree          = DictionaryUtils.GetBool(dictionariedData, JsonKeys.IS_FREE, false);
            HasClosedCaption= DictionaryUtils.GetBool(dictionariedData, JsonKeys.HAS_CLOSED_CAPTION, false);
            PublishDate     = DictionaryUtils.GetLong(dictionariedData, JsonKeys.PUBLISH_DATE);
            string securityProfile = DictionaryUtils.GetString(dictionariedData, JsonKeys.SECURITY_PROFILE);

            // Only the five strings listed in VideoSecurity map to a named profile; any other
            // value becomes Profiles.Other.
            SecurityProfile = VideoSecurity.GetSecurityProfile(securityProfile);
        }

        public string Id { get; private set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Image { get; set; }
        protected List<string> Tags { get; set; }
        protected List<string> Ages { get; set; }
        protected int Popularity { get; set; }
        public string StreamUrl { get; set; }
        public string ProgressiveUrl { get; set; }
        public string HighQualityUrl { get; set; }
        public bool IsFree { get; set; }
        public bool HasClosedCaption { get; set; }
        public long PublishDate { get; set; }
        private VideoSecurity.Profiles SecurityProfile { get; set; }

        /// <summary>
        /// Evaluated on each call rather than stored, so the choice follows PortabilityConstraints
        /// at the moment of the request.
        /// </summary>
        public string GetCurrentQualityUrl ()
        {
            if (PortabilityConstraints.UseHighResolutionVideos ())
            {
                return HighQualityUrl;
            }

            return ProgressiveUrl;
        }

        /// <summary>
        /// Every profile except Download and Stream counts as encrypted, so DownloadEncrypted,
        /// StreamEncrypted, Irdeto and Other all return true.
        /// </summary>
        public bool IsEncrypted()
        {
			return SecurityProfile != VideoSecurity.Profiles.Download && SecurityProfile != VideoSecurity.Profiles.Stream;
        }

        /// <summary>
        /// Covers both plain and encrypted streaming. For example, a profile string of 2.1 maps to
        /// StreamEncrypted and returns true here, and it also returns true from IsEncrypted.
        /// </summary>
        public bool IsStreamOnly()
        {
			return (SecurityProfile == VideoSecurity.Profiles.Stream || SecurityProfile == VideoSecurity.Profiles.StreamEncrypted);
        }
    }

    #endregion

    public VideoListData ()
    {
    }

    /// <summary>
    /// Message sent by the server.
    /// </summary>
    public string Message { get; set; }

    /// <summary>
    /// Url of image icons.
    /// </summary>
    private string ImageBaseUrl { get; set; }

    /// <summary>
    /// Url of video files.
    /// </summary>
    private string VideoBaseUrl { get; set; }

    /// <summary>
    /// Url of steam video files.
    /// </summary>
    private string StreamVideoBaseUrl { get; set; }
    public string Id { get; set; }
    public string Name { get; private set; }
    private string Image { get; set; }
    private string BannerImage { get; set; }
    /// <summary>
    /// Stays null when the JSON has no videos key. DownloadVideoLists uses that null to mark the
    /// group as Error.
    /// </summary>
    public List<VideoListData.VideoData> Videos { get; set; }

    /// <summary>
    /// Deserialized videos inside this VideoListData instance.
    /// </summary>
    public VideoListData.VideoData this [string id]
    {
        get
        {
            // A linear scan that returns the first video with the given id, or null. Videos must
            // be set, because enumerating a null list throws NullReferenceException.
            foreach (VideoListData.VideoData video in Videos)
            {
                if (video.Id == id)
                {
                    return video;
                }
            }

            return null;
        }
    }

    public override void FromDictionary (Dictionary<string, object> dictionariedData)
    {
        Version             = DictionaryUtils.GetString(dictionariedData, JsonKeys.VERSION);
        Message             = DictionaryUtils.GetString(dictionariedData, JsonKeys.MESSAGE);
        // The base URLs must be read before the videos loop, which prepends them to each entry.
        ImageBaseUrl        = DictionaryUtils.GetString(dictionariedData, JsonKeys.IMAGE_VIDEO_LIST_BASE_URL);
        VideoBaseUrl        = DictionaryUtils.GetString(dictionariedData, JsonKeys.VIDEO_BASE_URL);
        StreamVideoBaseUrl  = DictionaryUtils.GetString(dictionariedData, JsonKeys.STREAM_VIDEO_BASE_URL);
        Id                  = DictionaryUtils.GetString(dictionariedData, JsonKeys.ID);
        Name                = DictionaryUtils.GetString(dictionariedData, JsonKeys.NAME);
        Image               = DictionaryUtils.GetString(dictionariedData, JsonKeys.IMAGE);
        // The banner is stored already joined with the image base URL.
        BannerImage         = ImageBaseUrl + DictionaryUtils.GetString(dictionariedData, JsonKeys.BANNER_IMAGE);

        if (dictionariedData.ContainsKey(JsonKeys.VIDEOS))
        {
            List<object> videos = (List<object>) dictionariedData[JsonKeys.VIDEOS];
            Videos = new List<VideoListData.VideoData>();

            VideoListData.VideoData video = null;
            foreach (object videoData in videos)
            {
                video = new VideoListData.VideoData((Dictionary<string, object>) videoData);
                // With a VideoBaseUrl of v/ and a progressive_url of a.mp4, ProgressiveUrl becomes
                // v/a.mp4. The high-quality URL uses the same base, while StreamUrl uses the
                // separate stream base.
                video.StreamUrl         = StreamVideoBaseUrl + video.StreamUrl;
                video.ProgressiveUrl    = VideoBaseUrl + video.ProgressiveUrl;
                video.HighQualityUrl    = VideoBaseUrl + video.HighQualityUrl;
                video.Image             = ImageBaseUrl + video.Image;
                Videos.Add(video);
            }
        }
    }

    /// <summary>
    /// Clears error state, mostly called to re-execute load strategies.
    /// </summary>
    public void ClearError()
    {
        // Only Error is reset to Unavailable; Loading and Available are left unchanged.
        // ListData.ClearError calls this for its list.
        if (State == ContentTreeInfo.ContentState.Error) State = ContentTreeInfo.ContentState.Unavailable;
    }
}
