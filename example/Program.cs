using System;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// The start: dotnet run --project example -- app|xmas|shopping|actions. Builds the program's
    /// scenes, loads scene 0, then runs one command a line from standard input.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            string program = args.Length > 0 ? args[0] : "";
            switch (program)
            {
                case "app": AppProgram.Register(); break;
                case "xmas": XmasProgram.Register(); break;
                case "shopping": ShoppingProgram.Register(); break;
                case "actions": ActionsProgram.Register(); break;
                default:
                    Console.Error.WriteLine("usage: dotnet run --project example -- app|xmas|shopping|actions");
                    return 1;
            }

            EngineHost.PrintLog = true;
            var runner = new CommandRunner();
            EngineHost.LoadScene(0);
            EngineHost.RunFrames(3);

            string line;
            while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
            {
                // Blank lines and # comments let command files carry notes.
                if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#"))
                    continue;
                Console.WriteLine("> " + line);
                string output = runner.Execute(line);
                if (output.Length > 0)
                    Console.WriteLine(output);
            }
            if (EngineHost.QuitRequested)
                Console.WriteLine("application quit");
            return 0;
        }
    }
}
