using System;
using UnityEngine;

/// <summary>
/// Starts the game as the engine would and plays it from typed commands, one a line:
/// tap X Y, back, wait SECONDS, quit. The save file goes to the folder given as the first
/// argument, else the current folder.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        GameScene scene = GameScene.Build(args.Length > 0 ? args[0] : ".");
        Console.WriteLine(scene.Status());
        string line;
        while (Engine.quit == false && (line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            Console.WriteLine(scene.Run(line));
        }
    }
}
