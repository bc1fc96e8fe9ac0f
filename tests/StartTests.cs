using System.Collections.Generic;
using BepInEx.Logging;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class StartTests
{
    [Fact]
    public void PluginStartsAndTranslatesTheClock()
    {
        var warnings = new List<string>();
        void Record(object sender, LogEventArgs args)
        {
            if (args.Level <= LogLevel.Warning) warnings.Add(args.Data.ToString());
        }
        ManualLogSource.Logged += Record;
        Host.Start();
        ManualLogSource.Logged -= Record;
        Assert.Empty(warnings);

        var hud = new GameObject("HUD").AddComponent<HUDManager>();
        hud.clockNumber = new GameObject("Clock").AddComponent<TMPro.TextMeshProUGUI>();
        hud.SetClock(0.25f, 14f);
        Assert.Equal("9:30\n오전", hud.clockNumber.text);
    }
}
