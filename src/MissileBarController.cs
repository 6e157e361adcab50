/*
 * Shows missile stock as a row of icons under a layout group, a current/max text and a cooldown
 * slider. SetMaxMissileCount activates that many icons and shrinks their spacing to fit the
 * holder. SetCurrMissileCount turns the first count icons green and the rest white. Enabling
 * resets both counts to zero and hides every icon.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MissileBarController : MonoBehaviour
{
    [SerializeField]
    private Slider m_CooldowmBar;
    [SerializeField]
    private TextMeshProUGUI m_MissileRatioText;
    [SerializeField]
    private HorizontalLayoutGroup m_MissilesHolder;
    [SerializeField]
    private RectTransform m_MissileRect;

    private RectTransform m_MissilesHolderRect;
    private Image[] m_MissileList;
	private int m_MaxCount;
	private int m_CurrCount;

	private void Awake()
	{
		// Inactive children are included, so icons hidden by OnEnable are still found.
		m_MissileList = m_MissilesHolder.GetComponentsInChildren<Image>(true);
		m_MissilesHolderRect = m_MissilesHolder.GetComponent<RectTransform>();
	}

	private void OnEnable()
	{
		foreach (var item in m_MissileList)
		{
			item.color = Color.white;
			item.gameObject.SetActive(false);
		}

		ChangeLayoutSpacing(0);

		m_MaxCount = 0;
		m_CurrCount = 0;
		SetRatioText();
	}

	public void SetMaxMissileCount(int count)
	{
		m_MaxCount = count;
		for (var i = 0; i < m_MaxCount; i++)
		{
			// Marks as many icons green as the current count, as SetCurrMissileCount does.
			if (m_CurrCount <= i)
				m_MissileList[i].color = Color.white;
			else
				m_MissileList[i].color = Color.green;
			m_MissileList[i].gameObject.SetActive(true);
		}

		// Negative spacing overlaps icons that don't fit. A 300-wide holder with six 60-wide icons
		// gives -60, so each gap becomes -10.
		float spacing = (m_MissilesHolderRect.sizeDelta.x - (m_MissileRect.sizeDelta.x * m_MaxCount));

		if (spacing < 0)
			ChangeLayoutSpacing(spacing / m_MaxCount);
		else
			ChangeLayoutSpacing(0);

		SetRatioText();
	}

	public void SetCurrMissileCount(int count)
	{
		m_CurrCount = count;
		for (var i = 0; i < m_MaxCount; i++)
		{
			if (m_CurrCount > i)
				m_MissileList[i].color = Color.green;
			else
				m_MissileList[i].color = Color.white;
		}

		SetRatioText();
	}

	public void SetCoolDownBarFillAmount(float value)
	{
		m_CooldowmBar.value = value;
	}

	private void SetRatioText()
	{
		m_MissileRatioText.text = string.Format("{1}/{0}", m_MaxCount, m_CurrCount);
	}

	private void ChangeLayoutSpacing(float spacing)
	{
		// The group is enabled only for one forced rebuild, so icon positions stay fixed until the
		// next call.
		m_MissilesHolder.enabled = true;
		m_MissilesHolder.spacing = spacing;
		LayoutRebuilder.ForceRebuildLayoutImmediate(m_MissilesHolderRect);
		m_MissilesHolder.enabled = false;
	}
}
