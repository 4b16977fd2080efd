/*
 * Holds one video entry's thumbnail URL, download URL, name and a download status taken from the
 * nested Status enum.
 */
using UnityEngine;
using Syvelix.BravaVo;

public class VideoBox
{
    private string _thumbURL;
    private string _downloadURL;
    private string _name;
    private VideoBox.Status _status;
    
    public enum Status
    {
        Empty,
        Downloading,
        Downloaded,
        None
    }
}
