namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Represents TableOfContentsLevel.
	/// </summary>
	public sealed class TableOfContentsLevel
	{
		/// <summary>
		/// Gets default values.
		/// </summary>
		public static class Defaults
		{
			/// <summary>
			/// Gets default label value.
			/// </summary>
			public const string Label = "=DocumentMap.Label & Chr(9) & DocumentMap.PageNumber";
			/// <summary>
			/// Gets default leading character.
			/// </summary>
			public const string LeadingChar = "";
			/// <summary>
			/// Gets default text indent.
			/// </summary>
			public const string TextIndent = "0.5in";
		}

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="TableOfContentsLevel"/> class.
		/// </summary>
		public TableOfContentsLevel()
		{
			// Every level starts with its own Style instance, so Style is non-null unless set to
			// null later.
			Style = new Style();
		}

		#endregion Constructor

		#region Properties

		/// <summary>
		/// Gets or sets name property.
		/// </summary>
		public string Name { get; set; }
		/// <summary>
		/// Gets or sets DataElementName property.
		/// </summary>
		public string DataElementName { get; set; }
		/// <summary>
		/// Gets or sets formatting Style.
		/// </summary>
		public Style Style { get; set; }

		#endregion properties
	}
}
