/*
 * Steps the shared input objects once per frame from a MonoBehaviour Update: PEInput._touch only
 * after PETouch.isInitialized is set, and PEInput._keyInput only when it exists.
 */
namespace AlsaZo.InputSystem
{
    using UnityEngine;

    [AddComponentMenu(".")]
    public class PEInputProxy : AlsaZo.SingletonMonobehaviour<PEInputProxy>
    {
        private void Update()
        {
            if (PETouch.isInitialized)
            {
                PEInput._touch.Update();
            }
            if (PEInput._keyInput != null)
            {
                PEInput._keyInput.Update();
            }
        }
    }
}
