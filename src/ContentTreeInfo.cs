/*
 * Builds local storage paths for cached JSON files, and remote JSON URLs whose {0} placeholder is
 * filled with "global" or with the current content location's code.
 */
using System;

public class ContentTreeInfo {
	public enum ContentState {
		Unavailable, Loading, Available, Error
	}
	
	public ContentTreeInfo() {
		
	}
	
	public static string LocalBasePath {
		get {
			return StoragePlugin.InternalDataPath + "/Jsons";
		}
	}
	public static string MainJsonLocalPath {
		get {
			return LocalBasePath + "/Main";
		}
	}
	public static string VideoGroupLocalPath {
		get {
			return LocalBasePath + "/VideoGroup";
		}
	}
	public static string VideoListLocalPath {
		get {
			return VideoGroupLocalPath + "/VideoList";
		}
	}
	
	public static string GetMainJsonUrl() {
		return FormatJsonUrlBasedOnLocation(AppInfo.MainJsonUrl);
	}
		
	public static string GetVideoGroupsUrl() {
		return FormatJsonUrlBasedOnLocation(AppInfo.VideoGroupsUrl);
	}
	
	/// <summary>
	/// The URL must contain a {0} placeholder. For example, with the global tree off and location
	/// code "BR", the placeholder becomes "br".
	/// </summary>
	private static string FormatJsonUrlBasedOnLocation(string url) {
		string formatedUrl = string.Empty;
		
		if(LocationProvider.Instance.CurrentContentLocation.UseGlobalContentTree) {
			formatedUrl = string.Format(url, "global");
		} else {
			formatedUrl = string.Format(url, LocationProvider.Instance.CurrentContentLocation.LocationCode.ToLower());
		}
		
		return formatedUrl;
	}
}
