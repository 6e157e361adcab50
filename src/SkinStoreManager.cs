/*
 * Scene singleton that owns the SkinStore asset and keeps skin state in PlayerPrefs. That state is
 * the selected index, daily play streak data and a per-version flag marking that the skin screen
 * was seen. UIScreensEnableCheck holds a flag per screen, and when the app quits or pauses with
 * the skin screen flagged, SkinMenuCheck is set. GetSelectedSkin falls back to skin 0 when the
 * saved index is out of range or points at a locked skin.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SkinStoreManager : MonoBehaviour
{
    
    public enum UIScreens
    {
        None,
        MenuScreen,
        GameScreen,
        CongratsScreen,
        SkinScreen
    }

    #region Singleton

    /// <summary>
    /// Set by the first Awake and null until then, so Instance cannot be used before this object
    /// wakes.
    /// </summary>
    private static SkinStoreManager instance;


    public static SkinStoreManager Instance
    {
        get { return instance; }
        
    }
    
    #endregion

    /// <summary>
    /// All flags start false; only the SkinScreen entry is read in this class.
    /// </summary>
    public Dictionary<UIScreens, bool> UIScreensEnableCheck = new Dictionary<UIScreens, bool>()
        {
            {UIScreens.None, false},
            {UIScreens.MenuScreen, false},
            {UIScreens.GameScreen, false},
            {UIScreens.CongratsScreen, false},
            {UIScreens.SkinScreen, false}
        };
    
    [SerializeField] private SkinStore skinStore;

    public static string LastDailyPlayDate
    {
        get { return PlayerPrefs.GetString("LastDailyPlayDate","None"); }
        set
        {
            PlayerPrefs.SetString("LastDailyPlayDate",value);
        }
    }

    public static int ConsecutiveDailyPlay
    {
        // Defaults to 1 when nothing is stored.
        get { return PlayerPrefs.GetInt("ConsecutiveDailyPlay",1); }
        set { PlayerPrefs.SetInt("ConsecutiveDailyPlay",value); }
    }

    protected static string GetVersion
    {
        get { return Application.version; }
    }
    
    public static bool SkinMenuCheck
    {
        // The key includes Application.version, so a build with a different version string reads a
        // fresh key, which defaults to false.
        get { return (PlayerPrefs.GetInt("SkinMenuCheck_"+GetVersion, 0) == 1); }
        set { PlayerPrefs.SetInt("SkinMenuCheck_"+GetVersion, value ? 1 : 0); }
    }

    public int SelectedSkinIndex
    {
        // Defaults to 0, and GetSelectedSkin resets it to 0 when it no longer points at an opened
        // skin.
        get { return PlayerPrefs.GetInt("SelectedSkinIndex",0); }
        set { PlayerPrefs.SetInt("SelectedSkinIndex",value); }
    }

    public SkinStore SkinStore
    {
        get { return skinStore; }
    }
    
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            // Later duplicates destroy their whole GameObject, so the first instance is kept.
            Destroy(gameObject);
        }
    }
    
    public int SkinCount()
    {
        return skinStore.skins.Count;
    }

    public SkinData GetRandomSkin()
    {
        int randomSkinIndex = GetRandomSkinIndex();
        return skinStore.skins[randomSkinIndex].GetSkinData();
    }
    
    public int GetRandomSkinIndex()
    {
        // The int overload excludes the maximum, so the result lies in 0 to Count-1.
        return UnityEngine.Random.Range(0, skinStore.skins.Count);
    }

    private void OnApplicationQuit()
    {
        // Both quit and pause mark the screen as seen when the skin screen flag is on.
        if(UIScreensEnableCheck[UIScreens.SkinScreen])
        {
            SkinMenuCheck = true;
        }
    }

    private void OnApplicationPause(bool paused)
    {
        if (paused && UIScreensEnableCheck[UIScreens.SkinScreen])
        {
            SkinMenuCheck = true;
        }
    }
    
    public SkinData GetSelectedSkin()
    {
        
        // With 5 skins, a saved index of 7 fails 4 >= 7 and falls back to 0; index 2 is kept only
        // if that skin is opened.
        if (skinStore.skins.Count - 1 >= SelectedSkinIndex && skinStore.skins[SelectedSkinIndex].Opened)
        {
            return skinStore.skins[SelectedSkinIndex].GetSkinData();
        }

        // The reset is saved, and skin 0 is returned without checking whether it is opened.
        SelectedSkinIndex = 0;
        return skinStore.skins[SelectedSkinIndex].GetSkinData();
    }
}
