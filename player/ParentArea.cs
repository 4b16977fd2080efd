using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// The parent area's prefab values: the parent menu's buttons, the settings rows, the feedback
/// screen, the alerts and the legal texts.
public static partial class Scenes
{
	static partial void ParentAreaSetups()
	{
		// An alert sizes its background sprite; a legal text scrolls its pages in its panel.
		AddParts("AlertPopup._backgroundTransform: UISprite", "LegalTextPopup._scrollableText: UIPanel UIScrollView");

		// The parent menu slides between its two positions (mirrored to the left edge by its Awake;
		// a drag past the threshold opens it) and holds its four buttons, each with its collider and
		// one sprite pair per state (the volume button two: sound on and muted).
		Blanks.Setups["ParentMenu"] = c => {
			ParentMenu menu = (ParentMenu)c;
			menu.retractedPositionX = 7f;
			menu.expandedPositionX = 5f;
			menu.thresholdX = 6f;
			menu.speed = 4f;
			foreach (string name in new[] { "SettingsButton", "FeedbackButton", "VolumeButton", "DownloadButton" })
			{
				GameObject go = Blanks.Child(c.gameObject, name);
				Component button = go.AddComponent(Blanks.GameType(name));
				go.AddComponent<BoxCollider>();
				if (button is GraphicalButton)
					((GraphicalButton)button).sprites = Enumerable.Range(0, button is VolumeButton ? 2 : 1)
						.Select(i => (GraphicalButton.SpritePair)Pair(typeof(GraphicalButton.SpritePair), go, i.ToString())).ToArray();
				else
				{
					Type pair = typeof(DualStateButton).GetNestedType("SpritePair", BindingFlags.NonPublic);
					Blanks.Set(button, "PairOn", Pair(pair, go, "On"));
					Blanks.Set(button, "PairOff", Pair(pair, go, "Off"));
				}
				Blanks.Fill(button);
			}
		};

		// The settings screen's list: every SettingsItem row that src/ writes for it (each hides
		// itself by its own rule), under the list's scroll view; the French screen also holds the
		// cancel and service information rows. Rows that leave the screen use its back button, and
		// the Help row's hold drives the screen's secret button.
		Blanks.Setups["SettingsScreenContentController"] = c => {
			SettingsScreen screen = c.transform.parent.GetComponent<SettingsScreen>();
			screen._secretScreenController.MAX_HOLD_SECONDS = 3;
			GameObject list = ((SettingsScreenContentController)c)._listDraggablePanel.gameObject;
			Blanks.Set(c, "_itemsCfg", typeof(SettingsItem).Assembly.GetTypes()
				.Where(type => type.IsSubclassOf(typeof(SettingsItem)) && type.Name.StartsWith("ListItem")).OrderBy(type => type.Name)
				.Select(type => {
					SettingsScreenContentController.SettingsItemCfg item = new SettingsScreenContentController.SettingsItemCfg();
					Component row = Blanks.Child(list, type.Name).AddComponent(type);
					if (Blanks.FieldOf(type, "_settingsBackButton") != null) Blanks.Set(row, "_settingsBackButton", screen._backButtonController._button);
					if (row is ListItemSupport) ((ListItemSupport)row)._secretScreenController = screen._secretScreenController;
					Blanks.Fill(row);
					if (row is ListItemIsSubscribedPanel)
					{
						ListItemIsSubscribedPanel panel = (ListItemIsSubscribedPanel)row;
						foreach (Component part in new Component[] { panel._button, panel._buttonText }) part.transform.SetParent(panel._buttonContainer.transform);
						foreach (Component part in new Component[] { panel._statusLabel, panel._statusContent }) part.transform.SetParent(panel._statusContainer.transform);
					}
					Blanks.Set(item, "_settingItem", row);
					Blanks.Set(item, "_itemHeight", 120);
					return item;
				}).ToArray());
			if (screen.name == "FortumoFRSettingsScreen")
				foreach (string type in new[] { "ListItemCancelInfo", "ListItemInfoService" }) Blanks.Add(Blanks.Child(list, type), type);
		};

		// The feedback screen's two rating questions, each with its five score buttons (1 to 5),
		// and the e-mail row: its e-mail and comment inputs show their text in its labels (in place of
		// the input's own blank label).
		Blanks.Setups["FeedbackScreen"] = c => {
			FeedbackScreen feedback = (FeedbackScreen)c;
			Blanks.Set(feedback._likeAppItem, "_titleKey", "FeedbackLikeApp");
			Blanks.Set(feedback._recommendUsItem, "_titleKey", "FeedbackRecommend");
			foreach (ListItemAvaliation item in new[] { feedback._likeAppItem, feedback._recommendUsItem })
				for (int i = 0; i < item._buttons.Length; i++) item._buttons[i]._identifier = i + 1;
			ListItemEmail email = feedback._emailItem;
			UIInput comment = (UIInput)Blanks.Add(Blanks.Child(email.gameObject, "msgInput"), "UIInput");
			email._emailInput.label.gameObject.SetActive(false);
			foreach (UIInput input in new[] { email._emailInput, comment })
			{
				input.label = input == comment ? email._msg : email._email;
				input.label.transform.SetParent(input.transform);
			}
		};

		// The legal text popups, their buttons' labels on the buttons: the terms (their scrollable
		// text unused, so off) and the French cancel and service information (no buttons), each
		// with its text.
		Blanks.Setups["LegalTextPopup"] = c => {
			LegalTextPopup popup = (LegalTextPopup)c;
			popup._agreeButtonLabel.transform.SetParent(popup._agreeButton.transform);
			popup._disagreeButtonLabel.transform.SetParent(popup._disagreeButton.transform);
			if (popup.name == "LegalTextPopup")
			{
				popup._scrollableText.gameObject.SetActive(false);
				((UILabel)Blanks.Add(Blanks.Child(c.gameObject, "text"), "UILabel")).text = LegalText("Terms.txt");
				return;
			}
			popup._type = LegalTextPopup.LegalTextType.LegalFortumoFr;
			popup._legalTextFortumoFr = new TextAsset(LegalText(popup.name == "FortumoFRCancelInfo" ? "CancelInfoFR.txt" : "InfoServiceFR.txt"));
			foreach (Clickable button in new[] { popup._agreeButton, popup._disagreeButton }) button.gameObject.SetActive(false);
			popup._agreeButton = popup._disagreeButton = null;
		};
	}

	/// A button's pair of sprites (normal and pressed) for one state.
	static object Pair(Type type, GameObject button, string state)
	{
		object pair = Activator.CreateInstance(type, true);
		Blanks.Set(pair, "normal", Blanks.Child(button, "normal" + state).AddComponent<UISprite>());
		Blanks.Set(pair, "pressed", Blanks.Child(button, "pressed" + state).AddComponent<UISprite>());
		return pair;
	}

	static string LegalText(string file) { return File.ReadAllText(Path.Combine(AssetLoader.Folder, "LegalTexts", file)); }
}
