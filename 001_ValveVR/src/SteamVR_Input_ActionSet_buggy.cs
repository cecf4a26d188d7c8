/*
 * Groups the buggy set's four actions, Steering, Throttle, Brake and Reset, as virtual properties
 * that forward to SteamVR_Actions, so they work only after SteamVR_Actions.PreInitialize.
 */
using UnityEngine;

namespace Valve.VR
{
    public class SteamVR_Input_ActionSet_buggy: SteamVR_ActionSet 
    {
        public virtual SteamVR_Action_Vector2 Steering { get { return SteamVR_Actions.buggy_Steering; } }

        public virtual SteamVR_Action_Single Throttle { get { return SteamVR_Actions.buggy_Throttle; } }

        public virtual SteamVR_Action_Boolean Brake { get { return SteamVR_Actions.buggy_Brake; } }

        public virtual SteamVR_Action_Boolean Reset { get { return SteamVR_Actions.buggy_Reset; } }

    }
}
