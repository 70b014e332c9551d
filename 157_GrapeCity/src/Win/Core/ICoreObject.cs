using System;

namespace GrapeCity.Win.Core
{
#pragma warning disable CS1591
	/// <summary>
	/// Defines a class for a core object.
	/// </summary>
	internal interface ICoreObject : IDisposable , ICloneable
	{
		/// <summary>
		/// Compares values only, not references.
		/// </summary>
		bool EqualsToValue( object value ); // Compares value of the target object with the value of the specified object.
	}
#pragma warning restore
}
