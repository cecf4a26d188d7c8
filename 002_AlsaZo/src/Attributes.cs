/*
 * Delegate types for callbacks that take nothing, a Unity component, a GameObject or any object.
 */
namespace AlsaZo
{
    public delegate void componentCall<T>(T component) where T : UnityEngine.Component;
    public delegate void voidCall();
    public delegate void gameObjectCall(UnityEngine.GameObject go);
    public delegate void objectCall(object obj);
    public delegate void objectCall<T>(T component);
}
