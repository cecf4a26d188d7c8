#region Header

/**
 * ExporterFunc.cs
 *   Delegate for exporter functions.
 **/
 
#endregion

using LitJson;

namespace AlsaZo.LitJson
{
    /// <summary>
    /// Callbacks that write a value to a JsonWriter: untyped and internal here, typed and public
    /// below.
    /// </summary>
    internal delegate void ExporterFunc(object obj, JsonWriter writer);
    public delegate void ExporterFunc<T>(T obj, JsonWriter writer);
}
