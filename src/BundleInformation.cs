/*
 * Describes one bundle file by path, byte size, file CRC and bundle CRC, and converts it to and
 * from a string-keyed dictionary. Both directions use the same four keys, so FromDictionary can
 * read back what ToDictionary wrote.
 */
using System.Collections.Generic;

public class BundleInformation
{	
	public string path;
	public long fileSize;
	public long fileCrc;
	public uint bundleCrc;

	public BundleInformation()
	{
		path = string.Empty;
		fileSize = 0;
		fileCrc = 0;
		bundleCrc = 0;
	}

	public BundleInformation(string path, long fileSize, long fileCrc, uint bundleCrc)
	{
		this.path = path;
		this.fileSize = fileSize;
		this.fileCrc = fileCrc;
		this.bundleCrc = bundleCrc;
	}

	public Dictionary<string, object> ToDictionary()
	{
		Dictionary<string, object> retorno = new Dictionary<string, object>();

		retorno["path"] = path;
		retorno["fileSize"] = fileSize;
		retorno["fileCrc"] = fileCrc;
		retorno["bundleCrc"] = bundleCrc;

		return retorno;
	}

	public static BundleInformation FromDictionary(Dictionary<string, object> dictionariedData)
	{
		BundleInformation bundleInformation = new BundleInformation();

		// A null dictionary yields the parameterless defaults: an empty path and zeros.
		if (dictionariedData != null)
		{
			bundleInformation.path = DictionaryUtils.GetString(dictionariedData, "path");
			bundleInformation.fileSize = DictionaryUtils.GetLong(dictionariedData, "fileSize");
			bundleInformation.fileCrc = DictionaryUtils.GetLong(dictionariedData, "fileCrc");
			// The bundle CRC is read as a long and narrowed back to uint.
			bundleInformation.bundleCrc = (uint)DictionaryUtils.GetLong(dictionariedData, "bundleCrc");
		}

		return bundleInformation;
	}
}
