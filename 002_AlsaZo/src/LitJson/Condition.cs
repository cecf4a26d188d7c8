#region Header

/**
 * Condition.cs
 *   Simple enum for indicating the current state of the JsonReader class.
 **/

#endregion

namespace AlsaZo.LitJson
{
    /// <summary>
    /// Tracks where the reader currently sits inside the JSON.
    /// </summary>
    internal enum Condition
    {
        InArray,
        InObject,
        NotAProperty,
        Property,
        Value
    }
}
