using Ximmerse.RxVRInteraction;

namespace AlsaZo.SciExp
{
    /// <summary>
    /// The remote user's pointer ray: the hand's transform follows the remote user through its sync,
    /// and the ray is cast from it as from the local hand.
    /// </summary>
    public class RemoteHandPointerRayRenderer : PointerRayRenderer
    {
    }
}
