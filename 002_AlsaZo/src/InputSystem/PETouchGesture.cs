namespace AlsaZo.InputSystem
{
    /// <summary>
    /// Base of the touch gestures. PETouch ticks an enabled gesture once per frame, after the
    /// pointers are updated; each gesture reads them through PETouch.Instance.
    /// </summary>
    internal abstract class PETouchGesture : I_TouchGesture
    {
        public bool Enabled { get; set; }

        public abstract bool IsPerforming { get; }

        /// <summary>
        /// The gestures recognise a frame or not, so the confidence is all or nothing.
        /// </summary>
        public float Confidence => IsPerforming ? 1f : 0f;

        public abstract void Tick();
    }
}
