// Stand-in for WesleysInteriorTools (MagicWesley): the factory crafting station of Gratar and Galetry
// (recipe screen, material check, material boards) and the day counter's distress warning on the ship.
using System.Collections.Generic;
using System.Text;
using BepInEx;
using TMPro;
using UnityEngine;

namespace WesleysInteriorTools
{
    [BepInPlugin("MagicWesley.WesleysInteriorTools", "WesleysInteriorTools", "1.0.0")]
    public class WesleysInteriorToolsPlugin : BaseUnityPlugin { }
}

namespace WesleysInteriorTools.Features
{
    public class CraftingRecipe
    {
        public string product;
        public int amount;
        public string[] materials = new string[0];
        public int[] amounts = new int[0];
    }

    public class FactoryCraftingStation : NetworkBehaviour
    {
        public CraftingRecipe[] recipes = new CraftingRecipe[0];
        public Dictionary<string, int> storedMaterials = new Dictionary<string, int>();
        public TMP_Text materialsText, selectedItemText, missingMaterialText;
        public GameObject fabricatePrompt, notEnoughPrompt;
        public int selectedIndex;

        // The material board: one "name - count" line for each stored material.
        public void OnNetworkSpawn()
        {
            var lines = new List<string>();
            foreach (KeyValuePair<string, int> stored in storedMaterials) lines.Add(stored.Key + " - " + stored.Value);
            materialsText.text = string.Join("\n", lines);
        }

        public void UpdateSelectedItemClientRpc(int index)
        {
            selectedIndex = index;
            CraftingRecipe recipe = recipes[index];
            selectedItemText.text = recipe.product + " " + recipe.amount + "x";
        }

        // Names the first material that the station holds too little of, or shows the fabricate prompt.
        public bool CheckIfEnoughItems()
        {
            CraftingRecipe recipe = recipes[selectedIndex];
            string missing = null;
            for (int i = 0; i < recipe.materials.Length; i++)
            {
                if (missing == null && storedMaterials.GetValueOrDefault(recipe.materials[i]) < recipe.amounts[i]) missing = recipe.materials[i];
            }
            fabricatePrompt.SetActive(missing == null);
            notEnoughPrompt.SetActive(missing != null);
            missingMaterialText.text = missing != null ? missing : "";
            return missing == null;
        }
    }

    public class DayCounterEvent : NetworkBehaviour
    {
        public string[] creatureNames = new string[0];
        public TMP_Text warningText;

        // The ship's screen: the distress message, the creature aboard and the days until it arrives.
        public void PlayWarningClientRpc(int daysLeft, int creatureIndex)
        {
            var text = new StringBuilder();
            string crew = "Unresponsive";
            string autopilot = "Unresponsive";
            string navigation = "Unresponsive";
            string creature = creatureNames[creatureIndex];
            text.Append("!!!WARNING!!!").Append("\n");
            text.Append("Distress signal received:").Append("\n");
            text.Append("This is an automated message").Append("\n");
            text.Append("Autopilot ship in critical condition").Append("\n");
            text.Append("Crew status:").Append(" ").Append(crew).Append("\n");
            text.Append("Autopilot status:").Append(" ").Append(autopilot).Append("\n");
            text.Append("Navigation status:").Append(" ").Append(navigation).Append("\n");
            text.Append(creature).Append("\n");
            text.Append(daysLeft == 1 ? "Arrival in 1 day" : "Arrival in " + daysLeft + " days");
            warningText.text = text.ToString();
        }
    }
}
