// Stand-in for Imperium (giosuel.Imperium): its player manager hides the HUD with the local
// player's cursor, and shows the HUD again without bringing the cursor back.
using BepInEx;
using GameNetcodeStuff;
using UnityEngine;

namespace Imperium
{
    [BepInPlugin("giosuel.Imperium", "Imperium", "1.0.0")]
    public class Imperium : BaseUnityPlugin { }
}

namespace Imperium.Core.Lifecycle
{
    public class PlayerManager : MonoBehaviour
    {
        public void ToggleHUD(bool isShown)
        {
            HUDManager.Instance.HideHUD(!isShown);
            if (isShown) return;
            PlayerControllerB player = GameNetworkManager.Instance.localPlayerController;
            player.cursorTip.gameObject.SetActive(false);
            player.cursorIcon.gameObject.SetActive(false);
        }
    }
}
