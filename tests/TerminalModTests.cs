/*
 * Drives a fresh Terminal through typed commands to check that pages added by TerminalFormatter,
 * TerminalUtils, BaconTerminal and the upgrades and simulate commands show Korean text in <pos=N%>
 * columns. It also calls the plugin's non-public static helpers directly through Call. Run is the
 * shared path: it starts the host, turns on the formatter's moons and store nodes, sets
 * BaconTerminal's page style and marks the second moon rainy. It then submits each '|'-separated
 * line and returns the whole screen, which the theories search with Assert.Contains.
 */
using System.Linq;
using System.Reflection;
using LethalLevelLoader;
using TMPro;
using UnityEngine;
using Xunit;

public class TerminalModTests
{
    /// <summary>
    /// Takes the first non-public static method with that name and parameter count, so same-count
    /// overloads are not told apart; First throws InvalidOperationException when none matches.
    /// </summary>
    static object Call(string method, params object[] arguments) =>
        typeof(ScrapDisplayPlugin).GetMethods(BindingFlags.NonPublic | BindingFlags.Static)
            .First(candidate => candidate.Name == method && candidate.GetParameters().Length == arguments.Length).Invoke(null, arguments);

    // Types the lines ('|' between them) into a new terminal, with the mods' pages on and rain on Assurance.
    static string Run(string lines, bool modernPages)
    {
        Host.Start();
        TerminalFormatter.Plugin.MoonsNode.Value = TerminalFormatter.Plugin.StoreNode.Value = true;
        BaconTerminal.TerminalLook.ModernPages = modernPages;
        Terminal terminal = new GameObject("Terminal").AddComponent<Terminal>();
        // Index 1 is Assurance, so its weather column and route line read 비.
        terminal.moonsCatalogueList[1].currentWeather = LevelWeatherType.Rainy;
        terminal.BeginUsingTerminal();
        foreach (string line in lines.Split('|'))
        {
            // Each line is appended to the screen and counted in textAdded before OnSubmit is
            // called.
            terminal.screenText.text += line;
            terminal.textAdded += line.Length;
            terminal.OnSubmit();
        }
        // ModernPages is reset so later tests start with the old page style.
        BaconTerminal.TerminalLook.ModernPages = false;
        return terminal.screenText.text;
    }

    /// <summary>
    /// Korean sort and filter words typed after moons or store take effect. Sorting the store by
    /// price puts 무전기 at $12 before 손전등 at $15. ModernPages swaps the dashed tables for bare rows.
    /// </summary>
    [Theory]
    [InlineData("moons", false, "  위성 목록\n\n<pos=2%>이름<pos=43%>가격<pos=62%>날씨\n  ------------------------\n<pos=2%>* 41-익스페리멘테이션<pos=43%>$0\n<pos=2%>* 220-어슈어런스<pos=43%>$0<pos=62%>비\n")]
    [InlineData("store", false, "  회사 상점\n\n<pos=2%>이름<pos=61%>가격\n  ------------------------\n<pos=2%>* 손전등<pos=61%>$15\n")]
    [InlineData("moons|정렬 가격|필터 날씨", false, "미리보기: 날씨\n정렬: 가격\n필터: 날씨\n\n<pos=2%>이름<pos=43%>가격<pos=62%>날씨\n  ------------------------\n<pos=2%>220-어슈어런스<pos=43%>$0<pos=62%>비\n\n")]
    [InlineData("store|정렬 가격", false, "정렬: 가격; 필터: 없음\n\n<pos=2%>이름<pos=61%>가격\n  ------------------------\n<pos=2%>* 무전기<pos=61%>$12\n<pos=2%>* 손전등<pos=61%>$15\n")]
    [InlineData("moons", true, "<pos=2%>41-익스페리멘테이션<pos=43%><pos=43%>$0<pos=62%>  맑음\n<pos=2%>220-어슈어런스<pos=43%><pos=43%>$0<pos=62%>  비\n")]
    [InlineData("store", true, "<pos=2%>무전기<pos=54%><pos=54%><pos=67%>$12<pos=85%>\n\n<pos=2%>함선 설비<pos=54%><pos=54%><pos=67%>가격<pos=85%>\n")]
    [InlineData("업그레이드", false, "\n\n<pos=2%>Beekeeper<pos=60%>●○○○<pos=82%>$450\n<pos=2%>Protein Powder<pos=60%>○○○<pos=82%>$1000\n<pos=2%>Bigger Lungs<pos=60%>●●●<pos=82%>MAX LEVEL\n")]
    [InlineData("help", false, "\n>업그레이드 [LGU]\n")]
    [InlineData("route assurance", false, "220-어슈어런스 항로 설정 비용: $0. 현지 날씨: 비.")]
    public void ModPagesShowInKoreanColumns(string lines, bool modernPages, string page) => Assert.Contains(page, Run(lines, modernPages));

    [Fact]
    public void StoreEntryThatLethalLibRemovedIsGone()
    {
        var boots = new Item { itemName = "Rocket boots" };
        // The item is marked removed in LethalLib before Host.Start and then appended to the
        // terminal's list, yet the store must leave it out and keep 4 entries.
        LethalLib.Modules.Items.shopItems.Add(new LethalLib.Modules.Items.ShopItem { item = boots, wasRemoved = true });
        Host.Start();
        Terminal terminal = new GameObject("Terminal").AddComponent<Terminal>();
        terminal.buyableItemsList = terminal.buyableItemsList.Append(boots).ToArray();
        Assert.DoesNotContain(TerminalUtils.TerminalManager.GetCurrentStoreItems(), entry => entry.Name == "Rocket boots");
        Assert.Equal(4, TerminalUtils.TerminalManager.GetCurrentStoreItems().Count);
    }

    [Fact]
    public void BaconSettingsDropdownShowsInKorean()
    {
        Host.Start();
        BaconTerminal.SettingsRows.AddToSettings(new GameObject("SettingsPanel"));
        TMP_Dropdown pages = Object.FindObjectsOfType<TMP_Dropdown>(true).Last(dropdown => dropdown.name == "BaconTerminal Pages");
        // The dropdown's labels are expected to be a caption, 페이지 형식, and the current choice, 기존
        // 방식, and both options are translated.
        Assert.Equal(new[] { "페이지 형식", "기존 방식" }, pages.GetComponentsInChildren<TMP_Text>(true).Select(text => text.text));
        Assert.Equal(new[] { "현대식", "기존 방식" }, pages.options.Select(option => option.text));
    }

    [Fact]
    public void SimulationResultShowsInKorean()
    {
        ExtendedLevel level = PatchedContent.ExtendedLevels[1];
        // Weights 1 and 3 give 1/(1+3) = 25% and 3/4 = 75%; GreenhouseFlow is shown as 온실 while
        // Level1Flow stays as it is.
        level.DungeonFlows[new DunGen.DungeonFlow { name = "GreenhouseFlow" }] = 1;
        level.DungeonFlows[new DunGen.DungeonFlow { name = "Level1Flow" }] = 3;
        Assert.Contains("착륙 시뮬레이션: 220 어슈어런스\n지표의 구조물 흔적을 분석합니다. \n구조물별 등장 확률을 표시합니다.\n____________________________ \n\n등장 가능한 구조물: \n* 온실  //  Chance: 25%\n* Level1Flow  //  Chance: 75%\n",
            Run("simulate assurance", false));
    }

    /// <summary>
    /// Stops start at 2 percent and depend on both count and page, from the Moons stops 2, 43 and
    /// 62 to Scan's evenly spaced 61, 69, 77 and 85; a count of 0 gives an empty array.
    /// </summary>
    [Theory]
    [InlineData(3, "Moons", new[] { 2, 43, 62 })]
    [InlineData(2, "Store", new[] { 2, 61 })]
    [InlineData(5, "Scan", new[] { 2, 61, 69, 77, 85 })]
    [InlineData(4, "Bestiary", new[] { 2, 30, 51, 72 })]
    [InlineData(0, "Moons", new int[0])]
    public void FormatterColumnStops(int count, string page, int[] stops) => Assert.Equal(stops, (int[])Call("FormatterColumnStops", count, page));

    /// <summary>
    /// First cells are trimmed and placed at 2% before the page's next stop, which is 54% for Store
    /// and 43% for Moons. Prices and the PRICE header land at the price stop followed by the next
    /// one, with colour tags intact. A discount lands at 54%, a lone number at 85%, and an
    /// all-space cell leaves only the 54% stop.
    /// </summary>
    [Theory]
    [InlineData("Shovel   ", "Store", true, "<pos=2%>Shovel<pos=54%>")]
    [InlineData("Vow   ", "Moons", true, "<pos=2%>Vow<pos=43%>")]
    [InlineData("  $30", "Moons", false, "<pos=43%>$30<pos=62%>")]
    [InlineData("  <color=red>$30</color>", "Store", false, "<pos=67%><color=red>$30</color><pos=85%>")]
    [InlineData(" PRICE", "Store", false, "<pos=67%>PRICE<pos=85%>")]
    [InlineData("      ", "Store", false, "<pos=54%>")]
    [InlineData("  -20%", "Store", false, "<pos=54%>-20%")]
    [InlineData("   2", "Store", false, "<pos=85%>2")]
    public void BaconTableCell(string text, string page, bool first, string cell) =>
        Assert.Equal(cell, Call("BaconTableCell", text, 8, page, first));

    /// <summary>
    /// Box-drawing borders are dropped, and each upgrade row is split at 2, 60 and 82 percent after
    /// a blank line. Description and level lines are kept, a dash line becomes a blank line, and
    /// empty text stays empty.
    /// </summary>
    [Theory]
    [InlineData("╭──╮\n│ Beekeeper   ●○○○  $450 │\n├──┤\n│ <color=#FFF>Sick Beats</color>  ◉◉  $1,200 (-10%) │\n╰──╯\n",
        "\n\n<pos=2%>Beekeeper<pos=60%>●○○○<pos=82%>$450\n\n<pos=2%><color=#FFF>Sick Beats</color><pos=60%>◉◉<pos=82%>$1,200 (-10%)\n")]
    [InlineData("│ Bigger Lungs  ●●●  MAX LEVEL │\n│ Improves stamina. │\n│ ---- │\n\n│ Level: 3 │", "\n\n<pos=2%>Bigger Lungs<pos=60%>●●●<pos=82%>MAX LEVEL\nImproves stamina.\n\nLevel: 3\n")]
    [InlineData("", "")]
    public void FormatLguTerminalText(string text, string formatted) => Assert.Equal(formatted, Call("FormatLguTerminalText", text));

    /// <summary>
    /// Korean sort, filter and preview words become English commands, with a leading space trimmed,
    /// and an English sort with a Korean argument is translated too; a purchase line and moons
    /// followed by a Korean word are left as typed.
    /// </summary>
    [Theory]
    [InlineData("정렬 가격", "sort price")]
    [InlineData(" 필터 날씨", "filter weather")]
    [InlineData("미리보기 번호와 이름", "preview namenumbered")]
    [InlineData("sort 난이도", "sort difficulty")]
    [InlineData("정렬", "sort")]
    [InlineData("구매 손전등", "구매 손전등")]
    [InlineData("moons 가격", "moons 가격")]
    public void TranslateTerminalUtilsInput(string input, string command) => Assert.Equal(command, Call("TranslateTerminalUtilsInput", input));
}
