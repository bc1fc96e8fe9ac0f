// Stand-in for Lategame Upgrades (MoreShipUpgrades) and InteractiveTerminalAPI: typing "lgu" opens the
// upgrade store, a box of upgrade rows wrapped through WrapText; the help page gets its LATEGAME entry.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BepInEx;
using HarmonyLib;

namespace MoreShipUpgrades
{
    [BepInPlugin("com.malco.lethalcompany.moreshipupgrades", "Lategame Upgrades", "1.0.0")]
    public class Plugin : BaseUnityPlugin
    {
        void Awake()
        {
            var harmony = new Harmony("com.malco.lethalcompany.moreshipupgrades");
            harmony.Patch(AccessTools.Method(typeof(Terminal), "Awake"),
                postfix: new HarmonyMethod(typeof(Plugin), nameof(AddHelp)));
            harmony.Patch(AccessTools.Method(typeof(Terminal), "ParsePlayerSentence"),
                prefix: new HarmonyMethod(typeof(Plugin), nameof(OpenStore)));
        }

        static void AddHelp(Terminal __instance) =>
            UI.TerminalNodes.HelpTerminalNode.SetupLGUHelpCommand(__instance.terminalNodes.allKeywords.First(keyword => keyword.word == "help").specialKeywordResult);

        static bool OpenStore(Terminal __instance, ref TerminalNode __result)
        {
            string typed = __instance.screenText.text.Substring(__instance.screenText.text.Length - __instance.textAdded);
            if (typed.Trim().ToLower() != "lgu") return true;
            __result = new TerminalNode { name = "LguStore", displayText = new UI.Application.UpgradeStoreApplication().GetApplicationText() };
            return false;
        }
    }
}

namespace MoreShipUpgrades.UI.TerminalNodes
{
    public static class HelpTerminalNode
    {
        public static void SetupLGUHelpCommand(TerminalNode helpNode) =>
            helpNode.displayText += ">LATEGAME\nTo see the list of Lategame Upgrades.\n\n";
    }
}

namespace MoreShipUpgrades.UI.Application
{
    using InteractiveTerminalAPI.Util;

    public class UpgradeStoreApplication
    {
        internal static readonly (string name, int level, int maxLevel, int price)[] Upgrades =
            { ("Beekeeper", 1, 4, 450), ("Protein Powder", 0, 3, 1000), ("Bigger Lungs", 3, 3, 0) };

        public string GetApplicationText()
        {
            const int width = 52;
            var text = new StringBuilder("╭" + new string('─', width) + "╮\n");
            text.Append(Tools.WrapText("Lategame Upgrades", width, "│ ", " │", false));
            text.Append("├" + new string('─', width) + "┤\n");
            foreach ((string name, int level, int maxLevel, int price) in Upgrades)
            {
                string levels = new string('●', level) + new string('○', maxLevel - level);
                text.Append(Tools.WrapText(name.PadRight(24) + levels.PadRight(6) + (level == maxLevel ? "MAX LEVEL" : "$" + price), width, "│ ", " │", false));
            }
            return text.Append("╰" + new string('─', width) + "╯\n").ToString();
        }
    }
}

namespace InteractiveTerminalAPI.Util
{
    public static class Tools
    {
        // Wraps the text into lines of the available length, each between the two paddings.
        public static string WrapText(string text, int availableLength, string leftPadding = "", string rightPadding = "", bool isChildren = true)
        {
            int room = availableLength - leftPadding.Length - rightPadding.Length;
            var lines = new List<string> { "" };
            foreach (string word in text.Split(' '))
            {
                if (lines[lines.Count - 1].Length > 0 && lines[lines.Count - 1].Length + 1 + word.Length > room) lines.Add("");
                lines[lines.Count - 1] += (lines[lines.Count - 1].Length == 0 ? "" : " ") + word;
            }
            return string.Concat(lines.Select(line => leftPadding + line.PadRight(room) + rightPadding + "\n"));
        }
    }
}
