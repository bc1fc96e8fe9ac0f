// Stand-in for ShipWindows (TestAccount666.ShipWindows): the shutter switch, an object whose
// interact trigger toggles the window shutters.
using BepInEx;
using UnityEngine;

namespace ShipWindows
{
    [BepInPlugin("TestAccount666.ShipWindows", "ShipWindows", "1.0.0")]
    public class ShipWindows : BaseUnityPlugin { }
}

namespace ShipWindows.ShutterSwitch
{
    public class ShutterSwitchBehavior : MonoBehaviour { }
}
