using System;
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior.ChartUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Properties;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.QuaveRen.Design.Resources.Ddr.Resources;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart
{
	/// <summary>
	/// The axis label descriptor class describes the axis label.
	/// </summary>
	internal sealed class AxisLabelDescriptor : StyledPartDescriptor
	{
		#region Fields

		/// <summary>
		/// Labels expose Format in addition to the text styles used for titles.
		/// </summary>
		private static readonly Styles[] StylesArray = { Styles.Font, Styles.Color, Styles.TextDecoration, Styles.Format };

		/// <summary>
		/// Stays null when the part type is neither AxisXLabel nor AxisYLabel.
		/// </summary>
		private Axis _realAxis;
		#endregion

		#region Methods
		/// <summary>
		/// Initializes all parameters of the chart designer
		/// </summary>
		/// <param name="chartDesigner">Chart designer type</param>
		/// <param name="partType">Chart parts attributes</param>
		/// <param name="numberGliph">Gliph count</param>
		internal override void Initialize(ChartDesigner chartDesigner, ChartParts partType, int numberGliph)
		{
			base.Initialize(chartDesigner, partType, numberGliph);

			if (partType == ChartParts.AxisXLabel)
			{
				_realAxis = Chart.CategoryAxis.Axis;
			}
			else if (partType == ChartParts.AxisYLabel)
			{
				// numberGliph must be a valid index into ChartValueAxes.
				_realAxis = Chart.ChartValueAxes[numberGliph].Axis;
			}

			// Label styles are read from and written to the axis itself.
			_realPart = _realAxis;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets visible text of the column or row axis label.
		/// </summary>
		[LocalizedCategory("Labels")]
		[ShadowProperty(ResourceKey.PropertyVisibility, ResourceKey.PropertyVisibilityDescription)]
		private bool Caption
		{
			get { return _realAxis.Visible; }
			set
			{
				if (_realAxis.Visible == value)
					return;

				// The visibility change and its notification are made together inside one
				// ComponentUpdate scope.
				using (new ComponentUpdate(Designer.Component))
				{
					_realAxis.Visible = value;
					RaiseComponentChanged();
				}
			}
		}

		/// <summary>
		/// Gets the list of the style properties.
		/// </summary>
		protected override Styles[] StyleProperties { get { return StylesArray ; } }

		/// <summary>
		/// Gets or sets the orientation text of the column or row axis labels.
		/// </summary>
		[ExpressionBaseType(typeof(AxisLabelOrientation))]
		[LocalizedCategory("Labels")]
		[TypeConverter(typeof(EnumExpressionInfoConverter))]
		[ShadowProperty(ResourceKey.PropertyTextOrientation, ResourceKey.PropertyLabelTextOrientationDescription)]
		public ExpressionInfo TextOrientation
		{
			get { return ExpressionInfo.FromString(_realAxis.LabelsTextOrientation.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
			set
			{
				// Enum.Parse throws when the expression is not an AxisLabelOrientation name.
				var val = (AxisLabelOrientation)Enum.Parse(typeof(AxisLabelOrientation), value.Expression);
				if (_realAxis.LabelsTextOrientation != val)
				{
					_realAxis.LabelsTextOrientation =
						val;
					RaiseComponentChanged();
				}
			}
		}
		#endregion
	}
}
