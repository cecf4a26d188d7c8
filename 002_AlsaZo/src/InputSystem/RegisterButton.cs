using UnityEngine;

namespace AlsaZo.InputSystem
{
    /// <summary>
    /// What I_KeyInput.RegisterButton needs to know of a named button.
    /// </summary>
    public class RegisterButton
    {
        public string buttonName;
        /// <summary>
        /// A stateless button's value snaps to 0 or 1; others ramp at speed and negativeSpeed.
        /// </summary>
        public bool isStateless;
        public KeyCode key;
        public KeyCode? altKey;
        /// <summary>
        /// Value per second while pressed, and while released.
        /// </summary>
        public float speed;
        public float negativeSpeed;
    }
}
