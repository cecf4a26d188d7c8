/*
 * Mutable bag of public fields with no behaviour; its readers and writers give the fields their
 * meaning.
 */
namespace AlsaZo.LitJson
{
	internal class FsmContext
	{
		public bool    Return;
		public int     NextState;
		public Lexer   L;
		public int     StateStack;
	}
}
