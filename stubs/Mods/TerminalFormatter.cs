// Stand-in for TerminalFormatter (mrov) and its copy of ConsoleTables: the moons and store pages of the
// game's terminal rebuilt as a header and a table, put in place of the game's page in TextPostProcess.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BepInEx;
using BepInEx.Configuration;
using HarmonyLib;

namespace ConsoleTables
{
    public class ConsoleTable
    {
        public IList<object> Columns { get; set; }
        public IList<object[]> Rows { get; protected set; } = new List<object[]>();

        public ConsoleTable(params string[] columns) { Columns = new List<object>(columns); }

        public ConsoleTable AddRow(params object[] values)
        {
            Rows.Add(values);
            return this;
        }

        public string ToStringCustomDecoration(bool header = false, bool divider = false, bool separator = false)
        {
            int[] widths = Columns.Select((column, index) => Rows.Select(row => row[index].ToString().Length).Append(column.ToString().Length).Max()).ToArray();
            string Line(IEnumerable<object> cells) =>
                string.Join(separator ? " | " : "   ", cells.Select((cell, index) => cell.ToString().PadRight(widths[index]))).TrimEnd() + "\n";
            var text = new StringBuilder();
            if (header) text.Append(Line(Columns));
            if (header && divider) text.Append(new string('-', widths.Sum() + 3 * (widths.Length - 1)) + "\n");
            foreach (object[] row in Rows) text.Append(Line(row));
            return text.ToString();
        }
    }
}

namespace TerminalFormatter
{
    [BepInPlugin("TerminalFormatter", "TerminalFormatter", "1.0.0")]
    public class Plugin : BaseUnityPlugin
    {
        public static ConfigEntry<bool> MoonsNode, StoreNode;

        void Awake()
        {
            MoonsNode = Config.Bind("Nodes", "Moons", true, "Show the moons catalogue as a table.");
            StoreNode = Config.Bind("Nodes", "Store", true, "Show the store as a table.");
            new Harmony("TerminalFormatter").Patch(AccessTools.Method(typeof(Terminal), "TextPostProcess"),
                postfix: new HarmonyMethod(typeof(Plugin), nameof(ShowNode)));
        }

        static void ShowNode(TerminalNode node, ref string __result)
        {
            if (node.name == "MoonsCatalogue" && MoonsNode.Value) __result = new Nodes.Moons().GetNodeText(node);
            if (node.name == "0_StoreHub" && StoreNode.Value) __result = new Nodes.Store().GetNodeText(node);
        }

        // The route price of a moon: the cost on its route node.
        internal static int RoutePrice(Terminal terminal, SelectableLevel level) =>
            terminal.terminalNodes.allKeywords.First(keyword => keyword.isVerb && keyword.word == "route").compatibleNouns
                .Where(noun => level.PlanetName.ToLower().EndsWith(noun.noun.word)).Select(noun => noun.result.itemCost).FirstOrDefault();

        internal static string Weather(SelectableLevel level) => level.currentWeather == LevelWeatherType.None ? "" : level.currentWeather.ToString();
    }

    public class Header
    {
        public string CreateHeaderWithoutLines(string text, int width) => "\n" + text.PadLeft((width + text.Length) / 2) + "\n\n";

        public string CreateNumberedHeader(string text, int width, Dictionary<int, string> details) =>
            CreateHeaderWithoutLines(text, width).TrimEnd('\n') + "\n" + string.Concat(details.Values.Select(detail => " " + detail + "\n")) + "\n";
    }
}

namespace TerminalFormatter.Nodes
{
    using ConsoleTables;

    public class Moons
    {
        public string GetNodeText(TerminalNode node)
        {
            Terminal terminal = UnityEngine.Object.FindObjectsOfType<Terminal>().Last();
            var table = new ConsoleTable("Name", "Price", "Weather");
            foreach (SelectableLevel level in terminal.moonsCatalogueList)
                table.AddRow("* " + level.PlanetName, "$" + Plugin.RoutePrice(terminal, level), Plugin.Weather(level));
            return new Header().CreateHeaderWithoutLines("MOONS CATALOGUE", 50) + table.ToStringCustomDecoration(true, true) + "\n";
        }
    }

    public class Store
    {
        public string GetNodeText(TerminalNode node)
        {
            Terminal terminal = UnityEngine.Object.FindObjectsOfType<Terminal>().Last();
            var table = new ConsoleTable("Name", "Price");
            foreach (CompatibleNoun product in terminal.terminalNodes.allKeywords.First(keyword => keyword.isVerb && keyword.word == "buy").compatibleNouns)
                table.AddRow("* " + (product.result.buyItemIndex < 0 ? product.noun.word : terminal.buyableItemsList[product.result.buyItemIndex].itemName), "$" + product.result.itemCost);
            return new Header().CreateHeaderWithoutLines("COMPANY STORE", 50) + table.ToStringCustomDecoration(true, true) + "\n";
        }
    }
}
