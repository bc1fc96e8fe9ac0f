// Stand-in for the game's menu classes: launch, main and pause menus, lobby slots, settings,
// key binds and save-file slots, each writing the game's English text into its UI.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using TMPro;
using UnityEngine;

/// <summary>
/// Menu behaviours that write fixed English strings or formatted numbers into their TextMeshProUGUI
/// fields when their methods, coroutines or Unity messages run. Between calls they keep small
/// pieces of state: the launch-panel index, the selected microphone index (wrapping through the
/// device list), push-to-talk, and each SettingsOption's enabled toggle. SettingsOptionType is the
/// key that IngamePlayerSettings.SetSettingsOptionsText matches against each SettingsOption's
/// optionType, including inactive ones, to choose which labels to overwrite. SaveFileUISlot picks
/// challenge or normal stats by fileNum on enable, and MenuManager treats leaderboardEntries below
/// zero as a missing leaderboard.
/// </summary>
public enum SettingsOptionType { FullscreenType, MicDevice, Framerate }

public class SaveFileUISlot : MonoBehaviour
{
    // fileNum -1 is the challenge file; the other values are what the slot's save file holds.
    public int fileNum, groupCredits = 30, daysSpent, profitEarned;
    public TextMeshProUGUI fileStatsText;

    void OnEnable()
    {
        if (fileNum == -1) SetChallengeFileSettings();
        else fileStatsText.text = string.Format("${0}\nDays: {1}", groupCredits, daysSpent);
    }

    public void SetChallengeFileSettings() =>
        fileStatsText.text = "$" + profitEarned.ToString("N0", CultureInfo.InvariantCulture) + " Collected";
}

public class PreInitSceneScript : MonoBehaviour
{
    public TextMeshProUGUI headerText;
    public int currentLaunchSettingPanel, launchSettingPanels = 2;
    void Start() => headerText.text = "SETTINGS";
    public void PressContinueButton()
    {
        if (++currentLaunchSettingPanel == launchSettingPanels - 1) headerText.text = "LAUNCH MODE";
    }
    public void SkipToFinalSetting() => headerText.text = "LAUNCH MODE";
}

public class MenuManager : MonoBehaviour
{
    public TextMeshProUGUI versionNumberText, menuNotificationText, menuNotificationButtonText, logText, privatePublicDescription, leaderboardHeaderText, leaderboardLoadingText;
    public int gameVersionNum = 72, weekNumber, leaderboardEntries = -1;
    // disableSteam: LAN mode; startFails: the network manager could not start.
    public bool disableSteam, startFails;

    void Start() => versionNumberText.text = "v" + gameVersionNum;

    public void DisplayMenuNotification(string notificationText, string buttonText)
    {
        menuNotificationText.text = notificationText;
        menuNotificationButtonText.text = buttonText;
    }

    public void StartAClient()
    {
        if (disableSteam) logText.text = startFails ? "Connection failed. Try again?" : "Connecting to server...";
        else logText.text = startFails ? "Connection failed." : "Connecting to host...";
    }

    public void StartHosting()
    {
        if (startFails) logText.text = disableSteam ? "Failed to start server; 30" : "Failed to start server; 20";
        else StartCoroutine(delayedStartScene());
    }

    public void HostSetLobbyPublic(bool setPublic = false) => privatePublicDescription.text = setPublic
        ? "PUBLIC means your game will be visible on the server list for all to see."
        : "PRIVATE means you must send invites through Steam for players to join.";

    public void DisplayLeaderboardSlots(bool completed, int entryCount) => leaderboardLoadingText.text =
        !completed ? "Loading ranking..." : entryCount == 0 ? "No entries to display!" : "";

    // leaderboardEntries -1: the week's leaderboard was not found.
    IEnumerator GetLeaderboardForChallenge()
    {
        leaderboardHeaderText.text = "Challenge Moon " + weekNumber + " Results";
        DisplayLeaderboardSlots(false, 0);
        yield return new WaitForSeconds(1f);
        if (leaderboardEntries < 0) leaderboardLoadingText.text = "No entries to display!";
        else DisplayLeaderboardSlots(true, leaderboardEntries);
    }

    IEnumerator delayedStartScene()
    {
        logText.text = "Started server, joining...";
        yield return new WaitForSeconds(0.2f);
    }
}

public class QuickMenuManager : MonoBehaviour
{
    public GameObject menuContainer, settingsPanel, KeybindsPanel, playerListPanel;
    public TextMeshProUGUI[] playerListSlots = new TextMeshProUGUI[0];
    public TextMeshProUGUI ConfirmKickPlayerText;
    void Start() => menuContainer.SetActive(false);
    public void KickUserFromServer(int playerObjId) =>
        ConfirmKickPlayerText.text = "Kick out " + playerListSlots[playerObjId].text + "?";
}

public class LobbySlot : MonoBehaviour
{
    public TextMeshProUGUI LobbyName, playerCount;
    public int memberCount, maxMembers = 4;
    void Awake() { }
    public void OnLobbyDataRefresh() => playerCount.text = string.Format("Players: {0}/{1}", memberCount, maxMembers);
}

public class SteamLobbyManager : MonoBehaviour
{
    public TextMeshProUGUI serverListBlankText;
    public int lobbyCount;

    IEnumerator LoadServerList()
    {
        serverListBlankText.text = "Loading server list...";
        yield return new WaitForSeconds(1f);
        serverListBlankText.text = lobbyCount == 0 ? "No available servers to join." : "";
    }
}

public class IngamePlayerSettings : MonoBehaviour
{
    public TextMeshProUGUI currentMicrophoneText, micPushToTalkText, settingsBackButton;
    public string[] microphoneDevices = new string[0];
    public int currentMic;
    public bool pushToTalk, isInMainMenu;

    public void SetSettingsOptionsText(SettingsOptionType optionType, string setToText)
    {
        foreach (SettingsOption option in FindObjectsOfType<SettingsOption>(true))
            if (option.optionType == optionType && option.textElement != null) option.textElement.text = setToText;
    }

    public void RefreshAndDisplayCurrentMicrophone(bool saveResult = true) => currentMicrophoneText.text =
        microphoneDevices.Length == 0 ? "No device found \n (click to refresh)" : "Current input device: \n " + microphoneDevices[currentMic];

    public void SwitchMicrophoneSetting()
    {
        currentMic = (currentMic + 1) % Math.Max(1, microphoneDevices.Length);
        RefreshAndDisplayCurrentMicrophone();
    }

    public void SetMicPushToTalk()
    {
        pushToTalk = !pushToTalk;
        UpdateMicPushToTalkButton();
    }

    public void UpdateMicPushToTalkButton() => micPushToTalkText.text = pushToTalk ? "MODE: Push to talk" : "MODE: Voice activation";

    public void SetChangesNotAppliedTextVisible(bool visible = true) => settingsBackButton.text = isInMainMenu
        ? (visible ? "DISCARD" : "BACK")
        : (visible ? "Discard changes" : "Back");
}

public class SettingsOption : MonoBehaviour
{
    public SettingsOptionType optionType;
    public TextMeshProUGUI textElement;
    bool enabledImage;
    public void ToggleEnabledImage(int optionType) => textElement.text = (enabledImage = !enabledImage) ? "ENABLED" : "DISABLED";
}

public class RemappableKey
{
    public string ControlName;
}

public class KepRemapPanel : MonoBehaviour
{
    public List<RemappableKey> remappableKeys = new List<RemappableKey>();
    public List<TextMeshProUGUI> keySlots = new List<TextMeshProUGUI>();

    public void LoadKeybindsUI()
    {
        for (int i = 0; i < remappableKeys.Count; i++)
        {
            TextMeshProUGUI label = new GameObject("KeybindLabel").AddComponent<TextMeshProUGUI>();
            label.transform.SetParent(transform);
            label.text = remappableKeys[i].ControlName;
            keySlots.Add(label);
        }
    }
}
