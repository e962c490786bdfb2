// The HUD's service buttons and their dialogs in the scenes the host builds (see Scenes.cs): cloud save
// settings, the settings panel (sound, music, tap to confirm, child mode behind its parental gate), the store
// button, rate the app, the ad offer, the help button's mail pip; in a level the dragon book button and the
// dragon naming dialog's text field.
using System;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// The world map's service buttons, as the scene wires them: the cloud button opens the cloud save
	/// settings; the settings panel's toggles flip and hand their state to the setting, and its child mode
	/// button opens the child mode dialog, whose toggle asks for the spoken code; the store button; the rate
	/// button opens the rate dialog; the ad offer; the help button's mail pip.
	/// </summary>
	static void MapServices(GameObject ui, WorldMap_UIEventHandler handler)
	{
		Modal_CloudSaveSettings cloud = (Modal_CloudSaveSettings)Part(handler, typeof(Modal_CloudSaveSettings), "CloudSaveSettingsModal", 1, true);
		Button(UnityEngine.Object.FindObjectOfType<HUD_Button_CloudSettings>().gameObject, cloud, "Show");

		GameObject settings = Child<UIWidget>(ui, "SettingsPanel").gameObject;
		SettingToggle(settings, "SoundToggle", Singleton<AudioManager>.Instance.IsSoundOn, on => Singleton<AudioManager>.Instance.SoundToggled(on));
		SettingToggle(settings, "MusicToggle", Singleton<MusicManager>.Instance.IsMusicOn, on => Singleton<MusicManager>.Instance.MusicToggled(on));
		SettingToggle(settings, "TapConfirmToggle", Game.TapConfirmSettingOn, on => Game.TapConfirmSettingOn = on);
		Modal_ChildModeToggle gate = (Modal_ChildModeToggle)Part(handler, typeof(Modal_ChildModeToggle), "Modal_ChildModeToggle", 1, true);
		gate.m_input = Child<UIInput>(gate.gameObject, "CodeInput");
		gate.m_input.label = Child<UILabel>(gate.m_input.gameObject, "Label");
		gate.m_input.onSubmit.Add(new EventDelegate(gate, "TryEnterValidCode"));
		Button(gate.gameObject, "CloseButton", gate, "ClosePressed");
		Modal_ChildModeEntry entry = (Modal_ChildModeEntry)Part(handler, typeof(Modal_ChildModeEntry), "Modal_ChildModeEntry", 1, true);
		entry.m_childModeToggleTransitioner = gate.m_transitioner;
		Button(entry.gameObject, "ToggleButton", entry, "TogglePressed");
		Button(entry.gameObject, "CloseButton", entry, "ClosePressed");
		Child<UIButton>(settings, "ChildModeButton").onClick.Add(new EventDelegate(() => entry.m_transitioner.Show()));

		Component_NGUI_PremiumPurchaseButton store = Child<Component_NGUI_PremiumPurchaseButton>(ui, "PremiumPurchaseButton");
		store.m_button = Button(store.gameObject, store, "Event_Tapped");
		store.m_childLockIcon = Child<UISprite>(store.gameObject, "ChildLockIcon").gameObject;

		Component_NGUI_ModalRateApp rate = (Component_NGUI_ModalRateApp)Part(handler, typeof(Component_NGUI_ModalRateApp), "ModalRateApp", 1, true);
		handler.RateButton = Button(ui, "RateButton", rate, "Show").gameObject;

		HUD_Button_Ad ad = Child<HUD_Button_Ad>(ui, "HUD_Button_Ad");
		ad.PossibleRewardPrefabs = new[] { PrefabDB.GetPrefab(Globals.k_DEFAULT_EGG) };
		Button(ad.gameObject, ad, "Event_Pressed");

		GameObject help = Child<UIWidget>(ui, "HelpButton").gameObject;
		Child<UISprite>(Child<HUD_HelpshiftMailPip>(help, "MailPip").gameObject, "Pip");
	}

	/// <summary>A settings toggle: its button flips it, then hands its new state to the setting.</summary>
	static ToggleButton SettingToggle(GameObject panel, string name, bool isOn, Action<bool> setting)
	{
		ToggleButton toggle = Child<ToggleButton>(panel, name);
		toggle.m_buttonSpriteOn = Child<UISprite>(toggle.gameObject, "On").gameObject;
		toggle.m_buttonSpriteOff = Child<UISprite>(toggle.gameObject, "Off").gameObject;
		toggle.m_text = Child<UILabel>(toggle.gameObject, "Label");
		toggle.OnText = "Script/On";
		toggle.OffText = "Script/Off";
		toggle.Turn(isOn);
		UIButton button = Button(toggle.gameObject, toggle, "Event_ToggledByUIButton");
		button.onClick.Add(new EventDelegate(() => setting(toggle.isOn)));
		return toggle;
	}

	/// <summary>
	/// The level's dragon book button, and the dragon naming dialog's text field (the label it reads is the
	/// field's own label).
	/// </summary>
	static void LevelServices(GameObject ui, InLevel_UIEventHandler handler)
	{
		handler.Obj_DragonBookButton = Button(ui, "DragonBookButton", handler.Modal_DragonBook, "DragonBookButtonPressed").gameObject;
		Modal_SetDragonName naming = handler.ModalSetDragonName;
		naming.m_input = Child<UIInput>(naming.gameObject, "NameInput");
		naming.m_input.label = naming.m_nameInputText = Child<UILabel>(naming.m_input.gameObject, "Label");
		Button(naming.gameObject, "OkayButton", naming, "Event_OkayPressed");
		Button(naming.gameObject, "CloseButton", naming, "Event_ClosePressed");
	}
}
