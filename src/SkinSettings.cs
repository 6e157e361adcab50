using UnityEngine;

/// <summary>
/// One skin of the SkinStore. The asset's name is the skin's key: its open state is kept in
/// PlayerPrefs under "Skin_<name>", the same key SkinItem.Opened uses.
/// </summary>
[CreateAssetMenu(fileName = "SkinSettings", menuName = "SkinSystem/SkinSettings")]
public class SkinSettings : ScriptableObject
{
    [SerializeField] private SkinType skinType;
    [SerializeField] private SkinData skinData = new SkinData();
    // Colour variants of a Multiple skin; SetSkinData makes one of them the current SkinData.
    [SerializeField] private SkinData[] multipleSkinData;
    [SerializeField] private SkinCondition skinCondition;
    [SerializeField] private SkinPlatform skinPlatform;
    [SerializeField] private int limit;
    [SerializeField] private double watchAgainHourLimit;

    public SkinType SkinType { get => skinType; }
    public SkinData SkinData { get => skinData; }
    public SkinData[] MultipleSkinData { get => multipleSkinData; }
    public SkinCondition SkinCondition { get => skinCondition; }
    public SkinPlatform SkinPlatform { get => skinPlatform; }
    public int Limit { get => limit; }
    public double WatchAgainHourLimit { get => watchAgainHourLimit; }

    public bool Opened
    {
        get { return PlayerPrefs.GetInt("Skin_" + name, 0) == 1; }
    }

    public SkinData GetSkinData()
    {
        return skinData;
    }

    public void SetSkinData(SkinData data)
    {
        skinData = data;
    }

    public void SetOpenStatus(bool opened)
    {
        PlayerPrefs.SetInt("Skin_" + name, opened ? 1 : 0);
    }
}
