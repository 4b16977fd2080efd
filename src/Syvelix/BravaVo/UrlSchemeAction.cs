using System;
using System.Collections;
using UnityEngine;

namespace Syvelix.BravaVo
{
	/// <summary>
	/// One deep link of the app's own url schemes. The host names the action and the path segments
	/// are its parameters, for example scheme://character/{id} or scheme://playground/{minigame}.
	/// </summary>
	public abstract class UrlSchemeAction
	{
		public enum ActionType
		{
			Playground,
			Subscription,
			PartnerFlow,
			OpenApp,
			OpenPopup,
			OpenUrl
		}

		// Indexed links take the Android app form, with the package named after the link's scheme:
		// android-app://com.syvelix.{scheme}/{scheme}/{host}{path}
		private const string AppIndexingFormat = "android-app://com.syvelix.{0}/{0}/{1}{2}";

		protected Uri _uri;
		// The path segments of the link, "/" first, each but the last keeping its trailing slash.
		protected string[] _parameters;
		protected ActionType _type;
		// True when the link came with the app's launch, before the first scene was shown.
		protected bool _launch;

		protected UrlSchemeAction(Uri uriAddress, bool launch)
		{
			_uri = uriAddress;
			_launch = launch;
			_parameters = uriAddress != null ? uriAddress.Segments : new string[0];
		}

		public abstract bool CanExecute();

		public abstract IEnumerator Execute();

		protected abstract void AppIndexing();

		/// <summary>
		/// Maps a link to its action by host. A link that does not parse or names no known host gets
		/// an action that never executes, so callers can always ask it CanExecute.
		/// </summary>
		public static UrlSchemeAction BuildAction(string url, bool launch)
		{
			Uri uri;
			if (string.IsNullOrEmpty(url) || !Uri.TryCreate(url, UriKind.Absolute, out uri)) {
				Debug.LogWarning("[UrlSchemeAction] Invalid url: " + url);
				return new NoAction(null, launch);
			}

			try {
				switch (uri.Host) {
					case "character":				return new CharacterAction(uri, launch);
					case "chest":					return new CharacterChestAction(uri, launch);
					case "group":					return new GroupAction(uri, launch);
					case "playground":				return new PlaygroundAction(uri, launch);
					case "lullaby":					return new LullabyAction(uri, launch);
					case "settings":				return new SettingsAction(uri, launch);
					case "feedback":				return new FeedbackAction(uri, launch);
					case "open_popup":				return new OpenPopupAction(uri, launch);
					case "open_url":				return new OpenUrlAction(uri, launch);
					case "open_app":				return new OpenAppAction(uri, launch);
					case "subscription":			return new SubscriptionFlowAction(uri, launch);
					case "carrier_subscription":	return new CarrierSubscriptionFlowAction(uri, launch);
					case "partner":					return new PartnerFlowAction(uri, launch);
					case "promocode":				return new PromocodeAction(uri, launch);
					case "signin":					return new SigninAction(uri, launch);
					case "signup":					return new SignupAction(uri, launch);
					case "logout":					return new LogoutAction(uri, launch);
				}
			} catch (Exception ex) {
				Debug.LogError("[UrlSchemeAction] Could not build action for " + url + ": " + ex.Message);
				return new NoAction(uri, launch);
			}

			Debug.LogWarning("[UrlSchemeAction] Unknown host '" + uri.Host + "' in url: " + url);
			return new NoAction(uri, launch);
		}

		/// <summary>
		/// No popup or screen is open in the WindowsManager.
		/// </summary>
		protected bool HasNoPendingWindow()
		{
			return WindowsManager.Instance.GetStackSize() == 0;
		}

		/// <summary>
		/// A link that launched the app gives way to the scenario's own popups on open.
		/// </summary>
		protected bool HasNoScenarioConflict()
		{
			ScenarioManager scenarioManager = ScenarioManager.Instance;
			return !_launch || scenarioManager == null || !scenarioManager.IsScenarioReady() || !scenarioManager.HasOpenAction();
		}

		/// <summary>
		/// Brings the world scene back when another scene is showing, then waits until it is loaded.
		/// </summary>
		protected IEnumerator WaitIfIsNotWorldScene()
		{
			SceneManager sceneManager = SceneManager.Instance;
			if (sceneManager.CurrentScene != SceneData.SceneCategory.World && !SceneManager.IsLoading) {
				sceneManager.LoadScene(SceneData.SceneCategory.World, true);
			}

			while (sceneManager.CurrentScene != SceneData.SceneCategory.World || SceneManager.IsLoading) {
				yield return null;
			}
		}

		/// <summary>
		/// The link in the form app indexing takes, e.g. scheme://character/abc becomes
		/// android-app://com.syvelix.scheme/scheme/character/abc.
		/// </summary>
		protected Uri UriFormatedByScheme()
		{
			string path = _uri.AbsolutePath.TrimEnd('/');
			return new Uri(string.Format(AppIndexingFormat, _uri.Scheme, _uri.Host, path));
		}

		/// <summary>
		/// Stands for a link no action handles: it never executes.
		/// </summary>
		private class NoAction : UrlSchemeAction
		{
			public NoAction(Uri uriAddress, bool launch) : base(uriAddress, launch)
			{
			}

			public override bool CanExecute()
			{
				return false;
			}

			public override IEnumerator Execute()
			{
				yield break;
			}

			protected override void AppIndexing()
			{
			}
		}
	}
}
