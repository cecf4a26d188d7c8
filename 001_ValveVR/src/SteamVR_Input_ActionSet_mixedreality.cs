/*
 * Exposes the mixedreality set's single pose action by forwarding to SteamVR_Actions.
 */
using UnityEngine;

namespace Valve.VR
{
    public class SteamVR_Input_ActionSet_mixedreality: SteamVR_ActionSet 
    {
        public virtual SteamVR_Action_Pose ExternalCamera { get { return SteamVR_Actions.mixedreality_ExternalCamera; } }

    }
}
