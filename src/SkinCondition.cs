/// <summary>
/// The goal a Condition skin waits for; SkinCollection.conditionLabelTexts holds the label of each.
/// </summary>
public enum SkinCondition
{
    Kill,
    Survive,
    TotalKill,
    ComeBackTomorrow,
    DailyPlay,
    WatchAd,
    ReviveXTimes,
    PlayXTimes,
    Score,
    StartStronger
}
