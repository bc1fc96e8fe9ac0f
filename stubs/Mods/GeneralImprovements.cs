// Stand-in for GeneralImprovements (ShaosilGaming.GeneralImprovements): its ship monitors
// (MonitorsHelper), its hit point text on the HUD (HUDHelper) and its med station item, in English.
using System.Collections.Generic;
using System.Linq;
using BepInEx;
using TMPro;
using UnityEngine;

namespace GeneralImprovements
{
    [BepInPlugin("ShaosilGaming.GeneralImprovements", "GeneralImprovements", "1.0.0")]
    public class Plugin : BaseUnityPlugin { }
}

namespace GeneralImprovements.Items
{
    public class MedStationItem : MonoBehaviour { }
}

namespace GeneralImprovements.Utilities
{
    public static class HUDHelper
    {
        public static TextMeshProUGUI HitPointsText;

        public static void UpdateHudTexts(int health)
        {
            HitPointsText.text = string.Format("{0} HP", health);
        }
    }

    public static class MonitorsHelper
    {
        public static List<TextMeshProUGUI> _shipScrapMonitorTexts = new List<TextMeshProUGUI>();
        public static List<TextMeshProUGUI> _moonMonitorTexts = new List<TextMeshProUGUI>();
        public static List<TextMeshProUGUI> _weatherMonitorTexts = new List<TextMeshProUGUI>();
        public static List<TextMeshProUGUI> _fancyWeatherMonitorTexts = new List<TextMeshProUGUI>();

        public static void UpdateShipScrapMonitors()
        {
            GrabbableObject[] scrap = Object.FindObjectsOfType<GrabbableObject>().Where(item => item.itemProperties != null && item.itemProperties.isScrap).ToArray();
            int total = scrap.Sum(item => item.scrapValue);
            string value = string.Format("${0}\n({1} ITEMS)", total, scrap.Length);
            UpdateGenericTextList(_shipScrapMonitorTexts, string.Join("\n", "SHIP SCRAP:", value));
        }

        public static void UpdateMoonMonitors(bool landed)
        {
            string heading = landed ? "LANDED ON" : "ORBITING";
            UpdateGenericTextList(_moonMonitorTexts, heading + ":\n" + StartOfRound.Instance.currentLevel.PlanetName);
        }

        public static void UpdateWeatherMonitors()
        {
            SelectableLevel level = StartOfRound.Instance.currentLevel;
            string weather = level.currentWeather.ToString();
            string text = "WEATHER:\n" + weather;
            UpdateGenericTextList(_weatherMonitorTexts, text);
            // The fancy monitors draw the weather's art over its name.
            UpdateGenericTextList(_fancyWeatherMonitorTexts, "   .--.\n .(    ).\n(___.__)_)\n   " + weather);
        }

        public static void CopyProfitQuotaAndDeadlineTexts()
        {
            TimeOfDay time = TimeOfDay.Instance;
            StartOfRound.Instance.profitQuotaMonitorText.text = "PROFIT QUOTA:\n$" + time.quotaFulfilled + " / $" + time.profitQuota;
            StartOfRound.Instance.deadlineMonitorText.text = time.daysUntilDeadline == 0 ? "DEADLINE:\n NOW" : "DEADLINE:\n" + time.daysUntilDeadline + " DAYS";
        }

        public static void UpdateGenericTextList(List<TextMeshProUGUI> textList, string text)
        {
            foreach (TextMeshProUGUI monitor in textList) monitor.text = text;
        }
    }
}
