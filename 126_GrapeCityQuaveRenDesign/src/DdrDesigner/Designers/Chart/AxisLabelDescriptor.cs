/*
 * Exposes a chart axis's label settings to the property grid. Initialize binds the descriptor to
 * the category axis or to one value axis, and the properties then read and write that axis
 * directly. A change notification is raised only when a value actually differs. Initialize must
 * run before any property is used, because every accessor dereferences the bound axis.
 */
using System.Drawing.Design;
using System;
using System.ComponentModel;
using System.Globalization;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.Expressions;
using RdlAxis = GrapeCity.QuaveRen.PageReportModel.Axis;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart
{
	/// <summary>
	/// Designer for AxisLabel
	/// </summary>
	internal sealed class AxisLabelDescriptor : StyledPartDescriptor
	{
		/// <summary>
		/// Font, color, text decoration and number format are the style groups offered for axis
		/// labels.
		/// </summary>
		private static readonly Styles[] StylesArray = new[] { Styles.Font, Styles.Color, Styles.TextDecoration, Styles.Format };
		private RdlAxis _realAxis;

		internal override void Initialize(ChartDesigner chartDesigner, ast.ChartParts partType, int numberGliph)
		{
			base.Initialize(chartDesigner, partType, numberGliph);
			switch (partType)
			{
				case ast.ChartParts.AxisXLabel:
					_realAxis = Chart.CategoryAxis.Axis;
					break;
				case ast.ChartParts.AxisYLabel:
					// numberGliph selects which value axis is edited and must be a valid index
					// into ChartValueAxes; the X-axis case ignores it.
					_realAxis = Chart.ChartValueAxes[numberGliph].Axis;
					break;
			}
			// The axis itself, rather than a sub-object, becomes the styled part, so label styles
			// are stored on the axis.
			_realPart = _realAxis;
		}

		[ShadowProperty("PropertyVisibility", "PropertyVisibilityDescription")]
		[LocalizedCategory("Labels")]
		private bool Caption
		{
			get { return _realAxis.Visible; }
			set
			{
				// Returning early skips both the update scope and the change notification when the
				// visibility is unchanged.
				if (_realAxis.Visible == value)
					return;

				using (new ComponentUpdate(Designer.Component))
				{
					_realAxis.Visible = value;
					RaiseComponentChanged();
				}
			}
		}

		[ShadowProperty("PropertyTextOrientation", "PropertyLabelTextOrientationDescription")]
		[LocalizedCategory("Labels")]
		[ExpressionBaseType(typeof(AxisLabelOrientation))]
		[TypeConverter(typeof(EnumExpressionInfoConverter))]
		public ExpressionInfo TextOrientation
		{
			get { return ExpressionInfo.FromString(_realAxis.LabelsTextOrientation.ToString(CultureInfo.InvariantCulture)); }
			set
			{
				// The expression text is parsed back as an AxisLabelOrientation name or numeric
				// value; any other text makes Enum.Parse throw before the axis is touched.
				var orientation = (AxisLabelOrientation)Enum.Parse(typeof(AxisLabelOrientation), value.Expression);
				if (_realAxis.LabelsTextOrientation != orientation)
				{
					_realAxis.LabelsTextOrientation = orientation;
					RaiseComponentChanged();
				}
			}
		}

		protected override Styles[] StyleProperties
		{
			get
			{
				return StylesArray;
			}
		}
	}
}
