/*
 * Contract for behaviours that report whether they have a preview, and give its title and items.
 */
namespace AlsaZo
{
    public interface I_PreviewableBehaviour
    {
        bool hasPreview { get; }
        string GetPreviewTitle();
        PreviewItem[] GetPreviewItems();
    }
}
