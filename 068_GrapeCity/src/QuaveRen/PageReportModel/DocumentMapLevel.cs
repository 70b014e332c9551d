namespace GrapeCity.QuaveRen.PageReportModel
{
	using System;
	using System.ComponentModel;

	/// <summary>
	/// Defines a level in the document map structure.
	/// </summary>
	/// <remarks>
	/// In conjunction with the <see cref="DocumentMap"/> you define the complete document map for the report.
	/// </remarks>
	public sealed class DocumentMapLevel
	{
		/// <summary>
		/// Specifies the default numbering style of all document map lebels in this level.
		/// </summary>
		[DefaultValue(NumberingStyle.Decimal)]
		public NumberingStyle NumberingStyle { get; set; }

		public DocumentMapLevel()
		{
			// A level defaults to Decimal, while DocumentMap itself defaults to None;
			// [DefaultValue] has to stay matched to this.
			NumberingStyle = NumberingStyle.Decimal;
		}
	}
}
