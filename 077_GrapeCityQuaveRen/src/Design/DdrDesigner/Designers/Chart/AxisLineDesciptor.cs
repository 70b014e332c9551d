using System;
using System.ComponentModel;
using System.Drawing.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior.ChartUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.Enums;
using GrapeCity.QuaveRen.Design.Resources.Ddr.Resources;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart
{
	/// <summary>
	/// The Axis line descriptor class describes the axis line.
	/// </summary>
	internal sealed class AxisLineDesciptor : StyledPartDescriptor
	{
		#region Fields

		/// <summary>
		/// Set in Initialize; stays null when the part type is neither AxisYLine nor AxisXLine, and
		/// the property getters then fail.
		/// </summary>
		private Axis _realAxis;
		#endregion

		#region Methods
		/// <summary>
		/// The Init Action list method
		/// </summary>
		protected override void InitActionList()
		{
			ActionLists.Add(new ChartPartActionList(this));
		}

		/// <summary>
		/// Initializes all parameters of the chart designer
		/// </summary>
		/// <param name="chartDesigner">Chart designer type</param>
		/// <param name="partType">Chart parts attributes</param>
		/// <param name="numberGliph">Gliph count</param>
		internal override void Initialize(ChartDesigner chartDesigner, ChartParts partType, int numberGliph)
		{
			// Base initialization runs first so that Chart is available for picking the axis
			// below.
			base.Initialize(chartDesigner, partType, numberGliph);

			if (partType == ChartParts.AxisYLine)
			{
				// numberGliph indexes the value axes, so it must be a valid index into
				// ChartValueAxes.
				_realAxis = Chart.ChartValueAxes[numberGliph].Axis;
			}
			else if (partType == ChartParts.AxisXLine)
			{
				_realAxis = Chart.CategoryAxis.Axis;
			}

			// The base class reads styles from _realPart, so it must point at the axis chosen
			// above.
			_realPart = _realAxis;
		}
		#endregion

		/// <summary>
		/// Gets or sets color of axis line.
		/// </summary>
		[Category("Appearance")]
		[ShadowProperty(ResourceKey.PropertyAxisColor, ResourceKey.PropertyAxisColorDescription)]
		[Editor(typeof(ColorTypeEditor), typeof(UITypeEditor))]
		[TypeConverter(typeof(DefaultBorderColorConverter))]
		public BorderColorDesigner AxisColor
		{
			// The getter wraps the computed style, so it shows the effective colour rather than
			// only the locally set one.
			get { return new BorderColorDesigner(StyleDesigner.ComputedStyle.BorderColor); }
			set
			{
				// Every assignment raises a change notification, even when the colour is
				// unchanged.
				StyleDesigner.BorderColor = value;
				RaiseComponentChanged();
			}
		}

		/// <summary>
		/// Gets or sets EndCap style of axis line.
		/// </summary>
		[ShadowProperty(ResourceKey.PropertyAxisEndCap, ResourceKey.PropertyAxisEndCapDescription)]
		[Category("Appearance")]
		[Editor(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor))]
		[TypeConverter(typeof(EnumExpressionInfoConverter))]
		[ExpressionBaseType(typeof(AxisEndCap))]
		public ExpressionInfo AxisEndCap
		{
			get { return _realAxis.EndCap; }
			set
			{
				// Skipping equal values avoids a change notification when nothing changed.
				if (_realAxis.EndCap != value)
				{
					_realAxis.EndCap = value;
					RaiseComponentChanged();
				}
			}
		}

		/// <summary>
		/// Gets or sets border style of axis line.
		/// </summary>
		[TypeConverter(typeof(DefaultBorderStyleConverter))]
		[Editor(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor))]
		[Category("Appearance")]
		[ShadowProperty(ResourceKey.PropertyAxisStyle, ResourceKey.PropertyAxisStyleDescription)]
		public BorderStyleDesigner BorderStyle
		{
			get { return new BorderStyleDesigner(StyleDesigner.ComputedStyle.BorderStyle); }
			set
			{
				StyleDesigner.BorderStyle = value;
				RaiseComponentChanged();
			}
		}
	}
}
