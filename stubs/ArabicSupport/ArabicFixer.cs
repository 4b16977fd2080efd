// Stand-in for ArabicSupport (Arabic letter shaping for Unity): ArabicFixer.Fix returns the text as it is
namespace ArabicSupport
{
	/// <summary>Shaping belongs to the renderer, and there is none here.</summary>
	public static class ArabicFixer
	{
		public static string Fix(string text, bool preservePunctuation, bool preserveNewlines)
		{
			return text;
		}
	}
}
