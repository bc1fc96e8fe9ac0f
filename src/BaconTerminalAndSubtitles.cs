/*
 * Adapts a companion terminal plugin's pages to Korean and re-lays out terminal tables with
 * TextMeshPro position tags. It also translates a few ship interaction texts and shows subtitles
 * for cassette videos and speech clips on the HUD. PatchBaconTerminal installs postfixes that send
 * that plugin's string output through TranslateBaconText, while RenderFormatterTable places table
 * cells at percentage stops. InitializeVideoSubtitles loads SubRip tracks from embedded resources
 * and hooks HUDManager.Update. From then on UpdateVideoSubtitles runs every frame, choosing one
 * cue from the registered video players, playing route audio or recent one-shot speech, in that
 * order. The static Harmony callbacks reach per-plugin state through the shared instance field.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Text;
using System.Text.RegularExpressions;
using BepInEx;
using BepInEx.Bootstrap;
using HarmonyLib;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public sealed partial class ScrapDisplayPlugin : BaseUnityPlugin
{
    /// <summary>
    /// Open delegate bound to the other plugin's static ModernPages getter; it stays null until
    /// PatchBaconTerminal finds that getter, and it is read only through BaconModernPagesEnabled.
    /// </summary>
    private static Func<bool> baconModernPages;
    private static Dictionary<string, string> baconTerminalText;
    /// <summary>
    /// Its alternatives are exactly the keys of baconTerminalText, longest first, so a long phrase
    /// wins over a shorter one it starts with, and every match can be looked up directly.
    /// </summary>
    private static Regex baconTerminalPhrases;
    /// <summary>
    /// Set only after the delegate, table and regex exist; until then TranslateBaconText returns
    /// its input untouched.
    /// </summary>
    private static bool baconTerminalInstalled;
    /// <summary>
    /// Both types are resolved by name and stay null when the mods defining them are absent, which
    /// turns off that branch of TranslateShipInteractionCursor.
    /// </summary>
    private static Type shipMedStationType;
    private static Type shipWindowShutterType;
    /// <summary>
    /// Null when the cassette loader or its field is missing; RegisterSubtitlePlayer then does
    /// nothing.
    /// </summary>
    private FieldInfo cassetteScreenPlayer;
    /// <summary>
    /// Last status written to the log, so a status repeated every frame is logged once.
    /// </summary>
    private string videoSubtitleStatus;
    private bool videoSubtitleHudTickStarted;
    /// <summary>
    /// Created on the first frame that has a cue and a HUD, and destroyed by DestroyVideoSubtitles.
    /// </summary>
    private TextMeshProUGUI subtitleText;

    // A subtitle track in SubRip form: a cue number, "00:00:01,000 --> 00:00:03,500", the text lines, a blank line.
    private sealed class WesleySubtitleTrack
    {
        /// <summary>
        /// Groups 1–4 hold the start hours, minutes, seconds and milliseconds, and groups 5–8 the
        /// end; the hours may have any number of digits, and a comma or a dot may separate the
        /// milliseconds.
        /// </summary>
        private static readonly Regex CueTimes = new Regex(@"^(\d+):(\d\d):(\d\d)[,.](\d{3})\s*-->\s*(\d+):(\d\d):(\d\d)[,.](\d{3})$");
        /// <summary>
        /// Starts, Ends and Texts are parallel: index i of each describes cue i, in file order.
        /// </summary>
        internal readonly List<double> Starts = new List<double>();
        internal readonly List<double> Ends = new List<double>();
        internal readonly List<string> Texts = new List<string>();

        /// <summary>
        /// Reads the track with a two-state loop: a blank line closes a cue, and lines inside a cue
        /// are joined to its text with newlines. Outside a cue, a digits-only line is skipped as a
        /// cue number, and any other line must be a time line. Inside a cue, a digits-only line is
        /// kept as text because the inCue test comes first.
        /// </summary>
        internal static WesleySubtitleTrack Read(TextReader reader)
        {
            WesleySubtitleTrack track = new WesleySubtitleTrack();
            bool inCue = false;
            int number = 0;
            for (string line; (line = reader.ReadLine()) != null; )
            {
                // Counts blank lines too, so the number in the exception matches the line's
                // position in the file.
                number++;
                line = line.Trim();
                if (line.Length == 0)
                {
                    inCue = false;
                    continue;
                }
                if (inCue)
                {
                    int last = track.Texts.Count - 1;
                    track.Texts[last] += (track.Texts[last].Length == 0 ? "" : "\n") + line;
                    continue;
                }
                if (Regex.IsMatch(line, @"^\d+$")) continue;
                Match times = CueTimes.Match(line);
                // InitializeVideoSubtitles catches this for each track and logs it;
                // InitializeRouteAudioSubtitles does not catch it.
                if (!times.Success) throw new FormatException("Subtitle line " + number + " is not a cue time: " + line);
                track.Starts.Add(Seconds(times, 1));
                track.Ends.Add(Seconds(times, 5));
                // A cue followed at once by a blank line keeps an empty text, not null, so TextAt
                // can still tell it apart from no cue.
                track.Texts.Add("");
                inCue = true;
            }
            return track;
        }

        /// <summary>
        /// Converts one four-group time to seconds, for example 01:02:03,450 gives 3600 + 120 + 3 +
        /// 0.45 = 3723.45.
        /// </summary>
        private static double Seconds(Match times, int group)
        {
            return int.Parse(times.Groups[group].Value) * 3600 + int.Parse(times.Groups[group + 1].Value) * 60 +
                int.Parse(times.Groups[group + 2].Value) + int.Parse(times.Groups[group + 3].Value) / 1000.0;
        }

        /// <summary>
        /// Scans the cues linearly and returns the first whose half-open range [start, end) holds
        /// the time, so a cue of 1.0 to 3.5 no longer shows at 3.5. Where cues overlap, the earlier
        /// one in the file wins. Null means no cue, and callers use that to fall through to other
        /// sources.
        /// </summary>
        internal string TextAt(double time)
        {
            for (int index = 0; index < Starts.Count; index++)
                if (time >= Starts[index] && time < Ends[index]) return Texts[index];
            return null;
        }
    }

    /// <summary>
    /// Lays out a table object through reflection. On the Store page with modern pages turned on,
    /// or when Columns and Rows cannot be read as IList&lt;object&gt; and IList&lt;object[]&gt;, it
    /// returns the table's own ToStringCustomDecoration output. Otherwise it writes the header row,
    /// an optional rule, then every row, at stops chosen for the page.
    /// </summary>
    private static string RenderFormatterTable(object table, bool header, bool divider, bool separator, string page)
    {
        Type tableType = table.GetType();
        if (page == "Store" && BaconModernPagesEnabled())
        {
            MethodInfo decoration = tableType.GetMethod("ToStringCustomDecoration", new[] { typeof(bool), typeof(bool), typeof(bool) });
            return (string)decoration.Invoke(table, new object[] { header, divider, separator });
        }
        PropertyInfo columnsProperty = tableType.GetProperty("Columns");
        PropertyInfo rowsProperty = tableType.GetProperty("Rows");
        // The as casts give null for a property of another collection type, which sends control to
        // the fallback below.
        IList<object> columns = columnsProperty == null ? null : columnsProperty.GetValue(table, null) as IList<object>;
        IList<object[]> rows = rowsProperty == null ? null : rowsProperty.GetValue(table, null) as IList<object[]>;
        if (columns == null || rows == null)
        {
            MethodInfo decoration = tableType.GetMethod("ToStringCustomDecoration", new[] { typeof(bool), typeof(bool), typeof(bool) });
            return (string)decoration.Invoke(table, new object[] { header, divider, separator });
        }
        int[] stops = FormatterColumnStops(columns.Count, page);
        StringBuilder output = new StringBuilder();
        if (header)
        {
            AppendFormatterRow(output, columns, stops, page);
            // The rule is written only when both header and divider are true.
            if (divider) output.AppendLine("  ────────────────────────");
        }
        foreach (object[] row in rows)
            AppendFormatterRow(output, row, stops, page);
        return output.ToString();
    }

    /// <summary>
    /// Puts the first column at 2% and the second at a page-dependent stop, then spaces the rest
    /// evenly up to 94%. For example, five Store columns give spacing (94 - 61) / 4 = 8, so the
    /// stops are 2, 61, 69, 77 and 85. Three Moons columns give 2, 43 and 62.
    /// </summary>
    private static int[] FormatterColumnStops(int count, string page)
    {
        int[] stops = new int[count];
        if (count == 0) return stops;
        stops[0] = 2;
        int firstStop = page == "Store" || page == "Scan" ? 61 : page == "Moons" ? 43 : 30;
        // The fixed 19 for three or fewer columns also keeps a single column away from dividing by
        // count - 1 = 0.
        int spacing = count <= 3 ? 19 : (94 - firstStop) / (count - 1);
        for (int column = 1; column < count; column++)
            stops[column] = firstStop + (column - 1) * spacing;
        return stops;
    }

    /// <summary>
    /// Writes one row. The trimmed first cell serves as the row label, so translation of later
    /// cells can depend on it, and cells beyond the known stops are dropped. Empty cells write
    /// nothing, and divider cells write a rule only in the first column. Every row ends with a line
    /// break, even an empty one.
    /// </summary>
    private static void AppendFormatterRow(StringBuilder output, IList<object> cells, int[] stops, string page)
    {
        string label = cells.Count == 0 ? "" : Convert.ToString(cells[0], CultureInfo.InvariantCulture).Trim();
        for (int column = 0; column < cells.Count && column < stops.Length; column++)
        {
            string cell = Convert.ToString(cells[column], CultureInfo.InvariantCulture).Trim();
            if (cell.Length == 0) continue;
            if (FormatterDivider.IsMatch(cell))
            {
                if (column == 0) output.Append("  ────────────────────────");
                continue;
            }
            cell = TranslateFormatterCell(cell, column, page, label);
            // The last column runs to 100%.
            int end = column + 1 < stops.Length ? stops[column + 1] : 100;
            AppendTerminalCell(output, cell, stops[column], end);
        }
        output.AppendLine();
    }

    /// <summary>
    /// Positions a cell at its start stop and estimates its room as 0.43 characters per percent of
    /// width, but never less than 3. The visible length is measured with tags removed. A longer
    /// cell is shrunk: from 61% to 69% the room is (int)(8 × 0.43) = 3, so a six-character cell
    /// gets size 100 × 3 / 6 = 50%.
    /// </summary>
    private static void AppendTerminalCell(StringBuilder output, string cell, int start, int end)
    {
        output.Append("<pos=").Append(start).Append("%>");
        int visibleLength = FormatterTags.Replace(cell, "").Length;
        int room = Math.Max(3, (int)((end - start) * 0.43));
        if (visibleLength > room)
        {
            output.Append("<size=").Append(100 * room / visibleLength).Append("%>").Append(cell).Append("</size>");
            return;
        }
        output.Append(cell);
    }

    /// <summary>
    /// Chooses a translation by page, column and row label, in order. Store and Scan cells use the
    /// store rules, and Scan adds one header. Moons labels in column 0 are translated only when the
    /// option is on. Because &amp;&amp; binds tighter than ||, every later Moons column and the
    /// value beside WEATHER: get weather names. Remaining first-column cells try the phrase table
    /// before TranslateTerminalValues.
    /// </summary>
    private static string TranslateFormatterCell(string cell, int column, string page, string label)
    {
        if (page == "Store") return TranslateFormatterStoreCell(cell, column);
        if (page == "Scan")
        {
            if (cell == "Two-handed?") return "양손 사용";
            return TranslateFormatterStoreCell(cell, column);
        }
        if (page == "Moons" && column == 0)
            return translateMoonNames.Value ? TranslateMoonLabel(cell) : cell;
        if (page == "Moons" || column == 1 && label == "WEATHER:")
            return TranslateFormatterWeather(cell);
        if (column == 1 && label == "PLANET:")
            return translateMoonNames.Value ? TranslateMoonLabel(cell) : cell;
        if (column == 1 && label == "ITEM:")
            return TranslateProductLabel(cell);
        string translated;
        if (column == 0 && terminalPhrases.TryGetValue(cell, out translated)) return translated;
        return TranslateTerminalValues(cell);
    }

    /// <summary>
    /// The three column headers are translated in any column, but other cells outside column 0 pass
    /// through. A first-column cell tries the heading table, then the FormatterStoreCell pattern.
    /// That pattern's name part is looked up in Names, falling back to TranslateProductLabel. The
    /// prefix is kept, and the discount is joined back with one space.
    /// </summary>
    private static string TranslateFormatterStoreCell(string cell, int column)
    {
        if (cell == "Name") return "이름";
        if (cell == "Price") return "가격";
        if (cell == "Owned") return "보유";
        if (column != 0) return cell;
        string heading;
        if (StoreHeadings.TryGetValue(cell, out heading)) return heading;
        Match match = FormatterStoreCell.Match(cell);
        if (!match.Success) return cell;
        string name = match.Groups["name"].Value.TrimEnd();
        string translatedName;
        if (!Names.TryGetValue(name, out translatedName))
            translatedName = TranslateProductLabel(name);
        string discount = match.Groups["discount"].Value.TrimStart();
        return match.Groups["prefix"].Value + translatedName + (discount.Length == 0 ? "" : " " + discount);
    }

    /// <summary>
    /// Matches weather words not touching letters or digits, ignoring case, including Earthquake or
    /// Earthquakes and Dust Clouds with or without the space. Each match is looked up as written,
    /// first in WeatherLabels and then in WeatherNames, and is left as is when neither has it.
    /// </summary>
    private static string TranslateFormatterWeather(string cell)
    {
        return Regex.Replace(cell,
            @"(?<![A-Za-z0-9])(?:Earthquakes?|Minefield|Hurricane|Dust ?Clouds|Rainy|Stormy|Foggy|Flooded|Eclipsed|Clear|Forsaken|Hallowed)(?![A-Za-z0-9])",
            match =>
            {
                string translated;
                return WeatherLabels.TryGetValue(match.Value, out translated) || WeatherNames.TryGetValue(match.Value, out translated)
                    ? translated
                    : match.Value;
            },
            RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
    }

    /// <summary>
    /// Does nothing unless a plugin registered as "baconterminal" is loaded with an instance and
    /// its look class exposes a ModernPages getter. It then builds the phrase table and regex and
    /// marks the plugin installed. Each listed method returning string gets the translating
    /// postfix, and the ModernPages methods also get a table transpiler. Fit gets a prefix and
    /// AddToSettings a postfix.
    /// </summary>
    private void PatchBaconTerminal(Harmony harmony)
    {
        BepInEx.PluginInfo baconInfo;
        if (!Chainloader.PluginInfos.TryGetValue("baconterminal", out baconInfo) || baconInfo.Instance == null) return;
        Type terminalLook = AccessTools.TypeByName("BaconTerminal.TerminalLook");
        MethodInfo modernPagesGetter = terminalLook == null ? null : AccessTools.PropertyGetter(terminalLook, "ModernPages");
        if (modernPagesGetter == null) return;
        // CreateDelegate without a target binds only a static getter.
        baconModernPages = (Func<bool>)Delegate.CreateDelegate(typeof(Func<bool>), modernPagesGetter);
        baconTerminalText = ReadTerminalTable("BaconTerminalText.tsv");
        baconTerminalPhrases = new Regex("(?<![A-Za-z0-9_])(?:" +
            string.Join("|", baconTerminalText.Keys.OrderByDescending(key => key.Length).Select(key => Regex.Escape(key)).ToArray()) +
            ")(?![A-Za-z0-9_])", RegexOptions.CultureInvariant);
        baconTerminalInstalled = true;
        TerminalUtilsOptions["bonus"] = "보너스";
        string[] targets =
        {
            "ModernPages.MoonsPage", "ModernPages.StorePage", "TerminalHelp.Text", "TerminalHelp.MoonPageLines",
            "RouteDetails.Selling", "RouteDetails.SellingMoons", "RouteDetails.Loot", "RouteDetails.DayLength",
            "LevelLoaderDetails.Interiors", "WeatherMultiplierDisplay.BonusText", "WeatherMultiplierDisplay.DangerLine",
            "WeatherLook.BonusIcons", "ShipScreen.Colored"
        };
        foreach (string target in targets)
        {
            // Each target is split at its first dot into a type name in the plugin's namespace and
            // a method name.
            int dot = target.IndexOf('.');
            Type targetType = AccessTools.TypeByName("BaconTerminal." + target.Substring(0, dot));
            MethodInfo method = targetType == null ? null : AccessTools.Method(targetType, target.Substring(dot + 1));
            // Missing methods and methods not returning string are skipped, because the postfix
            // takes the result as ref string.
            if (method == null || method.ReturnType != typeof(string)) continue;
            HarmonyMethod transpiler = target.StartsWith("ModernPages.", StringComparison.Ordinal)
                ? new HarmonyMethod(typeof(ScrapDisplayPlugin), "BaconTableTranspiler")
                : null;
            HarmonyMethod postfix = new HarmonyMethod(typeof(ScrapDisplayPlugin), nameof(TranslateBaconOutput));
            // Priority.Last runs this postfix after other postfixes on the same method, so it
            // translates their final text.
            postfix.priority = Priority.Last;
            harmony.Patch(method, postfix: postfix, transpiler: transpiler);
        }
        Type modernPages = AccessTools.TypeByName("BaconTerminal.ModernPages");
        MethodInfo fit = modernPages == null ? null : AccessTools.Method(modernPages, "Fit");
        if (fit != null)
            harmony.Patch(fit, prefix: new HarmonyMethod(typeof(ScrapDisplayPlugin), nameof(TranslateBaconNameBeforeFit)));
        Type settingsRows = AccessTools.TypeByName("BaconTerminal.SettingsRows");
        MethodInfo addToSettings = settingsRows == null ? null : AccessTools.Method(settingsRows, "AddToSettings");
        if (addToSettings != null)
            harmony.Patch(addToSettings, postfix: new HarmonyMethod(typeof(ScrapDisplayPlugin), nameof(TranslateBaconSettings)));
        Logger.LogInfo("BaconTerminal compatibility: Korean pages, settings, safe symbols and table columns enabled.");
    }

    private static bool BaconModernPagesEnabled()
    {
        return baconTerminalInstalled && baconModernPages != null && baconModernPages();
    }

    /// <summary>
    /// The Store page is spaced before translation because SpaceBaconStoreSections looks for the
    /// English section headings.
    /// </summary>
    private static void TranslateBaconOutput(MethodBase __originalMethod, ref string __result)
    {
        if (__originalMethod.DeclaringType.FullName == "BaconTerminal.ModernPages" && __originalMethod.Name == "StorePage")
            __result = SpaceBaconStoreSections(__result);
        __result = TranslateBaconText(__result);
    }

    /// <summary>
    /// Starting from the second section heading, drops the blank lines before each heading and puts
    /// back exactly one. The text is split on '\n' only, so any '\r' stays inside its line and is
    /// rejoined unchanged.
    /// </summary>
    private static string SpaceBaconStoreSections(string text)
    {
        if (string.IsNullOrEmpty(text)) return text;
        List<string> lines = new List<string>();
        bool firstSection = true;
        foreach (string line in text.Split('\n'))
        {
            if (Regex.IsMatch(line, "<pos=2%>(?:ITEMS|VEHICLES|UNLOCKABLES|DECORATIONS|SUITS)<pos=54%>"))
            {
                if (!firstSection)
                {
                    while (lines.Count > 0 && string.IsNullOrWhiteSpace(lines[lines.Count - 1]))
                        lines.RemoveAt(lines.Count - 1);
                    lines.Add("");
                }
                firstSection = false;
            }
            lines.Add(line);
        }
        return string.Join("\n", lines.ToArray());
    }

    /// <summary>
    /// Prefix that rewrites Fit's first argument: first an exact Names entry or the product label,
    /// then, when the option is on, a moon label applied to that result.
    /// </summary>
    private static void TranslateBaconNameBeforeFit(ref string __0)
    {
        string translated;
        if (Names.TryGetValue(__0, out translated)) __0 = translated;
        else __0 = TranslateProductLabel(__0);
        if (translateMoonNames.Value) __0 = TranslateMoonLabel(__0);
    }

    /// <summary>
    /// First replaces the whole scrap-bonus legend line with a two-line legend. BaconTextRuns then
    /// splits the text into runs: runs starting with '&lt;' are tags kept verbatim, and the rest
    /// have their symbols made ASCII and go through fixed patterns, the phrase table, weather names
    /// and command labels.
    /// </summary>
    private static string TranslateBaconText(string text)
    {
        if (!baconTerminalInstalled || string.IsNullOrEmpty(text)) return text;
        text = Regex.Replace(text, @"(?m)^[^\r\n]* amount: the weather's scrap bonus[^\r\n]*",
            "  날씨 보너스: $ = 스크랩 판매가 증가율\n  수량 = 스크랩 출현량 증가율");
        return BaconTextRuns.Replace(text, run =>
        {
            if (run.Value.StartsWith("<", StringComparison.Ordinal)) return run.Value;
            // The box-drawing dashes and middle dot become '-', and both bullet marks become a
            // word, before the patterns below look for '$' and 'x'.
            string translated = run.Value.Replace('═', '-').Replace('─', '-').Replace('·', '-')
                .Replace("▪", "수량").Replace("▼", "수량").Replace("＄", "$").Replace("…", "...").Replace("×", "x");
            // These two must run before the "buy scrap at" rule, since their lookaheads need that
            // English text still in place; the longer company phrase goes first.
            translated = Regex.Replace(translated, @"\bThe Company and (?:Galetry|갤러트리)(?=\s+(?:buy scrap at|스크랩을))", "회사와 갤러트리에서");
            translated = Regex.Replace(translated, @"\bThe Company(?=\s+(?:buy scrap at|스크랩을))", "회사에서");
            // In the replacement, $$ writes a literal dollar sign before group 1, so "LOOT: about
            // $1,234 (5 items)" keeps "$1,234" and "5".
            translated = Regex.Replace(translated, @"LOOT: about \$([\d,.]+) \((\d+) items\)", "예상 수익: 약 $$$1 ($2개)", RegexOptions.IgnoreCase);
            translated = Regex.Replace(translated, @"SELLS SCRAP: buying at ([\d.,]+)%", "스크랩 매입률: $1%", RegexOptions.IgnoreCase);
            translated = Regex.Replace(translated, @"items worth x(\d+(?:[.,]\d+)?)", "매입가 $1배", RegexOptions.IgnoreCase);
            translated = Regex.Replace(translated, @"x(\d+(?:[.,]\d+)?) more items", "출현 수량 $1배", RegexOptions.IgnoreCase);
            translated = Regex.Replace(translated, @"buy scrap at ([\d.,]+)%\.", "스크랩을 $1%에 매입합니다.", RegexOptions.IgnoreCase);
            translated = Regex.Replace(translated, @"\bDAY LENGTH: ([\d.,]+) min\b", "하루 길이: $1분", RegexOptions.IgnoreCase);
            // The regex is case-sensitive and built from the table's keys, so every match is
            // itself a key.
            translated = baconTerminalPhrases.Replace(translated, match => baconTerminalText[match.Value]);
            translated = TranslateFormatterWeather(translated);
            return TranslateCommandLabels(translated);
        });
    }

    /// <summary>
    /// Wraps a cell in position tags by role. The first cell starts at 2% and ends at 54% on Store
    /// or 43% otherwise, and Moons values sit from 43% to 62%. Other cells are judged without tags:
    /// money or PRICE goes from 67% to 85%, empty or percent cells to 54%, and the rest to 85%. For
    /// example, "$60" gives &lt;pos=67%&gt;$60&lt;pos=85%&gt; and "20%" gives &lt;pos=54%&gt;20%.
    /// </summary>
    private static string BaconTableCell(string text, int width, string page, bool first)
    {
        string cell = text ?? "";
        if (first)
            return "<pos=2%>" + cell.TrimEnd() + (page == "Store" ? "<pos=54%>" : "<pos=43%>");
        if (page == "Moons")
            return "<pos=43%>" + cell.Trim() + "<pos=62%>";
        string plain = Regex.Replace(cell, "<[^>]*>", "").Trim();
        if (plain.Contains("$") || plain == "PRICE")
            return "<pos=67%>" + cell.Trim() + "<pos=85%>";
        return (plain.Length == 0 || plain.Contains("%") ? "<pos=54%>" : "<pos=85%>") + cell.Trim();
    }

    /// <summary>
    /// Passing true includes inactive dropdowns. Only dropdowns whose object name starts with the
    /// plugin's prefix are changed: their child texts and options are translated, and
    /// RefreshShownValue redraws the caption from the translated option.
    /// </summary>
    private static void TranslateBaconSettings()
    {
        foreach (TMP_Dropdown dropdown in UnityEngine.Object.FindObjectsOfType<TMP_Dropdown>(true))
        {
            if (!dropdown.gameObject.name.StartsWith("BaconTerminal ", StringComparison.Ordinal)) continue;
            foreach (TMP_Text text in dropdown.GetComponentsInChildren<TMP_Text>(true))
                text.text = TranslateBaconSettingText(text.text);
            foreach (TMP_Dropdown.OptionData option in dropdown.options)
                option.text = TranslateBaconSettingText(option.text);
            dropdown.RefreshShownValue();
        }
    }

    /// <summary>
    /// An exact settings entry wins; null text skips the lookup and comes back null from
    /// TranslateBaconText.
    /// </summary>
    private static string TranslateBaconSettingText(string text)
    {
        string translated;
        if (text != null && BaconSettingValues.TryGetValue(text, out translated)) return translated;
        return TranslateBaconText(text);
    }

    /// <summary>
    /// Resolves the two optional interaction types for TranslateShipInteractionCursor and hooks the
    /// hangar door's Start and SetScreenDisplay so its hydraulics text is translated.
    /// </summary>
    private void PatchShipInteractionUi(Harmony harmony)
    {
        shipMedStationType = AccessTools.TypeByName("GeneralImprovements.Items.MedStationItem");
        shipWindowShutterType = AccessTools.TypeByName("ShipWindows.ShutterSwitch.ShutterSwitchBehavior");
        foreach (string methodName in new[] { "Start", "SetScreenDisplay" })
        {
            MethodInfo target = AccessTools.Method(typeof(HangarShipDoor), methodName);
            if (target != null) harmony.Patch(target, postfix: new HarmonyMethod(typeof(ScrapDisplayPlugin), "TranslateDoorHydraulics"));
        }
    }

    /// <summary>
    /// Harmony fills ___hydraulicsDisplay from the door's field of that name; a text is rewritten
    /// only when its translation differs.
    /// </summary>
    private static void TranslateDoorHydraulics(GameObject ___hydraulicsDisplay)
    {
        if (___hydraulicsDisplay == null) return;
        foreach (TMP_Text text in ___hydraulicsDisplay.GetComponentsInChildren<TMP_Text>(true))
        {
            string translated = TranslateVanillaGameplayText(text.text);
            if (translated != text.text) SetWesleySceneText(text, translated, GetQuarorenHudFont());
        }
    }

    /// <summary>
    /// Translates only when the trigger sits under the matching optional component. In the med
    /// station pattern the letter lookarounds keep "Heal" from matching inside "Health", and
    /// "Health Full" is tried first.
    /// </summary>
    private static string TranslateShipInteractionCursor(InteractTrigger trigger, string text)
    {
        if (trigger == null || string.IsNullOrEmpty(text)) return text;
        if (shipMedStationType != null && (text.Contains("Health Full") || text.Contains("Heal")) &&
            trigger.GetComponentInParent(shipMedStationType) != null)
        {
            return Regex.Replace(text, @"(?<![A-Za-z])(?:Health Full|Heal)(?![A-Za-z])",
                match => match.Value == "Health Full" ? "체력 가득 참" : "체력 회복");
        }
        if (shipWindowShutterType != null && text.Contains("Toggle shutter") &&
            trigger.GetComponentInParent(shipWindowShutterType) != null)
        {
            return text.Replace("Toggle shutter", "셔터 열기/닫기");
        }
        return text;
    }

    private void ReportVideoSubtitleStatus(string status, string details)
    {
        if (videoSubtitleStatus == status) return;
        videoSubtitleStatus = status;
        Logger.LogInfo("Quaroren video subtitles: " + status + " | " + details);
    }

    /// <summary>
    /// The route-audio tables, the PlayOneShot hook and the HUD Update hook are installed even when
    /// the cassette loader is absent. Every manifest row with three columns and a track name is
    /// then added to videoSubtitles, whatever its third column holds. A track that fails to parse,
    /// or a duplicate clip name, is logged and skipped.
    /// </summary>
    private void InitializeVideoSubtitles(Harmony harmony)
    {
        InitializeRouteAudioSubtitles();
        InitializeEventAudioSubtitles(harmony);
        harmony.Patch(AccessTools.Method(typeof(HUDManager), "Update"),
            postfix: new HarmonyMethod(typeof(ScrapDisplayPlugin), nameof(UpdateVideoSubtitlesFromHud)));
        Logger.LogInfo("Quaroren subtitles: HUD Update hook installed.");
        Type loader = AccessTools.TypeByName("WesleyMoonScripts.Components.LevelCassetteLoader");
        if (loader == null)
        {
            Logger.LogInfo("Quaroren video subtitles: cassette loader is not installed.");
            return;
        }
        cassetteScreenPlayer = AccessTools.Field(loader, "screenPlayer");
        if (cassetteScreenPlayer == null)
        {
            Logger.LogWarning("Quaroren video subtitles: screenPlayer field was not found.");
            return;
        }
        Assembly assembly = GetType().Assembly;
        using (Stream data = assembly.GetManifestResourceStream("QuarorenVideoSubtitles.tsv"))
        using (StreamReader reader = new StreamReader(data))
        {
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                if (line.Length == 0 || line.StartsWith("#", StringComparison.Ordinal)) continue;
                string[] columns = line.Split('\t');
                // A "-" in the second column marks a clip without a track.
                if (columns.Length != 3 || columns[1] == "-") continue;
                try
                {
                    using (Stream track = assembly.GetManifestResourceStream(columns[1]))
                    using (StreamReader trackReader = new StreamReader(track))
                        videoSubtitles.Add(columns[0], WesleySubtitleTrack.Read(trackReader));
                }
                catch (Exception exception)
                {
                    Logger.LogWarning("Could not read video subtitles for " + columns[0] + ": " + exception);
                }
            }
        }
        foreach (string methodName in new[] { "OnNetworkSpawn", "LoadCassette" })
        {
            MethodInfo method = AccessTools.Method(loader, methodName);
            if (method != null)
                harmony.Patch(method, postfix: new HarmonyMethod(typeof(ScrapDisplayPlugin), nameof(RegisterSubtitlePlayer)));
            else Logger.LogWarning("Quaroren video subtitle hook was not found: " + methodName);
        }
        // Loader Update also registers, so a player set after spawn or cassette load is still
        // found; the Contains check keeps each player once.
        harmony.Patch(AccessTools.Method(loader, "Update"),
            postfix: new HarmonyMethod(typeof(ScrapDisplayPlugin), nameof(RegisterSubtitlePlayer)));
        Logger.LogInfo("Quaroren video subtitles loaded: " + videoSubtitles.Count + " tracks.");
    }

    /// <summary>
    /// Static postfix on the cassette loader: reads its screenPlayer through reflection and adds
    /// the player to the plugin's list once.
    /// </summary>
    private static void RegisterSubtitlePlayer(Component __instance)
    {
        if (ReferenceEquals(instance, null) || instance.cassetteScreenPlayer == null) return;
        VideoPlayer player = instance.cassetteScreenPlayer.GetValue(__instance) as VideoPlayer;
        if (player != null && !instance.subtitlePlayers.Contains(player))
        {
            instance.subtitlePlayers.Add(player);
            instance.Logger.LogInfo("Quaroren video subtitles: registered player " + player.name + " at " +
                player.transform.position);
        }
    }

    private static void UpdateVideoSubtitlesFromHud()
    {
        // ReferenceEquals tests only that the field is set, while the logged instance != null uses
        // Unity's check for a destroyed object.
        if (ReferenceEquals(instance, null)) return;
        if (!instance.videoSubtitleHudTickStarted)
        {
            instance.videoSubtitleHudTickStarted = true;
            instance.Logger.LogInfo("Quaroren video subtitles: HUD frame updates started; plugin Unity object alive=" +
                (instance != null));
        }
        instance.UpdateVideoSubtitles();
    }

    private static TMP_FontAsset GetQuarorenHudFont()
    {
        HUDManager hud = HUDManager.Instance;
        // Reuses the planet header's font; null before the HUD and that text exist.
        return hud == null || hud.planetInfoHeaderText == null ? null : hud.planetInfoHeaderText.font;
    }

    // The third column of QuarorenVideoSubtitles.tsv says what plays the clip: video, route or event.
    private void InitializeRouteAudioSubtitles()
    {
        // Keeps only route and event rows; parse errors and duplicate names are not caught here.
        Assembly assembly = GetType().Assembly;
        using (Stream data = assembly.GetManifestResourceStream("QuarorenVideoSubtitles.tsv"))
        using (StreamReader reader = new StreamReader(data))
        {
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                string[] columns = line.Split('\t');
                if (columns.Length != 3 || columns[1] == "-" || (columns[2] != "route" && columns[2] != "event")) continue;
                using (Stream track = assembly.GetManifestResourceStream(columns[1]))
                using (StreamReader trackReader = new StreamReader(track))
                    routeAudioSubtitles.Add(columns[0], WesleySubtitleTrack.Read(trackReader));
            }
        }
        Logger.LogInfo("Quaroren audio subtitles loaded: " + routeAudioSubtitles.Count + " tracks.");
    }

    private void InitializeEventAudioSubtitles(Harmony harmony)
    {
        // Only the single-argument PlayOneShot(AudioClip) overload is hooked.
        harmony.Patch(AccessTools.Method(typeof(AudioSource), "PlayOneShot", new[] { typeof(AudioClip) }),
            postfix: new HarmonyMethod(typeof(ScrapDisplayPlugin), nameof(RegisterEventSpeech)));
    }

    /// <summary>
    /// Records when and at what pitch a clip with a track began. An earlier entry for the same
    /// source is replaced, so each source keeps one speech.
    /// </summary>
    private static void RegisterEventSpeech(AudioSource __instance, AudioClip __0)
    {
        if (ReferenceEquals(instance, null) || __0 == null || !instance.routeAudioSubtitles.ContainsKey(__0.name)) return;
        instance.eventSpeech.RemoveAll(speech => speech.Source == __instance);
        instance.eventSpeech.Add(new EventSpeech { Source = __instance, Clip = __0, Start = Time.time, Pitch = __instance.pitch });
    }

    /// <summary>
    /// Picks at most one cue per frame. The first playing registered video with a track and an
    /// active cue wins. Next comes the first playing route source with a track, in
    /// FindObjectsOfType order, and then event speeches in the order they started. Event position
    /// is elapsed time times pitch: at pitch 1.25, four seconds after the start reads the track at
    /// 5 s.
    /// </summary>
    private void UpdateVideoSubtitles()
    {
        string cue = null;
        WesleySubtitleTrack track;
        subtitlePlayers.RemoveAll(player => player == null);
        foreach (VideoPlayer player in subtitlePlayers)
        {
            if (!player.isPlaying || player.clip == null) continue;
            if (!videoSubtitles.TryGetValue(player.clip.name, out track))
            {
                ReportVideoSubtitleStatus("no track", player.clip.name);
                continue;
            }
            ReportVideoSubtitleStatus("playing", player.clip.name);
            // Later players still report their status but cannot replace a cue already found.
            cue = cue ?? track.TextAt(player.time);
        }
        routeSubtitleSources.Clear();
        foreach (AudioSource source in UnityEngine.Object.FindObjectsOfType<AudioSource>())
            if (source.isPlaying && source.clip != null && routeAudioSubtitles.ContainsKey(source.clip.name))
                routeSubtitleSources.Add(source);
        // An empty string stands for no route clip this frame.
        selectedRouteSubtitleClip = routeSubtitleSources.Count == 0 ? "" : routeSubtitleSources[0].clip.name;
        if (cue == null && selectedRouteSubtitleClip.Length != 0)
            cue = routeAudioSubtitles[selectedRouteSubtitleClip].TextAt(routeSubtitleSources[0].time);
        // Drops speeches whose source is destroyed or whose pitch-scaled time has reached the clip
        // length.
        eventSpeech.RemoveAll(speech => speech.Source == null || (Time.time - speech.Start) * speech.Pitch >= speech.Clip.length);
        foreach (EventSpeech speech in eventSpeech)
            cue = cue ?? routeAudioSubtitles[speech.Clip.name].TextAt((Time.time - speech.Start) * speech.Pitch);
        HUDManager hud = HUDManager.Instance;
        if (subtitleText == null && cue != null && hud != null)
        {
            GameObject label = new GameObject("KoreanSubtitles");
            label.transform.SetParent(hud.transform);
            subtitleText = label.AddComponent<TextMeshProUGUI>();
            subtitleText.font = GetQuarorenHudFont();
            subtitleText.alignment = TextAlignmentOptions.Center;
        }
        // Without a cue or a HUD, no label is created, and nothing more is done.
        if (subtitleText == null) return;
        subtitleText.text = cue ?? "";
        // The label is hidden rather than destroyed when no cue is active.
        subtitleText.gameObject.SetActive(cue != null);
    }

    /// <summary>
    /// Destroys the label and forgets all tracked players and sources; the loaded tracks stay, and
    /// the next cue creates a new label.
    /// </summary>
    private void DestroyVideoSubtitles()
    {
        if (subtitleText != null) Destroy(subtitleText.gameObject);
        subtitleText = null;
        subtitlePlayers.Clear();
        routeSubtitleSources.Clear();
        eventSpeech.Clear();
    }
}
