/*
 * Builds, once, the shared lookup data for turning English game text into Korean. The static
 * constructor fills every field in order. Many tables are literal English-to-Korean maps. Others
 * are copied from tables that ReadTerminalTable returns for a file name, and some start empty so
 * their contents can be added later. The Regex fields cut single lines or whole strings into named
 * groups that separate a label from bullets, tags, prices, counters and key hints around it. All
 * fields are static readonly, so the references never change after construction, though the
 * contents of the collections can.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using BepInEx;
using BepInEx.Bootstrap;
using GameNetcodeStuff;
using HarmonyLib;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public sealed partial class ScrapDisplayPlugin : BaseUnityPlugin {
	/// <summary>
	/// Each table's comparer is chosen where it is built in the static constructor. Most use
	/// OrdinalIgnoreCase. RecipeNames, StatusText, DistressSignalText and OldredScreenText use
	/// Ordinal. CraftingText, RouteDiscoveryText, TerminalResponses, BerunahCutsceneText and
	/// PlacementLabels use the default comparer, which is case-sensitive, so their keys must match
	/// casing, spacing and punctuation exactly.
	/// </summary>
	static readonly Dictionary<string, string> HudNames, MoonDescriptions, MoonInfoDescriptions, StoreNames, Names, StoreHeadings, ScanLabels, RecipeNames, CraftingText, RouteDiscoveryText,
		StoreProductKeys, CustomSuitNames, TerminalResponses, StatusText, WeatherNames, LandingRiskNames, DistressSignalText, OldredScreenText, BerunahCutsceneText, ReportLabels,
		TerminalCommands, WeatherLabels, SimulationDungeonNames, WesleyTerminalLines, LethalSnapControlText, WesleyStoryLogTitles, WesleyInteractionNames, WesleyScanLabels,
		ScanEntityAliases, WesleySceneLabels, PlacementLabels, VanillaMenuLabels, VanillaGameplayLabels, DeathReasons, GameplayRankNames, BaconSettingValues, TerminalUtilsOptions;
	/// <summary>
	/// None of these patterns is compiled, and none sets a timeout. Options are given per pattern,
	/// so only some are case-insensitive or multiline; the rest match case-sensitively and treat ^
	/// and $ as bounds of the whole input.
	/// </summary>
	static readonly Regex MoonNumber, ProductCommand, ProductKey, StoreLine, VanillaStoreRow, VanillaStoreDiscount, MonitorMoonHeading, CommandLabels, CommandInQuotes, MoonPage,
		MoonWeather, SimulationDestination, SimulationStructure, TerminalLine, LguLayoutTags, LguMenuColumns, LguHelpHeading, LoreListLine, InteractionKeySuffix,
		InteractionProgressSuffix, NumberedInteraction, MenuDecoratedLabel, MenuVersionMismatch, MenuPlayerCount, MenuCollectedScore, MenuDeleteFile, NewJournalNotice,
		GameplayReportLine, FeverStatus, FilterStatus, WesleyFilterBlockage, WesleyItemUses, DisplayedSeed, FormatterStoreCell, FormatterTags, FormatterDivider, BaconTextRuns;
	/// <summary>
	/// MissingNames starts empty. VanillaSettingsDropdowns holds a fixed set of five names compared
	/// with exact casing.
	/// </summary>
	static readonly HashSet<string> MissingNames, VanillaSettingsDropdowns;
	/// <summary>
	/// Both lore indexes start empty and ignore case in their string keys.
	/// </summary>
	static readonly Dictionary<string, TerminalLoreEntry> LoreByAsset, LoreByEnglishTitle;
	/// <summary>
	/// RegisteredLore starts empty and is keyed by the node object itself rather than by any text.
	/// </summary>
	static readonly Dictionary<TerminalNode, TerminalLoreEntry> RegisteredLore;
	static readonly Dictionary<string, TextureRegistration> WesleyTextureMaterials;
	static readonly Dictionary<string, Texture2D> TranslatedTextures;
	/// <summary>
	/// This array holds four private TMP_Text members looked up by name through Harmony's
	/// AccessTools, in this order: font size, base size, minimum and maximum.
	/// </summary>
	static readonly FieldInfo[] RenderFontSizeFields;
	/// <summary>
	/// A ConditionalWeakTable does not keep its TMP_Text keys alive, so a stored
	/// RenderFontSizeState goes away once its text object is garbage collected.
	/// </summary>
	static readonly ConditionalWeakTable<TMP_Text, RenderFontSizeState> ReducedFontRenders;

	/// <summary>
	/// The runtime runs this constructor once, before the first use of the type. Fields are
	/// assigned top to bottom, so a helper called partway down sees the fields above it already
	/// built and the fields below it still null. If any step throws, the type fails to initialize,
	/// and every later use of the class throws TypeInitializationException.
	/// </summary>
	static ScrapDisplayPlugin() {
		// HudNames and both moon-description tables start empty and ignore case.
		HudNames = new(StringComparer.OrdinalIgnoreCase);
		MoonDescriptions = new(StringComparer.OrdinalIgnoreCase);
		MoonInfoDescriptions = new(StringComparer.OrdinalIgnoreCase);
		// This pattern matches a leading number code plus the separator after it. In "220-Foo" it
		// matches "220-", in "41 Foo" it matches "41 ", and in "1-2 Foo" it matches "1-2 ". A bare
		// "220" with nothing after it does not match, because a dash or whitespace must follow the
		// digits.
		MoonNumber = new(@"^\s*[-–]?\d+(?:[-–]\d+)*(?:\s*[-–]\s*|\s+)");
		// Lookups ignore case, so "walkie-talkie" finds the "Walkie-talkie" entry. Keys must
		// otherwise match exactly, including hyphens and spaces.
		StoreNames = new(StringComparer.OrdinalIgnoreCase) {
			["Walkie-talkie"] = "무전기",
			["Flashlight"] = "손전등",
			["Shovel"] = "철제 삽",
			["Lockpicker"] = "자물쇠 따개",
			["Pro-flashlight"] = "프로 손전등",
			["Stun grenade"] = "기절 수류탄",
			["Boombox"] = "붐박스",
			["TZP-Inhalant"] = "TZP 흡입제",
			["Zap gun"] = "잽건",
			["Jetpack"] = "제트팩",
			["Extension ladder"] = "연장 사다리",
			["Radar-booster"] = "레이더 부스터",
			["Spray paint"] = "스프레이 페인트",
			["Weed killer"] = "제초제",
			["Belt bag"] = "벨트 가방",
			["Polaroid"] = "즉석 카메라",
			["Handlamp"] = "휴대용 램프",
			["Defibrillator"] = "제세동기",
			["Blowtorch"] = "토치 램프",
			["Geiger counter"] = "가이거 계수기",
			["Bandages"] = "붕대",
			["Medical Kit"] = "구급상자",
			["Productivity Autoinjector"] = "생산성 자동주사기",
			["Shift Controller"] = "이동 제어기",
			["Padlock"] = "자물쇠",
			["Crowbar"] = "쇠지렛대",
			["Left curtain"] = "왼쪽 커튼",
			["Right curtain"] = "오른쪽 커튼",
			["Left corner curtain"] = "왼쪽 모서리 커튼",
			["Right corner curtain"] = "오른쪽 모서리 커튼",
			["Magic sphere"] = "마법 구체",
			["Cruiser"] = "크루저",
			["Battle table"] = "전투 테이블",
			["Teleporter"] = "순간이동기",
			["Inverse Teleporter"] = "역방향 순간이동기",
			["Loud horn"] = "대형 경적",
			["Signal translator"] = "신호 해석기",
			["Disco Ball"] = "디스코 볼",
			["Dog house"] = "개집",
			["Record player"] = "레코드 플레이어",
			["Sofa chair"] = "소파 의자",
			["Cozy lights"] = "아늑한 조명",
			["Romantic table"] = "낭만적인 테이블",
			["Shower"] = "샤워기",
			["Table"] = "테이블",
			["Television"] = "텔레비전",
			["Toilet"] = "변기",
			["Jack-o'-lantern"] = "호박등",
			["Welcome mat"] = "현관 매트",
			["Goldfish"] = "금붕어",
			["Plushie pajama man"] = "잠옷 인형",
			["Mapper tool"] = "지도 작성기",
			["Survival kit"] = "생존 키트",
			["Bee suit"] = "벌 의상",
			["Bunny suit"] = "토끼 의상",
			["Bunkbeds"] = "이층 침대",
			["Cupboard"] = "찬장",
			["File cabinet"] = "파일 캐비닛",
			["Classic painting"] = "고전 회화",
			["Electric chair"] = "전기의자",
			["Fridge"] = "냉장고",
			["Green suit"] = "초록색 작업복",
			["Orange suit"] = "주황색 작업복",
			["Hazard suit"] = "방호복",
			["Microwave"] = "전자레인지",
			["Pajama suit"] = "잠옷",
			["Purple suit"] = "보라색 작업복"
		};
		MissingNames = new(StringComparer.OrdinalIgnoreCase);
		Names = new(StringComparer.OrdinalIgnoreCase);
		// The verb and the trailing amount are optional, and the name is lazy, so a final number
		// goes to the amount. "buy shovel 3" gives verb "buy", name "shovel" and amount "3".
		// "info" on its own gives no verb and name "info", because a verb needs whitespace after
		// it.
		ProductCommand = new(@"^\s*(?:(?<verb>buy|info|route|view)\s+)?(?<name>.+?)(?:\s+(?<amount>[0-9]+))?\s*$", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
		// Each match is a single character that is neither a letter nor a digit in any script,
		// such as the hyphen in "Pro-flashlight" or the space in "Stun grenade".
		ProductKey = new(@"[^\p{L}\p{N}]");
		// Brackets are part of the key, so "[SUITS]" and "SUITS" need separate entries.
		StoreHeadings = new(StringComparer.OrdinalIgnoreCase) {
			["COMPANY STORE"] = "회사 상점",
			["[ITEMS]"] = "[장비]",
			["[VEHICLES]"] = "[차량]",
			["[UNLOCKABLES]"] = "[함선 설비]",
			["[DECORATIONS]"] = "[장식품]",
			["[SUITS]"] = "[의상]",
			["SUITS"] = "의상"
		};
		ScanLabels = new(StringComparer.OrdinalIgnoreCase) {
			["Light Switch"] = "조명 스위치",
			["Terminal"] = "단말기",
			["Brake lever"] = "브레이크 레버",
			["Coil"] = "충전 코일",
			["Training manual"] = "교육 지침서",
			["Door control"] = "출입문 제어 장치",
			["Quota"] = "할당량",
			["Ship"] = "함선",
			["Clear skies"] = "맑은 하늘",
			["Main entrance"] = "정문",
			["Data chip"] = "데이터 칩",
			["Floppy disc machine"] = "플로피 디스크 기록기",
			["Key"] = "열쇠",
			["Apparatice"] = "장치",
			["Acid storage"] = "산성액 저장소",
			["Acid pump"] = "산성액 펌프",
			["Videotape player"] = "비디오 재생기",
			["Crystal cube"] = "결정 큐브",
			["Fountain"] = "분수대",
			["Ritual table"] = "의식 제단",
			["Well of blood"] = "피의 우물",
			["Cavil's keycard"] = "캐빌의 키카드",
			["Log translator"] = "기록물 판독기",
			["Broken bridge"] = "부서진 다리"
		};
		// This pattern runs per line. It captures an optional indent, a "* " bullet and leading
		// tags, then a name that stops before any tags followed by "(-20%", "20%", "$" plus a
		// digit, or the line end. "* Shovel  $30" gives prefix "* " and name "Shovel". A name can
		// never contain "<".
		StoreLine = new(@"(?m)^(?<prefix>[ \t]*(?:\* )?(?:<[^>\r\n]+>[ \t]*)*)(?<name>[^<\r\n]+?)(?=[ \t]*(?:<[^>\r\n]+>[ \t]*)*(?:\(?-?\d+%|\$\d|\r?$))");
		// For "* Shovel  //  Price: $30 (20% OFF!)" this gives prefix "* ", name "Shovel", price
		// "$30" and discount " (20% OFF!)". A row without the "// Price:" part does not match.
		VanillaStoreRow = new(@"(?m)^(?<prefix>[ \t]*(?:\* )?)(?<name>[^\r\n]+?)[ \t]+//[ \t]+Price:[ \t]*(?<price>\$[\d,.]+)(?<discount>[ \t]*\(\d+% OFF!\))?[ \t]*(?=\r?$)");
		// Group 1 keeps the opening parenthesis and the digits. In "(20% OFF!)" it captures "(20",
		// so only the words after the percent sign are outside the group.
		VanillaStoreDiscount = new(@"(\(\d+)% OFF!\)");
		// The Ordinal comparer means both case and the trailing count must match exactly. "Boombox
		// 1x" matches, but "boombox 1x" or "Boombox 2x" does not.
		RecipeNames = new(StringComparer.Ordinal) {
			["Operating panel 1x"] = "조작 패널 1x",
			["Triangulation device 2x"] = "삼각측량 장치 2x",
			["Double-barrel shotgun 1x"] = "쌍열 산탄총 1x",
			["Shotgun shell 4x"] = "산탄총 탄약 4x",
			["Adrenaline stim 2x"] = "아드레날린 주사 2x",
			["Health stim 2x"] = "회복 주사 2x",
			["Pulatrum spore emitter 2x"] = "풀라트럼 포자 방출기 2x",
			["Boombox 1x"] = "붐박스 1x",
			["Advanced flashlights 2x"] = "강화형 손전등 2x",
			["Fog reducer 1x"] = "안개 제거기 1x",
			["Radar booster 1x"] = "레이더 부스터 1x",
			["Action figure 1x"] = "액션 피규어 1x",
			["Weed killer 1x"] = "제초제 1x",
			["De-weed 1x"] = "고속 제초제 1x",
			["Pesticide sprinkler 1x"] = "살충제 분사기 1x",
			["Fabricated key 12x"] = "제작 열쇠 12x",
			["Blank floppy disc 1x"] = "빈 플로피 디스크 1x",
			["Single-barrel shotgun 1x"] = "단열 산탄총 1x"
		};
		// CraftingText uses the default comparer, so matching is case-sensitive. The "> Fabricate
		// item y/n?" key includes its leading marker.
		CraftingText = new() {
			["Plastic stock"] = "플라스틱 소재",
			["Steel"] = "강철",
			["Circuit boards"] = "회로 기판",
			["Copper wiring"] = "구리 배선",
			["Lithium"] = "리튬",
			["Rubber"] = "고무",
			["Cables"] = "케이블",
			["Chemicals"] = "화학 물질",
			["Processed materials"] = "가공 재료",
			["> Fabricate item y/n?"] = "> 이 물품을 제작할까요? (Y/N)",
			["Not enough resources"] = "재료 부족"
		};
		// The "Location: " key ends with a space, and its Korean value keeps that space.
		RouteDiscoveryText = new() {
			["Route Discovered!"] = "항로 발견!",
			["Location: "] = "목적지: "
		};
		// This runs after StoreNames, Names, ProductCommand, ProductKey, StoreHeadings,
		// ScanLabels, the store-row patterns, RecipeNames, CraftingText and RouteDiscoveryText are
		// built. Every field assigned further down is still null during this call.
		StoreProductKeys = CreateStoreProductKeys();
		// The Dictionary constructor copies the returned table into a new case-insensitive map. If
		// two keys differ only in case, it throws, and the whole type fails to initialize.
		CustomSuitNames = new(ReadTerminalTable("SuitNames.tsv"), StringComparer.OrdinalIgnoreCase);
		// Default, case-sensitive keys include their final punctuation. One routing question is
		// keyed with the Korean place name already inside it, so it only matches text where that
		// name was replaced earlier. Its English-named twin maps to a sentence that keeps the
		// English name.
		TerminalResponses = new() {
			["Welcome to the FORTUNE-9 OS"] = "FORTUNE-9 OS에 오신 것을 환영합니다.",
			["Courtesy of the Company"] = "회사 제공",
			["Type \"Help\" for a list of commands."] = "명령어 목록을 보려면 HELP를 입력하세요.",
			["To see the list of moons the autopilot can route to."] = "항로를 설정할 수 있는 행성 목록을 표시합니다.",
			["To see the company store's selection of useful items."] = "회사 상점에서 판매하는 상품을 표시합니다.",
			["To see the list of wildlife on record."] = "기록된 생물 목록을 표시합니다.",
			["To access objects placed into storage."] = "보관함에 넣은 물품을 확인합니다.",
			["To see the list of other commands"] = "기타 명령어 목록을 표시합니다.",
			["Other commands:"] = "기타 명령어:",
			[">SWITCH [Player name]"] = ">SWITCH [플레이어 이름]",
			[">PING [Radar booster name]"] = ">PING [레이더 부스터 이름]",
			[">TRANSMIT [message]"] = ">TRANSMIT [메시지]",
			["To toggle on AND off the main monitor's map cam"] = "메인 모니터의 지도 카메라를 켜거나 끕니다.",
			["To switch view to a player on the main monitor"] = "메인 모니터에서 지정한 플레이어의 화면으로 전환합니다.",
			["To make a radar booster play a noise."] = "지정한 레이더 부스터에서 소리를 냅니다.",
			["To transmit a message with the signal translator"] = "신호 해석기로 메시지를 전송합니다.",
			["To scan for the number of items left on the current planet."] = "현재 행성에 남아 있는 물품 수를 확인합니다.",
			["Welcome to the exomoons catalogue."] = "행성 목록입니다.",
			["To route the autopilot to a moon, use the word ROUTE."] = "항로를 설정하려면 ROUTE와 행성 이름을 입력하세요.",
			["To learn about any moon, use INFO."] = "행성 정보를 보려면 INFO와 행성 이름을 입력하세요.",
			["Unable to route the ship currently. It must be in orbit around a moon to route the autopilot."] = "지금은 항로를 설정할 수 없습니다. 함선이 행성 궤도에 있어야 합니다.",
			["Use the main lever at the front desk to enter orbit."] = "전방 조종석의 레버를 당겨 궤도로 올라가세요.",
			["The autopilot ship is already orbiting this moon!"] = "이미 이 행성의 궤도를 돌고 있습니다!",
			["You can't route to another moon during the challenge."] = "도전 중에는 다른 행성으로 이동할 수 없습니다.",
			["Do you want to route the autopilot to 회사 건물?"] = "회사 건물로 항로를 설정하시겠습니까?",
			["Do you want to route the autopilot to the Company building?"] = "The Company building(으)로 항로를 설정하시겠습니까?",
			["Do you want to eject all crew members, including yourself? You must be in orbit around a moon."] = "본인을 포함한 모든 승무원을 방출하시겠습니까? 함선이 행성 궤도에 있어야 합니다.",
			["Please CONFIRM or DENY."] = "CONFIRM 또는 DENY를 입력하세요.",
			["Please enjoy your flight."] = "편안한 비행 되십시오.",
			["Good luck."] = "행운을 빕니다.",
			["This item is not in stock!"] = "이 상품은 현재 재고가 없습니다!",
			["There was no action supplied with the word."] = "실행할 명령어가 입력되지 않았습니다.",
			["There was no object supplied with the action, or your word was typed incorrectly or does not exist."] = "명령 대상이 없거나 입력한 이름을 찾을 수 없습니다.",
			["You cannot purchase items until it arrives."] = "배송이 완료된 뒤에 상품을 구매할 수 있습니다.",
			["Our contractors enjoy fast, free shipping while on the job! Any purchased items will arrive hourly at your approximate location."] = "근무 중에는 빠른 무료 배송이 제공됩니다! 구매한 물품은 매시간 현재 위치 부근으로 배송됩니다.",
			["SHIP UPGRADES:"] = "함선 설비:",
			["The selection of ship decor rotates per-quota. Be sure to check back next week:"] = "할당량 갱신 때마다 판매 장식품이 바뀝니다. 다음 주에 다시 확인하세요."
		};
		// Several keys are composite format strings. A value may reorder or drop placeholders:
		// "{0}% OFF {1}" becomes "{1} {0}% 할인", and the "{0} SALE{1}" value leaves out {1}.
		// string.Format ignores arguments that are not used, and "{0} Day Left" and "{0} Days
		// Left" share one value.
		StatusText = new(StringComparer.Ordinal) {
			["AVERAGE SCRAP:"] = "일평균 스크랩:",
			["COMPANY RATE:"] = "회사 매입률:",
			["LANDED ON"] = "착륙 중",
			["ORBITING"] = "궤도 비행 중",
			["SHIP SCRAP:"] = "함선 스크랩:",
			["${0}\n({1} ITEMS)"] = "${0}\n({1}개)",
			["{0} ITEMS\n{1}"] = "{0}개\n{1}",
			["(PENDING)"] = "(대기 중)",
			["SCRAP LEFT:"] = "남은 스크랩:",
			["NO EXTERNAL SCRAP DETECTED"] = "함선 밖\n스크랩 없음",
			["OVERTIME ESTIMATE:"] = "예상 초과 달성 보너스:",
			["SOLD SCRAP:"] = "판매한 스크랩:",
			["DAY'S PROFIT:\n${0}"] = "오늘 수익:\n${0}",
			["TIME:"] = "시간:",
			["TIME:\n(PENDING)"] = "시간:\n(대기 중)",
			["WEATHER:"] = "날씨:",
			["{0}% OFF {1}"] = "{1} {0}% 할인",
			["NO SALES TODAY"] = "오늘 할인 없음",
			["{0} SALE{1}:\n{2}"] = "할인 상품 {0}개:\n{2}",
			["CREDITS:"] = "크레딧:",
			["DOOR POWER:"] = "출입문 전력:",
			["DAY {0}"] = "{0}일차",
			["QUOTA {0}"] = "할당량 {0}회차",
			["TOTAL DEATHS:"] = "누적 사망:",
			["{0} DAY{1} WITHOUT DEATHS"] = "무사망 {0}일",
			["ZERO DEATHS (YET)"] = "현재까지 사망 없음",
			["SAFE"] = "안전",
			["WARNING"] = "주의",
			["HAZARDOUS"] = "위험",
			["DANGEROUS"] = "매우 위험",
			["LETHAL"] = "치명적",
			["DANGER LEVEL:"] = "위험도:",
			["PLAYER HEALTH:"] = "팀원 체력:",
			["\n\n{0}PAGE {1} OF {2}"] = "\n\n{0}{1}/{2} 페이지",
			["PLAYERS ALIVE:"] = "생존자:",
			["{0} Day Left"] = "{0}일 남음",
			["{0} Days Left"] = "{0}일 남음",
			["{0} lb"] = "{0} 파운드",
			["Ship leaving in one hour"] = "1시간 후 함선 이륙",
			["({0}/{1} Votes)"] = "(투표 {0}/{1})",
			["(Spectating: "] = "(관전: ",
			["Overtime bonus: ${0}"] = "초과 달성 보너스: ${0}",
			["WARNING! Please return by "] = "경고! 다음 시각까지 복귀하세요: ",
			[". A vote has been cast, and the autopilot ship will leave early."] = ". 투표 결과에 따라 함선이 자동으로 조기 이륙합니다.",
			["ALERT! The ship has reached full carrying capacity and cannot leave until items are removed!"] = "경고! 함선이 가득 찼습니다. 물건을 내려야 이륙할 수 있습니다.",
			["Tell autopilot ship to leave early : [R-trigger] (Hold)"] = "조기 이륙 투표: [R-trigger] 길게 누르기",
			["TIP!: Hold [R-Trigger] to vote for the autopilot ship to leave early."] = "팁! [R-Trigger]을 길게 눌러 조기 이륙에 투표하세요.",
			["Tell autopilot ship to leave early : [RMB] (Hold)"] = "조기 이륙 투표: [RMB] 길게 누르기",
			["Voted for ship to leave early"] = "조기 이륙 투표 완료",
			["TIP!: Hold [RMB] to vote for the autopilot ship to leave early."] = "팁! [RMB]을 길게 눌러 조기 이륙에 투표하세요."
		};
		// Spellings with and without spaces, such as "DustClouds" and "Dust Clouds", are separate
		// keys. "None" and "Clear" both map to the same word.
		WeatherNames = new(StringComparer.OrdinalIgnoreCase) {
			["Earthquakes"] = "지진",
			["None"] = "맑음",
			["Clear"] = "맑음",
			["DustClouds"] = "먼지 구름",
			["Dust Clouds"] = "먼지 구름",
			["Foggy"] = "안개",
			["Rainy"] = "비",
			["Flooded"] = "침수",
			["Stormy"] = "폭풍",
			["Eclipsed"] = "일식",
			["Hurricane"] = "허리케인",
			["Forsaken"] = "버려짐",
			["Hallowed"] = "성화",
			["Minefield"] = "지뢰밭"
		};
		// The pattern is anchored at the start of the string. The heading group takes the label,
		// the colon and an optional line break, and the name group takes the rest of that line.
		// "Orbiting: 7-Alpha" gives name "7-Alpha". The Korean StatusText labels are accepted too,
		// so text whose heading was already replaced still yields the name.
		MonitorMoonHeading = new(@"\A(?<heading>[ \t]*(?:Orbiting|Landed on|궤도 비행 중|착륙 중):[ \t]*(?:\r?\n[ \t]*)?)(?<name>[^\r\n]+)", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
		LandingRiskNames = new(StringComparer.OrdinalIgnoreCase) {
			["Safe"] = "안전",
			["I see you"] = "네가 보인다",
			["QUACK"] = "꽥",
			["B.. for Bees"] = "B… 벌의 B"
		};
		// Ordinal keys keep their exact spacing and line breaks, so "Goodbye" and "Goodbye\n" are
		// different entries. The keys with gaps in them must match character for character.
		DistressSignalText = new(StringComparer.Ordinal) {
			["!!!WARNING!!!"] = "!!!경고!!!",
			["Ship receiving data..."] = "함선 데이터 수신 중...",
			["Distress signal received:"] = "조난 신호 수신:",
			["This is an automated message"] = "자동 발신 메시지입니다.",
			["Autopilot ship in critical condition"] = "자동항법 함선 상태 위급",
			["Crew status:"] = "승무원 상태:",
			["Autopilot status:"] = "자동항법 상태:",
			["Navigation status:"] = "항법 상태:",
			["Unresponsive"] = "응답 없음",
			["This ship requires immediate assistance"] = "이 함선은 즉각적인 지원이 필요합니다.",
			["AUTOPILOT SHIP ON COLLISION COURSE"] = "경고: 자동항법 함선 충돌 경로 진입",
			["ESTIMATED TIME BEFORE IMPACT:"] = "충돌까지 남은 예상 시간:",
			["29 DAYS"] = "29일",
			["29 HELP"] = "29 살려 줘",
			["Save us"] = "우릴 구해 줘",
			["He's crazy"] = "그 사람 미쳤어",
			["Don't trust him\n"] = "그 사람을 믿지 마\n",
			["Irreversible damage approaches"] = "돌이킬 수 없는 피해가 임박했습니다.",
			["ABANDON ALL HOPE"] = "모든 희망을 버려라",
			["Please"] = "제발",
			["All hope is lost"] = "이제 희망은 없어",
			["You abandoned us"] = "너희가 우릴 버렸어",
			["No one is coming"] = "아무도 오지 않아",
			["No one can hear us"] = "아무도 우리 목소리를 듣지 못해",
			["Why"] = "왜",
			["This is the end"] = "이제 끝이야",
			["Hide\n"] = "숨어\n",
			["- DAYS"] = "- 일",
			["GOD IS DEAD"] = "신은 죽었다",
			["Goodbye"] = "안녕",
			["Always someone watching from above"] = "위에선 언제나 누군가 보고 있어",
			["Once we're dust"] = "우리가 먼지가 되고 나면",
			["The end is near"] = "끝이 다가온다",
			["Est mat d im act l cat on: \n132-Trite"] = "충  예  지  :\n132-Trite",
			["C llision imp ct in # ho rs"] = "충  까지 #시  남음",
			["Pr pare for des ruction"] = "파  에 대비하라",
			["A andon h pe"] = "희  을 버려라",
			["Th re is no retu n"] = "돌아갈 수  어",
			["god ab ndoned us"] = "신이 우릴 버  다",
			["You have forsaken us\n"] = "너희가 우릴 저버렸어\n",
			["Goodbye\n"] = "안녕\n"
		};
		// Leading spaces are part of several Ordinal keys, so a line only matches with the same
		// indentation.
		OldredScreenText = new(StringComparer.Ordinal) {
			["      BG IG, A System-Act Ally"] = "      BG IG, System-Act의 동반자",
			["      Copyright (C) 2084-2108, Halden Electronics Inc."] = "      저작권 (C) 2084-2108, Halden Electronics Inc.",
			["CPU Type      :     BORSON 300 CPU at 2500 MHz"] = "CPU 유형      :     BORSON 300 CPU / 2500 MHz",
			["Memory test  :      4521586K OK"] = "메모리 검사  :      4521586K 정상",
			["Boot Distributioner Application v0.04"] = "부팅 프로그램 Distributioner v0.04",
			["Copyright (C) 2107 Distributioner"] = "저작권 (C) 2107 Distributioner",
			["    Detecting Sting X ROM"] = "    Sting X ROM 감지 중",
			["    Detecting Web LNV Extender"] = "    Web LNV Extender 감지 중",
			["    Detecting Heartbeats OK"] = "    심박 감지 정상",
			["UTGF Device Listening..."] = "UTGF 장치 신호 대기 중...",
			["Body   ID   Neural   Device Class"] = "본체   ID   신경 ID   장치 등급",
			["Detecting difficulties..."] = "문제 감지 중...",
			["Running reboot diagnostic..."] = "재시작 진단 중...",
			["UNABLE TO START."] = "시작할 수 없습니다.",
			["PLEASE FIX ISSUES"] = "문제를 해결하십시오.",
			["I BELIEVE IN YOU"] = "난 널 믿어",
			["I promise that "] = "약속할게. ",
			["I'm going."] = "갈 거야.",
			["I'm not staying there"] = "거기 남지 않을 거야",
			["I promise that."] = "약속할게.",
			["I"] = "난"
		};
		BerunahCutsceneText = new() {
			["I was there"] = "나는 거기에 있었다",
			["Whispering in the shadows"] = "그림자 속에서 속삭이며",
			["It only took one weak mind"] = "나약한 정신 하나면 충분했다",
			["I sought to become all"] = "나는 모든 것이 되고자 했다",
			["To feel the universe"] = "우주를 느끼고",
			["To bend it to my will"] = "내 뜻대로 굴복시키고",
			["To tear the weak apart"] = "약한 자들을 찢어발기고",
			["To rid it of inferior beings"] = "열등한 존재들을 우주에서 지워 버리고자 했다",
			["They were no more"] = "그들은 고작",
			["Than a grain of sand on the beach of time"] = "시간의 해변에 놓인 모래 한 알에 불과했다",
			["I am complete"] = "나는 완전해졌다",
			["The universe was always mine"] = "우주는 처음부터 내 것이었다",
			["To conquer"] = "내가 정복할 곳이었다"
		};
		ReportLabels = new(StringComparer.OrdinalIgnoreCase) {
			["Performance Report"] = "성과 보고서",
			["Notes"] = "특이 사항",
			["Notes:"] = "특이 사항:",
			["Deceased"] = "사망자",
			["Missing"] = "실종자",
			["Collected:"] = "회수량:",
			["Grade:"] = "등급:",
			["Scrap Lost"] = "잃어버린 스크랩",
			["All Dead"] = "전원 사망"
		};
		// Keys ignore case. "view monitor" and "view" are separate entries, so the two-word form
		// has its own value.
		TerminalCommands = new(StringComparer.OrdinalIgnoreCase) {
			["help"] = "도움말", ["moons"] = "위성", ["store"] = "상점", ["bestiary"] = "생물도감", ["storage"] = "보관함",
			["other"] = "기타", ["sigurd"] = "시거드", ["view monitor"] = "모니터 보기", ["view"] = "보기", ["scan"] = "스캔",
			["switch"] = "전환", ["ping"] = "핑", ["flash"] = "섬광", ["transmit"] = "전송", ["route"] = "항로",
			["info"] = "정보", ["buy"] = "구매", ["confirm"] = "확인", ["deny"] = "취소", ["eject"] = "방출",
			["preview"] = "미리보기", ["sort"] = "정렬", ["filter"] = "필터"
		};
		// No IgnoreCase is set, so only uppercase words match. The lookarounds reject letters or
		// digits on either side, so "REVIEW" is not a hit. "VIEW MONITOR" is listed before "VIEW",
		// so that phrase matches as one whole match.
		CommandLabels = new(@"(?<![A-Za-z0-9])(?:VIEW MONITOR|HELP|MOONS|STORE|BESTIARY|STORAGE|OTHER|SIGURD|VIEW|SCAN|SWITCH|PING|FLASH|TRANSMIT|ROUTE|INFO|BUY|CONFIRM|DENY|EJECT|PREVIEW|SORT|FILTER)(?![A-Za-z0-9])");
		// This matches a command only inside double quotes, in any case. For "\"Transmit\"" the
		// command group is "Transmit".
		CommandInQuotes = new("\"(?<command>transmit|switch|ping|flash|view|info|help|confirm|deny)\"", RegexOptions.IgnoreCase);
		// Multiline lets "^\s*PLANET:" match at the start of any line. Any single alternative is
		// enough for a match, and "locked\\." needs a literal period.
		MoonPage = new("exomoons catalogue|MOONS CATALOGUE|The cost to route to |Routing autopilot to |CONFIRM ROUTE|currently headed to:|Route to .+ is currently locked\\.|Do you want to route the autopilot|^\\s*PLANET:", RegexOptions.IgnoreCase | RegexOptions.Multiline);
		// Lookbehinds limit each match to the weather word alone. The three forms are a word in
		// parentheses, as in "(Rainy)", a word between "currently " and " on this moon", and a
		// word after "WEATHER:" plus 1 to 32 spaces or tabs. "locked" is accepted only in the
		// parenthesized form, and "dust ?clouds" takes the word with or without one space.
		MoonWeather = new(@"(?<=\()(?:mild weather|none|clear|rainy|stormy|foggy|flooded|eclipsed|dust ?clouds|locked)(?=\))|(?<=currently )(?:mild weather|none|clear|rainy|stormy|foggy|flooded|eclipsed|dust ?clouds)(?= on this moon)|(?<=WEATHER:[ \t]{1,32})(?:mild weather|none|clear|rainy|stormy|foggy|flooded|eclipsed|dust ?clouds)\b", RegexOptions.IgnoreCase);
		// Every word MoonWeather can match has a key here, whatever its case, including both "dust
		// clouds" and "dustclouds". The earthquake, minefield and hurricane keys are not covered
		// by that pattern.
		WeatherLabels = new(StringComparer.OrdinalIgnoreCase) {
			["mild weather"] = "맑음", ["none"] = "맑음", ["clear"] = "맑음", ["rainy"] = "비", ["stormy"] = "폭풍", ["foggy"] = "안개",
			["flooded"] = "침수", ["eclipsed"] = "일식", ["dust clouds"] = "먼지 구름", ["dustclouds"] = "먼지 구름", ["locked"] = "잠김", ["earthquake"] = "지진", ["earthquakes"] = "지진", ["minefield"] = "지뢰밭", ["hurricane"] = "허리케인"
		};
		// Keys mix internal flow names with display names, such as "Grand Armory" and
		// "GrandArmoryFlow", which map to the same label.
		SimulationDungeonNames = new(StringComparer.OrdinalIgnoreCase) {
			["AquaticDungeonFlow"] = "아틀란티스 성채", ["CarnivalFlow"] = "카니발", ["LabFlow"] = "드레드랩",
			["ExpandedFacility"] = "확장 시설", ["Level3ButCoolFlowRenewed"] = "확장 폐광", ["FracturedComplexFlow"] = "파손된 단지",
			["Grand Armory"] = "대형 무기고", ["GrandArmoryFlow"] = "대형 무기고", ["GreenhouseFlow"] = "온실",
			["MuseumInteriorFlow"] = "미술관", ["DeepSewersFlow"] = "깊은 하수도", ["SpookyManorFlow"] = "음산한 저택",
			["RubberRoomsFlow"] = "고무벽 격리실", ["Toy Store"] = "장난감 가게"
		};
		// This captures the rest of the line after "Simulating arrival to " as the planet.
		// "Simulating arrival to 7-Alpha" gives "7-Alpha".
		SimulationDestination = new(@"(?m)^Simulating arrival to (?<planet>[^\r\n]+)");
		// This matches only lines that start with "* " and contain whitespace followed by "//".
		// The name ends before that whitespace, so "* Foo  // 30" gives "Foo".
		SimulationStructure = new(@"(?m)^\* (?<name>[^\r\n]+?)(?=[ \t]+//)");
		WesleyTerminalLines = ReadTerminalTable("WesleyTerminalLines.tsv");
		// Each non-blank line splits into indent, text and trailing blanks. "  Hello  " gives
		// leading "  ", text "Hello" and trailing "  ". Lines made only of whitespace do not
		// match, because the text group must start with a non-space character.
		TerminalLine = new(@"(?m)^(?<leading>[ \t]*)(?<text>\S[^\r\n]*?)(?<trailing>[ \t]*)(?=\r?$)");
		LguLayoutTags = new(@"<[^>\r\n]+>");
		// Without Multiline, ^ and $ bound the whole input, so it must be a single line. "Foo
		// ●●○○  $300" gives name "Foo", levels "●●○○" and price "$300". The price column also
		// accepts "300$" and the max-level markers, with tags around either column allowed.
		LguMenuColumns = new(@"^(?<name>.+?)\s+(?<levels>(?:<[^>]+>)*[○●◯◉◎◌★☆■□]+(?:</[^>]+>)*)\s+(?<price>(?:<[^>]+>)*(?:\$[\d,]+|[\d,]+\$|최대\s*레벨!|MAX(?:IMUM)?\s*LEVEL).*?)$");
		// This matches a line that holds only "> LATEGAME" or "> LATEGAME UPGRADES", in any case,
		// and captures its indent.
		LguHelpHeading = new(@"^(?<indent>[ \t]*)>[ \t]*LATEGAME(?:[ \t]+UPGRADES)?[ \t]*(?=\r?$)", RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.CultureInvariant);
		LethalSnapControlText = new(ReadTerminalTable("LethalSnapControlText.tsv"), StringComparer.OrdinalIgnoreCase);
		// The lore indexes and the node registry start empty here.
		LoreByAsset = new(StringComparer.OrdinalIgnoreCase);
		LoreByEnglishTitle = new(StringComparer.OrdinalIgnoreCase);
		RegisteredLore = new();
		// Per line, this captures the indent with an optional "* " or "scanID #12: " marker, a
		// title that stops before any ";", and a tail with an optional "(NEW)" or Korean new
		// marker plus everything from ";" on. "* Log 1 (NEW)" gives lead "* ", title "Log 1" and
		// tail " (NEW)".
		LoreListLine = new(@"^(?<lead>[ \t]*(?:\*[ \t]+|scanID #[ \t]*\d+:[ \t]*)?)(?<title>[^;\r\n]+?)(?<tail>(?:[ \t]+\((?:NEW|새 기록)\))?(?:;[^\r\n]*)?[ \t]*)(?=\r?$)", RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.CultureInvariant);
		WesleyStoryLogTitles = ReadTerminalTable("WesleyStoryLogTitles.tsv");
		WesleyInteractionNames = new(ReadTerminalTable("WesleyInteractionText.tsv"), StringComparer.OrdinalIgnoreCase);
		// This matches a bracketed key hint at the very end, with an optional colon in front. For
		// "Open : [E]" the suffix is " : [E]". The lookahead skips counters such as "[2/5]".
		InteractionKeySuffix = new(@"(?<suffix>[ \t]*:?[ \t]*\[(?!\d+[ \t]*/)[^\]\r\n]+\][ \t]*)\z");
		// This matches a counter at the end with at least one space before it. "Insert [1/3]"
		// gives " [1/3]", and "(1/3)" works the same way.
		InteractionProgressSuffix = new(@"(?<suffix>[ \t]+(?:\(\d+/\d+\)|\[\d+/\d+\]))\z");
		// The whole string must be one of the three actions, whitespace, then digits. "Spawn wave
		// 10" gives action "Spawn wave" and number "10", while "Insert 2 [E]" does not match.
		NumberedInteraction = new(@"\A(?<action>Insert|Floor|Spawn wave)[ \t]+(?<number>\d+)\z", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
		WesleyScanLabels = new(ReadTerminalTable("WesleyScanText.tsv"), StringComparer.OrdinalIgnoreCase);
		// Several aliases share one value, such as "Dog" and "MouthDog", or "Forest giant" and
		// "ForestGiant".
		ScanEntityAliases = new(StringComparer.OrdinalIgnoreCase) {
			["SCP-096 Shy Guy"] = "SCP-096 수줍은 남자", ["Contaminated Snare flea"] = "오염된 올가미 벼룩", ["Cadaver monstrosity"] = "시체꽃 괴물",
			["Assimilation tendrils"] = "동화 촉수", ["Bracken?"] = "우주 브래켄?", ["void-head"] = "공허의 머리", ["Landmine"] = "지뢰",
			["Turret"] = "포탑", ["Masked"] = "가면 쓴 자", ["Ghost girl"] = "유령 소녀", ["Dog"] = "눈 없는 개", ["MouthDog"] = "눈 없는 개",
			["Forest giant"] = "숲지기", ["Crawler"] = "썸퍼", ["Blob"] = "하이그로디어", ["Puffer"] = "포자 도마뱀",
			["Flower man"] = "브래켄", ["Red bees"] = "회로 벌", ["Baboon duck"] = "개코원숭이 오리",
			["BlackwhiteConfetbees"] = "흑백 색종이 벌", ["Black and white confetbees"] = "흑백 색종이 벌",
			["Butler Bees"] = "집사 벌", ["Disturbed masked"] = "불안의 가면을 쓴 자",
			["Dirty disturbed masked"] = "때 묻은 불안의 가면을 쓴 자", ["Gold disturbed masked"] = "황금 불안의 가면을 쓴 자",
			["Docile Locust Bees"] = "온순한 메뚜기벌", ["Red Locust Bees"] = "붉은 메뚜기벌", ["Emma"] = "엠마",
			["ForestGiant"] = "숲지기", ["GiantKiwi"] = "거대 키위새", ["Key wielding Nutcracker"] = "열쇠를 든 호두까기 인형",
			["RunningLasso"] = "달리는 올가미", ["Skinned Crawler"] = "가죽이 벗겨진 썸퍼"
		};
		WesleySceneLabels = ReadTerminalTable("WesleySceneText.tsv");
		// The default comparer is case-sensitive, and the first key includes its line break and
		// two tabs, so it matches only that exact text.
		PlacementLabels = new() {
			["CustomStoryLogs Placement Tool\nAlt+L: Toggle Menu\t\tAlt+K: Toggle Edit"] = "스토리 로그 배치 도구\nAlt+L: 메뉴 열기/닫기\t\tAlt+K: 편집 모드 전환",
			["Moon"] = "위성", ["Position"] = "위치", ["Rotation"] = "회전", ["Save to Json"] = "JSON으로 저장", ["Enter text..."] = "입력…"
		};
		WesleyTextureMaterials = ReadTextureRegistry();
		// TranslatedTextures starts empty and compares keys with exact case.
		TranslatedTextures = new(StringComparer.Ordinal);
		VanillaMenuLabels = new(ReadTerminalTable("VanillaMenuText.tsv"), StringComparer.OrdinalIgnoreCase);
		// A leading ">" or "[" is required. "> Host" gives label "Host", and "[ Resume ]" gives
		// lead "[ ", label "Resume" and tail " ]". The closing bracket is optional, so "[Resume"
		// also matches.
		MenuDecoratedLabel = new(@"\A(?<lead>>[ \t]*|\[[ \t]*)(?<label>[^]\r\n]+?)(?<tail>[ \t]*\]?)\z");
		// The first version group is lazy, so it ends at the first " while you are on version".
		// "…version 50 while you are on version 49." gives "50" and "49".
		MenuVersionMismatch = new(@"\AThe server host is playing on version (.+?) while you are on version (.+?)\.\z");
		// "Players: 3 / 4" gives "3 / 4", with the spacing around the slash kept.
		MenuPlayerCount = new(@"\APlayers:[ \t]*(\d+[ \t]*/[ \t]*\d+)\z");
		// "$1,200 Collected" gives "$1,200". There must be exactly one space before "Collected".
		MenuCollectedScore = new(@"\A(\$[\d,.]+) Collected\z");
		// "Do you want to delete File 2?" gives "2".
		MenuDeleteFile = new(@"\ADo you want to delete File (\d+)\?\z");
		VanillaSettingsDropdowns = new(StringComparer.Ordinal) { "FullscreenMode", "FramerateCap", "TerrainDetail", "MotionBlur", "PixelRes" };
		VanillaGameplayLabels = new(ReadTerminalTable("VanillaGameplayText.tsv"), StringComparer.OrdinalIgnoreCase);
		DeathReasons = new(StringComparer.OrdinalIgnoreCase) {
			["Unknown"] = "불명", ["Bludgeoning"] = "둔기 타격", ["Gravity"] = "추락", ["Blast"] = "폭발", ["Strangulation"] = "목 졸림",
			["Suffocation"] = "질식", ["Mauling"] = "생물의 공격", ["Gunshots"] = "총상", ["Crushing"] = "압사", ["Drowning"] = "익사",
			["Abandoned"] = "버려짐", ["Electrocution"] = "감전", ["Kicking"] = "발길질", ["Burning"] = "화상", ["Stabbing"] = "자상", ["Fan"] = "환풍기", ["Inertia"] = "충돌", ["Snipping"] = "절단", ["Scratching"] = "할퀴임"
		};
		GameplayRankNames = new(StringComparer.OrdinalIgnoreCase) {
			["Intern"] = "인턴", ["Part-timer"] = "시간제 직원", ["Employee"] = "직원", ["Leader"] = "팀장", ["Boss"] = "관리자"
		};
		// The greedy group runs to the last quote before the end, so "Found journal entry: 'It's
		// late'" gives "It's late", inner apostrophe included.
		NewJournalNotice = new(@"\AFound journal entry: '(.+)'\z");
		// This matches every non-empty line and splits off an indent and optional "* " bullet from
		// the body. "* Foo" gives lead "* " and body "Foo".
		GameplayReportLine = new(@"(?m)^(?<lead>[ \t]*(?:\*[ \t]+)?)(?<body>[^\r\n]+)");
		// The line break must be a single "\n". "HIGH FEVER DETECTED!\nREACHING 104.5°F" gives
		// "104.5", and "\r\n" text would not match.
		FeverStatus = new(@"\AHIGH FEVER DETECTED!\nREACHING (.+?)°F\z");
		// Only the exact three-line layout, including the blank line, matches. Group 1 is the
		// integer percentage.
		FilterStatus = new(@"\AHEALTH RISK!\nAir filter overwhelmed by particulates;\n\nFilter quality: (\d+)%\z");
		WesleyFilterBlockage = new(@"\AHEALTH RISK!\n\nForeign matter in the air filter\n\nFilter blockage: (\d+)%\z");
		// "3 uses left" gives "3". The wording is fixed, so "1 use left" does not match.
		WesleyItemUses = new(@"\A(\d+) uses left\z");
		// "Random seed: -42" gives "-42". A minus sign is allowed, and digit grouping is not.
		DisplayedSeed = new(@"\ARandom seed: (-?\d+)\z");
		// The discount part needs a minus sign. "* Shovel   (-20%)" gives prefix "* ", name
		// "Shovel" and discount "   (-20%)". Without a discount, the lazy name stretches to the
		// end of the input.
		FormatterStoreCell = new(@"^(?<prefix>(?:\* )?(?:<[^>]+>[ \t]*)*)(?<name>.*?)(?<discount>[ \t]+(?:<[^>]+>[ \t]*)*\(?-\d+%.*)?$");
		FormatterTags = new(@"<[^>\r\n]+>");
		// The whole string must be one or more "-", "─" or "═" characters. An empty string does
		// not match.
		FormatterDivider = new(@"^[-─═]+$");
		// The three alternatives cover every character, so successive matches split a string into
		// consecutive runs of tags, plain text, and a lone "<" that is never closed. "a<b>c" gives
		// "a", "<b>" and "c", and "x<y" gives "x", "<" and "y".
		BaconTextRuns = new(@"<[^>]*>|[^<]+|<");
		BaconSettingValues = new(StringComparer.OrdinalIgnoreCase) {
			["Original"] = "기본", ["Amber"] = "호박색", ["Ice"] = "얼음색", ["Company"] = "회사", ["Vapor"] = "분홍/보라",
			["Mono"] = "흑백", ["Modern"] = "현대식", ["Compact"] = "작게", ["Retro"] = "복고풍", ["Classic"] = "기존 방식",
			["Normal"] = "보통", ["High"] = "높음", ["Max"] = "최대"
		};
		// Entries follow the order current, base, minimum and maximum size.
		RenderFontSizeFields = new[] { AccessTools.Field(typeof(TMP_Text), "m_fontSize"), AccessTools.Field(typeof(TMP_Text), "m_fontSizeBase"), AccessTools.Field(typeof(TMP_Text), "m_fontSizeMin"), AccessTools.Field(typeof(TMP_Text), "m_fontSizeMax") };
		ReducedFontRenders = new();
		// Keys ignore case, so "Price" and "price" find the same entry.
		TerminalUtilsOptions = new(StringComparer.OrdinalIgnoreCase) {
			["name"] = "이름",
			["namenumbered"] = "번호와 이름",
			["price"] = "가격",
			["weather"] = "날씨",
			["difficulty"] = "난이도",
			["constellation"] = "별자리",
			["none"] = "없음",
			["lunar"] = "루나"
		};
	}
}
