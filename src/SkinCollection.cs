/*
 * Keeps one scene-wide SkinCollection that gathers the SkinItem components under a container,
 * opens condition skins whose limits have been reached, and moves the selection highlight when an
 * item raises the static selection event. Awake fills skinItems and initializes each item.
 * CheckItems and Check4RewardedSkin then compare counters from ScoreManager, DataManager and
 * SkinStoreManager against each skin's Limit in the store. DailyPlayCalculation advances the day
 * counter that ComeBackTomorrow and DailyPlay read, so a new day only counts in CheckItems after
 * it has run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class SkinCollection : MonoBehaviour
{
    private static SkinCollection instance;

    public Transform skinContainer;
    public SkinItem[] skinItems;

    /// <summary>
    /// {0} takes the target number. The TotalKill entry also has a {1} slot, so string.Format needs
    /// two arguments for it or it throws FormatException.
    /// </summary>
    public Dictionary<SkinCondition, string> conditionLabelTexts = new Dictionary<SkinCondition, string>()
    {
        { SkinCondition.Kill,           "Destroy {0} planes in one game!" },
        { SkinCondition.Survive,        "Survive {0} seconds!" },
        { SkinCondition.TotalKill,      "Destroy {0} plane{1}!" },
        { SkinCondition.ComeBackTomorrow,"Come back tomorrow!" },
        { SkinCondition.DailyPlay,      "Play {0} days!" },
        { SkinCondition.WatchAd,        "Watch {0} videos!" },
        { SkinCondition.ReviveXTimes,   "Use {0} extra lives!" },
        { SkinCondition.PlayXTimes,     "Play {0} games!" },
        { SkinCondition.Score,          "Score {0} points!" },
        { SkinCondition.StartStronger,  "Start Stronger {0} times!" }
    };


    public Dictionary<SkinPlatform, string> platformLabelTexts = new Dictionary<SkinPlatform, string>()
    {
        { SkinPlatform.Facebook,        "Like us on Facebook!" },
        { SkinPlatform.Twitter,         "Follow us on Twitter!" },
        { SkinPlatform.Instagram,       "Follow us on Instagram!" },
        { SkinPlatform.Youtube,         "Subscribe on Youtube!" },
    };

    public Dictionary<SkinPlatform, string> platformButtonTexts = new Dictionary<SkinPlatform, string>()
    {
        { SkinPlatform.Facebook,        "LIKE US" },
        { SkinPlatform.Twitter,         "FOLLOW" },
        { SkinPlatform.Instagram,       "FOLLOW" },
        { SkinPlatform.Youtube,         "SUBSCRIBE" },
    };

    public List<int> IndexList = new List<int>();

    public static SkinCollection Instance { get => instance;}

    private void Awake()
    {
        // Destroy is deferred to the end of the frame, so a duplicate still runs the rest of Awake
        // below.
        if (instance == null) instance = this;
        else                  Destroy(gameObject);

        // Only active children are collected, in hierarchy order. The selection handler indexes
        // this array by skin index, so the child order under skinContainer has to match the skin
        // indices.
        skinItems = skinContainer.GetComponentsInChildren<SkinItem>(false);

        for (int i = 0; i < skinItems.Length; i++)
        {
            skinItems[i].Initialize();
        }
    }
    private void OnEnable()
    {
        // The event is static and would keep this handler alive after the component is gone;
        // OnDisable removes it.
        SkinItem.OnSkinItemSelected += SkinItem_OnSkinItemSelected;
    }

    private void OnDisable()
    {
        SkinItem.OnSkinItemSelected -= SkinItem_OnSkinItemSelected;
    }

    /// <summary>
    /// Re-tests every closed condition skin against the current counters. Survive truncates the
    /// time, so 59.9 seconds becomes 59 and misses a limit of 60. WatchAd is not tested here.
    /// </summary>
    public void CheckItems()
    {
        CheckItem(SkinCondition.Kill, ScoreManager.BestKill);
        CheckItem(SkinCondition.Survive, (int)ScoreManager.LastSurviveTime);
        CheckItem(SkinCondition.TotalKill, ScoreManager.TotalKillCount);
        CheckItem(SkinCondition.ComeBackTomorrow, SkinStoreManager.ConsecutiveDailyPlay);
        CheckItem(SkinCondition.DailyPlay, SkinStoreManager.ConsecutiveDailyPlay);
        CheckItem(SkinCondition.PlayXTimes, DataManager.TotalPlayCount);
        CheckItem(SkinCondition.ReviveXTimes, DataManager.TotalReviveCount);
        CheckItem(SkinCondition.Score, ScoreManager.LastScore);
        CheckItem(SkinCondition.StartStronger, DataManager.TotalStartStrongerCount);
    }

    public void Check4RewardedSkin(SkinCondition condition, int value)
    {
        CheckItem(condition, value);
    }

    /// <summary>
    /// Opens each closed Condition item for this condition whose Limit is at most value: a Limit of
    /// 10 opens at 10 but not at 9. Several items may open in one pass.
    /// </summary>
    private void CheckItem(SkinCondition condition, int value)
    {
        for (int i = 0; i < skinItems.Length; i++)
        {
            if (skinItems[i].SkinType == SkinType.Condition &&
                !skinItems[i].Opened &&
                SkinStoreManager.Instance.SkinStore.skins[skinItems[i].skinIndex].SkinCondition == condition &&
                SkinStoreManager.Instance.SkinStore.skins[skinItems[i].skinIndex].Limit <= value)
            {
                skinItems[i].OpenItem();
            }
        }
    }

    /// <summary>
    /// The old item must be deselected before the stored index is overwritten. Choosing the item
    /// that is already selected deselects it and then selects it again.
    /// </summary>
    private void SkinItem_OnSkinItemSelected(int skinIndex)
    {
        skinItems[SkinStoreManager.Instance.SelectedSkinIndex].DeselectItem();
        SkinStoreManager.Instance.SelectedSkinIndex = skinIndex;
        skinItems[skinIndex].SelectItem();
    }

    public void DailyPlayCalculation()
    {
        // "None" means no date has been stored yet. Storing the current time here makes the check
        // below false, so the first day adds nothing.
        if (SkinStoreManager.LastDailyPlayDate == "None")
        {
            SkinStoreManager.LastDailyPlayDate = DateTime.UtcNow.ToString("o");
        }

        // Dates are compared at day granularity in UTC. The counter goes up at most once per UTC
        // day and is never reset here. The stored string is in the invariant round-trip form.
        if (DateTime.UtcNow.Date > Utilities.ParseDate(SkinStoreManager.LastDailyPlayDate).Date)
        {
            // A stored 23:50 UTC followed by a call at 00:10 UTC the next day adds one. A gap of
            // several days also adds only one.
            SkinStoreManager.ConsecutiveDailyPlay++;
            SkinStoreManager.LastDailyPlayDate = DateTime.UtcNow.ToString("o");
        }
    }
}
