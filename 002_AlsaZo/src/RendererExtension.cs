/*
 * Extension methods that append, insert, replace or remove entries in a Renderer's material slots,
 * plus two helpers that toggle enabled on a set of renderers. Each material method reads the
 * current array or list, edits it and assigns it back, because editing the read copy alone does
 * not reach the renderer. The materials variants work on the renderer's own instances; the shared
 * variants work on the shared assets.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AlsaZo
{
    public static class RendererExtension
    {
        public static void AppendToMaterials(this Renderer renderer, Material mat)
        {
            Material[] tempMats = renderer.materials;
            // The new array is one slot longer; for example, two materials become three, with mat
            // placed at index 2.
            Material[] mats = new Material[tempMats.Length + 1];
            for (int i = 0; i < tempMats.Length; i++)
            {
                mats[i] = tempMats[i];
            }

            mats[mats.Length - 1] = mat;

            renderer.materials = mats;
        }

        public static void AppendToSharedMaterials(this Renderer renderer, Material mat)
        {
            Material[] tempMats = renderer.sharedMaterials;
            Material[] mats = new Material[tempMats.Length + 1];
            for (int i = 0; i < tempMats.Length; i++)
            {
                mats[i] = tempMats[i];
            }

            mats[mats.Length - 1] = mat;

            renderer.sharedMaterials = mats;
        }

        /// <summary>
        /// Index may run from 0 to Count, where Count appends; any other value makes List.Insert
        /// throw ArgumentOutOfRangeException before the renderer is touched.
        /// </summary>
        public static void InsertToMaterials(this Renderer renderer, Material mat, int Index)
        {
            List<Material> mats = new List<Material>();
            renderer.GetMaterials(mats);
            mats.Insert(Index, mat);

            renderer.materials = mats.ToArray();
        }

        public static void InsertToSharedMaterials(this Renderer renderer, Material mat, int Index)
        {
            List<Material> mats = new List<Material>();
            renderer.GetSharedMaterials(mats);
            mats.Insert(Index, mat);

            renderer.sharedMaterials = mats.ToArray();
        }

        /// <summary>
        /// Replaces every slot equal to oldMat, not only the first; when nothing matches, the
        /// unchanged array is still assigned back.
        /// </summary>
        public static void ReplaceSharedMaterial(this Renderer renderer, Material oldMat, Material newMat)
        {
            Material[] mats = renderer.sharedMaterials;
            int len = mats.Length;
            for (int i = 0; i < len; i++)
            {
                var mat = mats[i];
                if (mat == oldMat)
                {
                    mats[i] = newMat;
                }
            }

            renderer.sharedMaterials = mats;
        }

        public static void ReplaceAllSharedMaterial(this Renderer renderer, Material newMat)
        {
            Material[] mats = renderer.sharedMaterials;
            int len = mats.Length;
            // Keeps the slot count, so three slots end up as three references to newMat.
            for (int i = 0; i < len; i++)
                mats[i] = newMat;

            renderer.sharedMaterials = mats;
        }

        public static void RemoveSharedMaterial(this Renderer renderer, Material oldMat)
        {
            List<Material> mats = new List<Material>();
            renderer.GetSharedMaterials(mats);
            // Walks backwards so RemoveAt never shifts indices still to be visited; for example,
            // removing A from [A, B, A] yields [B].
            for (int i = mats.Count - 1; i >= 0; i--)
            {
                if (mats[i] == oldMat)
                    mats.RemoveAt(i);
            }

            renderer.sharedMaterials = mats.ToArray();
        }

        /// <summary>
        /// Sets enabled on each element in order; the IList overload below does the same for lists.
        /// </summary>
        public static void SetEnable<T>(this T[] renderers, bool enabled) where T : Renderer
        {
            for (int i = 0; i < renderers.Length; i++)
            {
                var renderer = renderers[i];
                renderer.enabled = enabled;
            }
        }

        public static void SetEnable<T>(this IList<T> renderers, bool enabled) where T : Renderer
        {
            for (int i = 0; i < renderers.Count; i++)
            {
                var renderer = renderers[i];
                renderer.enabled = enabled;
            }
        }
    }
}
