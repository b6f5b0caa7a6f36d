// The example: starts scene 0 and reads lines from standard input, each a number of seconds to let
// pass or the name of a button's handler to press ("PreloadNextScene MainScene" takes its
// argument). After each line it prints one status line; it ends at the end of input or on Quit.
using System;
using System.Globalization;
using UnityEngine;

Host.Start();
string line;
while (!Engine.quitRequested && (line = Console.ReadLine()) != null)
{
    if (float.TryParse(line, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
        Host.Pass(seconds);
    else
        Host.Press(line.Trim());
    Console.WriteLine(Host.Status());
}
