using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using AdvancedFeatures;
using GameNetcodeStuff;
using GeneralImprovements.Utilities;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HudModTests
{
    /// <summary>
    /// Covers non-public static and instance members alike, so one constant serves both the
    /// instance Start lookups and the private static and nested-type lookups. It has no Public
    /// flag, so public methods are not found through it.
    /// </summary>
    const BindingFlags Hidden = BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;

    /// <summary>
    /// The optional parent lets a label sit under a display object whose children the code under
    /// test searches, as the door step does.
    /// </summary>
    static TextMeshProUGUI Text(string text = "", Transform parent = null)
    {
        var label = new GameObject("Text").AddComponent<TextMeshProUGUI>();
        if (parent != null) label.transform.SetParent(parent);
        label.text = text;
        return label;
    }

    /// <summary>
    /// Keeps the labels' order, so Assert.Equal compares whole arrays position by position.
    /// </summary>
    static string[] Texts(IEnumerable<TMP_Text> labels) => labels.Select(label => label.text).ToArray();

    // Unity's part: the message it sends to a behaviour (Start).
    static void Send(object behaviour, string message) => behaviour.GetType().GetMethod(message, Hidden).Invoke(behaviour, null);

    /// <summary>
    /// One long scenario: every step reuses the HUD, player and labels built before it, so moving a
    /// step can change what a later assertion sees.
    /// </summary>
    [Fact]
    public void HudModsReadInKorean()
    {
        Host.Start();
        var hud = new GameObject("HUD").AddComponent<HUDManager>();
        // Three lines because the ghost camera stub writes indexes 0 to 2. The polaroid step later
        // expects the third line blanked.
        hud.controlTipLines = new[] { Text(), Text(), Text() };

        new GameObject("Ghost").AddComponent<Poltergeist.SpectatorCamController>().UpdateControlTips();
        // The stub's lightOn starts false, so it writes the "Light on" tip. Its power of 100f is
        // cast to int, giving 100 in the third line.
        Assert.Equal(new[] { "유령 모드 나가기 : [Space]", "조명 켜기 : [RMB]", "힘: 100" }, Texts(hud.controlTipLines));

        var lethalHud = new GameObject("LethalHUD").AddComponent<LethalHUD.HUD.HUDTexts>();
        (lethalHud.lootText, lethalHud.crewText, lethalHud.shipLoot, lethalHud.crewAlive, lethalHud.crewTotal) = (Text(), Text(), 250, 3, 4);
        lethalHud.UpdateTexts();
        // The expected texts carry the values set just above: a loot of 250, and 3 alive out of 4.
        Assert.Equal(new[] { "함선 전리품: $250", "생존 인원: 3/4" }, Texts(new[] { lethalHud.lootText, lethalHud.crewText }));

        HUDHelper.HitPointsText = Text();
        // The value 80 passed here is the number the expected Korean hit points text must contain.
        HUDHelper.UpdateHudTexts(80);
        Assert.Equal("체력 80", HUDHelper.HitPointsText.text);

        var round = new GameObject("Round").AddComponent<StartOfRound>();
        // The planet name keeps its number prefix. The moon monitor is expected to end with the
        // Korean name followed by the English one in parentheses.
        round.currentLevel = new SelectableLevel { PlanetName = "41 Experimentation", currentWeather = LevelWeatherType.Rainy };
        (round.profitQuotaMonitorText, round.deadlineMonitorText) = (Text(), Text());
        var time = new GameObject("Time").AddComponent<TimeOfDay>();
        (time.quotaFulfilled, time.profitQuota, time.daysUntilDeadline) = (130, 300, 3);
        // Each helper writes into its own static list of monitor labels. Adding one label per list
        // makes index [0][0] the label each assertion reads.
        var monitors = new[] { MonitorsHelper._weatherMonitorTexts, MonitorsHelper._fancyWeatherMonitorTexts, MonitorsHelper._moonMonitorTexts, MonitorsHelper._shipScrapMonitorTexts };
        foreach (List<TextMeshProUGUI> list in monitors) list.Add(Text());
        MonitorsHelper.UpdateWeatherMonitors();
        MonitorsHelper.UpdateShipScrapMonitors();
        MonitorsHelper.UpdateMoonMonitors(false);
        MonitorsHelper.CopyProfitQuotaAndDeadlineTexts();
        Assert.Equal("날씨:\n비", monitors[0][0].text);
        Assert.Equal("   .--.\n .(    ).\n(___.__)_)\n   비", monitors[1][0].text);
        Assert.EndsWith(":\n41 익스페리멘테이션 (Experimentation)", monitors[2][0].text);
        // The scrap amount and the item count are matched as any run of digits, so this holds
        // whatever total the helper computes. \A and \z pin the whole text.
        Assert.Matches(@"\A함선 스크랩:\n\$\d+\n\(\d+개\)\z", monitors[3][0].text);
        // The expected quota and deadline texts come from the TimeOfDay values set above: 130 of
        // 300, and 3 days.
        Assert.Equal(new[] { "수익 할당량:\n$130 / $300", "마감:\n3일" }, Texts(new[] { round.profitQuotaMonitorText, round.deadlineMonitorText }));

        PerformanceReport.CreateReport();
        PerformanceReport.AddPlayerNote("Alice", PerformanceReport.PlayerNoteContainer, null);
        PerformanceReport.AddPlayerNote("Bob", PerformanceReport.DeadNoteContainer, "Blast");
        PerformanceReport.AddPlayerNote("Carol", PerformanceReport.MissingNoteContainer, "Abandoned");
        // The notes text arrives as a heading line plus a bulleted line. The expected output turns
        // the heading into its own label and translates the bullet.
        PerformanceReport.SetNotes("Notes:\n* The laziest employee.");
        PerformanceReport.ShowReport(420, 600, "B");
        // Every TMP_Text under the report container is read in hierarchy order, inactive ones
        // included because of the true argument. A note with a cause is expected as the name, a
        // dash and the translated cause. The note added with a null cause shows the name alone.
        Assert.Equal(new[] { "성과 보고서", "특이 사항:", "Alice", "* 가장 게으른 직원.", "사망자", "Bob - 폭발", "실종자", "Carol - 버려짐", "회수량: $420 / $600", "등급: B" },
            Texts(PerformanceReport.Container.GetComponentsInChildren<TMP_Text>(true)));

        var brutal = new GameObject("BrutalUI").AddComponent<BrutalCompanyMinus.UI>();
        // Start is reached through Send, which finds only non-public methods.
        Send(brutal, "Start");
        Assert.True(brutal.letter.enableAutoSizing);
        Assert.Equal((TextAlignmentOptions.Center, 32f, "K"), (brutal.letter.alignment, brutal.letter.fontSizeMax, brutal.letter.text));

        var polaroid = new GameObject("Polaroid").AddComponent<LethalSnapProject.Behaviour.PolaroidItem>();
        polaroid.itemProperties = new Item { itemName = "Polaroid", toolTips = new[] { "Take photo : [LMB]", "Print : [RMB]" } };
        // The item has two tips and the HUD three lines. The third line is expected to be emptied
        // rather than keep the ghost step's power text. Only the first tip is translated, and the
        // space before its colon is dropped; "Print" is left in English.
        polaroid.SetControlTipsForItem();
        Assert.Equal(new[] { "사진 찍기: [LMB]", "Print : [RMB]", "" }, Texts(hud.controlTipLines));

        var player = new GameObject("Player").AddComponent<PlayerControllerB>();
        (player.cursorTip, player.cursorIcon) = (Text(), new GameObject("Icon").AddComponent<Image>());
        GameNetworkManager.Instance = new GameObject("Network").AddComponent<GameNetworkManager>();
        // The HUD toggle below reaches the cursor tip and icon through this instance, so it must
        // be set first.
        GameNetworkManager.Instance.localPlayerController = player;
        var imperium = new GameObject("Imperium").AddComponent<Imperium.Core.Lifecycle.PlayerManager>();
        imperium.ToggleHUD(false);
        Assert.False(player.cursorTip.gameObject.activeSelf);
        imperium.ToggleHUD(true);
        // After hiding and then showing again, the tip and the icon must both be active and the
        // HUD must not stay flagged as hidden.
        Assert.True(player.cursorTip.gameObject.activeSelf && player.cursorIcon.gameObject.activeSelf && !hud.hudHidden);

        // Each row pairs a component type with an English hover tip. The expected Korean depends
        // on which component sits beside the trigger on the hovered object. The shutter switch
        // stub is an empty behaviour, so only its type is present to match on.
        foreach ((Type type, string tip, string korean) in new[] { (typeof(GeneralImprovements.Items.MedStationItem), "Heal : [E]", "체력 회복 : [E]"),
            (typeof(ShipWindows.ShutterSwitch.ShutterSwitchBehavior), "Toggle shutter : [E]", "셔터 열기/닫기 : [E]") })
        {
            var holder = new GameObject(type.Name);
            holder.AddComponent(type);
            holder.AddComponent<InteractTrigger>().hoverTip = tip;
            // The hover tip is read from the trigger on whatever object is set as hit, so each
            // pass points the player at the new holder.
            player.hitObject = holder;
            player.SetHoverTipAndCurrentInteractTrigger();
            Assert.Equal(korean, player.cursorTip.text);
        }

        var door = new GameObject("Door").AddComponent<HangarShipDoor>();
        door.hydraulicsDisplay = new GameObject("Hydraulics");
        TextMeshProUGUI label = Text("DOOR POWER:", door.hydraulicsDisplay.transform);
        // Both labels are children of the hydraulics display. After Start, the English caption is
        // expected in Korean and the power display is expected to read 100%.
        door.doorPowerDisplay = Text("", door.hydraulicsDisplay.transform);
        Send(door, "Start");
        Assert.Equal(new[] { "출입문 전력:", "100%" }, Texts(new[] { label, door.doorPowerDisplay }));
    }

    /// <summary>
    /// The rows trace the lookup order. "Drop" is in both tables and gets the own table's value.
    /// "Grab" exists only in the shared table. Whitespace around a match is kept. A phrase that
    /// only contains a key ("Grab it") is not translated. Whitespace-only and null text come back
    /// unchanged.
    /// </summary>
    [Theory]
    [InlineData("Light on", "조명 켜기")]
    [InlineData("Drop", "내려놓기")]
    [InlineData("Grab", "줍기")]
    [InlineData("  Grab\n", "  줍기\n")]
    [InlineData("Grab it", "Grab it")]
    [InlineData("   ", "   ")]
    [InlineData(null, null)]
    public void TranslationScopeTriesItsOwnTableThenTheSharedOne(string text, string expected)
    {
        Type scopeType = typeof(ScrapDisplayPlugin).GetNestedType("TranslationScope", BindingFlags.NonPublic);
        var own = new Dictionary<string, string> { ["Light on"] = "조명 켜기", ["Drop"] = "내려놓기" };
        var shared = new Dictionary<string, string> { ["Drop"] = "버리기", ["Grab"] = "줍기" };
        // The constructor is non-public and takes the own table and then the shared one; swapping
        // them would flip the "Drop" row.
        object scope = Activator.CreateInstance(scopeType, Hidden, null, new object[] { own, shared }, null);
        // Invoke returns object. Assert.Equal then compares the two strings by value, and a null
        // result matches the null row.
        Assert.Equal(expected, scopeType.GetMethod("Translate", Hidden).Invoke(scope, new object[] { text }));
    }

    /// <summary>
    /// Only the action before the colon is translated, and a space before the colon is dropped;
    /// "ZOOM:" shows that upper case is handled too. An action with no entry ("Print"), text with
    /// no colon, and empty text all pass through unchanged.
    /// </summary>
    [Theory]
    [InlineData("Take photo : [LMB]", "사진 찍기: [LMB]")]
    [InlineData("ZOOM: [Scroll]", "확대: [Scroll]")]
    [InlineData("Print : [RMB]", "Print : [RMB]")]
    [InlineData("Take photo", "Take photo")]
    [InlineData("", "")]
    public void SnapControlTextTranslatesTheActionBeforeTheColon(string text, string expected)
    {
        MethodInfo translate = typeof(ScrapDisplayPlugin).GetMethod("TranslateSnapControlText", Hidden);
        Assert.Equal(expected, translate.Invoke(null, new object[] { text }));
    }
}
