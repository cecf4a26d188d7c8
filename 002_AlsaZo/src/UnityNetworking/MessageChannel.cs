/*
 * Delivery channel for a message: broadcast, reliable or unreliable.
 */
namespace AlsaZo.UnityNetworking
{
    public enum MessageChannel
    {
        Broadcast,
        Reliable,
        Unreliable,
    }
}
