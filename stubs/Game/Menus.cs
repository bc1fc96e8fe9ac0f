// Stand-in for the game's menu classes: launch, main and pause menus, lobby slots, settings,
// key binds and save-file slots, each writing the game's English text into its UI.
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public enum SettingsOptionType { FullscreenType, MicDevice, Framerate }

public class SaveFileUISlot : MonoBehaviour
{
    void OnEnable() { }
    public void SetChallengeFileSettings() { }
}

public class PreInitSceneScript : MonoBehaviour
{
    void Start() { }
    public void PressContinueButton() { }
    public void SkipToFinalSetting() { }
}

public class MenuManager : MonoBehaviour
{
    void Start() { }
    public void DisplayMenuNotification(string notificationText, string buttonText) { }
    public void StartAClient() { }
    public void StartHosting() { }
    public void HostSetLobbyPublic(bool setPublic = false) { }
    public void DisplayLeaderboardSlots() { }
    IEnumerator GetLeaderboardForChallenge() { yield break; }
    IEnumerator delayedStartScene() { yield break; }
}

public class QuickMenuManager : MonoBehaviour
{
    public GameObject menuContainer, settingsPanel, KeybindsPanel, playerListPanel;
    void Start() { }
    public void KickUserFromServer(int playerObjId) { }
}

public class LobbySlot : MonoBehaviour
{
    public TextMeshProUGUI LobbyName, playerCount;
    void Awake() { }
    public void OnLobbyDataRefresh() { }
}

public class SteamLobbyManager : MonoBehaviour
{
    IEnumerator LoadServerList() { yield break; }
}

public class IngamePlayerSettings : MonoBehaviour
{
    public void SetSettingsOptionsText(SettingsOptionType optionType, string setToText) { }
    public void RefreshAndDisplayCurrentMicrophone(bool saveResult = true) { }
    public void SwitchMicrophoneSetting() { }
    public void SetMicPushToTalk() { }
    public void UpdateMicPushToTalkButton() { }
    public void SetChangesNotAppliedTextVisible(bool visible = true) { }
}

public class SettingsOption : MonoBehaviour
{
    public void ToggleEnabledImage(int optionType) { }
}

public class RemappableKey
{
    public string ControlName;
}

public class KepRemapPanel : MonoBehaviour
{
    public List<RemappableKey> remappableKeys = new List<RemappableKey>();
    public void LoadKeybindsUI() { }
}
