/*
 * Presents one chart overlay as a set of editable properties and keeps that set in step with the
 * overlay's settings. The constructor gives an unnamed overlay a default name and adds the
 * properties every overlay has. It then calls ReInitUncommonOverlayProperties, which clears every
 * name listed in _properties and adds back only those that fit the current Type and Axis. Setting
 * Type or Axis repeats that rebuild. OverlayCollectionEditor labels each entry by the overlay's
 * name.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources.Ddr;
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart
{
	class OverlayDesigner : ItemDesignerBase<Overlay>
	{
		#region Properties fields
		/// <summary>
		/// Plot that owns the overlay: its Config.Overlays gives the default name and the
		/// uniqueness check, and its encodings decide whether Value is numeric.
		/// </summary>
		readonly Plot _parent;
		/// <summary>
		/// Every name the rebuild may add; a name added by ReInitUncommonOverlayProperties but
		/// missing here would not be removed when the type changes.
		/// </summary>
		private string[] _properties = new string[]
		{ "Field", "Axis", "AggregateType", "LegendLabel", "BackgroundColor", "Start", "End", "Order", "Period", "DetailLevel", "DoubleValue", "StringValue", "ForwardForecastPeriod", "BackwardForecastPeriod", "Intercept" };
		#endregion

		#region Constructors
		public OverlayDesigner(Overlay component, Plot parent) : base(component)
		{
			_parent = parent;
			// The default name follows the overlay's 1-based position, so the third entry in
			// Config.Overlays becomes "Overlay3"; an overlay not in the list gets "Overlay0"
			// because IndexOf returns -1.
			if (string.IsNullOrEmpty(component.Name))
			{
				var collection = (parent.Config.Overlays);
				component.Name = string.Format("Overlay{0}", collection.IndexOf(component) + 1);
			}
			AddProperty(this, x => x.Type, Categories.General, new DescriptionAttribute(Resources.Ddr.Resources.DvOverlayType), new TypeConverterAttribute(typeof(OverlayTypeConverter)));
			AddProperty(component, x => x.Display, Categories.General, new DescriptionAttribute(Resources.Ddr.Resources.DvOverlayDisplayType));
			LineStyle = new LineStyleDesigner(component.Style, false, false, false);
			AddProperty(this, x => x.LineStyle, Categories.Appearance);
			AddProperty(this, x => x.Name, Categories.General, new TypeConverterAttribute(typeof(NameConverter)));
			ReInitUncommonOverlayProperties(component);
		}
		#endregion

		#region IDesigner properties
		public StyleDesigner BackgroundColor { get; set; }

		public string Name
		{
			get { return Component.Name; }
			set
			{
				// A name with leading or trailing spaces, such as " Trend", is dropped without an
				// error and the old name stays.
				if (value != value.Trim())
					return;
				var series = _parent;
				if (series != null)
				{
					// The compare runs over every overlay in the collection, this one included,
					// and any match throws instead of renaming.
					foreach (Overlay overlay in series.Config.Overlays)
					{
						if (overlay.Name == value)
							throw new Exception(Resources.Ddr.Resources.NotUniqueItemName);
					}
				}
				Component.Name = value;
			}
		}

		/// <summary>
		/// Tells the property grid to query the property list again, because a new type changes
		/// which properties exist.
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		public OverlayType Type
		{
			get { return Component.Type; }
			set
			{
				Component.Type = value;
				ReInitUncommonOverlayProperties(Component);
			}
		}
		public Plot Parent
		{
			get { return _parent; }
		}

		public string StringValue
		{
			get
			{
				// A null Value gives null, so the grid shows an empty entry.
				return (Component.Value)?.ToString();
			}
			set { Component.Value = value.ToString(); }
		}
		public double? DoubleValue
		{
			// Gives null when Value holds anything other than a double, such as a string set
			// through StringValue.
			get { return Component.Value as double?; }
			set { Component.Value = value; }
		}

		[RefreshProperties(RefreshProperties.All)]
		public AxisType Axis
		{
			get { return Component.Axis; }
			set
			{
				Component.Axis = value;
				ReInitUncommonOverlayProperties(Component);
			}
		}

		public LineStyleDesigner LineStyle { get; private set; }
		#endregion

		#region Methods

		/// <summary>
		/// Removal runs first so that switching from Box to Line drops Start, End and
		/// BackgroundColor before the Line properties are added.
		/// </summary>
		private void ReInitUncommonOverlayProperties(Overlay component)
		{
			_properties.ForEach(x => RemoveProperty(x));
			// Cleared so a non-Box overlay keeps no style designer from an earlier Box type.
			BackgroundColor = null;

			switch (Component.Type)
			{
				case OverlayType.Box:
					AddProperty(this, x => x.Axis, Categories.Config, new DescriptionAttribute(Resources.Ddr.Resources.ResourceManager.GetString("DvOverlayAxis")));
					InitProperties(component, new string[] { "Start", "End" });
					BackgroundColor = new StyleDesigner(component.Style, new Styles[] { Styles.BackgroundColor }, false);
					GrabProperties(BackgroundColor);
					break;
				case OverlayType.Line:
					// Value is numeric on the Y axis, and also on the X axis of an XY-style chart;
					// otherwise an X-axis value is a category, so it is edited as a string.
					if (Component.Axis == AxisType.Y)
						AddProperty(this, x => x.DoubleValue, Categories.Config, new DisplayNameAttribute("Value"), new DescriptionAttribute(Resources.Ddr.Resources.DvOverlayValue));
					else if (IsXYChart(_parent))
						AddProperty(this, x => x.DoubleValue, Categories.Config, new DisplayNameAttribute("Value"), new DescriptionAttribute(Resources.Ddr.Resources.DvOverlayValue));
					else
						AddProperty(this, x => x.StringValue, Categories.Config, new DisplayNameAttribute("Value"), new DescriptionAttribute(Resources.Ddr.Resources.DvOverlayValue));
					AddProperty(this, x => x.Axis, Categories.Config, new DescriptionAttribute(Resources.Ddr.Resources.ResourceManager.GetString("DvOverlayAxis")));
					InitFieldProp(component);
					InitProperties(component, new string[] { "AggregateType", "LegendLabel", "DetailLevel" });
					break;
				case OverlayType.ExponentialTrendline:
					InitFieldProp(component);
					InitProperties(component, new string[] { "Order", "BackwardForecastPeriod", "ForwardForecastPeriod", "LegendLabel", "DetailLevel" });
					break;
				case OverlayType.PolynomialTrendline:
					InitFieldProp(component);
					InitProperties(component, new string[] { "Intercept", "Order", "BackwardForecastPeriod", "ForwardForecastPeriod", "LegendLabel", "DetailLevel" });
					break;
				case OverlayType.LinearTrendline:
				case OverlayType.LogarithmicTrendline:
					InitFieldProp(component);
					InitProperties(component, new string[] { "Intercept", "BackwardForecastPeriod", "ForwardForecastPeriod", "LegendLabel", "DetailLevel" });
					break;
				case OverlayType.MovingAverage:
				case OverlayType.MovingSum:
				case OverlayType.MovingMax:
				case OverlayType.MovingMin:
				case OverlayType.MovingStDev:
					InitFieldProp(component);
					InitProperties(component, new string[] { "Period", "LegendLabel", "DetailLevel" });
					break;
				case OverlayType.ExponentialAverage:
				case OverlayType.ExponentialSmoothing:
					InitFieldProp(component);
					InitProperties(component, new string[] { "BackwardForecastPeriod", "ForwardForecastPeriod", "LegendLabel", "DetailLevel" });
					break;
			}
		}
		void InitProperties(Overlay component, string[] names)
		{
			// Adds each property by name, with its description looked up as "DvOverlay" plus that
			// name, for example "DvOverlayPeriod".
			names.ForEach(x => AddProperty(component, x, null, null, Categories.Config, new DescriptionAttribute(Resources.Ddr.Resources.ResourceManager.GetString("DvOverlay" + x))));
		}

		void InitFieldProp(Overlay component)
		{
			AddProperty(component, x => x.Field, Categories.Config, new DescriptionAttribute(Resources.Ddr.Resources.ResourceManager.GetString("DvOverlayFieldName")), new TypeConverterAttribute(typeof(DvChartOverlayFieldConverter)));
		}
		public override string ToString()
		{
			return Name;
		}
		/// <summary>
		/// True only for the six XY-style chart types with no category fields and exactly two field
		/// items in the first value encoding, for example an XY plot whose Values[0] holds two
		/// fields.
		/// </summary>
		public bool IsXYChart(Plot plot)
		{
			if (plot.PlotChartType == PlotChartType.XY
				|| plot.PlotChartType == PlotChartType.Bubble
				|| plot.PlotChartType == PlotChartType.OHLCCandlestick
				|| plot.PlotChartType == PlotChartType.OHLCStick
				|| plot.PlotChartType == PlotChartType.HLCCandlestick
				|| plot.PlotChartType == PlotChartType.HLCStick)
			{
				// The Count check guards the Values[0] index that follows.
				if (plot.Encodings.Category.GetFieldItems().Count() == 0 && plot.Encodings.Values.Count > 0)
				{
					if (plot.Encodings.Values[0].GetFieldItems().Count() == 2)
						return true;
				}
			}
			return false;
		}
		#endregion
	}

	internal sealed class OverlayCollectionEditor : GrapeCity.QuaveRen.Design.DdrDesigner.UITypeEditors.CollectionTypeEditor
	{
		public OverlayCollectionEditor(Type type)
			: base(type)
		{
		}

		/// <summary>
		/// Shows the overlay's name in the collection list; a value that is not an OverlayDesigner
		/// shows null.
		/// </summary>
		protected override string GetDisplayText(object value)
		{
			return (value as OverlayDesigner)?.Component.Name;
		}
	}
}
