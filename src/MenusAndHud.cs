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

#nullable disable
public sealed partial class ScrapDisplayPlugin : BaseUnityPlugin
{
	private void PatchVanillaMenus(Harmony harmony)
	{
		foreach (string text in new string[] { "OnEnable", "SetChallengeFileSettings" })
		{
			MethodInfo method = AccessTools.Method(typeof(SaveFileUISlot), text, null, null);
			int num = 0;
			HarmonyMethod harmonyMethod = new HarmonyMethod(typeof(ScrapDisplayPlugin), "FormatSaveFileSlot", null);
			harmonyMethod.priority = num;
			harmony.Patch(method, null, harmonyMethod, null, null);
		}
		harmony.Patch(AccessTools.Method(typeof(PreInitSceneScript), "Start", null, null), null, new HarmonyMethod(typeof(ScrapDisplayPlugin), "TranslateLaunchMenu", null)
		{
			priority = 0
		}, null, null);
		harmony.Patch(AccessTools.Method(typeof(MenuManager), "Start", null, null), null, new HarmonyMethod(typeof(ScrapDisplayPlugin), "TranslateMainMenu", null)
		{
			priority = 0
		}, null, null);
		harmony.Patch(AccessTools.Method(typeof(QuickMenuManager), "Start", null, null), null, new HarmonyMethod(typeof(ScrapDisplayPlugin), "TranslatePauseMenu", null)
		{
			priority = 0
		}, null, null);
		harmony.Patch(AccessTools.Method(typeof(MenuManager), "DisplayMenuNotification", null, null), new HarmonyMethod(typeof(ScrapDisplayPlugin), "TranslateMenuNotification", null), null, null);
		harmony.Patch(AccessTools.Method(typeof(LobbySlot), "Awake", null, null), null, new HarmonyMethod(typeof(ScrapDisplayPlugin), "TranslateLobbySlot", null)
		{
			priority = 0
		}, null, null);
		harmony.Patch(AccessTools.Method(typeof(LobbySlot), "OnLobbyDataRefresh", null, null), null, new HarmonyMethod(typeof(ScrapDisplayPlugin), "TranslateLobbyPlayerCount", null)
		{
			priority = 0
		}, null, null);
		harmony.Patch(AccessTools.Method(typeof(IngamePlayerSettings), "SetSettingsOptionsText", null, null), new HarmonyMethod(typeof(ScrapDisplayPlugin), "TranslateMenuSettingValue", null), null, null);
		foreach (string text2 in new string[] { "PressContinueButton", "SkipToFinalSetting" })
		{
			Patch(harmony, AccessTools.Method(typeof(PreInitSceneScript), text2, null, null), "VanillaMenuLiteralTranspiler");
		}
		foreach (string text3 in new string[] { "StartAClient", "StartHosting", "HostSetLobbyPublic", "DisplayLeaderboardSlots" })
		{
			Patch(harmony, AccessTools.Method(typeof(MenuManager), text3, null, null), "VanillaMenuLiteralTranspiler");
		}
		foreach (string text4 in new string[] { "RefreshAndDisplayCurrentMicrophone", "SwitchMicrophoneSetting", "SetMicPushToTalk", "UpdateMicPushToTalkButton", "SetChangesNotAppliedTextVisible" })
		{
			Patch(harmony, AccessTools.Method(typeof(IngamePlayerSettings), text4, null, null), "VanillaMenuLiteralTranspiler");
		}
		Patch(harmony, AccessTools.Method(typeof(SettingsOption), "ToggleEnabledImage", null, null), "VanillaMenuLiteralTranspiler");
		Patch(harmony, AccessTools.Method(typeof(QuickMenuManager), "KickUserFromServer", null, null), "VanillaMenuLiteralTranspiler");
		Patch(harmony, AccessTools.Method(typeof(KepRemapPanel), "LoadKeybindsUI", null, null), "MenuKeybindTranspiler");
		this.PatchStateMachine(harmony, typeof(SteamLobbyManager), "LoadServerList", "VanillaMenuLiteralTranspiler");
		this.PatchStateMachine(harmony, typeof(MenuManager), "GetLeaderboardForChallenge", "VanillaMenuLiteralTranspiler");
		this.PatchStateMachine(harmony, typeof(MenuManager), "delayedStartScene", "VanillaMenuLiteralTranspiler");
	}

	private void PatchStateMachine(Harmony harmony, Type type, string method, string transpiler)
	{
		foreach (Type nestedType in type.GetNestedTypes(BindingFlags.Public | BindingFlags.NonPublic))
		{
			if (nestedType.Name.StartsWith("<" + method + ">", StringComparison.Ordinal))
			{
				this.Patch(harmony, AccessTools.Method(nestedType, "MoveNext", null, null), transpiler);
			}
		}
	}

	private static string TranslateVanillaMenuText(string text)
	{
		if (string.IsNullOrWhiteSpace(text))
		{
			return text;
		}
		string text2;
		if (ScrapDisplayPlugin.VanillaMenuLabels.TryGetValue(text, out text2))
		{
			return text2;
		}
		string text3 = text.Replace("\\n", "\n").Replace("\r\n", "\n").Trim();
		if (ScrapDisplayPlugin.VanillaMenuLabels.TryGetValue(text3, out text2))
		{
			int num = text.Length - text.TrimStart(Array.Empty<char>()).Length;
			int num2 = text.Length - text.TrimEnd(Array.Empty<char>()).Length;
			return text.Substring(0, num) + text2 + text.Substring(text.Length - num2);
		}
		Match match = ScrapDisplayPlugin.MenuDecoratedLabel.Match(text3);
		if (match.Success && ScrapDisplayPlugin.VanillaMenuLabels.TryGetValue(match.Groups["label"].Value.Trim(), out text2))
		{
			return match.Groups["lead"].Value + text2 + match.Groups["tail"].Value;
		}
		match = ScrapDisplayPlugin.MenuVersionMismatch.Match(text3);
		if (match.Success)
		{
			return "방장은 버전 " + match.Groups[1].Value + "을 사용 중입니다. 내 버전은 " + match.Groups[2].Value + "입니다.";
		}
		match = ScrapDisplayPlugin.MenuPlayerCount.Match(text3);
		if (match.Success)
		{
			return "인원: " + match.Groups[1].Value;
		}
		match = ScrapDisplayPlugin.MenuCollectedScore.Match(text3);
		if (match.Success)
		{
			return "수집액: " + match.Groups[1].Value;
		}
		match = ScrapDisplayPlugin.MenuDeleteFile.Match(text3);
		if (match.Success)
		{
			return "저장 파일 " + match.Groups[1].Value + "을 삭제하시겠습니까?";
		}
		return text;
	}

	private static void TranslateMenuNotification(ref string __0, ref string __1)
	{
		__0 = ScrapDisplayPlugin.TranslateVanillaMenuText(__0);
		__1 = ScrapDisplayPlugin.TranslateVanillaMenuText(__1);
	}

	private static void TranslateMenuSettingValue(ref string __1)
	{
		__1 = ScrapDisplayPlugin.TranslateVanillaMenuText(__1);
	}

	private static void TranslateLaunchMenu(PreInitSceneScript __instance)
	{
		ScrapDisplayPlugin.TranslateMenuScene(__instance);
	}

	private static void TranslateMainMenu(MenuManager __instance)
	{
		ScrapDisplayPlugin.TranslateMenuScene(__instance);
	}

	private static void TranslateMenuScene(MonoBehaviour controller)
	{
		foreach (GameObject gameObject in controller.gameObject.scene.GetRootGameObjects())
		{
			ScrapDisplayPlugin.TranslateMenuTree(gameObject, null);
		}
	}

	private static void TranslatePauseMenu(QuickMenuManager __instance)
	{
		GameObject[] array = new GameObject[] { __instance.menuContainer, __instance.settingsPanel, __instance.KeybindsPanel };
		for (int i = 0; i < array.Length; i++)
		{
			ScrapDisplayPlugin.TranslateMenuTree(array[i], __instance.playerListPanel);
		}
	}

	private static void TranslateLobbySlot(LobbySlot __instance)
	{
		ScrapDisplayPlugin.TranslateMenuTree(__instance.gameObject, null);
	}

	private static void TranslateLobbyPlayerCount(LobbySlot __instance)
	{
		if (__instance.playerCount != null)
		{
			__instance.playerCount.text = ScrapDisplayPlugin.TranslateVanillaMenuText(__instance.playerCount.text);
		}
	}

	private static void TranslateMenuTree(GameObject root, GameObject playerList)
	{
		if (root == null)
		{
			return;
		}
		HashSet<TMP_Text> hashSet = new HashSet<TMP_Text>();
		foreach (TMP_InputField tmp_InputField in root.GetComponentsInChildren<TMP_InputField>(true))
		{
			hashSet.Add(tmp_InputField.textComponent);
		}
		foreach (TMP_Text tmp_Text in root.GetComponentsInChildren<TMP_Text>(true))
		{
			if (!hashSet.Contains(tmp_Text))
			{
				LobbySlot componentInParent = tmp_Text.GetComponentInParent<LobbySlot>();
				if (!(componentInParent != null) || !(componentInParent.LobbyName == tmp_Text))
				{
					if (!(playerList != null) || !tmp_Text.transform.IsChildOf(playerList.transform) || string.Equals((tmp_Text.text ?? "").Trim(), "CREW:", StringComparison.OrdinalIgnoreCase))
					{
						string text = tmp_Text.text;
						string text2 = ((tmp_Text.gameObject.name == "CreditsText" && text != null) ? Regex.Replace(text, "(?m)^[^\\r\\n]+", (Match match) => ScrapDisplayPlugin.TranslateVanillaMenuText(((Capture)match).Value)) : ScrapDisplayPlugin.TranslateVanillaMenuText(text));
						if (text != text2)
						{
							tmp_Text.text = text2;
						}
					}
				}
			}
		}
		foreach (TMP_Dropdown tmp_Dropdown in root.GetComponentsInChildren<TMP_Dropdown>(true))
		{
			if (ScrapDisplayPlugin.VanillaSettingsDropdowns.Contains(tmp_Dropdown.name) || (!(tmp_Dropdown.name != "Dropdown") && tmp_Dropdown.options.Exists((TMP_Dropdown.OptionData option) => option.text == "Sort: Friends" || option.text == "Sort: near")))
			{
				foreach (TMP_Dropdown.OptionData optionData in tmp_Dropdown.options)
				{
					optionData.text = ScrapDisplayPlugin.TranslateVanillaMenuText(optionData.text);
				}
				tmp_Dropdown.RefreshShownValue();
			}
		}
	}

	private static string TranslateGameplayRankName(string name)
	{
		string text;
		if (name == null || !ScrapDisplayPlugin.GameplayRankNames.TryGetValue(name, out text))
		{
			return name;
		}
		return text;
	}

	private void PatchVanillaGameplay(Harmony harmony)
	{
		harmony.Patch(AccessTools.Method(typeof(HUDManager), "Start", null, null), null, new HarmonyMethod(typeof(ScrapDisplayPlugin), "TranslateGameplayHud", null)
		{
			priority = 0
		}, null, null);
		harmony.Patch(AccessTools.Method(typeof(HUDManager), "DisplayTip", null, null), new HarmonyMethod(typeof(ScrapDisplayPlugin), "TranslateGameplayTip", null), null, null);
		harmony.Patch(AccessTools.Method(typeof(HUDManager), "DisplayGlobalNotification", null, null), new HarmonyMethod(typeof(ScrapDisplayPlugin), "TranslateGameplayNotice", null), null, null);
		harmony.Patch(AccessTools.Method(typeof(HUDManager), "DisplayStatusEffect", null, null), new HarmonyMethod(typeof(ScrapDisplayPlugin), "TranslateGameplayNotice", null), null, null);
		foreach (string text in new string[] { "OnDeviceChange", "FillChallengeResultsStats", "ApplyPenalty" })
		{
			this.Patch(harmony, AccessTools.Method(typeof(HUDManager), text, null, null), "GameplayLiteralTranspiler");
		}
		foreach (string methodName in new string[] { "SceneManager_OnLoad", "SceneManager_OnLoadComplete1", "FirePlayersAfterDeadlineClientRpc", "SetShipReadyToLand" })
		{
			this.Patch(harmony, AccessTools.Method(typeof(StartOfRound), methodName, null, null), "GameplayLiteralTranspiler");
		}
		this.Patch(harmony, AccessTools.Method(typeof(HUDManager), "DisplayNewScrapFound", null, null), "GameplayScrapTranspiler");
		this.Patch(harmony, AccessTools.Method(typeof(HUDManager), "SetPlayerLevel", null, null), "GameplayRankTranspiler");
		this.PatchStateMachine(harmony, typeof(HUDManager), "SetPlayerLevelSmoothly", "GameplayRankTranspiler");
		this.PatchStateMachine(harmony, typeof(StartOfRound), "waitingForOtherPlayersToRevive", "GameplayLiteralTranspiler");
	}

	private static string TranslateVanillaGameplayText(string text)
	{
		if (string.IsNullOrWhiteSpace(text))
		{
			return text;
		}
		string text2;
		if (ScrapDisplayPlugin.VanillaGameplayLabels.TryGetValue(text, out text2))
		{
			return text2;
		}
		string text3 = text.Replace("\\n", "\n").Replace("\r\n", "\n").Trim();
		if (ScrapDisplayPlugin.VanillaGameplayLabels.TryGetValue(text3, out text2))
		{
			return text2;
		}
		Match match = ScrapDisplayPlugin.NewJournalNotice.Match(text3);
		if (match.Success)
		{
			string value = match.Groups[1].Value;
			ScrapDisplayPlugin.TerminalLoreEntry loreEntry = ScrapDisplayPlugin.FindLoreEntry(null, value);
			return "기록 발견: '" + ((loreEntry != null) ? loreEntry.Title : value) + "'";
		}
		match = ScrapDisplayPlugin.FeverStatus.Match(text3);
		if (match.Success)
		{
			return "고열 감지!\n체온 " + match.Groups[1].Value + "°F에 도달";
		}
		match = ScrapDisplayPlugin.FilterStatus.Match(text3);
		if (match.Success)
		{
			return "건강 위험!\n공기 필터가 미립자를 감당하지 못합니다.\n\n필터 상태: " + match.Groups[1].Value + "%";
		}
		match = ScrapDisplayPlugin.WesleyFilterBlockage.Match(text3);
		if (match.Success)
		{
			return "건강 위험!\n\n공기 필터에서 이물질 감지\n\n필터 막힘: " + match.Groups[1].Value + "%";
		}
		match = ScrapDisplayPlugin.WesleyItemUses.Match(text3);
		if (match.Success)
		{
			return "남은 사용 횟수: " + match.Groups[1].Value + "회";
		}
		match = ScrapDisplayPlugin.DisplayedSeed.Match(text3);
		if (match.Success)
		{
			return "랜덤 시드: " + match.Groups[1].Value;
		}
		return text;
	}

	private static string TranslateGameplayReport(string text)
	{
		if (string.IsNullOrEmpty(text) || !Regex.IsMatch(text, "\\A\\s*(?:Notes:|특이 사항:|\\*)"))
		{
			return text;
		}
		return ScrapDisplayPlugin.GameplayReportLine.Replace(text, (Match match) => match.Groups["lead"].Value + ScrapDisplayPlugin.TranslateVanillaGameplayText(match.Groups["body"].Value));
	}

	private static string TranslateDeathReason(string reason)
	{
		string text;
		if (string.IsNullOrWhiteSpace(reason) || !ScrapDisplayPlugin.DeathReasons.TryGetValue(reason.Trim(), out text))
		{
			return reason;
		}
		return " " + text;
	}

	private static void TranslateGameplayTip(ref string __0, ref string __1)
	{
		__0 = ScrapDisplayPlugin.TranslateVanillaGameplayText(__0);
		__1 = ScrapDisplayPlugin.TranslateVanillaGameplayText(__1);
	}

	private static void TranslateGameplayNotice(ref string __0)
	{
		__0 = ScrapDisplayPlugin.TranslateVanillaGameplayText(__0);
	}

	private static void TranslateGameplayHud(HUDManager __instance)
	{
		if (__instance.controlTipLines != null)
		{
			ScrapDisplayPlugin.TranslateControls(__instance);
		}
		foreach (Animator animator in new Animator[] { __instance.HUDAnimator, __instance.LoadingScreen, __instance.gameOverAnimator, __instance.endgameStatsAnimator, __instance.playersFiredAnimator, __instance.playerLevelBoxAnimator, __instance.reachedProfitQuotaAnimator, __instance.meteorShowerGraphicAnimator, __instance.radiationGraphicAnimator })
		{
			if (!(animator == null))
			{
				foreach (TMP_Text tmp_Text in animator.GetComponentsInChildren<TMP_Text>(true))
				{
					if (!(tmp_Text == __instance.chatText) && (!(__instance.chatTextField != null) || !(tmp_Text == __instance.chatTextField.textComponent)))
					{
						string text = ((tmp_Text == __instance.playerLevelText) ? ScrapDisplayPlugin.TranslateGameplayRankName(tmp_Text.text) : ScrapDisplayPlugin.TranslateVanillaGameplayText(tmp_Text.text));
						if (tmp_Text.text != text)
						{
							tmp_Text.text = text;
						}
					}
				}
			}
		}
	}

	private static IEnumerable<CodeInstruction> GameplayScrapTranspiler(IEnumerable<CodeInstruction> instructions)
	{
		return ScrapDisplayPlugin.ItemTranspiler(ScrapDisplayPlugin.GameplayLiteralTranspiler(instructions));
	}

	private void PatchModHud(Harmony harmony)
	{
		this.PatchPoltergeistHud(harmony);
		this.PatchLethalHud(harmony);
		this.PatchGeneralImprovementsHud(harmony);
		this.PatchAdvancedFeaturesHud(harmony);
		this.PatchShipInteractionUi(harmony);
	}

	private void PatchPoltergeistHud(Harmony harmony)
	{
		this.PatchModHudMethods(harmony, "PoltergeistHudTranspiler", "Poltergeist.SpectatorCamController", "UpdateControlTips");
	}

	private void PatchLethalHud(Harmony harmony)
	{
		this.PatchModHudMethods(harmony, "LethalHudTranspiler", "LethalHUD.HUD.HUDTexts", "UpdateTexts");
	}

	private void PatchGeneralImprovementsHud(Harmony harmony)
	{
		this.PatchModHudMethods(harmony, "GeneralImprovementsHudTranspiler", "GeneralImprovements.Utilities.HUDHelper", "UpdateHudTexts");
	}

	private void PatchAdvancedFeaturesHud(Harmony harmony)
	{
		Type type = AccessTools.TypeByName("AdvancedFeatures.PerformanceReport");
		if (type == null)
		{
			return;
		}
		this.PatchModHudMethods(harmony, "AdvancedFeaturesHudTranspiler", "AdvancedFeatures.PerformanceReport", "ShowReport");
		harmony.Patch(AccessTools.Method(type, "ShowReport", null, null), null, new HarmonyMethod(typeof(ScrapDisplayPlugin), "TranslatePerformanceReport", null)
		{
			priority = Priority.Last
		}, null, null);
		harmony.Patch(AccessTools.Method(type, "AddPlayerNote", null, null), new HarmonyMethod(typeof(ScrapDisplayPlugin), "TranslateAdvancedDeathReason", null), null, null, null);
		harmony.Patch(AccessTools.Method(type, "SetNotes", null, null), new HarmonyMethod(typeof(ScrapDisplayPlugin), "PrepareAdvancedNotes", null), null, null, null);
	}

	private static void PrepareAdvancedNotes(ref string __0)
	{
		__0 = ScrapDisplayPlugin.PrepareAdvancedReportNotes(__0);
	}

	private static IEnumerable<CodeInstruction> PoltergeistHudTranspiler(IEnumerable<CodeInstruction> instructions)
	{
		return ScrapDisplayPlugin.ScopedGameplayTranspiler(instructions, ScrapDisplayPlugin.PoltergeistHudTranslations.Scope);
	}

	private static IEnumerable<CodeInstruction> LethalHudTranspiler(IEnumerable<CodeInstruction> instructions)
	{
		return ScrapDisplayPlugin.ScopedGameplayTranspiler(instructions, ScrapDisplayPlugin.LethalHudTranslations.Scope);
	}

	private static IEnumerable<CodeInstruction> GeneralImprovementsHudTranspiler(IEnumerable<CodeInstruction> instructions)
	{
		return ScrapDisplayPlugin.ScopedGameplayTranspiler(instructions, ScrapDisplayPlugin.GeneralImprovementsHudTranslations.Scope);
	}

	private static IEnumerable<CodeInstruction> AdvancedFeaturesHudTranspiler(IEnumerable<CodeInstruction> instructions)
	{
		return ScrapDisplayPlugin.ScopedGameplayTranspiler(instructions, ScrapDisplayPlugin.AdvancedFeaturesHudTranslations.Scope);
	}

	private static void FormatSaveFileSlot(SaveFileUISlot __instance)
	{
		ScrapDisplayPlugin.TranslateMenuTree(__instance.gameObject, null);
		__instance.fileStatsText.text = Regex.Replace(__instance.fileStatsText.text, "(?m)^Days: (\\d+)$", "진행 일수: $1");
	}

	private void PatchModHudMethods(Harmony harmony, string transpiler, string typeName, params string[] methods)
	{
		Type type = AccessTools.TypeByName(typeName);
		if (type == null)
		{
			return;
		}
		foreach (string text in methods)
		{
			this.Patch(harmony, AccessTools.Method(type, text, null, null), transpiler);
		}
		this.Logger.LogInfo(typeName + " HUD texts: Korean literals enabled.");
	}

	private static string RenderFormatterTitle(object header, string title, int width)
	{
		return "\n  " + title + "\n\n";
	}

	private static string RenderFormatterTitleWithDetails(object header, string title, int width, Dictionary<int, string> details)
	{
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder("\n  ");
		stringBuilder.AppendLine(title);
		for (int i = 0; i < details.Count; i++)
		{
			string text;
			if (details.TryGetValue(i, out text) && !string.IsNullOrWhiteSpace(text))
			{
				stringBuilder.Append("  ").AppendLine(ScrapDisplayPlugin.TranslateFormatterDetail(text));
			}
		}
		return stringBuilder.AppendLine().ToString();
	}

	private static string TranslateFormatterDetail(string detail)
	{
		if (!Regex.IsMatch(detail, "^(?:PREVIEW|SORT|FILTER):", RegexOptions.CultureInvariant))
		{
			return detail;
		}
		int num = detail.IndexOf(':');
		string text = detail.Substring(num + 1);
		text = Regex.Replace(text, "(?<![A-Za-z0-9_<=])(?:[A-Za-z]+)(?![A-Za-z0-9_>])", delegate(Match match)
		{
			string text2;
			return ScrapDisplayPlugin.TerminalUtilsOptions.TryGetValue(((Capture)match).Value, out text2) ? text2 : ((Capture)match).Value;
		});
		return detail.Substring(0, num + 1) + text;
	}
}
