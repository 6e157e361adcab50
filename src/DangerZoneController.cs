/*
 * Builds two nested frame meshes around the map from MapSize. The danger zone lies between MapSize
 * and MapSize + 60, and the dead zone reaches from there out to twice MapSize. Sizes are computed
 * in Awake so they are ready when Start generates the meshes. The danger band shades from 25%
 * black inside to 85% outside, and the dead band from 85% to opaque.
 */
using UnityEngine;

public class DangerZoneController : MonoBehaviour
{
	public NineSlicedMesh DangerZoneMesh;
	public NineSlicedMesh DeadZoneMesh;

	int m_DangerZoneInnerSize;
	public int DangerZoneInnerSize { get { return m_DangerZoneInnerSize; } }

	int m_DangerZoneOuterSize;
	public int DangerZoneOuterSize { get { return m_DangerZoneOuterSize; } }

	int m_DeadZoneInnerSize;
	public int DeadZoneInnerSize { get { return m_DeadZoneInnerSize; } }

	int m_DeadZoneOuterSize;
	public int DeadZoneOuterSize { get { return m_DeadZoneOuterSize; } }

	void Awake()
	{
		// If MapSize is 100, the danger zone spans 100 to 160 and the dead zone spans 160 to 200;
		// the int casts drop any fraction.
		m_DangerZoneInnerSize = (int)GameManager.Instance.Values.MapSize;
		m_DangerZoneOuterSize = (int)(GameManager.Instance.Values.MapSize + 60f);

		m_DeadZoneInnerSize = (int)(GameManager.Instance.Values.MapSize + 60f);
		m_DeadZoneOuterSize = (int)(GameManager.Instance.Values.MapSize * 2f);
	}

	// Use this for initialization
	void Start()
	{
		Color innerColor = Color.black;
		innerColor.a = 0.25f;

		Color outerColor = Color.black;
		outerColor.a = 0.85f;

		GenerateMesh(DangerZoneMesh, DangerZoneOuterSize, DangerZoneInnerSize, outerColor, innerColor);

		innerColor.a = 0.85f;
		outerColor.a = 1f;

		GenerateMesh(DeadZoneMesh, DeadZoneOuterSize, DeadZoneInnerSize, outerColor, innerColor);
	}

	public void GenerateMesh(NineSlicedMesh mesh, int outerSize, int innerSize, Color outerColor, Color innerColor)
	{
		mesh.Generate(outerSize, innerSize, outerColor, innerColor);
	}

}
