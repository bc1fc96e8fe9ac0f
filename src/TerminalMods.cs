/*
 * Adapts game report screens and other mods' terminal pages through Harmony patches, moving text
 * between Korean and English in both directions. The setup methods look up foreign types and
 * members by name, skip any that are absent, and attach postfixes and transpilers that rewrite
 * string literals, typed commands and returned page text. Store filtering depends on reflected
 * fields cached in static fields during setup, which its postfix later reads without null checks.
 * The instance fields at the end hold subtitle tracks, players and speech entries kept by the
 * class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Text.RegularExpressions;
using System.Timers;
using BepInEx;
using BepInEx.Bootstrap;
using BepInEx.Logging;
using DunGen;
using GameNetcodeStuff;
using HarmonyLib;
using LethalLevelLoader;
using TMPro;
using UnityEngine;
using UnityEngine.Video;

public sealed partial class ScrapDisplayPlugin : BaseUnityPlugin
{
    /// <summary>
    /// Filled in by PatchRemovedStoreItems; the postfix that reads them is attached only after all
    /// four resolve to non-null fields.
    /// </summary>
    private static FieldInfo terminalStoreEntryItem;
    private static FieldInfo terminalShopRegistrations;
    private static FieldInfo terminalShopItem;
    private static FieldInfo terminalShopWasRemoved;

    /// <summary>
    /// Null or empty text comes back unchanged. A bare header, with or without its colon, becomes
    /// "Notes:". Anything else goes through TranslateGameplayReport, and if the result still opens
    /// with the Korean header, only that prefix is swapped. For example, "특이 사항: x" left as is by
    /// the translator becomes "Notes: x".
    /// </summary>
    private static string PrepareAdvancedReportNotes(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return text;
        }

        // The trimmed copy is used only for the header comparison; the translator receives the
        // untrimmed text.
        string trimmed = text.Trim();
        if (trimmed == "특이 사항" || trimmed == "특이 사항:")
        {
            return "Notes:";
        }

        string translated = TranslateGameplayReport(text);
        string prefix = "특이 사항:";
        return translated.StartsWith(prefix, StringComparison.Ordinal)
            ? "Notes:" + translated.Substring(prefix.Length)
            : translated;
    }

    /// <summary>
    /// Harmony binds a parameter named __2 to the patched method's third argument, and because it
    /// is ref, the assignment replaces that argument's value.
    /// </summary>
    private static void TranslateAdvancedDeathReason(ref string __2)
    {
        __2 = LocalizeAdvancedDeathReason(__2);
    }

    /// <summary>
    /// The lookup uses the trimmed reason, but null, blank or unknown reasons are returned exactly
    /// as passed, untrimmed.
    /// </summary>
    private static string LocalizeAdvancedDeathReason(string reason)
    {
        string translated;
        return !string.IsNullOrWhiteSpace(reason) && DeathReasons.TryGetValue(reason.Trim(), out translated)
            ? translated
            : reason;
    }

    /// <summary>
    /// Reads static fields from the patched method's declaring type: a Container object and three
    /// row containers. Every text label under Container that is not inside one of those rows is
    /// rewritten, first from ReportLabels and otherwise through the HUD translation scope.
    /// </summary>
    private static void TranslatePerformanceReport(MethodBase __originalMethod)
    {
        Type type = __originalMethod.DeclaringType;
        FieldInfo containerField = AccessTools.Field(type, "Container");
        GameObject container = containerField == null ? null : containerField.GetValue(null) as GameObject;
        // A missing Container field, or a value that is not a GameObject, leaves the report
        // untouched.
        if (container == null)
        {
            return;
        }

        // Any row whose field cannot be found stays null, and the Array.Exists test below ignores
        // null rows.
        Transform[] rows = new Transform[3];
        string[] rowNames = { "PlayerNoteContainer", "DeadNoteContainer", "MissingNoteContainer" };
        for (int index = 0; index < rowNames.Length; index++)
        {
            FieldInfo rowField = AccessTools.Field(type, rowNames[index]);
            rows[index] = rowField == null ? null : rowField.GetValue(null) as Transform;
        }

        // Passing true includes inactive labels, so hidden parts of the report are translated as
        // well.
        TMP_Text[] labels = container.GetComponentsInChildren<TMP_Text>(true);
        for (int index = 0; index < labels.Length; index++)
        {
            TMP_Text label = labels[index];
            if (Array.Exists(rows, row => row != null && label.transform.IsChildOf(row)))
            {
                continue;
            }

            // Turns the two-character sequence backslash-n into a real newline and treats null
            // text as empty. Because of this, every label is reassigned even when no translation
            // matches.
            string text = (label.text ?? "")
                .Replace("\\n", "\n")
                .Trim();
            string translated;
            label.text = ReportLabels.TryGetValue(text, out translated)
                ? translated
                : AdvancedFeaturesHudTranslations.Scope.Translate(text);
        }
    }

    /// <summary>
    /// Patches the store filter first, then the input and scroll transpilers when their types
    /// exist. It then adds a translating postfix plus the layout transpiler to GetNodeText on three
    /// page classes.
    /// </summary>
    private void PatchTerminalUtils(Harmony harmony)
    {
        PatchRemovedStoreItems(harmony);

        Type inputType = AccessTools.TypeByName("TerminalUtils.Patches.TerminalParsePlayerSentencePatch");
        if (inputType != null)
        {
            Patch(harmony, AccessTools.Method(inputType, "GameMethodPatch"), "TerminalUtilsInputTranspiler");
        }

        Type scrollType = AccessTools.TypeByName("TerminalUtils.Patches.TerminalScrollMousePatch");
        if (scrollType != null)
        {
            Patch(harmony, AccessTools.Method(scrollType, "ScrollMouse_performed"), "TerminalUtilsScrollTranspiler");
        }

        string[] formatterClasses = { "MoonCatalogue", "StoreCatalogue", "Scan" };
        for (int classIndex = 0; classIndex < formatterClasses.Length; classIndex++)
        {
            string className = formatterClasses[classIndex];
            Type type = AccessTools.TypeByName("TerminalUtils.Nodes." + className);
            // Only the overload that takes a single TerminalNode is patched; a missing type or
            // method skips that class.
            MethodInfo method = type == null
                ? null
                : AccessTools.Method(type, "GetNodeText", new[] { typeof(TerminalNode) });
            if (method == null)
            {
                continue;
            }

            HarmonyMethod translateNode =
                new HarmonyMethod(typeof(ScrapDisplayPlugin), "TranslateTerminalUtilsNode");
            // Priority.Last makes this postfix run after other postfixes on the same method, so it
            // translates their final text.
            translateNode.priority = Priority.Last;
            harmony.Patch(
                method,
                postfix: translateNode,
                transpiler: new HarmonyMethod(
                    typeof(ScrapDisplayPlugin),
                    "FormatterLayoutTranspiler"));
        }
    }

    /// <summary>
    /// Returns silently when any of the four types is missing. When the types exist but a field or
    /// the method cannot be found, it logs a warning and attaches nothing.
    /// </summary>
    private void PatchRemovedStoreItems(Harmony harmony)
    {
        Type terminalManagerType = AccessTools.TypeByName("TerminalUtils.TerminalManager");
        Type buyableItemType = AccessTools.TypeByName("MrovLib.ContentType.BuyableItem");
        Type itemsType = AccessTools.TypeByName("LethalLib.Modules.Items");
        Type shopItemType = AccessTools.TypeByName("LethalLib.Modules.Items+ShopItem");
        if (terminalManagerType == null || buyableItemType == null ||
            itemsType == null || shopItemType == null)
        {
            return;
        }

        terminalStoreEntryItem = AccessTools.Field(buyableItemType, "Item");
        terminalShopRegistrations = AccessTools.Field(itemsType, "shopItems");
        terminalShopItem = AccessTools.Field(shopItemType, "item");
        terminalShopWasRemoved = AccessTools.Field(shopItemType, "wasRemoved");
        MethodInfo method = AccessTools.Method(terminalManagerType, "GetCurrentStoreItems");
        if (method == null || terminalStoreEntryItem == null ||
            terminalShopRegistrations == null || terminalShopItem == null ||
            terminalShopWasRemoved == null)
        {
            Logger.LogWarning("Terminal store compatibility: unsupported shop registration layout.");
            return;
        }

        harmony.Patch(
            method,
            postfix: new HarmonyMethod(typeof(ScrapDisplayPlugin), "FilterRemovedStoreItems"));
        Logger.LogInfo("Terminal store compatibility: hide explicitly removed LethalLib products.");
    }

    /// <summary>
    /// __result is the list returned by the store-item method and is edited in place. Items from
    /// registrations flagged as removed are collected into a set, and matching entries are deleted.
    /// </summary>
    private static void FilterRemovedStoreItems(object __result)
    {
        System.Collections.IList entries = __result as System.Collections.IList;
        System.Collections.IEnumerable registrations =
            terminalShopRegistrations.GetValue(null) as System.Collections.IEnumerable;
        if (entries == null || registrations == null)
        {
            return;
        }

        HashSet<Item> removedItems = new HashSet<Item>();
        foreach (object registration in registrations)
        {
            // The flag is unboxed directly, so a registration whose field is not a bool would
            // throw here.
            if (registration != null && (bool)terminalShopWasRemoved.GetValue(registration))
            {
                Item item = terminalShopItem.GetValue(registration) as Item;
                if (item != null)
                {
                    removedItems.Add(item);
                }
            }
        }

        // Walks backward so RemoveAt never shifts entries still to be visited. Example: [A, B, C]
        // with B removed visits C, then B (removed), then A, leaving [A, C].
        for (int index = entries.Count - 1; index >= 0; index--)
        {
            object entry = entries[index];
            // Entries of other types are skipped, because FieldInfo.GetValue throws on an object
            // of the wrong type.
            if (entry == null ||
                !terminalStoreEntryItem.DeclaringType.IsInstanceOfType(entry))
            {
                continue;
            }

            Item item = terminalStoreEntryItem.GetValue(entry) as Item;
            if (item != null && removedItems.Contains(item))
            {
                entries.RemoveAt(index);
            }
        }
    }

    /// <summary>
    /// Passes every ldstr operand through translate. After a call to string.Substring it also emits
    /// a call to translate, which takes the substring left on the stack and leaves its translation
    /// in its place.
    /// </summary>
    private static IEnumerable<CodeInstruction> Transpile(
        IEnumerable<CodeInstruction> instructions,
        Func<string, string> translate)
    {
        foreach (CodeInstruction instruction in instructions)
        {
            if (instruction.opcode == OpCodes.Ldstr)
            {
                instruction.operand = translate((string)instruction.operand);
            }

            yield return instruction;

            // The words typed since the last page are cut out of the screen text.
            MethodInfo calledMethod = instruction.operand as MethodInfo;
            // A call is emitted only for a static method, because an instance method would need a
            // receiver on the stack that is not there.
            if (translate.Method.IsStatic && calledMethod != null && calledMethod.Name == "Substring" &&
                calledMethod.DeclaringType == typeof(string))
            {
                yield return new CodeInstruction(OpCodes.Call, translate.Method);
            }
        }
    }

    private static IEnumerable<CodeInstruction> TerminalUtilsInputTranspiler(IEnumerable<CodeInstruction> instructions)
    {
        return Transpile(instructions, TranslateTerminalUtilsInput);
    }

    /// <summary>
    /// Rewrites a command that starts with a Korean or English verb followed by whitespace or end
    /// of input. Korean verbs become their English form, while English verbs keep the typed casing.
    /// Input that does not match is returned unchanged. Example: "필터 abc" becomes "filter abc" when
    /// abc is not an option value.
    /// </summary>
    private static string TranslateTerminalUtilsInput(string input)
    {
        Match verb = Regex.Match(input,
            @"^\s*(?<verb>정렬|필터|미리보기|sort|filter|preview)(?=\s|$)(?<args>.*)$",
            RegexOptions.CultureInvariant | RegexOptions.IgnoreCase);
        if (!verb.Success)
        {
            return input;
        }

        string verbText = verb.Groups["verb"].Value;
        string original = verbText == "정렬" ? "sort"
            : verbText == "필터" ? "filter"
            : verbText == "미리보기" ? "preview"
            : verbText;
        string args = verb.Groups["args"].Value;

        // Longest option values are replaced first so that a shorter value inside a longer one
        // cannot break it. The lookarounds allow only whole whitespace-separated tokens to match.
        foreach (KeyValuePair<string, string> option in TerminalUtilsOptions.OrderByDescending(option => option.Value.Length))
        {
            args = Regex.Replace(
                args,
                @"(?<!\S)" + Regex.Escape(option.Value) + @"(?!\S)",
                option.Key);
        }

        // args still holds its leading whitespace, so no separator is added here.
        return original + args;
    }

    private static IEnumerable<CodeInstruction> TerminalUtilsScrollTranspiler(IEnumerable<CodeInstruction> instructions)
    {
        // Replaces one English hint line with its Korean form wherever it appears in the
        // transpiled text.
        return Transpile(instructions, text => text.Replace(
            "Sort:Value | use sort to add more. | filter to add a filter.",
            "정렬:가격 | 추가로 '분류' 사용 | 필터:제목"));
    }

    /// <summary>
    /// Maps two class names to the page names LocalizeTerminalPage expects; any other name passes
    /// through unchanged.
    /// </summary>
    private static string FormatterPageName(string name)
    {
        return name == "MoonCatalogue" ? "Moons"
            : name == "StoreCatalogue" ? "Store"
            : name;
    }

    private static void TranslateTerminalUtilsNode(
        object __instance,
        TerminalNode __0,
        ref string __result)
    {
        if (string.IsNullOrEmpty(__result))
        {
            return;
        }

        // The page name comes from the instance's runtime class, so one postfix serves all three
        // patched classes.
        string page = FormatterPageName(__instance.GetType().Name);
        if (page == "Moons")
        {
            __result = TranslateTerminalUtilsCatalogue(__result);
        }

        __result = LocalizeTerminalPage(__result, __0, page);
    }

    private static string TranslateTerminalUtilsCatalogue(string text)
    {
        // Moves an inline FILTER clause onto its own line so the line-anchored pattern below can
        // see it. Example: "SORT: x; FILTER: y" becomes two lines, and each is translated
        // separately.
        string normalized = text.Replace("; FILTER:", "\nFILTER:");
        return Regex.Replace(
            normalized,
            @"(?m)^[ \t]*(?:PREVIEW|SORT|FILTER):[^\r\n]*",
            match => TranslateFormatterDetail(match.Value.TrimStart()));
    }

    /// <summary>
    /// Replaces fixed English scan headings, then rebuilds the summary sentence while keeping the
    /// count and amount. Example: "Found 3 scrap items, worth about $120." becomes "스크랩 3개 발견 (약
    /// $120).".
    /// </summary>
    private static string TranslateUtilsScan(string text)
    {
        text = text.Replace("Scanning all scrap:", "전체 스크랩을 스캔합니다.");
        text = text.Replace("Scanning scrap on the moon:", "위성의 스크랩을 스캔합니다.");
        text = text.Replace("Scanning scrap in the ship:", "함선의 스크랩을 스캔합니다.");
        text = text.Replace("SCANNING MOON", "위성 스캔 중");
        text = text.Replace("SCANNING SHIP", "함선 스캔 중");
        return Regex.Replace(
            text,
            @"Found (\d+) scrap items?, worth (about )?(\$[\d,.]+)\.",
            match => "스크랩 " + match.Groups[1].Value + "개 발견 (" +
                (match.Groups[2].Success ? "약 " : "") + match.Groups[3].Value + ").");
    }

    /// <summary>
    /// Attaches the same postfix-and-transpiler pair to eleven page classes in a second namespace,
    /// skipping any class or method that is missing.
    /// </summary>
    private void PatchTerminalFormatter(Harmony harmony)
    {
        string[] classes =
        {
            "Bestiary", "Buy", "BuyAfter", "CannotAfford", "Moons", "Route",
            "RouteAfter", "RouteLocked", "Scan", "Storage", "Store"
        };

        for (int classIndex = 0; classIndex < classes.Length; classIndex++)
        {
            string className = classes[classIndex];
            Type type = AccessTools.TypeByName("TerminalFormatter.Nodes." + className);
            if (type == null)
            {
                continue;
            }

            MethodInfo method = AccessTools.Method(
                type,
                "GetNodeText",
                new[] { typeof(TerminalNode) });
            if (method == null)
            {
                continue;
            }

            HarmonyMethod translateNode =
                new HarmonyMethod(typeof(ScrapDisplayPlugin), "TranslateFormatterNode");
            translateNode.priority = Priority.Last;
            harmony.Patch(
                method,
                postfix: translateNode,
                transpiler: new HarmonyMethod(
                    typeof(ScrapDisplayPlugin),
                    "FormatterLayoutTranspiler"));
        }
    }

    private static void TranslateFormatterNode(
        object __instance,
        TerminalNode __0,
        ref string __result)
    {
        // Unlike the postfix above, this one uses the raw class name as the page name and does not
        // check for an empty result.
        __result = LocalizeTerminalPage(__result, __0, __instance.GetType().Name);
    }

    /// <summary>
    /// Keyed with ordinal comparison, so lookups are case-sensitive and culture-independent; the
    /// route-audio map below uses the same comparison.
    /// </summary>
    private readonly Dictionary<string, WesleySubtitleTrack> videoSubtitles =
        new Dictionary<string, WesleySubtitleTrack>(System.StringComparer.Ordinal);
    private readonly List<VideoPlayer> subtitlePlayers = new List<VideoPlayer>();
    private readonly Dictionary<string, WesleySubtitleTrack> routeAudioSubtitles =
        new Dictionary<string, WesleySubtitleTrack>(System.StringComparer.Ordinal);
    private readonly List<AudioSource> routeSubtitleSources = new List<AudioSource>();
    private string selectedRouteSubtitleClip = "";
    private readonly List<EventSpeech> eventSpeech = new List<EventSpeech>();
}
