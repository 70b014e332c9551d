using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using System.ComponentModel;
using System.Globalization;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Represents a map title.
	/// </summary>
	public sealed class MapTitle : MapDockableSubItem
	{
		/// <summary>
		/// Represents the defaults of a map title.
		/// </summary>
		public static class Defaults
		{
			/// <summary>
			/// Specifies the default value of the <see cref = "GrapeCity.QuaveRen.PageReportModel.MapTitle.Angle" /> property.
			/// </summary>
			/// <value><c>0</c>.</value>
			public const double Angle = 0;

			/// <summary>
			/// Must stay a compile-time constant because the DefaultValue attribute on Text uses
			/// it. An empty string means no title text.
			/// </summary>
			public const string Text = "";

			public const string TextShadowOffset = "0pt";

			/// <summary>
			/// This is static readonly rather than const because an enum's ToString result is not a
			/// constant expression. It holds the enum name "Bold", not a number.
			/// </summary>
			public static readonly string FontWeight = PageReportModel.FontWeight.Bold.ToString();

			/// <summary>
			/// Specifies the default value of the BackgroundGradientType Property of the <see cref = "GrapeCity.QuaveRen.PageReportModel.MapSubItem.Style">Style</see> Property.
			/// </summary>
			/// <value><c>BackgroundGradientType.None</c>.</value>
			public static readonly string BackgroundGradientType = PageReportModel.BackgroundGradientType.None.ToString();

			/// <summary>
			/// Specifies the default value of the BorderStyle Property of the <see cref = "GrapeCity.QuaveRen.PageReportModel.MapSubItem.Style">Style</see> Property.
			/// </summary>
			/// <value><c>BorderDrawingStyle.None</c>.</value>
			public const BorderDrawingStyle BorderStyle = BorderDrawingStyle.None;

			/// <summary>
			/// Specifies the default value of the BackgroundColor Property of the <see cref = "GrapeCity.QuaveRen.PageReportModel.MapSubItem.Style">Style</see> Property.
			/// </summary>
			/// <value><c>""</c>.</value>
			public const string BackgroundColor = "";

			/// <summary>
			/// Specifies the default value of the BackgroundGradientEndColor Property of the <see cref = "GrapeCity.QuaveRen.PageReportModel.MapSubItem.Style">Style</see> Property.
			/// </summary>
			/// <value><c>""</c>.</value>
			public const string BackgroundGradientEndColor = "";

			/// <summary>
			/// Specifies the default value of the ShadowOffset Property of the <see cref = "GrapeCity.QuaveRen.PageReportModel.MapSubItem.Style">Style</see> Property.
			/// </summary>
			/// <value><c>"0pt"</c>.</value>
			public const string ShadowOffsetDefaultValue = "0pt";
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="MapTitle"/> class.
		/// </summary>
		public MapTitle()
		{
			// The invariant culture keeps the expression text culture-neutral. A default such as
			// 0.5 becomes "0.5" even where the current culture uses a decimal comma.
			Angle = ExpressionInfo.Parse(Defaults.Angle.ToString(CultureInfo.InvariantCulture), ExpressionResultType.Float);
			TextShadowOffset = Defaults.TextShadowOffset;

			// These style entries store the literal "Inherit", not the values in Defaults. Of the
			// style defaults, only FontWeight takes its Defaults value here.
			Style.BackgroundColor = "Inherit";
			Style.BackgroundGradientEndColor = "Inherit";
			Style.BackgroundGradientType = "Inherit";
			Style.FontWeight = Defaults.FontWeight;
			Style.BorderStyle.Default = "Inherit";
			Style.ShadowOffset = "Inherit";
		}


		/// <summary>
		/// Gets or sets a value that specifies the unique name for the map title.
		/// </summary>
		/// <value>A <see cref="System.String"/> value that specified the unique name.</value>
		public string Name
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the string to be displayed as the title of the map.
		/// </summary>
		[ExpressionBaseTypeAttribute(typeof (string)), DefaultValue(typeof(ExpressionInfo), Defaults.Text)]
		public ExpressionInfo Text { get; set; }

		/// <summary>
		/// Gets or sets the angle to rotate the title. To rotate the title 45 degrees counter-clockwise, specify -45.
		/// </summary>
		/// <value>
		/// A <see cref="double"/> value that indicates the angle by which to rotate the title. The default is 0.
		/// </value>
		[ExpressionBaseTypeAttribute(typeof (double)), DefaultValue(Defaults.Angle)]
		public ExpressionInfo Angle
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the offset of the text shadow.
		/// </summary>
		/// <value>
		/// A <see cref="GrapeCity.QuaveRen.Extensibility.Definition.Components.Length"/> value that is the distance from the title
		/// text when the shadow behind the title text is displayed. The default is 0.
		/// </value>
		[ExpressionBaseTypeAttribute(typeof(GrapeCity.QuaveRen.Extensibility.Definition.Components.Length)), 
		 DefaultValue(typeof(ExpressionInfo), Defaults.TextShadowOffset)]
		public ExpressionInfo TextShadowOffset { get; set; }
		/// <summary>
		/// Gets all of the expressions defined on MapTitle object.
		/// </summary>
		/// <returns>A collection of <see cref="GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo"/> 
		/// defined on MapTitle object.</returns>
		internal override IEnumerable<Enterprise.Data.DataEngine.Expressions.ExpressionInfo> GetExpressions()
		{
			// Base expressions come first, then Text, Angle and TextShadowOffset in that order.
			// The constructor never assigns Text, so that entry is null unless a caller sets it.
			return base.GetExpressions().Concat(new[] { Text, Angle, TextShadowOffset });
		}
	}
}
