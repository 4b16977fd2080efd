/*
 * Forwards user feedback and a logging switch to an Android Java plugin object, which the static
 * constructor fetches once through the plugin class's static instance method. On other platforms
 * every public method returns at once without touching the plugin.
 */
using UnityEngine;

public class Feedback
{
	private static AndroidJavaObject _plugin;

	static Feedback()
	{
		string locationCode = LocationProvider.Instance.LocationCode;
		Debug.Log("Calling starFeedBack , code" + locationCode);
		if (Application.platform != RuntimePlatform.Android)
		{
			return;
		}
		// The using block disposes only the class handle; the returned plugin object stays in the
		// static field for later calls.
		using (AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.syvelix.playkids.FeedbackPlugin"))
		{
			Feedback._plugin = androidJavaClass.CallStatic<AndroidJavaObject>("instance", new object[0]);
		}
	}

	public static void EnableLogging(bool shouldEnable)
	{
		if (Application.platform != RuntimePlatform.Android)
		{
			return;
		}
		if (shouldEnable)
		{
			Debug.LogWarning("YOU HAVE ENABLED HIGH DETAIL LOGS. DO NOT DISTRIBUTE THE GENERATED APK PUBLICLY. IT WILL DUMP SENSITIVE INFORMATION TO THE CONSOLE!");
		}
		Feedback._plugin.Call("enableLogging", new object[]
		{
			shouldEnable
		});
	}

	public static void Send(int like, int recommend, string email, string comment, string extraInfo)
	{
		if (Application.platform != RuntimePlatform.Android)
		{
			return;
		}
		Feedback._plugin.Call("sendFeedback", new object[]
		{
			like,
			recommend,
			email,
			comment,
			extraInfo
		});
	}
}
