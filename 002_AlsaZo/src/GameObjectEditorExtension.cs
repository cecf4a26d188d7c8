/*
 * Wraps UnityEditor.PrefabUtility calls for opening, saving and inspecting prefabs from runtime
 * code, and finds the point on a GameObject's colliders that is nearest a position. Each prefab
 * method first runs Init, which fills the static MethodInfo fields. The lookups are then invoked
 * with a null target, because the methods found are static. OpenPrefabForEditing and
 * EndPrefabEditing work as a pair: the root and path returned by the first are what the second
 * needs to save and unload. The four closest-point methods share one loop and differ only in which
 * colliders they gather and whether they test each collider's shape or its bounds.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using AlsaZo.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace AlsaZo
{
    /// <summary>
    /// Editor prefab helpers that reach UnityEditor.PrefabUtility only through reflection, so every
    /// call goes through the MethodInfo fields filled by Init. Without the editor (a player build)
    /// the lookups find nothing, and IsPartOfPrefabInstance and IsPrefabAsset answer false.
    /// </summary>
    public static class GameObjectEditorExtension
    {
        /// <summary>
        /// Set after the first Init run whether or not the lookups succeeded, so a failed lookup is
        /// not retried and later calls see the same null fields.
        /// </summary>
        static bool init = false;
        static Type kType_PrefabUtility;
        static MethodInfo kPrefabUtility_IsPartOfPrefabInstance;
        static MethodInfo kPrefabUtility_GetPrefabAssetPathOfNearestInstanceRoot;
        static MethodInfo kPrefabUtility_LoadPrefabContents;
        static MethodInfo kPrefabUtility_SaveAsPrefabAsset;
        static MethodInfo kPrefabUtility_UnloadPrefabContents;
        static MethodInfo kPrefabUtility_IsPrefabAsset;

        /// <summary>
        /// Resolves the PrefabUtility type by name and then each method on it; if the type is not
        /// found, the ?. on the SaveAsPrefabAsset lookup leaves that field null.
        /// </summary>
        static void Init()
        {
            if (init == false)
            {
                kType_PrefabUtility = PEReflectionUtility.SearchTypeByName("UnityEditor.PrefabUtility");
                // Searched by name across public, non-public, static and instance members, so
                // whichever overload the search returns is the one invoked.
                kPrefabUtility_IsPartOfPrefabInstance = PEReflectionUtility.SearchMethodUpwards(kType_PrefabUtility, "IsPartOfPrefabInstance", BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
                kPrefabUtility_GetPrefabAssetPathOfNearestInstanceRoot = PEReflectionUtility.SearchMethodUpwards(kType_PrefabUtility, "GetPrefabAssetPathOfNearestInstanceRoot", BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
                kPrefabUtility_LoadPrefabContents = PEReflectionUtility.SearchMethodUpwards(kType_PrefabUtility, "LoadPrefabContents", BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
                // Selects by exact parameter list the overload whose third parameter is an out
                // bool; MakeByRefType is how reflection matches an out or ref parameter.
                kPrefabUtility_SaveAsPrefabAsset = kType_PrefabUtility?.GetMethod("SaveAsPrefabAsset", new Type[]
                {
                    typeof(GameObject), typeof(string), typeof(bool).MakeByRefType()
                });
                kPrefabUtility_UnloadPrefabContents = PEReflectionUtility.SearchMethodUpwards(kType_PrefabUtility, "UnloadPrefabContents", BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
                kPrefabUtility_IsPrefabAsset = PEReflectionUtility.SearchMethodUpwards(kType_PrefabUtility, "IsPartOfPrefabAsset", BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            
                init = true;
            }
        }
        
        public static bool IsPartOfPrefabInstance(this GameObject gameObject)
        {
            Init();
            // The null check makes this answer false without invoking anything when PrefabUtility
            // or this method was not found.
            return kPrefabUtility_IsPartOfPrefabInstance != null && PEReflectionUtility.InvokeMethod<bool>(kPrefabUtility_IsPartOfPrefabInstance, null, gameObject);
        }

        /// <summary>
        /// In edit mode, when gameObject is part of a prefab instance, loads the contents of the
        /// prefab asset behind it and returns the loaded root and its asset path. In every other
        /// case it returns null with an empty path. The returned pair is meant to be handed to
        /// EndPrefabEditing.
        /// </summary>
        public static GameObject OpenPrefabForEditing(this GameObject gameObject, out string prefabPath)
        {
            // Prefab contents are loaded only in the editor outside play mode; in play mode or a
            // player build this branch is skipped.
            if (Application.isEditor && !Application.isPlaying)
            {
                Init();

                var isPartOfPrefabInstance = PEReflectionUtility.InvokeMethod<bool>(kPrefabUtility_IsPartOfPrefabInstance, null, gameObject);
                if (isPartOfPrefabInstance)
                {
                    //Check if part of prefab
                    var path = PEReflectionUtility.InvokeMethod<string>(kPrefabUtility_GetPrefabAssetPathOfNearestInstanceRoot, null, gameObject);
                    // For an object nested inside an instance, the path is that of the nearest
                    // instance root's prefab, so the loaded root is that prefab's top object, not
                    // gameObject itself.
                    var prefabRoot = PEReflectionUtility.InvokeMethod<GameObject>(kPrefabUtility_LoadPrefabContents, null, path);
                    prefabPath = path;
                    return prefabRoot;
                }
            }

            prefabPath = string.Empty;
            return null;
        }
        
        /// <summary>
        /// Finishes an edit started with OpenPrefabForEditing. With save set, it writes prefabRoot
        /// to path, unloads it and returns the saved asset; without save, it unloads and returns
        /// null. Outside edit mode it does nothing and returns null.
        /// </summary>
        public static GameObject EndPrefabEditing(this GameObject prefabRoot, string path, bool save)
        {
            if (Application.isEditor && !Application.isPlaying)
            {
                Init();

                if (save)
                {
                    var success = false;
                    // Saving has to come before unloading, because SaveAsPrefabAsset reads the
                    // loaded contents that UnloadPrefabContents then releases.
                    var savedAsset =
                        PEReflectionUtility.InvokeMethod<GameObject>(kPrefabUtility_SaveAsPrefabAsset, null, prefabRoot,
                            path, success);
                    PEReflectionUtility.InvokeMethod(kPrefabUtility_UnloadPrefabContents, null, prefabRoot);
                    return savedAsset;
                }
                else
                {
                    PEReflectionUtility.InvokeMethod(kPrefabUtility_UnloadPrefabContents, null, prefabRoot);
                }
            }
            else
            {
                return null;
            }
            
            return null;
        }
        
        public static bool IsPrefabAsset(this GameObject gameObject)
        {
            Init();
            // Uses the same null guard as IsPartOfPrefabInstance, but calls the MethodInfo
            // directly and casts the boxed result; the method invoked is
            // PrefabUtility.IsPartOfPrefabAsset.
            return kPrefabUtility_IsPrefabAsset != null && (bool)kPrefabUtility_IsPrefabAsset.Invoke(null, new object[] { gameObject });
        }

        /// <summary>
        /// Returns the point on the GameObject's own colliders nearest Position, and the collider
        /// that point belongs to. colliders is a caller-owned buffer: it is cleared and refilled,
        /// so its earlier contents are lost. With no colliders, closestCollider is null and the
        /// result is Vector3.zero.
        /// </summary>
        public static Vector3 GetClosetPointsOnGameObjectColliders(
            this GameObject gameObject,
            Vector3 Position,
            List<Collider> colliders,
            out Collider closestCollider)
        {
            float minDist = Mathf.Infinity;
            var bestIndex = 0;
            var bestTargetPosition = new Vector3();
            colliders.Clear();
            gameObject.GetComponents(colliders);
            if (colliders.Count > 0)
            {
                for (int i = 0; i < colliders.Count; i++)
                {
                    var col = colliders[i];
                    var closestPoint = col.ClosestPoint(Position);
                    // Squared distances keep the same order as distances without taking a square
                    // root: points 3 and 4 units away compare as 9 and 16, so the 3-unit point is
                    // kept.
                    var distance = (closestPoint - Position).sqrMagnitude;
                    // Strict less-than keeps the earliest collider in list order when two are
                    // equally near.
                    if (distance < minDist)
                    {
                        minDist = distance;
                        bestIndex = i;
                        bestTargetPosition = closestPoint;
                    }
                }

                closestCollider = colliders[bestIndex];
                return bestTargetPosition;
            }
            else
            {
                closestCollider = null;
                return new Vector3();
            }
        }
        
        /// <summary>
        /// Same search, but measured against each collider's axis-aligned bounding box, so the
        /// point can lie off the actual shape, for example at a box corner outside a sphere.
        /// </summary>
        public static Vector3 GetClosetPointsOnBoundsOnGameObjectColliders(
            this GameObject gameObject,
            Vector3 Position,
            List<Collider> colliders,
            out Collider closestCollider)
        {
            float minDist = Mathf.Infinity;
            var bestIndex = 0;
            var bestTargetPosition = new Vector3();
            colliders.Clear();
            gameObject.GetComponents(colliders);
            if (colliders.Count > 0)
            {
                for (int i = 0; i < colliders.Count; i++)
                {
                    var col = colliders[i];
                    var closestPoint = col.ClosestPointOnBounds(Position);
                    var distance = (closestPoint - Position).sqrMagnitude;
                    if (distance < minDist)
                    {
                        minDist = distance;
                        bestIndex = i;
                        bestTargetPosition = closestPoint;
                    }
                }

                closestCollider = colliders[bestIndex];
                return bestTargetPosition;
            }
            else
            {
                closestCollider = null;
                return new Vector3();
            }
        }

        /// <summary>
        /// Same search over the colliders returned by GetComponentsInChildren, which include the
        /// GameObject's own colliders as well as those of its descendants.
        /// </summary>
        public static Vector3 GetClosetPointsOnChildrenColliders(
            this GameObject gameObject,
            Vector3 Position,
            List<Collider> colliders,
            out Collider closestCollider)
        {
            float minDist = Mathf.Infinity;
            var bestIndex = 0;
            var bestTargetPosition = new Vector3();
            colliders.Clear();
            gameObject.GetComponentsInChildren(colliders);
            if (colliders.Count > 0)
            {
                for (int i = 0; i < colliders.Count; i++)
                {
                    var col = colliders[i];
                    var closestPoint = col.ClosestPoint(Position);
                    var distance = (closestPoint - Position).sqrMagnitude;
                    if (distance < minDist)
                    {
                        minDist = distance;
                        bestIndex = i;
                        bestTargetPosition = closestPoint;
                    }
                }

                closestCollider = colliders[bestIndex];
                return bestTargetPosition;
            }
            else
            {
                closestCollider = null;
                return new Vector3();
            }
        }
        
        /// <summary>
        /// Combines the children search with bounding-box points.
        /// </summary>
        public static Vector3 GetClosetPointsOnBoundsOnChildrenColliders(
            this GameObject gameObject,
            Vector3 Position,
            List<Collider> colliders,
            out Collider closestCollider)
        {
            float minDist = Mathf.Infinity;
            var bestIndex = 0;
            var bestTargetPosition = new Vector3();
            colliders.Clear();
            gameObject.GetComponentsInChildren(colliders);
            if (colliders.Count > 0)
            {
                for (int i = 0; i < colliders.Count; i++)
                {
                    var col = colliders[i];
                    var closestPoint = col.ClosestPointOnBounds(Position);
                    var distance = (closestPoint - Position).sqrMagnitude;
                    if (distance < minDist)
                    {
                        minDist = distance;
                        bestIndex = i;
                        bestTargetPosition = closestPoint;
                    }
                }

                closestCollider = colliders[bestIndex];
                return bestTargetPosition;
            }
            else
            {
                closestCollider = null;
                return new Vector3();
            }
        }
    }
}
