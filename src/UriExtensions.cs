using System;
using System.Collections.Generic;

public static class UriExtensions
{
	/// <summary>
	/// The query as unescaped name-value pairs, e.g. "?a=1&b=x%20y" gives a=1 and b="x y". A name
	/// without "=" gets an empty value; a later repeat of a name replaces the earlier one. No query
	/// gives an empty dictionary.
	/// </summary>
	public static Dictionary<string, string> GetQueryParameters(this Uri uri)
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		string query = uri.Query.TrimStart('?');

		foreach (string pair in query.Split(new char[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
		{
			int separator = pair.IndexOf('=');
			string name = separator < 0 ? pair : pair.Substring(0, separator);
			string value = separator < 0 ? string.Empty : pair.Substring(separator + 1);
			parameters[Unescape(name)] = Unescape(value);
		}
		return parameters;
	}

	private static string Unescape(string text)
	{
		return Uri.UnescapeDataString(text.Replace('+', ' '));
	}
}
