/*
 * A joystick that appears under the finger. Each touch that begins in the lower-left region moves
 * the parent RectTransform to it; when the holding finger ends or is cancelled, the parent is
 * moved to (10000, 10000).
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DynamicAnalogController : AnalogController
{
    private Vector2 touchPos;
    private bool active;

    private RectTransform parentRect;

    protected override void Awake()
    {
        base.Awake();
        parentRect = (RectTransform) transform.parent;
    }

    // Touch phases last one rendered frame, so they are read every frame, not in the fixed step.
    private void Update()
    {
        for (int i = 0; i < Input.touchCount; i++)
        {
            switch (Input.GetTouch(i).phase)
            {
                case TouchPhase.Began:
                    touchPos = Input.GetTouch(i).position;
                    // On a 1080 by 1920 screen the region is x below 810 and y below 1152 pixels;
                    // dividing by the canvas scale factor turns pixels into canvas units.
                    if (touchPos.x < Screen.width * 0.75f && touchPos.y < Screen.height * 0.6f)
                    {
                      parentRect.anchoredPosition = touchPos / canvas.scaleFactor;
                    }

                    break;

                case TouchPhase.Canceled:
                case TouchPhase.Ended:
                    if (Input.GetTouch(i).fingerId == FingerId)
                    {
                        parentRect.anchoredPosition = new Vector2(10000, 10000);
                    }

                    break;
            }
        }
    }
}
