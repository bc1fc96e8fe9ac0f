// Stand-in for Lethal Company's Assembly-CSharp (and GameNetcodeStuff): the game classes,
// fields and methods that the plug-in reads or patches, each doing the game's plain work in English.
using System;
using System.Collections;
using System.Collections.Generic;
using GameNetcodeStuff;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Game types kept as plain public fields with empty or minimal methods:
/// GrabbableObject.SetControlTipsForItem copies the item's tooltips into HUDManager.Instance's
/// control-tip lines and blanks any extra lines, so HUDManager must have run Awake first.
/// PlayerControllerB sets cursorTip from hitObject, with a grabbable object taking precedence over
/// an InteractTrigger on the same object. NetworkBehaviour here is an empty MonoBehaviour in the
/// global namespace, unlike Netcode for GameObjects' Unity.Netcode.NetworkBehaviour, which carries
/// network state such as IsServer and IsOwner.
/// </summary>
public class NetworkBehaviour : MonoBehaviour { }

public class Item
{
    public string itemName;
    public string[] toolTips = new string[0];
    public bool isScrap;
}

public class AllItemsList
{
    public List<Item> itemsList = new List<Item>();
}

public class SelectableLevel
{
    public string PlanetName;
    public string LevelDescription;
    public string riskLevel;
    public int levelID;
    public LevelWeatherType currentWeather = LevelWeatherType.None;
}

public enum LevelWeatherType { None = -1, DustClouds, Rainy, Stormy, Foggy, Flooded, Eclipsed }

public class DialogueSegment
{
    public string speakerText, bodyText;
}

public class ScanNodeProperties : MonoBehaviour
{
    public string headerText;
    public string subText;
    public int nodeType;
    public int scrapValue;
}

public class GrabbableObject : NetworkBehaviour
{
    public Item itemProperties;
    public int scrapValue;

    public virtual void Start() { }
    public virtual void GrabItem() { }
    public virtual void EquipItem() { }
    public virtual void LoadItemSaveData(int saveData) { }
    public virtual void SetControlTipsForItem()
    {
        TextMeshProUGUI[] lines = HUDManager.Instance.controlTipLines;
        for (int i = 0; i < lines.Length; i++) lines[i].text = i < itemProperties.toolTips.Length ? itemProperties.toolTips[i] : "";
    }
}

public class InteractTrigger : MonoBehaviour
{
    public string hoverTip;
}

public class PlayerLevel
{
    public string levelName;
    public int XPMin;
}

public class HangarShipDoor : NetworkBehaviour
{
    public GameObject hydraulicsDisplay;
    public TextMeshProUGUI doorPowerDisplay;
    public float doorPower = 1f;
    void Start() => SetScreenDisplay();
    public void SetScreenDisplay() => doorPowerDisplay.text = (int)(doorPower * 100f) + "%";
}

public class ShipBuildModeManager : NetworkBehaviour
{
    public void CreateGhostObjectAndHighlight() =>
        HUDManager.Instance.buildModeControlTip.text = "Confirm: [B]   |   Rotate: [R]   |   Free Rotate: Hold [Alt]   |   Store: [X]";
}

public class GameNetworkManager : MonoBehaviour
{
    public static GameNetworkManager Instance;
    public PlayerControllerB localPlayerController;
}

namespace GameNetcodeStuff
{
    public class PlayerControllerB : NetworkBehaviour
    {
        public TextMeshProUGUI cursorTip;
        public Image cursorIcon;
        public InteractTrigger hoveringOverTrigger;
        public string playerUsername = "Player";
        public float carryWeight = 1f;
        public GameObject hitObject;
        public void SetHoverTipAndCurrentInteractTrigger()
        {
            InteractTrigger trigger = hitObject == null ? null : hitObject.GetComponent<InteractTrigger>();
            if (hitObject != null && hitObject.GetComponent<GrabbableObject>() != null) cursorTip.text = "Grab : [E]";
            else if (trigger != null)
            {
                hoveringOverTrigger = trigger;
                cursorTip.text = trigger.hoverTip;
            }
            else cursorTip.text = "";
        }
    }
}
