using Syvelix.BravaVo;

using System;
using System.Collections.Generic;


/// <summary>
/// Class that represent the length of all Jsons hierarchy inside the project.
/// </summary>
public class JsonData
{
    /// <summary>
    /// A new object starts as Unavailable so load strategies treat it as not yet fetched rather
    /// than as loaded or failed.
    /// </summary>
    public JsonData()
    {
        // LoadJson compares Version against the freshly parsed file; a null Version here always
        // counts as outdated.
        State = ContentTreeInfo.ContentState.Unavailable;
    }

    /// <summary>
    /// Gets the string in JsonData indicating the version of Json data.
    /// </summary>
    public string Version { get; protected set; }

    /// <summary>
    /// Json property  to keep track if the current content state.
    /// </summary>
    public ContentTreeInfo.ContentState State { get; set; }

    /// <summary>
    /// Load a deserialized dictionary to the class object of type JsonData.
    /// </summary>
    /// <param name="dictionariedData">Deserialized Json used to construct object JsonData.</param>
    public virtual void FromDictionary (Dictionary<string, object> dictionariedData)
    {
    }
}
