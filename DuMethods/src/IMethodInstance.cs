/*
 * One method instance; Run performs it and returns the reboot it needs.
 */
namespace DuMethods
{
	public interface IMethodInstance
	{
		RebootFlags Run();
	}
}
