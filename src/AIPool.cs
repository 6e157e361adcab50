/*
 * Keeps one shared pool of AI ships, tracks which ones are active on the field, and refills the
 * field through a coroutine that places queued spawns outside the camera's LOD area. Initialize
 * sets the parking position and warms the pool to the configured AI count. Returning a ship
 * removes it from the field list, resets it and at once queues one replacement spawn. ReturnAll
 * cancels pending spawns and empties the field without queuing any. Spawn and SpawnRoutine share
 * spawnCount and the spawning flag, so only one spawn routine runs at a time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AIPool : Pool<AIShip>
{
    /// <summary>
    /// The first pool to wake becomes the shared instance; any later one destroys its own
    /// GameObject.
    /// </summary>
    private static AIPool instance;
    /// <summary>
    /// True while SpawnRoutine is running; Spawn checks it so that a second routine is not started.
    /// </summary>
    private bool spawning;
    /// <summary>
    /// Ships still owed to the field; SpawnRoutine lowers it only when a ship is actually placed.
    /// </summary>
    private int spawnCount;
    private List<AIShip> aiOnField;
    private Coroutine spawnRoutine;

    public static AIPool Instance { get { return instance; } }

    public List<AIShip> AIOnField { get { return aiOnField; } }

    public int aiCountOnField { get { return aiOnField.Count; } }

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }

        aiOnField = new List<AIShip>();
    }

    public void Initialize()
    {
        SetInitialPosition(Utilities.v3_one * -2000);
        Warm(GameManager.Instance.Values.AICount);
    }

    public override void ReturnItem(AIShip item)
    {
        // Matches by Index rather than by reference and removes only the first match; a ship not
        // in the list is still reset, returned and replaced.
        for (int i = 0, j = aiOnField.Count; i < j; i++)
        {
            if (aiOnField[i].Index == item.Index)
            {
                aiOnField.RemoveAt(i);
                break;
            }
        }
        item.Position = initialPosition;
        item.Rigidbody2D.transform.localScale = new Vector3(0.5f,0.5f,0.5f);
        item.IndexInField = 0;
        base.ReturnItem(item);

        // Each returned ship queues one new spawn, so the number of ships on the field tends back
        // to its previous level.
        Spawn(1);
        GameManager.Instance.PlayerCount--;
    }

    public void ReturnAll()
    {
        // Stops the running routine and drops owed spawns, so none appear after the field is
        // cleared.
        if (spawning)
        {
            if (spawnRoutine != null)
            {
                StopCoroutine(spawnRoutine);
                spawnRoutine = null;
            }
            spawnCount = 0;
            spawning = false;
        }

        for (int i = 0; i < aiOnField.Count; i++)
        {
            aiOnField[i].Kill();
            aiOnField[i].gameObject.SetActive(false);
            aiOnField[i].Position = initialPosition;
            // Calls the base ReturnItem directly, so this path skips the replacement spawn and the
            // PlayerCount change in the override.
            base.ReturnItem(aiOnField[i]);
        }
        aiOnField.Clear();
    }

    public void Spawn(int count)
    {
        // Requests add up; a routine that is already running rechecks spawnCount on every loop and
        // picks up the extra ships.
        spawnCount += count;
        if (!spawning)
        {
            spawnRoutine = StartCoroutine(SpawnRoutine());
        }
    }

    private IEnumerator SpawnRoutine()
    {
        spawning = true;
        Vector3 tempPos = Vector3.zero;

        while (spawnCount > 0)
        {
            var i = 0;
            bool isInside;
            // Up to 10 random tries for a spot outside the LOD area; if all 10 land inside,
            // nothing spawns this frame and the loop tries again next frame.
            do
            {
                i++;
                tempPos = GameManager.Instance.GetRandomPosition(4);
                isInside = FollowingCamera.Instance.IsInsideOfLOD(tempPos);
            } while (i < 10 && isInside);

            if (!isInside)
            {                
                // GetItem can return null when the pool has no ship; spawnCount then stays the
                // same and the routine keeps trying each frame.
                var ship = GetItem();
                if (ship != null)
                {
                    spawnCount--;
                    PutShiptoField(ship, tempPos);
                }
            }
            // At most one ship is placed per frame.
            yield return null;

        }
        spawning = false;
    }

    private void PutShiptoField(AIShip ship, Vector3 pos)
    {
        ship.gameObject.SetActive(true);
        AiLevelData aiLevelData = GameManager.Instance.GetAiLevel();
        ship.Initialize(pos, GameManager.Instance.GetRandomName(), GameManager.Instance.GetRandomSkin(), aiLevelData.level, Random.Range(aiLevelData.scoreMin, aiLevelData.scoreMax), aiLevelData.level, false);
        // The ship is about to be appended, so the current count is the list position it will
        // take.
        ship.IndexInField = aiOnField.Count;
        if (GameManager.Instance.AiStartStronger())
        {
            ship.AddExtraMissile(GameManager.Instance.Values.ShipExtraMissileCount);
        }
        aiOnField.Add(ship);

        GameManager.Instance.PlayerCount++;
    }

    private void UpdateFieldIndexes()
    {
        for (int i = 0; i < aiOnField.Count; i++)
        {
            aiOnField[i].IndexInField = i;
        }
    }
}
