/*
 * Translates the game's menu, lobby, settings and HUD text, and the HUD text of several optional
 * mods, into Korean by installing Harmony patches. The registration methods attach three kinds of
 * patch: postfixes that walk UI object trees and rewrite TMP_Text labels in place, prefixes that
 * rewrite string arguments before the game displays them, and transpilers, named by string, that
 * rewrite literals inside method bodies. Each text lookup tries the label dictionary with the raw
 * text, then a whitespace-normalized key, then regex patterns that rebuild Korean sentences around
 * captured numbers or names. Mod patches are applied only when the mod's type resolves by name.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;
using BepInEx;
using DunGen;
using GameNetcodeStuff;
using HarmonyLib;
using LethalLevelLoader;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Video;

public sealed partial class ScrapDisplayPlugin : BaseUnityPlugin
{
	private void PatchVanillaMenus(Harmony harmony)
	{
		// Both SaveFileUISlot methods share one postfix, so the slot is translated again whenever
		// either of them rewrites it. Priority.Last runs this postfix after other postfixes on the
		// same method, so it sees their final text.
		foreach (string methodName in new string[] { "OnEnable", "SetChallengeFileSettings" })
		{
			MethodInfo method = AccessTools.Method(typeof(SaveFileUISlot), methodName);
			HarmonyMethod harmonyMethod = new HarmonyMethod(typeof(ScrapDisplayPlugin), "FormatSaveFileSlot");
			harmonyMethod.priority = Priority.Last;
			harmony.Patch(method, postfix: harmonyMethod);
		}
		harmony.Patch(AccessTools.Method(typeof(PreInitSceneScript), "Start"), postfix: new HarmonyMethod(typeof(ScrapDisplayPlugin), "TranslateLaunchMenu")
		{
			priority = Priority.Last
		});
		harmony.Patch(AccessTools.Method(typeof(MenuManager), "Start"), postfix: new HarmonyMethod(typeof(ScrapDisplayPlugin), "TranslateMainMenu")
		{
			priority = Priority.Last
		});
		harmony.Patch(AccessTools.Method(typeof(QuickMenuManager), "Start"), postfix: new HarmonyMethod(typeof(ScrapDisplayPlugin), "TranslatePauseMenu")
		{
			priority = Priority.Last
		});
		// This is a prefix, not a postfix, so both message arguments are rewritten by ref before
		// the notification is shown.
		harmony.Patch(AccessTools.Method(typeof(MenuManager), "DisplayMenuNotification"), prefix: new HarmonyMethod(typeof(ScrapDisplayPlugin), "TranslateMenuNotification"));
		harmony.Patch(AccessTools.Method(typeof(LobbySlot), "Awake"), postfix: new HarmonyMethod(typeof(ScrapDisplayPlugin), "TranslateLobbySlot")
		{
			priority = Priority.Last
		});
		harmony.Patch(AccessTools.Method(typeof(LobbySlot), "OnLobbyDataRefresh"), postfix: new HarmonyMethod(typeof(ScrapDisplayPlugin), "TranslateLobbyPlayerCount")
		{
			priority = Priority.Last
		});
		// The prefix rewrites only the second argument, matched by position through the __1 name.
		harmony.Patch(AccessTools.Method(typeof(IngamePlayerSettings), "SetSettingsOptionsText"), prefix: new HarmonyMethod(typeof(ScrapDisplayPlugin), "TranslateMenuSettingValue"));
		foreach (string methodName in new string[] { "PressContinueButton", "SkipToFinalSetting" })
		{
			Patch(harmony, AccessTools.Method(typeof(PreInitSceneScript), methodName), "VanillaMenuLiteralTranspiler");
		}
		foreach (string methodName in new string[] { "StartAClient", "StartHosting", "HostSetLobbyPublic", "DisplayLeaderboardSlots" })
		{
			Patch(harmony, AccessTools.Method(typeof(MenuManager), methodName), "VanillaMenuLiteralTranspiler");
		}
		foreach (string methodName in new string[] { "RefreshAndDisplayCurrentMicrophone", "SwitchMicrophoneSetting", "SetMicPushToTalk", "UpdateMicPushToTalkButton", "SetChangesNotAppliedTextVisible" })
		{
			Patch(harmony, AccessTools.Method(typeof(IngamePlayerSettings), methodName), "VanillaMenuLiteralTranspiler");
		}
		Patch(harmony, AccessTools.Method(typeof(SettingsOption), "ToggleEnabledImage"), "VanillaMenuLiteralTranspiler");
		Patch(harmony, AccessTools.Method(typeof(QuickMenuManager), "KickUserFromServer"), "VanillaMenuLiteralTranspiler");
		Patch(harmony, AccessTools.Method(typeof(KepRemapPanel), "LoadKeybindsUI"), "MenuKeybindTranspiler");
		// Iterator bodies run from a nested type's MoveNext, so patching the outer method alone
		// would leave their literals untouched.
		PatchStateMachine(harmony, typeof(SteamLobbyManager), "LoadServerList", "VanillaMenuLiteralTranspiler");
		PatchStateMachine(harmony, typeof(MenuManager), "GetLeaderboardForChallenge", "VanillaMenuLiteralTranspiler");
		PatchStateMachine(harmony, typeof(MenuManager), "delayedStartScene", "VanillaMenuLiteralTranspiler");
	}

	/// <summary>
	/// Scans public and non-public nested types for names that start with "&lt;" + method + "&gt;",
	/// compared ordinally, and patches MoveNext on each match. If nothing matches, nothing is
	/// patched and no error is raised.
	/// </summary>
	private void PatchStateMachine(Harmony harmony, Type type, string method, string transpiler)
	{
		foreach (Type nestedType in type.GetNestedTypes(BindingFlags.Public | BindingFlags.NonPublic))
		{
			if (nestedType.Name.StartsWith("<" + method + ">", StringComparison.Ordinal))
			{
				Patch(harmony, AccessTools.Method(nestedType, "MoveNext"), transpiler);
			}
		}
	}

	/// <summary>
	/// Lookups run in a fixed order and the first hit wins: the exact text, then the normalized
	/// text, then decorated labels, then the sentence patterns. Null or whitespace-only input is
	/// returned unchanged.
	/// </summary>
	private static string TranslateVanillaMenuText(string text)
	{
		if (string.IsNullOrWhiteSpace(text))
		{
			return text;
		}
		string translated;
		if (VanillaMenuLabels.TryGetValue(text, out translated))
		{
			return translated;
		}
		// Normalization turns literal backslash-n pairs into real newlines, turns CRLF into LF and
		// trims the result, so a label stored with escaped breaks or padding still matches its
		// dictionary key.
		string normalized = text.Replace("\\n", "\n").Replace("\r\n", "\n").Trim();
		if (VanillaMenuLabels.TryGetValue(normalized, out translated))
		{
			// The padding is measured on the original text and put back around the translation.
			// For example, "  Back " has 2 leading and 1 trailing spaces, so the result is "  " +
			// translation + " ".
			int leading = text.Length - text.TrimStart().Length;
			int trailing = text.Length - text.TrimEnd().Length;
			return text.Substring(0, leading) + translated + text.Substring(text.Length - trailing);
		}
		// The lead and tail groups are copied through unchanged; only the trimmed label group is
		// looked up.
		Match match = MenuDecoratedLabel.Match(normalized);
		if (match.Success && VanillaMenuLabels.TryGetValue(match.Groups["label"].Value.Trim(), out translated))
		{
			return match.Groups["lead"].Value + translated + match.Groups["tail"].Value;
		}
		// Each pattern inserts its captured values into a Korean sentence. Text that matches no
		// pattern falls through and is returned as it was.
		match = MenuVersionMismatch.Match(normalized);
		if (match.Success)
		{
			return "방장은 버전 " + match.Groups[1].Value + "을 사용 중입니다. 내 버전은 " + match.Groups[2].Value + "입니다.";
		}
		match = MenuPlayerCount.Match(normalized);
		if (match.Success)
		{
			return "인원: " + match.Groups[1].Value;
		}
		match = MenuCollectedScore.Match(normalized);
		if (match.Success)
		{
			return "수집액: " + match.Groups[1].Value;
		}
		match = MenuDeleteFile.Match(normalized);
		if (match.Success)
		{
			return "저장 파일 " + match.Groups[1].Value + "을 삭제하시겠습니까?";
		}
		return text;
	}

	/// <summary>
	/// Harmony binds __0 and __1 to the first two parameters by position, so both notification
	/// strings are translated.
	/// </summary>
	private static void TranslateMenuNotification(ref string __0, ref string __1)
	{
		__0 = TranslateVanillaMenuText(__0);
		__1 = TranslateVanillaMenuText(__1);
	}

	private static void TranslateMenuSettingValue(ref string __1)
	{
		__1 = TranslateVanillaMenuText(__1);
	}

	private static void TranslateLaunchMenu(PreInitSceneScript __instance)
	{
		TranslateMenuScene(__instance);
	}

	private static void TranslateMainMenu(MenuManager __instance)
	{
		TranslateMenuScene(__instance);
	}

	/// <summary>
	/// Visits every root object of the controller's scene. Inactive children are included as well,
	/// because TranslateMenuTree searches with includeInactive set to true.
	/// </summary>
	private static void TranslateMenuScene(MonoBehaviour controller)
	{
		foreach (GameObject gameObject in controller.gameObject.scene.GetRootGameObjects())
		{
			TranslateMenuTree(gameObject, null);
		}
	}

	private static void TranslatePauseMenu(QuickMenuManager __instance)
	{
		// The player list panel is passed as an exclusion, so player names under it keep their
		// text while the panels themselves are translated.
		GameObject[] panels = new GameObject[] { __instance.menuContainer, __instance.settingsPanel, __instance.KeybindsPanel };
		for (int i = 0; i < panels.Length; i++)
		{
			TranslateMenuTree(panels[i], __instance.playerListPanel);
		}
	}

	private static void TranslateLobbySlot(LobbySlot __instance)
	{
		TranslateMenuTree(__instance.gameObject, null);
	}

	/// <summary>
	/// OnLobbyDataRefresh rewrites the player count, so this postfix translates it again
	/// afterwards. A slot without a playerCount label is skipped.
	/// </summary>
	private static void TranslateLobbyPlayerCount(LobbySlot __instance)
	{
		if (__instance.playerCount != null)
		{
			__instance.playerCount.text = TranslateVanillaMenuText(__instance.playerCount.text);
		}
	}

	/// <summary>
	/// A null root is ignored. The text components of input fields are collected first, so text
	/// typed by the user is never run through the translator.
	/// </summary>
	private static void TranslateMenuTree(GameObject root, GameObject playerList)
	{
		if (root == null)
		{
			return;
		}
		HashSet<TMP_Text> inputTexts = new HashSet<TMP_Text>();
		foreach (TMP_InputField inputField in root.GetComponentsInChildren<TMP_InputField>(true))
		{
			inputTexts.Add(inputField.textComponent);
		}
		foreach (TMP_Text label in root.GetComponentsInChildren<TMP_Text>(true))
		{
			if (!inputTexts.Contains(label))
			{
				LobbySlot lobbySlot = label.GetComponentInParent<LobbySlot>();
				// A LobbySlot's LobbyName label is skipped. Under a given player list, only a
				// label whose trimmed text is "CREW:", in any case, is translated.
				if (lobbySlot == null || lobbySlot.LobbyName != label)
				{
					if (playerList == null || !label.transform.IsChildOf(playerList.transform) || string.Equals((label.text ?? "").Trim(), "CREW:", StringComparison.OrdinalIgnoreCase))
					{
						string text = label.text;
						// The label named CreditsText is translated line by line: each non-empty
						// line is looked up on its own, and lines that match no label keep their
						// text.
						string translated = label.gameObject.name == "CreditsText" && text != null ? Regex.Replace(text, "(?m)^[^\\r\\n]+", match => TranslateVanillaMenuText(match.Value)) : TranslateVanillaMenuText(text);
						// The label is written only when the result differs, so labels with
						// unknown text are left untouched.
						if (text != translated)
						{
							label.text = translated;
						}
					}
				}
			}
		}
		foreach (TMP_Dropdown dropdown in root.GetComponentsInChildren<TMP_Dropdown>(true))
		{
			// Only dropdowns listed in VanillaSettingsDropdowns are translated, plus a dropdown
			// named "Dropdown" that has a "Sort: Friends" or "Sort: near" option.
			// RefreshShownValue updates the caption, because the options are edited in place.
			if (VanillaSettingsDropdowns.Contains(dropdown.name) || (dropdown.name == "Dropdown" && dropdown.options.Exists(option => option.text == "Sort: Friends" || option.text == "Sort: near")))
			{
				foreach (TMP_Dropdown.OptionData option in dropdown.options)
				{
					option.text = TranslateVanillaMenuText(option.text);
				}
				dropdown.RefreshShownValue();
			}
		}
	}

	private static string TranslateGameplayRankName(string name)
	{
		string translated;
		// A null name, or a name not in GameplayRankNames, is returned as is.
		if (name == null || !GameplayRankNames.TryGetValue(name, out translated))
		{
			return name;
		}
		return translated;
	}

	private void PatchVanillaGameplay(Harmony harmony)
	{
		harmony.Patch(AccessTools.Method(typeof(HUDManager), "Start"), postfix: new HarmonyMethod(typeof(ScrapDisplayPlugin), "TranslateGameplayHud")
		{
			priority = Priority.Last
		});
		harmony.Patch(AccessTools.Method(typeof(HUDManager), "DisplayTip"), prefix: new HarmonyMethod(typeof(ScrapDisplayPlugin), "TranslateGameplayTip"));
		// The global notification and status effect prefixes share one handler that translates
		// only the first argument.
		harmony.Patch(AccessTools.Method(typeof(HUDManager), "DisplayGlobalNotification"), prefix: new HarmonyMethod(typeof(ScrapDisplayPlugin), "TranslateGameplayNotice"));
		harmony.Patch(AccessTools.Method(typeof(HUDManager), "DisplayStatusEffect"), prefix: new HarmonyMethod(typeof(ScrapDisplayPlugin), "TranslateGameplayNotice"));
		foreach (string methodName in new string[] { "OnDeviceChange", "FillChallengeResultsStats", "ApplyPenalty" })
		{
			Patch(harmony, AccessTools.Method(typeof(HUDManager), methodName), "GameplayLiteralTranspiler");
		}
		foreach (string methodName in new string[] { "SceneManager_OnLoad", "SceneManager_OnLoadComplete1", "FirePlayersAfterDeadlineClientRpc", "SetShipReadyToLand" })
		{
			Patch(harmony, AccessTools.Method(typeof(StartOfRound), methodName), "GameplayLiteralTranspiler");
		}
		Patch(harmony, AccessTools.Method(typeof(HUDManager), "DisplayNewScrapFound"), "GameplayScrapTranspiler");
		Patch(harmony, AccessTools.Method(typeof(HUDManager), "SetPlayerLevel"), "GameplayRankTranspiler");
		// The rank transpiler is applied to SetPlayerLevel and also to the MoveNext of
		// SetPlayerLevelSmoothly, so both ways of showing the rank use it.
		PatchStateMachine(harmony, typeof(HUDManager), "SetPlayerLevelSmoothly", "GameplayRankTranspiler");
		PatchStateMachine(harmony, typeof(StartOfRound), "waitingForOtherPlayersToRevive", "GameplayLiteralTranspiler");
	}

	/// <summary>
	/// Unlike the menu version, a hit on the normalized key returns the bare translation, without
	/// the original padding.
	/// </summary>
	private static string TranslateVanillaGameplayText(string text)
	{
		if (string.IsNullOrWhiteSpace(text))
		{
			return text;
		}
		string translated;
		if (VanillaGameplayLabels.TryGetValue(text, out translated))
		{
			return translated;
		}
		string normalized = text.Replace("\\n", "\n").Replace("\r\n", "\n").Trim();
		if (VanillaGameplayLabels.TryGetValue(normalized, out translated))
		{
			return translated;
		}
		Match match = NewJournalNotice.Match(normalized);
		if (match.Success)
		{
			string title = match.Groups[1].Value;
			// The captured title is looked up as a lore entry. If one is found, its Title replaces
			// the captured text; otherwise the title from the message is shown.
			TerminalLoreEntry loreEntry = FindLoreEntry(null, title);
			return "기록 발견: '" + (loreEntry != null ? loreEntry.Title : title) + "'";
		}
		// The remaining patterns are tried in order, and each copies its first capture, a number
		// such as a temperature or a percentage, into the Korean message.
		match = FeverStatus.Match(normalized);
		if (match.Success)
		{
			return "고열 감지!\n체온 " + match.Groups[1].Value + "°F에 도달";
		}
		match = FilterStatus.Match(normalized);
		if (match.Success)
		{
			return "건강 위험!\n공기 필터가 미립자를 감당하지 못합니다.\n\n필터 상태: " + match.Groups[1].Value + "%";
		}
		match = WesleyFilterBlockage.Match(normalized);
		if (match.Success)
		{
			return "건강 위험!\n\n공기 필터에서 이물질 감지\n\n필터 막힘: " + match.Groups[1].Value + "%";
		}
		match = WesleyItemUses.Match(normalized);
		if (match.Success)
		{
			return "남은 사용 횟수: " + match.Groups[1].Value + "회";
		}
		match = DisplayedSeed.Match(normalized);
		if (match.Success)
		{
			return "랜덤 시드: " + match.Groups[1].Value;
		}
		return text;
	}

	private static string TranslateGameplayReport(string text)
	{
		// Only text that begins, after any whitespace, with "Notes:", its Korean heading or "*" is
		// treated as a report. Any other text is returned unchanged.
		if (string.IsNullOrEmpty(text) || !Regex.IsMatch(text, "\\A\\s*(?:Notes:|특이 사항:|\\*)"))
		{
			return text;
		}
		// For each line matched by GameplayReportLine, the lead group is kept and only the body is
		// translated.
		return GameplayReportLine.Replace(text, match => match.Groups["lead"].Value + TranslateVanillaGameplayText(match.Groups["body"].Value));
	}

	private static string TranslateDeathReason(string reason)
	{
		string translated;
		// The key is trimmed before the lookup. An unknown reason keeps its original spacing,
		// while a known one is returned with exactly one leading space.
		if (string.IsNullOrWhiteSpace(reason) || !DeathReasons.TryGetValue(reason.Trim(), out translated))
		{
			return reason;
		}
		return " " + translated;
	}

	private static void TranslateGameplayTip(ref string __0, ref string __1)
	{
		__0 = TranslateVanillaGameplayText(__0);
		__1 = TranslateVanillaGameplayText(__1);
	}

	private static void TranslateGameplayNotice(ref string __0)
	{
		__0 = TranslateVanillaGameplayText(__0);
	}

	private static void TranslateGameplayHud(HUDManager __instance)
	{
		// Control tips are translated only when controlTipLines is set.
		if (__instance.controlTipLines != null)
		{
			TranslateControls(__instance);
		}
		// Each animator in the list is null-checked. Labels are collected from its children,
		// including inactive ones.
		foreach (Animator animator in new Animator[] { __instance.HUDAnimator, __instance.LoadingScreen, __instance.gameOverAnimator, __instance.endgameStatsAnimator, __instance.playersFiredAnimator, __instance.playerLevelBoxAnimator, __instance.reachedProfitQuotaAnimator, __instance.meteorShowerGraphicAnimator, __instance.radiationGraphicAnimator })
		{
			if (animator != null)
			{
				foreach (TMP_Text label in animator.GetComponentsInChildren<TMP_Text>(true))
				{
					// Chat output and the chat input's text component are skipped, so player
					// messages are not translated.
					if (label != __instance.chatText && (__instance.chatTextField == null || label != __instance.chatTextField.textComponent))
					{
						// The player level label goes through the rank table; every other label
						// uses the general gameplay lookup.
						string translated = label == __instance.playerLevelText ? TranslateGameplayRankName(label.text) : TranslateVanillaGameplayText(label.text);
						if (label.text != translated)
						{
							label.text = translated;
						}
					}
				}
			}
		}
	}

	private static IEnumerable<CodeInstruction> GameplayScrapTranspiler(IEnumerable<CodeInstruction> instructions)
	{
		// Literal translation runs first, and ItemTranspiler then works on its output.
		return ItemTranspiler(GameplayLiteralTranspiler(instructions));
	}

	private void PatchModHud(Harmony harmony)
	{
		PatchPoltergeistHud(harmony);
		PatchLethalHud(harmony);
		PatchGeneralImprovementsHud(harmony);
		PatchAdvancedFeaturesHud(harmony);
		PatchShipInteractionUi(harmony);
	}

	private void PatchPoltergeistHud(Harmony harmony)
	{
		PatchModHudMethods(harmony, "PoltergeistHudTranspiler", "Poltergeist.SpectatorCamController", "UpdateControlTips");
	}

	private void PatchLethalHud(Harmony harmony)
	{
		PatchModHudMethods(harmony, "LethalHudTranspiler", "LethalHUD.HUD.HUDTexts", "UpdateTexts");
	}

	private void PatchGeneralImprovementsHud(Harmony harmony)
	{
		PatchModHudMethods(harmony, "GeneralImprovementsHudTranspiler", "GeneralImprovements.Utilities.HUDHelper", "UpdateHudTexts");
	}

	/// <summary>
	/// The method returns early when the report type is absent; PatchModHudMethods then resolves
	/// the same type again by name.
	/// </summary>
	private void PatchAdvancedFeaturesHud(Harmony harmony)
	{
		Type type = AccessTools.TypeByName("AdvancedFeatures.PerformanceReport");
		if (type == null)
		{
			return;
		}
		PatchModHudMethods(harmony, "AdvancedFeaturesHudTranspiler", "AdvancedFeatures.PerformanceReport", "ShowReport");
		// The ShowReport method receives both the literal transpiler and a postfix. AddPlayerNote
		// and SetNotes receive prefixes that rewrite their arguments before use.
		harmony.Patch(AccessTools.Method(type, "ShowReport"), postfix: new HarmonyMethod(typeof(ScrapDisplayPlugin), "TranslatePerformanceReport")
		{
			priority = Priority.Last
		});
		harmony.Patch(AccessTools.Method(type, "AddPlayerNote"), prefix: new HarmonyMethod(typeof(ScrapDisplayPlugin), "TranslateAdvancedDeathReason"));
		harmony.Patch(AccessTools.Method(type, "SetNotes"), prefix: new HarmonyMethod(typeof(ScrapDisplayPlugin), "PrepareAdvancedNotes"));
	}

	private static void PrepareAdvancedNotes(ref string __0)
	{
		__0 = PrepareAdvancedReportNotes(__0);
	}

	private static IEnumerable<CodeInstruction> PoltergeistHudTranspiler(IEnumerable<CodeInstruction> instructions)
	{
		return ScopedGameplayTranspiler(instructions, PoltergeistHudTranslations.Scope);
	}

	private static IEnumerable<CodeInstruction> LethalHudTranspiler(IEnumerable<CodeInstruction> instructions)
	{
		return ScopedGameplayTranspiler(instructions, LethalHudTranslations.Scope);
	}

	private static IEnumerable<CodeInstruction> GeneralImprovementsHudTranspiler(IEnumerable<CodeInstruction> instructions)
	{
		return ScopedGameplayTranspiler(instructions, GeneralImprovementsHudTranslations.Scope);
	}

	private static IEnumerable<CodeInstruction> AdvancedFeaturesHudTranspiler(IEnumerable<CodeInstruction> instructions)
	{
		return ScopedGameplayTranspiler(instructions, AdvancedFeaturesHudTranslations.Scope);
	}

	private static void FormatSaveFileSlot(SaveFileUISlot __instance)
	{
		TranslateMenuTree(__instance.gameObject, null);
		// In multiline mode each line that is exactly "Days: N" is rewritten; for example "Days:
		// 12" becomes "진행 일수: 12". All other lines are left as they are.
		__instance.fileStatsText.text = Regex.Replace(__instance.fileStatsText.text, "(?m)^Days: (\\d+)$", "진행 일수: $1");
	}

	/// <summary>
	/// If the type cannot be resolved, the method returns without patching or logging. Otherwise
	/// each named method is patched, and one log line is written per type.
	/// </summary>
	private void PatchModHudMethods(Harmony harmony, string transpiler, string typeName, params string[] methods)
	{
		Type type = AccessTools.TypeByName(typeName);
		if (type == null)
		{
			return;
		}
		foreach (string methodName in methods)
		{
			Patch(harmony, AccessTools.Method(type, methodName), transpiler);
		}
		Logger.LogInfo(typeName + " HUD texts: Korean literals enabled.");
	}

	private static string RenderFormatterTitle(object header, string title, int width)
	{
		// The header and width arguments are not used; the output is always a newline, two spaces,
		// the title and then two newlines.
		return "\n  " + title + "\n\n";
	}

	private static string RenderFormatterTitleWithDetails(object header, string title, int width, Dictionary<int, string> details)
	{
		System.Text.StringBuilder output = new System.Text.StringBuilder("\n  ");
		output.AppendLine(title);
		// Keys 0 through Count-1 are read in order, and a missing or blank entry is skipped. Each
		// remaining detail goes on its own line, indented by two spaces.
		for (int i = 0; i < details.Count; i++)
		{
			string detail;
			if (details.TryGetValue(i, out detail) && !string.IsNullOrWhiteSpace(detail))
			{
				output.Append("  ").AppendLine(TranslateFormatterDetail(detail));
			}
		}
		return output.AppendLine().ToString();
	}

	private static string TranslateFormatterDetail(string detail)
	{
		// Only details that start with PREVIEW:, SORT: or FILTER: are changed, and the prefix up
		// to the first colon is kept verbatim.
		if (!Regex.IsMatch(detail, "^(?:PREVIEW|SORT|FILTER):", RegexOptions.CultureInvariant))
		{
			return detail;
		}
		int colon = detail.IndexOf(':');
		string options = detail.Substring(colon + 1);
		// A run of letters is looked up only when it stands apart from letters, digits and
		// underscores and has no "<" or "=" right before it and no ">" right after it. Tokens
		// inside angle brackets or after "=" therefore stay as written. In "FILTER: price",
		// "price" is replaced only if TerminalUtilsOptions has it.
		options = Regex.Replace(options, "(?<![A-Za-z0-9_<=])(?:[A-Za-z]+)(?![A-Za-z0-9_>])", match =>
		{
			string option;
			return TerminalUtilsOptions.TryGetValue(match.Value, out option) ? option : match.Value;
		});
		return detail.Substring(0, colon + 1) + options;
	}
}
