// Stand-in for Unity's EventSystems, not the input system: the host delivers a click by calling
// OnPointerClick on the clicked object's handlers with a PointerEventData.
namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
    }

    public class PointerEventData
    {
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}
