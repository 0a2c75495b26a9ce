// Starts the game at its main menu and reads one command a line (see README.md).
using System;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        Debug.Writer = null;
        var host = new Host();
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
            Console.Write(host.Do(line));
    }
}
