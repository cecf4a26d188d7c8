/*
 * Closes SerializableDictionary over string keys with GameObject or Transform values, as concrete
 * serializable classes.
 */
using System;
using UnityEngine;

namespace AlsaZo {
    [Serializable]
    public class StringGameObjectDictionary : SerializableDictionary<String, GameObject> {}
    
    [Serializable]
    public class StringTransformDictionary : SerializableDictionary<String, Transform> {}
}
