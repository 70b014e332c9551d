using System.ComponentModel;
using System.Xml.Serialization;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Defines the color range for the <see cref="Map"/> object.
	/// </summary>
	[ToolboxItem(false)]
	public sealed class MapColorRangeRule : MapColorRule
	{
		/// <summary>
		/// Specifies the default values of the <see cref="MapColorRangeRule"/> properties.
		/// </summary>
		public static class Defaults
		{
			/// <summary>
			/// Contains the color associated with the minimum value in the palette of <see cref="MapColorRangeRule"/>.
			/// </summary>
			public const string StartColor = "Green";

			/// <summary>
			/// Contains the color associated with the medium value in the palette of <see cref="MapColorRangeRule"/>.
			/// </summary>
			public const string MiddleColor = "Yellow";

			/// <summary>
			/// Contains the color associated with the maximum value in the palette of <see cref="MapColorRangeRule"/>.
			/// </summary>
			public const string EndColor = "Red";
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="MapColorRangeRule"/> class.
		/// </summary>
		public MapColorRangeRule()
		{
			// These literals repeat the Defaults constants, so a change to one must be matched in
			// the other, or the serializer will write values that equal the declared DefaultValue
			// as non-default.
			StartColor = ExpressionInfo.Parse("Green");
			MiddleColor = ExpressionInfo.Parse("Yellow");
			EndColor = ExpressionInfo.Parse("Red");
		}

		/// <summary>
		/// Gets or sets the starting color for the palette.
		/// </summary>
		[DefaultValue(Defaults.StartColor)]
		[ExpressionBaseType(typeof(System.Drawing.Color))]
		public ExpressionInfo StartColor { get; set; }

		/// <summary>
		/// Gets or sets the medium color for the palette.
		/// </summary>
		[DefaultValue(Defaults.MiddleColor)]
		[ExpressionBaseType(typeof(System.Drawing.Color))]
		public ExpressionInfo MiddleColor { get; set; }

		/// <summary>
		/// Gets or sets the ending color for the palette.
		/// </summary>
		[DefaultValue(Defaults.EndColor)]
		[ExpressionBaseType(typeof(System.Drawing.Color))]
		public ExpressionInfo EndColor { get; set; }
	}
}
