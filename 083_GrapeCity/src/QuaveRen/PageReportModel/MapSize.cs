using System;
using System.Collections.Generic;
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Represents a map size.
	/// </summary>
	[Serializable]
	public sealed class MapSize
	{
		/// <summary>
		/// These strings serve both as the constructor input and as the DefaultValue attribute
		/// arguments, so changing one changes both. With the default Percentage unit, the default
		/// size is 20 by 20.
		/// </summary>
		internal const string DefaultWidth = "20";
		internal const string DefaultHeight = "20";
		internal const string DefaultUnit = "Percentage";

		/// <summary>
		/// Initializes a new instance of the <see cref="MapSize"/> class.
		/// </summary>
		public MapSize()
		{
			// Width and Height are parsed as Float expressions, so "20" becomes a numeric constant
			// rather than text.
			Width = ExpressionInfo.Parse(DefaultWidth, ExpressionResultType.Float);
			Height = ExpressionInfo.Parse(DefaultHeight, ExpressionResultType.Float);
			// Unit is stored through FromString as the plain text "Percentage". It is not parsed,
			// unlike Width and Height.
			Unit = ExpressionInfo.FromString(DefaultUnit);
		}

		/// <summary>
		/// Gets or sets an expression that computes the map width.
		/// </summary>
		/// <value>
		/// An expression that computes the map width. The default is "20".
		/// </value>
		[ExpressionBaseType(typeof(double))]
		[DefaultValue(typeof(ExpressionInfo), DefaultWidth)]
		public ExpressionInfo Width { get; set; }

		/// <summary>
		/// Gets or sets an expression that computes the map height.
		/// </summary>
		/// <value>
		/// An expression that computes the map height. The default is "20".
		/// </value>
		[ExpressionBaseType(typeof(double))]
		[DefaultValue(typeof(ExpressionInfo), DefaultHeight)]
		public ExpressionInfo Height { get; set; }

		/// <summary>
		/// Gets or sets an expression that computes the measurement unit for the selected map type.
		/// </summary>
		/// <value>
		/// An expression that computes the measurement unit for the selected map type. The default is 
		/// <see cref="MapUnit.Percentage" />.
		/// </value>
		[ExpressionBaseType(typeof(MapUnit))]
		[DefaultValue(typeof(ExpressionInfo), DefaultUnit)]
		public ExpressionInfo Unit {get; set;}

		/// <summary>
		/// The expressions are yielded in the order Width, Height, Unit, and any of them may be
		/// null if a caller has assigned null.
		/// </summary>
		internal IEnumerable<ExpressionInfo> GetExpressions()
		{
			yield return Width;
			yield return Height;
			yield return Unit;
		}
	}
}
