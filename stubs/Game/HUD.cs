// Stand-in for the game's HUD, round and time classes (HUDManager, StartOfRound, TimeOfDay):
// each method writes the game's English text into the field that it fills in the game.
using System;
using System.Collections;
using System.Collections.Generic;
using GameNetcodeStuff;
using TMPro;
using UnityEngine;

public partial class HUDManager : NetworkBehaviour
{
    public static HUDManager Instance;
    public TextMeshProUGUI moneyRewardsTotalText, buildModeControlTip, planetInfoHeaderText, planetInfoSummaryText, planetRiskLevelText;
    public TextMeshProUGUI clockNumber, chatText, playerLevelText, totalValueText, moneyRewardsListText, weightCounter;
    public TextMeshProUGUI profitQuotaDaysLeftText, profitQuotaDaysLeftText2, newProfitQuotaText, reachedProfitQuotaBonusText;
    public TextMeshProUGUI holdButtonToEndGameEarlyText, holdButtonToEndGameEarlyVotesText, spectatorTipText, spectatingPlayerText;
    public TextMeshProUGUI[] controlTipLines = new TextMeshProUGUI[0];
    public Animator moneyRewardsAnimator, endgameStatsAnimator, planetIntroAnimator, reachedProfitQuotaAnimator, playersFiredAnimator;
    public Animator HUDAnimator, LoadingScreen, gameOverAnimator, playerLevelBoxAnimator, meteorShowerGraphicAnimator, radiationGraphicAnimator;
    public TMP_InputField chatTextField;
    public RectTransform[] scanElements = new RectTransform[0];
    public Dictionary<RectTransform, ScanNodeProperties> scanNodes = new Dictionary<RectTransform, ScanNodeProperties>();
    public ScrapItemHUDDisplay[] ScrapItemBoxes = new ScrapItemHUDDisplay[0];
    public List<GrabbableObject> itemsToBeDisplayed = new List<GrabbableObject>();
    public EndOfGameStatUIElements statsUIElements = new EndOfGameStatUIElements();
    public int totalScrapScanned;
    int nextBoxIndex;

    void Awake() => Instance = this;
    void Start() { }
    void Update()
    {
        StartOfRound round = StartOfRound.Instance;
        TimeOfDay time = TimeOfDay.Instance;
        string votes = "";
        if (holdButtonToEndGameEarlyText != null)
        {
            if (time.shipLeavingAlertCalled) holdButtonToEndGameEarlyText.text = "Ship leaving in one hour";
            else
            {
                holdButtonToEndGameEarlyText.text = time.votedShipToLeaveEarlyThisRound ? "Voted for ship to leave early"
                    : round.localPlayerUsingController ? "Tell autopilot ship to leave early : [R-trigger] (Hold)" : "Tell autopilot ship to leave early : [RMB] (Hold)";
                votes = string.Format("({0}/{1} Votes)", time.votesForShipToLeaveEarly, round.connectedPlayersAmount + 1 - round.livingPlayers);
            }
            holdButtonToEndGameEarlyVotesText.text = votes;
        }
        if (totalValueText != null && totalScrapScanned > 0) totalValueText.text = string.Format("${0}", totalScrapScanned);
    }
    public bool hudHidden;
    public void HideHUD(bool hide) => hudHidden = hide;
    public void FillEndGameStats(EndOfGameStats stats, int scrapCollected = 0)
    {
        for (int i = 0; i < stats.allPlayerStats.Length && i < statsUIElements.playerNotesText.Length; i++)
        {
            statsUIElements.playerNotesText[i].text = "Notes: \n";
            foreach (string note in stats.allPlayerStats[i].playerNotes) statsUIElements.playerNotesText[i].text += "* " + note + "\n";
        }
    }
    public void ShowPlayersFiredScreen(bool show) => playersFiredAnimator.gameObject.SetActive(show);
    public void SetShipLeaveEarlyVotesText(int votes)
    {
        holdButtonToEndGameEarlyVotesText.text = string.Format("({0}/{1} Votes)", votes, StartOfRound.Instance.connectedPlayersAmount + 1 - StartOfRound.Instance.livingPlayers);
    }
    public void DisplayNewDeadline(int overtimeBonus)
    {
        newProfitQuotaText.text = "$" + TimeOfDay.Instance.profitQuota;
        reachedProfitQuotaBonusText.text = overtimeBonus < 0 ? "" : string.Format("Overtime bonus: ${0}", overtimeBonus);
    }
    public void DisplayDaysLeft(int daysLeft)
    {
        if (daysLeft < 0) return;
        string text = daysLeft == 1 ? string.Format("{0} Day Left", daysLeft) : string.Format("{0} Days Left", daysLeft);
        profitQuotaDaysLeftText.text = text;
        profitQuotaDaysLeftText2.text = text;
    }
    public void DisplaySpectatorVoteTip() => spectatorTipText.text = "TIP!: Hold [RMB] to vote for the autopilot ship to leave early.";
    public void SetSpectatingTextToPlayer(PlayerControllerB playerScript) => spectatingPlayerText.text = "(Spectating: " + playerScript.playerUsername + ")";
    public void UpdateWeightCounter()
    {
        float weight = (float)Math.Round(Math.Clamp(GameNetworkManager.Instance.localPlayerController.carryWeight - 1f, 0f, 100f) * 105f);
        weightCounter.text = string.Format("{0} lb", weight);
    }
    public string SetClock(float timeNormalized, float numberOfHours, bool createNewLine = true)
    {
        int minutes = (int)(timeNormalized * (60f * numberOfHours)) + 360;
        int hour = minutes / 60;
        string amPM = (createNewLine ? "\n" : " ") + (hour < 12 || hour >= 24 ? "AM" : "PM");
        hour = hour > 12 ? hour % 12 : hour;
        string text = hour + ":" + (minutes % 60).ToString("00") + amPM;
        clockNumber.text = text;
        return text;
    }
    public void ChangeControlTip(int toolTipNumber, string changeTo) => controlTipLines[toolTipNumber].text = changeTo;
    public void ChangeControlTipMultiple(string[] allLines, bool holdingItem, Item itemProperties)
    {
        if (holdingItem) controlTipLines[0].text = "Drop " + itemProperties.itemName + " : [G]";
        if (allLines == null) return;
        int first = holdingItem ? 1 : 0;
        for (int i = 0; i < allLines.Length && i + first < controlTipLines.Length; i++) controlTipLines[i + first].text = allLines[i];
    }
    public void UpdateScanNodes(PlayerControllerB playerScript)
    {
        foreach (RectTransform element in scanElements)
        {
            if (!scanNodes.TryGetValue(element, out ScanNodeProperties node)) continue;
            TextMeshProUGUI[] texts = element.GetComponentsInChildren<TextMeshProUGUI>();
            texts[0].text = node.headerText;
            texts[1].text = node.subText;
        }
    }
    public void DisplayCreditsEarning(int creditsEarned, GrabbableObject[] objectsSold, int newGroupCredits)
    {
        string text = "";
        for (int i = 0; i < objectsSold.Length; i++)
            text += string.Format("{0} (${1}) \n", objectsSold[i].itemProperties.itemName, objectsSold[i].scrapValue);
        moneyRewardsListText.text = text;
        moneyRewardsTotalText.text = string.Format("TOTAL: ${0}", creditsEarned);
    }
    public void DisplayNewScrapFound()
    {
        if (itemsToBeDisplayed.Count <= 0) return;
        ScrapItemBoxes[nextBoxIndex].headerText.text = itemsToBeDisplayed[0].itemProperties.itemName + " collected!";
        ScrapItemBoxes[nextBoxIndex].valueText.text = string.Format("Value: ${0}", itemsToBeDisplayed[0].scrapValue);
        nextBoxIndex = (nextBoxIndex + 1) % ScrapItemBoxes.Length;
        itemsToBeDisplayed.RemoveAt(0);
    }
}

public class ScrapItemHUDDisplay
{
    public TextMeshProUGUI headerText, valueText;
}

public class EndOfGameStatUIElements
{
    public TextMeshProUGUI[] playerNotesText = new TextMeshProUGUI[0];
}

public class EndOfGameStats
{
    public PlayerStats[] allPlayerStats = new PlayerStats[0];
}

public class PlayerStats
{
    public List<string> playerNotes = new List<string>();
}

public partial class StartOfRound : NetworkBehaviour
{
    // The moons as the game's scene holds them.
    internal static readonly SelectableLevel[] Moons = {
        new SelectableLevel { PlanetName = "41 Experimentation", riskLevel = "B", levelID = 0,
            LevelDescription = "POPULATION: Abandoned\nCONDITIONS: Arid. Thick haze, worsened by industrial artifacts.\nFAUNA: Unknown" },
        new SelectableLevel { PlanetName = "220 Assurance", riskLevel = "D", levelID = 1,
            LevelDescription = "POPULATION: Abandoned\nCONDITIONS: Rocky. Strong winds.\nFAUNA: Dominated by a few species." }
    };
    public static StartOfRound Instance;
    public SelectableLevel currentLevel;
    public SelectableLevel[] levels = Moons;
    public TextMeshProUGUI screenLevelDescription, profitQuotaMonitorText, deadlineMonitorText;
    public AllItemsList allItemsList = new AllItemsList();
    public int connectedPlayersAmount, livingPlayers = 1;
    public bool localPlayerUsingController;

    void Awake() => Instance = this;
    void Start() { }
    public void SetMapScreenInfoToCurrentLevel()
    {
        string weather = currentLevel.currentWeather == LevelWeatherType.None ? "" : "Weather: " + currentLevel.currentWeather;
        screenLevelDescription.text = "Orbiting: " + currentLevel.PlanetName + "\n" + currentLevel.LevelDescription + "\n" + weather;
    }
    IEnumerator openingDoorsSequence()
    {
        yield return new WaitForSeconds(1f);
        HUDManager.Instance.planetInfoHeaderText.text = "CELESTIAL BODY: " + currentLevel.PlanetName;
        HUDManager.Instance.planetInfoSummaryText.text = currentLevel.LevelDescription + (currentLevel.currentWeather == LevelWeatherType.None ? "" : "\nWEATHER: " + currentLevel.currentWeather);
        HUDManager.Instance.planetRiskLevelText.text = currentLevel.riskLevel;
        yield return new WaitForSeconds(10f);
    }
}

public class TimeOfDay : NetworkBehaviour
{
    public static TimeOfDay Instance;
    public int profitQuota = 130, quotaFulfilled, daysUntilDeadline = 3, votesForShipToLeaveEarly;
    public bool shipLeavingAlertCalled, votedShipToLeaveEarlyThisRound;
    public float numberOfHours = 18f;
    public DialogueSegment[] shipLeavingEarlyDialogue = { new DialogueSegment() }, shipFullCapacityAtMidnightMessage = { new DialogueSegment() };

    void Awake() => Instance = this;
    public void SetShipLeaveEarlyClientRpc(float timeToLeaveEarly, int votes)
    {
        HUDManager.Instance.SetShipLeaveEarlyVotesText(votes);
        shipLeavingEarlyDialogue[0].bodyText = "WARNING! Please return by " + HUDManager.Instance.SetClock(timeToLeaveEarly, numberOfHours, false) + ". A vote has been cast, and the autopilot ship will leave early.";
    }
    public void ShipFullCapacityMidnightClientRpc() => shipFullCapacityAtMidnightMessage[0].bodyText = "ALERT! The ship has reached full carrying capacity and cannot leave until items are removed!";
    public void UpdateProfitQuotaCurrentTime()
    {
        StartOfRound.Instance.deadlineMonitorText.text = daysUntilDeadline <= 0 ? "DEADLINE:\n NOW" : string.Format("DEADLINE:\n{0} Days", daysUntilDeadline);
        StartOfRound.Instance.profitQuotaMonitorText.text = string.Format("PROFIT QUOTA:\n${0} / ${1}", quotaFulfilled, profitQuota);
    }
}
