using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Syvelix.BravaVo;
using UnityEngine;

/// The World and its videos: the HUD's texts, the day-cycle objects of the world scene,
/// the companion-app wagons and popups, the lullaby lamp, the Elvivo button and popup, and the
/// wagon scenes' day and night colours.
public static partial class Scenes
{
	static readonly Color Night = new Color(0.2f, 0.25f, 0.5f, 1f), Day = new Color(0.55f, 0.85f, 1f, 1f);

	static partial void WorldSetups()
	{
		AddParts("WagonVideosManager._specialOfferButton: ElvivoWagonButton");
		// The wagon shows or hides the Elvivo button itself, each time it is shown; the banner sits in
		// its own frame, which an Elvivo list hides.
		Blanks.Setups["WagonVideosManager"] = c => {
			WagonVideosManager wagon = (WagonVideosManager)c;
			wagon._specialOfferButton.tag = "NotDisable";
			wagon._bannerLocation.transform.SetParent(Blanks.Child(c.gameObject, "bannerFrame").transform);
		};
		// The button's variants: the default one and Brazil's Elvivo offer, with its own icon.
		AddParts("GoPremiumButtonModifierData._newIcon: prefab UIAnchor");
		Blanks.Setups["GoPremiumButton"] = c => {
			GoPremiumButtonModifierData[] modifiers = (GoPremiumButtonModifierData[])Blanks.Get(c, "_modifiers");
			Blanks.Set(modifiers[1], "_type", GoPremiumButtonModifierData.ModifierType.Elvivo);
			foreach (GoPremiumButtonModifierData modifier in modifiers)
			{
				Blanks.Set(modifier, "_titleKey", "GoPremiumButtonTitleKey");
				Blanks.Set(modifier, "_messageKey", "GoPremiumButtonMessageKey");
				foreach (string tint in new[] { "_backgroundTintColor", "_headerTextTintColor", "_footerTextTintColor" }) Blanks.Set(modifier, tint, Color.white);
			}
		};
		// The companion apps' wagons carry the ids that OpenAppAction holds for the two apps.
		Blanks.Setups["SkinnableTalviRixWagonController"] = c => {
			string app = (string)typeof(OpenAppAction).GetField(c.name.StartsWith("Party") ? "_appParty" : "_appStories", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
			Dictionary<string, string> values = ((Dictionary<string, Dictionary<string, string>>)Blanks.Get(new OpenAppAction(new Uri("bravavo://open_app/" + app), false), "_defaultApps"))[app];
			Blanks.Set(c, "_bundleId", values["bundle_id"]);
			Blanks.Set(c, "_applicationId", app);
			Blanks.Set(c, "_applicationUrlScheme", values["app_url"]);
			Blanks.Set(c, "_storeId", values["store_id"]);
		};
		Blanks.Setups["TalviRixAppPopup"] = c => {
			string app = c.name.Contains("Party") ? "TalviRixParty" : "TalviRixStories";
			Blanks.Set(c, "_ballonTextKey", app + "BalloonKey");
			Blanks.Set(c, "_audioId", app + "Balloon");
			Button(c, "GetButton", "OnGetPressed");
			Button(c, "CloseButton", "OnClosePressed");
		};
		// An Elvivo segment's wagon, and the banner and background of its video wagon, loaded by name.
		Engine.RegisterPrefab("ElvivoWagonClassic", () => {
			GameObject wagon = Wagon("ElvivoWagonClassic", "SkinnableVideoWagonController");
			Blanks.Add(wagon.GetComponent<SkinnableVideoWagonController>()._imageObject, "MeshRenderer");
			return wagon;
		});
		Engine.RegisterPrefab("ElvivoBanner", () => Blanks.Add(Engine.CreatePrefab("ElvivoBanner"), "ElvivoBannerController").gameObject);
		Engine.RegisterPrefab("ElvivoBackground", () => Engine.CreatePrefab("ElvivoBackground"));
		Blanks.Setups["ElvivoBannerController"] = c => {
			Blanks.Set(c, "url", _host + "bravavo_unity/elvivo/index.html");
			Button(c, "LearnMoreButton", "OnLearnMoreClicked");
		};
		Blanks.Setups["ElvivoPopup"] = c => {
			Blanks.Set(c, "_url", _host + "bravavo_unity/elvivo/index.html");
			Button(c, "RedeemButton", "OnRedeemButtonClicked");
			Button(c, "StopButton", "OnStopNotificationButtonClicked");
			Button(c, "CloseButton", "OnCloseButtonClicked");
		};
		// Day and night: the video wagon's lights, the wagon scenes' and the lullaby room's colours.
		Blanks.Setups["SkinnableVideoWagonController"] = c => Blanks.Set(c, "_doubleStateElements", new[] { Lights() });
		Blanks.Setups["SkinnableSpineLocomotiveController"] = c => Blanks.Set(c, "_doubleStateElements", new[] { Lights() });
		Blanks.Setups["AWagonManager"] = c => { Blanks.Set(c, "_dayColor", Day); Blanks.Set(c, "_nightColor", Night); };
		// The lullaby room: the lamp hangs on its slot of the background and plays the lullabies.
		Blanks.Setups["SkinnableLullabyController"] = c => {
			GameObject lamp = Engine.CreatePrefab("LullabyLamp");
			Component player = Blanks.Add(lamp, "SkeletonAnimation", "BoxCollider", "SkinnableLullabyPlayer");
			Blanks.Set(player, "_songs", new[] { "Lullaby01", "Lullaby02", "Lullaby03" });
			Blanks.Set(player, "_lampOnAnimation", "lamp_on");
			Blanks.Set(player, "_lampOffAnimation", "lamp_off");
			Blanks.Set(player, "_lampSound", "LullabyLamp");
			SkinnableLullabyController.LullabyObject lampObject = new SkinnableLullabyController.LullabyObject();
			Blanks.Set(lampObject, "_slotName", "lamp");
			Blanks.Set(lampObject, "_prefab", lamp);
			Blanks.Set(c, "_lullabyObjects", new[] { lampObject });
			Blanks.Set(c, "_lampSlot", "lamp");
			Blanks.Set(c, "_backgroundAspectRatio", 16f / 9f);
			((Camera)Blanks.Get(c, "_camera")).transform.position = new Vector3(0, 0, -10);	// in front of the room, looking in
			Blanks.Set(c, "_dayColor", Day);
			Blanks.Set(c, "_nightColor", Night);
		};
	}

	static DoubleStateAttachments Lights()
	{
		return new DoubleStateAttachments { _slotName = "lights", _state1 = "lights_on", _state2 = "lights_off" };
	}

	/// The world's day-cycle objects: the sky's clouds and stars, the mountains, the layers (hills
	/// that darken, a day sky and a night sky that swap) and the light.
	static void WorldDayCycle(GameObject root)
	{
		SkyController sky = Blanks.Child(root, "Sky").AddComponent<SkyController>();
		sky._cloudPrefab = Circling("Cloud", "SpriteRenderer");
		sky._stars = new[] { 1, 2, 3 }.Select(i => Blanks.Add(Blanks.Child(sky.gameObject, "Star" + i), "SpriteRenderer").gameObject).ToArray();
		Blanks.Fill(sky);
		MountainsController mountains = Blanks.Child(root, "Mountains").AddComponent<MountainsController>();
		mountains._mountainPrefab = Circling("Mountain", "SpriteRenderer");
		Blanks.Fill(mountains);

		LayerManager layers = Blanks.Child(root, "LayerManager").AddComponent<LayerManager>();
		layers._worldLayers = new[] { Layer(layers, "Hills", "SpriteRenderer", "CircleController", "DayCycleColorController") };
		layers._dayLayers = new[] { Layer(layers, "DaySky", "WorldBackground") };
		layers._nightLayers = new[] { Layer(layers, "NightSky", "WorldBackground") };
		Blanks.Add(Blanks.Child(root, "Light"), "UITexture", "LightController");
	}

	/// A prefab that the code places on a circle itself.
	static GameObject Circling(string name, params string[] components)
	{
		GameObject prefab = Engine.CreatePrefab(name);
		Blanks.Add(prefab, components);
		Blanks.Add(prefab, "CircleController");
		prefab.GetComponent<CircleController>()._autoInitialize = false;
		return prefab;
	}

	static LayerController Layer(LayerManager manager, string name, params string[] components)
	{
		GameObject prefab = Engine.CreatePrefab(name);
		Blanks.Add(prefab, components);
		if (prefab.GetComponent<DayCycleColorController>() != null) prefab.GetComponent<DayCycleColorController>()._nightColor = Night;
		if (prefab.GetComponent<WorldBackground>() != null) prefab.GetComponent<WorldBackground>()._stripes = new[] {
			new WorldBackground.Stripe { _color = name == "NightSky" ? Night : Day, _height = 1f }, new WorldBackground.Stripe { _color = Color.white, _height = 0f } };
		WorldLayer layer = (WorldLayer)ScriptableObject.CreateInstance(typeof(WorldLayer));
		layer._layerObject = prefab;
		LayerController controller = Blanks.Child(manager.gameObject, name + "Layer").AddComponent<LayerController>();
		controller._worldLayer = layer;
		return controller;
	}
}
