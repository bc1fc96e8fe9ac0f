// Stand-in for DunGen: the plug-in only names its namespace.
namespace DunGen
{
    /// <summary>
    /// Empty here, unlike DunGen's DungeonFlow asset, which holds the flow's data.
    /// </summary>
    public class DungeonFlow : UnityEngine.ScriptableObject { }
}
