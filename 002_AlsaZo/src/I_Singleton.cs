/*
 * Interface with a single method, SetSingleton, that takes no arguments and returns nothing.
 */
namespace AlsaZo
{
public interface I_Singleton {
	void SetSingleton ();
}
}
