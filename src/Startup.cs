/*
 * Loads translation tables from embedded tab-separated resources, builds one regex over all HUD
 * phrases, then installs Harmony prefixes, postfixes and transpilers on HUD, round, terminal, item
 * and optional third-party methods so that displayed English text is rewritten through lookup
 * helpers. Awake sets the static instance first, because the static patch callbacks use it for
 * logging and coroutines, and all tables must be filled before any patched method can run. Patches
 * on other assemblies are installed only when their types resolve by name, and several groups are
 * wrapped in try/catch so that a failure logs a warning instead of aborting the rest of Awake.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Text.RegularExpressions;
using BepInEx;
using GameNetcodeStuff;
using HarmonyLib;
using LethalLevelLoader;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Profiling;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Runtime.CompilerServices;

public sealed partial class ScrapDisplayPlugin : BaseUnityPlugin {
    /// <summary>
    /// Assigned at the start of Awake; static patch methods reach the logger and StartCoroutine
    /// through it.
    /// </summary>
    static ScrapDisplayPlugin instance;
    /// <summary>
    /// Set by the ToggleHUD prefix when the HUD is hidden, and read and cleared by the next
    /// HideHUD(false) postfix.
    /// </summary>
    static PlayerControllerB imperiumHiddenCursorOwner;
    /// <summary>
    /// Built once in Awake; TranslateHud uses it without a null check, so HUD translation only
    /// works after Awake has run.
    /// </summary>
    static Regex hudPattern;

    void Awake() {
        instance = this;
        // Each line holds a key, a map description and an optional info description. The split is
        // capped at three parts so that tabs inside the third column survive. Dictionary.Add
        // throws on a duplicate key, which stops Awake.
        using(Stream stream = base.GetType().Assembly.GetManifestResourceStream("MoonDescriptions.tsv"))
        using(var reader = new StreamReader(stream)) {
            string line;
            while ((line = reader.ReadLine()) != null) {
                string[] parts = line.Split(new[] {
                    '\t'
                }, 3);
                // Lines with fewer than two columns are skipped. In the map text a semicolon
                // becomes a newline, and in the info text " | " becomes a blank line between
                // paragraphs.
                if (parts.Length >= 2)
                    MoonDescriptions.Add(parts[0], parts[1].Replace(';', '\n'));
                if (parts.Length == 3)
                    MoonInfoDescriptions.Add(parts[0], parts[2].Replace(" | ", "\n\n"));
            }
        }
        using(Stream stream = base.GetType().Assembly.GetManifestResourceStream("HudText.tsv"))
        using(var reader = new StreamReader(stream)) {
            string line;
            while ((line = reader.ReadLine()) != null) {
                // Only lines with exactly two columns are kept, and the indexer lets a later
                // duplicate key overwrite an earlier one.
                string[] parts = line.Split('\t');
                if (parts.Length == 2)
                    HudNames[parts[0]] = parts[1];
            }
        }
        List<string> hudKeys = new List<string>(HudNames.Keys);
        // Longest keys go first because alternation takes the first alternative that matches. With
        // keys "Hold" and "Hold to scan", the text "Hold to scan" is replaced as a whole rather
        // than only "Hold", since the space after "Hold" would also satisfy the lookahead.
        hudKeys.Sort((left, right) => right.Length.CompareTo(left.Length));
        // The lookarounds reject a match that touches an ASCII letter, so a key is never replaced
        // inside a longer word. Regex.Escape makes punctuation in keys literal.
        hudPattern = new Regex("(?<![A-Za-z])(?:" + string.Join("|", hudKeys.ConvertAll(Regex.Escape).ToArray()) + ")(?![A-Za-z])", RegexOptions.Compiled);
        using(Stream stream = base.GetType().Assembly.GetManifestResourceStream("ScrapNames.tsv"))
        using(var reader = new StreamReader(stream)) {
            string line;
            while ((line = reader.ReadLine()) != null) {
                // There is no column check here: a line without a tab throws
                // IndexOutOfRangeException, and a repeated name throws on Add.
                string[] cells = line.Split('\t');
                Names.Add(cells[0], cells[1]);
            }
        }
        var harmony = new Harmony("wesley.korean.scrapdisplay");
        // The type is resolved by name so the plugin also loads when that assembly is absent. A
        // null result skips both cursor patches.
        Type imperiumPlayerManager = AccessTools.TypeByName("Imperium.Core.Lifecycle.PlayerManager");
        if (imperiumPlayerManager != null) {
            MethodInfo toggleHud = AccessTools.Method(imperiumPlayerManager, "ToggleHUD", new[] {
                typeof(bool)
            });
            if (toggleHud != null) {
                // The prefix records who hid the HUD. The HideHUD postfix later uses that record
                // to turn the cursor back on.
                harmony.Patch(toggleHud, prefix: new HarmonyMethod(typeof(ScrapDisplayPlugin), nameof(TrackImperiumCursor)));
                harmony.Patch(AccessTools.Method(typeof(HUDManager), "HideHUD", new[] { typeof(bool) }), postfix: new HarmonyMethod(typeof(ScrapDisplayPlugin), nameof(RestoreImperiumCursor)));
            }
        }
        // The Patch helper logs and skips a null target or a failing transpiler. The direct
        // harmony.Patch calls below have no such guard.
        Patch(harmony, AccessTools.Method(typeof(StartOfRound), "SetMapScreenInfoToCurrentLevel"), "MoonDescriptionTranspiler");
        harmony.Patch(AccessTools.Method(typeof(HUDManager), "FillEndGameStats"), postfix: new HarmonyMethod(typeof(ScrapDisplayPlugin), nameof(TranslateVanillaReport)));
        harmony.Patch(AccessTools.Method(typeof(HUDManager), "ShowPlayersFiredScreen"), postfix: new HarmonyMethod(typeof(ScrapDisplayPlugin), nameof(TranslateFiredScreen)) {
            priority = Priority.Last
        });
        // The same method already received a transpiler above. This postfix runs at Priority.Last
        // so it sees the text after other postfixes.
        harmony.Patch(AccessTools.Method(typeof(StartOfRound), "SetMapScreenInfoToCurrentLevel"), postfix: new HarmonyMethod(typeof(ScrapDisplayPlugin), nameof(TranslateMapScreen)) {
            priority = Priority.Last
        });
        // openingDoorsSequence is an iterator, so the postfix is attached to its MoveNext and runs
        // after each step of the sequence.
        MethodInfo landingSequence = AccessTools.EnumeratorMoveNext(AccessTools.Method(typeof(StartOfRound), "openingDoorsSequence"));
        if (landingSequence != null)
            harmony.Patch(landingSequence, postfix: new HarmonyMethod(typeof(ScrapDisplayPlugin), nameof(TranslateLandingInfo)) {
                priority = Priority.Last
            });
        // One status-text transpiler is shared by every listed HUDManager method. A method that
        // cannot be found only produces a warning.
        foreach (string method in new[] {
                "Update",
                "SetShipLeaveEarlyVotesText",
                "DisplayNewDeadline",
                "DisplayDaysLeft",
                "DisplaySpectatorVoteTip",
                "SetSpectatingTextToPlayer",
                "UpdateWeightCounter"
            })
            Patch(harmony, AccessTools.Method(typeof(HUDManager), method), nameof(StatusTextTranspiler));
        harmony.Patch(AccessTools.Method(typeof(HUDManager), "DisplayDaysLeft"), postfix: new HarmonyMethod(typeof(ScrapDisplayPlugin), nameof(TranslateQuotaWarning)));
        foreach (string method in new[] {
                "SetShipLeaveEarlyClientRpc",
                "ShipFullCapacityMidnightClientRpc"
            })
            Patch(harmony, AccessTools.Method(typeof(TimeOfDay), method), nameof(StatusTextTranspiler));
        harmony.Patch(AccessTools.Method(typeof(TimeOfDay), "UpdateProfitQuotaCurrentTime"), postfix: new HarmonyMethod(typeof(ScrapDisplayPlugin), nameof(TranslateQuotaMonitors)) {
            priority = Priority.Last
        });
        harmony.Patch(AccessTools.Method(typeof(HUDManager), "SetClock"), postfix: new HarmonyMethod(typeof(ScrapDisplayPlugin), nameof(TranslateClock)) {
            priority = Priority.Last
        });
        // Optional monitor helper. The private field is stored for later use, and every declared
        // method named Update…Monitors receives the status transpiler.
        Type monitorHelper = AccessTools.TypeByName("GeneralImprovements.Utilities.MonitorsHelper");
        if (monitorHelper != null) {
            fancyWeatherMonitorTexts = AccessTools.Field(monitorHelper, "_fancyWeatherMonitorTexts");
            foreach (MethodInfo method in AccessTools.GetDeclaredMethods(monitorHelper)) {
                if (method.Name.StartsWith("Update", StringComparison.Ordinal) && method.Name.EndsWith("Monitors", StringComparison.Ordinal))
                    Patch(harmony, method, nameof(StatusTextTranspiler));
            }
            Patch(harmony, AccessTools.Method(monitorHelper, "CopyProfitQuotaAndDeadlineTexts"), nameof(QuotaCopyTranspiler));
            // As a prefix this runs before the body of UpdateGenericTextList.
            harmony.Patch(AccessTools.Method(monitorHelper, "UpdateGenericTextList"), prefix: new HarmonyMethod(typeof(ScrapDisplayPlugin), nameof(TranslateMonitorText)));
        }
        harmony.Patch(AccessTools.Method(typeof(ShipBuildModeManager), "CreateGhostObjectAndHighlight"), postfix: new HarmonyMethod(typeof(ScrapDisplayPlugin), nameof(TranslateBuildControls)) {
            priority = Priority.Last
        });
        // HUDManager.Update also carries the status transpiler from the list above, so its text is
        // rewritten both inside the method and after it.
        harmony.Patch(AccessTools.Method(typeof(HUDManager), "Update"), postfix: new HarmonyMethod(typeof(ScrapDisplayPlugin), nameof(TranslateScanTotal)));
        harmony.Patch(AccessTools.Method(typeof(PlayerControllerB), "SetHoverTipAndCurrentInteractTrigger"), postfix: new HarmonyMethod(typeof(ScrapDisplayPlugin), nameof(TranslateCursor)));
        foreach (string method in new[] {
                "ChangeControlTip",
                "ChangeControlTipMultiple"
            })
            harmony.Patch(AccessTools.Method(typeof(HUDManager), method), postfix: new HarmonyMethod(typeof(ScrapDisplayPlugin), nameof(TranslateControls)));
        Patch(harmony, AccessTools.Method(typeof(HUDManager), "UpdateScanNodes"), nameof(ScanTranspiler));
        // ChangeControlTipMultiple also carries the TranslateControls postfix from the loop above.
        Patch(harmony, AccessTools.Method(typeof(HUDManager), nameof(HUDManager.ChangeControlTipMultiple)), nameof(ItemTranspiler));
        // One MethodInfo is reused for both the transpiler and the receipt postfix.
        MethodInfo creditMethod = AccessTools.Method(typeof(HUDManager), nameof(HUDManager.DisplayCreditsEarning));
        Patch(harmony, creditMethod, nameof(ItemTranspiler));
        harmony.Patch(creditMethod, postfix: new HarmonyMethod(typeof(ScrapDisplayPlugin), nameof(TranslateSalesReceipt)) {
            priority = Priority.Last
        });
        PatchTerminal(harmony);
        PatchVanillaMenus(harmony);
        // Each optional integration has its own try block, so one failure neither hides the others
        // nor stops the patches that follow.
        try {
            PatchLguTerminalLayout(harmony);
        } catch(Exception error) {
            base.Logger.LogWarning("LGU terminal layout could not be installed: " + error);
        }
        try {
            PatchLguTerminalCommands(harmony);
        } catch(Exception error) {
            base.Logger.LogWarning("LGU terminal commands could not be installed: " + error);
        }
        try {
            PatchLethalSnapControls(harmony);
        } catch(Exception error) {
            base.Logger.LogWarning("Lethal Snap control translation could not be installed: " + error);
        }
        try {
            PatchBrutalHudTypography(harmony);
        } catch(Exception error) {
            base.Logger.LogWarning("Brutal HUD typography could not be installed: " + error);
        }
        PatchVanillaGameplay(harmony);
        PatchWesleyStoryLogTitles(harmony);
        PatchWesleySceneUi(harmony);
        PatchModHud(harmony);
        // Guarded by a null check, unlike most direct harmony.Patch calls.
        MethodInfo roundStart = AccessTools.Method(typeof(StartOfRound), "Start");
        if (roundStart != null)
            harmony.Patch(roundStart, postfix: new HarmonyMethod(typeof(ScrapDisplayPlugin), nameof(CheckRegisteredScrap)));
        // Crafting-station patches are installed only when that type exists.
        Type crafting = AccessTools.TypeByName("WesleysInteriorTools.Features.FactoryCraftingStation");
        if (crafting != null) {
            Patch(harmony, AccessTools.Method(crafting, "UpdateSelectedItemClientRpc"), nameof(RecipeTranspiler));
            Patch(harmony, AccessTools.Method(crafting, "CheckIfEnoughItems"), nameof(CraftingPromptTranspiler));
            harmony.Patch(AccessTools.Method(crafting, "OnNetworkSpawn"), postfix: new HarmonyMethod(typeof(ScrapDisplayPlugin), nameof(TranslateMaterialDisplay)));
        }
        Type cassette = AccessTools.TypeByName("WesleyMoonScripts.Components.LevelCassetteLoader");
        if (cassette != null)
            Patch(harmony, AccessTools.Method(cassette, "TapeEnded"), nameof(RouteDiscoveryTranspiler));
        Type dayCounter = AccessTools.TypeByName("WesleysInteriorTools.Features.DayCounterEvent");
        if (dayCounter != null) Patch(harmony, AccessTools.Method(dayCounter, "PlayWarningClientRpc", new[] { typeof(int), typeof(int) }), nameof(TranslateDistressCountdown));
        // The handler is removed again in OnDestroy.
        SceneManager.sceneLoaded += TranslateWesleySceneText;
        // Covers spawn, pickup, equip and save-load, so item labels are translated however the
        // object first appears.
        foreach (string method in new[] {
                "Start",
                "GrabItem",
                "EquipItem",
                "LoadItemSaveData"
            }) {
            MethodInfo item = AccessTools.Method(typeof(GrabbableObject), method);
            if (item != null) harmony.Patch(item, postfix: new HarmonyMethod(typeof(ScrapDisplayPlugin), nameof(TranslateSpawnedItemLabels)) {
                priority = Priority.Last
            });
        }
        InitializeVideoSubtitles(harmony);
        InitializeFontRendering(harmony);
    }

    /// <summary>
    /// Detaches the static sceneLoaded handler so it stops running once this plugin object is
    /// destroyed.
    /// </summary>
    void OnDestroy() {
        SceneManager.sceneLoaded -= TranslateWesleySceneText;
        DestroyVideoSubtitles();
    }

    /// <summary>
    /// Harmony binds __0 to the first argument of ToggleHUD. When true and a network manager
    /// exists, the local player is recorded. Otherwise the record is cleared.
    /// </summary>
    static void TrackImperiumCursor(bool __0) => imperiumHiddenCursorOwner = __0 && GameNetworkManager.Instance != null ? GameNetworkManager.Instance.localPlayerController : null;
    /// <summary>
    /// Does nothing while hiding (argument true). When showing, the stored owner is consumed once,
    /// and the tip and icon are re-enabled only if that owner is still the local player.
    /// </summary>
    static void RestoreImperiumCursor(bool __0) {
        if(__0) return;
        PlayerControllerB owner = imperiumHiddenCursorOwner;
        imperiumHiddenCursorOwner = null;
        GameNetworkManager manager = GameNetworkManager.Instance;
        if(owner == null || manager == null || owner != manager.localPlayerController) return;
        if(owner.cursorTip != null) owner.cursorTip.gameObject.SetActive(true);
        if(owner.cursorIcon != null) owner.cursorIcon.gameObject.SetActive(true);
    }

    /// <summary>
    /// Installs a transpiler by method name on the plugin type, turning a missing target or a
    /// Harmony exception into a logged warning.
    /// </summary>
    void Patch(Harmony harmony, MethodInfo target, string transpiler) {
        if (target == null) {
            base.Logger.LogWarning("Display method not found for " + transpiler);
            return;
        }
        try {
            harmony.Patch(target, transpiler: new HarmonyMethod(typeof(ScrapDisplayPlugin), transpiler));
        } catch(Exception error) {
            base.Logger.LogWarning("Could not patch " + target.Name + ": " + error);
        }
    }

    /// <summary>
    /// Static postfixes cannot start coroutines, so the coroutine runs on the saved plugin
    /// instance.
    /// </summary>
    static void CheckRegisteredScrap(StartOfRound __instance) => instance.StartCoroutine(instance.ReportRegisteredScrap(__instance));

    /// <summary>
    /// Five seconds after StartOfRound.Start, finds the first key in Names that matches no itemName
    /// in allItemsList. FirstOrDefault gives null when every key is present, and that null selects
    /// the "aligned" message.
    /// </summary>
    IEnumerator ReportRegisteredScrap(StartOfRound round) {
        yield return new WaitForSeconds(5);
        string missing = Names.Keys.FirstOrDefault(name =>
            round.allItemsList.itemsList.All(item => item.itemName != name));
        Logger.LogInfo(missing == null ? "Scrap names aligned." :
            "Scrap name alignment changed; check " + missing + ".");
    }

    /// <summary>
    /// Returns null for a null or blank item. "Key" is fixed, then Names is searched before
    /// StoreNames. MissingNames.Add returns false on a repeat, so each untranslated name is logged
    /// only once.
    /// </summary>
    static string TranslatedName(Item item) {
        if(item == null || string.IsNullOrWhiteSpace(item.itemName)) return null;
        if(item.itemName == "Key") return "열쇠";
        if(Names.TryGetValue(item.itemName, out string value) || StoreNames.TryGetValue(item.itemName, out value)) return value;
        if(MissingNames.Add(item.itemName)) instance.Logger.LogInfo("Untranslated item: " + item.itemName);
        return null;
    }

    /// <summary>
    /// For a non-null item this never returns null: an untranslated item falls back to its raw
    /// itemName.
    /// </summary>
    static string ItemName(Item item) => item != null && item.itemName == "Key" ? "열쇠" : TranslatedName(item) ?? (item == null ? null : item.itemName);

    /// <summary>
    /// Lookup order: the parent item's tables, then store names, then scan labels, then scrap names
    /// for node type 2 only. After that, type 1 headers go to the entity translator and any other
    /// header is returned unchanged. A null header is looked up as an empty string.
    /// </summary>
    static string ScanName(ScanNodeProperties node) {
        GrabbableObject item = node.GetComponentInParent<GrabbableObject>();
        string translated = TranslatedName(item == null ? null : item.itemProperties);
        if(translated != null) return translated;
        if(StoreNames.TryGetValue(node.headerText ?? "", out translated)) return translated;
        if(ScanLabels.TryGetValue(node.headerText ?? "", out translated) || WesleyScanLabels.TryGetValue(node.headerText ?? "", out translated)) return translated;
        if(node.nodeType == 2 && Names.TryGetValue(node.headerText ?? "", out translated)) return translated;
        return node.nodeType == 1 ? TranslateScanEntityName(node.headerText) : node.headerText;
    }

    /// <summary>
    /// After each call to Terminal.TextPostProcess, argument 1 is pushed on top of the returned
    /// string and TranslateTerminalText is called. The translator therefore receives (processed
    /// text, argument 1), and its return value takes the place of the original result.
    /// </summary>
    static IEnumerable<CodeInstruction> TerminalTextTranspiler(IEnumerable<CodeInstruction> instructions) {
        foreach (var instruction in instructions) {
            yield return instruction;
            MethodInfo translator = instruction.Calls(typeof(Terminal).GetMethod("TextPostProcess")) ? typeof(ScrapDisplayPlugin).GetMethod(nameof(TranslateTerminalText), BindingFlags.Static | BindingFlags.NonPublic) : null;
            if (translator != null) {
                yield return new CodeInstruction(OpCodes.Ldarg_1);
                yield return new CodeInstruction(OpCodes.Call, translator);
            }
        }
    }

    /// <summary>
    /// After every Substring(int) call, argument 0 is pushed and TranslateTerminalInput is called.
    /// The translator receives the substring and that argument, and its result replaces the
    /// substring.
    /// </summary>
    static IEnumerable<CodeInstruction> TerminalInputTranspiler(IEnumerable<CodeInstruction> instructions) {
        foreach (var instruction in instructions) {
            yield return instruction;
            if (instruction.Calls(typeof(string).GetMethod("Substring", new[] {
                        typeof(int)
                    }))) {
                yield return new CodeInstruction(OpCodes.Ldarg_0);
                yield return new CodeInstruction(OpCodes.Call, typeof(ScrapDisplayPlugin).GetMethod(nameof(TranslateTerminalInput), BindingFlags.Static | BindingFlags.NonPublic));
            }
        }
    }

    /// <summary>
    /// Keys are store names with ProductKey matches removed, compared case-insensitively. Aliases
    /// are written afterwards and overwrite any equal key. Each alias reads StoreNames by its
    /// English name, so a name missing from StoreNames throws KeyNotFoundException.
    /// </summary>
    static Dictionary<string, string> CreateStoreProductKeys() {
        var result = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        foreach (KeyValuePair<string, string> pair in StoreNames)
            result[ProductKey.Replace(pair.Key, "")] = pair.Value;
        var aliases = new Dictionary<string, string> {
            {
                "pro",
                "Pro-flashlight"
            },
            {
                "tzp",
                "TZP-Inhalant"
            },
            {
                "boost",
                "Radar-booster"
            },
            {
                "mapper",
                "Mapper tool"
            },
            {
                "lockpick",
                "Lockpicker"
            },
            {
                "tacticalbeltbag",
                "Belt bag"
            },
            {
                "companycruiser",
                "Cruiser"
            },
            {
                "spraypaintcan",
                "Spray paint"
            },
            {
                "weedkillerspraybottle",
                "Weed killer"
            },
            {
                "jackolantern",
                "Jack-o'-lantern"
            },
            {
                "cam",
                "Polaroid"
            },
            {
                "bee",
                "Bee suit"
            },
            {
                "bunny",
                "Bunny suit"
            }
        };
        foreach (KeyValuePair<string, string> pair in aliases)
            result[pair.Key] = StoreNames[pair.Value];
        return result;
    }

    /// <summary>
    /// Null or empty text is returned unchanged. Each match is replaced by HudNames[match.Value],
    /// and since the regex has no IgnoreCase option, only the exact key spelling matches.
    /// </summary>
    static string TranslateHud(string text) => string.IsNullOrEmpty(text) ? text : hudPattern.Replace(text, match => HudNames[match.Value]);

    /// <summary>
    /// Runs after every HUDManager.Update. It translates every text under the total's parent,
    /// including inactive ones, and assigns only changed strings so unchanged labels are not
    /// rewritten each frame.
    /// </summary>
    static void TranslateScanTotal(HUDManager __instance) {
        TMP_Text total = __instance.totalValueText;
        if (total == null || total.transform.parent == null) return;
        foreach (TMP_Text label in total.transform.parent.GetComponentsInChildren<TMP_Text>(true)) {
            string translated = TranslateHud(label.text);
            if (translated != label.text) label.text = translated;
        }
    }

    /// <summary>
    /// The suit translation runs first, then the ship-interaction translation. If the interaction
    /// translator changes the text, its result is used and the HUD regex pass is skipped; otherwise
    /// the regex pass applies.
    /// </summary>
    static void TranslateCursor(PlayerControllerB __instance) {
        TMP_Text tip = __instance.cursorTip;
        if (tip == null || string.IsNullOrEmpty(tip.text)) return;
        string text = TranslateShipInteractionCursor(__instance.hoveringOverTrigger, TranslateSuitCursor(tip.text));
        string interaction = TranslateWesleyInteraction(text);
        text = interaction != text ? interaction : TranslateHud(text);
        if (text != tip.text) tip.text = text;
    }

    static void TranslateControls(HUDManager __instance) {
        foreach (TextMeshProUGUI line in __instance.controlTipLines) {
            if (line == null || string.IsNullOrEmpty(line.text)) continue;
            string translated = TranslateHud(line.text);
            if (translated != line.text) line.text = translated;
        }
    }

    /// <summary>
    /// A label whose text equals the item's English itemName gets the item-name translation. Every
    /// other child label goes through the general gameplay translator.
    /// </summary>
    static void TranslateSpawnedItemLabels(GrabbableObject __instance) {
        foreach (TMP_Text label in __instance.GetComponentsInChildren<TMP_Text>(true)) {
            string text = label.text;
            string translated = __instance.itemProperties != null && text == __instance.itemProperties.itemName ? ItemName(__instance.itemProperties) : TranslateVanillaGameplayText(text);
            if (translated != text) label.text = translated;
        }
    }

    /// <summary>
    /// For "Change: Orange suit [E]", the regex finds " [E]" at the end, so the name is "Orange
    /// suit" and the key hint is appended unchanged after the translated name. An optional colon is
    /// kept as part of the hint, as in ": [E]". Text without the "Change: " prefix is returned
    /// unchanged.
    /// </summary>
    static string TranslateSuitCursor(string tip) {
        if(string.IsNullOrEmpty(tip) || !tip.StartsWith("Change: ", StringComparison.OrdinalIgnoreCase)) return tip;
        string label = tip.Substring("Change: ".Length);
        Match shortcut = Regex.Match(label, @"[ \t]*(?::[ \t]*)?\[[^\]\r\n]+\][ \t]*\z");
        string name = shortcut.Success ? label.Substring(0, shortcut.Index) : label;
        return "의상 교체: " + TranslateProductLabel(name.Trim()) + shortcut.Value;
    }
}
