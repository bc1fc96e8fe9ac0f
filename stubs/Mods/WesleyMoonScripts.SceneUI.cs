// Stand-in for WesleyMoonScripts' MoonSceneUI: the labels of a moon scene's UI, filled in at Start.
using TMPro;
using UnityEngine;

namespace WesleyMoonScripts.Components
{
    public class MoonSceneUI : MonoBehaviour
    {
        public TMP_Text[] labels = new TMP_Text[0];
        public string[] texts = new string[0];

        public void Start()
        {
            for (int i = 0; i < labels.Length; i++) labels[i].text = texts[i];
        }
    }
}
