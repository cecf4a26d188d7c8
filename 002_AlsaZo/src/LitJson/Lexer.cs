namespace AlsaZo.LitJson
{
    /// <summary>
    /// The reader's tokenizer, held by FsmContext.
    /// </summary>
    internal class Lexer
    {
    }
}
