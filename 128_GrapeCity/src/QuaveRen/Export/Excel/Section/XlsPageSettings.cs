using System.ComponentModel;

using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Export.Excel.Internal;
using GrapeCity.QuaveRen.Printing;
using GrapeCity.QuaveRen.Export.Excel.AR;
using GrapeCity.QuaveRen.Document.Section;

namespace GrapeCity.QuaveRen.Export.Excel.Section
{
	/// <summary>
	/// XlsPageSettings class represents Orientation props of the document.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class XlsPageSettings
	{
		private PaperSizes _paperSize;
		private PageOrientation _orientation;

		/// <summary>
		/// Indicates page orientation for the document.
		/// Default value: PageOrientation.Auto
		/// </summary>
		[DefaultValue(PageOrientation.Auto)]
		[ResourceManagerDescriptionAttribute("Desc_Orientation")]
		public PageOrientation Orientation
		{
			get { return _orientation; }
			set { _orientation = value; }
		}

		/// <summary>
		/// Indicates paper size for the document.
		/// Default value: PaperSizes.Default
		/// </summary>
		[DefaultValue(PaperSizes.Default)]
		[ResourceManagerDescriptionAttribute("Desc_PaperKind")]
		public PaperSizes PaperSize
		{
			get { return _paperSize; }
			set { _paperSize = value; }
		}

		internal XlsPageSettings(PaperSizes paperSize, PageOrientation orientation)
		{
			_paperSize = paperSize;
			_orientation = orientation;
		}

		internal XlsPageSettings() : this(PaperSizes.Default, PageOrientation.Auto)
		{
		}

		/// <summary>
		/// Resets XlsPageSettings parameters.
		/// </summary>
		public void Reset()
		{
			_paperSize = PaperSizes.Default;
			_orientation = PageOrientation.Auto;
		}

		/// <summary>
		/// A Default paper size defers to the printer's paper kind, and falls back to Letter when
		/// the printer reports Unknown.
		/// </summary>
		internal PaperKind GetPaperKind(SectionDocument document)
		{
			if (_paperSize == PaperSizes.Default) {
				if (document.Printer.PaperKind != PaperKind.Unknown) {
					return document.Printer.PaperKind;
				}
				else {
					return PaperKind.Letter;
				}
			}
			else {
				// This relies on PaperSizes values matching PaperKind values, so an
				// explicit choice is cast and returned without translation.
				return (PaperKind)_paperSize;
			}
		}
	}
}
