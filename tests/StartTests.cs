/*
 * Sets run-wide xUnit rules: tests never run in parallel, and the ShutdownLast orderer puts the
 * collection named Shutdown after every other one. StartTests checks that the plugin starts with
 * no warnings and writes the HUD clock with a Korean AM/PM marker on its own line. ShutdownTests
 * stops the plugin and checks that its subtitle label and scene-load handling are gone.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Xunit.Abstractions;

[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: TestCollectionOrderer("ShutdownLast", "Tests")]

// The plug-in wakes once a process, as under BepInEx: the test that destroys it runs last.
public class ShutdownLast : ITestCollectionOrderer
{
    /// <summary>
    /// OrderBy is stable, so other collections keep their relative order and only Shutdown, keyed
    /// 1, moves to the end.
    /// </summary>
    public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> collections) =>
        collections.OrderBy(collection => collection.DisplayName == "Shutdown" ? 1 : 0);
}

public class StartTests
{
    [Fact]
    public void PluginStartsAndTranslatesTheClock()
    {
        Host.Start();
        Assert.Empty(Host.StartWarnings);

        var hud = new GameObject("HUD").AddComponent<HUDManager>();
        hud.clockNumber = new GameObject("Clock").AddComponent<TMPro.TextMeshProUGUI>();
        hud.SetClock(0.25f, 14f);
        Assert.Equal("9:30\n오전", hud.clockNumber.text);
    }
}

[Collection("Shutdown")]
public class ShutdownTests
{
    [Fact]
    public void DestroyingThePluginRemovesItsSubtitlesAndSceneHook()
    {
        Host.Start();
        new GameObject("HUD").AddComponent<HUDManager>();
        new GameObject("Speaker").AddComponent<AudioSource>().PlayOneShot(new AudioClip { name = "BerunahEventSpeech", length = 2f });
        // FindObjectsOfTypeAll also finds inactive objects; SingleOrDefault gives null when no
        // label named KoreanSubtitles exists and throws if there are several.
        TextMeshProUGUI Subtitle() => Resources.FindObjectsOfTypeAll<TextMeshProUGUI>().SingleOrDefault(text => text.name == "KoreanSubtitles");
        // One frame lets the played event speech show its cue.
        Host.Frame();
        Assert.Equal("경고: 즉시 대피하십시오.", Subtitle().text);

        Host.Stop();
        Assert.Null(Subtitle());
        SceneManager.SetActiveScene(SceneManager.CreateScene("BerunahScene"));
        TextMeshProUGUI line = new GameObject("Cutscenestuff").AddComponent<TextMeshProUGUI>();
        line.text = "I was there";
        // After Stop, loading this scene must leave the English line untouched.
        SceneManager.LoadScene("BerunahScene", LoadSceneMode.Additive);
        Assert.Equal("I was there", line.text);
    }
}
