/*
 * A touch joystick. On drag start it claims one finger and records the stick's screen position in
 * reference-resolution units. On each drag it moves its own transform to the finger's offset,
 * clamped to a circle of MAX_DISTANCE radius. FixedUpdate divides that local position by
 * MAX_DISTANCE into axes and derives the change since the previous step. It raises the static
 * OnAnalogstickValueChange event while the stick is held and once more on the step after release.
 * It also releases the stick when the claimed finger is no longer among the current touches.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Joystick state handed to listeners: axes is the stick offset divided by MAX_DISTANCE, so within
/// the clamped circle each component lies in -1..1, and isActive is true only while a finger holds
/// the stick.
/// </summary>
public struct AnalogData
{
    public Vector2 axes;
    public Vector2 deltaPosition;//covered distance at last state
    public bool isActive;

    public AnalogData(Vector2 axes, Vector2 deltaPosition, bool isActive)
    {
        this.axes = axes;
        this.deltaPosition = deltaPosition;
        this.isActive = isActive;
    }
}

public class AnalogController : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerEnterHandler
{
    public AnalogData analogData;

    private Camera camera;
    protected Canvas canvas;

    /* UI Elements */
    [SerializeField]
    private Image jsBackground;
    [SerializeField]
    private Image analogstick;

    [SerializeField]
    private Sprite normalSprite;
    [SerializeField]
    private Sprite pressedSprite;

    /* UI Elements */

    public delegate void AnalogStickAction(AnalogType type, AnalogData data);

    public static event AnalogStickAction OnAnalogstickValueChange;

    [SerializeField]
    private AnalogType analogType;

    private int MAX_DISTANCE; //Maximum distance between center of the joystick and touched position
    
    /// <summary>
    /// Shrinks the usable radius, since MAX_DISTANCE is half of the background width minus this
    /// value.
    /// </summary>
    private int restrictValue = 0;
    private  Vector2 firstTouchPos;
    private float currDistance;
    private Vector3 jsPos;

    private int fingerId;
    public int FingerId { get { return fingerId; } }

    /// <summary>
    /// The active flag before its last change; it lets FixedUpdate send one more event after
    /// release before going quiet.
    /// </summary>
    private bool prevStatus;

    /// <summary>
    /// Index into Input.touches of the holding finger, not its finger id; -1 when no finger holds
    /// the stick.
    /// </summary>
    int currPointerId = -1;

    protected bool isFingerOnScreen;

    private readonly Vector2 v2_zero = Vector2.zero;
    private float canvasScale;

    protected virtual void Awake()
    {
        canvas = analogstick.canvas;
        camera = canvas.worldCamera;
        // Converts screen pixels into reference-resolution units: a reference height of 1920 on a
        // 960-pixel-high screen gives 2, so touch and stick positions are compared in the same
        // units.
        canvasScale = canvas.rootCanvas.GetComponent<CanvasScaler>().referenceResolution.y / Screen.height;

    }

    private void Start()
    {
        // Example: a 200-wide background with restrictValue 0 gives a radius of 100, so a stick
        // offset of (50, 0) later reports axes (0.5, 0).
        MAX_DISTANCE = (int)((jsBackground.rectTransform.rect.width - restrictValue) / 2);
    }

    private void OnEnable()
    {
        
            this.gameObject.transform.localPosition = Vector3.zero;
            this.analogData = new AnalogData(v2_zero, v2_zero, false);
            analogstick.sprite = normalSprite; 
    }

    
    Vector2 curPos;
    protected virtual void FixedUpdate()
    {
        curPos = new Vector2(this.gameObject.transform.localPosition.x / (MAX_DISTANCE),
            this.gameObject.transform.localPosition.y / (MAX_DISTANCE));
       
        // deltaPosition is the change in axes since the previous fixed step, or zero when the
        // stick has not moved.
        if (analogData.axes != curPos)
        {
            analogData.deltaPosition = curPos - analogData.axes;
            analogData.axes = curPos;
        }
        else
        {
            analogData.deltaPosition = v2_zero;
        }

        if (OnAnalogstickValueChange != null)
        {
            // After Deactivate, isActive is false but prevStatus is true, so one more event goes
            // out with isActive false and, as the stick was recentred, axes (0, 0). prevStatus is
            // then cleared and events stop until the next drag; with no subscribers prevStatus is
            // left unchanged.
            if (analogData.isActive || prevStatus)
            {
                if (!analogData.isActive)
                {
                    prevStatus = analogData.isActive;
                }
                OnAnalogstickValueChange(analogType, analogData);
            }
        }

        // Releases the stick once its finger is gone from the current touches, whether or not an
        // end-drag event arrived.
        if (analogData.isActive)
        {
            isFingerOnScreen = false;
            foreach (var touch in Input.touches)
            {
                if (touch.fingerId == this.fingerId)
                {
                    isFingerOnScreen = true;
                    break;
                }
            }
            if (!isFingerOnScreen)
                Deactivate();
        }
    }

    protected void Deactivate()
    {
        this.gameObject.transform.localPosition = Vector3.zero;
        this.gameObject.transform.localScale = Vector3.one;
        this.currPointerId = -1;
        prevStatus = analogData.isActive;
        analogData.isActive = false;
        analogstick.sprite = normalSprite;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // A touch pointer's id is its finger id, so only a pointer whose finger is down can start a
        // drag; its touch is looked up by that id.
        int touchIndex = System.Array.FindIndex(Input.touches, touch => touch.fingerId == eventData.pointerId);
        if (touchIndex > -1)
        {
            // A second finger cannot take over a stick already held by another; its drag is
            // dropped.
            if (analogData.isActive)
            {
                if (Input.GetTouch(touchIndex).fingerId != fingerId)
                {
                    eventData.pointerDrag = null;
                    return;
                }
            }
      
            eventData.pointerDrag = this.gameObject;
            prevStatus =  analogData.isActive;
            analogData.isActive = true;
            fingerId = Input.GetTouch(touchIndex).fingerId;
            currPointerId = touchIndex;

            // In an overlay canvas the stick's world position is already in screen pixels;
            // otherwise the canvas camera projects it. Either way it is scaled into the same units
            // OnDrag uses for touch positions.
            if (canvas.renderMode == RenderMode.ScreenSpaceOverlay)
            {
                firstTouchPos = this.analogstick.rectTransform.position * canvasScale;
                
            }
            else
            {
                firstTouchPos = camera.WorldToScreenPoint(this.analogstick.rectTransform.position)*canvasScale;
            }

            analogstick.sprite = pressedSprite;
        }
        else
        {
            eventData.pointerDrag = null;
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (Input.touchCount > 0)
        {
            // Touch indices shift when other fingers lift, so the holding finger's index is looked
            // up again on every drag.
            for (int i = 0; i < Input.touchCount; i++)
            {
                if (fingerId == Input.GetTouch(i).fingerId)
                {
                    currPointerId = i;
                    break;
                }
            }
        }

        if (analogData.isActive && currPointerId > -1 && Input.touchCount > currPointerId)
        {
            jsPos = (Input.GetTouch(currPointerId).position*canvasScale - firstTouchPos);
            currDistance = Vector3.Distance(jsPos, Vector3.zero);

            if (currDistance <= MAX_DISTANCE)
            {
                this.gameObject.transform.localPosition = jsPos;
            }
            else
            {
                // Atan of y/x covers only the right half-plane, so for negative x both components
                // are negated. With radius 100, an offset of (-300, 0) gives angle 0 and position
                // (-100, 0); with x exactly 0 the ratio is infinite, Atan gives ±90 degrees and
                // the stick lands at (0, ±100).
                float angle = Mathf.Atan(jsPos.y / jsPos.x);

                if (jsPos.x < 0)
                {
                    this.gameObject.transform.localPosition = new Vector3(MAX_DISTANCE * - Mathf.Cos(angle), MAX_DISTANCE * -Mathf.Sin(angle), 0);
                }
                else
                {
                    this.gameObject.transform.localPosition = new Vector3(MAX_DISTANCE * Mathf.Cos(angle), MAX_DISTANCE * Mathf.Sin(angle), 0);
                }
            }
            // The stick is enlarged while dragged; Deactivate restores scale 1.
            this.gameObject.transform.localScale = new Vector3(1.25f, 1.25f, 1);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (analogData.isActive)
        {
            Deactivate();
            eventData.pointerDrag = null;
        }
    }
    public void OnPointerEnter(PointerEventData eventData)
    {
        // Mouse pointers have negative ids, so only touches qualify: a finger sliding onto the
        // stick while dragging nothing else starts a drag here.
        if (eventData.pointerId > -1 && eventData.pointerDrag == null && eventData.pointerEnter == this.gameObject)
        {
            OnBeginDrag(eventData);
        }
    }
}
