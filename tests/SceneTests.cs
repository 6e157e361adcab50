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
            game.Do("type AICount 3");
            game.Do("tap Save");
            game.Do("tap ExistingPanel/Save");
            game.Do("tap Play");
            game.Do("wait 0.1");
            Assert.Equal(1, Engine.ActiveScene);
            Assert.Equal(3, GameManager.Instance.Values.AICount);
            Assert.Equal(3, Object.FindObjectsOfType<AIShip>().Length);
        }

        [Fact]
        public void SecondLaunchOpensTheMenuWithTheLastRound()
        {
            string data = Game.NewDataFolder();
            Commands game = Game.Start(data);
            game.Do("tap Play");
            game.Do("wait 0.1");
            Assert.Equal(UIScreenType.First, UIScreenController.Instance.CurrentScreenType);
            (game = Game.Start(data)).PlayFirstRound();
            game.Do("wait 40");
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
            game.Do("tap Test");
            game.Do("wait 0.1");
            Assert.Equal(0, Engine.ActiveScene);
            Assert.NotNull(TestSettingTabManager.Instance);
        }
    }
}
