/*
 * A data series made of point views, a label provider, a marker and a style binding, owned by at
 * most one chart layer. To draw a point, the code looks in Presentation for a style bound to that
 * index and falls back to the series Style when there is none. It then takes the stroke or the
 * fitted backdrop from that style. Owner is set and cleared by the series collection the series is
 * added to.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Graphics;

namespace GrapeCity.QuaveRen.Chart.Rendering{
    internal class DataSeries : ElementBase
    {
        public DataSeries() { }
        public DataSeries(IAxisValues axisValues) {
            // This constructor starts the series with one view built from the given axis values.
            // The parameterless one starts with no views.
            _points.Add(new SeriesView(axisValues));
        }
        #region Fields

        IMouseHandler __mouseHandler;
        SeriesViewCollection _points = new SeriesViewCollection();
        IAxisValues[] _pointArray;
        DefaultLabelBindings _seriesStyle = new DefaultLabelBindings();
        IValueProvider _chartType = new DefaultValueFormatter();
        bool _Visible = true;
        bool _Selected = false;
        string _legendText;
        ChartLayer _Chart;
        #endregion

        public IMouseHandler MouseHandler
        {
            get { return __mouseHandler; }
            set { __mouseHandler = value; }
        }

        public bool Enabled {
			// Enabled has its own flag. Visible is separate and reads and writes the style's flag.
			get { return _Visible; }
			set { _Visible = value; }
		}
		public SeriesViewCollection Points {
			get { return _points; }
		}
		public IAxisValues[] PointArray {
			get { return _pointArray; }
			set { _pointArray = value; }
		}
		public SeriesView FirstPoint {
			// Reads index 0, so it expects the series to have at least one view.
			get {return _points[0];}
		}
        public int MinimumValue {
			get{
				// Views holding 5, 3 and 8 values give 3. With no views the result is 0 rather
				// than Int32.MaxValue.
				if (Points.Count == 0) {
				    return 0;
				}
				int min = Int32.MaxValue;
				foreach (SeriesView view in Points) {
                     min = Math.Min (min, view.Count);
                }
				return min;
			}
		}
		public LegendMarker Marker {
			get {
				return _seriesStyle.Descriptor;
			}
			set {
				_seriesStyle.Descriptor = value;
			}
		}
		public DefaultLabelBindings Presentation {
			get {
				return _seriesStyle;
			}
		}
        public IValueProvider Labels
        {
            get { return _chartType; }
            set { _chartType = value; }
        }
        public ElementStyle Style
        {
            get { return _seriesStyle.Binding; }
            set { _seriesStyle.Binding = value; }
        }
		public bool Visible {
			get {
				// Style must not be null here or in Caption, or a NullReferenceException follows.
				return Style.Visible;
			}
			set {
				Style.Visible = value;
			}
		}
		public bool IsSelected {
			get {
				return _Selected;
			}
			set {
				_Selected = value;
			}
		}
		public string Key {
			get {
				return _legendText;
			}
			set {
				_legendText = value;
			}
		}
		public string Caption {
			get {
				return Style.Name;
			}
			set {
				Style.Name = value;
			}
		}
		internal ChartLayer Owner {
			get {
				return _Chart;
			}
			set {
				_Chart = value;
			}
		}

		public Line GetLine (int index)
		{
			ElementStyle style = Style;
			// The style bound to this index is used when there is one, otherwise the series style.
			// A style that is not a BorderStyle2 gives null.
			if (Presentation != null && Presentation.HasBinding(index)) {
				style = Presentation[index].bacr;
			}

			BorderStyle2 border = style as BorderStyle2;
			if (border != null && border.Stroke != null) {
				return border.Stroke;
			}
			return null;
		}

		public Backdrop GetBackdrop (int index, RectangleF bounds, bool invertedY)
		{
			ElementStyle style = Style;
			if (Presentation != null && Presentation.HasBinding(index)) {
				style = Presentation[index].bacr;
			}

			BorderStyle2 border = style as BorderStyle2;
			if (border == null || border.Fill == null) {
				return null;
			}

			Backdrop backdrop = border.Fill.Backdrop;
			if (backdrop != null)
			{
				// The backdrop is set to the given orientation and fitted to the given rectangle
				// before it is returned.
				backdrop.InvertedY = invertedY;
				backdrop.FitToRectangle (bounds);
			}
			return backdrop;
		}
	}
}
