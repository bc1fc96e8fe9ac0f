// Starts the plug-in in the example host and runs the stand-in game's terminal: each line on standard
// input is typed into the terminal and submitted, and the screen is printed after each.
using System;
using UnityEngine;

Host.Start();
Terminal terminal = new GameObject("Terminal").AddComponent<Terminal>();
terminal.BeginUsingTerminal();
Console.WriteLine(terminal.screenText.text);
for (string line; (line = Console.ReadLine()) != null; )
{
    terminal.screenText.text += line;
    terminal.textAdded += line.Length;
    terminal.OnSubmit();
    Console.WriteLine("> " + line + terminal.screenText.text);
}
Host.Stop();
