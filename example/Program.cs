using System;
using UnityEngine;

/// <summary>
/// Loads the menu, then runs one typed command a line until the input ends or the game quits.
/// Arguments of the form Type.field=value set that field on every such component.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        var host = new Host(args);
        host.Start();
        string line;
        while (!Headless.quit && (line = Console.ReadLine()) != null)
        {
            host.Execute(line);
        }
    }
}
