/*
 * String helpers: raw UTF-16 byte conversion, case-insensitive enum parsing, and extensions that
 * take the head or tail of a string, XOR its characters and capitalize its first letter.
 */
using System;

public class StringUtils
{
	private StringUtils()
	{
	}

	public static byte[] GetBytes(string str)
	{
		// Copies the in-memory char data, two bytes per char, without applying any text encoding.
		byte[] bytes = new byte[str.Length * sizeof(char)];
		System.Buffer.BlockCopy(str.ToCharArray(), 0, bytes, 0, bytes.Length);
		return bytes;
	}

	public static string GetString(byte[] bytes)
	{
		char[] chars = new char[bytes.Length / sizeof(char)];
		System.Buffer.BlockCopy(bytes, 0, chars, 0, bytes.Length);
		return new string(chars);
	}

	public static T ParseEnum<T>(string value){
		// Ignores case and throws when the name matches no member.
		return (T)System.Enum.Parse(typeof(T), value, true);
	}
}

public static class StringExtension
{
	public static string GetEndingCharacters(this string source, int tail_length)
	{
        // Returns the whole string when the requested tail is as long as the string or longer.
        if (tail_length >= source.Length)
            return source;
		return source.Substring(source.Length - tail_length);
	}

	public static string GetStartingCharacters(this string source, int length)
	{
		if(length >= source.Length)
		{
			return source;
		}
		return source.Substring(0, length);
	}
	
	/// <summary>
	/// XORs each char with x; applying it again with the same x restores the input.
	/// </summary>
	public static string Cypher (this string s, int x)
	{
		char[] ca = s.ToCharArray();
        for(int i=0; i<ca.Length; i++) ca[i] = (char)(ca[i] ^ x);
        return new string(ca);
	}
	
	public static string FirstLetterToUpper(this string str)
	{
        if (str == null)
            return null;

        if (str.Length > 1)
            return Char.ToUpper(str[0]) + str.Substring(1);

        return str.ToUpper();
	}
}
