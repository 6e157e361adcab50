/*
 * Holds tuning values for missiles, ships, AI, the map, stealth, the camera, scoring and per-level
 * growth in one ScriptableObject asset, created from the DataStores/Values menu entry. Most
 * members are get/set wrappers over serialized fields. A few properties are derived on every read.
 * The level cap is the length of levelHardnessDataList, and the maximum missile count per ship
 * builds on that cap. The total missile count multiplies that maximum by the number of ships, and
 * the kill ratio clamps a percentage to 0..1. The three structs at the end are the element types
 * of its arrays.
 */
using System;
using UnityEngine;


[Serializable, CreateAssetMenu(fileName = "Values", menuName = "DataStores/Values")]
public class Values : ScriptableObject
{
    [Header("Missile Settings")]
    [SerializeField] private MissileMovementData[] missileMovementDatas;

    [SerializeField] private float missileLifeTime;
    [SerializeField] private bool missileLReversedLaunchDirection;
    [SerializeField] private float missileActivateTime;


    [SerializeField] private float aimlessMissileLifeTime;
    [SerializeField] private float aimlessMissileSpeed;


    [Header("Ship Settings")]
    [SerializeField] private float shipScale;
    [SerializeField] private float shipSpeed;
    [SerializeField] private float shipHealth;
    [SerializeField] private int shipInitialMissileCount;
    [SerializeField] private int shipExtraMissileCount;    
    [SerializeField] private float shipReloadCoolDown;
    [SerializeField] private float shipAttackDamage;
    [SerializeField] private float shipAttackRange;
    [SerializeField] private float shipAttackAngle;
    [SerializeField] private float shipAttackCoolDown;    
    [SerializeField] private float shipTurnLerpAmount;
    /// <summary>
    /// Feeds ShipMaxMissileCount, where it is multiplied by the level cap.
    /// </summary>
    [SerializeField] private int shipCollectMissileAmount;
    [SerializeField] private float shipStartTargetingTime;
    [SerializeField] private float shipKeepAsTargetTime;


    [Header("AI Settings")]
    [SerializeField] private int aiCount;
    [SerializeField] private float maxAIAvoidCollisionForce;
    [SerializeField] private float minAIAvoidCollisionForce;
    /// <summary>
    /// Each entry's Range attributes limit only editing in the inspector.
    /// </summary>
    [SerializeField] private AiLevelData[] aiLevelDatas;
    [SerializeField] private float aiStartStrongerChance;


    [Header("Map Settings")]
    [SerializeField] private float mapSize;
    [SerializeField] private int powerFieldCount;
    [SerializeField] private float powerFieldGrowTime;
    [SerializeField] private float powerFieldDuration;
    [SerializeField] private float powerFieldInitialScale;
    [SerializeField] private float powerFieldMaxScale;
    [SerializeField] private int healthBoxCount;
    [SerializeField] private float healthBoxScale;
    [SerializeField] private float healthBoxCollectAmount;

    [Header("Power Up Settings")]
    [SerializeField] private float shipStealthAbilityCoolDown;
    [SerializeField] private float shipStealthAbilityDuration;
    [SerializeField] private float shipStealthSpeed;
    [SerializeField] private float shipStealthAlpha;
    [SerializeField] private float shipStealthAIAlpha;


    [Header("Camera Settings")]
    [SerializeField] private float cameraSize;
    [SerializeField] private float maxCameraSize;


    [Header("Score Settings")]
    [SerializeField] private int pointByTargetedHit;
    [SerializeField] private int pointByAimlessHit;
    /// <summary>
    /// A raw percentage as entered; PointByKillRatio gives the value clamped to 0..1.
    /// </summary>
    [SerializeField] private float pointByKillPercentage;
    [SerializeField] private int pointByDodge;



    [Header("Level Up Settings")]
    [SerializeField] private float shipScaleChangeAmount;
    [SerializeField] private float shipAttackAngleChangeAmount;
    [SerializeField] private float shipAttackRangeChangeAmount;
    [SerializeField] private float shipSpeedChangeAmount;
    [SerializeField] private float shipHealthChangeAmount;
    [SerializeField] private float cameraSizeChangeAmount;

    /// <summary>
    /// The array length is ShipLevelCap. An empty array gives a cap of 0, and a null one makes
    /// ShipLevelCap, ShipMaxMissileCount and MissileCount throw NullReferenceException.
    /// </summary>
    [SerializeField] private LevelHardnessData[] levelHardnessDataList;





    /// <summary>
    /// The setters write to the shared asset, so every holder of it sees the change. In the Unity
    /// Editor, values changed during play mode stay in the asset afterward.
    /// </summary>
    public MissileMovementData[] MissileMovementDatas { get => missileMovementDatas; set => missileMovementDatas = value; }
    public float MissileLifeTime { get => missileLifeTime; set => missileLifeTime = value; }
    public bool MissileLReversedLaunchDirection { get => missileLReversedLaunchDirection; set => missileLReversedLaunchDirection = value; }
    public float MissileActivateTime { get => missileActivateTime; set => missileActivateTime = value; }
    public float AimlessMissileLifeTime { get => aimlessMissileLifeTime; set => aimlessMissileLifeTime = value; }
    public float AimlessMissileSpeed { get => aimlessMissileSpeed; set => aimlessMissileSpeed = value; }
    /// <summary>
    /// One pool per ship: the AI ships plus one. ShipMaxMissileCount 14 with AICount 9 gives 14 *
    /// 10 = 140. The product is recomputed on each read and overflows int silently if it is too
    /// large.
    /// </summary>
    public int MissileCount { get => ShipMaxMissileCount * (AICount+1); }

    public float ShipScale { get => shipScale; set => shipScale = value; }
    public float ShipSpeed { get => shipSpeed; set => shipSpeed = value; }
    public float ShipHealth { get => shipHealth; set => shipHealth = value; }
    public int ShipInitialMissileCount { get => shipInitialMissileCount; set => shipInitialMissileCount = value; }
    public int ShipExtraMissileCount { get => shipExtraMissileCount; set => shipExtraMissileCount = value; }
    /// <summary>
    /// The level cap times the collect amount, plus the initial and extra counts. With 5 hardness
    /// entries, collect 2, initial 3 and extra 1, this gives 5 * 2 + 3 + 1 = 14.
    /// </summary>
    public int ShipMaxMissileCount { get => ShipLevelCap * ShipCollectMissileAmount + shipInitialMissileCount + shipExtraMissileCount; }
    public float ShipReloadCoolDown { get => shipReloadCoolDown; set => shipReloadCoolDown = value; }
    public float ShipAttackDamage { get => shipAttackDamage; set => shipAttackDamage = value; }
    public float ShipAttackRange { get => shipAttackRange; set => shipAttackRange = value; }
    public float ShipAttackAngle { get => shipAttackAngle; set => shipAttackAngle = value; }
    public float ShipAttackCoolDown { get => shipAttackCoolDown; set => shipAttackCoolDown = value; }  
    public float ShipTurnLerpAmount { get => shipTurnLerpAmount; set => shipTurnLerpAmount = value; }
    public int ShipCollectMissileAmount { get => shipCollectMissileAmount; set => shipCollectMissileAmount = value; }
    public float ShipStartTargetingTime { get => shipStartTargetingTime; set => shipStartTargetingTime = value; }
    public float ShipKeepAsTargetTime { get => shipKeepAsTargetTime; set => shipKeepAsTargetTime = value; }


    public int AICount { get => aiCount; set => aiCount = value; }
    public float MaxAIAvoidCollisionForce { get => maxAIAvoidCollisionForce; set => maxAIAvoidCollisionForce = value; }
    public float MinAIAvoidCollisionForce { get => minAIAvoidCollisionForce; set => minAIAvoidCollisionForce = value; }
    public AiLevelData[] AiLevelDatas { get => aiLevelDatas; set => aiLevelDatas = value; }
    public float AiStartStrongerChance { get => aiStartStrongerChance; set => aiStartStrongerChance = value; }

    public float MapSize { get => mapSize; set => mapSize = value; }
    public int PowerFieldCount { get => powerFieldCount; set => powerFieldCount = value; }
    public float PowerFieldGrowTime { get => powerFieldGrowTime; set => powerFieldGrowTime = value; }
    public float PowerFieldDuration { get => powerFieldDuration; set => powerFieldDuration = value; }
    public float PowerFieldInitialScale { get => powerFieldInitialScale; set => powerFieldInitialScale = value; }
    public float PowerFieldMaxScale { get => powerFieldMaxScale; set => powerFieldMaxScale = value; }
    public int HealthBoxCount { get => healthBoxCount; set => healthBoxCount = value; }
    public float HealthBoxScale { get => healthBoxScale; set => healthBoxScale = value; }
    public float HealthBoxCollectAmount { get => healthBoxCollectAmount; set => healthBoxCollectAmount = value; }

    public float ShipStealthAbilityCoolDown { get => shipStealthAbilityCoolDown; set => shipStealthAbilityCoolDown = value; }
    public float ShipStealthAbilityDuration { get => shipStealthAbilityDuration; set => shipStealthAbilityDuration = value; }
    public float ShipStealthSpeed { get => shipStealthSpeed; set => shipStealthSpeed = value; }
    public float ShipStealthAlpha { get => shipStealthAlpha; set => shipStealthAlpha = value; }

    public float ShipStealthAIAlpha { get => shipStealthAIAlpha; set => shipStealthAIAlpha = value; }
    public float CameraSize { get => cameraSize; set => cameraSize = value; }
    public float MaxCameraSize { get => maxCameraSize; set => maxCameraSize = value; }
    public int PointByTargetedHit { get => pointByTargetedHit; set => pointByTargetedHit = value; }
    public int PointByAimlessHit { get => pointByAimlessHit; set => pointByAimlessHit = value; }
    public float PointByKillPercentage { get => pointByKillPercentage; set => pointByKillPercentage = value; }
    /// <summary>
    /// Maps the percentage to a factor: 250 gives 1, 35 gives 0.35, and 0 or a negative value gives
    /// 0. NaN also gives 0, because every comparison with NaN is false.
    /// </summary>
    public float PointByKillRatio { 
        get {
            if (PointByKillPercentage >= 100) return 1;
            else if (PointByKillPercentage > 0 && PointByKillPercentage < 100) return PointByKillPercentage / 100;
            else                                                               return 0;
        } 
    }
    public int PointByDodge { get => pointByDodge; set => pointByDodge = value; }

    public float ShipScaleChangeAmount { get => shipScaleChangeAmount; set => shipScaleChangeAmount = value; }
    public float ShipAttackAngleChangeAmount { get => shipAttackAngleChangeAmount; set => shipAttackAngleChangeAmount = value; }
    public float ShipAttackRangeChangeAmount { get => shipAttackRangeChangeAmount; set => shipAttackRangeChangeAmount = value; }
    public float ShipSpeedChangeAmount { get => shipSpeedChangeAmount; set => shipSpeedChangeAmount = value; }
    public float ShipHealthChangeAmount { get => shipHealthChangeAmount; set => shipHealthChangeAmount = value; }
    public float CameraSizeChangeAmount { get => cameraSizeChangeAmount; set => cameraSizeChangeAmount = value; }

    /// <summary>
    /// There is no setter; the cap changes only when the array is replaced or resized.
    /// </summary>
    public int ShipLevelCap => levelHardnessDataList.Length;
    public LevelHardnessData[] LevelHardnessDataList { get => levelHardnessDataList; set => levelHardnessDataList = value; }
}


/// <summary>
/// One entry per ship level in levelHardnessDataList, carrying only a hunter count.
/// </summary>
[Serializable]
public struct LevelHardnessData
{
    public int hunterCount;


    public LevelHardnessData(int hunterCount)
    {
        this.hunterCount = hunterCount;
    }
}




/// <summary>
/// A speed and a lerp pair, stored as the elements of missileMovementDatas.
/// </summary>
[Serializable]
public struct MissileMovementData
{
    public float speed;
    public float lerp;

    public MissileMovementData(float speed, float lerp)
    {
        this.speed = speed;
        this.lerp = lerp;
    }
}

[Serializable]
public struct AiLevelData
{
    /// <summary>
    /// Range limits only the inspector slider. The constructor and other code can store values
    /// outside 0..100 and 0..10.
    /// </summary>
    [Range(0f, 100f)] public float chancePercentage;
    /// <summary>
    /// scoreMin and scoreMax are not checked against each other.
    /// </summary>
    public int scoreMin;
    public int scoreMax;
    [Range(0, 10)] public int level;

    /// <summary>
    /// The parameter order differs from the field order. level comes second, before the score
    /// bounds, so positional calls must follow this signature.
    /// </summary>
    public AiLevelData(float chancePercentage, int level, int scoreMin, int scoreMax)
    {
        this.chancePercentage = chancePercentage;
        this.level = level;
        this.scoreMin = scoreMin;
        this.scoreMax = scoreMax;
    }
}
