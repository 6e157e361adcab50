/*
 * Drives the game through text commands, then checks the active scene, the current screen and the
 * objects in play. Each test gets a Commands object from Game.Start, taps buttons by path, types
 * into fields and advances game time with wait. Where a tap is expected to be refused, the test
 * compares the text that Execute returns, which names the blocking object. The tests cover four
 * things: saved tuning reaching scene 1, popups blocking the buttons under them, the Menu opening
 * on a second launch, and Test returning to the tuning scene.
 */
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class SceneTests
    {
        [Fact]
        public void PlayTakesTheSavedTuningIntoTheGame()
        {
            Commands game = Game.Start();
            game.Do("tap AI");
            // The typed count, 3, is checked twice after Play: once in GameManager's values and
            // once as the number of AIShip objects.
            game.Do("type AICount 3");
            game.Do("tap Save");
            // Save opens a popup, and its ExistingPanel/Save button stores the tuning before Play
            // is tapped.
            game.Do("tap ExistingPanel/Save");
            game.Do("tap Play");
            game.Do("wait 0.1");
            // Scene 1 is the game; the short wait lets it load first.
            Assert.Equal(1, Engine.ActiveScene);
            Assert.Equal(3, GameManager.Instance.Values.AICount);
            Assert.Equal(3, Object.FindObjectsOfType<AIShip>().Length);
        }

        // A popup's backdrop stops taps on what lies under it: Load under the Save popup, another card's Watch under the
        // rewarded-skin popup, the Menu's Play under the tutorial.
        [Fact]
        public void AnOpenPopupCoversTheButtonsUnderIt()
        {
            Commands game = Game.Start();
            // Some saved play time marks a returning player, so Play reaches the Menu and its Skin
            // and Tutorial buttons.
            PlayerPrefs.SetFloat("TotalPlayTime", 10);
            game.Do("tap Save");
            Assert.Equal("error: Canvas/Tuning/Buttons/Load is covered by PopupCanvas/SavePopup/Panel", game.Execute("tap Load"));
            game.Do("tap Close");
            game.Do("tap Play");
            game.Do("wait 0.2");
            game.Do("tap Skin");
            // Watching Sponsor opens the RewardedSkin popup, so the next tap on Patron/Watch is
            // refused.
            game.Do("tap Sponsor/Watch");
            Assert.Equal("error: Canvas/Skin/Grid/Patron/Watch is covered by Canvas/RewardedSkin", game.Execute("tap Patron/Watch"));
            game.Do("wait 0.5");
            Assert.Contains("RewardedSkin/SkinName: Sponsor", Commands.Show());
            game.Do("tap RewardedSkin/Close");
            game.Do("tap Skin/Close");
            game.Do("tap Tutorial");
            Assert.Equal("error: Canvas/Menu/Container/Play is covered by Canvas/Tutorial", game.Execute("tap Menu/Container/Play"));
            Assert.Equal(UIScreenType.Menu, UIScreenController.Instance.CurrentScreenType);
        }

        [Fact]
        public void SecondLaunchOpensTheMenuWithTheLastRound()
        {
            // One data folder is shared by all three starts, so the second and third launches see
            // what earlier ones saved.
            string data = Game.NewDataFolder();
            Commands game = Game.Start(data);
            game.Do("tap Play");
            game.Do("wait 0.1");
            // With no play time saved yet, the first launch opens the First screen, not the Menu.
            Assert.Equal(UIScreenType.First, UIScreenController.Instance.CurrentScreenType);
            (game = Game.Start(data)).PlayFirstRound();
            game.Do("wait 40");
            // The survive time is cut to whole seconds, because the Menu shows it as "LastTime: "
            // followed by that number.
            int lastTime = (int)ScoreManager.LastSurviveTime;
            Assert.True(lastTime > 0);
            game.Do("quit");

            game = Game.Start(data);
            game.Do("tap Play");
            game.Do("wait 0.1");
            Assert.Equal(UIScreenType.Menu, UIScreenController.Instance.CurrentScreenType);
            Assert.Contains("LastTime: " + lastTime, Commands.Show());
        }

        [Fact]
        public void TestButtonGoesBackToTheTuningScreen()
        {
            Commands game = Game.Start();
            game.PlayFirstRound();
            game.Do("wait 40");
            // The first round's manager is kept, so the later check can show that the next round
            // runs on a new instance.
            GameManager first = GameManager.Instance;
            game.Do("tap Test");
            game.Do("wait 0.1");
            // Scene 0 is the tuning scene, where TestSettingTabManager exists.
            Assert.Equal(0, Engine.ActiveScene);
            Assert.NotNull(TestSettingTabManager.Instance);

            // Back in the game, the new scene's manager and pools run the next round.
            game.Do("tap Play");
            game.Do("wait 0.1");
            game.Do("tap Menu/Container/Play");
            game.Do("wait 2");
            Assert.True(GameManager.Instance != first && GameManager.Instance.Player.IsAlive);
            // Every pooled AI on the field must hang under the new manager's ShipContainer, not
            // the one from the scene that was left.
            Assert.All(AIPool.Instance.AIOnField, ai => Assert.Same(GameManager.Instance.ShipContainer, ai.transform.parent));
        }
    }
}
