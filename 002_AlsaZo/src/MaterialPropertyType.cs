/*
 * Kinds of material property value: 2D texture, cubemap, color, float or int.
 */
namespace AlsaZo
{
    public enum MaterialPropertyType
    {
        Texture2D,
        CubeMap,
        Color,
        Float,
        Int
    }
}
