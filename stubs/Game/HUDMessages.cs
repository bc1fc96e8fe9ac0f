// Stand-in for the game's gameplay messages: tips, notices, status effects, rank and round messages.
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public partial class HUDManager
{
    public TextMeshProUGUI tipsPanelHeader, tipsPanelBody, globalNotificationText, statusEffectText, loadingText, deviceChangeText;
    public TextMeshProUGUI penaltyAddition, penaltyTotal, challengeCollectedText, challengeRankText, EndOfRunStatsText, playerLevelXPCounter;
    public Terminal terminalScript;
    public PlayerLevel[] playerLevels = new PlayerLevel[0];
    public int localPlayerXP, localPlayerLevel;

    public void DisplayTip(string headerText, string bodyText, bool isWarning = false)
    {
        tipsPanelHeader.text = headerText;
        tipsPanelBody.text = bodyText;
    }

    public void DisplayGlobalNotification(string displayText) => globalNotificationText.text = displayText;
    public void DisplayStatusEffect(string statusEffect) => statusEffectText.text = statusEffect;

    public void OnDeviceChange(bool connected) => deviceChangeText.text = connected ? "Controller connected" : "Controller disconnected";

    public void FillChallengeResultsStats(int scrapCollected)
    {
        challengeCollectedText.text = string.Format("${0} Collected", scrapCollected);
        challengeRankText.text = "---";
    }

    public void ApplyPenalty(int playersDead, int bodiesInsured)
    {
        int percent = 20 * (playersDead - bodiesInsured) + 8 * bodiesInsured;
        penaltyAddition.text = string.Format("{0} casualties: -{1}%\n({2} bodies recovered)", playersDead, percent, bodiesInsured);
        penaltyTotal.text = string.Format("DUE: ${0}", terminalScript.groupCredits * percent / 100);
    }

    public void SetPlayerLevel(bool isDead, bool mostProfitable, bool allPlayersDead)
    {
        int xpGain = (isDead ? -3 : 10) + (mostProfitable ? 15 : 0) - (allPlayersDead ? 5 : 0);
        playerLevelText.text = playerLevels[localPlayerLevel].levelName;
        StartCoroutine(SetPlayerLevelSmoothly(xpGain));
    }

    IEnumerator SetPlayerLevelSmoothly(int XPGain)
    {
        localPlayerXP = Math.Max(0, localPlayerXP + XPGain);
        yield return new WaitForSeconds(0.5f);
        for (int i = 0; i < playerLevels.Length; i++)
            if (localPlayerXP >= playerLevels[i].XPMin) localPlayerLevel = i;
        playerLevelXPCounter.text = string.Format("{0} EXP", localPlayerXP);
        playerLevelText.text = playerLevels[localPlayerLevel].levelName;
    }
}

public partial class StartOfRound
{
    void SceneManager_OnLoad(ulong clientId, string sceneName) => HUDManager.Instance.loadingText.text = "LOADING WORLD...";
    void SceneManager_OnLoadComplete1(ulong clientId, string sceneName) => HUDManager.Instance.loadingText.text = "Waiting for crew...";

    public void FirePlayersAfterDeadlineClientRpc(int[] endGameStats)
    {
        TextMeshProUGUI stats = HUDManager.Instance.EndOfRunStatsText;
        stats.text = string.Format("Days on the job: {0}\n", endGameStats[0]);
        stats.text += string.Format("Scrap value collected: {0}\n", endGameStats[1]);
        stats.text += string.Format("Deaths: {0}\n", endGameStats[2]);
        stats.text += string.Format("Steps taken: {0}", endGameStats[3]);
    }

    public void SetShipReadyToLand() => HUDManager.Instance.loadingText.text = "";

    IEnumerator waitingForOtherPlayersToRevive()
    {
        yield return new WaitForSeconds(2f);
        HUDManager.Instance.loadingText.text = "Waiting for crew...";
    }
}
