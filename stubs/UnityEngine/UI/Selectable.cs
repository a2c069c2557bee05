// Stand-in for UnityEngine.UI: base of the UI controls the player can use; keeps interactable.
using UnityEngine.EventSystems;
namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
    }
}
