using GrapeCity.QuaveRen.Core.Rdl;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Represents the title for a <see cref="Chart"/> <see cref="Axis"/>.
	/// </summary>
	[System.Serializable]
	public sealed class ChartAxisTitle : Title
	{
		#region Public constructors

		#endregion

		#region Public properties

		/// <summary>
		/// Gets or sets an expression for a value of the <see cref="AxisTextOrientation"/> enumeration. In a circular chart such as pie charts, gauges, or 
		/// smith charts, the text is rotated to the correct radial angle. Titles in circular charts can be rotated to any angle, 
		/// but can't be oriented in any other way. Full <see cref="Style"/> information is used to style the label.
		/// </summary>
		public AxisTextOrientation TextOrientation
		{
			// Auto-property with the enum's default value; no range check is applied.
			get;
			set;
		}
		#endregion
		#region Fields
		#endregion
	}
}
