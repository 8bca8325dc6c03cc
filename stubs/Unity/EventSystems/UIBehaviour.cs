// Stand-in for Unity UI (EventSystems): the base of the UI components.
namespace UnityEngine.EventSystems
{
    /// <summary>
    /// This is empty here; Unity's base has IsActive and lifecycle hooks.
    /// </summary>
    public class UIBehaviour : MonoBehaviour
    {
    }
}
