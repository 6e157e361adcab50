/*
 * Base for settings tabs. Clicking the tab button broadcasts this tab's index through the static
 * OnTabSelected delegate, and ShowPanel and HidePanel toggle the panel and tint the image green or
 * white. Subclasses supply Save and SetValues, Reset reuses SetValues, and Validate passes by
 * default.
 */
using UnityEngine;
using UnityEngine.UI;
[RequireComponent(typeof(Button))]
public abstract class TestSettingTab : MonoBehaviour, ITestSettingTab {
    public delegate void TabSelectAction(int index);
    public static TabSelectAction OnTabSelected;

    protected Values m_Values;

    [SerializeField]
	protected Button m_TabButton;
    [SerializeField]
	protected GameObject m_TabPanel;

    protected int m_TabIndex;

    [SerializeField]
    protected Image m_Image;

    private void Awake() {
        m_TabButton.onClick.AddListener(
            () => {
                if (OnTabSelected != null) {
                    OnTabSelected(m_TabIndex);
                }
            }
        );
    }

    /// <summary>
    /// Must run before the button is clicked, or the broadcast index is the default 0.
    /// </summary>
    public virtual void Initialize(int tabIndex, Values values) {
        m_TabIndex = tabIndex;
        m_Values = values;
    }

    public abstract void Save();
	public abstract void SetValues();

    public virtual void Reset() {
        SetValues();
    }

    public virtual void ShowPanel() {
        m_TabPanel.SetActive(true);
        m_Image.color = Color.green;
    }

    public virtual void HidePanel() {
        m_TabPanel.SetActive(false);
        m_Image.color = Color.white;
    }

    public virtual bool Validate(out string error) {
        error = null;
        return true;
    }
}
