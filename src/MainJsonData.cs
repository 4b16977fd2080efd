using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// Root of the catalog: segments and the version fields that decide whether the other files are
/// reloaded.
/// </summary>
public class MainJsonData : JsonData
{
    #region Classes

    /// <summary>
    /// Class that holds the values that makes up a segment in the PlayKids project.
    /// </summary>
    public class SegmentData
    {
        #region Types

        /// <summary>
        /// Type of the segment judged by the content it holds.
        /// </summary>
        public enum SegmentType
        {
            /// <summary>
            /// Enum member names are parsed from the "type" string case-sensitively, so they must
            /// match the JSON values verbatim.
            /// </summary>
            character_wagon,
            music_wagon,
            learn_wagon,
            smile_wagon,
            craft_wagon,
            lupi_picks,
			cinema_car,
			vivo_wagon,
			original_wagon,
			elvivo,
			christmas_seasonal_car
        }

        #endregion

        /// <summary>
        /// Constructor specialized to be used when deserializing a JSON.
        /// </summary>
        /// <param name="dictionariedData">JSON object in a dictionary format.</param>
        public SegmentData (Dictionary<string, object> dictionariedData)
        {
            // Every segment must carry a "playables" array; a missing key throws
            // KeyNotFoundException, which the caller does not catch.
            List<object> playables;

            Id = DictionaryUtils.GetString (dictionariedData, JsonKeys.ID);
            string type = DictionaryUtils.GetString (dictionariedData, JsonKeys.TYPE);

            // Unknown types are turned into InvalidSegmentException so FromDictionary can skip
            // just that segment.
            try
            {
                Type = (SegmentType) Enum.Parse (typeof(SegmentType), type);
            } catch (ArgumentException)
            {
                string message = string.Format ("Unsuppoted segment \"{0}\" in main json.", type);
                Debug.LogError ("[MainJsonData] " + message);
                throw new InvalidSegmentException (message);
            }

            Name = DictionaryUtils.GetString (dictionariedData, JsonKeys.NAME);
            Image = DictionaryUtils.GetString (dictionariedData, JsonKeys.IMAGE);

            // Casting to List<object> assumes the deserializer yields lists for arrays and
            // dictionaries for objects.
            playables = (List<object>)dictionariedData[JsonKeys.PLAYABLES];

            Playables = new List<PlayableData>();

            PlayableData playable = null;
            foreach (object playableData in playables)
            {
                playable = new PlayableData ((Dictionary<string, object>)playableData);
                Playables.Add(playable);
            }
        }

        public string Id { get; set; }

        /// <summary>
        /// Type of segment defining which content is in the segment.
        /// </summary>
        public SegmentType Type { get; set; }

        /// <summary>
        /// Name of the segment.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Image of the segment. It's a file path.
        /// </summary>
        public string Image { get; set; }

        /// <summary>
        /// List of playables defining the contents of the segment.
        /// </summary>
        public List<PlayableData> Playables { get; set; }

        /// <summary>
        /// Assumes at least one playable; an empty list throws ArgumentOutOfRangeException.
        /// </summary>
        public string GetGroupId ()
        {
            return Playables[0].GetGroupId ();
        }

        /// <summary>
        /// Copy the items from one List of SegmentData to a new one.
        /// </summary>
        /// <param name="segments">The List of SegmentData to be copied.</param>
        /// <returns>The copy of the SegmentDatas.</returns>
        public static List<SegmentData> ShallowCopySegments (List<SegmentData> segments)
        {
            List<SegmentData> newList = new List<SegmentData> ();

            for (int i = 0; i < segments.Count; i++)
            {
                newList.Add (segments [i]);
            }

            return newList;
        }
    }

    /// <summary>
    /// Class that holds the values that makes up a playable in the PlayKids project.
    /// </summary>
    public class PlayableData
    {
        /// <summary>
        /// Constructor specialized to be used when deserializing a JSON.
        /// </summary>
        /// <param name="dictionariedData">JSON object in a dictionary format.</param>
        public PlayableData (Dictionary<string, object> dictionariedData)
        {
            Id = DictionaryUtils.GetString (dictionariedData, JsonKeys.ID);
            Image = DictionaryUtils.GetString (dictionariedData, JsonKeys.IMAGE);
            Url = DictionaryUtils.GetString (dictionariedData, JsonKeys.URL);
        }

        public string Id { get; set; }

        public string Image { get; set; }

        private string Url {get; set; }

        public void Show ()
        {
            Dictionary<string, string> dict = new Dictionary<string, string> ();
            dict [JsonKeys.ID]      = Id;
            dict [JsonKeys.IMAGE]   = Image;
            dict [JsonKeys.URL]     = Url;
            JsonUtils.ShowParameters ("PlayableData", dict);
        }

        /// <summary>
        /// The group id is the second path element, e.g. "groups/abc/x" gives "abc"; a URL with a
        /// leading slash yields the first real element, and one with no slash throws.
        /// </summary>
        public string GetGroupId ()
        {
            string[] splitUrl = Url.Split ('/');

            return splitUrl [1];
        }
    }

    #endregion

    /// <summary>
    /// Constructor.
    /// </summary>
    public MainJsonData ()
    {
    }

    public string BaseUrl { get; set; }

    private string Message { get; set; }

    public string VideoVersion { get; private set; }

    private string AssetsVersion { get; set; }

    public List<SegmentData> Segments { get; set; }

    /// <summary>
    /// Overrides base class deserialization method to specialize it for deserializing MainJsonData.
    /// </summary>
    /// <param name="dictionariedData">The JSON data source to deserialize.</param>
    public override void FromDictionary (Dictionary<string, object> dictionariedData)
    {
        // Version is read twice here; the second read gives the same value.
        Version = DictionaryUtils.GetString (dictionariedData, JsonKeys.VERSION);
        BaseUrl = DictionaryUtils.GetString (dictionariedData, JsonKeys.BASE_URL);
        Message = DictionaryUtils.GetString (dictionariedData, JsonKeys.MESSAGE);
        Version = DictionaryUtils.GetString (dictionariedData, JsonKeys.VERSION);
        VideoVersion = DictionaryUtils.GetString (dictionariedData, JsonKeys.VIDEO_VERSION);
        AssetsVersion = DictionaryUtils.GetString (dictionariedData, JsonKeys.ASSETS_VERSION);

        // A missing or non-list "segments" leaves this null and the loop throws
        // NullReferenceException.
        List<object> segments = dictionariedData[JsonKeys.SEGMENTS] as List<object>;

        Segments = new List<SegmentData>();
        SegmentData segment = null;
        // Unsupported segments are dropped silently, so Segments may be shorter than the JSON
        // array.
        foreach (object segmentData in segments)
        {
            try
            {
                segment = new SegmentData ((Dictionary<string, object>)segmentData);
                Segments.Add (segment);
            } catch (InvalidSegmentException) {} // Ignores if item is an unknown type of segment.
        }
    }
}
