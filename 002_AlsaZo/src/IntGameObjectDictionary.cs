/*
 * Closes SerializableDictionary over fixed key and value types, giving concrete [Serializable]
 * classes that Unity fields can declare directly.
 */
using System;
using UnityEngine;

namespace AlsaZo {
    [Serializable]
    public class StringStringDictonary : SerializableDictionary<String, String> { }

    [Serializable]
    public class IntGameObjectDictionary : SerializableDictionary<int, GameObject> {}

    [Serializable]
    public class IntTransformDictionary : SerializableDictionary<int, Transform> {}

    [Serializable]
    public class IntString : SerializableDictionary<int, String> {}
}
