// Stand-in for CustomStoryLogs (Yorimor): story logs that other mods add, their unlock message,
// the "Custom Contents" section of the terminal's log page, and the placement tool's UI.
using System.Collections.Generic;
using System.Text;
using BepInEx;
using HarmonyLib;
using TMPro;
using UnityEngine;

namespace CustomStoryLogs
{
    [BepInPlugin("Yorimor.CustomStoryLogs", "CustomStoryLogs", "1.0.0")]
    public class CustomStoryLogs : BaseUnityPlugin
    {
        public static readonly List<string> UnlockedLogs = new List<string>();

        void Awake() => new Harmony("Yorimor.CustomStoryLogs").Patch(AccessTools.Method(typeof(Terminal), "TextPostProcess"),
            postfix: new HarmonyMethod(typeof(Patches.TerminalPatches), nameof(Patches.TerminalPatches.AddCustomLogsToTerminalDisplay)));

        public static void ReceiveUnlockMsgFromServer(string logTitle)
        {
            if (!UnlockedLogs.Contains(logTitle)) UnlockedLogs.Add(logTitle);
            if (HUDManager.Instance != null) HUDManager.Instance.DisplayTip("Custom Contents", "Found journal entry: '" + logTitle + "'");
        }
    }

    public class PlacementTool : MonoBehaviour
    {
        public void Start()
        {
            AddLabel("Header", "CustomStoryLogs Placement Tool\nAlt+L: Toggle Menu\t\tAlt+K: Toggle Edit");
            AddLabel("MoonLabel", "Moon");
            AddLabel("PositionLabel", "Position");
            AddLabel("PositionValue", transform.position.ToString());
            AddLabel("SaveButton", "Save to Json");
        }

        void AddLabel(string name, string text)
        {
            var label = new GameObject(name).AddComponent<TextMeshProUGUI>();
            label.transform.SetParent(transform);
            label.text = text;
        }
    }
}

namespace CustomStoryLogs.Patches
{
    public static class TerminalPatches
    {
        // The mod's postfix on Terminal.TextPostProcess: the log page lists the unlocked custom logs.
        public static void AddCustomLogsToTerminalDisplay(ref string __result)
        {
            if (!__result.Contains("SIGURD'S LOG ENTRIES") || CustomStoryLogs.UnlockedLogs.Count == 0) return;
            var page = new StringBuilder(__result.TrimEnd()).Append("\n\n").Append("Custom Contents").Append("\n");
            foreach (string log in CustomStoryLogs.UnlockedLogs) page.Append("\n").Append(log);
            __result = page.Append("\n\n").ToString();
        }
    }
}
