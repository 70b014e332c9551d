namespace GrapeCity.QuaveRen.PageReportModel
{
	using System.Collections.Generic;
	using System.ComponentModel;

	/// <summary>
	/// Defines the document map that is created for a report.
	/// </summary>
	public sealed class DocumentMap
	{
		/// <summary>
		/// Default values of document map fields.
		/// </summary>
		public static class Defaults
		{
			/// <summary>
			/// Default value of <see cref="DocumentMap.Source"/>.
			/// </summary>
			public const DocumentMapSource Source = DocumentMapSource.All;
			/// <summary>
			/// Default value of <see cref="DocumentMap.NumberingStyle"/>.
			/// </summary>
			public const NumberingStyle NumberingStyle = NumberingStyle.None;
			/// <summary>
			/// Default numbering style of document map labels.
			/// </summary>
			public const NumberingStyle LabelsNumberingStyle = NumberingStyle.None;

		}

		/// <summary>
		/// Specifies whether the document map should be created after the entire report has been processed or after the first page is processed.
		/// </summary>
		[DefaultValue(DocumentMapSource.All)]
		public DocumentMapSource Source { get; set; }

		/// <summary>
		/// Gets the collection of document map levels.
		/// </summary>
		public List<DocumentMapLevel> Levels { get; private set; }

		/// <summary>
		/// Specifies the default numbering style of all document map labels in this report.
		/// <para/>
		/// To support indexed entries in the document map, the document structure must be defined using instances 
		/// in <see cref="Levels"/> property.
		/// </summary>
		[DefaultValue(NumberingStyle.None)]
		public NumberingStyle NumberingStyle { get; set; }

		/// <summary>
		/// These assignments keep the instance in line with the Defaults and [DefaultValue] values,
		/// so IsDefault is true right after construction.
		/// </summary>
		public DocumentMap()
		{
			Levels = new List<DocumentMapLevel>();
			Source = DocumentMapSource.All;
			NumberingStyle = NumberingStyle.None;
		}

		/// <summary>
		/// Gets bool value if <see cref="DocumentMap"/> has all properties with default values.
		/// </summary>
		/// <returns>True if <see cref="DocumentMap"/> has default values in all properties and no levels.</returns>
		public bool IsDefault()
		{
			// Any level, even one with default settings, makes the map non-default.
			return Source == DocumentMapSource.All && Levels.Count == 0 && NumberingStyle == NumberingStyle.None;
		}

	}
}
