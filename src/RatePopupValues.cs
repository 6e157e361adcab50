/*
 * Holds the two threshold sets RatePopup reads, one for the first ask and one for reminders. Each
 * set gives the sessions to wait and a minimum game length, editable as an asset.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "RatePopupValues", menuName ="DataStores/RatePopupValues")]
public class RatePopupValues : ScriptableObject
{
    [SerializeField]
    private RateValues m_Rate;
    [SerializeField]
    private RateValues m_LaterRate;

	public RateValues Rate => m_Rate;
	public RateValues LaterRate => m_LaterRate;
}

[System.Serializable]
public class RateValues
{
    [SerializeField]
    private int afterSession;
    [SerializeField]
    private int minGameTime;
    
    public int AfterSession => afterSession;
    public int MinGameTime => minGameTime;
}
