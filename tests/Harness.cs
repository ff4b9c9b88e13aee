using System;
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Starts a program of the example the way Program.Main does, on a fresh data folder, and
    /// drives it through the example's own command language.
    /// </summary>
    public static class Harness
    {
        public static CommandRunner Start(string program, string dataFolder = null)
        {
            EngineHost.Reset();
            EngineHost.PrintLog = false;
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", dataFolder ?? NewDataFolder());
            switch (program)
            {
                case "app": AppProgram.Register(); break;
                case "xmas": XmasProgram.Register(); break;
                case "shopping": ShoppingProgram.Register(); break;
                case "actions": ActionsProgram.Register(); break;
            }
            var runner = new CommandRunner();
            EngineHost.LoadScene(0);
            EngineHost.RunFrames(3);
            return runner;
        }

        public static string NewDataFolder()
        {
            return Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));
        }

        /// <summary>Runs the lines in order and gives back all they printed.</summary>
        public static string Run(this CommandRunner runner, params string[] lines)
        {
            return string.Join("\n", lines.Select(runner.Execute));
        }
    }
}
