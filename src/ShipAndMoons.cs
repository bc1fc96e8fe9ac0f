/*
 * Rewrites English game text into Korean across the terminal, store, crafting boards, scan nodes,
 * ship monitors, map screen, landing HUD, scenes for several custom moons, and the quota and
 * firing screens. Some methods return a rewritten string. Some use Harmony's __instance, __result
 * or positional parameter names to edit live TMP labels. Transpilers either swap string literals
 * in place or insert calls to the string translators here. Most lookups go through GetMoonName,
 * which gives each planet one key. Shared state is the static lookup tables, the
 * translateMoonNames setting, the TranslatedTextures cache and the reflected
 * fancyWeatherMonitorTexts field.
 */
using BepInEx;
using BepInEx.Configuration;
using GameNetcodeStuff;
using HarmonyLib;
using LethalLevelLoader;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Text;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public sealed partial class ScrapDisplayPlugin : BaseUnityPlugin
{
    /// <summary>
    /// Reflected static field whose value PrepareFancyWeatherArt compares by reference against a
    /// monitor list; while it is null, that special handling never runs.
    /// </summary>
    static FieldInfo fancyWeatherMonitorTexts;

    /// <summary>
    /// Strips a leading "a", "an" or "the", a trailing " ship upgrade" and any ", which comes with
    /// ..." clause, then removes ProductKey matches to form a lookup key. For example, "the
    /// Flashlights" becomes "Flashlights"; if that has no entry, the singular "Flashlight" is
    /// tried. Then a trailing "suit" or "suits" is dropped for CustomSuitNames. If nothing matches,
    /// the untouched label is returned.
    /// </summary>
    static string TranslateProductLabel(string label)
    {
        string key = ProductKey.Replace(Regex.Replace(label.Trim(), @"^(?:an?|the)\s+|\s+ship upgrade$|, which comes with .*$", "", RegexOptions.IgnoreCase), "");
        if (StoreProductKeys.TryGetValue(key, out string product) || (key.EndsWith("s", StringComparison.OrdinalIgnoreCase) && StoreProductKeys.TryGetValue(key.Substring(0, key.Length - 1), out product))) return product;
        string noun = Regex.Replace(key, "suits?$", "", RegexOptions.IgnoreCase);
        return CustomSuitNames.TryGetValue(noun, out product) ? product : label;
    }

    /// <summary>
    /// The sentence patterns run first, each keeping the line's indentation in group 1. The fixed
    /// phrases and the TerminalResponses table run afterwards, so their replacements cannot break
    /// the English the patterns need to match.
    /// </summary>
    static string TranslateTerminalResponses(string text)
    {
        // Example: "The cost to route to Vow is 60. It is currently Rainy on this moon." becomes
        // "Vow 항로 설정 비용: 60. 현지 날씨: Rainy.". The cost group stops at the first period.
        text = Regex.Replace(text, @"(?m)^([ \t]*)The cost to route to (.+?) is ([^\r\n.]+)\. It is\s+currently (.+?) on this moon\.", match => match.Groups[1].Value + match.Groups[2].Value + " 항로 설정 비용: " + match.Groups[3].Value + ". 현지 날씨: " + match.Groups[4].Value + ".");
        // Only the exact destination "the Company building" is translated, and only when moon-name
        // translation is on; every other destination is kept as written.
        text = Regex.Replace(text, @"(?m)^([ \t]*)Routing autopilot to (.+?)\.", match => match.Groups[1].Value + (translateMoonNames.Value && match.Groups[2].Value == "the Company building" ? "회사 건물" : match.Groups[2].Value) + "(으)로 항로를 설정합니다.");
        // TranslateProductLabel drops the ", which comes with ..." clause, so the glass-bowl note
        // is added back here in Korean when the original label mentions it.
        text = Regex.Replace(text, @"(?m)^([ \t]*)You have requested to order (.+?)(?:\.|:)(?=\s|$)", match => match.Groups[1].Value + "주문 요청: " + TranslateProductLabel(match.Groups[2].Value) + (match.Groups[2].Value.IndexOf("which comes with a complementary glass bowl", StringComparison.Ordinal) >= 0 ? " (유리 어항 포함)" : ""));
        // The count is optional. "Ordered 3 shovels." gives "주문 완료: " plus the translated name
        // plus " 3개", and without a number no count suffix is added.
        text = Regex.Replace(text, @"(?m)^([ \t]*)Ordered (?:(\d+) )?(.+?)[.!](?=\s|$)", match => match.Groups[1].Value + "주문 완료: " + TranslateProductLabel(match.Groups[3].Value) + (match.Groups[2].Success ? " " + match.Groups[2].Value + "개" : ""));
        // Cart rows such as "* Shovel x2" keep their bullet and their "x2" count; only the name
        // between them is translated.
        text = Regex.Replace(text, @"(?m)^([ \t]*\*\s+)(.+?)(\s+x\d+[ \t]*)$", match => match.Groups[1].Value + TranslateProductLabel(match.Groups[2].Value) + match.Groups[3].Value);
        text = Regex.Replace(text, @"\b(\d+) purchased items on route\.", "배송 중인 상품: $1개");
        text = Regex.Replace(text, @"The Company is buying at ([^\r\n.]+)\.", "현재 회사 매입률: $1");
        text = text
            .Replace("Your new balance is ", "남은 크레딧: ")
            .Replace("Total cost of items:", "총 주문 금액:")
            .Replace("Total cost of item:", "총 주문 금액:")
            .Replace("Amount:", "수량:");
        // Table entries are applied one after another in enumeration order, so a later key sees
        // the output of earlier replacements.
        foreach (var response in TerminalResponses) text = text.Replace(response.Key, response.Value);
        return text;
    }

    /// <summary>
    /// Text with neither the store banner nor a row matching VanillaStoreRow is returned as is.
    /// Matching rows are rebuilt as cells with column pairs 2–57, 57–78 and 78–100, so each cell
    /// starts where the previous range ends.
    /// </summary>
    static string TranslateVanillaStore(string text)
    {
        if (string.IsNullOrEmpty(text) || (!Regex.IsMatch(text, @"Welcome to the Company store\.|COMPANY STORE", RegexOptions.IgnoreCase) && !VanillaStoreRow.IsMatch(text))) return text;
        text = VanillaStoreRow.Replace(text, match =>
        {
            string item = match.Groups["name"].Value;
            // Name lookup order is StoreNames, then Names, then TranslateProductLabel, which
            // returns the English name if it also finds nothing.
            if (!StoreNames.TryGetValue(item, out string product) && !Names.TryGetValue(item, out product)) product = TranslateProductLabel(item);
            StringBuilder line = new StringBuilder();
            AppendTerminalCell(line, match.Groups["prefix"].Value.TrimStart() + product, 2, 57);
            AppendTerminalCell(line, "가격: " + match.Groups["price"].Value, 57, 78);
            if (match.Groups["discount"].Success) AppendTerminalCell(line, VanillaStoreDiscount.Replace(match.Groups["discount"].Value.Trim(), "$1% 할인!)"), 78, 100);
            return line.ToString();
        });
        // A second discount pass covers discount text outside rebuilt rows. Banner and hint
        // sentences follow, and TranslateStore last handles headings and remaining item lines.
        text = VanillaStoreDiscount.Replace(text, "$1% 할인!)")
            .Replace("Welcome to the Company store.", "회사 상점에 오신 것을 환영합니다.")
            .Replace("Use words BUY and INFO on any item.", "구매는 BUY, 상품 정보는 INFO와 함께 상품명을 입력하세요. 한글 상품명도 사용할 수 있습니다.")
            .Replace("Order items in bulk by typing a number.", "여러 개를 주문하려면 수량을 입력하세요.")
            .Replace("Order tools in bulk by typing a number.", "여러 개를 주문하려면 수량을 입력하세요.")
            .Replace("[No items in stock!]", "[재고 없음!]").Replace("[No items available]", "[구매 가능한 상품 없음]");
        TranslateStore(ref text);
        return text;
    }

    /// <summary>
    /// Each StoreLine match is looked up by its name with trailing spaces removed, in
    /// StoreHeadings, then StoreNames, then Names. Unmatched lines stay unchanged. The translation
    /// is padded to the original name's width, so following text keeps its position; PadRight never
    /// shortens a longer translation.
    /// </summary>
    static void TranslateStore(ref string __result)
    {
        if (string.IsNullOrEmpty(__result)) return;
        __result = StoreLine.Replace(__result, match =>
        {
            string item = match.Groups["name"].Value;
            string english = item.TrimEnd();
            if (!StoreHeadings.TryGetValue(english, out string product) && !StoreNames.TryGetValue(english, out product) && !Names.TryGetValue(english, out product)) return match.Value;
            return match.Groups["prefix"].Value + product.PadRight(item.Length);
        });
    }

    /// <summary>
    /// Returns false when there is no round or current level. It returns true only for Gratar or
    /// Galetry, compared case-insensitively after GetMoonName strips the number prefix. The recipe
    /// and crafting translators below pass text through unchanged on every other moon.
    /// </summary>
    static bool IsCraftingMoon()
    {
        StartOfRound round = StartOfRound.Instance;
        if (round == null || round.currentLevel == null) return false;
        string planet = GetMoonName(round.currentLevel.PlanetName);
        return string.Equals(planet, "Gratar", StringComparison.OrdinalIgnoreCase) || string.Equals(planet, "Galetry", StringComparison.OrdinalIgnoreCase);
    }

    static string RecipeName(string english)
    {
        return IsCraftingMoon() && RecipeNames.TryGetValue(english, out string product) ? product : english;
    }

    static string TranslateCraftingText(string english)
    {
        return IsCraftingMoon() && CraftingText.TryGetValue(english, out string translated) ? translated : english;
    }

    static string TranslateRecipe(string text)
    {
        // Each whole line is looked up as a recipe name; lines without an entry, and all lines off
        // the crafting moons, stay as they are.
        return string.IsNullOrEmpty(text) ? text : Regex.Replace(text, @"(?m)^[^\r\n]+", match => RecipeName(match.Value));
    }

    static string TranslateCraftingMaterial(string text)
    {
        return string.IsNullOrEmpty(text) ? text : TranslateCraftingText(text);
    }

    /// <summary>
    /// Covers inactive children too. Each line is trimmed of surrounding spaces and tried as a
    /// recipe first, then as crafting text, and its original spacing is restored. A label is only
    /// reassigned when something changed.
    /// </summary>
    static void TranslateCraftingBoards(GameObject root)
    {
        foreach (TMP_Text board in root.GetComponentsInChildren<TMP_Text>(true))
        {
            if (string.IsNullOrEmpty(board.text)) continue;
            string translated = Regex.Replace(board.text, @"(?m)^(?<lead>[ \t]*)(?<line>[^\r\n]*?)(?<trail>[ \t]*)$", match =>
            {
                string line = match.Groups["line"].Value;
                string recipe = RecipeName(line);
                return match.Groups["lead"].Value + (recipe != line ? recipe : TranslateCraftingText(line)) + match.Groups["trail"].Value;
            });
            if (translated != board.text) board.text = translated;
        }
    }

    /// <summary>
    /// Runs only on a crafting moon and in a loaded scene, and walks every root of the instance's
    /// scene. After the board pass, lines like "&gt; Copper Wire - 2" or a bare name are rewritten.
    /// The optional "&gt;" prefix is kept, the name must be letter words split by single spaces,
    /// and it must be followed by "- digit" or the line end. Only the name part changes.
    /// </summary>
    static void TranslateMaterialDisplay(Component __instance)
    {
        if (!IsCraftingMoon() || !__instance.gameObject.scene.isLoaded) return;
        foreach (GameObject root in __instance.gameObject.scene.GetRootGameObjects())
        {
            TranslateCraftingBoards(root);
            foreach (TMP_Text label in root.GetComponentsInChildren<TMP_Text>(true))
            {
                string text = label.text;
                if (string.IsNullOrEmpty(text)) continue;
                string translated = Regex.Replace(text, @"(?m)^(?<prefix>[ \t]*(?:>[ \t]*)?)(?<name>[A-Za-z]+(?: [A-Za-z]+)*)(?=[ \t]*(?:-\s*\d|\r?$))", match => CraftingText.TryGetValue(match.Groups["name"].Value, out string product) ? match.Groups["prefix"].Value + product : match.Value);
                if (translated != text) label.text = translated;
            }
        }
    }

    static IEnumerable<CodeInstruction> ScanTranspiler(IEnumerable<CodeInstruction> instructions)
    {
        // Swaps every read of ScanNodeProperties.headerText for ScanName and every read of subText
        // for ScanDescription, in two ReplaceRead passes.
        return ReplaceRead(ReplaceRead(instructions, AccessTools.Field(typeof(ScanNodeProperties), "headerText"), "ScanName"), AccessTools.Field(typeof(ScanNodeProperties), "subText"), "ScanDescription");
    }

    /// <summary>
    /// String literals found in StatusText are replaced in place. After each ldloc.2, a call to
    /// TranslateWeatherLine is inserted, which takes and returns a string. Local 2 must therefore
    /// hold a string at every such load, and it is the translated copy that stays on the stack.
    /// </summary>
    static IEnumerable<CodeInstruction> StatusTextTranspiler(IEnumerable<CodeInstruction> instructions)
    {
        MethodInfo translator = AccessTools.Method(typeof(ScrapDisplayPlugin), nameof(TranslateWeatherLine));
        foreach (CodeInstruction instruction in instructions)
        {
            if (instruction.opcode == OpCodes.Ldstr && StatusText.TryGetValue((string)instruction.operand, out string status)) instruction.operand = status;
            yield return instruction;
            if (instruction.opcode == OpCodes.Ldloc_2) yield return new CodeInstruction(OpCodes.Call, translator);
        }
    }

    /// <summary>
    /// Matches "WEATHER:" or "날씨:" at a line start, case-insensitively, followed by spaces, an
    /// optional escaped "\n" or real line break, and an optional color tag. The label is always
    /// rewritten to "날씨:", and the name is mapped through WeatherNames or kept. In "WEATHER:
    /// &lt;color=#f00&gt;Rainy&lt;/color&gt;", the closing tag lies outside the match and survives.
    /// Because "날씨:" is also accepted, the rewrite can run again on text it has already translated.
    /// </summary>
    static string TranslateWeatherLine(string text)
    {
        if (string.IsNullOrEmpty(text)) return text;
        return Regex.Replace(text, @"(?im)^(?<label>WEATHER:|날씨:)(?<space>[ \t]*(?:\\n|\r?\n)?[ \t]*)(?<open><color=[^>]+>)?(?<name>[A-Za-z ]+?)(?=[ \t]*(?:</color>)?(?:\r?$|\\n))",
            match => "날씨:" + match.Groups["space"].Value + match.Groups["open"].Value + (WeatherNames.TryGetValue(match.Groups["name"].Value, out string name) ? name : match.Groups["name"].Value));
    }

    /// <summary>
    /// The fancy-weather monitor list is handled by PrepareFancyWeatherArt and leaves early. Other
    /// monitors get the weather line and then, if a moon heading is present and a level is loaded,
    /// the bilingual moon name.
    /// </summary>
    static void TranslateMonitorText(List<TextMeshProUGUI> __0, ref string __1)
    {
        if (PrepareFancyWeatherArt(__0, ref __1)) return;
        __1 = TranslateWeatherLine(__1);
        if (string.IsNullOrEmpty(__1) || !MonitorMoonHeading.IsMatch(__1)) return;
        StartOfRound round = StartOfRound.Instance;
        if (round != null && round.currentLevel != null) __1 = TranslateMonitorMoonName(__1, round.currentLevel.PlanetName);
    }

    static string TranslateMonitorMoonName(string text, string planetName)
    {
        // The replacement count of 1 means only the first moon heading in the text is changed.
        return MonitorMoonHeading.Replace(text, match => match.Groups["heading"].Value + BilingualMoonName(match.Groups["name"].Value, planetName), 1);
    }

    /// <summary>
    /// Returns the displayed name unchanged when translation is off, when it does not name the
    /// current planet, or when MoonNounLabel gives no different name. Otherwise the planet's number
    /// prefix goes in front of the Korean name and the English goes in parentheses. If MoonNumber
    /// does not match, Value is empty and Length is 0, so the whole trimmed planet name becomes the
    /// English part. ResearcherxB always shows its short name in parentheses.
    /// </summary>
    static string BilingualMoonName(string displayedName, string planetName)
    {
        if (!translateMoonNames.Value) return displayedName;
        string game = GetMoonName(planetName);
        if (game.Length == 0 || !string.Equals(GetMoonName(displayedName), game, StringComparison.OrdinalIgnoreCase)) return displayedName;
        string translated = MoonNounLabel(game);
        if (translated == game) return displayedName;
        Match number = MoonNumber.Match(planetName);
        string secondary = string.Equals(game, "ResearcherxB", StringComparison.OrdinalIgnoreCase) ? "ResearcherxB" : planetName.Substring(number.Length).Trim();
        return number.Value + translated + " (" + secondary + ")";
    }

    static IEnumerable<CodeInstruction> MoonDescriptionTranspiler(IEnumerable<CodeInstruction> instructions)
    {
        // Every read of SelectableLevel.LevelDescription is replaced with a call to
        // GetMoonDescription, which takes the level already on the stack.
        return ReplaceRead(instructions, AccessTools.Field(typeof(SelectableLevel), "LevelDescription"), "GetMoonDescription");
    }

    static string GetMoonDescription(SelectableLevel level)
    {
        // Falls back to the game's own description when the moon has no translation.
        return MoonDescriptions.TryGetValue(GetMoonName(level.PlanetName), out string translated) ? translated : level.LevelDescription;
    }

    static string GetMoonName(string planetName)
    {
        // A null planet name yields an empty string. The number prefix is stripped, and the long
        // Researcher name is folded to "ResearcherxB" so every lookup uses one key.
        string name = MoonNumber.Replace(planetName ?? "", "").Trim();
        return string.Equals(name, "Researcher_6_x1753B", StringComparison.OrdinalIgnoreCase) ? "ResearcherxB" : name;
    }

    /// <summary>
    /// When a full info translation exists and the text opens with a title line followed by a line
    /// of five or more dashes, only that header is kept and the whole body becomes the translation.
    /// Otherwise only the description inside the text is replaced.
    /// </summary>
    static string TranslateMoonInfo(string text, SelectableLevel level)
    {
        if (MoonInfoDescriptions.TryGetValue(GetMoonName(level.PlanetName), out string translated))
        {
            Match header = Regex.Match(text, @"\A\s*[^\r\n]+\r?\n-{5,}[^\S\r\n]*\r?\n");
            if (header.Success) return header.Value + "\n" + translated + "\n\n";
        }
        return ReplaceMoonDescription(text, level.LevelDescription, GetMoonDescription(level));
    }

    /// <summary>
    /// Matches the original description word by word with \s+ between words, case-insensitively, so
    /// text that was re-wrapped or respaced still matches; for example, "Dry  and\nhot" matches
    /// "Dry and hot". Only the first occurrence is replaced. The evaluator inserts the translation
    /// literally, so "$" in it is never read as a group reference.
    /// </summary>
    static string ReplaceMoonDescription(string text, string original, string translated)
    {
        if (string.IsNullOrWhiteSpace(original) || original == translated) return text;
        string[] words = Regex.Split(original.Trim(), @"\s+");
        string pattern = string.Join(@"\s+", Array.ConvertAll(words, Regex.Escape));
        return new Regex(pattern, RegexOptions.CultureInvariant | RegexOptions.IgnoreCase).Replace(text, match => translated, 1);
    }

    /// <summary>
    /// The moon name goes first, then the description. The Korean alternatives in the patterns and
    /// the Contains check let this run on a screen that is already translated without stacking
    /// translations.
    /// </summary>
    static void TranslateMapScreen(StartOfRound __instance)
    {
        TMP_Text label = __instance.screenLevelDescription;
        if (label == null || string.IsNullOrEmpty(label.text)) return;
        string text = label.text;
        var level = __instance.currentLevel;
        if (level != null)
        {
            text = TranslateMonitorMoonName(text, level.PlanetName);
            if (MoonDescriptions.TryGetValue(GetMoonName(level.PlanetName), out string description))
            {
                string translated = ReplaceMoonDescription(text, level.LevelDescription, description);
                // Fallback for when the word match fails on an "Orbiting:" screen. The block from
                // the POPULATION line, when CONDITIONS follows it, up to the WEATHER line or the
                // end of the text is replaced by the description.
                if (translated == text && !text.Contains(description) &&
                    Regex.IsMatch(text, @"(?i)^\s*(?:Orbiting|궤도 비행 중):"))
                {
                    translated = Regex.Replace(
                        text,
                        @"(?ims)^(?:POPULATION|인구):[^\r\n]*\r?\n(?=\s*(?:CONDITIONS|환경):).*?(?=^\s*(?:WEATHER|날씨):|\z)",
                        match => description + "\n");
                }
                text = translated;
            }
        }
        // The "인구: Abandoned" and later sentence replacements rely on POPULATION having been
        // turned into "인구:" earlier in this same chain.
        label.text = TranslateWeatherLine(text)
            .Replace("Orbiting:", "궤도 비행 중:")
            .Replace("ORBITING:", "궤도 비행 중:")
            .Replace("POPULATION:", "인구:")
            .Replace("CONDITIONS:", "환경:")
            .Replace("FAUNA:", "동물상:")
            .Replace("인구: Abandoned", "인구: 버려짐")
            .Replace("Arid. Thick haze, worsened by industrial artifacts.", "건조함. 산업 시설의 잔해로 짙은 연무가 더 심해졌습니다.")
            .Replace("Dominated by a few species.", "소수 종이 우세합니다.");
    }

    /// <summary>
    /// Acts only while the header still starts with "CELESTIAL BODY: ". Once the header has been
    /// rewritten, later calls return at once. ResearcherxB gets no "행성: " prefix. Textures, the
    /// Narcotic warning, the summary and the risk labels are then translated in turn.
    /// </summary>
    static void TranslateLandingInfo()
    {
        HUDManager hud = HUDManager.Instance;
        if (hud == null || hud.planetInfoHeaderText == null || hud.planetInfoSummaryText == null || !hud.planetInfoHeaderText.text.StartsWith("CELESTIAL BODY: ", StringComparison.Ordinal)) return;
        StartOfRound round = StartOfRound.Instance;
        var level = round == null ? null : round.currentLevel;
        if (level == null) return;
        string planet = GetMoonName(level.PlanetName);
        string prefix = string.Equals(planet, "ResearcherxB", StringComparison.OrdinalIgnoreCase) ? "" : "행성: ";
        hud.planetInfoHeaderText.text = prefix + BilingualMoonName(hud.planetInfoHeaderText.text.Substring("CELESTIAL BODY: ".Length), level.PlanetName);
        // Every loaded material is checked under the key "planet/material name", so a texture swap
        // applies only on its own moon.
        foreach (Material material in Resources.FindObjectsOfTypeAll<Material>()) TranslateLocalizedMaterial(material, planet);
        if (string.Equals(planet, "Narcotic", StringComparison.OrdinalIgnoreCase)) TranslateNarcoticWarning(hud.planetInfoHeaderText.font);
        string text = ReplaceMoonDescription(hud.planetInfoSummaryText.text, level.LevelDescription, GetMoonDescription(level));
        hud.planetInfoSummaryText.text = TranslateWeatherLine(text)
            .Replace("POPULATION:", "인구:")
            .Replace("CONDITIONS:", "환경:")
            .Replace("FAUNA:", "동물상:");
        TranslateLandingRisk(hud);
    }

    /// <summary>
    /// Only labels in loaded scenes whose text is exactly "!!!WARNING!!!" change. The HUD font is
    /// used when the label's font, including fallbacks, lacks either character of the Korean word.
    /// </summary>
    static void TranslateNarcoticWarning(TMP_FontAsset hudFont)
    {
        foreach (TextMeshProUGUI warning in Resources.FindObjectsOfTypeAll<TextMeshProUGUI>())
        {
            if (!warning.gameObject.scene.isLoaded || warning.text != "!!!WARNING!!!") continue;
            if (warning.font == null || !warning.font.HasCharacter('경', true, false) || !warning.font.HasCharacter('고', true, false)) warning.font = hudFont;
            warning.text = "!!!경고!!!";
        }
    }

    /// <summary>
    /// Has the sceneLoaded callback signature. Four scenes get their non-toy-store textures
    /// swapped. After that, only specific named roots in specific scenes are searched, each with
    /// its own text rule.
    /// </summary>
    static void TranslateWesleySceneText(Scene scene, LoadSceneMode mode)
    {
        if (scene.name == "SpecialPlaceScene" || scene.name == "FilitriosScene" || scene.name == "EndScene" || scene.name == "RepressScene")
            foreach (Material material in Resources.FindObjectsOfTypeAll<Material>()) TranslateWesleyTextureMaterial(material, false);
        TMP_FontAsset hudFont = GetQuarorenHudFont();
        foreach (GameObject root in scene.GetRootGameObjects())
        {
            bool warning = root.name == "ShipWarningDisplay";
            bool oldred = scene.name == "OldredScene" && root.name == "Cube.002";
            bool berunah = scene.name == "BerunahScene" && root.name == "Cutscenestuff";
            bool empra = scene.name == "EmpraScene" && root.name == "Cutscenestuff";
            bool filitrios = scene.name == "SpecialPlaceScene" && root.name == "Environment";
            if (!warning && !oldred && !berunah && !empra && !filitrios) continue;
            foreach (TMP_Text label in root.GetComponentsInChildren<TMP_Text>(true))
            {
                string original = label.text ?? "";
                string text = original;
                // A failed TryGetValue sets text to null, so these branches skip the label instead
                // of writing that null.
                if (warning) { if (!DistressSignalText.TryGetValue(original, out text)) continue; }
                else if (berunah) { if (!BerunahCutsceneText.TryGetValue(original, out text)) continue; }
                else if (empra && label.name == "LowO2Warning" && original == "ALERT!") text = "경고!";
                else if (filitrios && label.name == "doorHydraulics" && original == "DOOR POWER:") text = StatusText[original];
                else if (oldred && (label.name.StartsWith("LogText", StringComparison.Ordinal) || label.name.StartsWith("Quote", StringComparison.Ordinal)))
                {
                    // Each line is looked up on its own and unmatched lines are kept; the split is
                    // on '\n' only, so a trailing "\r" stays part of a line and its lookup key.
                    string[] lines = original.Split('\n');
                    for (int i = 0; i < lines.Length; i++) if (OldredScreenText.TryGetValue(lines[i], out string line)) lines[i] = line;
                    text = string.Join("\n", lines);
                }
                if (text != original) SetWesleySceneText(label, text, hudFont);
            }
        }
    }

    /// <summary>
    /// At the first Hangul syllable (U+AC00–U+D7A3) that the label's font cannot draw, even with
    /// fallbacks, the font is switched to the HUD font and the scan stops. With no HUD font, the
    /// font is left alone, but the text is still set.
    /// </summary>
    static void SetWesleySceneText(TMP_Text label, string translated, TMP_FontAsset hudFont)
    {
        if (hudFont != null) foreach (char character in translated) if (character >= 0xAC00 && character <= 0xD7A3) { if (label.font == null || !label.font.HasCharacter(character, true, false)) { label.font = hudFont; break; } }
        label.text = translated;
    }

    /// <summary>
    /// A region opens at each stloc.s to local 4 and closes at each br.s. Inside it, a call to
    /// TranslateDistressPart is placed before every StringBuilder.Append(string). That call
    /// rewrites the string on the stack just before Append consumes it.
    /// </summary>
    static IEnumerable<CodeInstruction> TranslateDistressCountdown(IEnumerable<CodeInstruction> instructions)
    {
        MethodInfo append = AccessTools.Method(typeof(StringBuilder), nameof(StringBuilder.Append), new[] { typeof(string) });
        int depth = 0;
        foreach (CodeInstruction instruction in instructions)
        {
            if (instruction.opcode == OpCodes.Stloc_S && instruction.operand is LocalBuilder local && local.LocalIndex == 4) depth++;
            if (depth > 0 && Equals(instruction.operand, append))
                yield return new CodeInstruction(OpCodes.Call, AccessTools.Method(typeof(ScrapDisplayPlugin), nameof(TranslateDistressPart)));
            if (depth > 0 && instruction.opcode == OpCodes.Br_S) depth--;
            yield return instruction;
        }
    }

    static string TranslateDistressPart(string part)
    {
        // Null and unknown parts are returned unchanged.
        return part != null && DistressSignalText.TryGetValue(part, out string translated) ? translated : part;
    }

    /// <summary>
    /// Each row's key is a path. Its cells are the texture resource name, width, height and an
    /// optional "toystore" flag. A duplicate key throws from Add, and a non-numeric size throws
    /// from int.Parse.
    /// </summary>
    static Dictionary<string, TextureRegistration> ReadTextureRegistry()
    {
        var registry = new Dictionary<string, TextureRegistration>(StringComparer.Ordinal);
        foreach (KeyValuePair<string, string> row in ReadTerminalTable("WesleyTextures.tsv"))
        {
            string[] cells = row.Value.Split('\t');
            registry.Add(row.Key, new TextureRegistration
            {
                Path = row.Key,
                Texture = cells[0],
                Width = int.Parse(cells[1]),
                Height = int.Parse(cells[2]),
                ToyStore = cells.Length > 3 && cells[3] == "toystore"
            });
        }
        return registry;
    }

    static void TranslateLocalizedMaterial(Material material, string planet)
    {
        if (material != null && WesleyTextureMaterials.TryGetValue(planet + "/" + material.name, out TextureRegistration registration))
            material.mainTexture = LoadTranslatedTexture(registration);
    }

    /// <summary>
    /// The ToyStore flag must equal the argument, so calls with false and with true swap disjoint
    /// sets of materials.
    /// </summary>
    static void TranslateWesleyTextureMaterial(Material material, bool toyStore)
    {
        if (material != null && WesleyTextureMaterials.TryGetValue(material.name, out TextureRegistration registration) && registration.ToyStore == toyStore)
            material.mainTexture = LoadTranslatedTexture(registration);
    }

    static Texture2D LoadTranslatedTexture(TextureRegistration registration)
    {
        // Textures are cached by resource name, so each image is decoded once and shared by every
        // material that uses it.
        if (TranslatedTextures.TryGetValue(registration.Texture, out Texture2D texture)) return texture;
        using (System.IO.Stream stream = typeof(ScrapDisplayPlugin).Assembly.GetManifestResourceStream(registration.Texture))
        using (var data = new System.IO.MemoryStream())
        {
            stream.CopyTo(data);
            texture = new Texture2D(registration.Width, registration.Height) { name = registration.Texture };
            // LoadImage resizes the texture to the decoded image, so the registered width and
            // height only set its initial size.
            ImageConversion.LoadImage(texture, data.ToArray());
        }
        TranslatedTextures.Add(registration.Texture, texture);
        return texture;
    }

    /// <summary>
    /// Each target string is split at its last dot into a type name and a method name. A type that
    /// cannot be found, for example when its mod is absent, is skipped without patching.
    /// </summary>
    void PatchWesleySceneUi(Harmony harmony)
    {
        foreach (string target in new[] { "CustomStoryLogs.PlacementTool.Start", "WesleyMoonScripts.Components.MoonSceneUI.Start" })
        {
            int dot = target.LastIndexOf('.');
            Type type = AccessTools.TypeByName(target.Substring(0, dot));
            MethodInfo method = type == null ? null : AccessTools.Method(type, target.Substring(dot + 1));
            if (method != null) harmony.Patch(method, postfix: new HarmonyMethod(typeof(ScrapDisplayPlugin), nameof(TranslateWesleySceneUi)));
        }
        Type cassette = AccessTools.TypeByName("WesleyMoonScripts.Components.LevelCassetteLoader");
        if (cassette != null) Patch(harmony, AccessTools.Method(cassette, "TapeEnded"), nameof(RouteDiscoveryTextTranspiler));
    }

    static void TranslateWesleySceneUi(Component __instance)
    {
        foreach (TMP_Text label in __instance.GetComponentsInChildren<TMP_Text>(true))
        {
            string text = label.text ?? "";
            // The exact text is tried in PlacementLabels first, then the trimmed text in
            // WesleySceneLabels.
            if (PlacementLabels.TryGetValue(text, out string translated) || WesleySceneLabels.TryGetValue(text.Trim(), out translated))
                SetWesleySceneText(label, translated, GetQuarorenHudFont());
        }
    }

    static IEnumerable<CodeInstruction> RouteDiscoveryTextTranspiler(IEnumerable<CodeInstruction> instructions)
    {
        // Each string passes through RouteDiscoveryText, and any string without an entry is kept.
        return Transpile(instructions, text => RouteDiscoveryText.TryGetValue(text, out string translated) ? translated : text);
    }

    /// <summary>
    /// Returns true, and so stops TranslateMonitorText's usual path, only when the list is the same
    /// object the reflected field holds.
    /// </summary>
    static bool PrepareFancyWeatherArt(List<TextMeshProUGUI> monitors, ref string text)
    {
        if (fancyWeatherMonitorTexts == null || string.IsNullOrEmpty(text) || !ReferenceEquals(fancyWeatherMonitorTexts.GetValue(null), monitors)) return false;
        // The art is drawn in fixed columns: only whole weather-name lines change.
        text = Regex.Replace(text, @"(?m)^(?<lead>[ \t]*)(?<name>[A-Za-z][A-Za-z ]*?)(?<trail>[ \t]*)$", match =>
            WeatherNames.TryGetValue(match.Groups["name"].Value, out string name) ? match.Groups["lead"].Value + name + match.Groups["trail"].Value : match.Value);
        // True is returned even when no line changed, so these monitors never receive the
        // weather-line or heading rewrite.
        return true;
    }

    /// <summary>
    /// The risk value is trimmed before lookup. A "HAZARD LEVEL" label is matched with or without a
    /// trailing colon, ignoring case, and its colon is kept in the Korean label.
    /// </summary>
    static void TranslateLandingRisk(HUDManager hud)
    {
        TMP_Text risk = hud.planetRiskLevelText;
        if (risk == null) return;
        if (LandingRiskNames.TryGetValue((risk.text ?? "").Trim(), out string translated)) risk.text = translated;
        if (hud.planetIntroAnimator == null) return;
        foreach (TMP_Text label in hud.planetIntroAnimator.GetComponentsInChildren<TMP_Text>(true))
        {
            string text = (label.text ?? "").Trim();
            if (string.Equals(text.TrimEnd(':'), "HAZARD LEVEL", StringComparison.OrdinalIgnoreCase)) label.text = "위험도" + (text.EndsWith(":", StringComparison.Ordinal) ? ":" : "");
        }
    }

    static void TranslateClock(HUDManager __instance)
    {
        TMP_Text clock = __instance.clockNumber;
        // Only whole-word, upper-case AM and PM are replaced, because the pattern is
        // case-sensitive.
        if (clock != null && clock.text != null) clock.text = Regex.Replace(clock.text, @"\b(?:AM|PM)\b", match => match.Value == "AM" ? "오전" : "오후");
    }

    static void TranslateQuotaWarning(HUDManager __instance)
    {
        if (__instance.reachedProfitQuotaAnimator == null) return;
        foreach (TMP_Text label in __instance.reachedProfitQuotaAnimator.GetComponentsInChildren<TMP_Text>(true))
            if (Regex.Replace(label.text ?? "", @"\s+", " ").Trim() == "TO MEET PROFIT QUOTA") label.text = "수익 할당량 달성까지";
    }

    /// <summary>
    /// Fixed phrases are replaced first, then "N DAY" or "N DAYS" becomes "N일" regardless of case;
    /// for example, "DEADLINE: 3 DAYS" becomes "마감: 3일".
    /// </summary>
    static string TranslateQuotaText(string value)
    {
        return Regex.Replace(value
            .Replace("PROFIT\nQUOTA:", "수익 할당량:").Replace("PROFIT QUOTA:", "수익 할당량:")
            .Replace("DEADLINE:", "마감:").Replace("AS MUCH PROFIT AS POSSIBLE", "최대한 많은 수익을 올리세요").Replace("\n NOW", "\n지금"),
            @"(\d+) DAYS?\b", "$1일", RegexOptions.IgnoreCase);
    }

    static void TranslateQuotaMonitors()
    {
        StartOfRound round = StartOfRound.Instance;
        if (round == null) return;
        foreach (TMP_Text label in new[] { round.profitQuotaMonitorText, round.deadlineMonitorText })
            if (label != null && label.text != null) label.text = TranslateQuotaText(label.text);
    }

    /// <summary>
    /// A call to TranslateQuotaMonitors is inserted before every ret. The ret's labels move to the
    /// call, so branches that jumped to the return also run the translation. The call takes and
    /// leaves nothing on the stack, so any return value is untouched.
    /// </summary>
    static IEnumerable<CodeInstruction> QuotaCopyTranspiler(IEnumerable<CodeInstruction> instructions)
    {
        MethodInfo translator = AccessTools.Method(typeof(ScrapDisplayPlugin), nameof(TranslateQuotaMonitors));
        foreach (CodeInstruction instruction in instructions)
        {
            if (instruction.opcode == OpCodes.Ret)
            {
                CodeInstruction call = new CodeInstruction(OpCodes.Call, translator);
                call.labels.AddRange(instruction.labels);
                instruction.labels.Clear();
                yield return call;
            }
            yield return instruction;
        }
    }

    static void TranslateFiredScreen(HUDManager __instance)
    {
        if (__instance.playersFiredAnimator == null) return;
        foreach (TMP_Text label in __instance.playersFiredAnimator.GetComponentsInChildren<TMP_Text>(true))
        {
            // Trimming and collapsing whitespace lets wrapped text match the one-line English
            // sentences, which are compared case-insensitively.
            string text = Regex.Replace((label.text ?? "").Trim(), @"\s+", " ");
            if (string.Equals(text, "YOU ARE FIRED.", StringComparison.OrdinalIgnoreCase)) label.text = "해고되었습니다.";
            else if (string.Equals(text, "You did not meet the profit quota before the deadline.", StringComparison.OrdinalIgnoreCase)) label.text = "기한 내에 수익 할당량을 달성하지 못했습니다.";
        }
    }
}
