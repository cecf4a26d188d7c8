namespace AlsaZo.InputSystem
{
    /// <summary>
    /// The input system's entry. The first use creates the touch and key input, starts them and
    /// makes the PEInputProxy that updates them each frame. When the proxy is gone (its scene was
    /// torn down) nothing updated them since, so the next use starts them anew.
    /// </summary>
    public static class PEInput
    {
        internal static PETouch _touch;
        internal static PEKeyInput _keyInput;

        /// <summary>
        /// Pointers, taps and gestures from the mouse and touches.
        /// </summary>
        public static I_Touch Touch
        {
            get
            {
                EnsureStarted();
                return _touch;
            }
        }

        /// <summary>
        /// Named buttons bound to keys.
        /// </summary>
        public static I_KeyInput KeyInput
        {
            get
            {
                EnsureStarted();
                return _keyInput;
            }
        }

        static void EnsureStarted()
        {
            if (_touch != null && PEInputProxy.HasInstance())
            {
                return;
            }
            _touch = new PETouch();
            PETouch.instance = _touch;
            _touch.Awake();
            _touch.Start();
            PETouch.isInitialized = true;
            _keyInput = new PEKeyInput();
            _keyInput.Awake();
            _ = PEInputProxy.Instance;
        }
    }
}
