// Stand-in for TerminalUtils (mrov), with MrovLib's store entries and LethalLib's shop registrations:
// the typed commands sort, filter and preview re-show the moons or store catalogue in that order,
// built as a header with its details and a table from the game's terminal.
using System;
using System.Collections.Generic;
using System.Linq;
using BepInEx;
using HarmonyLib;

namespace MrovLib.ContentType
{
    public class BuyableThing
    {
        public string Name;
        public int Price;
    }

    public class BuyableItem : BuyableThing
    {
        public Item Item;
    }

    public class BuyableUnlockable : BuyableThing { }
}

namespace LethalLib.Modules
{
    public static class Items
    {
        public static List<ShopItem> shopItems = new List<ShopItem>();

        public class ShopItem
        {
            public Item item;
            public bool wasRemoved;
        }
    }
}

namespace TerminalUtils
{
    using MrovLib.ContentType;

    [BepInPlugin("mrov.TerminalUtils", "TerminalUtils", "1.0.0")]
    public class Plugin : BaseUnityPlugin
    {
        internal static string Sort = "none", Filter = "none", Preview = "weather";

        void Awake()
        {
            var harmony = new Harmony("mrov.TerminalUtils");
            harmony.Patch(AccessTools.Method(typeof(Terminal), "ParsePlayerSentence"),
                prefix: new HarmonyMethod(typeof(Patches.TerminalParsePlayerSentencePatch), nameof(Patches.TerminalParsePlayerSentencePatch.GameMethodPatch)));
            harmony.Patch(AccessTools.Method(typeof(Terminal), "TextPostProcess"),
                postfix: new HarmonyMethod(typeof(Plugin), nameof(ShowCatalogue)));
        }

        static void ShowCatalogue(TerminalNode node, ref string __result)
        {
            if (node.name == "TerminalUtilsMoons") __result = new Nodes.MoonCatalogue().GetNodeText(node);
            if (node.name == "TerminalUtilsStore") __result = new Nodes.StoreCatalogue().GetNodeText(node);
        }

        internal static Dictionary<int, string> Details(bool preview)
        {
            var details = new Dictionary<int, string>();
            if (preview) details[0] = "PREVIEW: " + Preview.ToUpper();
            details[details.Count] = "SORT: " + Sort.ToUpper() + "; FILTER: " + Filter.ToUpper();
            return details;
        }
    }

    public static class TerminalManager
    {
        // The store's entries: the game's buyable items and its other products, with their prices.
        public static List<BuyableThing> GetCurrentStoreItems()
        {
            Terminal terminal = UnityEngine.Object.FindObjectsOfType<Terminal>().Last();
            CompatibleNoun[] products = terminal.terminalNodes.allKeywords.First(keyword => keyword.isVerb && keyword.word == "buy").compatibleNouns;
            var entries = new List<BuyableThing>();
            for (int index = 0; index < terminal.buyableItemsList.Length; index++)
                entries.Add(new BuyableItem { Item = terminal.buyableItemsList[index], Name = terminal.buyableItemsList[index].itemName,
                    Price = products.Where(product => product.result.buyItemIndex == index).Select(product => product.result.itemCost).FirstOrDefault() });
            foreach (CompatibleNoun product in products.Where(product => product.result.buyItemIndex < 0))
                entries.Add(new BuyableUnlockable { Name = product.noun.word, Price = product.result.itemCost });
            return entries;
        }
    }
}

namespace TerminalUtils.Patches
{
    public static class TerminalParsePlayerSentencePatch
    {
        static readonly TerminalNode moons = new TerminalNode { name = "TerminalUtilsMoons" }, store = new TerminalNode { name = "TerminalUtilsStore" };

        public static bool GameMethodPatch(Terminal __instance, ref TerminalNode __result)
        {
            string typed = __instance.screenText.text.Substring(__instance.screenText.text.Length - __instance.textAdded);
            string[] words = typed.Trim().ToLower().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0] != "sort" && words[0] != "filter" && words[0] != "preview") return true;
            string option = words.Length > 1 ? words[1] : "none";
            if (words[0] == "sort") Plugin.Sort = option;
            else if (words[0] == "filter") Plugin.Filter = option;
            else Plugin.Preview = option;
            string page = __instance.currentNode == null ? "" : __instance.currentNode.name;
            __result = page == "0_StoreHub" || page == store.name ? store : moons;
            return false;
        }
    }
}

namespace TerminalUtils.Nodes
{
    using ConsoleTables;
    using MrovLib.ContentType;

    public class MoonCatalogue
    {
        public string GetNodeText(TerminalNode node)
        {
            Terminal terminal = UnityEngine.Object.FindObjectsOfType<Terminal>().Last();
            IEnumerable<SelectableLevel> levels = terminal.moonsCatalogueList;
            if (Plugin.Filter == "weather") levels = levels.Where(level => level.currentWeather != LevelWeatherType.None);
            if (Plugin.Sort == "name") levels = levels.OrderBy(level => level.PlanetName.TrimStart('-', '0', '1', '2', '3', '4', '5', '6', '7', '8', '9'));
            if (Plugin.Sort == "price") levels = levels.OrderBy(level => TerminalFormatter.Plugin.RoutePrice(terminal, level));
            if (Plugin.Sort == "weather") levels = levels.OrderBy(level => level.currentWeather);
            var table = new ConsoleTable("Name", "Price", Plugin.Preview == "weather" ? "Weather" : "");
            foreach (SelectableLevel level in levels)
                table.AddRow(level.PlanetName, "$" + TerminalFormatter.Plugin.RoutePrice(terminal, level), Plugin.Preview == "weather" ? TerminalFormatter.Plugin.Weather(level) : "");
            return new TerminalFormatter.Header().CreateNumberedHeader("MOONS CATALOGUE", 50, Plugin.Details(true)) + table.ToStringCustomDecoration(true, true) + "\n";
        }
    }

    public class StoreCatalogue
    {
        public string GetNodeText(TerminalNode node)
        {
            IEnumerable<BuyableThing> entries = TerminalManager.GetCurrentStoreItems();
            if (Plugin.Filter == "price") entries = entries.Where(entry => entry.Price > 0);
            if (Plugin.Sort == "name") entries = entries.OrderBy(entry => entry.Name);
            if (Plugin.Sort == "price") entries = entries.OrderBy(entry => entry.Price);
            var table = new ConsoleTable("Name", "Price");
            foreach (BuyableThing entry in entries)
                table.AddRow("* " + entry.Name, "$" + entry.Price);
            return new TerminalFormatter.Header().CreateNumberedHeader("COMPANY STORE", 50, Plugin.Details(false)) + table.ToStringCustomDecoration(true, true) + "\n";
        }
    }
}
