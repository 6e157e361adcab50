/*
 * Points an arrow at the safe zone and labels it with a distance. Showing mirrors whether the
 * object is active, because the enable and disable callbacks set it.
 */
using UnityEngine;
using TMPro;

public class DirectionArrow : MonoBehaviour
{
	[SerializeField]
	private Transform m_SafeZoneTextTransform;
	[SerializeField]
	private TextMeshPro m_MeterText;

	bool m_Showing;
	public bool Showing { get { return m_Showing; } }
	
	void OnEnable()
	{
		m_Showing = true;
	}

	void OnDisable()
	{
		m_Showing = false;
	}
	
	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	public void SetValues(float distance, float angle)
	{
		Vector3 euler = new Vector3(0f, 0f, angle);
		transform.localEulerAngles = euler;
		// The label is given the opposite rotation so it stays upright while the arrow turns.
		euler.z = -euler.z;
		m_SafeZoneTextTransform.localEulerAngles = euler;
		
		transform.localScale = Utilities.v3_one;
		// The scale is first reset to one so that lossyScale reflects only the parents; dividing
		// by it makes the world scale 2. With a parent scale of 0.5, for example, the local scale
		// becomes 4.
		transform.localScale = new Vector3(Utilities.v3_one.x / transform.lossyScale.x, Utilities.v3_one.y / transform.lossyScale.y, Utilities.v3_one.z / transform.lossyScale.z) * 2f;

		m_MeterText.text = string.Format("{0:0.0} mt", distance);
	}
}
