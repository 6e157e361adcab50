// Stand-in for the Unity engine's EventSystems: UIBehaviour, pointer event data and handler interfaces (headless, for running the game's scripts off-engine).
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public bool IsActive() => isActiveAndEnabled;
    }

    /// <summary>
    /// Empty here; Unity's EventSystem dispatches input to handlers and tracks the selected object.
    /// </summary>
    public class EventSystem : UIBehaviour
    {
    }

    public class PointerEventData
    {
        public int pointerId;
        public Vector2 position;
        public GameObject pointerEnter;
        public GameObject pointerDrag;
        public bool dragging;

        /// <summary>
        /// The eventSystem argument is ignored, unlike Unity, where the event data keeps it.
        /// </summary>
        public PointerEventData(EventSystem eventSystem)
        {
        }
    }

    public interface IEventSystemHandler
    {
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }
}
