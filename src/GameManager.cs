/*
 * Runs a match as a scene-wide singleton. Awake sets the instance, frame rate and map half-size,
 * and loads the nickname list; Start initializes the pools, spawns the AI and collects the ships.
 * StartGame picks a spawn point away from AI, sets up the player either fresh or revived, and
 * raises OnGameStart. FinishGame records the stats, raises OnGameEnd, and after 1.5 seconds opens
 * the death or revive screen. The zone checks treat the safe and danger zones as squares centred
 * on the origin, sized by DangerZoneController.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using p = UnityEngine.PlayerPrefs;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour {

    private static GameManager instance = null;

    public static GameManager Instance { get { return instance; } }

    #region Inspector Variables
    public Values Values;
    public SpriteRenderer MapSprite; // 80x80
    #endregion //inspector

    private float halfSizeOfMap = 0f;

    private float currentAreaSize = 0f;

    public float CurrentAreaSize { get { return currentAreaSize; } }

    public PlayerShip Player;

    public delegate void GameActions();
    public static event GameActions OnGameStart;
    public static event GameActions OnGameEnd;

    private int playerCount;

    public int PlayerCount {
        get { return playerCount; }
        set { playerCount = value; }
    }

    public string PlayerName {
        get {
            // Kept in PlayerPrefs; it falls back to the product name until one is saved.
            return p.GetString("PlayerName", Application.productName);
        }
        set {
            p.SetString("PlayerName", value);
        }
    }

    public bool Vibration {
        get {
            // Stored as 1 or 0; vibration is on when never set.
            return p.GetInt("Vibration", 1) == 1;
        }
        set {
            p.SetInt("Vibration", value ? 1 : 0);
        }
    }

    private string[] m_NameList;

    public Transform ShipContainer;

    private Ship[] m_Ships;

    public Ship[] Ships { get { return m_Ships; } }

    [SerializeField]
    private KillNotifierArea KillNotifierArea;

    [SerializeField]
    private DangerZoneController DangerZoneController;

    public bool ScreenshotTaken;

    private void Awake() {
        // The first instance becomes Instance; any later one destroys its game object.
        if (instance == null)
            instance = this;
        else
            Destroy(gameObject);

        Application.targetFrameRate = 60;

        halfSizeOfMap = Values.MapSize/2f;  // (80/2=40) 
        currentAreaSize = Values.MapSize;

        // Kills all running tweens before reserving capacity for 200 tweeners and 100 sequences.
        DOTween.KillAll();
        DOTween.SetTweensCapacity(200, 100);

        var nameFile = Resources.Load<TextAsset>("nickNames");
        // Splitting on both CR and LF and dropping empty entries means CRLF line endings yield no
        // blank names.
        m_NameList = nameFile.text.Split(new char[] { '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries);
    }

    private void Start() {
        MissilePool.Instance.Initialize();
        MissileExplosionPool.Instance.Initialize();
        PointTextPool.Instance.Initialize();
        
        AIPool.Instance.Initialize();
        AIPool.Instance.Spawn(Values.AICount);

        PowerFieldPool.Instance.Initialize();
        HealthBoxPool.Instance.Initialize();
        HealthBoxPool.Instance.DistributeAll();

        // The true argument includes inactive ships under the container.
        m_Ships = ShipContainer.GetComponentsInChildren<Ship>(true);

        AnalyticManager.Initialize();
    }

    public void SetGameStats(int rank, int level, int score, int killCount, int surviveTime) {
        ScoreManager.LastRank = rank;
        // A lower rank is better, so the best rank only moves down. Each new best kill, score or
        // survival time is also sent to the leaderboard and an analytics dimension, while the
        // totals always accumulate.
        if (ScoreManager.BestRank > rank)
            ScoreManager.BestRank = rank;

        ScoreManager.LastKill = killCount;
        ScoreManager.TotalKillCount += killCount;
        if (ScoreManager.BestKill < killCount) {
            ScoreManager.BestKill = killCount;
            SocialPlatformsManager.Instance.SendKill(ScoreManager.BestKill);
            AnalyticManager.SetGameAnalyticCustomDimension01(ScoreManager.BestKill);
        }

        ScoreManager.LastScore = score;
        if (ScoreManager.BestScore < score) {
            ScoreManager.BestScore = score;
            SocialPlatformsManager.Instance.SendHighScore(ScoreManager.BestScore);
            AnalyticManager.SetGameAnalyticCustomDimension02(ScoreManager.BestScore);
        }

        ScoreManager.LastSurviveTime = surviveTime;
        ScoreManager.TotalPlayTime += surviveTime;
        if (ScoreManager.BestSurviveTime < surviveTime) {
            ScoreManager.BestSurviveTime = surviveTime;
            SocialPlatformsManager.Instance.SendSurvivalTime((int)ScoreManager.BestSurviveTime);
            AnalyticManager.SetGameAnalyticCustomDimension03((int)ScoreManager.BestSurviveTime);
        }

        ScoreManager.LastLevel = level;

        // Every result goes through both analytics calls, record or not.
        AnalyticManager.SendEvent("GD_Player_GameResult_KillCount", ScoreManager.LastKill);
        AnalyticManager.LogGD_PlayerEvent("GameResult", "KillCount", ScoreManager.LastKill);

        AnalyticManager.SendEvent("GD_Player_GameResult_SurvivalTime", ScoreManager.LastSurviveTime);
        AnalyticManager.LogGD_PlayerEvent("GameResult", "SurvivalTime", ScoreManager.LastSurviveTime);

        AnalyticManager.SendEvent("GD_Player_GameResult_Score", ScoreManager.LastScore);
        AnalyticManager.LogGD_PlayerEvent("GameResult", "Score", ScoreManager.LastScore);
    }

    public Vector2 GetRandomPosition(float distanceFromEdge = 0){
        // Example: MapSize 80 gives a half-size of 40, and distanceFromEdge 8 keeps both
        // coordinates within -32..32.
        float randX = UnityEngine.Random.Range(-halfSizeOfMap + distanceFromEdge, halfSizeOfMap - distanceFromEdge);
        float randY = UnityEngine.Random.Range(-halfSizeOfMap + distanceFromEdge, halfSizeOfMap - distanceFromEdge);

        return new Vector2(randX, randY);
    }

    public SkinData GetRandomSkin() {
        return SkinStoreManager.Instance.GetRandomSkin();
    }

    public string GetRandomName() {
        var name = m_NameList[Random.Range(0, m_NameList.Length)];
        // Names longer than 16 characters are cut to their first 16.
        return name.Length > 16 ? name.Substring(0, 16) : name;
    }

    public void OpenTestScreen() {
        SceneManager.LoadScene(0);
    }

    public void FinishGame(int rank, int level, int score, int killCount, int surviveTime) {
        SetGameStats(rank, level, score, killCount, surviveTime);
        StartCoroutine(WaitAndShowScreenAfterDeath());

        if (OnGameEnd != null)
            OnGameEnd();
    }

    /// <summary>
    /// Cached so each death reuses the same wait object.
    /// </summary>
    WaitForSeconds m_WaitForOneNHalfSec = new WaitForSeconds(1.5f);
    private bool m_Revive;

    IEnumerator WaitAndShowScreenAfterDeath() {
        yield return m_WaitForOneNHalfSec;
        // A revived run, or one under 5 seconds, ends on the death screen. Otherwise the revive
        // screen is offered only when a rewarded ad is loaded. Clearing m_Revive allows one revive
        // per run.
        if (m_Revive || ScoreManager.LastSurviveTime < 5) {
            m_Revive = false;
            UIScreenController.Instance.OpenDeathScreen();
        } else if (AdManager.Instance.IsRewardedAdLoaded()) {
            UIScreenController.Instance.OpenReviveScreen();
        } else {
            m_Revive = false;
            UIScreenController.Instance.OpenDeathScreen();
        }
    }

    public void StartGame(bool revive = false, SkinData skinData = null, int extraMissileCount = 0) {
        // m_Revive stays set through the revived run, so that run's death goes straight to the
        // death screen.
        m_Revive = revive;

        Player.gameObject.SetActive(true);

        var playerPos = Vector2.zero;

        // Retries random spots until every AI is at least 30 units away. With no AI the first try
        // ends the loop; if no spot meets the distance in 1000 tries, the last one tried stands.
        var minDistance = 0f;
        for (var tries = 0; minDistance < 30 && tries < 1000; tries++) {
            minDistance = 999;
            playerPos = GetRandomPosition(8);

            foreach (var ai in AIPool.Instance.AIOnField) {
                var distance = Vector2.Distance(ai.Position, playerPos);
                if (distance <= minDistance)
                    minDistance = distance;
            }
        } 

        UIScreenController.Instance.OpenGameScreen();

        // A fresh start uses the given skin, or else the selected one, with zero level, score,
        // kills and time. A revive keeps the current skin and restores the last level, score,
        // kills and survival time.
        if (!m_Revive) {
            if (skinData == null)
                Player.Initialize(playerPos, PlayerName, SkinStoreManager.Instance.GetSelectedSkin(), 0, 0, 0, 0);
            else
                Player.Initialize(playerPos, PlayerName, skinData, 0, 0, 0, 0);
        } else{
            Player.Initialize(playerPos, PlayerName, Player.SkinData, ScoreManager.LastLevel, ScoreManager.LastScore, ScoreManager.LastKill, ScoreManager.LastSurviveTime, m_Revive);
        }

        if (extraMissileCount > 0)
            Player.AddExtraMissile(extraMissileCount);

        if (OnGameStart != null)
            OnGameStart();
    }

    public void SendKillMessage(string enemyName, int point) {
        KillNotifierArea.AddMessage(enemyName, point);
    }


    private bool IsInsideOfArea(int size, Vector2 position) {
        // A cube of the given edge length centred on the origin; the Vector2 is tested with z 0.
        return new Bounds(Utilities.v3_zero, Utilities.v3_one * size).Contains(position);
    }

    public bool IsInsideOfSafeZone(Vector2 position) {
        return IsInsideOfArea(DangerZoneController.DangerZoneInnerSize, position);
    } 

    /// <summary>
    /// Example with inner size 20 and outer 40: (5, 0) is safe, (15, 0) is in the danger zone, and
    /// (25, 0) is in neither.
    /// </summary>
    public bool IsInsideOfDangerZone(Vector2 position) {
        if (IsInsideOfSafeZone(position))
            return false;

        return IsInsideOfArea(DangerZoneController.DangerZoneOuterSize, position);
    }

    public Vector3 GetClosestPointToDangerZone(Vector2 position) {
        float size = DangerZoneController.DangerZoneOuterSize;
        // Square of the outer size centred on the origin.
        var rect = new Rect(-size/2, -size/2, size, size);

        return Utilities.ClosestPointofRect(position, rect);
    }

    public Vector3 GetClosestPointToSafeZone(Vector2 position) {
        var size = DangerZoneController.DangerZoneInnerSize;
        var bounds = new Bounds(Utilities.v3_zero, Utilities.v3_one * size);
        // Bounds.ClosestPoint returns the position itself when it is already inside.
        return bounds.ClosestPoint(position);
    }

    public int GetHunterAICount() {
        if (Player.IsAlive) {
            // Levels past the table use its last entry: with 5 entries, level 7 reads entry 4. A
            // dead player gets no hunters.
            if (Player.Level < Values.LevelHardnessDataList.Length) {
                return Values.LevelHardnessDataList[Player.Level].hunterCount;
            } else
                return Values.LevelHardnessDataList[Values.LevelHardnessDataList.Length - 1].hunterCount;
        }
        return 0;
    }

    public AiLevelData GetAiLevel() {
        AiLevelData levelData;
        levelData = new AiLevelData();
        // Groups the entries by chancePercentage, so entries with equal chances share a key.
        Dictionary<float, List<AiLevelData>> data = new Dictionary<float, List<AiLevelData>>();
        if (Values.AiLevelDatas.Length > 0) {
            foreach (var d in Values.AiLevelDatas) {
                if (!data.ContainsKey(d.chancePercentage)) {
                    data.Add(d.chancePercentage, new List<AiLevelData>());
                    data[d.chancePercentage].Add(d);
                } else {
                    data[d.chancePercentage].Add(d);
                }
            }
        }
        List<float> keyList  = data.Keys.OrderByDescending(x => x).ToList();
        // A roll of 1..100 is checked against the keys from highest down, and the first key not
        // above it wins, with a random entry from its group. With keys 50 and 10, roll 73 picks
        // 50, roll 30 picks 10, and roll 5 matches none and returns a default AiLevelData, as does
        // an empty list.
        int randPerc = Random.Range(1, 101);
        if (keyList.Count > 0) {
            foreach (var key in keyList) {
                if (key <= randPerc) {
                  return data[key][Random.Range(0, data[key].Count)];
                }
            }
        }
        return levelData;
    }
    
    public bool AiStartStronger() {
        bool isStronger = false;
        // The roll covers 0..100, 101 values, so a chance of 30 is met by 30 of them.
        int rand = Random.Range(0, 101);
        if (rand < Values.AiStartStrongerChance) {
            isStronger = true;
        }
        return isStronger;
    }
}
