// Stand-in for Brutal Company Minus (SoftDiamond.BrutalCompanyMinusExtraReborn): its event UI,
// which at Start puts the letter of its key on a keycap.
using BepInEx;
using TMPro;
using UnityEngine;

namespace BrutalCompanyMinus
{
    [BepInPlugin("SoftDiamond.BrutalCompanyMinusExtraReborn", "BrutalCompanyMinusExtraReborn", "1.0.0")]
    public class Plugin : BaseUnityPlugin { }

    public class UI : MonoBehaviour
    {
        public string key = "K";
        public TextMeshProUGUI letter;

        void Start()
        {
            letter = new GameObject("Letter").AddComponent<TextMeshProUGUI>();
            letter.transform.SetParent(transform);
            letter.rectTransform.sizeDelta = new Vector2(30f, 30f);
            letter.fontSize = 40f;
            letter.text = key;
        }
    }
}
