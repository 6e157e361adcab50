/*
 * Holds one name and value pair, both strings defaulting to empty.
 */
using UnityEngine;

public class AnalyticExtra{
	public string name = string.Empty;
	public string value = string.Empty;
	
	public AnalyticExtra(string name, string value)
	{
		this.name = name;
		this.value = value;

	}

}
