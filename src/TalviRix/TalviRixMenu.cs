using System.Collections;
using System.Collections.Generic;
using System.IO;
using MiniJSON;
using UnityEngine;

namespace TalviRix
{
	/// <summary>
	/// The apps menu popup: one TalviRixAppButton per app of the studio. A tap highlights an app and
	/// fades the others; a second tap opens the app when it is installed, or its store page. The
	/// buttons take their apps from the downloaded list when there is one, e.g.
	/// [{"applicationId":"party","androidBundleId":"com.example.party","applicationUrlScheme":"party://game"}].
	/// </summary>
	public class TalviRixMenu : AbstractPopup
	{
		private const string AppLauncherClassName = "com.syvelix.bravavo.unityInterfaces.AppLauncherPluginUnityInterface";
		private const string StoreUrl = "market://details?id=";
		private const float ButtonOpenInterval = 0.1f;

		private static AndroidJavaClass _appLauncher;

		private TalviRixAppButton[] _buttons;
		private TalviRixAppButton _lastPressedButton;

		/// <summary>
		/// Set by whoever opens the menu, right after it is shown.
		/// </summary>
		public TalviRixAnalyticsInterface Analytics { get; set; }

		private static AndroidJavaClass AppLauncher
		{
			get
			{
				if (_appLauncher == null)
				{
					_appLauncher = new AndroidJavaClass(AppLauncherClassName);
				}
				return _appLauncher;
			}
		}

		public static bool IsAppInstalled(string bundleId)
		{
			return AppLauncher.CallStatic<bool>("isAppInstalled", bundleId);
		}

		/// <summary>
		/// Opens the installed app through its url scheme, or else the store page of storeId.
		/// </summary>
		public static void LaunchFromWagon(string bundleId, string applicationId, string applicationUrlScheme, string storeId)
		{
			Debug.Log("[TalviRixMenu] Launching " + applicationId);
			if (IsAppInstalled(bundleId))
			{
				AppLauncher.CallStatic("launchApp", bundleId, applicationUrlScheme);
			}
			else
			{
				Application.OpenURL(StoreUrl + storeId);
			}
		}

		public override IEnumerator Init()
		{
			// One frame passes first, so Analytics, set just after the menu opens, is in place.
			yield return null;

			_buttons = GetComponentsInChildren<TalviRixAppButton>(true);
			ApplyAppsList();
			for (int i = 0; i < _buttons.Length; i++)
			{
				TalviRixAppButton button = _buttons[i];
				button.alreadyDownloaded = IsAppInstalled(button.androidBundleId);
				button.launch += OnLaunch;
				button.clicked += OnButtonClicked;
				button.Open(i * ButtonOpenInterval);
			}

			if (Analytics != null)
			{
				Analytics.LogPKWorldPopupOpen();
			}
		}

		public override IEnumerator Exit()
		{
			foreach (TalviRixAppButton button in _buttons)
			{
				button.Close();
			}
			yield return null;
		}

		private void Update()
		{
			UpdateEscapeButton();
		}

		private void ApplyAppsList()
		{
			string path = TalviRixSettings.AppsListPath(TalviRixSettings.language);
			if (!File.Exists(path))
			{
				return;
			}

			List<object> apps = Json.Deserialize(File.ReadAllText(path)) as List<object>;
			if (apps == null)
			{
				Debug.LogWarning("[TalviRixMenu] Unreadable apps list: " + path);
				return;
			}

			for (int i = 0; i < apps.Count && i < _buttons.Length; i++)
			{
				Dictionary<string, object> app = apps[i] as Dictionary<string, object>;
				if (app != null)
				{
					_buttons[i].applicationId = DictionaryUtils.GetString(app, "applicationId");
					_buttons[i].androidBundleId = DictionaryUtils.GetString(app, "androidBundleId");
					_buttons[i].applicationUrlScheme = DictionaryUtils.GetString(app, "applicationUrlScheme");
					_buttons[i].balloonText = DictionaryUtils.GetString(app, "balloonText");
				}
			}
		}

		private void OnButtonClicked(TalviRixAppButton clickedButton)
		{
			foreach (TalviRixAppButton button in _buttons)
			{
				if (button != clickedButton)
				{
					button.OnOtherButtonClick(_lastPressedButton);
				}
			}
			_lastPressedButton = clickedButton;
		}

		private void OnLaunch(TalviRixAppButton button)
		{
			if (Analytics != null)
			{
				if (button.alreadyDownloaded)
					Analytics.LogPKWorldOpenApp(button.applicationId);
				else
					Analytics.LogPKWorldDownloadApp(button.applicationId);
			}
			// On Android the store knows an app by its package name.
			LaunchFromWagon(button.androidBundleId, button.applicationId, button.applicationUrlScheme, button.androidBundleId);
		}
	}
}
