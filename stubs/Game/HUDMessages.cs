// Stand-in for the game's gameplay messages: tips, notices, status effects, rank and round messages.
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public partial class HUDManager
{
    public void DisplayTip(string headerText, string bodyText, bool isWarning = false) { }
    public void DisplayGlobalNotification(string displayText) { }
    public void DisplayStatusEffect(string statusEffect) { }
    public void OnDeviceChange() { }
    public void FillChallengeResultsStats(int scrapCollected) { }
    public void ApplyPenalty(int playersDead, int bodiesInsured) { }
    public void SetPlayerLevel(bool isDead, bool mostProfitable, bool allPlayersDead) { }
    IEnumerator SetPlayerLevelSmoothly(int XPGain) { yield break; }
}

public partial class StartOfRound
{
    void SceneManager_OnLoad(ulong clientId, string sceneName) { }
    void SceneManager_OnLoadComplete1(ulong clientId, string sceneName) { }
    public void FirePlayersAfterDeadlineClientRpc(int[] endGameStats) { }
    public void SetShipReadyToLand() { }
    IEnumerator waitingForOtherPlayersToRevive() { yield break; }
}
