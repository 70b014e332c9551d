using System;

namespace GrapeCity.QuaveRen
{
/// <summary>Provides data for all Section events.</summary>
	public class SectionEventArgs : EventArgs
	{
		/// <summary>
		/// Both fields are readonly, so handlers can read but never swap the section or its index.
		/// </summary>
		private readonly GrapeCity.QuaveRen.SectionReportModel.Section _section; // Section that raises the event
		private readonly int _sectionIndex; // Zero-based index of the section in the Sections collection
	/// <summary>Instantiate a new instance of the SectionEventArgs class.</summary>
	/// <param name="section">The <see cref="T:GrapeCity.QuaveRen.SectionReportModel.Section">Section</see> that raises the event.</param>
		public SectionEventArgs(GrapeCity.QuaveRen.SectionReportModel.Section section) : this(section, -1)
		{
		}
	/// <summary>Instantiate a new instance of the SectionEventArgs class.</summary>
	/// <param name="section">The <see cref="T:GrapeCity.QuaveRen.SectionReportModel.Section">Section</see> that raises the event.</param>
	/// <param name="sectionIndex">Zero-based index of the section in the Sections collection.</param>
		public SectionEventArgs(GrapeCity.QuaveRen.SectionReportModel.Section section, int sectionIndex)
		{
			_section = section;
			// The index is stored as given; a value of -1 means the caller supplied no index, as
			// the single-argument constructor does.
			_sectionIndex = sectionIndex;
		}
	/// <summary>Gets the <see cref="T:GrapeCity.QuaveRen.SectionReportModel.Section">Section</see> that raised the event.</summary>
		public GrapeCity.QuaveRen.SectionReportModel.Section Section
		{
			get
			{
				// Returns the section exactly as passed in; a null section passed to the
				// constructor comes back as null.
				return _section;
			}
		}
	/// <summary>Gets the zero-based index of the Section in the report section collection.</summary>
		public int SectionIndex
		{
			get
			{
				return _sectionIndex;
			}
		}
	}
}
