/*
 * Moves an orthographic camera after a target on chosen axes plus an offset and eases its
 * orthographic size toward TargetSize. It also keeps rectangular world bounds for on-screen and
 * level-of-detail checks. Start takes the target from player and the first size from game values.
 * From then on, Update follows the target, steps the size and rebuilds lodBound every frame.
 * camBound changes only when OrthographicBounds is called, so IsInsideOfCamera2D(pos) uses
 * whatever that call last computed.
 */
using UnityEngine;

public class FollowingCamera : MonoBehaviour
{
    private static FollowingCamera instance;

    public static FollowingCamera Instance { get { return instance; } }

    public GameObject player;
    private Transform target;

    private float targetSize;
    private float step;

    public Vector3 offset;
    public bool follow_x;
    public bool follow_y;
    public bool follow_z;

    public float lodDistance;

    /// <summary>
    /// The setter reads cam, so it is only usable after Awake.
    /// </summary>
    public float TargetSize
    {
        get
        {
            return targetSize;
        }

        set
        {
            targetSize = value;
            // The step is one twentieth of the gap, so a zoom always takes 20 Updates whatever its
            // size. For example, going from size 10 to 14 gives a step of 0.2.
            step = Mathf.Abs(cam.orthographicSize - targetSize) / 20;
        }
    }

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
        cam = GetComponent<Camera>();
    }

    private void Start()
    {
        target = player.transform;
        TargetSize = GameManager.Instance.Values.CameraSize;
    }

    void Update()
    {
        if (target != null)
        {
            if (target.position + offset != transform.position)
            {
                // Axes that are not followed keep the camera's current coordinate.
                Vector3 temp = transform.position;
                if (follow_x)
                    temp.x = target.position.x + offset.x;
                if (follow_y)
                    temp.y = target.position.y + offset.y;
                if (follow_z)
                    temp.z = target.position.z + offset.z;
                transform.position = temp;
            }
            if (cam.orthographicSize != TargetSize)
            {
                // MoveTowards never overshoots, so the size lands exactly on TargetSize and this
                // branch stops running.
                cam.orthographicSize = Mathf.MoveTowards(cam.orthographicSize, TargetSize, step);
            }
            OrthographicBoundsLOD();
        }
    }

    private Camera cam;
    [HideInInspector]
    public Bounds camBound;
    [HideInInspector]
    public Bounds lodBound;
    [HideInInspector]
    public Bounds lod0Bound;

    public Vector3 GetPositionAt2D()
    {
        Vector3 pos = transform.position;
        pos.z = 0;
        return pos;
    }

    public void OrthographicBounds()
    {
        float screenRatio = (float)Screen.width / (float)Screen.height;
        float targetHeight = cam.orthographicSize * 2;
        // The width is the height times the aspect ratio. For example, size 5 on a 16:9 screen
        // gives 10 by about 17.78, with no depth.
        camBound = new Bounds(
            cam.transform.position,
            new Vector3(targetHeight * screenRatio, targetHeight, 0));
    }

    public bool IsInsideOfCamera2D(Vector3 pos)
    {
        // The edges count as inside, and z is ignored.
        if (pos.x > camBound.max.x || pos.x < camBound.min.x
           || pos.y > camBound.max.y || pos.y < camBound.min.y)
            return false;
        return true;
    }

    public bool IsInsideOfCamera2D(Vector3 pos, Vector3 camPos)
    {
        float screenRatio = (float)Screen.width / (float)Screen.height;
        // This uses three times the size, so the box is 1.5 times the visible area around camPos.
        // For example, size 5 gives a height of 15. It is independent of camBound.
        float targetHeight = cam.orthographicSize * 3;
        Bounds b = new Bounds(
            camPos,
            new Vector3(targetHeight * screenRatio, targetHeight, 0));
        if (pos.x > b.max.x || pos.x < b.min.x
           || pos.y > b.max.y || pos.y < b.min.y)
            return false;
        return true;
    }

    public void OrthographicBoundsLOD()
    {
        float screenRatio = (float)Screen.width / (float)Screen.height;
        float targetHeight = cam.orthographicSize * 2;
        lodBound = new Bounds(
            cam.transform.position,
            new Vector3(targetHeight * screenRatio + 2 * lodDistance, targetHeight + 2 * lodDistance, 0));
    }

    public bool IsInsideOfLOD(Vector3 pos)
    {
        if (pos.x > lodBound.max.x || pos.x < lodBound.min.x
           || pos.y > lodBound.max.y || pos.y < lodBound.min.y)
            return false;
        return true;
    }


    /// <summary>
    /// Both target and player are replaced, and the next Update follows the new object.
    /// </summary>
    public void SetTarget(GameObject player)
    {
        target = player.transform;
        this.player = player;
    }

    /// <summary>
    /// Draws the outline of lodBound at z = 1 in the editor.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;
        float x_extent = lodBound.extents.x;
        float y_extent = lodBound.extents.y;
        Vector3 p1 = new Vector3(lodBound.center.x - x_extent, lodBound.center.y + y_extent, 1);
        Vector3 p2 = new Vector3(lodBound.center.x + x_extent, lodBound.center.y + y_extent, 1);
        Vector3 p3 = new Vector3(lodBound.center.x - x_extent, lodBound.center.y - y_extent, 1);
        Vector3 p4 = new Vector3(lodBound.center.x + x_extent, lodBound.center.y - y_extent, 1);
        Gizmos.DrawLine(p1, p2);
        Gizmos.DrawLine(p2, p4);
        Gizmos.DrawLine(p4, p3);
        Gizmos.DrawLine(p3, p1);
    }
}
