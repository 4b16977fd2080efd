/*
 * Maps device capabilities to asset variants. Screen size, system memory and GPU name pick a
 * resolution level (0 normal, 1 half, 2 quarter) and a texture compression. These index parallel
 * suffix and folder tables to build asset names, and memory thresholds gate optional features. A
 * PlayerPrefs counter records which one-off heuristic changes have already applied, and a stored
 * flag fixes the video quality choice on first use. SendDeviceInformation reports the same data to
 * analytics and crash logs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Syvelix.BravaVo;

namespace Syvelix.BravaVo {
	public class PortabilityConstraints {

		private PortabilityConstraints(){

		}

		public enum TextureCompression {
			None,   // All devices
			ATC,    // Qualcomm
			DXT,    // Tegra and GeForce
			PVRTC,  // PowerVR SGX and PowerVR Rogue
			ETC,    // ARM Mali
			Alpha8
		}

		public enum TextureQuality {
			Normal,
			Half,
			Quarter
		}

		/// <summary>
		/// Indexed by (int)TextureCompression, so the order must match the enum's six members.
		/// </summary>
		private static string[] _textureCompressionSuffixes = { "_none", "_atc", "_dxt", "_pvrtc", "_etc", "_a8" };

		/// <summary>
		/// These tables are indexed by resolution level or (int)TextureQuality, and each holds
		/// three entries, one per level 0 to 2.
		/// </summary>
		private static string[] _atlasTextureQualitySuffixes = { "Normal", "Half", "Quarter" };
		private static string[] _textureQualitySuffixes = { "_normal", "_half", "_quarter" };
		private static float[] _textureQualityScales = { 1, 0.5f, 0.25f };
		private static string[] _embeddedThumbsResolutionFolders = { "Normal", "Half", "Quarter" };
		private static string[] _thumbResolutionSuffixes = { "", "_iPad", "_iPhone" };
		private static string[] _bundleResolutionSuffixes = { "_normal", "_half", "_quarter" };
		private static string[] _learnToDrawVideoQualitySuffixes = { "_normal", "_half", "_quarter" };

		/// <summary>
		/// Memory limits in megabytes, as SystemInfo.systemMemorySize reports them.
		/// </summary>
		private const int MinMemoryForPlayOtherMP3 = 256;
		private const int MinMemoryToUseEmptyScene = 1024;

		public static string GetTextureCompressionSuffix(TextureCompression compression) {
			return _textureCompressionSuffixes[(int)compression];
		}

		public static string GetAtlasTextureQualitySuffix(TextureQuality quality) {
			return _atlasTextureQualitySuffixes[(int)quality];
		}

        public static string GetTextureQualitySuffix(TextureQuality quality)
        {
            return _textureQualitySuffixes[(int)quality];
        }

		public static float GetTextureQualityScale(TextureQuality quality) {
			return _textureQualityScales[(int)quality];
		}

		public static void ShowGraphicCardInfo() {
			Debug.Log("SystemInfo.graphicsDeviceID: " + SystemInfo.graphicsDeviceID);
			Debug.Log("SystemInfo.graphicsDeviceName: " + SystemInfo.graphicsDeviceName);
			Debug.Log("SystemInfo.graphicsDeviceVendor: " + SystemInfo.graphicsDeviceVendor);
			Debug.Log("SystemInfo.graphicsDeviceVendorID: " + SystemInfo.graphicsDeviceVendorID);
			Debug.Log("SystemInfo.graphicsDeviceVersion: " + SystemInfo.graphicsDeviceVersion);
			Debug.Log("SystemInfo.graphicsMemorySize: " + SystemInfo.graphicsMemorySize);
			Debug.Log("SystemInfo.graphicsShaderLevel: " + SystemInfo.graphicsShaderLevel);
			Debug.Log("Screen resulution: " + Screen.currentResolution.width + "x" + Screen.currentResolution.height);
		}

		public static bool CanIExecuteWhistle() {
			// Strictly above 256 MB; exactly 256 returns false.
			if (SystemInfo.systemMemorySize > MinMemoryForPlayOtherMP3)
				return true;
			return false;
		}

		public static bool UseEmptyScene() {
			// Inclusive: 1024 MB or less uses the empty scene.
			if (SystemInfo.systemMemorySize <= MinMemoryToUseEmptyScene)
				return true;
			return false;
		}

		public static string GetThumbResolutionSuffix() {
			return _thumbResolutionSuffixes[GetResolutionLevel()];
		}

		public static string GetLearnToDrawVideoResolutionSuffix() {
			return _learnToDrawVideoQualitySuffixes[GetResolutionLevel()];
		}

		public static string GetBundleResolutionSuffix()
		{
			return _bundleResolutionSuffixes[GetResolutionLevel(false)];
		}

		public static string GetWorldClassicBundleResolutionSuffix() {
			TextureQuality quality = PortabilityConstraints.GetTextureQuality(false);

			// using Classsic quality above NORMAL not allowed
			if (quality == TextureQuality.Normal)
				quality = TextureQuality.Half;

			// So the result is only ever the half or quarter suffix.
			return _bundleResolutionSuffixes[(int)quality];
		}

		public static string GetWorldClassicBundleTextureCompressionSuffix() {
			// Classic world bundles use the uncompressed suffix whatever the GPU is.
			return PortabilityConstraints.GetTextureCompressionSuffix(PortabilityConstraints.TextureCompression.None);
		}

		public static string GetEmbeddedThumbsResolutionFolder() {
			return _embeddedThumbsResolutionFolders[GetResolutionLevel()];
		}

		/// <summary>
		/// Returns 0, 1 or 2 from the shorter screen side: under 480 gives 2, 480 to 719 gives 1,
		/// and 720 and up gives 0; for example, 1280x720 gives 0. With considerMinimal, a
		/// minimal-resolution device gets 2.
		/// </summary>
		public static int GetResolutionLevel(bool considerMinimal = true) {

			// isMinimalResolution itself reaches this method with considerMinimal false, so the
			// flag is what keeps the two from recursing.
			if(considerMinimal && isMinimalResolution()){
				return 2;
			}
			else{
				int height = Mathf.Min(Screen.currentResolution.height, Screen.currentResolution.width);
				if (height < 480)
				{
					return 2;
				}
				else
				{
					if (height < 720)
						return 1;
					else
						return 0;
				}
			}
		}

		/// <summary>
		/// The level casts straight to the enum, relying on TextureQuality's order of Normal, Half,
		/// Quarter.
		/// </summary>
		public static TextureQuality GetTextureQuality(bool considerMinimal) {
			return (TextureQuality)GetResolutionLevel(considerMinimal);
		}

		/// <summary>
		/// Uses the same thresholds as GetResolutionLevel but numbers them the other way, from 1
		/// for the smallest to 3 for 720 and up; minimal devices give 1.
		/// </summary>
		public static int DeviceResolutionLevel() {
			if (isMinimalResolution())
				return 1;
			else
			{
				int height = Math.Min(Screen.currentResolution.height, Screen.currentResolution.width);
				if (height < 480)
				{
					return 1;
				}
				else
				{
					if (height < 720)
						return 2;
					else
						return 3;
				}
			}
		}

		/// <summary>
		/// Each V1 to V3 check returns true at most once, the first time its condition holds while
		/// the stored version is below its own number. It then stores that number, so a check with
		/// a lower number no longer applies afterwards.
		/// </summary>
		public static bool isHeuristicChangedV1(){
			if (PlayerPrefs.GetInt("heuristicVersionChanged", 0) < 1) {
				//SGX with Internal memory above this limit is HD chip (720p)
				//Celulares com essas caracteristicas precisam de upscale dos assets (512 pra menu de Play With * e conteudo).
				if (SystemInfo.graphicsDeviceName.ToLower().Contains("sgx") && SystemInfo.systemMemorySize >= PortabilityConstraints.MinMemoryToUseEmptyScene) {
					PlayerPrefs.SetInt("heuristicVersionChanged", 1);
					PlayerPrefs.Save();
					return true;
				} else {
					// For example, a 1280x720 screen gives 720 and qualifies; 768 does not.
					int height = Math.Min(Screen.currentResolution.height, Screen.currentResolution.width);
					if (height >= 720 && height < 768) {
						PlayerPrefs.SetInt("heuristicVersionChanged", 1);
						PlayerPrefs.Save();
						return true;
					}
				}
			}
			return false;
		}

		public static bool isHeuristicChangedV2(){
			if (PlayerPrefs.GetInt("heuristicVersionChanged", 0) < 2) {
				//Adreno chip is Qualcomm-based
				if (SystemInfo.graphicsDeviceName.ToLower().Contains("adreno"))
				{
					PlayerPrefs.SetInt("heuristicVersionChanged", 2);
					PlayerPrefs.Save();
					return true;
				}
			}
			return false;
		}

		public static bool isHeuristicChangedV3(){
			if (PlayerPrefs.GetInt("heuristicVersionChanged", 0) < 3) {
				//SGX with Internal memory below this limit is FWVGA chip (480p)
				//Celulares que são SGX e HD(Memory dos celulares) mas só rodam em memoria 512Mb precisam de downscale dos assets para que rodem.
				if (SystemInfo.graphicsDeviceName.ToLower().Contains("sgx") && SystemInfo.systemMemorySize >= PortabilityConstraints.MinMemoryToUseEmptyScene
					&& SystemInfo.systemMemorySize < 2048) {
					PlayerPrefs.SetInt("heuristicVersionChanged", 3);
					PlayerPrefs.Save();
					return true;
				}
			}
			return false;
		}

		public static bool ShouldUseFadeTransition() {
			Debug.Log ("Device Memory: " + SystemInfo.systemMemorySize);

			//Se o device for Quarter não deve usar fade transition
			if (PortabilityConstraints.GetTextureQuality (true) == TextureQuality.Quarter || SystemInfo.systemMemorySize < 890) {
				return false;
			}

			return true;
		}

		private static bool isMinimalResolution() {
			// Minimal means the screen alone would pick the normal bundle suffix, with the shorter
			// side at least 720, yet memory is 512 MB or less.
			if(GetBundleResolutionSuffix() == _bundleResolutionSuffixes[(int)TextureQuality.Normal] && SystemInfo.systemMemorySize <= 512){
				return true;
			}
			else {
				return false;
			}
		}

		public static TextureCompression GetTextureCompression() {
			
			string graphicsDeviceName = SystemInfo.graphicsDeviceName;
			// Checks run in order. An SGX device with 2048 MB or more skips PVRTC and, unless its
			// name also matches a later test, gets None.
			TextureCompression textureCompression = TextureCompression.ETC;
			
			if (graphicsDeviceName.ToLower().Contains("sgx") && SystemInfo.systemMemorySize < 2048) {
				textureCompression = TextureCompression.PVRTC;
			}else if (graphicsDeviceName.ToLower().Contains("adreno")) {
				textureCompression = TextureCompression.ATC;
			}else if (graphicsDeviceName.ToLower().Contains("tegra") || 
			           graphicsDeviceName.ToLower().Contains("geforce")) {
				textureCompression = TextureCompression.DXT;
            } else {
                textureCompression = TextureCompression.None;
            }

			return textureCompression;
		}

		public static string GetTextureCompressionSuffix() {
			return GetTextureCompressionSuffix(GetTextureCompression());
		}

		public static void SendDeviceInformation()
		{
			Dictionary<string, string> properties = new Dictionary<string, string>();
			properties.Add("DeviceModel", SystemInfo.deviceModel);
			properties.Add("DeviceName", SystemInfo.deviceName);
			properties.Add("RAM", SystemInfo.systemMemorySize.ToString());
			properties.Add("GPU", SystemInfo.graphicsDeviceName);
			properties.Add("GPUTex", GetTextureCompression().ToString());
			properties.Add("Resolution", string.Format("{0}x{1}", Screen.currentResolution.width, Screen.currentResolution.height));
			properties.Add("ExternalSD", StoragePlugin.IsUsingExternalSDCard() ? "True" : "False");
			properties.Add("ProcessorType", SystemInfo.processorType);
			properties.Add("ProcessorCores", SystemInfo.processorCount.ToString());

			AnalyticsManager.Instance.LogEvent("DeviceInfo", properties, 1, true);

			// Each property is also set as a Crashlytics key, so crash reports carry the same
			// device data.
			foreach (KeyValuePair<string, string> kvp in properties)
				CrashlyticsPlugin.SetString(kvp.Key, kvp.Value);
		}

		public static bool UseHighResolutionVideos() {
			// -1 means no choice is stored yet. The first call decides from DeviceResolutionLevel
			// and saves 1 or 0, so later calls return the stored choice even if the screen
			// changes.
			int keyHighQuality = PlayerPrefs.GetInt("UseHighQualityVideos", -1);
			if (keyHighQuality == -1) {
				// hasn't considered to use high or normal video quality yet
				if (PortabilityConstraints.DeviceResolutionLevel() == 3) {
					// 720p
					PlayerPrefs.SetInt("UseHighQualityVideos", 1);
					PlayerPrefs.Save();
					return true;
				}
				PlayerPrefs.SetInt("UseHighQualityVideos", 0);
				PlayerPrefs.Save();
				return false;
			}
			return (keyHighQuality == 1);
		}

		/// <summary>
		/// Divides the longer side by the shorter, so orientation does not matter; for example,
		/// 1920x1080 gives about 1.78.
		/// </summary>
		public static float AspectRatio(){
			float width = Mathf.Max(Screen.width, Screen.height);
			float height = Mathf.Min(Screen.width, Screen.height);
			return width / height;
		}
	}
}
