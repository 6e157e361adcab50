/*
 * Drives the game through text commands to check tuning presets: saving one under a new name and
 * loading it after a restart, refusing a duplicate name or invalid values, and acting on reset or
 * delete only after confirmation. SaveAs and Load wrap the tap and type sequences of the save and
 * load dialogs, and Field reads back an input's text.
 */
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class TuningTests
    {
        static string Field(string name)
        {
            // Single throws unless exactly one InputField matches the name, which fails the test.
            return Commands.Find<InputField>(name).Single().text;
        }

        static void SaveAs(Commands game, string name)
        {
            game.Do("tap Save");
            game.Do("tap New");
            game.Do("type Name " + name);
            // The NewPanel/ prefix targets the confirming button rather than the main Save tapped
            // first.
            game.Do("tap NewPanel/Save");
        }

        static void Load(Commands game, string name)
        {
            game.Do("tap Load");
            game.Do("tap " + name);
            game.Do("tap Panel/Load");
        }

        [Fact]
        public void PresetSavedUnderANewNameLoadsBackAfterARestart()
        {
            string data = Game.NewDataFolder();
            Commands game = Game.Start(data);
            Assert.True(File.Exists(Path.Combine(data, "setting.json")));
            Assert.Equal("7", Field("ShipSpeed"));
            game.Do("type ShipSpeed 9");
            SaveAs(game, "fast");
            game.Do("quit");

            // Restarting on the same data folder means the "fast" preset can only come from disk.
            game = Game.Start(data);
            Load(game, "default");
            // Default still reads 7, so saving "fast" left the default preset unchanged.
            Assert.Equal("7", Field("ShipSpeed"));
            Load(game, "fast");
            Assert.Equal("9", Field("ShipSpeed"));
        }

        [Fact]
        public void ExistingNameAndBadValuesAreRefusedWithTheirMessages()
        {
            Commands game = Game.Start();
            // "default" already exists, so this save is expected to be refused.
            SaveAs(game, "default");
            Assert.Contains("Setting already exist!", Commands.Show());
            game.Do("tap Close");

            game.Do("tap PowerUp");
            game.Do("type ShipStealthAbilityCoolDown 1");
            game.Do("tap Save");
            Assert.Contains("Stealth ability duration must be equal or shorter than cool down", Commands.Show());
        }

        [Fact]
        public void ResetAndDeleteActOnlyAfterAYes()
        {
            Commands game = Game.Start();
            SaveAs(game, "spare");
            game.Do("type ShipSpeed 3");
            game.Do("tap Reset");
            // Answering No keeps the typed 3.
            game.Do("tap No");
            Assert.Equal("3", Field("ShipSpeed"));
            game.Do("tap Reset");
            game.Do("tap Yes");
            // Yes brings back 7, the value read at startup.
            Assert.Equal("7", Field("ShipSpeed"));

            game.Do("tap Delete");
            game.Do("tap spare");
            game.Do("tap Panel/Delete");
            game.Do("tap Yes");
            game.Do("tap Load");
            Assert.DoesNotContain("spare", Commands.Show());
            Assert.Contains("default", Commands.Show());
        }

        [Fact]
        public void ClassicPanelRefusesTooFewMissiles()
        {
            Commands game = Game.Start();
            game.Do("tap Classic");
            game.Do("type MissileCount 10");
            game.Do("tap SavePlay");
            Assert.Contains("You must increase missile count to 24", Commands.Show());
            // The scene index stays 0, so the refused SavePlay does not start play.
            Assert.Equal(0, Engine.ActiveScene);
        }
    }
}
