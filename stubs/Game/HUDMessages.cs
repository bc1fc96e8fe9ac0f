// Stand-in for the game's gameplay messages: tips, notices, status effects, rank and round messages.
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public partial class HUDManager
{
    public TextMeshProUGUI tipsPanelHeader, tipsPanelBody, globalNotificationText, statusEffectText, loadingText;
    public TextMeshProUGUI penaltyAddition, challengeResultsText, EndOfRunStatsText;
    public PlayerLevel[] playerLevels = new PlayerLevel[0];
    public int localPlayerXP, localPlayerLevel;

    public void DisplayTip(string headerText, string bodyText, bool isWarning = false)
    {
        tipsPanelHeader.text = headerText;
        tipsPanelBody.text = bodyText;
    }

    public void DisplayGlobalNotification(string displayText) => globalNotificationText.text = displayText;
    public void DisplayStatusEffect(string statusEffect) => statusEffectText.text = statusEffect;

    public void OnDeviceChange() => DisplayTip("Controller disconnected", "Using mouse and keyboard.");

    public void FillChallengeResultsStats(int scrapCollected) =>
        challengeResultsText.text = string.Format("Scrap collected: ${0}", scrapCollected);

    public void ApplyPenalty(int playersDead, int bodiesInsured)
    {
        int percent = 20 * (playersDead - bodiesInsured) + 8 * bodiesInsured;
        penaltyAddition.text = string.Format("{0} casualties: -{1}%\n({2} offset by bodies recovered)", playersDead, percent, bodiesInsured);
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
        playerLevelText.text = playerLevels[localPlayerLevel].levelName;
    }
}

public partial class StartOfRound
{
    public int randomMapSeed;

    void SceneManager_OnLoad(ulong clientId, string sceneName) =>
        HUDManager.Instance.loadingText.text = string.Format("Random seed: {0}", randomMapSeed);
    void SceneManager_OnLoadComplete1(ulong clientId, string sceneName) => HUDManager.Instance.loadingText.text = "Waiting for crew...";

    public void FirePlayersAfterDeadlineClientRpc(int[] endGameStats) => HUDManager.Instance.EndOfRunStatsText.text = string.Format(
        "Days on the job: {0}\nScrap value collected: {1}\nDeaths: {2}\nSteps taken: {3}", endGameStats[0], endGameStats[1], endGameStats[2], endGameStats[3]);

    public void SetShipReadyToLand() => HUDManager.Instance.DisplayGlobalNotification("The ship is ready to land.");

    IEnumerator waitingForOtherPlayersToRevive()
    {
        yield return new WaitForSeconds(2f);
        HUDManager.Instance.loadingText.text = "Waiting for other players...";
    }
}
