/*
 * Pairs a class's full name with the name under which its created instance is registered.
 */
namespace GrapeCity.QuaveRen.Expressions.Remote
{
	using System;

	[Serializable]
	struct CodeClassInstance
	{
		internal CodeClassInstance(string className, string instanceName) : this()
		{
			ClassName = className;
			InstanceName = instanceName;
		}

		public string ClassName { get; set; }

		public string InstanceName { get; set; }
	}
}
