namespace GrapeCity.QuaveRen.Viewer.Wpf.Internal
{
	using System;
	using System.ComponentModel;

	/// <summary>
	/// Defines a base class for all licenses.
	/// </summary>
	abstract class LicenseComponent
	{
		/// <summary>
		/// Gets identifier of the licensed product.
		/// </summary>
		abstract public System.Guid Guid { get; }
		/// <summary>
		/// Gets the name of the product.
		/// </summary>
		abstract public string Name { get; }
		/// <summary>
		/// Gets the version of the product.
		/// </summary>
		abstract public Version Version { get; }

		/// <summary>
		/// Gets a flag indicating whether or not a license can be used by library authors
		/// during development of class libraries containing instances of <see cref="LicenseProvider"/>.
		/// </summary>
		/// <remarks>
		/// Derived classes should override this member if he wants to permit its
		/// license’s use by class library authors.
		/// </remarks>
		public virtual bool AllowLicenseInLibrary
		{
			// The license may not be used by library authors unless a derived class overrides
			// this.
			get { return false; }
		}

		/// <summary>
		/// Converts two objects to the result of the comparison of their <see cref="Guid" />s.
		/// </summary>
		/// <param name="obj"></param>
		/// <returns>True or False</returns>
		public override bool Equals(object obj)
		{
			// Licenses are equal exactly when their Guids match, whatever their type, name or
			// version.
			var license = obj as LicenseComponent;
			if (license != null)
				return Guid == license.Guid;
			return false;
		}

		/// <summary>
		/// Converts the object to its hash code.
		/// </summary>
		/// <returns>Hash code.</returns>
		public override int GetHashCode()
		{
			// Only the Guid is hashed, which keeps this consistent with Equals.
			return Guid.GetHashCode();
		}
	}
}
