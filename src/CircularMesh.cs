using UnityEngine;

/// <summary>
/// A filled circle sector, the player's target-area cone: Angle degrees wide starting AngleOffset
/// degrees from +x (90 is the ship's nose), Radius long, GradientColor at the centre fading to clear
/// at the rim. The mesh is rebuilt once after any value changes.
/// </summary>
[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public class CircularMesh : MonoBehaviour
{
    private const float DegreesPerSegment = 3f;

    [SerializeField] private float m_Radius = 1f;
    [SerializeField] private float m_Angle = 360f;
    [SerializeField] private float m_AngleOffset;
    [SerializeField] private Color m_GradientColor = Color.white;

    private Mesh m_Mesh;
    private bool m_IsDirty = true;

    public float Radius { get => m_Radius; set { m_Radius = value; m_IsDirty = true; } }
    public float Angle { get => m_Angle; set { m_Angle = value; m_IsDirty = true; } }
    public float AngleOffset { get => m_AngleOffset; set { m_AngleOffset = value; m_IsDirty = true; } }
    public Color GradientColor { get => m_GradientColor; set { m_GradientColor = value; m_IsDirty = true; } }

    private void LateUpdate()
    {
        if (m_IsDirty)
        {
            Build();
        }
    }

    private void Build()
    {
        m_IsDirty = false;
        if (m_Mesh == null)
        {
            GetComponent<MeshFilter>().mesh = m_Mesh = new Mesh();
            m_Mesh.name = "CircularMesh";
        }

        // The centre is vertex 0 and the rim runs from AngleOffset to AngleOffset + Angle.
        int segments = Mathf.Max(1, Mathf.CeilToInt(Mathf.Abs(m_Angle) / DegreesPerSegment));
        Vector3[] vertices = new Vector3[segments + 2];
        Color[] colors = new Color[segments + 2];
        int[] triangles = new int[segments * 3];
        Color rimColor = m_GradientColor;
        rimColor.a = 0f;
        colors[0] = m_GradientColor;

        for (int i = 0; i <= segments; i++)
        {
            vertices[i + 1] = Utilities.DegtoVector2(m_AngleOffset + m_Angle * i / segments) * m_Radius;
            colors[i + 1] = rimColor;
        }

        // Clockwise winding, so the sector faces the camera.
        for (int i = 0; i < segments; i++)
        {
            triangles[i * 3] = 0;
            triangles[i * 3 + 1] = i + 2;
            triangles[i * 3 + 2] = i + 1;
        }

        m_Mesh.Clear();
        m_Mesh.vertices = vertices;
        m_Mesh.colors = colors;
        m_Mesh.triangles = triangles;
    }
}
