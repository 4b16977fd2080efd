/// <summary>
/// Pairs a video file path with a subtitle path, both starting as empty strings.
/// </summary>
public class VideoAndSubtitlePath
{
    public string VideoPath = string.Empty;
    public string SubtitlePath = string.Empty;
}
