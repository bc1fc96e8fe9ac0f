/*
 * Checks that Korean text and textures replace English in components from several moon and
 * interior mods: a cassette route reveal, a distress warning, story log unlocks, a placement tool,
 * scene UI, a crafting station, labels in loaded scenes, and materials. Each test first calls
 * `Land`, which starts the host and sets the current planet name on a new `StartOfRound`. Some
 * outputs depend on that planet, such as the crafting station, which switches language by moon.
 * `LoadScene` builds objects inside a new scene and then loads that scene, so the code that reacts
 * to scene loads sees objects already in place.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using CustomStoryLogs;
using HarmonyLib;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using WesleyMoonScripts.Components;
using WesleysInteriorTools.Features;
using Xunit;

public class WesleyTests
{
    static T Make<T>(string name, Transform parent = null) where T : Component
    {
        var made = new GameObject(name).AddComponent<T>();
        // Parenting is optional. Without a parent the object stays at the scene root, where later
        // lookups by root name will not find it.
        if (parent != null) made.transform.SetParent(parent);
        return made;
    }

    static TMP_Text Label(string name, string text, Transform parent = null)
    {
        TMP_Text label = Make<TextMeshProUGUI>(name, parent);
        label.text = text;
        return label;
    }

    static void Land(string planet)
    {
        Host.Start();
        Make<StartOfRound>("StartOfRound").currentLevel = new SelectableLevel { PlanetName = planet };
    }

    // Builds the scene's objects, then loads it as Unity does (sceneLoaded).
    static void LoadScene(string name, Action build)
    {
        Scene previous = SceneManager.GetActiveScene();
        // The new scene is made active during `build()` so that every GameObject created there
        // belongs to it. The previous scene is restored before loading, so later objects do not
        // land in the new scene.
        SceneManager.SetActiveScene(SceneManager.CreateScene(name));
        build();
        SceneManager.SetActiveScene(previous);
        SceneManager.LoadScene(name, LoadSceneMode.Additive);
    }

    [Fact]
    public void TapeDistressStoryLogsAndSceneUiShowKorean()
    {
        Land("85 Gratar");
        var tape = Make<LevelCassetteLoader>("Cassette");
        tape.routeName = "Gratar";
        tape.routeHeaderText = Label("Header", "");
        tape.routeBodyText = Label("Body", "");
        tape.TapeEnded();
        Assert.Equal("항로 발견! 목적지: Gratar", tape.routeHeaderText.text + " " + tape.routeBodyText.text);
        // Harmony's current instructions are the patched IL of `TapeEnded`. This asserts that it
        // still calls `StartLevelSignals` exactly once after the Korean text is applied.
        Assert.Single(PatchProcessor.GetCurrentInstructions(typeof(LevelCassetteLoader).GetMethod("TapeEnded")),
            instruction => instruction.Calls(typeof(LevelCassetteLoader).GetMethod("StartLevelSignals")));

        var counter = Make<DayCounterEvent>("DayCounter");
        counter.creatureNames = new[] { "ForestGiant" };
        counter.warningText = Label("Warning", "");
        // The first argument, 3, reappears as "Arrival in 3 days". That line and the creature name
        // stay English, while the header lines above them are translated.
        counter.PlayWarningClientRpc(3, 0);
        Assert.Equal("!!!경고!!!\n조난 신호 수신:\n자동 발신 메시지입니다.\n자동항법 함선 상태 위급\n승무원 상태: 응답 없음\n" +
            "자동항법 상태: 응답 없음\n항법 상태: 응답 없음\nForestGiant\nArrival in 3 days", counter.warningText.text);

        var hud = Make<HUDManager>("HUDManager");
        hud.tipsPanelHeader = (TextMeshProUGUI)Label("TipHeader", "");
        hud.tipsPanelBody = (TextMeshProUGUI)Label("TipBody", "");
        CustomStoryLogs.CustomStoryLogs.ReceiveUnlockMsgFromServer("Factory memo");
        Assert.Equal("사용자 지정 기록", hud.tipsPanelHeader.text);
        // The unlocked memo must also show up at the end of the terminal's "sigurd" log list,
        // under the Korean custom log title.
        Assert.EndsWith("\n첫 번째 기록 - 7월 4일\n\n사용자 지정 기록\n\nFactory memo\n\n", TerminalTests.Run("sigurd"));

        var tool = Make<PlacementTool>("PlacementTool");
        tool.Start();
        var ui = Make<MoonSceneUI>("MoonSceneUI");
        ui.labels = new[] { Label("Skip", "", ui.transform), Label("Moon", "", ui.transform) };
        ui.texts = new[] { "Hold [E] to skip ", "Gratar" };
        ui.Start();
        // The tool's labels come first, then the scene UI's labels, in child order. The skip hint
        // is translated, while the moon name "Gratar" and the coordinate text are kept as they
        // are.
        Assert.Equal(new[] { "스토리 로그 배치 도구\nAlt+L: 메뉴 열기/닫기\t\tAlt+K: 편집 모드 전환", "위성", "위치", "(0.00, 0.00, 0.00)",
            "JSON으로 저장", "[E]를 길게 눌러 건너뛰기", "Gratar" },
            tool.GetComponentsInChildren<TMP_Text>(true).Concat(ui.GetComponentsInChildren<TMP_Text>(true)).Select(label => label.text));
    }

    [Theory]
    [InlineData("85 Gratar", "강철 - 3\n화학 물질 - 1", "산탄총 탄약 4x", "화학 물질", "재료 부족", "> 이 물품을 제작할까요? (Y/N)")]
    [InlineData("41 Experimentation", "Steel - 3\nChemicals - 1", "Shotgun shell 4x", "Chemicals", "Not enough resources", "> Fabricate item y/n?")]
    public void CraftingStationSpeaksKoreanOnlyOnCraftingMoons(string planet, params string[] shown)
    {
        Land(planet);
        FactoryCraftingStation station = null;
        LoadScene("Factory", () =>
        {
            station = Make<FactoryCraftingStation>("CraftingStation");
            station.materialsText = Label("Materials", "", station.transform);
            station.selectedItemText = Label("Selected", "", station.transform);
            station.missingMaterialText = Label("Missing", "", station.transform);
            station.notEnoughPrompt = Label("NotEnough", "Not enough resources", station.transform).gameObject;
            station.fabricatePrompt = Label("Fabricate", "> Fabricate item y/n?", station.transform).gameObject;
        });
        // The recipe needs 1 Steel and 2 Chemicals. With 3 Steel and 1 Chemicals stored, Chemicals
        // is short by one, so `CheckIfEnoughItems` is false and "Chemicals" is shown as the
        // missing material.
        station.recipes = new[] { new CraftingRecipe { product = "Shotgun shell", amount = 4, materials = new[] { "Steel", "Chemicals" }, amounts = new[] { 1, 2 } } };
        station.storedMaterials["Steel"] = 3;
        station.storedMaterials["Chemicals"] = 1;
        station.OnNetworkSpawn();
        station.UpdateSelectedItemClientRpc(0);
        Assert.False(station.CheckIfEnoughItems());
        // The expected labels are the materials, selected, and missing texts, followed by the two
        // prompts. Only the Gratar row expects Korean.
        Assert.Equal(shown, station.GetComponentsInChildren<TMP_Text>(true).Select(label => label.text));
    }

    [Theory]
    [InlineData("ShipScene", "ShipWarningDisplay", "Header", "Ship receiving data...", "함선 데이터 수신 중...")]
    [InlineData("OldredScene", "Cube.002", "LogText1", "Copyright (C) 2107 Distributioner\nPress any key", "저작권 (C) 2107 Distributioner\nPress any key")]
    [InlineData("BerunahScene", "Cutscenestuff", "Subtitle", "I was there", "나는 거기에 있었다")]
    [InlineData("EmpraScene", "Cutscenestuff", "LowO2Warning", "ALERT!", "경고!")]
    [InlineData("SpecialPlaceScene", "Environment", "doorHydraulics", "DOOR POWER:", "출입문 전력:")]
    [InlineData("EmpraScene", "Cutscenestuff", "Title", "ALERT!", "ALERT!")]
    [InlineData("BerunahScene", "Props", "Subtitle", "I was there", "I was there")]
    public void LoadedScenesShowKoreanText(string scene, string root, string name, string english, string shown)
    {
        Land("41 Experimentation");
        TMP_Text label = null;
        // The label is placed under a root object with the given name inside the loaded scene. The
        // last two rows show that the same label name under a different root, or a different name
        // under the same root, keeps its English text.
        LoadScene(scene, () => label = Label(name, english, new GameObject(root).transform));
        Assert.Equal(shown, label.text);
    }

    [Theory]
    [InlineData("85 Gratar", "FactorySign", null, "GratarFactorySign.png 256x128")]
    [InlineData("41 Experimentation", "FactorySign", null, null)]
    [InlineData("41 Experimentation", "WarningPoster", "SpecialPlaceScene", "FilitriosWarningPoster.png 512x256")]
    [InlineData("41 Experimentation", "WarningPoster", "BerunahScene", null)]
    [InlineData("41 Experimentation", "ToyStoreBanner", "SpecialPlaceScene", null)]
    public void RegisteredTexturesReplaceTheirMaterials(string planet, string material, string scene, string texture)
    {
        Land(planet);
        var shown = new Material { name = material };
        // Loading an empty scene is enough to trigger scene-based texture swaps. Without a scene,
        // the landing path is driven instead.
        if (scene != null) LoadScene(scene, () => { });
        else
        {
            var hud = Make<HUDManager>("HUDManager");
            hud.planetInfoHeaderText = (TextMeshProUGUI)Label("Header", "CELESTIAL BODY: " + planet);
            hud.planetInfoSummaryText = (TextMeshProUGUI)Label("Summary", "");
            hud.planetRiskLevelText = (TextMeshProUGUI)Label("Risk", "");
            // The private `openingDoorsSequence` coroutine is run to completion synchronously by
            // calling `MoveNext` until it returns false. The header shows the planet name, so the
            // planet-specific sign can be chosen during landing.
            var landing = (IEnumerator)typeof(StartOfRound).GetMethod("openingDoorsSequence", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(StartOfRound.Instance, null);
            while (landing.MoveNext()) { }
        }
        UnityEngine.Object.Destroy(shown);
        // The result is null when no texture was set. Otherwise it is the texture's name and size,
        // which must match the registered image for that material, planet and scene.
        Assert.Equal(texture, shown.mainTexture == null ? null : $"{shown.mainTexture.name} {shown.mainTexture.width}x{shown.mainTexture.height}");
    }
}
