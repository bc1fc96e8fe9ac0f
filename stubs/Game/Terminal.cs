// Stand-in for the game's terminal: Terminal with its node list, nodes, keywords and nouns.
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class TerminalKeyword : ScriptableObject
{
    public string word;
    public bool isVerb;
    public CompatibleNoun[] compatibleNouns;
    public TerminalNode specialKeywordResult;
}

public class CompatibleNoun
{
    public TerminalKeyword noun;
    public TerminalNode result;
}

public class TerminalNode : ScriptableObject
{
    public string displayText = "";
    public bool clearPreviousText = true;
    public bool acceptAnything;
    public int creatureFileID = -1;
    public string creatureName;
    public int storyLogFileID = -1;
    public int buyItemIndex = -1;
    public int itemCost;
    public bool isConfirmationNode;
    public CompatibleNoun[] terminalOptions;
}

public class TerminalNodesList
{
    public TerminalKeyword[] allKeywords = new TerminalKeyword[0];
    public List<TerminalNode> specialNodes = new List<TerminalNode>();
}

public class Terminal : NetworkBehaviour
{
    public TerminalNodesList terminalNodes = new TerminalNodesList();
    public TMP_InputField screenText;
    public int textAdded;
    public bool terminalInUse;
    public TerminalNode currentNode;

    public void BeginUsingTerminal() { }
    public void OnSubmit() { }
    public TerminalNode ParsePlayerSentence() => null;
    public void LoadNewNode(TerminalNode node) { }
    public string TextPostProcess(string modifiedDisplayText, TerminalNode node) => modifiedDisplayText;
}
