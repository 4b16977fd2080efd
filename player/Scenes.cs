using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// The scenes of ScenesList, built as their scene files would hold them: the root object(s) with
/// their components, blanks for what the scene would reference (see Blanks), and the few values
/// the code needs. Objects are built inactive and switched on at the end, so every component has
/// its fields before its Awake runs.
public static partial class Scenes
{
	/// The managers of the EntryPoint scene, one object each (named after the class, as the Android
	/// side addresses them), woken in this order: a manager's Awake finds (FindObjectOfType) only
	/// those woken before it. A type the game lacks is reported and skipped.
	static readonly string[] Managers = {
		"AnalyticsManager", "LocationProvider", "AudioManager", "DownloadManager", "AssetRequestManager",
		"MainContentController", "BundlesManager", "ZipManager", "ContentTextureManager", "DayCycleManager",
		"ShaderManager", "Syvelix.BravaVo.SVMClient", "PartnerManager", "GoogleIABManager", "CarrierIABManager",
		"KiwiPurchaseManager", "KiwiPurchaseCybenoArManager", "SubscriptionManager", "KiwiManager", "LoginManager",
		"FreeTimeManager", "IncentivePolicyManager", "PushNotificationManager", "ReferralManager", "ScenarioManager",
		"VideoManager", "FlurryManager", "WebViewPlugin", "WindowsManager", "UrlSchemeManager", "SkinManager", "SceneManager" };

	static readonly string[] HudButtons = {
		"ParentMenu", "TalviRixButton", "ShopCartButton", "RandomTvButton", "GoPremiumButton", "SwitchSkinButton" };

	/// What the scenes' objects carry for the code that reaches them (see Blanks.Parts), one line per
	/// set of fields: "Type._field _field2...: parts". WindowsManager's popups: the popup component
	/// its Show method takes from the prefab.
	static readonly string[] ObjectParts = {
		"VideoBoxController._thumb _playIcon _addIcon _downloadingIcon _lockIcon: UISprite",
		"VideoGroupBoxController._thumb: UISprite",
		"AWagonManager._root: UIRoot", "InformationPopup._clickable: BoxCollider",
		"VideoWagonTutorialPopup._textKey _soundId: VideoWagonTutorial",
		"ParentalGateOrangePopup._keys: 9", "ListItemAvaliation._buttons: 5",
		"SubscriptionPopupNGUI._singleButton _dualButton01 _dualButton02 _tripleButton01 _tripleButton02 _tripleButton03: SubscriptionButtonWhite",
		"WindowsManager._accountSettingsPopupPrefab: AccountSettingsBluePopup",
		"WindowsManager._blueAlertPopupOneButtonPrefab _orangeAlertPopupOneButtonPrefab: SubscriptionAlertPopupOneButton",
		"WindowsManager._carrierBillingSuccessBluePopupPrefab _carrierBillingSuccessOrangePopupPrefab _fortumoFRSuccessBluePopupPrefab: CarrierBillingSuccessPopup",
		"WindowsManager._carrierBillingPinNotReceivedOrangePopup: prefab CarrierBillingPinNotReceivedOrangePopup",
		"WindowsManager._subscriptionConfirmationBluePopup _subscriptionConfirmationOrangePopup: prefab SubscriptionConfirmationPopup",
		"WindowsManager._opinionHelpSupportSelectionScreen: prefab OpinionHelpSupportPopup",
		"WindowsManager._downloadResoucesPopupPrefab: DownloadingResourcesPopup",
		"WindowsManager._fortumoFRCancelInfoPrefab _fortumoFRInfoServicePrefab: LegalTextPopup",
		"WindowsManager._fortumoFRSettingsScreenPrefab: SettingsScreen",
		"WindowsManager._giftcardSuccessBluePopupPrefab: GiftcardSuccessPopup",
		"WindowsManager._optInBluePopupPrefab _optInOrangePopupPrefab: OptInPopup",
		"WindowsManager._orlandoPromotionAccountPopupPrefab _orlandoPromotionHotsitePopupPrefab: OrlandoPromotionPopup",
		"WindowsManager._orlandoPromotionSubscriptionPopupPrefab: OrlandoPromotionSubscriptionPopup",
		"WindowsManager._platformSubscriptionPopupPrefab _christmasPlatformSubscriptionPopupPrefab: PlatformSubscriptionPopup",
		"WindowsManager._restoreSubscriptionPopupOrangePartnerPrefab: RestoreSubscriptionPopupOrangePartners",
		"WindowsManager._subscriptionPopupOrangeFortumoPrefab _subscriptionPopupOrangeGooglePlayPrefab: SubscriptionPopupOrange",
		"WindowsManager._subscriptionWhiteGoogleAndPartnerPrefab: SubscriptionPopupWhiteGoogleAndPartner",
		"WindowsManager._talviRixPartyPopupPrefab _talviRixStoriesPopupPrefab: TalviRixAppPopup",
		"WindowsManager._talviRixPopupPrefab: TalviRix.TalviRixMenu",
		"WindowsManager._toastPopupPrefab: InformationPopup",
		"WindowsManager._videoWagonDownloadTutorialPopupPrefab _videoWagonStreamingTutorialPopupPrefab: VideoWagonTutorialPopup",
		"WindowsManager._waitingBluePopupPrefab _waitingOrangePopupPrefab: WaitingPopup",
	};

	static ScenesList _list;
	static string _host;

	/// Registers a builder for each scene of the list; host is the content server's base URL.
	public static void Register(ScenesList list, string host)
	{
		_list = list;
		_host = host;
		AddParts(ObjectParts);
		Setups();
		PlaygroundSetups();
		WorldSetups();
		ParentAreaSetups();
		SubscriptionSetups();
		CarrierSetups();
		foreach (SceneData scene in list.SceneData) Engine.RegisterScene(scene.Name, () => Build(scene));
	}

	/// Adds lines of ObjectParts' form to Blanks.Parts.
	static void AddParts(params string[] lines)
	{
		foreach (string line in lines)
		{
			string[] fields = line.Split(':')[0].Split(' '), parts = line.Split(':')[1].Trim().Split(' ');
			string type = fields[0].Split('.')[0];
			foreach (string field in fields) Blanks.Parts[type + "." + field.Split('.').Last()] = parts;
		}
	}

	// Each area's parts and hand-set values, in a file of its own (Playground.cs, WorldScene.cs, ...).
	static partial void PlaygroundSetups();
	static partial void WorldSetups();
	static partial void ParentAreaSetups();
	static partial void SubscriptionSetups();
	static partial void CarrierSetups();

	/// The values the scenes' prefabs are given by hand.
	static void Setups()
	{
		// The apps menu: a button for each app of the apps list (two).
		Blanks.Setups["TalviRixMenu"] = c => { for (int i = 1; i <= 2; i++) Blanks.Add(Blanks.Child(c.gameObject, "App" + i), "Animation", "TalviRix.TalviRixAppButton"); };
		// A popup is drawn by the NGUI panel on its root.
		Blanks.Setups["AbstractPopup"] = c => { if (c.GetComponent<UIPanel>() == null) c.gameObject.AddComponent<UIPanel>(); };
		// A subscription popup's price buttons sit in their layout's group (single, dual, triple).
		Blanks.Setups["SubscriptionPopupNGUI"] = c => {
			SubscriptionPopupNGUI popup = (SubscriptionPopupNGUI)c;
			popup._singleButton.transform.SetParent(popup._singleButtonGroup.transform);
			foreach (SubscriptionButton b in new[] { popup._dualButton01, popup._dualButton02 }) b.transform.SetParent(popup._dualButtonGroup.transform);
			foreach (SubscriptionButton b in new[] { popup._tripleButton01, popup._tripleButton02, popup._tripleButton03 }) b.transform.SetParent(popup._tripleButtonGroup.transform);
		};
		// The parental gate's number keys, Key1 to Key9, each giving its number.
		Blanks.Setups["ParentalGateOrangePopup"] = c => {
			List<ParentalButton> keys = ((ParentalGateOrangePopup)c)._keys;
			for (int i = 0; i < keys.Count; i++) { keys[i]._input = i + 1; keys[i].name = "Key" + (i + 1); keys[i]._buttonLabel.text = (i + 1).ToString(); }
		};
	}

	/// The component that runs each of the other scenes (the games: NAMEController).
	static readonly Dictionary<SceneData.SceneCategory, string> Controllers = new Dictionary<SceneData.SceneCategory, string> {
		{ SceneData.SceneCategory.Loader, "LoaderManager" }, { SceneData.SceneCategory.Playground, "SkinnablePlaygroundController" },
		{ SceneData.SceneCategory.VideoWagon, "WagonVideosManager" }, { SceneData.SceneCategory.VideoGroupWagon, "WagonGroupManager" },
		{ SceneData.SceneCategory.Lullaby, "SkinnableLullabyController" }, { SceneData.SceneCategory.SkinChange, null } };

	static void Build(SceneData scene)
	{
		if (scene.Category == SceneData.SceneCategory.EntryPoint) EntryPoint();
		else if (scene.Category == SceneData.SceneCategory.LocalizedAudio) LocalizedAudio(scene.Name);
		else if (scene.Category == SceneData.SceneCategory.World) World(scene.Name);
		else
		{
			string controller;
			if (!Controllers.TryGetValue(scene.Category, out controller)) controller = scene.Category + "Controller";
			Scene(scene.Name, scene.Category == SceneData.SceneCategory.Loader, root => { if (controller != null) Blanks.Add(Blanks.Child(root, controller), controller); });
		}
	}

	static void EntryPoint()
	{
		List<GameObject> objects = new List<GameObject>();
		foreach (string name in Managers)
		{
			Type type = Blanks.GameType(name);
			if (type == null || !typeof(MonoBehaviour).IsAssignableFrom(type)) { Debug.LogWarning("[Player] no manager " + name); continue; }
			GameObject go = new GameObject(type.Name);
			go.SetActive(false);
			Blanks.Fill(go.AddComponent(type));
			objects.Add(go);
		}
		T Get<T>() { return objects.Select(go => go.GetComponent<T>()).First(c => c != null); }

		Blanks.Set(Get<SceneManager>(), "_scenesList", _list);
		Get<SceneManager>().gameObject.AddComponent<UIRoot>();	// the UI root the popups measure the screen by
		LocationProvider location = Get<LocationProvider>();
		location._supportedLocations = AssetLoader.Load<SupportedLocations>();
		location._supportedCarrierBillingLocations = AssetLoader.Load<SupportedCarrierBillingLocations>();
		location._localizationData = AssetLoader.Load<LocalizationData>();
		location._charactersToPreload = AssetLoader.Load<FontCharacters>();
		// The asset hosts (settings beside _useStageHost) point at the content server.
		Get<BundlesManager>()._productionHost = _host;
		Get<ZipManager>()._productionHost = _host;
		foreach (string queue in new[] { "_downloadQueue", "_imageDownloadQueue", "_readQueue" })
			Blanks.Set(Blanks.Get(Get<AssetRequestManager>(), queue), "_requestExecutionLimit", 4);

		foreach (GameObject go in objects) go.SetActive(true);
	}

	/// A language's voices: no SceneController, the collection registers itself with AudioManager.
	static void LocalizedAudio(string name)
	{
		GameObject root = new GameObject(name);
		root.SetActive(false);
		AssetLoader.Fill(root.AddComponent<LocalizedAudioDataCollection>(), "AudioDataCollection");
		root.SetActive(true);
	}

	/// A scene root: the SceneController named after the scene, with the scene's sounds.
	static void Scene(string name, bool deleteOnChangeScene, Action<GameObject> content)
	{
		GameObject root = new GameObject(name);
		root.SetActive(false);
		SceneController controller = root.AddComponent<SceneController>();
		controller.Name = name;
		controller.DeleteOnChangeScene = deleteOnChangeScene;
		controller._audioDataCollection = root.AddComponent<AudioDataCollection>();
		AssetLoader.Fill(controller._audioDataCollection, "AudioDataCollection");
		content(root);
		Blanks.Fill(controller);
		root.SetActive(true);
	}

	/// The world: its manager (the drag surface), the track pivot, the HUD buttons (each under its
	/// anchor), the zooming camera, the train (a wagon per segment, from the prefabs) and the
	/// parachute intro, which drives the train in and starts the world.
	static void World(string name)
	{
		Scene(name, false, root =>
		{
			Blanks.Add(Blanks.Child(root, "WorldManager"), "WorldManager");
			Blanks.Child(root, "WorldLayersPivot");
			WorldDayCycle(root);

			GameObject hud = Blanks.Child(root, "WorldHUD");
			Blanks.Add(hud, "UIPanel");
			foreach (string button in HudButtons)
			{
				GameObject anchor = Blanks.Child(hud, button + "Anchor");
				Blanks.Add(anchor, "UIAnchor");
				GameObject go = Blanks.Child(anchor, button);
				Blanks.Add(go, "UIWidget");
				Component c = go.AddComponent(Blanks.GameType(button));
				if (c is RandomTvButton) ((RandomTvButton)c)._anchor = anchor.GetComponent<UIAnchor>();
				if (c is GoPremiumButton) Blanks.Set(c, "_modifiers", Blanks.Many(typeof(GoPremiumButtonModifierData), 2, "modifier", go));
				Blanks.Fill(c);
			}

			GameObject camera = Blanks.Child(root, "WorldCamera");
			Blanks.Add(camera, "Camera", "Animation", "WorldCameraController");
			camera.tag = "MainCamera";
			camera.transform.position = new Vector3(0, 2, 0);	// where the parachute intro starts its descent

			SkinnableLocomotiveController train = Blanks.Child(root, "Train").AddComponent<SkinnableLocomotiveController>();
			train._locomotivePrefab = Wagon("LocomotiveClassic", "WagonController", "SkeletonAnimation", "Syvelix.BravaVo.SkinnableSpineLocomotiveController");
			train._wagonPrefab = Wagon("VideoWagonClassic", "SkinnableVideoWagonController");
			Blanks.Add(train._wagonPrefab.GetComponent<SkinnableVideoWagonController>()._imageObject, "MeshRenderer");
			train._playgroundPrefab = Wagon("PlaygroundClassic", "SkinnablePlaygroundWagonController");
			train._lullabyPrefab = Wagon("LullabyClassic", "SkinnableLullabyWagonController");
			train._partyPrefab = Wagon("PartyClassic", "SkinnableTalviRixWagonController");
			train._storiesPrefab = Wagon("StoriesClassic", "SkinnableTalviRixWagonController");
			train._rearPrefab = Wagon("RearClassic");
			Blanks.Fill(train);

			ParachuteController intro = (ParachuteController)Blanks.Add(Blanks.Child(root, "Parachute"), "ParachuteController");
			Blanks.Add(intro._lupi, "MeshRenderer");
			Blanks.Add(intro._background, "MeshRenderer");
		});
	}

	/// A wagon's skeleton (Spine's JSON): its front and rear connection bones a wagon's length apart.
	const string WagonSkeleton = "{\"bones\":[{\"name\":\"root\"},{\"name\":\"front_connection\",\"parent\":\"root\",\"x\":-300},"
		+ "{\"name\":\"rear_connection\",\"parent\":\"root\",\"x\":300}],\"slots\":[{\"name\":\"front_connection\",\"bone\":\"front_connection\"},"
		+ "{\"name\":\"rear_connection\",\"bone\":\"rear_connection\"}]}";

	/// A train piece: placed by the train on its circle (so it does not place itself), with its controller;
	/// a skinnable piece's skeleton has the wagon's skeleton data.
	static GameObject Wagon(string name, params string[] components)
	{
		GameObject prefab = Engine.CreatePrefab(name);
		CircleController circle = prefab.AddComponent<CircleController>();
		circle._autoInitialize = false;
		Blanks.Fill(circle);
		Blanks.Add(prefab, components);
		SkinnableWagonController wagon = prefab.GetComponent<SkinnableWagonController>();
		if (wagon != null)
		{
			wagon._skeletonAnimation.skeletonDataAsset = (SkeletonDataAsset)ScriptableObject.CreateInstance(typeof(SkeletonDataAsset));
			wagon._skeletonAnimation.skeletonDataAsset.skeletonJSON = new TextAsset(WagonSkeleton);
		}
		return prefab;
	}
}
