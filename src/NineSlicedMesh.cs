/*
 * Builds a flat square frame mesh: an outer square with a square hole, cut into a 3 by 3 grid of
 * quads. Generate derives a 4 by 4 table of points from the outer and inner corners, then writes
 * the vertices, triangles, UVs and colors. Each cell has four vertices of its own, 36 in all. The
 * border cells shade from the inner color at the hole to the outer color at the rim, and the
 * centre cell is left uncoloured. SetInnerSize and SetOuterSize rely on Generate having run first,
 * and they rewrite only the vertex positions.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public class NineSlicedMesh : MonoBehaviour
{

    private Mesh mesh;
    private Vector3[] outers;
    private Vector3[] inners;
    /// <summary>
    /// Indexed [row][column]: rows rise from the bottom outer edge and columns run left to right,
    /// each at -half, -innerHalf, innerHalf and half.
    /// </summary>
    private Vector3[][] table;
    private Vector3[] vertices;
    private int[] triangles;
    private Vector2[] uv;
    private Vector2[] uvs;
    private Color32[] colors;

    private int xSize = 4;
    private int ySize = 4;
    private Color m_InnerColor = Color.white;
    private Color m_OuterColor = Color.white;

    public string sortingLayerName;
    public int sortingOrder;

    void Awake()
    {
        // UVs in the order each cell's four vertices are written, so every cell maps the whole
        // texture.
        uv = new Vector2[4];
        uv[0] = new Vector2(0, 1);
        uv[1] = new Vector2(1, 1);
        uv[2] = new Vector2(0, 0);
        uv[3] = new Vector2(1, 0);
        this.GetComponent<MeshRenderer>().sortingLayerName = sortingLayerName;
        this.GetComponent<MeshRenderer>().sortingOrder = sortingOrder;
    }

    public void Generate(int outerSize, int innerSize, Color outerColor, Color innerColor)
    {
        // Integer halving: Generate(41, 21) puts the corners at ±20 and ±10.
        int half = outerSize / 2;

        this.outers = new Vector3[]
        {
            new Vector3(-half, -half, 0),
            new Vector3(half, -half, 0),
            new Vector3(-half, half, 0),
            new Vector3(half, half, 0)
        };

        int innerHalf = innerSize / 2;
        this.inners = new Vector3[]
        {
            new Vector3(-innerHalf, -innerHalf, 0),
            new Vector3(innerHalf, -innerHalf, 0),
            new Vector3(-innerHalf, innerHalf, 0),
            new Vector3(innerHalf, innerHalf, 0)
        };

        this.m_OuterColor = outerColor;
        this.m_InnerColor = innerColor;
        this.GetComponent<MeshFilter>().mesh = mesh = new Mesh();
        mesh.name = "DeadZone";

        table = new Vector3[xSize][];
        for (int x = 0; x < xSize; x++)
            table[x] = new Vector3[ySize];

        // 9 cells of 4 vertices and 6 indices each give 36 vertices and 54 indices; the vertices
        // are unshared, so each cell carries its own UVs and colors.
        vertices = new Vector3[(xSize - 1) * (ySize - 1) * 4];
        uvs = new Vector2[vertices.Length];
        colors = new Color32[vertices.Length];

        triangles = new int[(xSize - 1) * (ySize - 1) * 6];

        SetTablePoints(outers, inners);

        SetVertices();
        SetTriangles();
        SetUVandColor();
    }

    void SetTablePoints(Vector3[] outers, Vector3[] inners)
    {
        table[0][0] = outers[0];
        table[0][1] = new Vector3(inners[0].x, outers[0].y, 0);

        table[1][0] = new Vector3(outers[0].x, inners[0].y, 0);
        table[1][1] = inners[0];

        table[0][3] = outers[1];
        table[0][2] = new Vector3(inners[1].x, outers[1].y, 0);

        table[1][3] = new Vector3(outers[1].x, inners[1].y, 0);
        table[1][2] = inners[1];

        table[3][0] = outers[2];
        table[3][1] = new Vector3(inners[2].x, outers[2].y, 0);

        table[2][0] = new Vector3(outers[2].x, inners[2].y, 0);
        table[2][1] = inners[2];

        table[3][3] = outers[3];
        table[3][2] = new Vector3(inners[3].x, outers[3].y, 0);

        table[2][3] = new Vector3(outers[3].x, inners[3].y, 0);
        table[2][2] = inners[3];
    }

    void SetVertices()
    {

        for (int x = 0, vi = 0; x < xSize - 1; x++)
        {
            for (int i = 0; i < ySize - 1; i++)
            {
                // Cells 0 and 8, the bottom-left and top-right corners, write their top row first.
                // Together with the fixed triangle order, this splits every corner cell along the
                // diagonal from its outer corner to its inner corner.
                if (vi == 0 || vi == 32)
                {
                    vertices[vi + 2] = table[x][i];
                    vertices[vi + 3] = table[x][i + 1];
                    vertices[vi] = table[x + 1][i];
                    vertices[vi + 1] = table[x + 1][i + 1];
                }
                else
                {
                    vertices[vi] = table[x][i];
                    vertices[vi + 1] = table[x][i + 1];
                    vertices[vi + 2] = table[x + 1][i];
                    vertices[vi + 3] = table[x + 1][i + 1];
                }
                vi += 4;
            }
        }

        mesh.vertices = vertices;
    }

    void SetTriangles()
    {
        // Each quad becomes triangles (v, v+2, v+1) and (v+1, v+2, v+3), split along the diagonal
        // between its second and third vertices.
        for (int v = 0, t = 0; v < vertices.Length; v += 4, t += 6)
        {
            triangles[t] = v;
            triangles[t + 1] = v + 2;
            triangles[t + 2] = v + 1;
            triangles[t + 3] = v + 1;
            triangles[t + 4] = v + 2;
            triangles[t + 5] = v + 3;
        }

        mesh.triangles = triangles;
    }

    void SetUVandColor()
    {
        for (int i = 0; i < vertices.Length; i += 4)
        {
            uvs[i] = uv[0];
            uvs[i + 1] = uv[1];
            uvs[i + 2] = uv[2];
            uvs[i + 3] = uv[3];

            // The centre cell, vertices 16 to 19, is skipped and keeps the array's default color.
            if (i != 16)
            {
                colors[i] = m_OuterColor;
                colors[i + 1] = m_OuterColor;
                colors[i + 2] = m_OuterColor;
                colors[i + 3] = m_OuterColor;
            }
        }

        // These twelve vertices lie on the inner square's edge, so each border cell fades from the
        // inner color at the hole to the outer color at the rim.
        colors[1] = m_InnerColor;
        colors[6] = m_InnerColor;
        colors[7] = m_InnerColor;
        colors[10] = m_InnerColor;
        colors[13] = m_InnerColor;
        colors[15] = m_InnerColor;
        colors[20] = m_InnerColor;
        colors[22] = m_InnerColor;
        colors[25] = m_InnerColor;
        colors[28] = m_InnerColor;
        colors[29] = m_InnerColor;
        colors[34] = m_InnerColor;

        mesh.uv = uvs;
        mesh.colors32 = colors;
    }

    /// <summary>
    /// Unlike Generate, the value is already the half-size: Generate(40, 20) and SetInnerSize(10)
    /// both put the inner corners at ±10. The triangles, UVs and colors from Generate are kept.
    /// </summary>
    public void SetInnerSize(int innerSize) {
        this.inners = new Vector3[]
        {
            new Vector3(-innerSize, -innerSize, 0),
            new Vector3(innerSize, -innerSize, 0),
            new Vector3(-innerSize, innerSize, 0),
            new Vector3(innerSize, innerSize, 0)
        };

        SetTablePoints(outers, inners);
        SetVertices();
    }

    /// <summary>
    /// Takes the half-size directly, as SetInnerSize does, with the corners in Generate's order.
    /// </summary>
    public void SetOuterSize(int outerSize) {
        // Uses the inner corners last set, so the hole stays while the rim moves.
        this.outers = new Vector3[]
        {
            new Vector3(-outerSize, -outerSize, 0),
            new Vector3(outerSize, -outerSize, 0),
            new Vector3(-outerSize, outerSize, 0),
            new Vector3(outerSize, outerSize, 0)
        };

        SetTablePoints(outers, inners);
        SetVertices();
    }
}
