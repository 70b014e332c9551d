/*
 * Named, versioned set of boolean switches; MetadataBuilder fills one per added part and sets most
 * of the switches to true.
 */
namespace GrapeCity.Documents.Excel
{
	internal class FeatureProperty
	{
		public string Name;

		public int Version;

		public bool IsEnabled;

		public bool IsRequired;

		public bool IsHidden;

		public bool IsReadOnly;

		public bool IsRecalculated;

		public bool IsSaved;

		public bool IsSupported;

		public bool IsExported;

		public bool IsDefault;

		public bool IsInternal;

		public bool IsLegacy;
	}
}
