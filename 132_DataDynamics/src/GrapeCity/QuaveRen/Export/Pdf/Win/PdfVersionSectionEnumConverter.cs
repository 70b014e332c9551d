/*
 * Enum type converter that orders its values with a PdfVersionComparer instead of the base
 * converter's default comparer.
 */
namespace GrapeCity.QuaveRen.Export.Pdf.Win
{
	using System.Collections;
	using System.ComponentModel;

	internal class PdfVersionSectionEnumConverter: EnumConverter
	{
		// ReSharper disable once FieldCanBeMadeReadOnly.Local
		private PdfVersionComparer _comparer = new PdfVersionComparer();

		public PdfVersionSectionEnumConverter(System.Type type): base(type) {}
		
		protected override IComparer Comparer => _comparer;
	}
}
