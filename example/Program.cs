// The host's part, as Unity does it on the phone: opens scene 0, then reads one command a line from
// standard input for each touch or key, runs the frames and prints what the screen shows.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
Host.setUp = Scenes.Build;
Host.Open(0);
Show();
string line;
while (!Application.hasQuit && (line = Console.ReadLine()) != null)
{
    Console.WriteLine("> " + line);
    if (!Play(line.Split(' ', StringSplitOptions.RemoveEmptyEntries)))
    {
        Console.WriteLine("commands: wait SECONDS | colour +1 | colour -1 | start | drag X Y | release | back | pause | resume | revive | skip | restart | quit");
    }
    else if (!Application.hasQuit)
    {
        Show();
    }
}

// A tap or key lands in one frame of 1/30 s; wait runs frames; pause and resume run none.
static bool Play(string[] words)
{
    string command = words.Length > 0 ? words[0] : "";
    float[] n = words.Skip(1).Select(w => float.TryParse(w, out float v) ? v : float.NaN).ToArray();
    bool numbers = !n.Any(float.IsNaN);
    float x = n.Length > 0 ? n[0] : 0, y = n.Length > 1 ? n[1] : 0;
    if (command == "wait" && words.Length == 2 && numbers && x >= 0)
    {
        for (int i = 0; i < Math.Round(x * 30); i++) Host.Step(1 / 30f);
        return true;
    }
    if ((command == "pause" || command == "resume") && words.Length == 1)
    {
        foreach (GameObject o in Host.objects.ToList()) o.SendMessage("OnApplicationPause", command == "pause");
        return true;
    }
    GameControl game = Scenes.game;
    if (command == "back" && words.Length == 1) Input.pressed = KeyCode.Escape;
    else if (command == "colour" && words.Length == 2 && (words[1] == "+1" || words[1] == "-1") && game != null)
    {
        game.PlayColorControl((int)x);
        Scenes.player.PlayColorRead();
    }
    else if (command == "drag" && words.Length == 3 && numbers && game != null)
    {
        Input.mousePosition = new Vector3(x, y, 0);
        Scenes.joystick.OnDragIng();
    }
    else if (words.Length != 1 || game == null) return false;
    else if (command == "start") game.GameStar();
    else if (command == "release") Scenes.joystick.OnDragEnd();
    else if (command == "revive") game.ResetHuman();
    else if (command == "skip") game.loseAD();
    else if (command == "restart") game.GameReStar();
    else if (command == "quit") game.GameQuit();
    else return false;
    if (!Application.hasQuit) Host.Step(1 / 30f);
    return true;
}

// Each active UI text with its object's name and its colour, then the player's score.
static void Show()
{
    foreach (Text t in Host.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Text>()).Where(t => t?.text.Length > 0))
    {
        Console.WriteLine($"{t.name}: {t.text} [#{(int)(t.color.r * 255):x2}{(int)(t.color.g * 255):x2}{(int)(t.color.b * 255):x2}]");
    }
    if (Scenes.game != null) Console.WriteLine("score: " + Scenes.player.scores);
}
