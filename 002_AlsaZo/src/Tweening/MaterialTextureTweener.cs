/*
 * State for stepping a material through an array of textures at a fixed interval, optionally
 * looping, with a callback when done. currentIndex and lastTweenTime track progress.
 */
using System;
using UnityEngine;


namespace AlsaZo.Tweening
{
    struct MaterialTextureTweener
    {
        internal Material material;
        internal Texture[] textures;
        internal bool loop;
        internal float deltaTime;
        internal Action<Material> onTweenComplete;
        internal int currentIndex;
        internal float lastTweenTime;
    }
}
