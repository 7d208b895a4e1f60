// Stand-in for Unity's UnityEngine.EventSystems (UIBehaviour, pointer handler interfaces,
// PointerEventData), written for this project. There is no input module: the host calls the
// handlers directly, passing a blank PointerEventData.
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

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public class PointerEventData
    {
    }

    // Base of the UI components; the frame loop calls these messages by name.
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake()
        {
        }

        protected virtual void OnEnable()
        {
        }

        protected virtual void OnCanvasGroupChanged()
        {
        }

        public virtual bool IsActive() => isActiveAndEnabled;
    }
}
