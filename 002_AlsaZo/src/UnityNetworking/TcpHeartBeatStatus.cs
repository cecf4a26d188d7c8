/*
 * Holds two float times, last heartbeat and connection setup, both starting at zero.
 */
namespace AlsaZo.UnityNetworking {
    public class TcpHeartBeatStatus {
        public float LastHeartBeatTime = 0;
        public float ConnectionSetupTime = 0;

    }
}
