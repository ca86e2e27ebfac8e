/*
 * A named kind of method that creates instances from a folder and an attribute map.
 */
using System.Collections.Generic;

namespace DuMethods
{
	public interface IMethod
	{
		string Name { get; }

		IMethodInstance GetInstance(string folder, Dictionary<string, string> attrs);
		
		void Init();

		void DoFinalize();

	}
}
