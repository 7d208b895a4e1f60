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
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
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
