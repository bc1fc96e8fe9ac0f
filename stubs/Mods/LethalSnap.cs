// Stand-in for LethalSnap (LethalSnapReborn): the camera and its printed pictures, grabbable items
// whose control tips come from their item's tool tips.
using BepInEx;

namespace LethalSnapProject
{
    [BepInPlugin("LethalSnapReborn", "LethalSnap", "1.0.0")]
    public class Plugin : BaseUnityPlugin { }
}

namespace LethalSnapProject.Behaviour
{
    public class PolaroidItem : GrabbableObject { }
    public class PictureItem : GrabbableObject { }
}
