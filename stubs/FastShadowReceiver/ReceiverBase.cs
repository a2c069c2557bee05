// Stand-in for Fast Shadow Receiver: ReceiverBase, a component that rebuilds a shadow mesh under a projector.
namespace FastShadowReceiver
{
    public class ReceiverBase : UnityEngine.MonoBehaviour
    {
        // The plugin rebuilds the receiver mesh here; rendering is plain, so there is no mesh to build.
        public void UpdateManual()
        {
        }
    }
}
