// Stand-in for LethalLevelLoader: its registered levels, enemies and story logs, and the
// TerminalManager methods that build their terminal pages and add them to the game's terminal
// (its plug-in, in stubs/Mods/LethalLevelLoader.cs, patches the simulate command into the terminal).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace LethalLevelLoader
{
    public class ExtendedLevel : ScriptableObject
    {
        public SelectableLevel SelectableLevel;
        public TerminalNode InfoNode;
        public TerminalNode RouteNode;
        public Dictionary<DunGen.DungeonFlow, int> DungeonFlows = new Dictionary<DunGen.DungeonFlow, int>();
    }

    public class ExtendedEnemyType : ScriptableObject
    {
        public TerminalNode EnemyInfoNode;
    }

    public class ExtendedStoryLog : ScriptableObject
    {
        public TerminalNode StoryLogNode;
        public string terminalKeywordNoun;
    }

    public static class PatchedContent
    {
        public static List<ExtendedLevel> ExtendedLevels { get; } = StartOfRound.Moons.Select(level => new ExtendedLevel { SelectableLevel = level }).ToList();
    }

    public static class TerminalManager
    {
        static readonly Dictionary<TerminalNode, ExtendedLevel> SimulateNodes =
            PatchedContent.ExtendedLevels.ToDictionary(level => new TerminalNode { name = "Simulate" + level.SelectableLevel.PlanetName }, level => level);

        // Its postfix on Terminal.Awake: the verb simulate, with each level's moon as its noun.
        public static void CreateSimulateKeyword(Terminal __instance)
        {
            TerminalKeyword[] keywords = __instance.terminalNodes.allKeywords;
            var simulate = new TerminalKeyword { name = "simulate", word = "simulate", isVerb = true };
            simulate.compatibleNouns = SimulateNodes.Select(page => new CompatibleNoun { result = page.Key,
                noun = keywords.First(keyword => page.Value.SelectableLevel.PlanetName.ToLower().EndsWith(" " + keyword.word)) }).ToArray();
            __instance.terminalNodes.allKeywords = keywords.Append(simulate).ToArray();
        }

        // Its prefix on Terminal.LoadNewNode: a simulate page is the level's simulation results.
        public static void OnBeforeLoadNewNode(TerminalNode node)
        {
            if (SimulateNodes.TryGetValue(node, out ExtendedLevel level)) node.displayText = GetSimulationResultsText(level);
        }

        public static string GetSimulationResultsText(ExtendedLevel extendedLevel) =>
            "Simulating arrival to " + extendedLevel.SelectableLevel.PlanetName + "\nAnalyzing potential remnants found on surface. \nListing generated probabilities below.\n____________________________ \n\nPOSSIBLE STRUCTURES: \n" +
            string.Concat(extendedLevel.DungeonFlows.Select(flow => "* " + flow.Key.name + "  //  Chance: " + (100f * flow.Value / extendedLevel.DungeonFlows.Values.Sum()).ToString("0.##") + "%\n"));
        public static void CreateEnemyTypeTerminalData(ExtendedEnemyType extendedEnemyType)
        {
            Terminal terminal = Object.FindObjectsOfType<Terminal>().Last();
            TerminalNode node = extendedEnemyType.EnemyInfoNode;
            node.creatureFileID = terminal.enemyFiles.Count;
            terminal.enemyFiles.Add(node);
            AddNoun(terminal, "info", node.creatureName.ToLower(), node);
        }

        public static void CreateStoryLogTerminalData(ExtendedStoryLog extendedStoryLog)
        {
            Terminal terminal = Object.FindObjectsOfType<Terminal>().Last();
            TerminalNode node = extendedStoryLog.StoryLogNode;
            node.storyLogFileID = terminal.logEntryFiles.Count;
            terminal.logEntryFiles.Add(node);
            AddNoun(terminal, "view", extendedStoryLog.terminalKeywordNoun, node);
        }

        static void AddNoun(Terminal terminal, string verb, string word, TerminalNode result)
        {
            var noun = new TerminalKeyword { name = word, word = word, compatibleNouns = new CompatibleNoun[0] };
            TerminalKeyword action = terminal.Verb(verb);
            action.compatibleNouns = action.compatibleNouns.Append(new CompatibleNoun { noun = noun, result = result }).ToArray();
            terminal.terminalNodes.allKeywords = terminal.terminalNodes.allKeywords.Append(noun).ToArray();
        }
    }
}
