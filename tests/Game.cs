// Test helper: starts the host on a fresh data folder, as a player's first launch would.
using System;
using System.IO;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public static class Game
    {
        // A new data folder, the engine reset, scene 0 loaded: the commands a player types.
        public static Commands Start(string data = null, bool fill = true, bool internet = true)
        {
            data = data ?? NewDataFolder();
            Program.Start(new Settings { DataFolder = data, AdFill = fill, Internet = internet });
            return new Commands();
        }

        public static string NewDataFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        // Tuning screen Play, then the First screen's Play and the video tutorial's Play: a first round.
        public static void PlayFirstRound(this Commands game)
        {
            game.Do("tap Play");
            game.Do("wait 0.1");
            game.Do("tap First/Container/Play");
            game.Do("tap Tutorial/Play");
        }

        // Runs a command and fails the test on an error the command or the engine reports.
        public static string Do(this Commands commands, string line)
        {
            Engine.Errors.Clear();
            string answer = commands.Execute(line);
            Assert.False(answer.StartsWith("error:"), line + " -> " + answer);
            Assert.True(Engine.Errors.Count == 0, line + " -> " + string.Join("\n", Engine.Errors));
            return answer;
        }
    }
}
