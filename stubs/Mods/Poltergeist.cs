// Stand-in for Poltergeist (coderCleric.Poltergeist): the ghost's camera, which writes its
// control tips into the HUD's control tip lines, in English.
using BepInEx;
using TMPro;
using UnityEngine;

namespace Poltergeist
{
    [BepInPlugin("coderCleric.Poltergeist", "Poltergeist", "1.0.0")]
    public class Poltergeist : BaseUnityPlugin { }

    public class SpectatorCamController : MonoBehaviour
    {
        public bool lightOn;
        public float power = 100f;

        public void UpdateControlTips()
        {
            TextMeshProUGUI[] lines = HUDManager.Instance.controlTipLines;
            lines[0].text = "Exit ghost mode : [Space]";
            lines[1].text = (lightOn ? "Light off" : "Light on") + " : [RMB]";
            lines[2].text = "Power: " + (int)power;
        }
    }
}
