// Stand-in for Unity, written for this project: the pointer handler interfaces and their event data. A host or a
// test delivers pointer events by calling the handlers, as Unity's event system does.
namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }

    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }

    public partial class EventSystem : UIBehaviour { }

    public partial class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }
    }
}
