/// <summary>
/// A tab of the tuning screen as TestSettingTabManager drives it.
/// </summary>
public interface ITestSettingTab
{
    void Initialize(int tabIndex, Values values);
    void SetValues();
    void Save();
    void Reset();
    void ShowPanel();
    void HidePanel();
    bool Validate(out string error);
}
