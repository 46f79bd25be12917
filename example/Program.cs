// Starts the game in the console: builds the scene, prints the screen, then runs a typed command a line.
using System;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        GameHost host = new GameHost();
        Console.WriteLine("commands: click NAME, tap N (hole 0 to 8), escape, wait S, look");
        Console.Write(host.Look());
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
            Console.Write(host.Command(line));
    }
}
