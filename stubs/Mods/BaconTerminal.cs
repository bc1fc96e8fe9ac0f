// Stand-in for BaconTerminal: with its modern pages on, the moons and store pages of the game's terminal
// are its own tables, padded column by column; its settings rows are dropdowns in the game's settings.
using System.Linq;
using System.Text;
using BepInEx;
using HarmonyLib;
using TMPro;
using UnityEngine;

namespace BaconTerminal
{
    [BepInPlugin("baconterminal", "BaconTerminal", "1.0.0")]
    public class Plugin : BaseUnityPlugin
    {
        void Awake()
        {
            var harmony = new Harmony("baconterminal");
            harmony.Patch(AccessTools.Method(typeof(Terminal), "TextPostProcess"),
                postfix: new HarmonyMethod(typeof(Plugin), nameof(ShowPage)) { priority = Priority.Low });
            harmony.Patch(AccessTools.Method(typeof(QuickMenuManager), "Start"),
                postfix: new HarmonyMethod(typeof(Plugin), nameof(AddSettings)));
        }

        static void ShowPage(TerminalNode node, ref string __result)
        {
            if (!TerminalLook.ModernPages) return;
            if (node.name == "MoonsCatalogue") __result = ModernPages.MoonsPage();
            if (node.name == "0_StoreHub") __result = ModernPages.StorePage();
        }

        static void AddSettings(QuickMenuManager __instance) => SettingsRows.AddToSettings(__instance.settingsPanel);
    }

    public static class TerminalLook
    {
        public static bool ModernPages { get; set; }
    }

    public static class ModernPages
    {
        public static string MoonsPage()
        {
            Terminal terminal = Object.FindObjectsOfType<Terminal>().Last();
            CompatibleNoun[] routes = terminal.terminalNodes.allKeywords.First(keyword => keyword.isVerb && keyword.word == "route").compatibleNouns;
            var page = new StringBuilder("\n  MOONS\n\n");
            page.Append(PadRight("MOON", 24)).Append(PadLeft("PRICE", 8)).Append("  WEATHER\n");
            foreach (SelectableLevel level in terminal.moonsCatalogueList)
            {
                int price = routes.Where(noun => level.PlanetName.ToLower().EndsWith(noun.noun.word)).Select(noun => noun.result.itemCost).FirstOrDefault();
                string weather = level.currentWeather == LevelWeatherType.None ? "Clear" : level.currentWeather.ToString();
                page.Append(PadRight(Fit(level.PlanetName, 22), 24)).Append(PadLeft("$" + price, 8)).Append("  " + weather + "\n");
            }
            return page.ToString();
        }

        public static string StorePage()
        {
            Terminal terminal = Object.FindObjectsOfType<Terminal>().Last();
            CompatibleNoun[] products = terminal.terminalNodes.allKeywords.First(keyword => keyword.isVerb && keyword.word == "buy").compatibleNouns;
            var page = new StringBuilder("\n");
            foreach (string section in new[] { "ITEMS", "UNLOCKABLES" })
            {
                page.Append(PadRight(section, 24)).Append(PadLeft("", 6)).Append(PadLeft("PRICE", 8)).Append("\n");
                foreach (CompatibleNoun product in products.Where(product => product.result.buyItemIndex >= 0 == (section == "ITEMS")))
                {
                    string name = product.result.buyItemIndex < 0 ? product.noun.word : terminal.buyableItemsList[product.result.buyItemIndex].itemName;
                    page.Append(PadRight(Fit(name, 22), 24)).Append(PadLeft("", 6)).Append(PadLeft("$" + product.result.itemCost, 8)).Append("\n");
                }
                page.Append("\n");
            }
            return page.ToString();
        }

        public static string Fit(string text, int width) => text.Length <= width ? text : text.Substring(0, width - 1) + "…";

        public static string PadRight(string text, int width) => text.PadRight(width);

        public static string PadLeft(string text, int width) => text.PadLeft(width);
    }

    public static class SettingsRows
    {
        // One dropdown row for each of BaconTerminal's settings, under the game's settings panel.
        public static void AddToSettings(GameObject panel)
        {
            AddRow(panel, "Theme", 0, "Original", "Amber", "Ice", "Company", "Vapor", "Mono");
            AddRow(panel, "Pages", TerminalLook.ModernPages ? 0 : 1, "Modern", "Classic");
        }

        static void AddRow(GameObject panel, string setting, int value, params string[] options)
        {
            var row = new GameObject("BaconTerminal " + setting);
            if (panel != null) row.transform.SetParent(panel.transform);
            var label = new GameObject("Label").AddComponent<TextMeshProUGUI>();
            label.transform.SetParent(row.transform);
            label.text = setting;
            TMP_Dropdown dropdown = row.AddComponent<TMP_Dropdown>();
            dropdown.captionText = new GameObject("Caption").AddComponent<TextMeshProUGUI>();
            dropdown.captionText.transform.SetParent(row.transform);
            dropdown.options.AddRange(options.Select(option => new TMP_Dropdown.OptionData(option)));
            dropdown.value = value;
            dropdown.RefreshShownValue();
        }
    }
}
