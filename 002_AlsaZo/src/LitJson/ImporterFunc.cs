#region Header

/**
 * ImporterFunc.cs
 *   Delegate for importer functions.
 **/

#endregion

namespace AlsaZo.LitJson
{
    /// <summary>
    /// Converts a read JSON value into the target type; the generic form lets callers register
    /// typed importers.
    /// </summary>
    internal delegate object ImporterFunc(object input);
    public delegate TValue ImporterFunc<TJson, TValue>(TJson input);
}
