/*
 * Copies the inspector fog fields into Unity's scene-wide RenderSettings, either on each enable
 * when ApplyOnEnable is set or whenever ApplyFogSetting is called; since RenderSettings is global,
 * whichever component applies last wins.
 */
using UnityEngine;

namespace AlsaZo
{
    public class FogRuntimeSetting : MonoBehaviour
    {
        [Tooltip("If true, applys fog on enable")]
        public bool ApplyOnEnable = true;
        [Tooltip("Enable/disable fog")] public bool EnableFog = true;
        [Tooltip("The fog color.")] public Color FogColor = Color.gray;
        [Tooltip("The fog mode.")] public FogMode FogMode = FogMode.Linear;
        /// <summary>
        /// Start and end distances only matter in Linear mode; with the defaults, fog begins at 8
        /// units and is at full strength by 10.
        /// </summary>
        [Tooltip("The fog start distance.")] public float FogStartDistance = 8f;
        [Tooltip("The fog end distance.")] public float FogEndDistance = 10f;

        /// <summary>
        /// Density only affects the Exponential and ExponentialSquared fog modes.
        /// </summary>
        [Tooltip("The fog density.")] [Range(0f, 1f)]
        public float FogDensity = 0.5f;

        private void OnEnable()
        {
            if (this.ApplyOnEnable)
            {
                this.ApplyFogSetting();
            }
        }

        public void ApplyFogSetting()
        {
            RenderSettings.fog = this.EnableFog;
            RenderSettings.fogStartDistance = this.FogStartDistance;
            RenderSettings.fogEndDistance = this.FogEndDistance;
            RenderSettings.fogMode = this.FogMode;
            RenderSettings.fogColor = this.FogColor;
            RenderSettings.fogDensity = this.FogDensity;
        }
    }
}
