using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Represents the CustomView of Map
	/// </summary>
	public sealed class MapCustomView : MapView
	{
		/// <summary>
		/// Instance CenterX default value
		/// </summary>
		public const double CenterXDefaultValue = 50.0;
		/// <summary>
		/// Instance CenterY default value
		/// </summary>
		public const double CenterYDefaultValue = 50.0;

		/// <summary>
		/// Initializes a new instance of the <see cref="MapCustomView"/> class.
		/// </summary>
		public MapCustomView()
		{
			// Invariant culture keeps the text "50" independent of the current culture's number
			// format. Parsing as Float matches the double base type declared on the property.
			CenterX = ExpressionInfo.Parse(CenterXDefaultValue.ToString(CultureInfo.InvariantCulture), ExpressionResultType.Float);
			CenterY = ExpressionInfo.Parse(CenterYDefaultValue.ToString(CultureInfo.InvariantCulture), ExpressionResultType.Float);
		}

		/// <summary>
		/// Gets/sets a value which should be set to the location on the horizontal scale.
		/// </summary>
		[GrapeCity.QuaveRen.Rdl.ExpressionBaseType(typeof(double))]
		[DefaultValue(50)]
		public ExpressionInfo CenterX { get; set; }

		/// <summary>
		/// Gets/sets a value which should be set to the location on the vertical scale.
		/// </summary>		
		[GrapeCity.QuaveRen.Rdl.ExpressionBaseType(typeof(double))]
		[DefaultValue(50)]
		public ExpressionInfo CenterY { get; set; }
		/// <summary>
		/// Lists the base view's expressions first, then CenterX and CenterY, so the engine also
		/// evaluates the centre positions.
		/// </summary>
		internal override IEnumerable<ExpressionInfo> GetExpressions()
		{
			foreach(var exp in base.GetExpressions())
				yield return exp;
			yield return CenterX;
			yield return CenterY;
		}
	}
}
