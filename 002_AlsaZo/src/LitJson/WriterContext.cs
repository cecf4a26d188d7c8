/*
 * Plain mutable field bag for a JSON writer's state, with no logic.
 */
namespace AlsaZo.LitJson
{
internal class WriterContext
{
    public int Count;
    public bool InArray;
    public bool InObject;
    public bool ExpectingValue;
    public int Padding;
}
}
