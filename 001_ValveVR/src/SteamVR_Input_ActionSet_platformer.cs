/*
 * Exposes the platformer set's Move and Jump actions by forwarding each to the matching
 * SteamVR_Actions property.
 */
using UnityEngine;

namespace Valve.VR
{
    public class SteamVR_Input_ActionSet_platformer: SteamVR_ActionSet 
    {
        public virtual SteamVR_Action_Vector2 Move { get { return SteamVR_Actions.platformer_Move; } }

        public virtual SteamVR_Action_Boolean Jump { get { return SteamVR_Actions.platformer_Jump; } }

    }
}
