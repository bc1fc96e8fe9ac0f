/*
 * Drives a terminal component the way a player does and checks what ends up on the screen. Each
 * test case is a whole command page in Korean, a setting that keeps English text, or Korean input
 * that runs the same command as English. `Open` sets up the host and a fresh terminal, and `Run`
 * types lines into it. Reflection reaches the private static translation helpers and config fields
 * of `ScrapDisplayPlugin`, so single branches can be checked without the terminal.
 */
using System.Reflection;
using BepInEx.Configuration;
using LethalLevelLoader;
using UnityEngine;
using Xunit;

public class TerminalTests
{
    static Terminal Open()
    {
        Host.Start();
        // The chained assignment sets all three layout options to false in one statement, so the
        // expected fragments below match pages drawn without those options.
        TerminalFormatter.Plugin.MoonsNode.Value = TerminalFormatter.Plugin.StoreNode.Value = BaconTerminal.TerminalLook.ModernPages = false;
        Terminal terminal = new GameObject("Terminal").AddComponent<Terminal>();
        terminal.BeginUsingTerminal();
        return terminal;
    }

    // Types the lines ('|' between them) into a new terminal as the player does and submits each.
    internal static string Run(string lines)
    {
        Terminal terminal = Open();
        foreach (string line in lines.Split('|'))
        {
            // Appending the line and raising `textAdded` by its length makes `OnSubmit` read
            // exactly what was typed. Each piece is submitted on its own, so the second line of
            // "route assurance|confirm" answers the confirmation page left by the first.
            terminal.screenText.text += line;
            terminal.textAdded += line.Length;
            terminal.OnSubmit();
        }
        // The whole screen text is returned, so callers see every page the lines produced, not
        // only the last one.
        return terminal.screenText.text;
    }

    /// <summary>
    /// Invokes a non-public static method by name with a null target. An exception thrown inside
    /// the method reaches the test wrapped in a `TargetInvocationException`.
    /// </summary>
    static object Call(string method, params object[] arguments) =>
        typeof(ScrapDisplayPlugin).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, arguments);

    static ConfigEntry<bool> Setting(string field) =>
        (ConfigEntry<bool>)typeof(ScrapDisplayPlugin).GetField(field, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

    /// <summary>
    /// `Assert.Contains` checks for a substring, so each row only pins a fragment of the page.
    /// "banana" is not a command and must show the Korean error text.
    /// </summary>
    [Theory]
    [InlineData("", "한글 명령어 입력 가능>")]
    [InlineData("help", ">위성\n항로를 설정할 수 있는 행성 목록을 표시합니다.")]
    [InlineData("other", ">모니터 보기\n메인 모니터의 지도 카메라를 켜고 끕니다.")]
    [InlineData("moons", "* 회사 건물   // 매입률 30%.\n\n* 익스페리멘테이션")]
    [InlineData("store", "* 철제 삽<pos=57%>가격: $30")]
    [InlineData("info experimentation", "41-익스페리멘테이션\n----------------------\n\n인구: 버려짐")]
    [InlineData("route assurance", "220-어슈어런스 항로 설정 비용: $0. 현지 날씨: 맑음.\n\n확인[C] 또는 취소[D]를 입력하세요.")]
    [InlineData("route assurance|confirm", "220-어슈어런스(으)로 항로를 설정합니다.\n남은 크레딧: $60.")]
    [InlineData("buy shovel 2|deny", "\n\n\n주문을 취소했습니다.")]
    [InlineData("구매 무전기 2|확인", "주문 완료: 무전기 2개 남은 크레딧: $36.")]
    [InlineData("bestiary", "생물 파일을 보려면 이름과 함께 \"정보\"를 입력하세요.\n---------------------------------\n\n올가미 벼룩")]
    [InlineData("info snare flea", "\n\n\n올가미 벼룩\n\n시거드의 위험도: 50%")]
    [InlineData("view first", "\n\n\n첫 번째 기록 - 7월 4일\n\n")]
    [InlineData("banana", "[실행할 명령어가 입력되지 않았습니다.]")]
    public void PagesShowInKorean(string lines, string page) => Assert.Contains(page, Run(lines));

    [Fact]
    public void LoreRegisteredThroughLethalLevelLoaderShowsInKorean()
    {
        Terminal terminal = Open();
        var giant = new ExtendedEnemyType { name = "RollingGiant" };
        giant.EnemyInfoNode = new TerminalNode { name = "RollingGiantBestiaryNode", creatureName = "Rolling giant", displayText = "ROLLING GIANT\n\nIt only moves when nobody looks.\n\n" };
        // Registers the creature through LethalLevelLoader before any input, so the bestiary entry
        // exists when the Korean name plus the info word is submitted.
        TerminalManager.CreateEnemyTypeTerminalData(giant);
        terminal.screenText.text += "굴러가는 거인 정보";
        // The terminal is fresh, so the count is assigned rather than added to.
        terminal.textAdded = "굴러가는 거인 정보".Length;
        terminal.OnSubmit();
        Assert.Contains("굴러가는 거인\n\n위험도: 60%", terminal.screenText.text);
    }

    [Theory]
    [InlineData("TranslateMoonNames", "moons", "* The Company building   // 매입률 30%.\n\n* Experimentation\n* Assurance")]
    [InlineData("TranslateMoonNames", "route assurance", "220-Assurance 항로 설정 비용")]
    [InlineData("TranslateCommandLabels", "route assurance", "CONFIRM 또는 DENY를 입력하세요.")]
    [InlineData("TranslateCommandLabels", "", "\n\n명령어 목록을 보려면 HELP를 입력하세요.\n\n\n>")]
    public void SettingTurnedOffKeepsEnglish(string key, string lines, string page)
    {
        Host.Start();
        // Maps the key to a field: `TranslateMoonNames` reads `translateMoonNames`, and any other
        // key reads `translateTerminalCommands`.
        ConfigEntry<bool> setting = Setting(key == "TranslateMoonNames" ? "translateMoonNames" : "translateTerminalCommands");
        setting.Value = false;
        // The `finally` block turns the setting back on, because the config entry is static and
        // shared with the other tests.
        try { Assert.Contains(page, Run(lines)); }
        finally { setting.Value = true; }
    }

    /// <summary>
    /// Compares the full screens of the two runs. In "구매 손전등 2|확", the truncated second line must
    /// confirm the order just as "confirm" does.
    /// </summary>
    [Theory]
    [InlineData("상점", "store")]
    [InlineData("위성", "moons")]
    [InlineData("구매 손전등 2|확", "buy flashlight 2|confirm")]
    [InlineData("익스페리멘테이션 정보", "info experimentation")]
    [InlineData("올가미 벼룩 정보", "info snare flea")]
    [InlineData("보기 첫 번째 기록", "view first")]
    public void KoreanInputRunsTheCommand(string korean, string english) => Assert.Equal(Run(english), Run(korean));

    /// <summary>
    /// Per these rows, English input passes through unchanged. A bare item name becomes a buy
    /// command and a bare moon name becomes a route. An unknown noun stays as typed after the
    /// translated verb, as in "항로 바나나" giving "route 바나나".
    /// </summary>
    [Theory]
    [InlineData("", "")]
    [InlineData("\u3147\u3147", "confirm")]
    [InlineData("\u3134\u3134", "deny")]
    [InlineData("buy shovel", "buy shovel")]
    [InlineData("업그레이드", "lgu")]
    [InlineData("전환 철수", "switch 철수")]
    [InlineData("구매 손전등 2", "buy flashlight 2")]
    [InlineData("손전등", "buy flashlight")]
    [InlineData("어슈어런스", "route assurance")]
    [InlineData("회사 건물 정보", "info company")]
    [InlineData("정보 올가미 벼룩", "info snare flea")]
    [InlineData("항로 바나나", "route 바나나")]
    [InlineData("구매 바나나 3", "buy 바나나 3")]
    public void TranslateTerminalInputBranches(string input, string command) =>
        Assert.Equal(command, Call("TranslateTerminalInput", input, Open()));

    [Theory]
    [InlineData("손전", false, "flashlight")]
    [InlineData("손", false, null)]
    [InlineData("왼쪽", false, null)]
    [InlineData("왼쪽 모서리", false, "left corner curtain")]
    [InlineData("왼쪽 커튼", false, "left curtain")]
    [InlineData("어슈", true, "assurance")]
    [InlineData("회사 건물", true, "company")]
    public void ResolveTerminalNounTakesOneUnambiguousPrefix(string noun, bool moon, string word)
    {
        // Builds a verb keyword whose compatible nouns each carry an empty result node, which is
        // enough for noun lookup.
        TerminalKeyword Verb(string verb, params string[] nouns) => new TerminalKeyword { word = verb, isVerb = true, compatibleNouns = System.Array.ConvertAll(nouns, name => new CompatibleNoun { noun = new TerminalKeyword { word = name }, result = new TerminalNode() }) };
        Host.Start();
        // "flashlight" is listed twice, yet "손전" must still resolve to it. "왼쪽" must give null
        // because, per the rows, it leads to both curtains, while the longer inputs pick one of
        // them.
        var keywords = new[] { Verb("buy", "flashlight", "flashlight", "left curtain", "left corner curtain"), Verb("route", "assurance", "company") };
        // The `moon` flag chooses the route verb and the moon lookup. Otherwise the buy verb is
        // used.
        Assert.Equal(word, Call("ResolveTerminalNoun", keywords, moon ? "route" : "buy", noun, moon));
    }
}
