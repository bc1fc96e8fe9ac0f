// Stand-in for LethalLevelLoader's plug-in: its patches put the simulate command of its TerminalManager
// (stubs/Game/LethalLevelLoader.cs, which the plug-in compiles against) into the game's terminal.
using BepInEx;
using HarmonyLib;

namespace LethalLevelLoader
{
    [BepInPlugin("imabatby.lethallevelloader", "LethalLevelLoader", "1.0.0")]
    public class Plugin : BaseUnityPlugin
    {
        void Awake()
        {
            var harmony = new Harmony("imabatby.lethallevelloader");
            harmony.Patch(AccessTools.Method(typeof(Terminal), "Awake"),
                postfix: new HarmonyMethod(typeof(TerminalManager), nameof(TerminalManager.CreateSimulateKeyword)));
            harmony.Patch(AccessTools.Method(typeof(Terminal), "LoadNewNode"),
                prefix: new HarmonyMethod(typeof(TerminalManager), nameof(TerminalManager.OnBeforeLoadNewNode)));
        }
    }
}
