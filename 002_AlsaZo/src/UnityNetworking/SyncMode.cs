/*
 * Sync direction, client to server or server to client, stored as a byte.
 */
namespace AlsaZo.UnityNetworking
{
    public enum SyncMode:byte
    {
        Client2Server,
        Server2Client,
    }
}
