// Stand-in for LethalHUD: its HUD texts, written in English from the ship's loot and the crew.
using BepInEx;
using TMPro;
using UnityEngine;

namespace LethalHUD
{
    [BepInPlugin("LethalHUD", "LethalHUD", "1.0.0")]
    public class Plugin : BaseUnityPlugin { }
}

namespace LethalHUD.HUD
{
    public class HUDTexts : MonoBehaviour
    {
        public TextMeshProUGUI lootText, crewText;
        public int shipLoot, crewAlive, crewTotal;

        public void UpdateTexts()
        {
            lootText.text = string.Format("Ship loot: ${0}", shipLoot);
            crewText.text = string.Format("Crew alive: {0}/{1}", crewAlive, crewTotal);
        }
    }
}
