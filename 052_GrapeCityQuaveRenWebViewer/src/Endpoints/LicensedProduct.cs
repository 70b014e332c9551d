/*
 * Base for product descriptors. Equality and hashing depend only on Guid, so any two instances
 * with the same GUID are equal. AllowLicenseInLibrary defaults to false, which limits which
 * library-embedded licenses FindEmbeddedLicense accepts.
 */
using System;

namespace GrapeCity.QuaveRen.Web.Viewer.Endpoints
{
	internal abstract class LicensedProduct
	{
		public virtual bool AllowLicenseInLibrary => false;

		public abstract Guid Guid { get; }

		public abstract string Name { get; }

		public abstract Version Version { get; }

		public override bool Equals(object obj)
		{
			LicensedProduct other = obj as LicensedProduct;
			if (other != null)
			{
				return Guid == other.Guid;
			}
			return false;
		}

		public override int GetHashCode()
		{
			return Guid.GetHashCode();
		}
	}
}
