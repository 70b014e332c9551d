using System.Collections.Generic;
using System.ComponentModel;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.Rdl;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Represents TableOfContents report item.
	/// </summary>
	[ToolboxItem(false)]
	[ResourceDisplayName("TocDisplayName")]
	public sealed class TableOfContents : ReportItem
	{
		#region Nested Types

		/// <summary>
		/// TableOfContents default values.
		/// </summary>
		public static class Defaults
		{
			/// <summary>
			/// Gets default MaxLevel value.
			/// </summary>
			public const string MaxLevel = "0";
			/// <summary>
			/// Gets default PageBreakAtStart value.
			/// </summary>
			public const bool PageBreakAtStart = false;
			/// <summary>
			/// Gets default PageBreakAtEnd value.
			/// </summary>
			public const bool PageBreakAtEnd = false;
		}

		#endregion Nested Types

		#region Fields

		private Length _fixedHeight;
		/// <summary>
		/// A new TOC starts with a single level named Level1.
		/// </summary>
		private readonly List<TableOfContentsLevel> _levels = new List<TableOfContentsLevel>
		{
			new TableOfContentsLevel { Name = "Level1" }
		};

		#endregion Fields

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="TableOfContents"/> class.
		/// </summary>
		public TableOfContents()
		{
			// These assignments match the DefaultValue attributes and the Defaults constants.
			PageBreakAtStart = false;
			PageBreakAtEnd = false;
		}

		#endregion Constructors

		#region Properties

		/// <summary>
		/// Gets collection of TOC levels.
		/// </summary>
		public System.Collections.Generic.IList<TableOfContentsLevel> Levels => _levels;

		/// <summary>
		/// Gets or sets a value indicating if a page break should occur before the TOC report element is rendered.
		/// </summary>
		[DefaultValue(false)]
		public bool PageBreakAtStart { get; set; }
		/// <summary>
		/// Gets or sets a value indicating if a page break should occur after the TOC report item is rendered.
		/// </summary>
		[DefaultValue(false)]
		public bool PageBreakAtEnd { get; set; }

		/// <summary>
		/// Gets name of the report item rendered on the overflow page.
		/// </summary>
		public string OverflowName { get; set; }

		/// <summary>
		/// Gets or sets the fixed height of TOC in a <see cref="Length"/>.
		/// </summary>
		public Length FixedHeight
		{
			get => _fixedHeight;
			set
			{
				// The value is validated before it is stored, so an invalid length leaves the
				// previous height in place.
				Validator2.ValidateLength(value);
				_fixedHeight = value;
			}
		}

		#endregion Properties
	}
}
