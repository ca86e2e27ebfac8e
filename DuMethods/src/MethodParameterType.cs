/*
 * The kinds a method parameter can take: plain value, file or executable.
 */
namespace DuMethods
{
	public enum MethodParameterType
	{
		Standard,
		File,
		Executable
	}
}
