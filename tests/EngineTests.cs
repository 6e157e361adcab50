using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    // The engine's rules as the game's own classes meet them in the host's scene 1.
    public class EngineTests
    {
        static Commands GameScene()
        {
            Commands game = Game.Start();
            game.Do("tap Play");
            game.Do("wait 0.2");
            Assert.Equal(1, Engine.ActiveScene);
            return game;
        }

        [Fact]
        public void PoolClonesShipsThatOwnTheirParts()
        {
            GameScene();
            AIShip prefab = AIPool.Instance.itemPrefab;
            var ships = AIPool.Instance.AIOnField;
            Assert.Equal(GameManager.Instance.Values.AICount, ships.Count);
            Assert.Same(prefab, prefab.ShipDetector.Owner);
            foreach (AIShip ai in ships)
            {
                Assert.NotSame(prefab, ai);
                Assert.Same(ai, ai.ShipDetector.Owner);
                Assert.Same(ai, ai.Perception.owner);
                Assert.Same(ai.transform, ai.ShipDetector.transform.parent);
                Assert.True(ai.IsAlive && ai.gameObject.activeInHierarchy);
            }
            Assert.Equal(ships.Count, ships.Select(s => s.Index).Where(i => i > GameManager.Instance.Player.Index).Distinct().Count());
        }

        [Fact]
        public void MissileHitsThroughTheTriggerAndScoresItsOwner()
        {
            GameScene();
            AIShip a = AIPool.Instance.AIOnField[0], b = AIPool.Instance.AIOnField[1];
            b.Position = a.Position + a.MoveDirection * 3f;
            float health = b.Health;
            int score = a.Score;
            Missile missile = MissilePool.Instance.GetItem();
            missile.Initialize(a, b, Color.yellow, a.AttackDamage);
            a.AddAttackMissile(missile);
            for (int i = 0; i < 100 && missile.IsAlive; i++)
            {
                Engine.Step();
            }
            Assert.False(missile.IsAlive || missile.enabled);
            Assert.Equal(health - a.AttackDamage, b.Health);
            Assert.Equal(score + GameManager.Instance.Values.PointByTargetedHit, a.Score);
        }

        [Fact]
        public void TweensPutPointTextsAndMissilesBackInTheirPools()
        {
            Commands game = GameScene();
            PointTextPool texts = PointTextPool.Instance;
            int n = GameManager.Instance.Values.MissileCount / 10;
            for (int i = 0; i < n; i++)
            {
                texts.SpawnPoint(Vector3.zero, 5);
            }
            Assert.Null(texts.GetItem());

            GameManager.Instance.Values.AimlessMissileLifeTime = 0.3f;
            AIShip owner = AIPool.Instance.AIOnField[0];
            owner.Position = Camera.main.transform.position;
            Missile missile = MissilePool.Instance.GetItem();
            missile.Initialize(owner, null, Color.yellow, owner.AttackDamage);
            owner.AddAttackMissile(missile);
            game.Do("wait 0.4");
            Assert.True(!missile.IsAlive && missile.enabled && missile.SpriteRenderer.color.a < 1f);
            game.Do("wait 0.9");
            Assert.True(!missile.enabled && !missile.Rigidbody2D.simulated);
            Assert.Equal(new Vector3(1000f, 1000f, 0f), missile.transform.localPosition);
            Assert.Equal(Vector3.one, missile.transform.localScale);
            for (int i = 0; i < n; i++)
            {
                var text = texts.GetItem().GetComponent<TMPro.TextMeshPro>();
                Assert.True(text.text == "" && text.color == Color.green);
            }
        }

        [Fact]
        public void ReloadedSceneCopyOfTheManagerTakesOver()
        {
            Commands game = Game.Start();
            game.PlayFirstRound();
            GameManager first = GameManager.Instance;
            GameObject copy = Object.Instantiate(first.gameObject);
            game.Do("wait 0.1");
            Assert.True(copy == null);
            Assert.Same(first, GameManager.Instance);

            first.OpenTestScreen();
            game.Do("wait 0.1");
            Assert.True(Engine.ActiveScene == 0 && first == null && GameManager.Instance == null);
            game.PlayFirstRound();
            game.Do("wait 2");
            Assert.True(GameManager.Instance != null && GameManager.Instance != first);
            Assert.True(GameManager.Instance.Player.IsAlive);
            Assert.NotEmpty(AIPool.Instance.AIOnField);
            Assert.All(AIPool.Instance.AIOnField, ai => Assert.Same(GameManager.Instance.ShipContainer, ai.transform.parent));
        }
    }
}
