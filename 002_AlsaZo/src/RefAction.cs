/*
 * Callbacks that take one to five arguments by ref and return nothing. Because the arguments are
 * passed by ref, the callee can change the caller's variables in place.
 */
namespace AlsaZo
{
    public delegate void RefAction<T>(ref T parameter);
    public delegate void RefAction<T1,T2>(ref T1 parameter, ref T2 parameter2);
    public delegate void RefAction<T1, T2, T3>(ref T1 parameter, ref T2 parameter2, ref T3 parameter3);
    public delegate void RefAction<T1, T2, T3, T4>(ref T1 parameter, ref T2 parameter2, ref T3 parameter3, ref T4 parameter4);
    public delegate void RefAction<T1, T2, T3, T4, T5>(ref T1 parameter, ref T2 parameter2, ref T3 parameter3, ref T4 parameter4, ref T5 parameter5);
}
