using System;
using UnityEngine;

/// <summary>
/// The example start: builds the scene, boots it, then reads one command a line from standard
/// input and prints what the screen shows after each.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Host host = new Host(NinjaScene.Build());
        host.Boot();
        Console.WriteLine(host.Status());
        string line;
        while (!EngineLoop.QuitRequested && (line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            try
            {
                if (!host.Do(line))
                    Console.WriteLine("unknown command: " + line);
            }
            catch (Exception e)
            {
                Console.WriteLine("could not deliver \"" + line + "\": " + e.Message);
            }
            Console.WriteLine(host.Status());
        }
        PlayerPrefs.Save();
    }
}
