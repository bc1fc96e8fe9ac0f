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
    public TextMeshProUGUI clockNumber, chatText, playerLevelText, totalValueText;
    public TextMeshProUGUI[] controlTipLines = new TextMeshProUGUI[0];
    public Animator moneyRewardsAnimator, endgameStatsAnimator, planetIntroAnimator, reachedProfitQuotaAnimator, playersFiredAnimator;
    public Animator HUDAnimator, LoadingScreen, gameOverAnimator, playerLevelBoxAnimator, meteorShowerGraphicAnimator, radiationGraphicAnimator;
    public TMP_InputField chatTextField;

    void Awake() => Instance = this;
    void Start() { }
    void Update() { }
    public bool hudHidden;
    public void HideHUD(bool hide) => hudHidden = hide;
    public void FillEndGameStats() { }
    public void ShowPlayersFiredScreen(bool show) { }
    public void SetShipLeaveEarlyVotesText(int votes) { }
    public void DisplayNewDeadline(int overtimeBonus) { }
    public void DisplayDaysLeft(int daysLeft) { }
    public void DisplaySpectatorVoteTip() { }
    public void SetSpectatingTextToPlayer(PlayerControllerB playerScript) { }
    public void UpdateWeightCounter() { }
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
    public void ChangeControlTip(int toolTipNumber, string changeTo) { }
    public void ChangeControlTipMultiple(string[] allLines, bool holdingItem, Item itemProperties) { }
    public void UpdateScanNodes(PlayerControllerB playerScript) { }
    public void DisplayCreditsEarning(int creditsEarned, GrabbableObject[] objectsSold, int newGroupCredits) { }
    public void DisplayNewScrapFound() { }
}

public partial class StartOfRound : NetworkBehaviour
{
    public static StartOfRound Instance;
    public SelectableLevel currentLevel;
    public TextMeshProUGUI screenLevelDescription, profitQuotaMonitorText, deadlineMonitorText;
    public AllItemsList allItemsList = new AllItemsList();

    void Awake() => Instance = this;
    void Start() { }
    public void SetMapScreenInfoToCurrentLevel() { }
    IEnumerator openingDoorsSequence() { yield break; }
}

public class TimeOfDay : NetworkBehaviour
{
    public static TimeOfDay Instance;
    public int profitQuota, quotaFulfilled, daysUntilDeadline;
    void Awake() => Instance = this;
    public void SetShipLeaveEarlyClientRpc(float timeToLeaveEarly, int votes) { }
    public void ShipFullCapacityMidnightClientRpc() { }
    public void UpdateProfitQuotaCurrentTime() { }
}
