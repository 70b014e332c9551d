/*
 * Describes the chart legend as a styled part. Its style designer edits font, color, text
 * decoration, background color and gradient. Initialize points the part at Chart.Legend and sets
 * the style list. InitActionList adds only an AreaActionList, without the base
 * ChartPartActionList. The border color, width and style properties each read the Default entry of
 * the computed style. A write replaces that entry with a new border designer in the style designer
 * and then raises a change on the chart.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart;
using GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior.ChartUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Editors;
using GrapeCity.QuaveRen.Design.Resources.Ddr.Resources;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.Enums;
using GrapeCity.QuaveRen.TypeConverters;
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using ExpressionInfo = GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo;
using System.Drawing.Design;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart
{
	internal sealed class LegendAreaDescriptor : StyledPartDescriptor
	{
		#region Constants

		private static readonly Styles[] ChartLegendStyles = new Styles[] { Styles.Font, Styles.Color, Styles.TextDecoration, Styles.BackgroundColor, Styles.BackgroundGradientEndColor, Styles.BackgroundGradientType };

		#endregion

		#region Fields
		/// <summary>
		/// Holds the legend style list. It is null until Initialize assigns it.
		/// </summary>
		private Styles[] _stylesArray;
		#endregion

		#region Properties
		protected override Styles[] StyleProperties
		{
			get { return _stylesArray; }
		}
		#endregion

		protected override void InitActionList()
		{
			// base is not called, so this part gets an AreaActionList and not the
			// ChartPartActionList added by StyledPartDescriptor.
			ActionLists.Add(new AreaActionList(this));
		}

		internal override void Initialize(ChartDesigner chartDesigner, ChartParts partType, int numberGliph)
		{
			base.Initialize(chartDesigner, partType, numberGliph);
			// The list is assigned only after base.Initialize, which has already run
			// InitActionList. Before this line StyleProperties returns null, and a style designer
			// built then would get an empty style list.
			_stylesArray = ChartLegendStyles;
			_realPart = Chart.Legend;
		}

		#region DesignProperties

		[Editor(typeof(ColorTypeEditor), typeof(UITypeEditor))]
		[Category("Appearance")]
		[TypeConverter(typeof(ColorExpressionInfoConverter))]
		[ShadowProperty(ResourceKey.PropertyBorderColor, ResourceKey.PropertyBorderColorDescription)]
		private ExpressionInfo BorderColor {
			get { return StyleDesigner.ComputedStyle.BorderColor.Default; }
			set
			{
				// Getter and setter compare the same Default value, so assigning the value already
				// shown does nothing.
				if (StyleDesigner.ComputedStyle.BorderColor.Default == value)
					return;
				// No ComponentUpdate scope is opened here. Only the change notification follows
				// the write.
				StyleDesigner.BorderColor = new BorderColorDesigner(value);
				RaiseComponentChanged();
			}
		}

		[TypeConverter(typeof(LengthExpressionInfoConverter))]
		[Editor(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor))]
		[Category("Appearance")]
		[ShadowProperty(ResourceKey.PropertyBorderWidth, ResourceKey.PropertyBorderWidthDescription)]
		public ExpressionInfo BorderWidth {
			get { return StyleDesigner.ComputedStyle.BorderWidth.Default; }
			set
			{
				if (StyleDesigner.ComputedStyle.BorderWidth.Default == value)
					return;
				// The new BorderWidthDesigner carries the whole expression, so a width such as 2pt
				// entered as text reaches the model through the style designer and not directly.
				StyleDesigner.BorderWidth = new BorderWidthDesigner(value);
				RaiseComponentChanged();
			}
		}

		[Category("Appearance")]
		[ExpressionBaseType(typeof(BorderStyle))]
		[Editor(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor))]
		[ShadowProperty(ResourceKey.PropertyBorderStyle, ResourceKey.PropertyBorderStyleDescription)]
		[TypeConverter(typeof(EnumExpressionInfoConverter))]
		public ExpressionInfo BorderStyle {
			get { return StyleDesigner.ComputedStyle.BorderStyle.Default; }
			set
			{
				if (StyleDesigner.ComputedStyle.BorderStyle.Default == value)
					return;
				// BorderStyle is an expression whose base type is the BorderStyle enum, and
				// EnumExpressionInfoConverter turns the chosen name into that expression.
				StyleDesigner.BorderStyle = new BorderStyleDesigner(value);
				RaiseComponentChanged();
			}
		}
		#endregion
	}
}
