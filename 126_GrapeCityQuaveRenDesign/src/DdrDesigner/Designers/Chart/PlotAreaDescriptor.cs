/*
 * Exposes a chart's plot area to the property grid. Background styles and the plot area's own
 * border settings go through the inherited StyleDesigner. A second StyleDesigner wraps the plot
 * area's series line style, which is reached by reflection on a property named SeriesLineStyle.
 * That second designer is built lazily on first access, given a site under this descriptor, and
 * its property descriptors are added as foreign properties. GetProperties then drops the three
 * series line entries unless the chart is a plain or spline line chart. Initialize must run first,
 * because it sets both the style list and the bound part.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.Enums;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart
{
	/// <summary>
	/// Designer for PlotArea
	/// </summary>
	internal sealed class PlotAreaDescriptor : StyledPartDescriptor
	{
		/// <summary>
		/// Supplies the style groups to the base class; it stays null until Initialize copies
		/// PlotAreaStyles into it.
		/// </summary>
		private Styles[] _stylesArray;
		private PropertyInfo _seriesLineStyleProperty;
		private StyleDesigner _seriesLineStyleDesigner;

		/// <summary>
		/// Get available Styles for the designer
		/// </summary>
		protected override Styles[] StyleProperties
		{
			get
			{
				// to avoid a problem with the base class constructor, 
				// the _stylesArray field is assigned in Initialize method 
				return _stylesArray;
			}
		}

		/// <summary>
		/// Background color, gradient end color and gradient type are the plot area's own style
		/// groups.
		/// </summary>
		private static readonly Styles[] PlotAreaStyles = new[] { Styles.BackgroundColor, Styles.BackgroundGradientEndColor, Styles.BackgroundGradientType };

		/// <summary>
		/// Initializes the action lists for displaying the Actions in the DesignList Window
		/// </summary>
		protected override void InitActionList()
		{
			ActionLists.Add(new AreaActionList(this));
		}

		internal override void Initialize(ChartDesigner chartDesigner, ast.ChartParts partType, int numberGliph)
		{
			base.Initialize(chartDesigner, partType, numberGliph);
			_stylesArray = PlotAreaStyles;
			_realPart = Chart.PlotArea;
		}

		public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
		{
			// The three series line entries are kept only if the type is Xy or Line and the
			// subtype is Line or SplineLine. For example, an Xy chart with SplineLine keeps them,
			// while an Xy chart with any other subtype has them removed by name.
			var result = base.GetProperties(attributes);

			// the series line properties are shown only for line charts
			if ((Chart.Type != PageReportModel.ChartType.Xy && Chart.Type != PageReportModel.ChartType.Line)
				  || (Chart.Subtype != ChartSubtype.Line && Chart.Subtype != ChartSubtype.SplineLine))
				return result.ExcludeByName("SeriesLineColor", "SeriesLineWidth", "SeriesLineStyle");

			return result;
		}

		[ShadowProperty("PropertySeriesLineColor", "PropertySeriesLineColorDescription")]
		[Category("Appearance")]
		[TypeConverter(typeof(ColorExpressionInfoConverter))]
		[Editor(typeof(ColorTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public ExpressionInfo SeriesLineColor
		{
			// Reads the color from the computed style of the series line designer, not from the
			// plot area's border.
			get { return SeriesLineStyleDesigner.ComputedStyle.BorderColor.Default; }
			set
			{
				if (SeriesLineStyleDesigner.ComputedStyle.BorderColor.Default == value)
					return;
				// Replaces the value by wrapping the new expression in a fresh
				// BorderColorDesigner; style and width below follow the same pattern.
				SeriesLineStyleDesigner.BorderColor = new BorderColorDesigner(value);
				RaiseComponentChanged();
			}
		}

		[ShadowProperty("PropertySeriesLineStyle", "PropertySeriesLineStyleDescription")]
		[Category("Appearance")]
		[ExpressionBaseType(typeof(BorderStyle))]
		[TypeConverter(typeof(EnumExpressionInfoConverter))]
		[Editor(typeof(ExpressionInfoUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public ExpressionInfo SeriesLineStyle
		{
			get { return SeriesLineStyleDesigner.ComputedStyle.BorderStyle.Default; }
			set
			{
				if (SeriesLineStyleDesigner.ComputedStyle.BorderStyle.Default == value)
					return;
				SeriesLineStyleDesigner.BorderStyle = new BorderStyleDesigner(value);
				RaiseComponentChanged();
			}
		}

		[ShadowProperty("PropertySeriesLineWidth", "PropertySeriesLineWidthDescription")]
		[Category("Appearance")]
		[TypeConverter(typeof(LengthExpressionInfoConverter))]
		[Editor(typeof(ExpressionInfoUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public ExpressionInfo SeriesLineWidth
		{
			get { return SeriesLineStyleDesigner.ComputedStyle.BorderWidth.Default; }
			set
			{
				if (SeriesLineStyleDesigner.ComputedStyle.BorderWidth.Default == value)
					return;
				SeriesLineStyleDesigner.BorderWidth = new BorderWidthDesigner(value);
				RaiseComponentChanged();
			}
		}

		/// <summary>
		/// Border color, style and width are the only style groups the series line designer edits.
		/// </summary>
		private static readonly Styles[] SeriesLineStyles = new[] { Styles.BorderColor, Styles.BorderStyle, Styles.BorderWidth };

		private PropertyInfo SeriesLineStylePropertyInfo
		{
			get
			{
				// The property is looked up once on the runtime type of the bound part and then
				// cached; if that type has no such property, the lookup yields null.
				if (_seriesLineStyleProperty == null)
					_seriesLineStyleProperty = _realPart.GetType().GetProperty("SeriesLineStyle");
				return _seriesLineStyleProperty;
			}
		}

		public Style StyleForSeriesLine
		{
			// The series line Style is read and written through reflection on the bound part.
			get { return (Style)SeriesLineStylePropertyInfo.GetValue(_realPart, null); }
			set
			{
				if (StyleForSeriesLine == value)
					return;
				using (new ComponentUpdate(Designer.Component))
				{
					SeriesLineStylePropertyInfo.SetValue(_realPart, value, null);
					// Clearing the cached designer forces the next access to build a new one
					// around the newly assigned Style, not the replaced one.
					_seriesLineStyleDesigner = null;
					RaiseComponentChanged();
				}
			}
		}

		public StyleDesigner SeriesLineStyleDesigner
		{
			get
			{
				EnsureSeriesLineStyleDesignerInitialized();
				return _seriesLineStyleDesigner;
			}
		}

		private void EnsureSeriesLineStyleDesignerInitialized()
		{
			if (_seriesLineStyleDesigner != null)
				return;
			// The field is assigned before registration, so RegisterSeriesLineStyles, which reads
			// SeriesLineStyleDesigner again, finds it already set and does not rebuild it.
			_seriesLineStyleDesigner = new StyleDesigner(StyleForSeriesLine, Chart, SeriesLineStyles ?? new Styles[] { });
			RegisterSeriesLineStyles(this);
		}

		protected void RegisterSeriesLineStyles(IComponent owner)
		{
			if (SeriesLineStyleDesigner == null)
				return;
			// Gives the series line designer a site owned by the given component, with an empty
			// name.
			SeriesLineStyleDesigner.Site = new ItemSite(owner, SeriesLineStyleDesigner, string.Empty);
			if (SeriesLineStyles == null)
				return;
			GrabSeriesLineProperties(SeriesLineStyleDesigner);
		}

		private void GrabSeriesLineProperties<T>(T item) where T : ItemDesignerBase
		{
			// Every property descriptor of the item is collected and handed to
			// AddForeignProperties, together with the item that owns them.
			var properties = item.GetProperties().OfType<PropertyDescriptor>();
			AddForeignProperties(item, properties);
		}

		[ShadowProperty("PropertyBorderColor", "PropertyBorderColorDescription")]
		[Category("Appearance")]
		[TypeConverter(typeof(ColorExpressionInfoConverter))]
		[Editor(typeof(ColorTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		private ExpressionInfo BorderColor
		{
			// Unlike the series line properties, these border settings target the plot area's own
			// StyleDesigner.
			get { return StyleDesigner.ComputedStyle.BorderColor.Default; }
			set
			{
				if (StyleDesigner.ComputedStyle.BorderColor.Default == value)
					return;
				StyleDesigner.BorderColor = new BorderColorDesigner(value);
				RaiseComponentChanged();
			}
		}

		[ShadowProperty("PropertyBorderWidth", "PropertyBorderWidthDescription")]
		[Category("Appearance")]
		[TypeConverter(typeof(LengthExpressionInfoConverter))]
		[Editor(typeof(ExpressionInfoUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public ExpressionInfo BorderWidth
		{
			get { return StyleDesigner.ComputedStyle.BorderWidth.Default; }
			set
			{
				if (StyleDesigner.ComputedStyle.BorderWidth.Default == value)
					return;
				// As with the series line width, the new expression is wrapped in a fresh
				// BorderWidthDesigner before the notification is raised.
				StyleDesigner.BorderWidth = new BorderWidthDesigner(value);
				RaiseComponentChanged();
			}
		}

		[ShadowProperty("PropertyBorderStyle", "PropertyBorderStyleDescription")]
		[Category("Appearance")]
		[ExpressionBaseType(typeof(BorderStyle))]
		[TypeConverter(typeof(EnumExpressionInfoConverter))]
		[Editor(typeof(ExpressionInfoUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public ExpressionInfo BorderStyle
		{
			get { return StyleDesigner.ComputedStyle.BorderStyle.Default; }
			set
			{
				if (StyleDesigner.ComputedStyle.BorderStyle.Default == value)
					return;
				StyleDesigner.BorderStyle = new BorderStyleDesigner(value);
				RaiseComponentChanged();
			}
		}
	}
}
