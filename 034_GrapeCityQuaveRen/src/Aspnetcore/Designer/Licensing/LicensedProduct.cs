using System;

namespace GrapeCity.QuaveRen.Aspnetcore.Designer.Licensing
{
	/// <summary>
	/// Products are identified by Guid alone. Two subclasses with the same Guid compare equal and
	/// hash alike, whatever their Name or Version.
	/// </summary>
	internal abstract class LicensedProduct
	{
		/// <summary>
		/// Gets Object GUID.
		/// </summary>
		public abstract Guid Guid { get; }
		/// <summary>
		/// Gets Object name.
		/// </summary>
		public abstract string Name { get; }
		/// <summary>
		/// Gets Object version.
		/// </summary>
		public abstract Version Version { get; }

		/// <summary>
		/// Gets wether this product's license can be loaded from other libraries or not.
		/// </summary>
		public virtual bool AllowLicenseInLibrary => false;

		#region Object Methods
		/// <summary>
		/// Determines whether the specified Object is equal to the current Object.
		/// </summary>
		/// <param name="obj">The Object to compare with the current Object.</param>
		/// <returns>true if the specified Object is equal to the current Object; otherwise, false.</returns>
		public override bool Equals(object obj)
		{
			// Any non-LicensedProduct, including null, fails the cast and compares unequal.
			var another = obj as LicensedProduct;
			if (another != null)
			{
				return Guid == another.Guid;
			}

			return false;
		}

		/// <summary>
		/// Serves as a hash function for a particular type.
		/// </summary>
		/// <returns>A hash code for the current Object.</returns>
		public override int GetHashCode()
		{
			// Must stay consistent with Equals, which compares only Guid.
			return Guid.GetHashCode();
		}
		#endregion
	}
}
