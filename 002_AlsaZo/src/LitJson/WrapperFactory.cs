#region Header

/**
 * WrapperFactory.cs
 *   Delegate for wrapper factory methods.
 **/

#endregion

namespace AlsaZo.LitJson
{
    /// <summary>
    /// Builds an empty wrapper for the reader to fill.
    /// </summary>
    public delegate global::LitJson.IJsonWrapper WrapperFactory();
}
