// Stand-in for the SteamVR Unity plugin, written for this project: only what the project's files call.

namespace Valve.VR
{
    public interface ISteamVR_Action_In
    {
        string fullPath { get; }
    }
}
