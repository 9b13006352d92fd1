// Stand-in for Unity's UnityEngine.EventSystems drag interfaces and PointerEventData: the host, as the event system, calls them.
namespace UnityEngine.EventSystems
{
    /// <summary>
    /// One pointer event. delta is how far the pointer moved since the last drag event, in pixels.
    /// </summary>
    public class PointerEventData
    {
        public Vector2 delta { get; set; }
    }

    public interface IBeginDragHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }
}
