using UnityEngine;

namespace Syvelix.BravaVo {
	public class PlatformUtils {
		private PlatformUtils() { }

		#if UNITY_ANDROID

		public static bool IsConnected() {
			bool isConnected = false;

			using (AndroidJavaClass myUnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
				AndroidJavaObject context = myUnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
				isConnected = context.Call<bool>("isConnected");
			}

			return isConnected;
		}

		public static bool IsConnectedViaWifi() {
			bool isConnectedViaWifi = false;

			using (AndroidJavaClass myUnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
				AndroidJavaObject context = myUnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
				isConnectedViaWifi = context.Call<bool>("isConnectedViaWifi");
			}

			return isConnectedViaWifi;
		}

		public static bool IsConnectedVia3G() {
			bool isConnectedVia3G = false;

			using (AndroidJavaClass myUnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
				AndroidJavaObject context = myUnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
				isConnectedVia3G = context.Call<bool>("isConnectedVia3G");
			}

			return isConnectedVia3G;
		}

		public static string GetMsisdn() {
			string msisdn = "";
			
			using (AndroidJavaClass myUnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
				AndroidJavaObject context = myUnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
				msisdn = context.Call<string>("getMsisdn");
			}
			
			return msisdn;
		}

		public static bool ShowPopupOnNextOpen() {
			bool shouldShowPopup = false;

			using (AndroidJavaClass myUnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
				AndroidJavaObject context = myUnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
				shouldShowPopup = context.Call<bool>("showPopupOnNextOpen");
			}

			return shouldShowPopup;
		}

		public static bool HasSimcard() {
			bool hasSimcard = false;

			using (AndroidJavaClass myUnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
				AndroidJavaObject context = myUnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
				hasSimcard = context.Call<bool>("hasSimcard");
			}

			return hasSimcard;
		}

		public static int GetVersionCode() {
			int versionCode = 0;
			
			using (AndroidJavaClass myUnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
				AndroidJavaObject context = myUnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
				versionCode = context.Call<int>("getVersionCode");
			}
			
			return versionCode;
		}

		public static bool HasSNISupport() {
			bool hasSNISupport = false;
			
			using (AndroidJavaClass myUnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
				AndroidJavaObject context = myUnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
				hasSNISupport = context.Call<bool>("hasSNISupport");
			}
			
			return hasSNISupport;
		}

		public static int GetAndroidSDKVersion() {

			int sdkVersion = 23;
			
			using (AndroidJavaClass buildVersionClass = new AndroidJavaClass("android.os.Build$VERSION")) {
				sdkVersion = buildVersionClass.GetStatic<int>("SDK_INT");
			}

			return sdkVersion;
		}
		#endif
	}
}
