// The start: plays Unity's part for the game's scripts, reading one command a line from standard input.
using System;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        Host.Start();
        Console.WriteLine("Started in Szene StartMenu. Commands: key, click, walk, look, wait, goto, press, type, select, state, list, show, quit.");
        string line;
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            if (line.Trim() == "quit") break;
            Console.Write(Host.Do(line));
        }
    }
}
