// Stand-in for WesleyMoonScripts' cassette loader, the part that ends a tape: the tape's route is
// discovered, its signals start and the screen names the route.
using TMPro;
using UnityEngine;

namespace WesleyMoonScripts.Components
{
    public partial class LevelCassetteLoader : NetworkBehaviour
    {
        public static bool levelSignalsStarted;
        public string routeName;
        public TMP_Text routeHeaderText, routeBodyText;

        public void TapeEnded()
        {
            StartLevelSignals();
            routeHeaderText.text = "Route Discovered!";
            routeBodyText.text = "Location: " + routeName;
        }

        public static void StartLevelSignals() => levelSignalsStarted = true;
    }
}
