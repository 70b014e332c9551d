/*
 * Exposes one chart axis title as designer properties. Initialize must run first: it picks the
 * category axis for an X title, or the value axis at index numberGliph for a Y title, and points
 * _realPart at that axis's Title. Each property reads and writes _realAxis.Title directly.
 * Enum-typed settings are converted to and from ExpressionInfo text. RaiseComponentChanged fires
 * only when a value actually differs.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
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
	/// The axis title descriptor class describes the axis title.
	/// </summary>
	internal sealed class AxisTitleDescriptor : StyledPartDescriptor
	{
		#region Fields

		/// <summary>
		/// Font, color and text decoration are the style groups offered for the title, returned
		/// through StyleProperties.
		/// </summary>
		private static readonly Styles[] StylesArray = { Styles.Font, Styles.Color, Styles.TextDecoration };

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

			// partType is expected to be AxisXTitle or AxisYTitle; for any other part _realAxis is
			// not assigned here.
			if (partType == ChartParts.AxisXTitle)
			{
				_realAxis = Chart.CategoryAxis.Axis;
			}
			else if (partType == ChartParts.AxisYTitle)
			{
				// numberGliph selects which value axis, so it must be a valid index into
				// ChartValueAxes.
				_realAxis = Chart.ChartValueAxes[numberGliph].Axis;
			}

			_realPart = _realAxis.Title;
		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets or sets TextOrientation of the axis title.
		/// </summary>
		[ExpressionBaseType(typeof(AxisTextOrientation))]
		[TypeConverter(typeof(EnumExpressionInfoConverter))]
		[LocalizedCategory("Title")]
		[ShadowProperty(ResourceKey.PropertyTextOrientation, ResourceKey.PropertyTextOrientationDescription)]
		public ExpressionInfo TextOrientation
		{
			// The enum is rendered with the invariant culture and wrapped as an expression, so the
			// grid shows the member name.
			get { return ExpressionInfo.FromString(_realAxis.Title.TextOrientation.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
			set
			{
				// The expression text must be an exact member name of AxisTextOrientation;
				// Enum.Parse throws for any other text.
				var val = (AxisTextOrientation)Enum.Parse(typeof(AxisTextOrientation), value.Expression);
				if (_realAxis.Title.TextOrientation != val)
				{
					_realAxis.Title.TextOrientation = 
						val;
					RaiseComponentChanged();
				}
			}
		}

		/// <summary>
		/// Gets or sets caption text of the axis title.
		/// </summary>
		[LocalizedCategory("Title")]
		[TypeConverter(typeof(StringExpressionInfoConverter))]
		[Editor(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor))]
		[ShadowProperty(ResourceKey.PropertyAxisTitle, ResourceKey.PropertyAxisTitleDescription)]
		private ExpressionInfo Caption
		{
			get { return _realAxis.Title.Caption; }
			set
			{
				// Setting an equal caption returns early, so no update scope is opened and no
				// change is raised.
				if (_realAxis.Title.Caption == value)
					return;

				// The assignment and the change notification both happen inside the
				// ComponentUpdate scope on the designer's component.
				using (new ComponentUpdate(Designer.Component))
				{
					_realAxis.Title.Caption = value;
					RaiseComponentChanged();
				}
			}
		}

		/// <summary>
		/// Gets or sets position of the axis title.
		/// </summary>
		[TypeConverter(typeof(EnumExpressionInfoConverter))]
		[ExpressionBaseType(typeof(TitlePosition))]
		[ShadowProperty(ResourceKey.PropertyTitlePosition, ResourceKey.PropertyTitlePositionDescription)]
		[LocalizedCategory("Title")]
		public ExpressionInfo TitlePosition
		{
			get { return ExpressionInfo.FromString(_realAxis.Title.Position.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
			set
			{
				// Same conversion as TextOrientation: the text must name a TitlePosition member,
				// and equal values raise no change.
				var val = (TitlePosition)Enum.Parse(typeof(TitlePosition), value.Expression);
				if (_realAxis.Title.Position != val)
				{
					_realAxis.Title.Position =
						val;
					RaiseComponentChanged();
				}
			}
		}
		/// <summary>
		/// Gets the styles properties.
		/// </summary>
		protected override Styles[] StyleProperties { get { return StylesArray; } }
		#endregion
	}
}
