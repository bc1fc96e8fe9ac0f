// Stand-in for AdvancedFeatures (com.example.Advancedfeatures): its performance report, a panel
// with a note row for each player (alive, dead with the cause, missing), the round's notes, and
// the collected value and grade that ShowReport writes, in English.
using BepInEx;
using TMPro;
using UnityEngine;

namespace AdvancedFeatures
{
    [BepInPlugin("com.example.Advancedfeatures", "AdvancedFeatures", "1.0.0")]
    public class Plugin : BaseUnityPlugin { }

    public static class PerformanceReport
    {
        public static GameObject Container;
        public static Transform PlayerNoteContainer, DeadNoteContainer, MissingNoteContainer;
        static TextMeshProUGUI notesText, collectedText, gradeText;

        static TextMeshProUGUI AddText(Transform parent, string name, string text)
        {
            TextMeshProUGUI label = new GameObject(name).AddComponent<TextMeshProUGUI>();
            label.transform.SetParent(parent);
            label.text = text;
            return label;
        }

        static Transform AddSection(string heading)
        {
            Transform section = new GameObject(heading).transform;
            section.SetParent(Container.transform);
            AddText(section, "Heading", heading);
            Transform rows = new GameObject("Rows").transform;
            rows.SetParent(section);
            return rows;
        }

        public static void CreateReport()
        {
            Container = new GameObject("PerformanceReport");
            AddText(Container.transform, "Title", "Performance Report");
            PlayerNoteContainer = AddSection("Notes:");
            notesText = AddText(PlayerNoteContainer.parent, "Notes", "");
            DeadNoteContainer = AddSection("Deceased");
            MissingNoteContainer = AddSection("Missing");
            collectedText = AddText(Container.transform, "Collected", "");
            gradeText = AddText(Container.transform, "Grade", "");
            Container.SetActive(false);
        }

        public static void AddPlayerNote(string playerName, Transform container, string causeOfDeath)
        {
            AddText(container, playerName, string.IsNullOrEmpty(causeOfDeath) ? playerName : playerName + " - " + causeOfDeath);
        }

        public static void SetNotes(string notes)
        {
            notesText.text = notes.StartsWith("Notes:") ? notes.Substring("Notes:".Length).Trim() : notes;
        }

        public static void ShowReport(int collected, int total, string grade)
        {
            collectedText.text = string.Format("Collected: ${0} / ${1}", collected, total);
            gradeText.text = "Grade: " + grade;
            Container.SetActive(true);
        }
    }
}
