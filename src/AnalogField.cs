/*
 * Widens the area that can grab the joystick: a pointer entering it while the stick is free is
 * handed to the controller's enter, begin-drag and drag handlers at once, and later drag events
 * keep pointerDrag on the controller so it receives them.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class AnalogField : MonoBehaviour, IPointerEnterHandler, IDragHandler
{
    public AnalogController analogController;

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (!analogController.analogData.isActive)
        {
            eventData.pointerEnter = this.analogController.gameObject;
            analogController.OnPointerEnter(eventData);
            eventData.dragging = true;
            eventData.pointerDrag = this.analogController.gameObject;
            analogController.OnBeginDrag(eventData);
            analogController.OnDrag(eventData);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        eventData.pointerDrag = this.analogController.gameObject;
    }
}
