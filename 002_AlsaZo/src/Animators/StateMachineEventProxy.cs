using UnityEngine;

namespace AlsaZo.Animators
{
    /// <summary>
    /// Behaviour placed on a controller's state machines; the one on the root state machine is
    /// marked IsRoot.
    /// </summary>
    public class StateMachineEventProxy : StateMachineBehaviour
    {
        public bool IsRoot;
    }
}
