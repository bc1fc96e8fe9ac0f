/*
 * Checks how moon names and descriptions read on the ship's map screen and on the landing intro,
 * plus three plugin helpers reached through Call from HudTests. Land runs StartOfRound's
 * non-public openingDoorsSequence as a coroutine, after which the HUD planet-info labels are
 * asserted. The main test walks a built-in moon, the LethalLevelLoader moon at index 1 and an
 * unlisted moon. It then runs with the translateMoonNames setting turned off and back on.
 */
using System.Collections;
using System.Reflection;
using BepInEx.Configuration;
using LethalLevelLoader;
using UnityEngine;
using Xunit;
using static HudTests;

public class MoonTests
{
    /// <summary>
    /// GetMethod returns null if the name no longer matches, and Invoke then throws
    /// NullReferenceException.
    /// </summary>
    static void Land(StartOfRound round) =>
        round.StartCoroutine((IEnumerator)typeof(StartOfRound).GetMethod("openingDoorsSequence", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(round, null));

    [Fact]
    public void MoonsReadInKoreanOnMapScreenAndAtLanding()
    {
        Host.Start();
        var hud = new GameObject("HUD").AddComponent<HUDManager>();
        hud.planetInfoHeaderText = Text();
        hud.planetInfoSummaryText = Text();
        hud.planetRiskLevelText = Text();
        hud.planetIntroAnimator = new GameObject("Intro").AddComponent<Animator>();
        var hazard = Text(hud.planetIntroAnimator.gameObject, "HAZARD LEVEL:");
        var round = new GameObject("Round").AddComponent<StartOfRound>();
        round.screenLevelDescription = Text();
        // Confirms levels[1] and the LethalLevelLoader entry are one object, not copies.
        Assert.Same(round.levels[1], PatchedContent.ExtendedLevels[1].SelectableLevel);

        round.currentLevel = round.levels[0];
        round.SetMapScreenInfoToCurrentLevel();
        Assert.Equal("궤도 비행 중: 41 익스페리멘테이션 (Experimentation)\n인구: 버려짐\n환경: 건조함. 산업 시설의 잔해로 짙은 연무가 더 심해졌습니다.\n동물상: 알 수 없음\n", round.screenLevelDescription.text);
        Land(round);
        Assert.Equal("행성: 41 익스페리멘테이션 (Experimentation)", hud.planetInfoHeaderText.text);
        // Split('\n', 2)[1] drops the map text's first line, so the landing summary must equal the
        // map description without the orbiting line and its trailing newline.
        Assert.Equal(round.screenLevelDescription.text.Split('\n', 2)[1].Trim(), hud.planetInfoSummaryText.text);
        Assert.Equal("B", hud.planetRiskLevelText.text);
        Assert.Equal("위험도:", hazard.text);

        round.currentLevel = round.levels[1];
        Land(round);
        Assert.Equal("행성: 220 어슈어런스 (Assurance)", hud.planetInfoHeaderText.text);
        Assert.Equal("인구: 버려짐\n환경: 바위 지형. 강한 바람이 붑니다.\n동물상: 소수 종이 우세합니다.", hud.planetInfoSummaryText.text);

        // An unlisted moon keeps its English name with no bracketed original, and only the
        // POPULATION, CONDITIONS and FAUNA labels are translated.
        round.currentLevel = new SelectableLevel { PlanetName = "47 Infernis", riskLevel = "A", LevelDescription = "POPULATION: None\nCONDITIONS: Volcanic.\nFAUNA: Unknown" };
        round.SetMapScreenInfoToCurrentLevel();
        Assert.Equal("궤도 비행 중: 47 Infernis\n인구: None\n환경: Volcanic.\n동물상: Unknown\n", round.screenLevelDescription.text);
        Land(round);
        Assert.Equal("행성: 47 Infernis", hud.planetInfoHeaderText.text);

        // The setting is a private static field read by reflection; finally restores it even if a
        // call throws, so later tests in the same process see names translated again.
        var names = (ConfigEntry<bool>)typeof(ScrapDisplayPlugin).GetField("translateMoonNames", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        names.Value = false;
        try
        {
            round.currentLevel = round.levels[0];
            round.SetMapScreenInfoToCurrentLevel();
            Land(round);
        }
        finally { names.Value = true; }
        // With names off, the moon name stays English while the field labels are still translated.
        Assert.StartsWith("궤도 비행 중: 41 Experimentation\n인구: 버려짐", round.screenLevelDescription.text);
        Assert.Equal("행성: 41 Experimentation", hud.planetInfoHeaderText.text);
    }

    /// <summary>
    /// Digits and underscores are removed throughout, not only from a leading number, as
    /// Researcher_6_x1753B turning into ResearcherxB shows; null yields an empty string.
    /// </summary>
    [Theory]
    [InlineData("41 Experimentation", "Experimentation")]
    [InlineData("  8 - Titan", "Titan")]
    [InlineData("Researcher_6_x1753B", "ResearcherxB")]
    [InlineData(null, "")]
    public void GetMoonNameDropsTheNumber(string planet, string expected)
    {
        Assert.Equal(expected, Call<string>("GetMoonName", planet));
    }

    /// <summary>
    /// Row one matches across a line break, a leading space and a double space. Row two shows that
    /// matching ignores case and only the first hit is replaced. An unchanged translation or an
    /// all-whitespace original leaves the text as it was.
    /// </summary>
    [Theory]
    [InlineData("Orbiting: X\nPOPULATION: Abandoned\n CONDITIONS:  Rocky.\nEnd", "POPULATION: Abandoned CONDITIONS: Rocky.", "K", "Orbiting: X\nK\nEnd")]
    [InlineData("population: abandoned / POPULATION: Abandoned", "POPULATION: Abandoned", "K", "K / POPULATION: Abandoned")]
    [InlineData("POPULATION: Abandoned", "POPULATION: Abandoned", "POPULATION: Abandoned", "POPULATION: Abandoned")]
    [InlineData("POPULATION: Abandoned", " ", "K", "POPULATION: Abandoned")]
    public void ReplaceMoonDescriptionMatchesAcrossWhitespace(string text, string original, string translated, string expected)
    {
        Assert.Equal(expected, Call<string>("ReplaceMoonDescription", text, original, translated));
    }

    /// <summary>
    /// The English name is added in brackets only when displayed equals planet and a translation
    /// exists; in the Researcher row, digits are dropped from both names.
    /// </summary>
    [Theory]
    [InlineData("41 Experimentation", "41 Experimentation", "41 익스페리멘테이션 (Experimentation)")]
    [InlineData("220 Assurance", "41 Experimentation", "220 Assurance")]
    [InlineData("47 Infernis", "47 Infernis", "47 Infernis")]
    [InlineData("Researcher_6_x1753B", "Researcher_6_x1753B", "연구원xB (ResearcherxB)")]
    public void BilingualMoonNamePutsTheEnglishNameBeside(string displayed, string planet, string expected)
    {
        Host.Start();
        Assert.Equal(expected, Call<string>("BilingualMoonName", displayed, planet));
    }
}
