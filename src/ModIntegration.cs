/*
 * Installs Harmony patches at runtime that fit other mods' terminal screens, commands, tooltips,
 * HUD glyphs, story-log titles and lore into Korean-sized text. Each installer first looks up its
 * target type by name and patches nothing when that type is absent. The LGU patches share one
 * thread-local depth counter: the application prefix raises it, the finalizer lowers it, and the
 * WrapText prefix checks it in between. The font patches work the same way, saving sizes before a
 * text mesh is generated and restoring them afterwards. The lore tables are filled by
 * LoadTerminalLore and the registration postfixes, then read by the lookup and translation
 * helpers.
 */
using System.Collections.Generic;
using BepInEx;
using HarmonyLib;
using LethalLevelLoader;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public sealed partial class ScrapDisplayPlugin : BaseUnityPlugin
{
    // Korean glyphs are wider than the Latin ones that the layouts were made for.
    private const float GeneralTextScale = 0.85f;

    /// <summary>
    /// Counts the LGU GetApplicationText calls now running on this thread. A depth is used rather
    /// than a flag, so a nested call's finalizer cannot clear the outer call's mark. Because the
    /// field is thread-static, WrapText calls on other threads are left alone.
    /// </summary>
    [System.ThreadStatic]
    private static int lguTerminalRenderDepth;
    /// <summary>
    /// Resolved once in PatchBrutalHudTypography and then read by every FitBrutalHudKeyLetter call.
    /// It is null when the type or its field is not found.
    /// </summary>
    private static System.Reflection.FieldInfo brutalHudKeyLetter;

    /// <summary>
    /// Needs the WrapText overload with exactly these five parameter types. WrapText is patched
    /// only after at least one application method was patched, so wrapping is never suppressed
    /// without the matching column repair.
    /// </summary>
    private void PatchLguTerminalLayout(Harmony harmony)
    {
        System.Type toolsType = AccessTools.TypeByName("InteractiveTerminalAPI.Util.Tools");
        System.Reflection.MethodInfo wrapText = toolsType == null ? null : AccessTools.Method(
            toolsType, "WrapText", new[] { typeof(string), typeof(int), typeof(string), typeof(string), typeof(bool) });
        if (wrapText == null) return;

        // The prefix marks the LGU call with a thread-local depth so line
        // wrapping is turned off for the complete call. The postfix repairs
        // columns inside the already-emitted application output.
        var lguMethods = new System.Collections.Generic.HashSet<System.Reflection.MethodInfo>();
        foreach (string name in new[]
        {
            "UpgradeStoreApplication", "ContractApplication",
            "ConvertPlayerCreditApplication", "TradePlayerCreditsApplication"
        })
        {
            System.Type appType = AccessTools.TypeByName("MoreShipUpgrades.UI.Application." + name);
            System.Reflection.MethodInfo getText = appType == null ? null
                : AccessTools.Method(appType, "GetApplicationText");
            // Open generic methods cannot be patched. A false result from Add skips a method
            // patched on an earlier pass, for example when two application types resolve to the
            // same inherited declaration.
            if (getText == null || getText.ContainsGenericParameters || !lguMethods.Add(getText)) continue;
            // The finalizer runs even if the original throws, so each increment made by the prefix
            // is always undone.
            harmony.Patch(getText,
                prefix: new HarmonyMethod(typeof(ScrapDisplayPlugin), nameof(BeginLguTerminalLayout)),
                postfix: new HarmonyMethod(typeof(ScrapDisplayPlugin), nameof(FormatLguApplicationText)),
                finalizer: new HarmonyMethod(typeof(ScrapDisplayPlugin), nameof(EndLguTerminalLayout)));
        }
        if (lguMethods.Count == 0) return;

        harmony.Patch(wrapText, prefix: new HarmonyMethod(typeof(ScrapDisplayPlugin), nameof(WrapLguTerminalText)));
        Logger.LogInfo("LGU terminal layout: proportional-font columns and natural wrapping enabled.");
    }

    /// <summary>
    /// __state records whether this call raised the depth, so EndLguTerminalLayout lowers it only
    /// for calls that counted.
    /// </summary>
    private static void BeginLguTerminalLayout(object __instance, out bool __state)
    {
        __state = IsLguApplication(__instance);
        if (__state) lguTerminalRenderDepth++;
    }

    private static void EndLguTerminalLayout(bool __state)
    {
        if (__state) lguTerminalRenderDepth--;
    }

    /// <summary>
    /// Outside an LGU render the depth is zero and the original WrapText runs. Inside one,
    /// returning false skips it and hands back the first argument unwrapped, with a newline added
    /// only if one is missing. For example, "Boots" becomes "Boots\n", while "Boots\n" is returned
    /// as it is.
    /// </summary>
    private static bool WrapLguTerminalText(string __0, ref string __result)
    {
        if (lguTerminalRenderDepth == 0) return true;

        // Preserve the original logical lines unwrapped.
        string text = __0 ?? "";
        __result = text.EndsWith("\n", System.StringComparison.Ordinal) ? text : text + "\n";
        return false;
    }

    /// <summary>
    /// Upgrade detail screens get three leading blank lines and every other LGU screen gets two.
    /// </summary>
    private static void FormatLguApplicationText(object __instance, ref string __result)
    {
        if (IsLguApplication(__instance))
            __result = FormatLguTerminalText(
                __result, IsLguUpgradeDetailScreen(__instance) ? 3 : 2);
    }

    /// <summary>
    /// A detail screen is recognised when currentScreen is a different object from what
    /// currentPage.GetCurrentScreen() returns. Any missing field, value or method gives false,
    /// which falls back to two blank lines.
    /// </summary>
    private static bool IsLguUpgradeDetailScreen(object application)
    {
        if (application == null ||
            application.GetType().FullName !=
            "MoreShipUpgrades.UI.Application.UpgradeStoreApplication")
            return false;

        System.Type type = application.GetType();
        System.Reflection.FieldInfo screenField = AccessTools.Field(type, "currentScreen");
        System.Reflection.FieldInfo pageField = AccessTools.Field(type, "currentPage");
        object screen = screenField == null ? null : screenField.GetValue(application);
        object page = pageField == null ? null : pageField.GetValue(application);
        if (screen == null || page == null) return false;

        System.Reflection.MethodInfo rootScreen = AccessTools.Method(
            page.GetType(), "GetCurrentScreen");
        return rootScreen != null && !ReferenceEquals(screen, rootScreen.Invoke(page, null));
    }

    private static string FormatLguTerminalText(string text)
    {
        return FormatLguTerminalText(text, 2);
    }

    /// <summary>
    /// Each line first loses its box-drawing characters (U+2500–U+257F) and is trimmed, then its
    /// layout tags are removed for the blank test. Blank and separator-only lines collapse into at
    /// most one empty line. previousBlank starts true, so leading blanks are dropped. Column rows
    /// are rebuilt with TMP &lt;pos&gt; tags set as a percentage of the width, which aligns them
    /// under a proportional font. For example, the lines "A", "---", "" and "B" produce A, one
    /// empty line, then B.
    /// </summary>
    private static string FormatLguTerminalText(string text, int topBlankLines)
    {
        if (string.IsNullOrEmpty(text)) return text;

        var output = new System.Text.StringBuilder();
        bool previousBlank = true;
        foreach (string line in text.Replace("\r\n", "\n").Split('\n'))
        {
            string normalized = System.Text.RegularExpressions.Regex.Replace(
                line, @"[\u2500-\u257F]", "").Trim();
            string visible = LguLayoutTags.Replace(normalized, "").Trim();
            if (visible.Length == 0 ||
                System.Text.RegularExpressions.Regex.IsMatch(visible, @"^[-+=| ]+$"))
            {
                // LGU's blank and separator rows are decorative.
                if (!previousBlank) output.AppendLine();
                previousBlank = true;
                continue;
            }

            System.Text.RegularExpressions.Match columns = LguMenuColumns.Match(normalized);
            if (columns.Success)
            {
                output.Append("<pos=2%>")
                    .Append(columns.Groups["name"].Value)
                    .Append("<pos=60%>")
                    .Append(columns.Groups["levels"].Value)
                    .Append("<pos=82%>")
                    .Append(columns.Groups["price"].Value)
                    .AppendLine();
            }
            else
            {
                // LGU's detail pages include body rows that are not columns at all.
                output.AppendLine(normalized);
            }
            previousBlank = false;
        }

        // AppendLine uses Environment.NewLine, so \r is trimmed as well as \n. The result then has
        // exactly topBlankLines newlines before the text and a single newline at the end.
        return new string('\n', topBlankLines)
               + output.ToString().Trim('\r', '\n') + "\n";
    }

    /// <summary>
    /// Normalize() converts to Unicode composed form, so decomposed Hangul input still matches the
    /// literal cases. Anything else returns the original untrimmed string, so the caller's equality
    /// check sees no change.
    /// </summary>
    private static string NormalizeLguTerminalCommand(string input)
    {
        if (string.IsNullOrEmpty(input)) return input;
        switch (input.Trim().Normalize())
        {
            case "업그레이드":
            case "업그":
            case "업글":
                return "lgu";
            default:
                return input;
        }
    }

    /// <summary>
    /// Every match is replaced by its captured indent followed by the Korean heading, so the
    /// indentation is kept.
    /// </summary>
    private static string TranslateLguHelpHeading(string text)
    {
        return string.IsNullOrEmpty(text) ? text : LguHelpHeading.Replace(
            text, match => match.Groups["indent"].Value + ">업그레이드 [LGU]");
    }

    /// <summary>
    /// Both OnSubmit and ParsePlayerSentence get the same prefix, and Priority.First puts it ahead
    /// of other prefixes on them. On the second call the text already reads "lgu", which normalizes
    /// to itself and returns early.
    /// </summary>
    private void PatchLguTerminalCommands(Harmony harmony)
    {
        // Normalize the submitted command before any downstream consumer
        // or LGU reads it.
        if (AccessTools.TypeByName("MoreShipUpgrades.UI.Application.UpgradeStoreApplication") == null)
            return;

        foreach (string name in new[] { "OnSubmit", "ParsePlayerSentence" })
            harmony.Patch(AccessTools.Method(typeof(Terminal), name),
                prefix: new HarmonyMethod(typeof(ScrapDisplayPlugin), nameof(NormalizeSubmittedLguInput))
                { priority = Priority.First });

        System.Type helpType = AccessTools.TypeByName(
            "MoreShipUpgrades.UI.TerminalNodes.HelpTerminalNode");
        System.Reflection.MethodInfo lguHelp = helpType == null ? null
            : AccessTools.Method(helpType, "SetupLGUHelpCommand");
        if (lguHelp != null) harmony.Patch(lguHelp,
            postfix: new HarmonyMethod(typeof(ScrapDisplayPlugin), nameof(TranslateLguHelpRegistration)));
        Logger.LogInfo("LGU terminal commands: submitted input aliases enabled; help heading localized.");
    }

    /// <summary>
    /// Nodes that accept any input are skipped, so free text is never rewritten. textAdded is
    /// treated as the length of the typed tail of screenText, and the bounds check keeps Substring
    /// in range.
    /// </summary>
    private static void NormalizeSubmittedLguInput(Terminal __instance)
    {
        if (__instance == null || !__instance.terminalInUse || __instance.screenText == null ||
            __instance.currentNode != null && __instance.currentNode.acceptAnything) return;

        string current = __instance.screenText.text ?? "";
        int appended = __instance.textAdded;
        if (appended <= 0 || appended > current.Length) return;

        // Example: if the screen ends with "업글" and textAdded is 2, those two characters become
        // "lgu" and textAdded becomes 3.
        int start = current.Length - appended;
        string submitted = current.Substring(start);
        string normalized = NormalizeLguTerminalCommand(submitted);
        if (normalized == submitted) return;

        string replacement = current.Substring(0, start) + normalized;
        // SetTextWithoutNotify swaps the text without raising the input field's change event.
        // textAdded and stringPosition are updated to match, so the terminal reads the new tail
        // and the caret sits at its end.
        __instance.screenText.SetTextWithoutNotify(replacement);
        __instance.textAdded = normalized.Length;
        __instance.screenText.stringPosition = replacement.Length;
        if (!ReferenceEquals(instance, null))
            instance.Logger.LogInfo($"LGU terminal alias submitted: {submitted.Trim()} -> {normalized}");
    }

    private static void TranslateLguHelpRegistration(TerminalNode __0)
    {
        if (__0 != null) __0.displayText = TranslateLguHelpHeading(__0.displayText);
    }

    /// <summary>
    /// The prefix rewrites the item's tooltip array before the original uses it. The postfix runs
    /// with Priority.Last, after other postfixes, and rewrites the HUD lines as they are finally
    /// shown.
    /// </summary>
    private void PatchLethalSnapControls(Harmony harmony)
    {
        if (AccessTools.TypeByName("LethalSnapProject.Behaviour.PolaroidItem") == null) return;

        // Runtime discovery avoids a hard build dependency on LethalSnap.
        // The postfix runs last, so it sees the lines every writer produced.
        harmony.Patch(AccessTools.Method(typeof(GrabbableObject), "SetControlTipsForItem"),
            prefix: new HarmonyMethod(typeof(ScrapDisplayPlugin), nameof(TranslateSnapItemTooltips)),
            postfix: new HarmonyMethod(typeof(ScrapDisplayPlugin), nameof(TranslateSnapControlLines))
            { priority = Priority.Last });
        Logger.LogInfo("Lethal Snap controls: camera and printed picture tooltips localized.");
    }

    /// <summary>
    /// Walks the base types, so subclasses of either item type also count.
    /// </summary>
    private static bool IsLethalSnapControlItem(GrabbableObject item)
    {
        if (item == null) return false;
        for (System.Type type = item.GetType(); type != null; type = type.BaseType)
            if (type.FullName == "LethalSnapProject.Behaviour.PolaroidItem" ||
                type.FullName == "LethalSnapProject.Behaviour.PictureItem")
                return true;
        return false;
    }

    /// <summary>
    /// The part before the first colon is trimmed and looked up. On a hit, the translation is
    /// joined to everything from the colon onward. For example, "Zoom : [Scroll]" becomes the
    /// translated action followed by ": [Scroll]", so the space before the colon is dropped. Text
    /// with no colon, or with an unknown action, is returned unchanged.
    /// </summary>
    private static string TranslateSnapControlText(string text)
    {
        if (string.IsNullOrEmpty(text)) return text;
        int separator = text.IndexOf(':');
        if (separator < 0) return text;

        if (!LethalSnapControlText.TryGetValue(text.Substring(0, separator).Trim(), out string translatedAction))
            return text;

        // Keep the original delimiter and value.
        return translatedAction + text.Substring(separator);
    }

    private static void TranslateSnapItemTooltips(GrabbableObject __instance)
    {
        if (!IsLethalSnapControlItem(__instance) || __instance.itemProperties == null ||
            __instance.itemProperties.toolTips == null) return;

        // The array is edited in place, so itemProperties.toolTips keeps the translated text after
        // this call.
        string[] tips = __instance.itemProperties.toolTips;
        for (int i = 0; i < tips.Length; i++)
            tips[i] = TranslateSnapControlText(tips[i]);
    }

    private static void TranslateSnapControlLines(GrabbableObject __instance)
    {
        if (!IsLethalSnapControlItem(__instance)) return;
        HUDManager manager = HUDManager.Instance;
        if (manager == null || manager.controlTipLines == null) return;

        foreach (TextMeshProUGUI line in manager.controlTipLines)
            if (line != null) line.text = TranslateSnapControlText(line.text);
    }

    /// <summary>
    /// brutalHudKeyLetter is assigned even when Start is missing. Nothing is patched unless both
    /// are found.
    /// </summary>
    private void PatchBrutalHudTypography(Harmony harmony)
    {
        System.Type type = AccessTools.TypeByName("BrutalCompanyMinus.UI");
        System.Reflection.MethodInfo start = type == null ? null : AccessTools.Method(type, "Start");
        brutalHudKeyLetter = type == null ? null : AccessTools.Field(type, "letter");
        if (start == null || brutalHudKeyLetter == null) return;

        // Keep the mod's own TMP object and only fit its glyph into the keycap.
        harmony.Patch(start, postfix: new HarmonyMethod(typeof(ScrapDisplayPlugin), nameof(FitBrutalHudKeyLetter)));
        Logger.LogInfo("Brutal HUD typography: key indicator fitting installed.");
    }

    /// <summary>
    /// Zero-to-one anchors with a 2-pixel inset make the glyph fill its parent keycap. The largest
    /// font size is min(32, 0.85 × the shorter side), raised to at least 12. For example, a 30×24
    /// rect gives 20.4, a 10×10 rect gives 8.5 and is raised to 12, and a rect with no size yet
    /// gives 32. Auto-sizing then works between 8 and that maximum. Word wrapping is off and
    /// overflow is allowed, so the glyph is not clipped.
    /// </summary>
    private static void FitBrutalHudKeyLetter(object __instance)
    {
        TextMeshProUGUI letter = brutalHudKeyLetter == null ? null
            : brutalHudKeyLetter.GetValue(__instance) as TextMeshProUGUI;
        if (letter == null) return;

        RectTransform rect = letter.rectTransform;
        // Stretch over the full keycap, leaving a couple of pixels of padding.
        rect.anchorMin = Vector2.zero;
        rect.anchorMax = Vector2.one;
        rect.pivot = new Vector2(0.5f, 0.5f);
        rect.offsetMin = new Vector2(2f, 2f);
        rect.offsetMax = new Vector2(-2f, -2f);

        float width = rect.rect.width, height = rect.rect.height;
        float maximum = width > 0f && height > 0f
            ? Mathf.Min(32f, Mathf.Min(width, height) * GeneralTextScale) : 32f;
        maximum = Mathf.Max(12f, maximum);

        letter.margin = Vector4.zero;
        letter.enableWordWrapping = false;
        letter.enableAutoSizing = true;
        letter.fontSizeMin = 8f;
        letter.fontSizeMax = maximum;
        letter.fontSize = maximum;
        letter.alignment = TextAlignmentOptions.Center;
        letter.overflowMode = TextOverflowModes.Overflow;
        letter.SetAllDirty();
        if (!ReferenceEquals(instance, null))
            instance.Logger.LogInfo($"Brutal HUD typography: fitted key indicator '{letter.text}'.");
    }

    /// <summary>
    /// The finalizer runs even if GenerateTextMesh throws, so the saved sizes are always put back.
    /// </summary>
    private void InitializeFontRendering(Harmony harmony)
    {
        // Each render of Korean text draws at the reduced sizes; the text keeps its own sizes afterwards.
        harmony.Patch(AccessTools.Method(typeof(TextMeshProUGUI), "GenerateTextMesh"),
            prefix: new HarmonyMethod(typeof(ScrapDisplayPlugin), nameof(ReduceKoreanFontRender)),
            finalizer: new HarmonyMethod(typeof(ScrapDisplayPlugin), nameof(RestoreKoreanFontRender)));
        Logger.LogInfo("Font rendering: Korean text fitted at " + GeneralTextScale + " of its size.");
    }

    /// <summary>
    /// Only text containing a Hangul syllable (U+AC00–U+D7A3) is reduced. The TryGetValue check
    /// stops a render that is already reduced from being reduced again, which would compound the
    /// scale and overwrite the saved sizes. For example, a fontSize of 40 is drawn at 34 and then
    /// restored to 40.
    /// </summary>
    private static void ReduceKoreanFontRender(TMP_Text __instance)
    {
        string text = __instance.text;
        if (string.IsNullOrEmpty(text) || !System.Text.RegularExpressions.Regex.IsMatch(text, "[가-힣]") ||
            ReducedFontRenders.TryGetValue(__instance, out _)) return;

        var state = new RenderFontSizeState { Sizes = new float[RenderFontSizeFields.Length] };
        for (int i = 0; i < RenderFontSizeFields.Length; i++)
        {
            state.Sizes[i] = (float)RenderFontSizeFields[i].GetValue(__instance);
            RenderFontSizeFields[i].SetValue(__instance, state.Sizes[i] * GeneralTextScale);
        }
        ReducedFontRenders.Add(__instance, state);
    }

    /// <summary>
    /// Restores each field from the saved state and drops the entry, so the next render scales
    /// again from the text's own sizes. Text that was never reduced has no entry and is left
    /// untouched.
    /// </summary>
    private static void RestoreKoreanFontRender(TMP_Text __instance)
    {
        if (!ReducedFontRenders.TryGetValue(__instance, out RenderFontSizeState state)) return;
        for (int i = 0; i < RenderFontSizeFields.Length; i++)
            RenderFontSizeFields[i].SetValue(__instance, state.Sizes[i]);
        ReducedFontRenders.Remove(__instance);
    }

    /// <summary>
    /// Both targets use the same transpiler, and each one is patched only when its type resolves.
    /// </summary>
    private void PatchWesleyStoryLogTitles(Harmony harmony)
    {
        System.Type view = AccessTools.TypeByName("CustomStoryLogs.Patches.TerminalPatches");
        System.Type manager = AccessTools.TypeByName("CustomStoryLogs.CustomStoryLogs");
        if (view != null)
            Patch(harmony, AccessTools.Method(view, "AddCustomLogsToTerminalDisplay"),
                nameof(WesleyStoryLogTitleTranspiler));
        if (manager != null)
            Patch(harmony, AccessTools.Method(manager, "ReceiveUnlockMsgFromServer"),
                nameof(WesleyStoryLogTitleTranspiler));
    }

    /// <summary>
    /// After each ldstr "Custom Contents", a call is inserted that takes that string off the stack
    /// and pushes its translation. Every later use of the literal in the method therefore sees the
    /// translated title, and every occurrence is handled.
    /// </summary>
    private static System.Collections.Generic.IEnumerable<HarmonyLib.CodeInstruction> WesleyStoryLogTitleTranspiler(
        System.Collections.Generic.IEnumerable<HarmonyLib.CodeInstruction> instructions)
    {
        foreach (HarmonyLib.CodeInstruction instruction in instructions)
        {
            yield return instruction;
            if (instruction.opcode == System.Reflection.Emit.OpCodes.Ldstr &&
                instruction.operand as string == "Custom Contents")
            {
                yield return new HarmonyLib.CodeInstruction(
                    System.Reflection.Emit.OpCodes.Call,
                    AccessTools.Method(typeof(ScrapDisplayPlugin), nameof(TranslateWesleyStoryLogTitle)));
            }
        }
    }

    /// <summary>
    /// Returns the input unchanged when it is null or has no mapping.
    /// </summary>
    private static string TranslateWesleyStoryLogTitle(string title)
    {
        return title != null && WesleyStoryLogTitles.TryGetValue(title, out string translated)
            ? translated : title;
    }

    /// <summary>
    /// Each row has up to four tab-separated cells: asset key, slash-separated English titles,
    /// translated title, and text. The split limit of four lets the text itself contain tabs, and a
    /// literal \n in it becomes a newline. Blank rows and rows starting with '#' are skipped.
    /// </summary>
    private static void LoadTerminalLore()
    {
        using var stream = typeof(ScrapDisplayPlugin).Assembly.GetManifestResourceStream("TerminalLore.tsv");
        using var reader = new System.IO.StreamReader(stream);
        for (string row; (row = reader.ReadLine()) != null;)
        {
            if (row.Length == 0 || row[0] == '#') continue;
            string[] cells = row.Split(new[] { '\t' }, 4);
            string text = cells[3].Replace("\\n", "\n");
            TerminalLoreEntry source;
            // A text cell of "@key" reuses the entry of an asset listed earlier in the file. If
            // that entry's text starts with its title, this row's title replaces it. For example,
            // with source title "T1" and text "T1 body" and row title "T2", the text becomes "T2
            // body".
            if (cells[3].StartsWith("@", System.StringComparison.Ordinal))
            {
                source = LoreByAsset[cells[3].Substring(1)];
                text = source.Text;
                if (text.StartsWith(source.Title, System.StringComparison.Ordinal))
                    text = cells[2] + text.Substring(source.Title.Length);
            }
            var entry = new TerminalLoreEntry(cells[2], text);
            // Add rejects a repeated asset key. English titles are assigned by index, so a later
            // row overwrites an earlier one with the same title.
            LoreByAsset.Add(cells[0], entry);
            foreach (string english in cells[1].Split('/'))
                LoreByEnglishTitle[english] = entry;
        }
    }

    /// <summary>
    /// Each postfix is installed only when TerminalManager and the exact single-parameter overload
    /// are found.
    /// </summary>
    private void PatchLoreRegistration(Harmony harmony)
    {
        System.Type manager = AccessTools.TypeByName("LethalLevelLoader.TerminalManager");
        System.Reflection.MethodInfo enemy = manager == null ? null : AccessTools.Method(
            manager, "CreateEnemyTypeTerminalData", new[] { typeof(ExtendedEnemyType) });
        if (enemy != null) harmony.Patch(enemy,
            postfix: new HarmonyMethod(typeof(ScrapDisplayPlugin), nameof(RegisterExtendedEnemyLore)));
        System.Reflection.MethodInfo story = manager == null ? null : AccessTools.Method(
            manager, "CreateStoryLogTerminalData", new[] { typeof(ExtendedStoryLog) });
        if (story != null) harmony.Patch(story,
            postfix: new HarmonyMethod(typeof(ScrapDisplayPlugin), nameof(RegisterExtendedStoryLore)));
    }

    /// <summary>
    /// Removing before adding lets a repeated registration of the same node replace its entry. The
    /// node's creatureName is also mapped, so lookups by English title, such as scan names and lore
    /// lists, find the registered entry.
    /// </summary>
    private static void RegisterExtendedEnemyLore(ExtendedEnemyType __0)
    {
        if (__0 == null || !LoreByAsset.TryGetValue(__0.name, out TerminalLoreEntry entry)) return;
        TerminalNode node = __0.EnemyInfoNode;
        if (node == null) return;
        RegisteredLore.Remove(node);
        RegisteredLore.Add(node, entry);
        if (!string.IsNullOrWhiteSpace(node.creatureName))
            LoreByEnglishTitle[node.creatureName] = entry;
    }

    private static void RegisterExtendedStoryLore(ExtendedStoryLog __0)
    {
        if (__0 == null || __0.StoryLogNode == null || !LoreByAsset.TryGetValue(__0.name, out TerminalLoreEntry entry)) return;
        RegisteredLore.Remove(__0.StoryLogNode);
        RegisteredLore.Add(__0.StoryLogNode, entry);
    }

    /// <summary>
    /// The asset name is tried first, then the trimmed English title. Null is returned when neither
    /// gives a match.
    /// </summary>
    private static TerminalLoreEntry FindLoreEntry(string assetName, string englishTitle)
    {
        if (!string.IsNullOrEmpty(assetName) && LoreByAsset.TryGetValue(assetName, out TerminalLoreEntry entry)) return entry;
        return !string.IsNullOrWhiteSpace(englishTitle) && LoreByEnglishTitle.TryGetValue(
            englishTitle.Trim(), out entry) ? entry : null;
    }

    /// <summary>
    /// &amp;&amp; binds tighter than ||, so a node with both file IDs negative is neither a
    /// creature nor a story log and gets no lore. An entry registered by node comes before lookup
    /// by the node's name and creatureName.
    /// </summary>
    private static TerminalLoreEntry FindNodeLore(TerminalNode node)
    {
        if (node == null || node.creatureFileID < 0 && node.storyLogFileID < 0) return null;
        return RegisteredLore.TryGetValue(node, out TerminalLoreEntry entry)
            ? entry : FindLoreEntry(node.name, node.creatureName);
    }

    /// <summary>
    /// Without an entry, the node's own displayText is kept. With one, the translated text is
    /// followed by two newlines.
    /// </summary>
    private static string GetTerminalLoreText(TerminalNode node)
    {
        TerminalLoreEntry entry = FindNodeLore(node);
        return entry == null ? node.displayText : entry.Text + "\n\n";
    }

    /// <summary>
    /// Titles with no entry leave their match untouched. A translated title also gets "scanID #" in
    /// its lead replaced by the Korean label.
    /// </summary>
    private static string TranslateLoreList(string text)
    {
        return LoreListLine.Replace(text, match =>
        {
            TerminalLoreEntry entry = FindLoreEntry(null, match.Groups["title"].Value);
            if (entry == null) return match.Value;
            string lead = match.Groups["lead"].Value.Replace("scanID #", "스캔 #");
            return lead + entry.Title + match.Groups["tail"].Value;
        });
    }

    /// <summary>
    /// The label table is checked for every detail. The danger, unknown-entity and cause-of-death
    /// forms apply only to enemies. For example, "Cause of death: Crushed" becomes the Korean
    /// prefix followed by TranslateDeathReason(" Crushed"), with the leading space passed through.
    /// </summary>
    private static string TranslateWesleyScanDetail(string detail, bool isEnemy)
    {
        if (string.IsNullOrEmpty(detail)) return detail;
        if (WesleyScanLabels.TryGetValue(detail.Trim(), out string mapped)) return mapped;
        if (!isEnemy) return detail;
        string trimmed = detail.Trim();
        if (string.Equals(trimmed, "[DANGER]", System.StringComparison.OrdinalIgnoreCase)) return "[위험]";
        if (string.Equals(trimmed, "Unknown Entity", System.StringComparison.OrdinalIgnoreCase)) return "정체불명의 개체";
        if (detail.StartsWith("Cause of death:", System.StringComparison.OrdinalIgnoreCase))
            return "사망 원인:" + TranslateDeathReason(detail.Substring("Cause of death:".Length));
        return detail;
    }

    /// <summary>
    /// Any trailing key suffix and then any progress suffix are cut off, and only the remaining
    /// core is translated. Both suffixes are appended back verbatim, and an unmatched suffix
    /// contributes an empty Value. If the core is neither in the table nor a numbered pattern, the
    /// whole original text is returned.
    /// </summary>
    private static string TranslateWesleyInteraction(string text)
    {
        if (string.IsNullOrEmpty(text)) return text;
        System.Text.RegularExpressions.Match keySuffix = InteractionKeySuffix.Match(text);
        string core = (keySuffix.Success ? text[..keySuffix.Index] : text).Trim();
        System.Text.RegularExpressions.Match progress = InteractionProgressSuffix.Match(core);
        if (progress.Success) core = core[..progress.Index];
        if (!WesleyInteractionNames.TryGetValue(core, out string label))
        {
            System.Text.RegularExpressions.Match numbered = NumberedInteraction.Match(core);
            if (!numbered.Success) return text;
            string number = numbered.Groups["number"].Value;
            // The action is compared in lowercase. "insert" and "floor" get their own forms, and
            // any other matched action takes the wave form.
            label = numbered.Groups["action"].Value.ToLowerInvariant() switch
            {
                "insert" => number + " 입력", "floor" => number + "층", _ => "웨이브 " + number + " 시작"
            };
        }
        return label + progress.Value + keySuffix.Value;
    }

    /// <summary>
    /// The checks run in order: the "Body of " prefix (case-insensitive) keeps the body's name
    /// untranslated, then the alias table, then a lore title found by English name. A name that
    /// matches none of these is returned as it is.
    /// </summary>
    private static string TranslateScanEntityName(string name)
    {
        if (string.IsNullOrWhiteSpace(name)) return name;
        if (name.StartsWith("Body of ", System.StringComparison.OrdinalIgnoreCase))
            return "시신: " + name.Substring("Body of ".Length);
        if (ScanEntityAliases.TryGetValue(name.Trim(), out string alias)) return alias;
        TerminalLoreEntry entry = FindLoreEntry(null, name);
        return entry == null ? name : entry.Title;
    }

    /// <summary>
    /// Looks up the verb keyword by case-insensitive word. Each compatible noun whose result has a
    /// lore title is compared with the name after ProductKey is stripped from both sides, using
    /// either the part before " - " or the whole title. For example, "Foo - Bar" matches the name
    /// "Foo" or "Foo - Bar". Null means no verb, no match, or nouns that disagree.
    /// </summary>
    private static string ResolveLoreNoun(TerminalKeyword[] keywords, string verb, string name)
    {
        TerminalKeyword keyword = System.Array.Find(keywords,
            item => item != null && item.isVerb && string.Equals(item.word, verb, System.StringComparison.OrdinalIgnoreCase));
        if (keyword == null || keyword.compatibleNouns == null) return null;
        string key = ProductKey.Replace(name, "");
        string resolved = null;
        foreach (CompatibleNoun usage in keyword.compatibleNouns)
        {
            if (usage.noun == null || usage.result == null) continue;
            string word = usage.noun.word;
            TerminalLoreEntry entry = FindNodeLore(usage.result);
            string entryTitle = entry == null ? null : entry.Title;
            // For "view", a story log with no lore entry can still match through the Wesley title
            // table, using its result node's name.
            if (verb == "view" && entryTitle == null && !string.IsNullOrEmpty(usage.result.name))
                WesleyStoryLogTitles.TryGetValue(usage.result.name, out entryTitle);
            if (entryTitle == null || string.IsNullOrWhiteSpace(word)) continue;
            int separator = entryTitle.IndexOf(" - ", System.StringComparison.Ordinal);
            string entryKey = separator < 0 ? entryTitle : entryTitle[..separator];
            if (!string.Equals(key, ProductKey.Replace(entryKey, ""), System.StringComparison.OrdinalIgnoreCase)
                && !string.Equals(key, ProductKey.Replace(entryTitle, ""), System.StringComparison.OrdinalIgnoreCase)) continue;
            // Duplicate story routes repeat the same noun. Only a genuinely
            // different noun makes the name ambiguous.
            if (resolved != null && !string.Equals(resolved, word, System.StringComparison.OrdinalIgnoreCase))
                return null;
            resolved = word;
        }
        return resolved;
    }
}
