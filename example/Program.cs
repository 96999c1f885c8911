// The host's part: plays the game by typed lines. Arguments: [seed] [PlayerPrefs file].
using System;

public static class Program
{
    public static void Main(string[] args)
    {
        int seed = args.Length > 0 ? int.Parse(args[0]) : Environment.TickCount;
        string prefs = args.Length > 1 ? args[1] : "game.prefs";
        var host = new Host(prefs, seed);
        Console.WriteLine(Host.Help);
        Console.Write(host.Show());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string answer = host.Execute(line);
            Console.Write(answer);
            if (UnityEngine.Application.quit) break;
        }
    }
}
