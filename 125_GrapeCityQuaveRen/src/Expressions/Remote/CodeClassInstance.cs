using System;

namespace GrapeCity.QuaveRen.Expressions.Remote
{
	/// <summary>
	///     This structure is used to pass information about a user class instance,
	///     whose functions or properties should be accessible in report expressions.
	/// </summary>
	[Serializable]
	internal struct CodeClassInstance
	{
		/// <summary>
		/// Chaining to this() zero-initializes the auto-property backing fields, which a struct
		/// constructor must do before it can assign the properties.
		/// </summary>
		internal CodeClassInstance(string className, string instanceName) : this()
		{
			// Names are stored as given; null or duplicate names are not checked here.
			ClassName = className;
			InstanceName = instanceName;
		}

		/// <summary>
		///     Gets the name of the user class.
		/// </summary>
		public string ClassName { get; set; }

		/// <summary>
		///     Gets the name of the user class instance variable.
		/// </summary>
		public string InstanceName { get; set; }
	}
}
