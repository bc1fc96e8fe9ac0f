// Stand-in for LethalLevelLoader: its registered levels, enemies and story logs, and the
// TerminalManager methods that build their terminal pages.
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
    }

    public class ExtendedEnemyType : ScriptableObject
    {
        public TerminalNode EnemyInfoNode;
    }

    public class ExtendedStoryLog : ScriptableObject
    {
        public TerminalNode StoryLogNode;
    }

    public static class PatchedContent
    {
        public static List<ExtendedLevel> ExtendedLevels { get; } = StartOfRound.Moons.Select(level => new ExtendedLevel { SelectableLevel = level }).ToList();
    }

    public static class TerminalManager
    {
        public static string GetSimulationResultsText(ExtendedLevel extendedLevel) => "";
        public static void CreateEnemyTypeTerminalData(ExtendedEnemyType extendedEnemyType) { }
        public static void CreateStoryLogTerminalData(ExtendedStoryLog extendedStoryLog) { }
    }
}
