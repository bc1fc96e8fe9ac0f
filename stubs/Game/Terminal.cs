// Stand-in for the game's terminal: Terminal with its node list, nodes, keywords and nouns, and a small
// vanilla catalogue built in code (help, other, three moons, a store, one bestiary entry, one story log and the log list).
// Typed words are matched against the keywords and the node's page is put through TextPostProcess.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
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
    public bool acceptAnything;
    public int creatureFileID = -1;
    public string creatureName;
    public int storyLogFileID = -1;
    public int displayPlanetInfo = -1;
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
    public Item[] buyableItemsList;
    public SelectableLevel[] moonsCatalogueList;
    public List<TerminalNode> enemyFiles = new List<TerminalNode>();
    public List<TerminalNode> logEntryFiles = new List<TerminalNode>();
    public int groupCredits = 60;
    public int playerDefinedAmount;
    /// <summary>
    /// The game keeps the company buying rate on StartOfRound, not on the terminal. In this stub it
    /// is a field of the terminal that starts at 0.3, and TextPostProcess reads it from here.
    /// </summary>
    public float companyBuyingRate = 0.3f;
    int totalCost;

    void Awake()
    {
        // The stub makes its own input field when the terminal wakes. The game's terminal instead
        // refers to the input field that already sits on the terminal in its scene.
        screenText = gameObject.AddComponent<TMP_InputField>();
        BuildCatalogue();
    }

    public void BeginUsingTerminal()
    {
        terminalInUse = true;
        LoadNewNode(terminalNodes.specialNodes[0]);
        screenText.text = screenText.text + "\n>";
    }

    public void OnSubmit()
    {
        if (!terminalInUse || textAdded == 0) return;
        TerminalNode node = ParsePlayerSentence();
        if (node == null)
        {
            screenText.text = screenText.text.Substring(0, screenText.text.Length - textAdded);
            textAdded = 0;
            return;
        }
        // The stub takes the cost off the credits without checking the balance, so the credits can
        // go below zero. The game's terminal goes through LoadNewNodeIfAffordable and refuses a
        // purchase the crew cannot pay for.
        if (node.isConfirmationNode) groupCredits -= totalCost;
        else totalCost = node.itemCost * playerDefinedAmount;
        LoadNewNode(node);
    }

    public TerminalNode ParsePlayerSentence()
    {
        string typed = screenText.text.Substring(screenText.text.Length - textAdded);
        string[] words = RemovePunctuation(typed).Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (currentNode != null && currentNode.terminalOptions != null)
        {
            foreach (string word in words)
                foreach (CompatibleNoun option in currentNode.terminalOptions)
                    if (option.noun.word.StartsWith(word)) return option.result;
            return null;
        }
        playerDefinedAmount = 1;
        TerminalKeyword verb = null, noun = null;
        foreach (string word in words)
        {
            if (int.TryParse(word, out int amount)) playerDefinedAmount = Math.Clamp(amount, 0, 10);
            else if (ParseWord(word) is TerminalKeyword keyword)
            {
                if (keyword.isVerb) verb ??= keyword;
                else noun ??= keyword;
            }
        }
        if (verb == null) return noun?.specialKeywordResult ?? terminalNodes.specialNodes[1];
        CompatibleNoun match = verb.compatibleNouns.FirstOrDefault(compatible => compatible.noun == noun);
        return match?.result ?? terminalNodes.specialNodes[2];
    }

    // A keyword that is the word, else one that starts with the longest start of the word (three letters at least).
    TerminalKeyword ParseWord(string word)
    {
        TerminalKeyword match = terminalNodes.allKeywords.FirstOrDefault(keyword => keyword.word == word);
        for (int length = word.Length; match == null && length >= 3; length--)
            match = terminalNodes.allKeywords.FirstOrDefault(keyword => keyword.word.StartsWith(word.Substring(0, length)));
        return match;
    }

    static string RemovePunctuation(string text) =>
        new string(text.Where(character => !char.IsPunctuation(character)).ToArray()).ToLower();

    public void LoadNewNode(TerminalNode node)
    {
        string text = "\n\n\n" + node.displayText;
        text = TextPostProcess(text, node);
        // The stub always replaces the whole screen with the new page. The game's terminal does
        // this only for nodes marked to clear the previous text, and for other nodes it appends
        // the page below what is already shown.
        screenText.text = text;
        currentNode = node;
        textAdded = 0;
    }

    public string TextPostProcess(string modifiedDisplayText, TerminalNode node)
    {
        LevelWeatherType weather = node.displayPlanetInfo < 0 ? LevelWeatherType.None : moonsCatalogueList[node.displayPlanetInfo].currentWeather;
        var items = new StringBuilder();
        foreach (CompatibleNoun product in Verb("buy").compatibleNouns.Where(product => product.result.buyItemIndex >= 0))
            items.Append("\n* " + buyableItemsList[product.result.buyItemIndex].itemName + "  //  Price: $" + product.result.itemCost);
        // The stub always blanks the [numberOfItemsOnRoute] tag. The game fills it with a note
        // about the purchases on their way whenever the dropship holds ordered items.
        return modifiedDisplayText
            .Replace("[currentDay]", DateTime.Now.DayOfWeek.ToString())
            .Replace("[numberOfItemsOnRoute]", "")
            .Replace("[companyBuyingPercent]", (int)Math.Round(companyBuyingRate * 100f) + "%")
            .Replace("[currentPlanetTime]", weather == LevelWeatherType.None ? "mild weather" : weather.ToString().ToLower())
            .Replace("[variableAmount]", playerDefinedAmount.ToString())
            .Replace("[totalCost]", "$" + totalCost)
            .Replace("[playerCredits]", "$" + groupCredits)
            .Replace("[buyableItemsList]", items.ToString())
            .Replace("[currentScannedEnemiesList]", string.Concat(enemyFiles.Select(file => "\n" + file.creatureName)))
            .Replace("[currentUnlockedLogsList]", string.Concat(logEntryFiles.Select(file => "\n" + file.creatureName)));
    }

    internal TerminalKeyword Verb(string word) => terminalNodes.allKeywords.First(keyword => keyword.isVerb && keyword.word == word);

    static TerminalNode Node(string name, string text, int cost = 0, params CompatibleNoun[] options) =>
        new TerminalNode { name = name, displayText = text, itemCost = cost, terminalOptions = options.Length == 0 ? null : options };

    static CompatibleNoun Noun(TerminalKeyword noun, TerminalNode result) => new CompatibleNoun { noun = noun, result = result };

    void BuildCatalogue()
    {
        var keywords = new List<TerminalKeyword>();
        TerminalKeyword Word(string word, TerminalNode result = null, bool isVerb = false)
        {
            var keyword = new TerminalKeyword { name = word, word = word, isVerb = isVerb, specialKeywordResult = result, compatibleNouns = new CompatibleNoun[0] };
            keywords.Add(keyword);
            return keyword;
        }
        terminalNodes.specialNodes.Add(Node("Start", "Welcome to the FORTUNE-9 OS\n\tCourtesy of the Company\n\nHappy [currentDay].\n\nType \"Help\" for a list of commands.\n\n"));
        terminalNodes.specialNodes.Add(Node("ParserError1", "[There was no action supplied with the word.]\n\n"));
        terminalNodes.specialNodes.Add(Node("ParserError2", "[There was no object supplied with the action, or your word was typed incorrectly or does not exist.]\n\n"));
        TerminalKeyword confirm = Word("confirm"), deny = Word("deny");
        TerminalNode cancelRoute = Node("CancelRoute", "You have cancelled the order.\n\n");
        TerminalNode cancelBuy = Node("CancelBuy", "Cancelled order.\n\n");
        Word("help", Node("HelpCommands", ">MOONS\nTo see the list of moons the autopilot can route to.\n\n>STORE\nTo see the company store's selection of useful items.\n\n>BESTIARY\nTo see the list of wildlife on record.\n\n>STORAGE\nTo access objects placed into storage.\n\n>OTHER\nTo see the list of other commands\n\n[numberOfItemsOnRoute]\n"));
        Word("other", Node("OtherCommands", "Other commands:\n\n>VIEW MONITOR\nTo toggle on AND off the main monitor's map cam\n\n>SWITCH [Player name]\nTo switch view to a player on the main monitor\n\n>PING [Radar booster name]\nTo make a radar booster play a noise.\n\n>TRANSMIT [message]\nTo transmit a message with the signal translator\n\n>SCAN\nTo scan for the number of items left on the current planet.\n\n"));
        Word("moons", Node("MoonsCatalogue", "Welcome to the exomoons catalogue.\nTo route the autopilot to a moon, use the word ROUTE.\nTo learn about any moon, use INFO.\n____________________________\n\n* The Company building   //   Buying at [companyBuyingPercent].\n\n* Experimentation\n* Assurance\n\n"));
        Word("store", Node("0_StoreHub", "Welcome to the Company store.\nUse words BUY and INFO on any item.\nOrder items in bulk by typing a number.\n____________________________\n\n[buyableItemsList]\n\nSHIP UPGRADES:\n* Green suit  //  Price: $60\n\n"));
        Word("sigurd", Node("0_LogsHub", "SIGURD'S LOG ENTRIES\n\nTo read a log, use keyword \"VIEW\" before its name.\n----------------------------\n[currentUnlockedLogsList]\n\n"));
        Word("bestiary", Node("0_Bestiary", "BESTIARY\n\nTo access a creature file, type \"INFO\" after its name.\n---------------------------------\n[currentScannedEnemiesList]\n\n"));
        TerminalKeyword route = Word("route", isVerb: true), info = Word("info", isVerb: true), buy = Word("buy", isVerb: true), view = Word("view", isVerb: true);
        var routes = new List<CompatibleNoun>();
        var infos = new List<CompatibleNoun>();
        var levels = new List<SelectableLevel>();
        foreach ((string word, string planet, string page) in new[] {
            ("experimentation", "41-Experimentation", "41-EXPERIMENTATION\n----------------------\n\nPOPULATION: Abandoned\nCONDITIONS: Arid. Thick haze, worsened by industrial artifacts.\nFAUNA: Unknown\n\nHistory: Its first recorded contact was in 2012. It was tested on by a failing mining firm.\n\n"),
            ("assurance", "220-Assurance", "220-ASSURANCE\n----------------------\n\nPOPULATION: Abandoned\nCONDITIONS: Rocky terrain with strong winds.\nFAUNA: A handful of species dominate.\n\nHistory: It is the twin of Experimentation.\n\n"),
            ("company", "the Company building", "THE COMPANY BUILDING\n----------------------\n\nThe Company is buying your goods at [companyBuyingPercent].\n\n") })
        {
            TerminalKeyword moon = Word(word);
            if (word != "company") levels.Add(new SelectableLevel { PlanetName = planet, levelID = levels.Count });
            TerminalNode go = Node(word + "RouteConfirm", "Routing autopilot to " + planet + ".\nYour new balance is [playerCredits].\n\nPlease enjoy your flight.\n\n");
            go.isConfirmationNode = true;
            TerminalNode choose = Node(word + "Route", "The cost to route to " + planet + " is [totalCost]. It is \ncurrently [currentPlanetTime] on this moon.\n\nPlease CONFIRM or DENY.\n\n", 0, Noun(confirm, go), Noun(deny, cancelRoute));
            choose.displayPlanetInfo = word == "company" ? -1 : levels.Count - 1;
            routes.Add(Noun(moon, choose));
            infos.Add(Noun(moon, Node(word[0].ToString().ToUpper() + word.Substring(1) + "Info", page)));
        }
        buyableItemsList = new[] { "Flashlight", "Shovel", "Walkie-talkie" }.Select(name => new Item { itemName = name }).ToArray();
        var buys = new List<CompatibleNoun>();
        foreach ((string product, string plural, int cost, int index) in new[] { ("Flashlight", "flashlights", 15, 0), ("Shovel", "shovels", 30, 1), ("Walkie-talkie", "walkie-talkies", 12, 2), ("Green suit", "the Green suit", 60, -1) })
        {
            TerminalNode ordered = Node("buy" + product + "Confirm", index < 0
                ? "Ordered " + plural + "! Your new balance is [playerCredits].\n\n"
                : "Ordered [variableAmount] " + plural + ". Your new balance is [playerCredits].\n\nOur contractors enjoy fast, free shipping while on the job! Any purchased items will arrive hourly at your approximate location.\n\n");
            ordered.isConfirmationNode = true;
            TerminalNode order = Node("buy" + product, index < 0
                ? "You have requested to order " + plural + ".\nTotal cost of item: [totalCost].\n\nPlease CONFIRM or DENY.\n\n"
                : "You have requested to order " + plural + ". Amount: [variableAmount].\nTotal cost of items: [totalCost].\n\nPlease CONFIRM or DENY.\n\n", cost, Noun(confirm, ordered), Noun(deny, cancelBuy));
            order.buyItemIndex = ordered.buyItemIndex = index;
            buys.Add(Noun(Word(product.ToLower()), order));
        }
        TerminalNode snareFlea = Node("SnareFleaFile", "SNARE FLEA\n\nSigurd's danger level: 50%\n\nScientific name: Dolus scolopendra\nSnare fleas cling to ceilings and drop onto the heads of their prey.\n\n");
        snareFlea.creatureName = "Snare flea";
        snareFlea.creatureFileID = 0;
        enemyFiles.Add(snareFlea);
        infos.Add(Noun(Word("snare flea"), snareFlea));
        TerminalNode firstLog = Node("LogFile1", "FIRST LOG - JULY 4\n\nI have been put in charge of the crew. The pay is bad, but the Company says that will change.\n\n");
        firstLog.creatureName = "First log - July 4";
        firstLog.storyLogFileID = 0;
        logEntryFiles.Add(firstLog);
        moonsCatalogueList = levels.ToArray();
        route.compatibleNouns = routes.ToArray();
        info.compatibleNouns = infos.ToArray();
        buy.compatibleNouns = buys.ToArray();
        view.compatibleNouns = new[] { Noun(Word("first"), firstLog) };
        terminalNodes.allKeywords = keywords.ToArray();
    }
}
