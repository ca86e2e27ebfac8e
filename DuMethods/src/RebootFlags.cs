/*
 * The reboot requirement a method's Run reports: none, later or now.
 */
namespace DuMethods
{
	public enum RebootFlags
	{
		NoReboot,
		RebootLater,
		RebootNow
	}
}
