/*
 * Builds small Unity scenes by hand after Host.Start, runs the game's launch menu, main menu,
 * pause menu, save slot and HUD components on them, and checks that their English text reads in
 * Korean while names such as Host stay as typed. Text, Child and Dropdown hang each new object
 * under a given parent. Texts later reads every TMP_Text under a root in Unity's depth-first
 * order, so each expected array follows the order in which the test created its labels. The two
 * theories pin the string rules of MenuManager.DisplayMenuNotification and
 * HUDManager.DisplayGlobalNotification one case at a time.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests
{
    static TextMeshProUGUI Text(GameObject parent, string text)
    {
        var label = new GameObject(text).AddComponent<TextMeshProUGUI>();
        label.transform.SetParent(parent.transform);
        label.text = text;
        return label;
    }

    static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        return child;
    }

    static TMP_Dropdown Dropdown(GameObject parent, string name, params string[] options)
    {
        var dropdown = Child(parent, name).AddComponent<TMP_Dropdown>();
        dropdown.options.AddRange(options.Select(option => new TMP_Dropdown.OptionData(option)));
        return dropdown;
    }

    /// <summary>
    /// The true argument includes inactive objects, and the root's own TMP_Text, if it has one,
    /// comes first.
    /// </summary>
    static string[] Texts(GameObject root) => root.GetComponentsInChildren<TMP_Text>(true).Select(text => text.text).ToArray();

    [Fact]
    public void MenusReadInKorean()
    {
        Host.Start();
        // A new GameObject joins the active scene, so the canvas built next lives in a scene named
        // InitSceneLaunchOptions; MainMenu is set up the same way below.
        SceneManager.SetActiveScene(SceneManager.CreateScene("InitSceneLaunchOptions"));
        var launch = new GameObject("Canvas");
        Text(launch, "ONLINE");
        var init = launch.AddComponent<PreInitSceneScript>();
        init.headerText = Text(launch, "");
        // Start is sent by hand only after headerText is wired; afterwards the ONLINE label and
        // the empty header are expected in Korean, in that order.
        launch.SendMessage("Start");
        Assert.Equal(new[] { "온라인", "설정" }, Texts(launch));
        init.SkipToFinalSetting();
        Assert.Equal("실행 모드", init.headerText.text);

        SceneManager.SetActiveScene(SceneManager.CreateScene("MainMenu"));
        var canvas = new GameObject("Canvas");
        Text(canvas, "> Host");
        var lobbyName = Child(canvas, "LobbyNameInput").AddComponent<TMP_InputField>();
        lobbyName.textComponent = Text(lobbyName.gameObject, "");
        // The word Host is translated in the "> Host" button label but is expected unchanged in
        // this input field and in the slot's lobby name.
        lobbyName.text = "Host";
        var fullscreen = Dropdown(canvas, "FullscreenMode", "Fullscreen", "Windowed");
        var sort = Dropdown(canvas, "Dropdown", "Sort: Friends", "Sort: near");
        var slotObject = Child(canvas, "LobbySlot");
        Text(slotObject, "Join");
        var slot = slotObject.AddComponent<LobbySlot>();
        slot.LobbyName = Text(slotObject, "Host");
        slot.playerCount = Text(slotObject, "");
        // With memberCount 2, OnLobbyDataRefresh is expected to write 인원: 2/4 into playerCount.
        slot.memberCount = 2;
        slot.OnLobbyDataRefresh();
        var menu = canvas.AddComponent<MenuManager>();
        menu.versionNumberText = Text(canvas, "");
        menu.menuNotificationText = Text(canvas, "");
        menu.menuNotificationButtonText = Text(canvas, "");
        canvas.SendMessage("Start");
        // Both version numbers, 73 and 72, are lifted out of the English sentence and placed into
        // the Korean one; the version label written by Start reads v72.
        menu.DisplayMenuNotification("The server host is playing on version 73 while you are on version 72.", "[ Back ]");
        Assert.Equal(new[] { "> 방 만들기", "Host", "참가", "Host", "인원: 2/4", "v72", "방장은 버전 73을 사용 중입니다. 내 버전은 72입니다.", "[ 뒤로 ]" }, Texts(canvas));
        // The dropdowns have no TMP_Text children, so they add nothing to Texts(canvas); their
        // option texts are checked here instead, each translated in place.
        Assert.Equal(new[] { "전체 화면", "창 모드", "정렬: 친구", "정렬: 가까운 순" }, fullscreen.options.Concat(sort.options).Select(option => option.text));
        menu.logText = Text(canvas, "");
        menu.StartHosting();
        Assert.Equal("서버를 시작했습니다. 참가하는 중...", menu.logText.text);

        var pause = new GameObject("QuickMenu").AddComponent<QuickMenuManager>();
        pause.menuContainer = Child(pause.gameObject, "MenuContainer");
        Text(pause.menuContainer, "Resume");
        pause.playerListPanel = Child(pause.menuContainer, "PlayerList");
        Text(pause.playerListPanel, "CREW:");
        pause.playerListSlots = new[] { Text(pause.playerListPanel, "Host") };
        pause.settingsPanel = Child(pause.gameObject, "Settings");
        var option = Child(pause.settingsPanel, "FullscreenOption").AddComponent<SettingsOption>();
        option.textElement = Text(option.gameObject, "");
        pause.KeybindsPanel = Child(pause.gameObject, "Keybinds");
        var remap = pause.KeybindsPanel.AddComponent<KepRemapPanel>();
        remap.remappableKeys.Add(new RemappableKey { ControlName = "Move" });
        remap.remappableKeys.Add(new RemappableKey { ControlName = "Jump" });
        pause.gameObject.SendMessage("Start");
        // The call is made on a separate IngamePlayerSettings object, yet the option label on the
        // pause menu's settings panel is expected to read 창 모드.
        new GameObject("Settings").AddComponent<IngamePlayerSettings>().SetSettingsOptionsText(SettingsOptionType.FullscreenType, "Windowed");
        remap.LoadKeybindsUI();
        // Except drops every settings-panel label after the first, which keeps the option's
        // textElement, and as a set difference it also collapses repeated strings; the Move and
        // Jump names come in through LoadKeybindsUI.
        Assert.Equal(new[] { "계속하기", "크루:", "Host", "창 모드", "이동", "점프" },
            Texts(pause.gameObject).Except(Texts(pause.settingsPanel).Skip(1)));
        pause.ConfirmKickPlayerText = Text(pause.gameObject, "");
        // Slot 0 holds the label Host, so the confirmation prompt carries that name into the
        // Korean text.
        pause.KickUserFromServer(0);
        Assert.Equal("추방: Host?", pause.ConfirmKickPlayerText.text);

        var save = new GameObject("ChallengeFile").AddComponent<SaveFileUISlot>();
        // With fileNum -1 the slot shows profitEarned with a thousands separator, 1234 as $1,234;
        // OnEnable is sent again after each change because the assertions read the text it writes.
        save.fileNum = -1;
        save.profitEarned = 1234;
        save.fileStatsText = Text(save.gameObject, "");
        save.gameObject.SendMessage("OnEnable");
        Assert.Equal("수집액: $1,234", save.fileStatsText.text);
        // For fileNum 1 the text no longer uses profitEarned: the first line is expected as $30
        // and the second shows daysSpent 4.
        save.fileNum = 1;
        save.daysSpent = 4;
        save.gameObject.SendMessage("OnEnable");
        Assert.Equal("$30\n진행 일수: 4", save.fileStatsText.text);
    }

    /// <summary>
    /// Matching ignores case, while leading and trailing spaces and a CRLF are kept. Prefixes such
    /// as "&gt; " and brackets survive. A literal backslash-n becomes a real line break, with the
    /// spaces around it dropped. Numbers are carried over (3 / 4, $1,234, File 2). Strings with no
    /// rule, such as [ Refresh ] and Lunar crew, pass through unchanged.
    /// </summary>
    [Theory]
    [InlineData("Quit", "종료")]
    [InlineData("QUIT", "종료")]
    [InlineData("  Resume\r\n", "  계속하기\r\n")]
    [InlineData("> Continue", "> 계속")]
    [InlineData("[ Back ]", "[ 뒤로 ]")]
    [InlineData("[ Refresh ]", "[ Refresh ]")]
    [InlineData("No device found \\n (click to refresh)", "장치 없음\n(클릭하여 새로고침)")]
    [InlineData("Players: 3 / 4", "인원: 3 / 4")]
    [InlineData("$1,234 Collected", "수집액: $1,234")]
    [InlineData("Do you want to delete File 2?", "저장 파일 2을 삭제하시겠습니까?")]
    [InlineData("Lunar crew", "Lunar crew")]
    public void MenuTextFollowsItsRule(string english, string shown)
    {
        Host.Start();
        var menu = new GameObject("Menu").AddComponent<MenuManager>();
        menu.menuNotificationText = Text(menu.gameObject, "");
        menu.menuNotificationButtonText = Text(menu.gameObject, "");
        menu.DisplayMenuNotification(english, "");
        Assert.Equal(shown, menu.menuNotificationText.text);
    }

    [Fact]
    public void GameplayMessagesReadInKorean()
    {
        Host.Start();
        var hud = new GameObject("HUD").AddComponent<HUDManager>();
        hud.HUDAnimator = hud.gameObject.AddComponent<Animator>();
        // The chat label starts as Welcome! and is expected to stay in English, while the same
        // word sent to DisplayTip is translated.
        hud.chatText = Text(hud.gameObject, "Welcome!");
        // Each name must be a public instance field of HUDManager, or GetField returns null and
        // SetValue throws; creating the labels in this order fixes their place in the expected
        // array.
        foreach (var field in new[] { "tipsPanelHeader", "tipsPanelBody", "globalNotificationText", "statusEffectText", "playerLevelText", "playerLevelXPCounter", "penaltyAddition", "penaltyTotal", "EndOfRunStatsText" })
            typeof(HUDManager).GetField(field).SetValue(hud, Text(hud.gameObject, ""));
        hud.terminalScript = new GameObject("Terminal").AddComponent<Terminal>();
        hud.playerLevels = new[] { new PlayerLevel { levelName = "Intern" }, new PlayerLevel { levelName = "Part-timer", XPMin = 20 } };
        hud.localPlayerXP = 15;
        // This label exists before Start and is expected in Korean by the end, closing the
        // expected array.
        Text(hud.gameObject, "New creature data sent to terminal!");
        hud.gameObject.SendMessage("Start");
        hud.DisplayTip("Welcome!", "Right-click to scan objects in the ship for info.");
        hud.DisplayGlobalNotification("Found journal entry: 'Snare flea'");
        hud.DisplayStatusEffect("HIGH FEVER DETECTED!\nREACHING 104°F");
        hud.SetPlayerLevel(false, false, false);
        // ApplyPenalty(2, 1) is expected to read as two dead with one body recovered.
        hud.ApplyPenalty(2, 1);
        // Going by the expected text, the four numbers are days worked 3, scrap value 420, deaths
        // 1 and steps 2000, in that order.
        new GameObject("Round").AddComponent<StartOfRound>().FirePlayersAfterDeadlineClientRpc(new[] { 3, 420, 1, 2000 });
        Assert.Equal(new[] { "Welcome!", "환영합니다!", "우클릭으로 함선 안의 물체를 스캔해 정보를 확인하세요.", "기록 발견: '올가미 벼룩'",
            "고열 감지!\n체온 104°F에 도달", "시간제 직원", "경험치 25", "사망자 2명: -28%\n(시신 1구 회수)", "청구액: $16",
            "근무 일수: 3\n수집한 폐품 가치: 420\n사망: 1\n걸음 수: 2000", "새 생물 정보가 터미널로 전송되었습니다!" }, Texts(hud.gameObject));
    }

    /// <summary>
    /// Unlike the menu rule, this rule trims a trailing CRLF. An unknown name inside quotes keeps
    /// its English while the prefix is translated. A decimal temperature and a negative seed are
    /// carried over, and a chat-like line is left alone.
    /// </summary>
    [Theory]
    [InlineData("welcome!", "환영합니다!")]
    [InlineData("Welcome!\r\n", "환영합니다!")]
    [InlineData("Found journal entry: 'Sigurd's log'", "기록 발견: 'Sigurd's log'")]
    [InlineData("HIGH FEVER DETECTED!\\nREACHING 101.5°F", "고열 감지!\n체온 101.5°F에 도달")]
    [InlineData("HEALTH RISK!\nAir filter overwhelmed by particulates;\n\nFilter quality: 40%", "건강 위험!\n공기 필터가 미립자를 감당하지 못합니다.\n\n필터 상태: 40%")]
    [InlineData("HEALTH RISK!\n\nForeign matter in the air filter\n\nFilter blockage: 35%", "건강 위험!\n\n공기 필터에서 이물질 감지\n\n필터 막힘: 35%")]
    [InlineData("3 uses left", "남은 사용 횟수: 3회")]
    [InlineData("Random seed: -42", "랜덤 시드: -42")]
    [InlineData("Sam: see you", "Sam: see you")]
    public void GameplayTextFollowsItsRule(string english, string shown)
    {
        Host.Start();
        var hud = new GameObject("HUD").AddComponent<HUDManager>();
        hud.globalNotificationText = Text(hud.gameObject, "");
        hud.DisplayGlobalNotification(english);
        Assert.Equal(shown, hud.globalNotificationText.text);
    }
}
