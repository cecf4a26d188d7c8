/*
 * Comparison operators between two numbers: equal, greater, lesser, and their inclusive forms.
 */
namespace AlsaZo
{
    public enum NumberComparison
    {
        Equal, Greater, Lesser, GreaterOrEqual, LesserOrEqual
    }
}
