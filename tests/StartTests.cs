using System.Collections.Generic;
using System.Runtime.CompilerServices;
using BepInEx.Logging;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class StartTests
{
    // The plug-in wakes once a process, as under BepInEx: record the warnings of whichever test starts the host.
    static readonly List<string> warnings = new List<string>();

    [ModuleInitializer]
    internal static void RecordStartWarnings() => ManualLogSource.Logged += (sender, args) =>
    {
        if (Host.Plugin == null && args.Level <= LogLevel.Warning) warnings.Add(args.Data.ToString());
    };

    [Fact]
    public void PluginStartsAndTranslatesTheClock()
    {
        Host.Start();
        Assert.Empty(warnings);

        var hud = new GameObject("HUD").AddComponent<HUDManager>();
        hud.clockNumber = new GameObject("Clock").AddComponent<TMPro.TextMeshProUGUI>();
        hud.SetClock(0.25f, 14f);
        Assert.Equal("9:30\n오전", hud.clockNumber.text);
    }
}
