/*
 * Describes the chart plot area as a styled part. Its main style holds background color and
 * gradient. A second style for series lines is read and written by reflection through the plot
 * area's SeriesLineStyle property. The three series line properties appear only for bar or column
 * charts of plain or percent-stacked subtype. Border properties go through the base style
 * designer. Series line properties go through a separate, lazily built StyleDesigner limited to
 * border color, style and width. That designer is sited on this descriptor and its properties are
 * added as foreign properties. Assigning a new series line style drops the designer so that the
 * next read rebuilds it.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart;
using GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior.ChartUI;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Editors;
using GrapeCity.QuaveRen.Design.Resources.Ddr.Resources;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.Enums;
using System.Reflection;
using System.ComponentModel.Design;
using System;
using GrapeCity.QuaveRen.TypeConverters;
using System.Linq;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart
{
	using System;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.Drawing.Design;
	using System.Linq;
	using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
	using GrapeCity.Enterprise.Data.DataEngine.Expressions;
	using ExpressionInfo = GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo;

	internal sealed class PlotAreaDescriptor : StyledPartDescriptor
	{
		private static readonly Styles[] PlotAreaStyles = new Styles[] { Styles.BackgroundColor, Styles.BackgroundGradientEndColor, Styles.BackgroundGradientType };

		/// <summary>
		/// Only border styles are listed because the series line color, style and width map onto
		/// the border entries of this second style.
		/// </summary>
		private static readonly Styles[] SeriesLineStyles = new Styles[] { Styles.BorderColor, Styles.BorderStyle, Styles.BorderWidth };

		#region Fields

		private Styles[] _stylesArray;

		/// <summary>
		/// Caches the SeriesLineStyle property lookup on the plot area object. It is filled on
		/// first use.
		/// </summary>
		private PropertyInfo _seriesLineStyleProperty;

		private StyleDesigner _seriesLineStyleDesigner;

		#endregion
		#region Properties
		protected override Styles[] StyleProperties
		{
			get { return _stylesArray; }
		}


		#endregion

		#region DesignEngine
		protected override void InitActionList()
		{
			// base is not called, so only an AreaActionList is added and not the
			// ChartPartActionList.
			ActionLists.Add(new AreaActionList(this));
		}

		internal override void Initialize(ChartDesigner chartDesigner, ChartParts partType, int numberGliph)
		{
			base.Initialize(chartDesigner, partType, numberGliph);
			// This is assigned after base.Initialize, so StyleProperties is null while
			// base.Initialize runs InitActionList.
			_stylesArray = PlotAreaStyles;
			_realPart = Chart.PlotArea;
		}

		/// <summary>
		/// Example: a Bar chart with a Plain subtype keeps SeriesLineColor, SeriesLineWidth and
		/// SeriesLineStyle. A Bar chart with any other subtype, or any chart type other than Bar or
		/// Column, loses all three.
		/// </summary>
		public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
		{
			var propertyDescriptors = base.GetProperties(attributes);
			if (Chart.Type != ChartType.Bar && Chart.Type != ChartType.Column)
			{
				return Utils.ExcludeByName(propertyDescriptors, new[] {"SeriesLineColor", "SeriesLineWidth", "SeriesLineStyle"});
			}

			if (Chart.Subtype == ChartSubtype.Plain || Chart.Subtype == ChartSubtype.PercentStacked)
			{
				return propertyDescriptors;
			}
			return Utils.ExcludeByName(propertyDescriptors, new[] { "SeriesLineColor", "SeriesLineWidth", "SeriesLineStyle" });
		}
		#endregion

		#region DesignProperties

		[Category("Appearance")]
		[TypeConverter(typeof(ColorExpressionInfoConverter))]
		[Editor(typeof(ColorTypeEditor), typeof(UITypeEditor))]
		[ShadowProperty(ResourceKey.PropertySeriesLineColor, ResourceKey.PropertySeriesLineColorDescription)]
		public ExpressionInfo SeriesLineColor {
			// Each series line property compares and writes only the Default border entry of the
			// series line style designer, not of the main style designer.
			get { return SeriesLineStyleDesigner.ComputedStyle.BorderColor.Default; }
			set
			{
				if (SeriesLineStyleDesigner.ComputedStyle.BorderColor.Default == value)
					return;
				SeriesLineStyleDesigner.BorderColor = new BorderColorDesigner(value);
				RaiseComponentChanged();
			}
		}

		[Category("Appearance")]
		[ExpressionBaseType(typeof(BorderStyle))]
		[Editor(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor))]
		[TypeConverter(typeof(EnumExpressionInfoConverter))]
		[ShadowProperty(ResourceKey.PropertySeriesLineStyle, ResourceKey.PropertySeriesLineStyleDescription)]
		public ExpressionInfo SeriesLineStyle {
			get { return SeriesLineStyleDesigner.ComputedStyle.BorderStyle.Default; }
			set
			{
				if (SeriesLineStyleDesigner.ComputedStyle.BorderStyle.Default == value)
					return;
				SeriesLineStyleDesigner.BorderStyle = new BorderStyleDesigner(value);
				RaiseComponentChanged();
			}
		}

		[Category("Appearance")]
		[TypeConverter(typeof(LengthExpressionInfoConverter))]
		[Editor(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor))]
		[ShadowProperty(ResourceKey.PropertySeriesLineWidth, ResourceKey.PropertySeriesLineWidthDescription)]
		public ExpressionInfo SeriesLineWidth {
			get { return SeriesLineStyleDesigner.ComputedStyle.BorderWidth.Default; }
			set
			{
				if (SeriesLineStyleDesigner.ComputedStyle.BorderWidth.Default == value)
					return;
				SeriesLineStyleDesigner.BorderWidth = new BorderWidthDesigner(value);
				RaiseComponentChanged();
			}
		}

		private PropertyInfo SeriesLineStylePropertyInfo
		{
			get
			{
				if (_seriesLineStyleProperty == null)
				{
					// The lookup is by name on the runtime type of _realPart, which Initialize
					// sets. Type.GetProperty returns null when that type has no such public
					// property.
					_seriesLineStyleProperty = _realPart.GetType().GetProperty("SeriesLineStyle");
				}
				return _seriesLineStyleProperty;
			}
		}

		public Style StyleForSeriesLine
		{
			// This requires _realPart to be set and to expose a SeriesLineStyle property. The
			// value is read from the model object on every access.
			get { return (Style)SeriesLineStylePropertyInfo.GetValue(_realPart, null); }
			set
			{
				// An equal style is ignored. The style designer is rebuilt on next use when a new
				// style object is assigned.
				if (StyleForSeriesLine == value)
					return;
				using (new ComponentUpdate(Designer.Component))
				{
					SeriesLineStylePropertyInfo.SetValue(_realPart, value, null);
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
			// The field is assigned before RegisterSeriesLineStyles runs. The
			// SeriesLineStyleDesigner reads inside that method therefore get this instance instead
			// of coming back here.
			if (_seriesLineStyleDesigner != null) return;
			_seriesLineStyleDesigner = new StyleDesigner(StyleForSeriesLine, Chart, SeriesLineStyles ?? new Styles[0]);
			RegisterSeriesLineStyles(this);
		}

		/// <summary>
		/// Sites the series line designer under the given owner with an empty name. Its property
		/// descriptors are then added to this part as foreign properties, so series line settings
		/// appear next to the plot area's own properties.
		/// </summary>
		protected void RegisterSeriesLineStyles(IComponent owner)
		{
			if (SeriesLineStyleDesigner == null)
			{
				Trace.TraceError("Unable to resolve StyleDesigner");
				return;
			}
			SeriesLineStyleDesigner.Site = new ItemSite(owner, SeriesLineStyleDesigner, string.Empty);
			if (SeriesLineStyles == null)
				return;
			GrabSeriesLineProperties(SeriesLineStyleDesigner);
		}

		private void GrabSeriesLineProperties<T>(T item) where T : ItemDesignerBase
		{
			// Every descriptor the designer reports is passed on together with the designer that
			// owns it.
			var ppp = item.GetProperties().OfType<PropertyDescriptor>();
			AddForeignProperties(item, ppp);
		}

		[TypeConverter(typeof(ColorExpressionInfoConverter))]
		[Category("Appearance")]
		[ShadowProperty(ResourceKey.PropertyBorderColor, ResourceKey.PropertyBorderColorDescription)]
		[Editor(typeof(ColorTypeEditor), typeof(UITypeEditor))]
		private ExpressionInfo BorderColor {
			// The border properties edit the main plot area style designer, not the series line
			// designer.
			get { return StyleDesigner.ComputedStyle.BorderColor.Default; }
			set
			{
				if (StyleDesigner.ComputedStyle.BorderColor.Default == value)
					return;
				StyleDesigner.BorderColor = new BorderColorDesigner(value);
				RaiseComponentChanged();
			}
		}

		[TypeConverter(typeof(LengthExpressionInfoConverter))]
		[Category("Appearance")]
		[Editor(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor))]
		[ShadowProperty(ResourceKey.PropertyBorderWidth, ResourceKey.PropertyBorderWidthDescription)]
		public ExpressionInfo BorderWidth {
			get { return StyleDesigner.ComputedStyle.BorderWidth.Default; }
			set
			{
				if (StyleDesigner.ComputedStyle.BorderWidth.Default == value)
					return;
				StyleDesigner.BorderWidth = new BorderWidthDesigner(value);
				RaiseComponentChanged();
			}
		}

		[ExpressionBaseType(typeof(BorderStyle))]
		[TypeConverter(typeof(EnumExpressionInfoConverter))]
		[Category("Appearance")]
		[ShadowProperty(ResourceKey.PropertyBorderStyle, ResourceKey.PropertyBorderStyleDescription)]
		[Editor(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor))]
		public ExpressionInfo BorderStyle {
			get { return StyleDesigner.ComputedStyle.BorderStyle.Default; }
			set
			{
				if (StyleDesigner.ComputedStyle.BorderStyle.Default == value)
					return;
				// The setter follows the same pattern as the legend border properties: it returns
				// early on an equal Default value, replaces the designer entry and raises a change
				// without an update scope.
				StyleDesigner.BorderStyle = new BorderStyleDesigner(value);
				RaiseComponentChanged();
			}
		}

		#endregion
	}
}
