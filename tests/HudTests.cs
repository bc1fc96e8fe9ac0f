/*
 * Runs the game's HUD classes and checks the Korean they show. This covers scan nodes, control
 * tips, the reward list, new scrap boxes, status texts, the end-of-round report, the build mode
 * tip and hover tips. The theories call private static helpers of ScrapDisplayPlugin through Call
 * and trace their fallbacks case by case. Text and Scrap build labelled objects that the code
 * under test finds through children. One test also collects log output through a static event
 * handler, removing it before its assertions.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BepInEx.Logging;
using GameNetcodeStuff;
using TMPro;
using UnityEngine;
using Xunit;

public class HudTests
{
    /// <summary>
    /// The method is looked up by name alone. If the name is missing, GetMethod gives null and the
    /// call fails. If the result is not of type T, the cast throws InvalidCastException.
    /// </summary>
    internal static T Call<T>(string method, params object[] args) =>
        (T)typeof(ScrapDisplayPlugin).GetMethod(method, BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, args);

    /// <summary>
    /// Takes the parent first, as a GameObject, unlike the Text helper in the mod tests.
    /// </summary>
    internal static TextMeshProUGUI Text(GameObject parent = null, string text = "")
    {
        var label = new GameObject("Text").AddComponent<TextMeshProUGUI>();
        if (parent != null) label.transform.SetParent(parent.transform);
        label.text = text;
        return label;
    }

    /// <summary>
    /// Builds a scrap item with a scan node child and a label child. For example, ("Airhorn", 52)
    /// gives the header "Airhorn", the sub text "Value: $52" and a label reading "Airhorn".
    /// </summary>
    static GrabbableObject Scrap(string name, int value)
    {
        var item = new GameObject(name).AddComponent<GrabbableObject>();
        item.itemProperties = new Item { itemName = name, isScrap = true };
        item.scrapValue = value;
        var node = new GameObject("ScanNode").AddComponent<ScanNodeProperties>();
        node.transform.SetParent(item.transform);
        node.headerText = name;
        node.subText = "Value: $" + value;
        // The scan name theory below expects a bare scrap header to be translated only when its
        // node type is 2; with type 0 it stays English.
        node.nodeType = 2;
        Text(item.gameObject, name);
        return item;
    }

    [Fact]
    public void ItemsAndScrapReadInKorean()
    {
        Host.Start();
        var logged = new List<string>();
        void Record(object sender, LogEventArgs args) => logged.Add(args.Data.ToString());
        // The event is static, so the handler is removed at the end. Otherwise later tests would
        // keep writing into this list.
        ManualLogSource.Logged += Record;
        var hud = new GameObject("HUD").AddComponent<HUDManager>();
        GrabbableObject airhorn = Scrap("Airhorn", 52), ball = Scrap("Magic 7 ball", 36), orb = Scrap("Glowing orb", 20);
        var door = new GameObject("Door").AddComponent<ScanNodeProperties>();
        door.headerText = "Door control";
        // The door node has no item parent and no sub text. This gives the empty fifth string in
        // the expected scan texts.
        var nodes = new[] { airhorn.GetComponentsInChildren<ScanNodeProperties>()[0], ball.GetComponentsInChildren<ScanNodeProperties>()[0], door, orb.GetComponentsInChildren<ScanNodeProperties>()[0] };
        hud.scanElements = nodes.Select(node => (RectTransform)new GameObject("ScanElement").transform).ToArray();
        for (int i = 0; i < nodes.Length; i++)
        {
            hud.scanNodes[hud.scanElements[i]] = nodes[i];
            Text(hud.scanElements[i].gameObject);
            // Two labels per element, read back in child order as the header and the sub text.
            Text(hud.scanElements[i].gameObject);
        }
        hud.UpdateScanNodes(null);
        // Eight texts, two per node, in node order. "Glowing orb" is expected to stay English
        // while its value line is still translated.
        Assert.Equal(new[] { "에어혼", "가치: $52", "마법의 7번 공", "가치: $36", "출입문 제어 장치", "", "Glowing orb", "가치: $20" },
            hud.scanElements.SelectMany(element => element.GetComponentsInChildren<TextMeshProUGUI>().Select(text => text.text)));

        hud.controlTipLines = new[] { Text(), Text() };
        var shovel = new Item { itemName = "Shovel", toolTips = new[] { "Lift shovel : [LMB]" } };
        // With the item held, the first line is expected to be a drop tip with the translated item
        // name and [G]. The item's single tip, translated, follows on the second line.
        hud.ChangeControlTipMultiple(shovel.toolTips, true, shovel);
        Assert.Equal(new[] { "버리기 철제 삽 : [G]", "삽 들기 : [LMB]" }, hud.controlTipLines.Select(line => line.text));

        hud.moneyRewardsListText = Text();
        hud.moneyRewardsTotalText = Text();
        // Each item is listed with its translated name and value, then a space and a newline. The
        // total shows 88, the first argument.
        hud.DisplayCreditsEarning(88, new[] { airhorn, ball }, 500);
        Assert.Equal("에어혼 ($52) \n마법의 7번 공 ($36) \n", hud.moneyRewardsListText.text);
        Assert.Equal("합계: $88", hud.moneyRewardsTotalText.text);

        hud.ScrapItemBoxes = new[] { new ScrapItemHUDDisplay { headerText = Text(), valueText = Text() } };
        hud.itemsToBeDisplayed.Add(airhorn);
        hud.DisplayNewScrapFound();
        Assert.Equal("에어혼 획득!", hud.ScrapItemBoxes[0].headerText.text);
        Assert.Equal("가치: $52", hud.ScrapItemBoxes[0].valueText.text);

        airhorn.Start();
        // Start on the item is expected to rename the label child that Scrap created.
        Assert.Equal("에어혼", airhorn.GetComponentsInChildren<TMP_Text>()[0].text);

        var round = new GameObject("Round").AddComponent<StartOfRound>();
        round.allItemsList.itemsList.AddRange(new[] { airhorn, ball, orb }.Select(item => item.itemProperties));
        round.allItemsList.itemsList.Add(new Item { itemName = "Large axle" });
        typeof(StartOfRound).GetMethod("Start", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(round, null);
        ManualLogSource.Logged -= Record;
        // Assert.Single counts only lines equal to this string, so it proves the orb is reported
        // exactly once. It checks nothing about the other items in the list.
        Assert.Single(logged, line => line == "Untranslated item: Glowing orb");
        // This message is expected even though no item by that name was added to the list above.
        Assert.Contains("Scrap name alignment changed; check Brass bell.", logged);
    }

    [Fact]
    public void HudStatusReadsInKorean()
    {
        Host.Start();
        var hud = new GameObject("HUD").AddComponent<HUDManager>();
        var round = new GameObject("Round").AddComponent<StartOfRound>();
        var time = new GameObject("Time").AddComponent<TimeOfDay>();
        // One connected player gives the expected vote count of 0 out of 1.
        round.connectedPlayersAmount = 1;
        (hud.holdButtonToEndGameEarlyText, hud.holdButtonToEndGameEarlyVotesText) = (Text(), Text());
        var scanTotal = new GameObject("ScanTotal");
        TextMeshProUGUI totalLabel = Text(scanTotal, "TOTAL:");
        hud.totalValueText = Text(scanTotal);
        hud.totalScrapScanned = 88;
        Host.Frame();
        Assert.Equal(("조기 이륙 투표: [RMB] 길게 누르기", "(투표 0/1)"), (hud.holdButtonToEndGameEarlyText.text, hud.holdButtonToEndGameEarlyVotesText.text));
        // The caption and value labels are siblings. Joined with a space they must read as one
        // Korean total, with 88 coming from totalScrapScanned.
        Assert.Equal("합계: $88", totalLabel.text + " " + hud.totalValueText.text);

        hud.profitQuotaDaysLeftText = Text();
        hud.profitQuotaDaysLeftText2 = Text();
        hud.reachedProfitQuotaAnimator = new GameObject("Quota").AddComponent<Animator>();
        // The two-line English warning sits under the animator's object. After the call it is
        // expected as one Korean line.
        TextMeshProUGUI warning = Text(hud.reachedProfitQuotaAnimator.gameObject, "TO MEET\nPROFIT QUOTA");
        hud.DisplayDaysLeft(2);
        Assert.Equal("2일 남음", hud.profitQuotaDaysLeftText.text);
        Assert.Equal("수익 할당량 달성까지", warning.text);

        round.profitQuotaMonitorText = Text();
        round.deadlineMonitorText = Text();
        time.daysUntilDeadline = 2;
        time.UpdateProfitQuotaCurrentTime();
        // The deadline monitor is expected to show the 2 days set on TimeOfDay.
        Assert.Equal("마감:\n2일", round.deadlineMonitorText.text);

        hud.playersFiredAnimator = new GameObject("Fired").AddComponent<Animator>();
        TextMeshProUGUI fired = Text(hud.playersFiredAnimator.gameObject, "YOU ARE FIRED.");
        hud.ShowPlayersFiredScreen(true);
        Assert.Equal("해고되었습니다.", fired.text);

        hud.endgameStatsAnimator = new GameObject("Report").AddComponent<Animator>();
        TextMeshProUGUI collected = Text(hud.endgameStatsAnimator.gameObject, "Collected:");
        hud.statsUIElements.playerNotesText = new[] { Text(hud.endgameStatsAnimator.gameObject) };
        // The collection initializer adds the note to the list the stats object already holds. The
        // expected text is a heading line, then each note prefixed with "* " and ending in a
        // newline.
        var stats = new EndOfGameStats { allPlayerStats = new[] { new PlayerStats { playerNotes = { "Most profitable" } } } };
        hud.FillEndGameStats(stats);
        Assert.Equal("회수량:", collected.text);
        Assert.Equal("특이 사항:\n* 최고 수익 직원\n", hud.statsUIElements.playerNotesText[0].text);

        hud.buildModeControlTip = Text();
        new GameObject("Build").AddComponent<ShipBuildModeManager>().CreateGhostObjectAndHighlight();
        // The four controls are expected in this order, joined by spaces and bars.
        Assert.Equal("배치: [B]   |   회전: [R]   |   자유 회전: 길게 [Alt]   |   보관: [X]", hud.buildModeControlTip.text);

        var player = new GameObject("Player").AddComponent<PlayerControllerB>();
        player.cursorTip = Text();
        // The suit tip has no spaces around its colon and is expected back in that same shape. The
        // door tip keeps its " : [LMB]" form.
        foreach (var (tip, expected) in new[] { ("Change: Pajama suit", "의상 교체: 잠옷"), ("Open door : [LMB]", "문 열기 : [LMB]") })
        {
            player.hitObject = new GameObject("Trigger");
            player.hitObject.AddComponent<InteractTrigger>().hoverTip = tip;
            player.SetHoverTipAndCurrentInteractTrigger();
            Assert.Equal(expected, player.cursorTip.text);
        }
    }

    /// <summary>
    /// The rows trace the fallbacks. An item parent's name wins over the header, so "Thing" gives
    /// way to the airhorn. Headers like "Shovel" or "Door control" are translated at any node type.
    /// A scrap name is translated only at type 2. A "Body of" header at type 1 keeps the body's
    /// name after a Korean prefix.
    /// </summary>
    [Theory]
    [InlineData("Airhorn", "Thing", 0, "에어혼")]
    [InlineData(null, "Shovel", 2, "철제 삽")]
    [InlineData(null, "Door control", 0, "출입문 제어 장치")]
    [InlineData(null, "Airhorn", 2, "에어혼")]
    [InlineData(null, "Airhorn", 0, "Airhorn")]
    [InlineData(null, "Body of Sam", 1, "시신: Sam")]
    public void ScanNameFallsThroughItemStoreLabelsScrapAndEntities(string itemName, string header, int nodeType, string expected)
    {
        Host.Start();
        var node = new GameObject("Node").AddComponent<ScanNodeProperties>();
        if (itemName != null)
        {
            var item = new GameObject(itemName).AddComponent<GrabbableObject>();
            item.itemProperties = new Item { itemName = itemName };
            node.transform.SetParent(item.transform);
        }
        node.headerText = header;
        node.nodeType = nodeType;
        Assert.Equal(expected, Call<string>("ScanName", node));
    }

    /// <summary>
    /// The rows show a leading "a " dropped, plurals mapped to the singular entry, and a long
    /// description cut at its comma. A label with no entry comes back unchanged.
    /// </summary>
    [Theory]
    [InlineData("Pajama suit", "잠옷")]
    [InlineData("a Pro-flashlight", "프로 손전등")]
    [InlineData("Flashlights", "손전등")]
    [InlineData("Green suits", "초록색 작업복")]
    [InlineData("Goldfish, which comes with a complementary glass bowl", "금붕어")]
    [InlineData("Mystery box", "Mystery box")]
    public void TranslateProductLabelMatchesKeysAndPlurals(string label, string expected)
    {
        Host.Start();
        Assert.Equal(expected, Call<string>("TranslateProductLabel", label));
    }

    /// <summary>
    /// Both "WEATHER:" and "Weather:" are matched. Color tags around the value are kept. In
    /// multi-line text only the weather lines change. A weather with no entry keeps its English
    /// name while its key is still translated.
    /// </summary>
    [Theory]
    [InlineData("WEATHER: Rainy", "날씨: 비")]
    [InlineData("Weather: <color=#FF0000>Stormy</color>", "날씨: <color=#FF0000>폭풍</color>")]
    [InlineData("POPULATION: Abandoned\nWEATHER:\nDustClouds", "POPULATION: Abandoned\n날씨:\n먼지 구름")]
    [InlineData("WEATHER: Blizzard", "날씨: Blizzard")]
    public void TranslateWeatherLineNamesKnownWeather(string text, string expected)
    {
        Host.Start();
        Assert.Equal(expected, Call<string>("TranslateWeatherLine", text));
    }
}
