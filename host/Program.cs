using System;

/// <summary>
/// dotnet run --project host -- [--prefs FILE] [--seed N] [--carrier CM|CU|CT|NONE]
/// then one command a line on standard input until quit.
/// </summary>
static class Program
{
    static void Main(string[] args)
    {
        string prefs = "playerprefs.prefs", carrier = "CM";
        int seed = 0;
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--prefs") prefs = args[i + 1];
            else if (args[i] == "--seed") seed = int.Parse(args[i + 1]);
            else if (args[i] == "--carrier") carrier = args[i + 1];
        }

        GameHost.Start(prefs, seed, carrier);
        string line;
        while (!GameHost.quit && (line = Console.ReadLine()) != null)
        {
            string output = GameHost.Run(line);
            if (output.Length > 0) Console.WriteLine(output);
        }
        UnityEngine.PlayerPrefs.Save();
    }
}
