/*
 * Severity levels for a help box: none, info, warning or error.
 */
namespace AlsaZo
{
    public enum HelpBoxType
    {
        None,
        Info,
        Warning,
        Error
    }
}
