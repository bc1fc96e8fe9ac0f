/*
 * Declares the plugin class, the mods it depends on, and small nested helper types that hold lore
 * entries, texture and speech records, and font sizes. Text is translated through
 * TranslationScope. It looks a string up in a per-source table first and then in a shared table.
 * Four static holder classes each build one scope. Each scope pairs a TSV table loaded by
 * ReadTerminalTable with the shared VanillaGameplayLabels, so a holder's table is loaded when its
 * class is initialized, not when the plugin starts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Reflection.Emit;
using BepInEx;
using BepInEx.Configuration;
using DunGen;
using HarmonyLib;
using LethalLevelLoader;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using Object = UnityEngine.Object;

[BepInDependency("com.example.Advancedfeatures", BepInDependency.DependencyFlags.HardDependency)]
[BepInDependency("MagicWesley.WesleysInteriorTools", BepInDependency.DependencyFlags.HardDependency)]
[BepInDependency("Yorimor.CustomStoryLogs", BepInDependency.DependencyFlags.HardDependency)]
[BepInDependency("TerminalFormatter", BepInDependency.DependencyFlags.HardDependency)]
[BepInDependency("baconterminal", BepInDependency.DependencyFlags.HardDependency)]
[BepInDependency("TestAccount666.ShipWindows", BepInDependency.DependencyFlags.HardDependency)]
[BepInDependency("mrov.TerminalUtils", BepInDependency.DependencyFlags.HardDependency)]
[BepInDependency("ShaosilGaming.GeneralImprovements", BepInDependency.DependencyFlags.HardDependency)]
[BepInDependency("LethalSnapReborn", BepInDependency.DependencyFlags.HardDependency)]
[BepInDependency("coderCleric.Poltergeist", BepInDependency.DependencyFlags.HardDependency)]
[BepInDependency("LethalHUD", BepInDependency.DependencyFlags.HardDependency)]
[BepInDependency("imabatby.lethallevelloader", BepInDependency.DependencyFlags.SoftDependency)]
[BepInDependency("com.malco.lethalcompany.moreshipupgrades", BepInDependency.DependencyFlags.HardDependency)]
[BepInDependency("giosuel.Imperium", BepInDependency.DependencyFlags.HardDependency)]
[BepInDependency("SoftDiamond.BrutalCompanyMinusExtraReborn", BepInDependency.DependencyFlags.HardDependency)]
[BepInPlugin("author.korean.scrapdisplay", "LCMKP", "1.0.0")]
public sealed partial class ScrapDisplayPlugin : BaseUnityPlugin
{
    // Immutable title and text pair; both fields are set only by the constructor.
    private sealed class TerminalLoreEntry
    {
        internal readonly string Title;
        internal readonly string Text;

        internal TerminalLoreEntry(string title, string text)
        {
            Title = title;
            Text = text;
        }
    }

    // Looks text up in two dictionaries. On any key, the first dictionary's entry takes precedence
    // over the shared one.
    private sealed class TranslationScope
    {
        private readonly Dictionary<string, string> labels;
        private readonly Dictionary<string, string> shared;

        internal TranslationScope(Dictionary<string, string> labels, Dictionary<string, string> shared)
        {
            this.labels = labels;
            this.shared = shared;
        }

        /// <summary>
        /// Tries an exact match in both tables, then a match on the trimmed text. If neither finds
        /// an entry, it returns the input unchanged.
        /// </summary>
        internal string Translate(string text)
        {
            // Null, empty and whitespace-only input is returned as is, without a lookup.
            if (string.IsNullOrWhiteSpace(text)) return text;
            string translated;
            // An exact key wins over a trimmed one, so a table can map padded text differently
            // from its trimmed form.
            if (labels.TryGetValue(text, out translated) || shared.TryGetValue(text, out translated)) return translated;
            string trimmed = text.Trim();
            if (!labels.TryGetValue(trimmed, out translated) && !shared.TryGetValue(trimmed, out translated)) return text;
            // Restores the original padding around the translation. For "  Open " with Open mapped
            // to X, the leading part is Substring(0, 7 - 5) = "  " and the trailing part is
            // Substring(6) = " ", giving "  X ".
            return text.Substring(0, text.Length - text.TrimStart().Length) + translated + text.Substring(text.TrimEnd().Length);
        }
    }

    private sealed class TextureRegistration
    {
        internal string Path;
        internal string Texture;
        internal int Width;
        internal int Height;
        internal bool ToyStore;
    }

    private sealed class EventSpeech
    {
        internal AudioSource Source;
        internal AudioClip Clip;
        internal float Start;
        internal float Pitch;
    }

    private sealed class RenderFontSizeState
    {
        internal float[] Sizes;
    }

    // Each holder below uses its own TSV file. Entries in that file override the shared vanilla
    // labels for matching keys.
    private static class PoltergeistHudTranslations
    {
        internal static readonly TranslationScope Scope = new TranslationScope(ScrapDisplayPlugin.ReadTerminalTable("PoltergeistText.tsv"), ScrapDisplayPlugin.VanillaGameplayLabels);
    }

    private static class LethalHudTranslations
    {
        internal static readonly TranslationScope Scope = new TranslationScope(ScrapDisplayPlugin.ReadTerminalTable("LethalHudText.tsv"), ScrapDisplayPlugin.VanillaGameplayLabels);
    }

    private static class GeneralImprovementsHudTranslations
    {
        internal static readonly TranslationScope Scope = new TranslationScope(ScrapDisplayPlugin.ReadTerminalTable("GeneralImprovementsText.tsv"), ScrapDisplayPlugin.VanillaGameplayLabels);
    }

    private static class AdvancedFeaturesHudTranslations
    {
        internal static readonly TranslationScope Scope = new TranslationScope(ScrapDisplayPlugin.ReadTerminalTable("AdvancedFeaturesText.tsv"), ScrapDisplayPlugin.VanillaGameplayLabels);
    }
}
