// Stand-in for the Unity engine: pointer events (UnityEngine.EventSystems), sent by EngineHost.Tap and Drag.
namespace UnityEngine.EventSystems
{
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

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public class PointerEventData
    {
        /// <summary>Screen pixels from the bottom-left corner.</summary>
        public Vector2 position { get; set; }
        public bool dragging { get; set; }
    }
}
