/*
 * Declares serializable UnityEvent subclasses, one for each payload type: bool, float, byte, int,
 * string, the Unity vector types, quaternion, GameObject, Component and the rect types. Each one
 * is a concrete, non-generic class marked [Serializable], so it can be declared as a serialized
 * field.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace AlsaZo
{
    [Serializable]
    public class BoolUnityEvent : UnityEvent<bool> { }

    [Serializable]
    public class FloatUnityEvent : UnityEvent<float> { }

    [Serializable]
    public class ByteUnityEvent : UnityEvent<byte> { }

    [Serializable]
    public class IntUnityEvent : UnityEvent<int> { }

    [Serializable]
    public class StringUnityEvent : UnityEvent<string> { }

    [Serializable]
    public class Vector2UnityEvent : UnityEvent<Vector2> { }


    [Serializable]
    public class Vector2IntUnityEvent : UnityEvent<Vector2Int> { }

    [Serializable]
    public class Vector3UnityEvent : UnityEvent<Vector3> { }

    [Serializable]
    public class Vector3IntUnityEvent : UnityEvent<Vector3Int> { }

    [Serializable]
    public class Vector4UnityEvent : UnityEvent<Vector4> { }

    /// <summary>
    /// The payload type is pVector4Int as written, not one of the UnityEngine vector types.
    /// </summary>
    [Serializable]
    public class Vector4IntUnityEvent : UnityEvent<pVector4Int> { }

    [Serializable]
    public class QuaternionUnityEvent : UnityEvent<Quaternion> { }

    [Serializable]
    public class GameObjectUnityEvent : UnityEvent<GameObject> { }

    [Serializable]
    public class ComponentUnityEvent : UnityEvent<Component> { }
    
    [Serializable]
    public class RectUnityEvent : UnityEvent<Rect> { }

    [Serializable]
    public class RectIntUnityEvent : UnityEvent<RectInt> { }
}
