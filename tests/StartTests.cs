using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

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
