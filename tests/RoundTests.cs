/*
 * Tests of a round from start to end: each test gets a fresh game from Game.Start, reaches play
 * through Menu, Round or PlayFirstRound, then handles the live objects directly (GameManager's
 * Player and Values, AIPool's ships, MissilePool's missiles). Time moves only through "wait"
 * commands run by Do, so a test places ships, launches missiles or deals damage and reads the
 * outcome at a chosen moment from Commands.Show text or the objects. Calm and Ahead set up fixed
 * layouts, and expected numbers come from Values, so the tests follow the tuned settings.
 */
using System;
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    // Jobs J5-J10 (tutorials, starting, playing, ending and reviving a round, Start Stronger) and the rules the rounds rest on.
    public class RoundTests
    {
        static UIScreenType Current => UIScreenController.Instance.CurrentScreenType;
        static PlayerShip Player => GameManager.Instance.Player;
        /// <summary>
        /// Read through GameManager on each use, so expectations follow the tuning of the game just
        /// started.
        /// </summary>
        static Values Values => GameManager.Instance.Values;

        // A returning player (some play time saved): scene 1 opens on the Menu.
        static Commands Menu(bool fill = true, string data = null)
        {
            Commands game = Game.Start(data, fill);
            // Set after Game.Start, whose engine reset drops prefs that were never saved; the 0.2
            // s wait is all these tests allow for the Menu to open.
            PlayerPrefs.SetFloat("TotalPlayTime", 10);
            game.Do("tap Play");
            game.Do("wait 0.2");
            return game;
        }

        static void Until(Commands game, Func<bool> done, float seconds = 10)
        {
            // Advances 0.1 s at a time until done holds or about seconds of game time have passed,
            // then asserts once more, so a condition that never arrives fails the test.
            for (float t = 0; !done() && t < seconds; t += 0.1f)
            {
                game.Do("wait 0.1");
            }
            Assert.True(done());
        }

        // The visible buttons of a popup or screen, in scene order.
        static string Buttons(string panel)
        {
            // Show lists each visible button as a line such as "  button Canvas/Tutorial/Play
            // ..."; the text after the prefix, up to the first space, is kept (here "Play"), and
            // an empty result means the panel shows no buttons.
            string prefix = "  button Canvas/" + panel + "/";
            return string.Join(",", Commands.Show().Split('\n').Where(l => l.StartsWith(prefix)).Select(l => l.Substring(prefix.Length).Split(' ')[0]));
        }

        // A first round, half a second in (past the attack cooldown counted from the game's start), calmed.
        static Commands Round()
        {
            Commands game = Game.Start();
            game.PlayFirstRound();
            game.Do("wait 0.5");
            Calm();
            return game;
        }

        // Back on the Menu after a round, past the Congrats screen of any skin it unlocked.
        static void ToMenu(Commands game)
        {
            // A round that unlocks a skin ends on Congrats instead of the Menu, so both count as
            // arrival, and the loop closes Congrats screens until none is left.
            Until(game, () => Current == UIScreenType.Menu || Current == UIScreenType.Congrats);
            while (Current == UIScreenType.Congrats)
            {
                game.Do("tap Congrats/Panel/Close");
            }
        }

        // The player is shot down after that many seconds; the round's end takes its course.
        static void Die(Commands game, float seconds)
        {
            game.Do("wait " + seconds);
            // A hit of 1000 is taken as fatal; callers then expect the round's end screens.
            Player.GetHit(1000);
        }

        static void PlayFromMenu(Commands game)
        {
            // When no Menu/Container/Play button is found, as when the Start Stronger area is
            // shown, that area's Play starts the round instead.
            game.Do("tap " + (Commands.Find<Button>("Menu/Container/Play").Any() ? "Menu/Container/Play" : "StartStrongerArea/Play"));
        }

        // The player held still mid-map and the AI ships parked far from it and each other, their stealth spent,
        // so only the test's own shots fly.
        static void Calm()
        {
            // The stealth the round opens with is ended here; the stealth test shows it cooling
            // down afterwards.
            Player.StealthAbility.Finish();
            Player.Speed = 0;
            Player.Position = Vector2.zero;
            // The spots lie 50 or more units from the origin and from each other; (0, -55) is
            // about 50.2 from (50, -50). Zip pairs at most five AI ships with them and leaves any
            // others where they are.
            var spots = new[] { new Vector2(50, 50), new Vector2(-50, 50), new Vector2(50, -50), new Vector2(-50, -50), new Vector2(0, -55) };
            foreach (var (ai, spot) in AIPool.Instance.AIOnField.Zip(spots))
            {
                ai.StealthAbility.Use();
                ai.StealthAbility.Finish();
                ai.Speed = 0;
                ai.Position = spot;
            }
        }

        // A parked AI ship moved that far ahead of the player, inside its attack cone, a sitting target that seeks no one.
        static AIShip Ahead(float distance)
        {
            AIShip ai = AIPool.Instance.AIOnField.First(a => a.IsAlive);
            // StopSeeking keeps this ship from targeting anyone; a negative distance puts it
            // behind the player, as the dodge case does with -25.
            ai.ShipDetector.StopSeeking();
            ai.Position = Player.Position + Player.MoveDirection.normalized * distance;
            return ai;
        }

        [Fact]
        public void VideoTutorialPlaysFromTheFirstScreenClosesFromTheMenuAndThePicturesPage()
        {
            Commands game = Game.Start(fill: false);
            game.Do("tap Play");
            game.Do("wait 0.1");
            game.Do("tap First/Container/Play");
            // The video tutorial offers only Play when opened from the first screen, and only
            // Close when opened later from the Menu.
            Assert.Equal("Play", Buttons("Tutorial"));
            game.Do("tap Tutorial/Play");
            Assert.Equal(UIScreenType.Game, Current);
            Die(game, 1);
            Until(game, () => Current == UIScreenType.Menu);
            game.Do("tap Tutorial");
            Assert.Equal("Close", Buttons("Tutorial"));
            game.Do("tap Tutorial/Close");
            Assert.Equal(UIScreenType.Menu, Current);
            // An empty list means the tutorial panel is gone.
            Assert.Equal("", Buttons("Tutorial"));

            // The picture tutorial: the first time it ends in Play, later in Close.
            foreach (string end in new[] { "Play", "Close" })
            {
                game.Do("tap Guide");
                // Page 1 shows Next, page 2 Next and Prev, and page 3, the last, only the end
                // button: Play on the first pass, Close after that.
                Assert.Equal("Next", Buttons("TutorialPages"));
                game.Do("tap TutorialPages/Next");
                Assert.Equal("Next,Prev", Buttons("TutorialPages"));
                game.Do("tap TutorialPages/Prev");
                Assert.Equal("Next", Buttons("TutorialPages"));
                game.Do("tap TutorialPages/Next");
                game.Do("tap TutorialPages/Next");
                Assert.Equal(end, Buttons("TutorialPages"));
                game.Do("tap TutorialPages/" + end);
                Assert.Equal(end == "Play" ? UIScreenType.Game : UIScreenType.Menu, Current);
                Assert.Equal("", Buttons("TutorialPages"));
                // Play starts a round, so the player dies and returns to the Menu before the
                // second pass.
                if (end == "Play")
                {
                    Die(game, 1);
                    Until(game, () => Current == UIScreenType.Menu);
                }
            }
        }

        [Fact]
        public void MenuPlayPlacesThePlayerAwayFromTheAiAndTheMapKeepsItsShipsAndPickups()
        {
            string data = Game.NewDataFolder();
            Commands game = Menu(true, data);
            // The name and the vibration toggle set here must come back on the second launch after
            // quit.
            game.Do("type Name Ace");
            game.Do("tap Vibration");
            game.Do("tap Menu/Container/Play");
            Assert.Equal(UIScreenType.Game, Current);
            Assert.Equal(Values.AICount, AIPool.Instance.AIOnField.Count(a => a.IsAlive));
            // Every AI ship starts at least 30 units from the player.
            Assert.All(AIPool.Instance.AIOnField, a => Assert.True(Vector2.Distance(a.Position, Player.Position) >= 30));
            game.Do("wait 1.1");
            // A point is on the map when both coordinates lie within half of MapSize of the
            // origin; after 1.1 s every health box and power field that Values counts must be
            // placed there.
            bool OnMap(Vector2 p) => Mathf.Abs(p.x) < Values.MapSize / 2 && Mathf.Abs(p.y) < Values.MapSize / 2;
            Assert.Equal(Values.HealthBoxCount, UnityEngine.Object.FindObjectsOfType<HealthBox>().Count(b => OnMap(b.Rigidbody2D.position)));
            Assert.Equal(Values.PowerFieldCount, UnityEngine.Object.FindObjectsOfType<PowerField>().Count(f => OnMap(f.Rigidbody2D.position)));

            // A shot-down AI stays a wreck for 1.5 s, then a ship takes its place.
            AIPool.Instance.AIOnField[0].Kill();
            // At 1.4 s the wreck still counts as gone; by 1.6 s its replacement is alive.
            game.Do("wait 1.4");
            Assert.Equal(Values.AICount - 1, AIPool.Instance.AIOnField.Count(a => a.IsAlive));
            game.Do("wait 0.2");
            Assert.Equal(Values.AICount, AIPool.Instance.AIOnField.Count(a => a.IsAlive));
            game.Do("quit");

            // Second launch on the same data folder.
            Menu(true, data);
            string menu = Commands.Show();
            Assert.Contains("field Canvas/Menu/Container/Name = Ace", menu);
            Assert.Contains("toggle Canvas/Menu/Container/Vibration = on", menu);
        }

        [Fact]
        public void RoundStartsWhenNoSpotIsThirtyUnitsFromEveryAi()
        {
            Commands game = Game.Start();
            game.Do("tap Map");
            // A 30-unit map leaves no spot 30 units from every AI ship, and the round must still
            // start.
            game.Do("type MapSize 30");
            game.Do("tap Save");
            game.Do("tap ExistingPanel/Save");
            game.PlayFirstRound();
            Assert.Equal(UIScreenType.Game, Current);
        }

        [Fact]
        public void StickSteersAndTheAttackButtonShootsDownTheLockedShip()
        {
            Commands game = Game.Start();
            game.PlayFirstRound();
            // Holding the stick left for 1 s turns the heading to nearly -x.
            game.Do("stick -1 0 1");
            Assert.True(Player.MoveDirection.x < -0.95f);
            Calm();
            // Six units ahead is inside the attack cone, and 0.4 s is enough for the lock and the
            // target sprite.
            AIShip ai = Ahead(6);
            game.Do("wait 0.4");
            Assert.Same(ai, Player.ShipDetector.TargetShip);
            Assert.True(ai.TargetSprite.enabled);
            // Leaves 20 health, so the single fire that follows is expected to kill.
            ai.GetHit(ai.Health - 20);
            // After Calm the player is at the origin heading roughly -x, which puts the ship at
            // (-6.0, -0.1).
            Assert.Contains("  ship " + ai.Name + " at (-6.0, -0.1), health 20/" + ai.MaxHealth + ", LOCKED", Commands.Show());
            game.Do("fire");
            game.Do("wait 0.5");
            Assert.False(ai.IsAlive);
            string hud = Commands.Show();
            Assert.Contains("Stats/Score: " + Player.Score, hud);
            Assert.Contains("Stats/Kills: 1", hud);
            // After the kill the bar reads 3/5, and the missile row has 3 green images to match.
            Assert.Contains("Stats/MissileBar/Ratio: 3/5", hud);
            Assert.Equal(3, Commands.Find<HorizontalLayoutGroup>("Missiles").Single().GetComponentsInChildren<Image>().Count(i => i.color == Color.green));
            Assert.Contains("Player/UIVisuals/KillCount: x1", hud);
            Assert.Contains("Leaderboard/PlayerRow/Score: " + Player.Score, hud);
            Assert.Contains("KillNotifier/Message/Text: You destroyed <color=red>\"" + ai.Name + "\"</color>", hud);
        }

        [Fact]
        public void HealthBoxesHealPowerFieldsStopMissilesAndTheZoneBoundsTheShip()
        {
            Commands game = Round();
            game.Do("wait 0.6");
            // Fifty damage first leaves room for the heal; afterwards the box must have moved off
            // the ship's spot.
            Player.GetHit(50);
            // Only boxes within MapSize of the origin are picked; any farther away are passed
            // over.
            HealthBox box = UnityEngine.Object.FindObjectsOfType<HealthBox>().First(b => b.Rigidbody2D.position.magnitude < Values.MapSize);
            Player.Position = box.Rigidbody2D.position;
            game.Do("wait 0.1");
            Assert.Equal(Values.ShipHealth - 50 + Values.HealthBoxCollectAmount, Player.Health);
            Assert.NotEqual(Player.Position, box.Rigidbody2D.position);

            // A ship switches a field on; a missile aimed at the ship inside it blows up on the field.
            PowerField field = UnityEngine.Object.FindObjectsOfType<PowerField>().First(f => f.Rigidbody2D.position.magnitude < Values.MapSize);
            Player.Position = field.Rigidbody2D.position;
            // 0.6 s on the field switches it on; the missile from 10 units ahead then blows up on
            // the field, and health stays where the heal left it.
            game.Do("wait 0.6");
            Assert.True(field.ActivatedIcon.activeSelf);
            AIShip shooter = Ahead(10);
            Missile missile = MissilePool.Instance.GetItem();
            missile.Initialize(shooter, Player, Color.red, 25);
            game.Do("wait 1");
            Assert.False(missile.IsAlive);
            Assert.Equal(Values.ShipHealth - 50 + Values.HealthBoxCollectAmount, Player.Health);

            // Past the safe zone the arrow points back; past the danger zone the ship is lost.
            Player.Position = new Vector2(Values.MapSize / 2 + 10, 0);
            game.Do("wait 0.1");
            string hud = Commands.Show();
            Assert.Contains("Game/DeadZone: GET BACK TO THE SAFE ZONE!", hud);
            Assert.Contains("Player/DirectionArrow/SafeZoneText:", hud);
            // At 10 units past half of MapSize only the warnings showed; at 35 past it the ship is
            // lost within 0.1 s.
            Player.Position = new Vector2(Values.MapSize / 2 + 35, 0);
            game.Do("wait 0.1");
            Assert.False(Player.IsAlive);
        }

        [Fact]
        public void RoundEndSavesTheStatsReportsTheBestsAndTheDeathScreenClosesItself()
        {
            Commands game = Game.Start(fill: false);
            // The signed-in flag lets the round's end report the bests to SocialStandIn without a
            // Leaderboard tap; like any pref, it is set after Game.Start.
            PlayerPrefs.SetInt("SocialPlatformLoggedIn", 1);
            PlayerPrefs.SetFloat("TotalPlayTime", 10);
            game.Do("tap Play");
            game.Do("wait 0.2");
            game.Do("tap Menu/Container/Play");
            // Calm keeps the AI ships away, so the 40 added points are the round's whole score.
            Calm();
            Player.AddPoint(40);
            Die(game, 6);
            Assert.Equal(40, ScoreManager.LastScore);
            Assert.Equal(40, ScoreManager.BestScore);
            Assert.True(ScoreManager.LastSurviveTime >= 5);
            // The best score reaches the high-score board.
            Assert.Equal(40, SocialStandIn.Scores["YOUR_HIGH_SCORE_LEADERBOARD_ID"]);
            Assert.NotNull(GameAnalyticsSDK.GameAnalyticsStandIn.CustomDimension02);
            // The Death screen opens between 1.4 s and 1.6 s after the hit.
            game.Do("wait 1.4");
            Assert.Equal(UIScreenType.Game, Current);
            game.Do("wait 0.2");
            Assert.Equal(UIScreenType.Death, Current);
            Assert.Contains("Death/Score: 40", Commands.Show());
            Assert.Contains("Death/Time: " + ScoreManager.LastSurviveTime, Commands.Show());
            // It closes itself to the Menu between 2.3 s and 2.5 s after opening.
            game.Do("wait 2.3");
            Assert.Equal(UIScreenType.Death, Current);
            game.Do("wait 0.2");
            Assert.Equal(UIScreenType.Menu, Current);
            Assert.Contains("Stats/LastScore: 40", Commands.Show());
        }

        [Fact]
        public void ReviveThroughTheAdKeepsTheRoundWhileExpiryOrCloseEndIt()
        {
            Commands game = Round();
            Player.AddKill();
            // AddKill raises the level to 1, and the round ends after 5 s, long enough for a
            // revive offer; its score and time are kept for the comparison after the revive.
            Die(game, 5);
            int score = Player.Score, time = (int)ScoreManager.LastSurviveTime;
            game.Do("wait 1.6");
            Assert.Equal(UIScreenType.Revive, Current);
            // The offer counts down from 5.
            Assert.Contains("Revive/Countdown: 5", Commands.Show());
            game.Do("tap Revive/Watch");
            Until(game, () => Current == UIScreenType.Game, 1);
            Assert.Single(IronSourceStandIn.Shows, s => s.AdUnit == "rewardedvideo");
            Assert.True(Player.IsAlive);
            // Level, score and kills come back as they were, and the round clock resumes from the
            // time saved at death.
            Assert.Equal((1, score, 1), (Player.Level, Player.Score, Player.KillCount));
            Assert.Contains("Stats/Time: " + time, Commands.Show());

            // A revived round ends on the Death screen; the next offers expire or are closed.
            Die(game, 1);
            // A round already revived goes straight to Death.
            game.Do("wait 1.6");
            Assert.Equal(UIScreenType.Death, Current);
            // Two more rounds from the Menu, each past 5 s: letting the countdown run out (5.1 s)
            // and tapping Close both end on Death, and neither plays a video.
            foreach (string decline in new[] { "wait 5.1", "tap Revive/Close" })
            {
                ToMenu(game);
                PlayFromMenu(game);
                Die(game, 5.5f);
                game.Do("wait 1.6");
                Assert.Equal(UIScreenType.Revive, Current);
                game.Do(decline);
                Assert.Equal(UIScreenType.Death, Current);
            }
            Assert.Single(IronSourceStandIn.Shows, s => s.AdUnit == "rewardedvideo");
        }

        [Fact]
        public void StartStrongerComesAfterTheConfiguredRoundsWithItsExtraMissiles()
        {
            // Each pass is a new game on a new data folder, so round and Start Stronger counts
            // begin at zero.
            foreach (bool fill in new[] { true, false })
            {
                Commands game = Menu(fill);
                for (int round = 0; round < 2; round++)
                {
                    Assert.DoesNotContain("START STRONGER", Commands.Show());
                    PlayFromMenu(game);
                    Die(game, 1);
                    ToMenu(game);
                }
                // After two short rounds Start Stronger is offered only with ad fill; taking it
                // fills the bar to 7/7 instead of the usual 4/4 and counts once.
                Assert.Equal(fill, Commands.Show().Contains("START STRONGER"));
                game.Do(fill ? "tap StartStronger" : "tap Menu/Container/Play");
                Until(game, () => Current == UIScreenType.Game, 1);
                Assert.Contains("Stats/MissileBar/Ratio: " + (fill ? "7/7" : "4/4"), Commands.Show());
                Assert.Equal(fill ? 1 : 0, DataManager.TotalStartStrongerCount);
            }
        }

        [Fact]
        public void TargetedAimlessDodgedAndKillingHitsScoreTheirOwnPoints()
        {
            Commands game = Round();
            // An AI's targeted, then aimless missile, each launched 4 units behind the player along the AI's heading,
            // where the player's cone may see the AI: the player seeks no target meanwhile.
            AIShip ai = Ahead(4);
            int start = ai.Score;
            Player.ShipDetector.StopSeeking();
            foreach (Ship target in new[] { Player, null })
            {
                // Placing the AI 4 units back along its own heading puts the player straight in
                // its line of fire, for the aimed missile and the aimless one alike.
                ai.Position = Player.Position - ai.MoveDirection.normalized * 4;
                MissilePool.Instance.GetItem().Initialize(ai, target, Color.red, 25);
                game.Do("wait 0.5");
            }
            // Two 25-damage hits take 50 off full health, and the shooter earns one targeted and
            // one aimless hit.
            Assert.Equal(Values.ShipHealth - 50, Player.Health);
            Assert.Equal(start + Values.PointByTargetedHit + Values.PointByAimlessHit, ai.Score);

            // The player's aimless shot (fired before the cone locks), then a targeted one.
            Player.ShipDetector.StartSeeking();
            // Seeking restarts, but the shot fired at once comes before the lock, so it counts as
            // aimless; the player's score is exactly that amount.
            Ahead(4);
            game.Do("fire");
            game.Do("wait 0.5");
            Assert.Equal(Values.PointByAimlessHit, Player.Score);

            // Half a second later the lock is on, and the next shot counts as targeted.
            Assert.Same(ai, Player.ShipDetector.TargetShip);
            game.Do("fire");
            game.Do("wait 0.5");
            Assert.Equal(Values.PointByAimlessHit + Values.PointByTargetedHit, Player.Score);

            ai.GetHit(ai.Health - 10);
            // The kill share is read before the kill: the victim's score times PointByKillRatio,
            // cut to an int; a score of 30 at a ratio of 0.5 gives 15.
            int before = Player.Score, share = (int)(ai.Score * Values.PointByKillRatio);
            game.Do("fire");
            game.Do("wait 0.5");
            Assert.False(ai.IsAlive);
            Assert.Equal(before + Values.PointByTargetedHit + share, Player.Score);

            // A missile that runs out of time before it reaches the flying player counts as dodged; it fades
            // back into its pool, as the "+N" texts do into theirs.
            before = Player.Score;
            float health = Player.Health;
            // Back at full speed the ship flies away from a missile fired 25 units behind it,
            // which runs out of life before catching up.
            Player.Speed = Values.ShipSpeed;
            AIShip shooter = Ahead(-25);
            Missile missile = MissilePool.Instance.GetItem();
            missile.Initialize(shooter, Player, Color.red, 25);
            game.Do("wait " + (Values.MissileLifeTime + 0.2f));
            Assert.Equal(health, Player.Health);
            Assert.Equal(before + Values.PointByDodge, Player.Score);
            // Just after expiry the missile is still enabled and fading.
            Assert.True(missile.enabled && missile.SpriteRenderer.color.a < 1f);
            game.Do("wait 1.3");
            // 1.3 s later it is back in its pool: disabled, not simulated, scale reset and parked
            // at (1000, 1000).
            Assert.True(!missile.enabled && !missile.Rigidbody2D.simulated && missile.transform.localScale == Vector3.one);
            Assert.Equal(new Vector3(1000f, 1000f, 0f), missile.transform.localPosition);
            // Every "+N" label has been emptied and reset to green.
            Assert.All(UnityEngine.Object.FindObjectsOfType<TMPro.TextMeshPro>().Where(t => t.GetComponent<CollectedPointText>()),
                t => Assert.True(t.text == "" && t.color == Color.green));
        }

        [Fact]
        public void KillsLevelTheShipUpToItsCapsAndCallHuntersByLevel()
        {
            Commands game = Round();
            // Extra missiles are added first; the final bar check compares the count against
            // ShipMaxMissileCount.
            Player.AddExtraMissile(Values.ShipExtraMissileCount);
            int cap = Values.ShipLevelCap;
            // Kills run from 0 to cap + 1, two past the cap, and the hunter count is read at index
            // min(kills, cap - 1); with a cap of 5 the indices are 0 to 4, then 4 twice more.
            for (int kills = 0; kills <= cap + 1; kills++)
            {
                game.Do("wait 0.1");
                int hunters = Values.LevelHardnessDataList[Math.Min(kills, cap - 1)].hunterCount;
                // AI ships with Index up to that count, inclusive, are Hunters; the rest are
                // Classic.
                Assert.All(AIPool.Instance.AIOnField, a => Assert.Equal(a.Index <= hunters ? AIMode.Hunter : AIMode.Classic, a.AIMode));
                Player.AddKill();
            }
            // Level, ship scale and camera size stop at the cap despite the extra kills.
            Assert.Equal(cap, Player.Level);
            Assert.Equal(Values.ShipScale + cap * Values.ShipScaleChangeAmount, Player.transform.localScale.x, 3);
            Assert.Equal(Values.CameraSize + cap * Values.CameraSizeChangeAmount, FollowingCamera.Instance.TargetSize, 3);
            Assert.Contains("Stats/MissileBar/Ratio: " + Player.MissileCount + "/" + Values.ShipMaxMissileCount, Commands.Show());
        }

        [Fact]
        public void MissilesReloadOneByOneAndStealthCoolsDownLongerAfterItsFirstUse()
        {
            Commands game = Game.Start();
            game.PlayFirstRound();
            game.Do("wait 0.5");
            // The round opens with the player's stealth in use; Calm ends it.
            Assert.True(Player.StealthAbility.InUse);
            Calm();
            // Firing for 0.9 s leaves 1 of 4 missiles, and stealth tapped right after is not
            // ready.
            game.Do("fire 0.9");
            Assert.Contains("Ratio: 1/4", Commands.Show());
            game.Do("tap Stealth");
            Assert.False(Player.StealthAbility.InUse);
            Assert.Contains("AbilityFeedback: STEALTH IS NOT READY", Commands.Show());
            // Missiles return one at a time: 2/4 after 1.3 s, 3/4 a second later, 4/4 1.5 s after
            // that.
            game.Do("wait 1.3");
            Assert.Contains("Ratio: 2/4", Commands.Show());

            // The first cooldown is only as long as the stealth itself; later ones take the full cooldown.
            game.Do("wait 1");
            game.Do("tap Stealth");
            Assert.True(Player.StealthAbility.InUse);
            Assert.Contains("Ratio: 3/4", Commands.Show());
            game.Do("wait 1.5");
            Assert.Contains("Ratio: 4/4", Commands.Show());
            game.Do("wait 2");
            Assert.False(Player.StealthAbility.InUse);
            // Counting from the second tap (1.5 + 2 + cooldown - 4 s), stealth is still not ready
            // 0.5 s short of ShipStealthAbilityCoolDown and is ready 0.1 s past it.
            game.Do("wait " + (Values.ShipStealthAbilityCoolDown - 4));
            game.Do("tap Stealth");
            Assert.False(Player.StealthAbility.InUse);
            Assert.Contains("AbilityFeedback: STEALTH IS NOT READY", Commands.Show());
            game.Do("wait 0.6");
            game.Do("tap Stealth");
            Assert.True(Player.StealthAbility.InUse);
        }

        [Fact]
        public void StickFollowsItsOwnFingerAndTheDynamicStickSeesTouchesOfFramesWithoutAFixedStep()
        {
            Commands game = Game.Start();
            game.PlayFirstRound();
            // Finger 1 drags the stick while finger 0, listed after it, holds elsewhere.
            AnalogController stick = UnityEngine.Object.FindObjectsOfType<AnalogController>().Single(s => s.GetType() == typeof(AnalogController));
            var at = new Vector2(Screen.width * 0.25f, Screen.height * 0.2f);
            // The drag's pointerId of 1 is the finger the stick must keep, as FingerId shows.
            Input.SetTouches(new Touch { fingerId = 1, position = at }, new Touch { fingerId = 0, position = at * 3 });
            stick.OnBeginDrag(new UnityEngine.EventSystems.PointerEventData(null) { pointerId = 1, position = at });
            Assert.Equal(1, stick.FingerId);

            // At 25 fixed steps a second, the first 50 fps frame runs none.
            UIScreenController.Instance.GameScreen.DynamicAnalogObject.SetActive(true);
            var parent = (RectTransform)UnityEngine.Object.FindObjectsOfType<DynamicAnalogController>().Single().transform.parent;
            // Each 0.02 s wait is one frame; the stick's parent must leave (10000, 10000) on Began
            // and Moved and go back there on Ended.
            Time.fixedDeltaTime = 0.04f;
            foreach (TouchPhase phase in new[] { TouchPhase.Began, TouchPhase.Moved, TouchPhase.Ended })
            {
                Input.SetTouches(new Touch { fingerId = 0, position = at, phase = phase });
                game.Do("wait 0.02");
                Assert.Equal(phase != TouchPhase.Ended, parent.anchoredPosition != new Vector2(10000, 10000));
            }
        }

        [Fact]
        public void LeaderboardRanksTwentyShipsHighestScoreFirst()
        {
            Commands game = Game.Start();
            game.Do("tap AI");
            game.Do("type AICount 20");
            game.Do("tap Save");
            game.Do("tap ExistingPanel/Save");
            game.PlayFirstRound();
            game.Do("wait 0.5");
            Ship[] ranked = GameManager.Instance.Ships.Where(s => s.IsAlive).OrderBy(s => s.Rank).ToArray();
            // Twenty AI ships plus the player give ranks 0 to 20 in order, each score no higher
            // than the one ranked before it; in the Skip(1) check, ranked[i] is the previous ship.
            Assert.Equal(Enumerable.Range(0, 21), ranked.Select(s => s.Rank));
            Assert.All(ranked.Skip(1), (s, i) => Assert.True(s.Score <= ranked[i].Score));
        }

        [Fact]
        public void PlayerLocksAShipJustPastZeroDegreesAndDropsItOnceOutOfRange()
        {
            Commands game = Game.Start();
            game.PlayFirstRound();
            // Steering along (1, -0.17) for 2 s heads the ship a little below the +x axis, so the
            // target placed 6 units out along Utilities.DegtoVector2(10) lies across zero degrees
            // from the heading.
            game.Do("stick 1 -0.17 2");
            Calm();
            AIShip ai = Ahead(6);
            ai.Position = Player.Position + Utilities.DegtoVector2(10) * 6;
            game.Do("wait 0.4");
            Assert.Same(ai, Player.ShipDetector.TargetShip);
            // Thirty units straight up is out of range; after ShipKeepAsTargetTime plus 0.2 s the
            // lock and its sprite are gone.
            ai.Position = Player.Position + new Vector2(0, 30);
            game.Do("wait " + (Values.ShipKeepAsTargetTime + 0.2f));
            Assert.Null(Player.ShipDetector.TargetShip);
            Assert.False(ai.TargetSprite.enabled);
        }

        [Fact]
        public void MissilesCollidingWithNoExplosionLeftStillDie()
        {
            Commands game = Round();
            // Takes every explosion from the pool, so none is left when the missiles meet.
            while (MissileExplosionPool.Instance.GetItem() != null)
            {
            }
            AIShip[] ais = AIPool.Instance.AIOnField.Take(2).ToArray();
            Missile[] missiles = ais.Select(ai => MissilePool.Instance.GetItem()).ToArray();
            missiles[0].Initialize(ais[0], null, Color.red, 25);
            missiles[1].Initialize(ais[1], null, Color.red, 25);
            game.Do("wait 0.2");
            // Moving missile 1 onto missile 0 makes them collide.
            missiles[1].Rigidbody2D.position = missiles[0].Position;
            game.Do("wait 0.1");
            Assert.All(missiles, m => Assert.False(m.IsAlive));
        }

        [Fact]
        public void ANotificationOnAReusedLabelStaysUntilItsOwnFadeEnds()
        {
            Commands game = Round();
            game.Do("wait 1");
            // Four quick one-point hits reuse one notification label, and its text must still read
            // ": 96 Damage" 0.7 s and 1 s later.
            for (int hit = 1; hit <= 4; hit++)
            {
                Player.GetHit(1);
            }
            game.Do("wait 0.7");
            Assert.Contains(": 96 Damage", Commands.Show());
            game.Do("wait 0.3");
            Assert.Contains(": 96 Damage", Commands.Show());
        }

        [Fact]
        public void DangerZoneFrameResizedToItsOwnSizeKeepsItsShape()
        {
            Commands game = Round();
            DangerZoneController zone = UnityEngine.Object.FindObjectsOfType<DangerZoneController>().Single();
            Mesh mesh = zone.DangerZoneMesh.GetComponent<MeshFilter>().mesh;
            // A separate copy of the generated vertices, to compare with after the resize.
            Vector3[] generated = (Vector3[])mesh.vertices.Clone();
            // SetOuterSize is given half of DangerZoneOuterSize, and the frame must come out with
            // exactly the vertices it was generated with.
            zone.DangerZoneMesh.SetOuterSize(zone.DangerZoneOuterSize / 2);
            Assert.Equal(generated, mesh.vertices);
        }

        [Fact]
        public void WanderKeepsItsCircleAndAnObstacleAroundTheShipPushesAFiniteForce()
        {
            Game.Start();
            Vector2 displacement = Vector2.zero, wander = Vector2.zero;
            // Thirty calls carry the displacement through ref, as successive frames do; the result
            // must stay within 3 units, with a small float margin.
            for (int frame = 0; frame < 30; frame++)
            {
                wander = Steering.Wander(new Vector2(1, 0), 1, 2, 40, ref displacement);
            }
            Assert.True(wander.magnitude <= 3.001f);

            CircleCollider2D rock = Build.Add<CircleCollider2D>(Build.Node("Rock"), "radius", 1f);
            // For a ship inside the rock, the push must have finite components, not NaN or
            // infinity.
            Vector2 push = Steering.AvoidCollision(rock, new Vector2(1, 0), new Vector2(0.3f, 0.2f), 7, 3);
            Assert.True(float.IsFinite(push.x) && float.IsFinite(push.y));
        }

        [Fact]
        public void AShipPowerFieldStopsItsSpinWhenItGoesBackToItsPool()
        {
            Commands game = Round();
            // A hand-built prefab (an inactive node with a Visual child, fields set by name) and a
            // pool over it, initialized so ShipPowerFieldPool.Instance hands out copies.
            GameObject prefab = Build.Node("ShipPowerField", null, false);
            Transform visual = Build.Node("Visual", prefab.transform).transform;
            var field = Build.Add<ShipPowerField>(prefab, "m_Rigidbody2D", Build.Add<Rigidbody2D>(prefab), "m_Visual", visual);
            Build.Add<ShipPowerFieldPool>(Build.Node("ShipPowerFieldPool"), "itemPrefab", field).Initialize();
            field = ShipPowerFieldPool.Instance.GetItem();
            field.Initialize(Vector2.zero);
            // Twice the grow time plus the duration and 0.2 s outlasts the field; it must then be
            // inactive, with no tween left running on its Visual.
            game.Do("wait " + (2 * Values.PowerFieldGrowTime + Values.PowerFieldDuration + 0.2f));
            Assert.False(field.gameObject.activeSelf);
            Assert.False(DG.Tweening.DOTween.IsTweening(field.transform.Find("Visual")));
        }

        [Fact]
        public void RoundUnderFiveSecondsGoesStraightToDeath()
        {
            Commands game = Game.Start();
            game.PlayFirstRound();
            // Three seconds is under five, so even with a rewarded ad loaded the round ends on
            // Death without a revive offer.
            Die(game, 3);
            game.Do("wait 1.6");
            Assert.True(AdManager.Instance.IsRewardedAdLoaded());
            Assert.Equal(UIScreenType.Death, Current);
        }
    }
}
