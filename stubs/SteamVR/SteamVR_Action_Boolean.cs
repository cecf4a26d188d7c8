// Stand-in for the SteamVR Unity plugin, written for this project: only what the project's files call.

namespace Valve.VR
{
    public class SteamVR_Action_Boolean : SteamVR_Action, ISteamVR_Action_In
    {
    }
}
