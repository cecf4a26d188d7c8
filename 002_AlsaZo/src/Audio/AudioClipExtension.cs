/*
 * Plays an AudioClip through the Unity editor's own audio preview, reaching the internal
 * AudioUtil.PlayClip method by reflection; it does nothing outside the editor.
 */
using System.Reflection;
using AlsaZo.Reflection;
using UnityEngine;

namespace AlsaZo.Audio
{
    public static class AudioClipExtension
    {
        public static void PlayAudioClipAtEditor(this AudioClip clip)
        {
            if (!Application.isEditor)
                return;
            // The editor assembly is found through a known public editor type, because AudioUtil
            // is internal and can only be reached through that assembly.
            var t = PEReflectionUtility.SearchTypeByName("UnityEditor.AudioImporter");
            var assembly = t.Assembly;
            var audioUtilType = assembly.GetType("UnityEditor.AudioUtil");
            var playClipMethod = audioUtilType.GetMethod("PlayClip", BindingFlags.Static | BindingFlags.Public, null,
                new[] { typeof(AudioClip) }, null);
            playClipMethod.Invoke(null, new object[] { clip });
        }
    }
}
