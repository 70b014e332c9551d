using System;
using System.ComponentModel;
using System.Drawing.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior.ChartUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources.Ddr.Resources;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart
{
	/// <summary>
	/// The reference line descriptor class describes the chart reference line.
	/// </summary>
	internal sealed class ReferenceLineDescriptor : StyledPartDescriptor
	{
		#region Fields
		/// <summary>
		/// Set in Initialize from the chart's single reference line.
		/// </summary>
		private ReferenceLine _realReferenceLine;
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
			base.Initialize(chartDesigner, partType, numberGliph);
			// The part type and glyph number are not used here because the chart holds one
			// reference line.
			_realReferenceLine = Chart.ReferenceLine;
			// Style properties below read and write through _realPart, so it must be this
			// reference line.
			_realPart = _realReferenceLine;
		}
		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets color of reference line.
		/// </summary>
		[ShadowProperty("Color", "Color")]
		[Category("Appearance")]
		[Editor(typeof(ColorTypeEditor), typeof(UITypeEditor))]
		[TypeConverter(typeof(DefaultBorderColorConverter))]
		public BorderColorDesigner LineColor
		{
			get { return new BorderColorDesigner(StyleDesigner.ComputedStyle.BorderColor); }
			// Unlike Value and LegendLabel, the style setters raise no change notification.
			set { StyleDesigner.BorderColor = value; }
		}

		/// <summary>
		/// Gets or sets value of the reference line.
		/// </summary>
		[TypeConverter(typeof(VariantExpressionInfoConverter))]
		[Editor(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor))]
		[Category("Appearance")]
		[ShadowProperty("Value", "Value")]
		public ExpressionInfo Value
		{
			get { return _realReferenceLine.Value; }
			set
			{
				// Skipping equal values avoids a change notification when nothing changed.
				if (_realReferenceLine.Value != value)
				{
					_realReferenceLine.Value = value;
					RaiseComponentChanged();
				}
			}
		}

		/// <summary>
		/// Gets or sets border style.
		/// </summary>
		[Category("Appearance")]
		[ShadowProperty("Style", "Style")]
		[TypeConverter(typeof(DefaultBorderStyleConverter))]
		public BorderStyleDesigner BorderStyle
		{
			get { return new BorderStyleDesigner(StyleDesigner.ComputedStyle.BorderStyle); }
			set { StyleDesigner.BorderStyle = value; }
		}

		/// <summary>
		/// Gets or sets width of reference line.
		/// </summary>
		[ShadowProperty("Width", "Width")]
		[Category("Appearance")]
		[Editor(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor))]
		[TypeConverter(typeof(DefaultBorderWidthConverter))]
		public BorderWidthDesigner Width
		{
			get { return new BorderWidthDesigner(StyleDesigner.ComputedStyle.BorderWidth); }
			set { StyleDesigner.BorderWidth = value; }
		}

		/// <summary>
		/// Gets or sets legend caption of reference line.
		/// </summary>
		[ShadowProperty("LegendLabel", "LegendLabel")]
		[Category("Appearance")]
		public string LegendLabel
		{
			get { return _realReferenceLine.LegendLabel; }
			set
			{
				// Skipping equal strings avoids a change notification when nothing changed.
				if (_realReferenceLine.LegendLabel != value)
				{
					_realReferenceLine.LegendLabel = value;
					RaiseComponentChanged();
				}
			}
		}
		#endregion
	}
}
