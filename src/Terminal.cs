/*
 * Translates the game's terminal and several HUD screens into Korean, partly by rewriting text
 * after it is produced and partly by patching IL so that game methods call this class's helpers.
 * PatchTerminal binds two config switches and loads tab-separated tables from embedded resources
 * into static dictionaries and a moon-name regex before it installs any patch, because the patched
 * code reads those statics. Player input goes through TranslateTerminalInput, which maps Korean
 * commands back to the English keywords the game parses. Output pages go through
 * LocalizeTerminalPage and then LocalizeTerminalPageCore, which apply replacement passes in a
 * fixed order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Text;
using System.Text.RegularExpressions;
using BepInEx;
using BepInEx.Configuration;
using GameNetcodeStuff;
using HarmonyLib;
using UnityEngine;
using TMPro;
using Object = UnityEngine.Object;

public sealed partial class ScrapDisplayPlugin : BaseUnityPlugin
{
    /// <summary>
    /// Read through .Value at each use rather than cached, so the moon-name switch takes effect on
    /// the next rendered page.
    /// </summary>
    private static ConfigEntry<bool> translateMoonNames;
    private static ConfigEntry<bool> translateTerminalCommands;
    /// <summary>
    /// English moon name to Korean label, compared case-insensitively; MoonNounLabel and the
    /// display regex both depend on it.
    /// </summary>
    private static Dictionary<string, string> terminalMoonNames;
    /// <summary>
    /// Plain substring replacements, applied in dictionary enumeration order near the end of
    /// LocalizeTerminalPageCore.
    /// </summary>
    private static Dictionary<string, string> terminalPhrases;
    /// <summary>
    /// Whole-page Korean text keyed by TerminalNode.name; a hit overrides every other page
    /// translation step.
    /// </summary>
    private static Dictionary<string, string> terminalPages;
    /// <summary>
    /// Built once in LoadTerminalTranslations from every moon name and alias; it is null until that
    /// method runs.
    /// </summary>
    private static Regex moonDisplayPattern;

    private static void TranslateSalesReceipt(HUDManager __instance)
    {
        // The total is rewritten through TranslateHud; a null animator stops the method after this
        // step.
        TMP_Text paycheck = __instance.moneyRewardsTotalText;
        if (paycheck != null) paycheck.text = TranslateHud(paycheck.text);
        if (__instance.moneyRewardsAnimator == null) return;
        // The true argument includes inactive children, so the heading is relabelled even while
        // the receipt is hidden; the match trims and ignores case.
        foreach (TMP_Text label in __instance.moneyRewardsAnimator.GetComponentsInChildren<TMP_Text>(true))
            if (string.Equals(label.text?.Trim(), "Paycheck!", StringComparison.OrdinalIgnoreCase))
                label.text = "판매 정산";
    }

    private static void TranslateVanillaReport(HUDManager __instance)
    {
        if (__instance.endgameStatsAnimator == null) return;
        var report = __instance.endgameStatsAnimator.gameObject;
        // Exact label lookups run first; the general report translation then runs over every
        // label, including the ones already relabelled.
        TranslateReportLabels(report);
        foreach (TMP_Text label in report.GetComponentsInChildren<TMP_Text>(true))
        {
            string translated = TranslateGameplayReport(label.text);
            // Assigns only when the text changed, which avoids needless TMP text updates on
            // untouched labels.
            if (label.text != translated) label.text = translated;
        }
    }

    private static void TranslateReportLabels(GameObject report)
    {
        if (report == null) return;
        foreach (TMP_Text label in report.GetComponentsInChildren<TMP_Text>(true))
        {
            string source = label.text?.Trim();
            // Tries the trimmed label, then the label with all trailing colons removed, so "X:"
            // and "X::" both reach a key "X".
            if (source != null && (ReportLabels.TryGetValue(source, out string translated) || ReportLabels.TryGetValue(source.TrimEnd(':'), out translated)))
                label.text = translated;
        }
    }

    private static void TranslateBuildControls()
    {
        HUDManager hud = HUDManager.Instance;
        if (hud == null || hud.buildModeControlTip == null) return;
        // Order matters: "Free Rotate: Hold " contains "Rotate:", so replacing "Rotate:" first
        // would break the longer match and leave "Free " behind.
        hud.buildModeControlTip.text = hud.buildModeControlTip.text
            .Replace("Free Rotate: Hold ", "자유 회전: 길게 ")
            .Replace("CCW: Hold ", "반시계 방향: 길게 ")
            .Replace("Confirm:", "배치:")
            .Replace("Rotate:", "회전:")
            .Replace("Store:", "보관:");
    }

    private static string ScanDescription(ScanNodeProperties node)
    {
        // Fixed subtexts are matched exactly and case-sensitively; the two header-specific cases
        // below ignore case in the subtext only.
        switch (node.subText)
        {
            case "Home base": return "작전 거점";
            case "Useful info!": return "유용한 정보!";
            case "Usable": return "사용 가능";
            case "Pushable": return "밀 수 있음";
            case "Of Cosmocos": return "Cosmocos 출신";
        }
        if (node.headerText == "Brake lever" && string.Equals(node.subText, "Lands the ship.", StringComparison.OrdinalIgnoreCase))
            return "함선을 착륙시킵니다.";
        if (node.headerText == "Terminal" && string.Equals(node.subText, "Buy flashlights and travel to new planets!", StringComparison.OrdinalIgnoreCase))
            return "손전등을 사고 새로운 행성으로 떠나세요!";
        // Falls back to TranslateWesleyScanDetail and passes it whether nodeType equals 1;
        // TranslateHud then translates that result.
        return TranslateHud(TranslateWesleyScanDetail(node.subText, node.nodeType == 1));
    }

    /// <summary>
    /// Each read of Item.itemName becomes a call to the static ItemName, which must take the Item
    /// left on the stack and return a string, since ldfld pops the object and pushes the field
    /// value.
    /// </summary>
    private static IEnumerable<CodeInstruction> ItemTranspiler(IEnumerable<CodeInstruction> instructions) =>
        ReplaceRead(instructions, AccessTools.Field(typeof(Item), "itemName"), "ItemName");

    private static IEnumerable<CodeInstruction> ReplaceRead(IEnumerable<CodeInstruction> instructions, System.Reflection.FieldInfo field, string replacement)
    {
        foreach (CodeInstruction instruction in instructions)
        {
            if (instruction.LoadsField(field))
            {
                // The original load is dropped and only this call is emitted in its place.
                var call = new CodeInstruction(OpCodes.Call, AccessTools.DeclaredMethod(typeof(ScrapDisplayPlugin), replacement));
                // Labels and exception blocks move to the call so branches and try regions that
                // pointed at the replaced load stay valid.
                call.labels = instruction.labels;
                call.blocks = instruction.blocks;
                yield return call;
            }
            else yield return instruction;
        }
    }

    private static IEnumerable<CodeInstruction> RecipeTranspiler(IEnumerable<CodeInstruction> instructions)
    {
        foreach (CodeInstruction instruction in instructions)
        {
            // Matches calls to the TMP_Text.text setter; at that point the target object and the
            // new string are on the stack.
            bool setsText = instruction.Calls(AccessTools.PropertySetter(typeof(TMP_Text), "text"));
            if (setsText)
            {
                // Inserted before the setter, TranslateRecipe takes the pending string and returns
                // the one actually assigned, so the stack shape is unchanged.
                var call = new CodeInstruction(OpCodes.Call, AccessTools.DeclaredMethod(typeof(ScrapDisplayPlugin), "TranslateRecipe"));
                yield return call;
            }
            yield return instruction;
        }
    }

    private static IEnumerable<CodeInstruction> CraftingPromptTranspiler(IEnumerable<CodeInstruction> instructions)
    {
        foreach (CodeInstruction instruction in instructions)
        {
            // Only an ldloc.1 that carries a label, meaning it is a branch target, is chosen;
            // unlabelled loads of the same local pass through.
            bool selectedMaterial = instruction.opcode == OpCodes.Ldloc_1 && instruction.labels.Count > 0;
            yield return instruction;
            if (selectedMaterial)
            {
                // Emitted after the load, so TranslateCraftingMaterial receives the loaded value
                // and must return a value of the same type in its place.
                var call = new CodeInstruction(OpCodes.Call, AccessTools.DeclaredMethod(typeof(ScrapDisplayPlugin), "TranslateCraftingMaterial"));
                yield return call;
            }
        }
    }

    private static IEnumerable<CodeInstruction> RouteDiscoveryTranspiler(IEnumerable<CodeInstruction> instructions)
    {
        CodeInstruction call = null;
        foreach (var instruction in instructions)
        {
            // Only a pending-free state accepts a match; once the held call is re-emitted, call is
            // null again and a later StartLevelSignals call can be moved the same way.
            if (instruction.opcode == OpCodes.Call &&
                instruction.operand is MethodInfo method &&
                method.Name == "StartLevelSignals" && method.IsStatic && call == null)
            {
                call = instruction;
                // The nop takes over the call's labels, so branches that targeted the call still
                // land at the same position.
                yield return new CodeInstruction(OpCodes.Nop).MoveLabelsFrom(instruction);
                continue;
            }
            // The held call is emitted right after the next ldarg.0, which moves StartLevelSignals
            // later in the method.
            if (call != null && instruction.opcode == OpCodes.Ldarg_0)
            {
                yield return instruction;
                yield return call;
                call = null;
                continue;
            }
            yield return instruction;
        }
    }

    private void PatchTerminal(Harmony harmony)
    {
        translateMoonNames = Config.Bind("Terminal", "TranslateMoonNames", true,
            "터미널에는 위성명을 한글로, 함선 모니터와 착륙 안내에는 한글과 영문으로 표시합니다. 끄면 세 화면 모두 영문 이름을 표시합니다.");
        translateTerminalCommands = Config.Bind("Terminal", "TranslateCommandLabels", true,
            "터미널에서 Moons, Confirm 등 명령어를 한글로 표시합니다. 한글과 영문 명령어는 항상 사용할 수 있습니다.");
        // Tables must be loaded before the patches below, since every translation helper reads the
        // static dictionaries and regex.
        LoadTerminalTranslations();
        // A failure here is logged as a warning and the remaining patches are still installed.
        try { PatchBaconTerminal(harmony); }
        catch (Exception exception) { Logger.LogWarning("BaconTerminal compatibility could not be installed: " + exception); }
        PatchLoreRegistration(harmony);
        PatchTerminalUtils(harmony);
        // Resolved by name, so when the type or method is absent the simulation postfix is skipped
        // without an error.
        Type terminalType = AccessTools.TypeByName("LethalLevelLoader.TerminalManager");
        MethodInfo simulation = terminalType == null ? null : AccessTools.Method(terminalType, "GetSimulationResultsText");
        if (simulation != null)
            harmony.Patch(simulation, postfix: new HarmonyMethod(typeof(ScrapDisplayPlugin), nameof(TranslateSimulationResults)));
        Patch(harmony, AccessTools.Method(typeof(Terminal), "LoadNewNode", new[] { typeof(TerminalNode) }), nameof(TerminalTextTranspiler));
        Patch(harmony, AccessTools.Method(typeof(Terminal), "ParsePlayerSentence"), nameof(TerminalInputTranspiler));
        Patch(harmony, AccessTools.Method(typeof(Terminal), "BeginUsingTerminal"), nameof(TerminalPromptTranspiler));
        PatchTerminalFormatter(harmony);
    }

    private static void TranslateSimulationResults(ref string __result)
    {
        if (string.IsNullOrEmpty(__result)) return;
        // The destination line is rebuilt; the planet name is translated only when the moon-name
        // switch is on.
        __result = SimulationDestination.Replace(__result, match =>
        {
            string planet = match.Groups["planet"].Value;
            return "착륙 시뮬레이션: " + (translateMoonNames.Value ? TranslateMoonLabel(planet) : planet);
        });
        __result = __result
            .Replace("Analyzing potential remnants found on surface.", "지표의 구조물 흔적을 분석합니다.")
            .Replace("Listing generated probabilities below.", "구조물별 등장 확률을 표시합니다.")
            .Replace("POSSIBLE STRUCTURES:", "등장 가능한 구조물:");
        // Structure lines whose name is not in SimulationDungeonNames keep their original text.
        __result = SimulationStructure.Replace(__result, match =>
            SimulationDungeonNames.TryGetValue(match.Groups["name"].Value, out string translated) ? "* " + translated : match.Value);
    }
    private static void LoadTerminalTranslations()
    {
        // Re-wrapped with a case-insensitive comparer because ReadTerminalTable builds ordinal,
        // case-sensitive tables.
        terminalMoonNames = new Dictionary<string, string>(ReadTerminalTable("TerminalMoonNames.tsv"), StringComparer.OrdinalIgnoreCase);
        terminalPhrases = ReadTerminalTable("TerminalText.tsv");
        terminalPages = ReadTerminalTable("TerminalPages.tsv");
        LoadTerminalLore();
        // Adds two aliases for display matching only; the indexers throw if either base key is
        // missing from the table, and Add throws if an alias is already present.
        Dictionary<string, string> terminalNames = new Dictionary<string, string>(terminalMoonNames, StringComparer.OrdinalIgnoreCase);
        terminalNames.Add("Researcher_6_x1753B", terminalMoonNames["ResearcherxB"]);
        terminalNames.Add("the Company building", terminalMoonNames["Company building"]);
        // Longer names come first in the alternation, so "the Company building" wins over "Company
        // building"; the lookarounds stop matches inside longer words.
        moonDisplayPattern = new Regex(@"(?<![A-Za-z0-9_])(?:" +
            string.Join("|", terminalNames.Keys.OrderByDescending(name => name.Length).Select(Regex.Escape)) +
            @")(?![A-Za-z0-9_])", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
    }

    private static Dictionary<string, string> ReadTerminalTable(string resource)
    {
        Dictionary<string, string> table = new Dictionary<string, string>(StringComparer.Ordinal);
        // The resource must exist; a null stream makes the StreamReader constructor throw.
        using (System.IO.Stream stream = typeof(ScrapDisplayPlugin).Assembly.GetManifestResourceStream(resource))
        using (System.IO.StreamReader reader = new System.IO.StreamReader(stream))
        {
            for (string line; (line = reader.ReadLine()) != null; )
            {
                // Empty lines and lines starting with # are skipped.
                if (line.Length == 0 || line[0] == '#') continue;
                // Splits only at the first tab, so the value may contain tabs; a line with no tab
                // throws when fields[1] is read.
                string[] fields = line.Split(new[] { '\t' }, 2);
                // A literal backslash-n in either column becomes a real newline; duplicate keys
                // make Add throw.
                table.Add(fields[0].Replace(@"\n", "\n"), fields[1].Replace(@"\n", "\n"));
            }
        }
        return table;
    }

    private static IEnumerable<CodeInstruction> TerminalPromptTranspiler(IEnumerable<CodeInstruction> instructions)
    {
        bool replaced = false;
        foreach (CodeInstruction instruction in instructions)
        {
            // Only the first "\n>" literal is replaced; later identical literals are left alone.
            if (!replaced && instruction.opcode == OpCodes.Ldstr &&
                "\n>".Equals(Convert.ToString(instruction.operand)))
            {
                // GetTerminalPrompt pushes one string, just like ldstr, so the stack stays
                // balanced.
                CodeInstruction call = new CodeInstruction(OpCodes.Call,
                    AccessTools.Method(typeof(ScrapDisplayPlugin), nameof(GetTerminalPrompt)));
                call.labels = instruction.labels;
                call.blocks = instruction.blocks;
                yield return call;
                replaced = true;
                continue;
            }
            yield return instruction;
        }
    }

    private static string GetTerminalPrompt()
    {
        return translateTerminalCommands.Value ? "\n한글 명령어 입력 가능>" : "\n>";
    }

    private static string TranslateTerminalInput(string input, Terminal terminal)
    {
        if (string.IsNullOrEmpty(input)) return input;
        // Runs before the Hangul check, so English input is also normalised by this step.
        input = NormalizeLguTerminalCommand(input);
        string request = input.Trim().Normalize();
        // FormKC maps compatibility jamo typed on a keyboard, such as ㅇ, to the conjoining jamo in
        // these cases, so typing ㅇㅇ yields "confirm".
        switch (request.Normalize(NormalizationForm.FormKC))
        {
            case "확": case "ᄋᄋ": case "ᄀᄀ": return "confirm";
            case "ᄂᄂ": return "deny";
        }
        // Input without a precomposed Hangul syllable is returned as is, as is any input when the
        // terminal has no keyword list.
        if (!Regex.IsMatch(request, @"[가-힣]") || terminal.terminalNodes == null || terminal.terminalNodes.allKeywords == null)
            return input;
        foreach (var command in TerminalCommands)
        {
            // TerminalCommands maps English keys to Korean values; an exact value returns the
            // English key, and a value followed by a space swaps in the key and keeps the rest.
            if (request == command.Value) return command.Key;
            if (request.StartsWith(command.Value + " ", StringComparison.Ordinal))
            {
                request = command.Key + " " + request.Substring(command.Value.Length).TrimStart();
                break;
            }
        }
        // Commands with these verbs carry free-form arguments and are passed on without noun
        // resolution.
        if (Regex.IsMatch(request, @"^(?:switch|ping|flash|transmit|sort|filter|preview)\s", RegexOptions.IgnoreCase))
            return request;
        // A trailing "정보" or "info" moves to the front, e.g. "X 정보" becomes "info X".
        request = Regex.Replace(request, @"^(.+?)\s+(?:정보|info)$", "info $1", RegexOptions.IgnoreCase);
        Match product = ProductCommand.Match(request);
        if (!product.Success) return request;
        string noun = product.Groups["name"].Value;
        string amount = product.Groups["amount"].Value;
        string verb = product.Groups["verb"].Value.ToLowerInvariant();
        // For these verbs a number captured as the amount is kept as part of the noun instead of
        // being a quantity.
        if ((verb == "route" || verb == "info" || verb == "view") && amount.Length != 0) noun = noun + " " + amount;

        TerminalKeyword[] keywords = terminal.terminalNodes.allKeywords;
        // A bare noun with no verb and no amount is tried as a moon first and becomes "route
        // <moon>".
        if (verb == "route" || verb == "info" || (verb.Length == 0 && amount.Length == 0))
        {
            string moon = ResolveTerminalNoun(keywords, "route", GetMoonName(noun), true);
            if (moon != null) return (verb.Length == 0 ? "route" : verb) + " " + moon;
        }
        if (verb == "view" || verb == "info")
        {
            string log = ResolveLoreNoun(keywords, verb, noun);
            if (log != null) return verb + " " + log;
        }
        // Route and view do not fall back to store items, so an unresolved noun passes through
        // unchanged.
        if (verb == "route" || verb == "view") return request;
        if (verb.Length == 0) verb = "buy";
        string productWord = ResolveTerminalNoun(keywords, verb, noun, false);
        // Unresolved products keep the rewritten request; a resolved one keeps the amount, e.g.
        // "buy <word> 3".
        return productWord == null ? request : verb + " " + productWord + (amount.Length == 0 ? "" : " " + amount);
    }

    private static string ResolveTerminalNoun(TerminalKeyword[] keywords, string verb, string noun, bool moon)
    {
        // ProductKey removes characters that are ignored in comparisons; moons need at least one
        // Hangul syllable and products at least two.
        string key = ProductKey.Replace(noun, "");
        int hangulLength = Regex.Matches(key, "[가-힣]").Count;
        if (hangulLength < (moon ? 1 : 2)) return null;
        TerminalKeyword terminalVerb = Array.Find(keywords, keyword => keyword != null && keyword.isVerb && string.Equals(keyword.word, verb, StringComparison.OrdinalIgnoreCase));
        if (terminalVerb == null || terminalVerb.compatibleNouns == null) return null;
        string prefixWord = null;
        bool prefixAmbiguous = false;
        foreach (CompatibleNoun compatible in terminalVerb.compatibleNouns)
        {
            if (compatible.noun == null || compatible.result == null || string.IsNullOrWhiteSpace(compatible.noun.word)) continue;
            string english = compatible.noun.word;
            string translated = moon ? MoonNounLabel(english) : TranslateProductLabel(english);
            string translatedKey = ProductKey.Replace(translated, "");
            // An exact match on the translated key returns at once, ahead of any prefix
            // candidates.
            if (string.Equals(translatedKey, key, StringComparison.OrdinalIgnoreCase)) return english;
            // A prefix match counts only with two or more syllables; two different English nouns
            // sharing the prefix make the result null.
            if (hangulLength >= 2 && translatedKey.StartsWith(key, StringComparison.OrdinalIgnoreCase))
            {
                if (prefixWord != null && !string.Equals(prefixWord, english, StringComparison.OrdinalIgnoreCase)) prefixAmbiguous = true;
                prefixWord = english;
            }
        }
        return prefixAmbiguous ? null : prefixWord;
    }

    private static string MoonNounLabel(string english)
    {
        string name = GetMoonName(english);
        // Both company spellings are folded to the single table key.
        if (string.Equals(name, "company", StringComparison.OrdinalIgnoreCase) || string.Equals(name, "the company building", StringComparison.OrdinalIgnoreCase))
            name = "Company building";
        if (terminalMoonNames.TryGetValue(name, out string translated)) return translated;
        string key = ProductKey.Replace(name, "");
        // Falls back to comparing ProductKey-stripped names; with no match the original English
        // noun is returned.
        foreach (var entry in terminalMoonNames)
            if (string.Equals(ProductKey.Replace(entry.Key, ""), key, StringComparison.OrdinalIgnoreCase)) return entry.Value;
        return english;
    }

    private static string TranslateMoonLabel(string text) =>
        moonDisplayPattern.Replace(text, match => MoonNounLabel(match.Value));

    private static string TranslateWesleyTerminalLines(string text) =>
        TerminalLine.Replace(text, match =>
            WesleyTerminalLines.TryGetValue(match.Groups["text"].Value, out string translated)
                ? match.Groups["leading"].Value + translated + match.Groups["trailing"].Value
                : match.Value);

    private static string TranslateTerminalText(string text, TerminalNode node) =>
        LocalizeTerminalPage(text, node, null);

    private static string LocalizeTerminalPage(string text, TerminalNode node, string formatter)
    {
        // Only installations with baconTerminalInstalled set and the listed formatters take the
        // split path; everything else goes straight to the core.
        if (!baconTerminalInstalled || string.IsNullOrEmpty(text)
            || (formatter != "Store" && formatter != "Moons" && formatter != "Route" && formatter != "RouteAfter" && formatter != "RouteLocked"))
            return LocalizeTerminalPageCore(text, node, formatter);

        int catalog = text.IndexOf("MOON INFO", StringComparison.Ordinal);
        if (catalog < 0) catalog = text.IndexOf("위성 정보", StringComparison.Ordinal);
        // The split is at the newline before the first catalog heading; with no heading the footer
        // is empty and the whole text counts as the header.
        int split = catalog < 0 ? -1 : text.LastIndexOf('\n', catalog);
        string footer = split < 0 ? "" : text.Substring(split);
        string header = split < 0 ? text : text.Substring(0, split);
        // The footer skips the core pass but gets the outer TranslateBaconText pass along with the
        // header.
        return TranslateBaconText(LocalizeTerminalPageCore(TranslateBaconText(header), node, formatter) + footer);
    }

    private static string LocalizeTerminalPageCore(string text, TerminalNode node, string formatter)
    {
        if (string.IsNullOrEmpty(text)) return text;
        string terminalPage;
        // A page-table hit replaces the node's own display text, adds a blank line and returns
        // early, skipping all later passes except command labels.
        if (node != null && !string.IsNullOrEmpty(node.displayText) && terminalPages.TryGetValue(node.name, out terminalPage))
            return TranslateCommandLabels(text.Replace(node.displayText, terminalPage + "\n\n"));
        bool weatherPage = MoonPage.IsMatch(text) || formatter == "Moons" || formatter == "Route" || formatter == "RouteAfter" || formatter == "RouteLocked";
        if (weatherPage)
            text = MoonWeather.Replace(text, weather => WeatherLabels[weather.Value]);
        bool translatedInfo = false;
        // Matches a first line followed by a line of five or more dashes, which is read as a moon
        // info header.
        Match header = Regex.Match(text, @"\A\s*(?<name>[^\r\n]+)\r?\n-{5,}[^\S\r\n]*\r?\n");
        if (node != null)
        {
            // A level whose InfoNode is this node gets the full TranslateMoonInfo treatment.
            foreach (LethalLevelLoader.ExtendedLevel level in LethalLevelLoader.PatchedContent.ExtendedLevels)
            {
                if (level.InfoNode == node && level.SelectableLevel != null)
                {
                    text = TranslateMoonInfo(text, level.SelectableLevel);
                    translatedInfo = true;
                    break;
                }
            }
            string summary;
            if (!translatedInfo && header.Success &&
                MoonInfoDescriptions.TryGetValue(GetMoonName(header.Groups["name"].Value), out summary))
            { text = header.Value + "\n" + summary + "\n\n"; translatedInfo = true; }
            // Lore nodes return early with lore text, skipping the label and phrase passes below.
            if (!translatedInfo && (node.storyLogFileID >= 0 || node.creatureFileID >= 0)) return text.Replace(node.displayText, GetTerminalLoreText(node));
        }
        if (translateMoonNames.Value)
        {
            // Moon names are rewritten only on weather or moon info pages, which keeps other
            // pages' words out of the moon regex.
            if (weatherPage) text = TranslateMoonLabel(text);
            else if (translatedInfo) text = TranslateMoonLabel(text);
        }
        if (formatter == "Bestiary" || (node != null && (node.name == "0_Bestiary" || node.name == "0_LogsHub")))
            text = TranslateLoreList(text);
        text = TranslateVanillaStore(text);
        if (formatter == "Buy" || formatter == "BuyAfter" || formatter == "Storage" || (node != null && node.name == "ItemsInStorage"))
            text = TranslateFormatterProducts(text);
        text = TranslateWesleyTerminalLines(text);
        text = TranslateTerminalResponses(text);
        if (formatter == "Scan")
            text = TranslateUtilsScan(text);
        foreach (var phrase in terminalPhrases)
            text = text.Replace(phrase.Key, phrase.Value);
        text = TranslateTerminalValues(text);
        // The final branch of the lambda is reached for "Difficulty"; weather words come from
        // WeatherLabels when present.
        if (formatter == "Moons" || formatter == "Scan")
            text = Regex.Replace(text, @"\b(Name|Price|Weather|Difficulty|DustClouds|Rainy|Stormy|Foggy|Flooded|Eclipsed|Clear)\b",
                match => WeatherLabels.TryGetValue(match.Value, out string label) ? label : match.Value == "Name" ? "이름" : match.Value == "Price" ? "가격" : match.Value == "Weather" ? "날씨" : "난이도");
        return TranslateCommandLabels(TranslateLguHelpHeading(text));
    }

    private static string TranslateFormatterProducts(string text) =>
        Regex.Replace(text, @"(?<![A-Za-z0-9])(?:" +
            string.Join("|", StoreNames.Keys.OrderByDescending(name => name.Length).Select(Regex.Escape)) +
            @")(?![A-Za-z0-9])", match => StoreNames[match.Value], RegexOptions.IgnoreCase);

    private static string TranslateTerminalValues(string text)
    {
        text = Regex.Replace(text, @"Happy (Monday|Tuesday|Wednesday|Thursday|Friday|Saturday|Sunday)\.",
            match => new Dictionary<string, string> { ["Monday"] = "월", ["Tuesday"] = "화", ["Wednesday"] = "수", ["Thursday"] = "목", ["Friday"] = "금", ["Saturday"] = "토", ["Sunday"] = "일" }[match.Groups[1].Value] + "요일입니다.");
        // For example, "There are 3 objects in the ship, totalling at $120." becomes "함선 내부 물품 3개
        // (총 $120)."; the dollar sign is inside the captured group.
        text = Regex.Replace(text, @"There are (\d+) objects in the ship, totalling at (\$[\d,]+)\.", "함선 내부 물품 $1개 (총 $2).");
        text = Regex.Replace(text, @"There are (\d+) objects outside the ship, totalling at an approximate value of (\$[\d,]+)\.", "함선 외부 물품 $1개 (예상 금액 $2).");
        // Must run before the generic "// Buying at" rule below, which would otherwise consume the
        // rate and leave "The Company //" untranslated.
        text = Regex.Replace(text, @"The Company\s*//\s*Buying at ([\d.]+%)", "회사 // 매입률 $1");
        text = Regex.Replace(text, @"Route to ([^\r\n]+?) is currently locked\.", "$1 항로는 현재 잠겨 있습니다.");
        text = Regex.Replace(text, @"(?<=//)[ \t]*Buying at ([\d.]+%)", " 매입률 $1");
        text = Regex.Replace(text, @"The Company is buying your goods at ([\d.]+%)", "현재 회사 매입률은 $1입니다");
        text = Regex.Replace(text, @"\((\$[\d,.]+) after purchase\)", "(구매 후 $1)");
        text = Regex.Replace(text, @"\((\$[\d,.]+) after routing\)", "(항로 설정 후 $1)");
        // Only the count in group 2 and the item in group 3 are kept; the name in group 1 is
        // dropped.
        return Regex.Replace(text, @"Your (.+?) \((\d+) x (.+?)\) (?:is|are) on (?:its|their) way!",
            match => "배송 중인 상품: " + TranslateProductLabel(match.Groups[3].Value) + " " + match.Groups[2].Value + "개");
    }

    private static string TranslateCommandLabels(string text)
    {
        if (!translateTerminalCommands.Value) return text;
        // Quoted commands are handled first so their quotes survive; bare labels are replaced
        // afterwards.
        text = CommandInQuotes.Replace(text, match =>
            "\"" + TerminalCommandLabel(match.Groups["command"].Value) + "\"");
        return CommandLabels.Replace(text, match => TerminalCommandLabel(match.Value));
    }

    private static string TerminalCommandLabel(string command)
    {
        // The indexer throws for an unknown command, so both regexes must only match
        // TerminalCommands keys.
        string label = TerminalCommands[command];
        if (string.Equals(command, "confirm", StringComparison.OrdinalIgnoreCase)) return label + "[C]";
        if (string.Equals(command, "deny", StringComparison.OrdinalIgnoreCase)) return label + "[D]";
        return label;
    }
    private static bool IsLguApplication(object application) =>
        application != null && application.GetType().FullName.StartsWith("MoreShipUpgrades.UI.Application.", StringComparison.Ordinal);
}
