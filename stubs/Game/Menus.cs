// Stand-in for the game's menu classes: launch, main and pause menus, lobby slots, settings,
// key binds and save-file slots, each writing the game's English text into its UI.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using TMPro;
using UnityEngine;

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
    void Start() => headerText.text = "SETTINGS";
    public void PressContinueButton() => headerText.text = "Adjust your settings";
    public void SkipToFinalSetting() => headerText.text = "LAUNCH MODE";
}

public class MenuManager : MonoBehaviour
{
    public TextMeshProUGUI versionNumberText, menuNotificationText, menuNotificationButtonText, loadingText, tipTextHostSetting, privatePublicDescription, leaderboardText;
    public TMP_InputField lobbyNameInputField;
    public int gameVersionNum = 72;

    void Start() => versionNumberText.text = "v" + gameVersionNum;

    public void DisplayMenuNotification(string notificationText, string buttonText)
    {
        menuNotificationText.text = notificationText;
        menuNotificationButtonText.text = buttonText;
    }

    public void StartAClient() => loadingText.text = "Connecting to host...";

    public void StartHosting()
    {
        if (lobbyNameInputField.text.Length == 0) tipTextHostSetting.text = "Enter a lobby name!";
        else StartCoroutine(delayedStartScene());
    }

    public void HostSetLobbyPublic(bool setPublic = false) => privatePublicDescription.text = setPublic
        ? "PUBLIC means your game will be visible on the server list for all to see."
        : "FRIENDS-ONLY means only friends or invited people can join.";

    public void DisplayLeaderboardSlots() => leaderboardText.text = "No entries to display!";

    IEnumerator GetLeaderboardForChallenge()
    {
        leaderboardText.text = "Loading ranking...";
        yield return new WaitForSeconds(1f);
        DisplayLeaderboardSlots();
    }

    IEnumerator delayedStartScene()
    {
        loadingText.text = "Loading...";
        yield return new WaitForSeconds(0.2f);
    }
}

public class QuickMenuManager : MonoBehaviour
{
    public GameObject menuContainer, settingsPanel, KeybindsPanel, playerListPanel;
    public TextMeshProUGUI[] playerListSlots = new TextMeshProUGUI[0];
    public TextMeshProUGUI kickUserText;
    void Start() => menuContainer.SetActive(false);
    public void KickUserFromServer(int playerObjId) =>
        kickUserText.text = string.Format("Kick {0} from the game?", playerListSlots[playerObjId].text);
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
        serverListBlankText.text = "Refreshing...";
        yield return new WaitForSeconds(1f);
        serverListBlankText.text = lobbyCount == 0 ? "No available servers to join." : "";
    }
}

public class IngamePlayerSettings : MonoBehaviour
{
    public TextMeshProUGUI currentMicrophoneText, micPushToTalkText, changesNotAppliedText;
    public string[] microphoneDevices = new string[0];
    public int currentMic;
    public bool pushToTalk;

    public void SetSettingsOptionsText(SettingsOptionType optionType, string setToText)
    {
        foreach (SettingsOption option in FindObjectsOfType<SettingsOption>(true))
            if (option.optionType == optionType && option.textElement != null) option.textElement.text = setToText;
    }

    public void RefreshAndDisplayCurrentMicrophone(bool saveResult = true) => currentMicrophoneText.text =
        microphoneDevices.Length == 0 ? "No device found \n (click to refresh)" : microphoneDevices[currentMic];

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

    public void SetChangesNotAppliedTextVisible(bool visible = true) => changesNotAppliedText.text = visible ? "You have unsaved changes!" : "";
}

public class SettingsOption : MonoBehaviour
{
    public SettingsOptionType optionType;
    public TextMeshProUGUI textElement;
    bool enabledImage;
    public void ToggleEnabledImage(int optionType) => textElement.text = (enabledImage = !enabledImage) ? "Enabled" : "Disabled";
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
