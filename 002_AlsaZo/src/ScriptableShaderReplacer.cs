/*
 * Stores shader pairs and property renames in an asset and applies them to one material at a time.
 * DoReplaceSingleMaterial takes the first pair whose two shaders are both set and whose source
 * equals the material's current shader. It then swaps the shader and copies every listed property
 * from a temporary copy under its new name. Without a match the material is left alone and false
 * is returned. The property list is shared by all pairs, so each swapped material receives the
 * same renames.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace AlsaZo
{
    [System.Serializable]
    public class ShaderReplace
    {
        public Shader SourceShader;
        public Shader DestShader;
    }
    
    [System.Serializable]
    public class PropertyReplace
    {
        /// <summary>
        /// These defaults map a Texture2D named _MainTexture to _BaseMap.
        /// </summary>
        public MaterialPropertyType materialPropertyType = MaterialPropertyType.Texture2D;
        public string OriginalVariableName = "_MainTexture";
        public string DestinationVariableName = "_BaseMap";
    }

    [CreateAssetMenu(menuName = "AlsaZo/Shader Utility/Shader Replacer", fileName = "Material Shader Replacer")]
    public class ScriptableShaderReplacer: ScriptableObject
    {
        [Reorderable]
        public List<ShaderReplace> ShaderReplacers = new List<ShaderReplace>();

        [Reorderable]
        public List<PropertyReplace> PropertyReplacers = new List<PropertyReplace>();

        public bool DoReplaceSingleMaterial(Material material)
        {
            var shaderReplacer = ShaderReplacers.FirstOrDefault(x =>
                x.SourceShader && x.DestShader && x.SourceShader == material.shader);
            if (shaderReplacer != null)
            {
                // After the swap HasProperty and the getters see only the new shader's property
                // set, so the old values are read from a copy that keeps the old shader.
                var source = new Material(material);
                material.shader = shaderReplacer.DestShader;
                // The copy must exist before the shader changes, and it is read for every entry in
                // this loop.
                for (int i = 0; i < PropertyReplacers.Count; i++)
                {
                    var replacer = PropertyReplacers[i];
                    // An entry whose original name the old shader lacks is skipped.
                    if (!source.HasProperty(replacer.OriginalVariableName))
                        continue;
                    
                    switch (replacer.materialPropertyType)
                    {
                        case MaterialPropertyType.Color:
                            material.SetColor(replacer.DestinationVariableName, source.GetColor(replacer.OriginalVariableName));
                            break;
                        // Cube maps and 2D textures both go through the generic texture getter and
                        // setter, so they are handled in the same way.
                        case MaterialPropertyType.CubeMap:
                            material.SetTexture(replacer.DestinationVariableName, source.GetTexture(replacer.OriginalVariableName));
                            break;
                        case MaterialPropertyType.Texture2D:
                            material.SetTexture(replacer.DestinationVariableName, source.GetTexture(replacer.OriginalVariableName));
                            break;
                        case MaterialPropertyType.Int:
                            material.SetInt(replacer.DestinationVariableName, source.GetInt(replacer.OriginalVariableName));
                            break;
                        case MaterialPropertyType.Float:
                            material.SetFloat(replacer.DestinationVariableName, source.GetFloat(replacer.OriginalVariableName));
                            break;
                    }
                }
                // The copy is destroyed as soon as the values are moved, so no extra Material
                // remains after the call.
                DestroyImmediate(source);
                PEUtils.SetDirty(material);
                return true;
            }
            return false;
        }
    }
}
