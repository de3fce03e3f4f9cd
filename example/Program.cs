// The start: builds the game's scene and passes the player's typed commands on to it.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        string saveDir = Path.GetFullPath("save");
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--save") saveDir = Path.GetFullPath(args[i + 1]);
            else if (args[i] == "--store") GameManager.STORE_TYPE = Enum.Parse<GameManager.STORE>(args[i + 1]);
            else if (args[i] == "--platform") Application.platform = Enum.Parse<RuntimePlatform>(args[i + 1]);
        }
        GameHost game = new GameHost(saveDir);
        game.Wait(0.5f);
        Console.Write(game.Show());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Typed commands are on the screen already; piped ones are echoed.
            if (Console.IsInputRedirected) Console.WriteLine("> " + line);
            if (!game.Execute(line, Console.Out)) break;
        }
    }
}
