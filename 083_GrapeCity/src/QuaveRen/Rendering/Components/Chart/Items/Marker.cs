/*
 * Per-series point marker: holds a type, size, fill, outline, label and 3D flag, and draws them at
 * a point. The drawn shape is cached in _shape and reused. The type, backdrop, line and 3D setters
 * drop the cache when the value changes, while position and size are pushed into a cached flat
 * shape on each draw. Draw renders the shape, then the optional label, passing the marker size, or
 * 0 for type None.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;
using Shape = GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shape;
using text = GrapeCity.QuaveRen.Rendering.Components.Chart.Global.StringConstants;
using SmartAssembly.Attributes;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Global;
namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Items {
	internal sealed class Marker : ControlDrawAndMouseCallback {
		[DoNotObfuscateTypeAttribute]
		internal enum MarkerType {
			None,
			Point,
			Square,
			Circle,
			Triangle,
			InvTriangle,
			Diamond,
			Pyramid,
			Cross,
			Plus
		}

		public bool Visible {
			get { return _visible; }
			set { _visible = value; }
		}
		/// <summary>
		/// Negative sizes are clamped to 0, and a size of 0 suppresses the shape.
		/// </summary>
		public float Size {
			get { return _markerSize; }
			set {
				if (value < 0) value = 0;
				_markerSize = value;
			}
		}
		public MarkerType Type {
			get { return _markerType; }
			set {
				if (_markerType != value) {
					_markerType = value;
					_shape = null;
				}
			}
		}
		public Backdrop Backdrop {
			get { return _backdrop; }
			set {
				// Compared by reference, so editing the same backdrop object keeps the cached
				// shape.
				if (!object.ReferenceEquals(_backdrop, value)) {
					_backdrop = value;
					_shape = null;
				}
			}
		}
		public Line Line {
			get { return _line; }
			set {
				// Compared by reference, so editing the same line object keeps the cached shape.
				if (!object.ReferenceEquals(_line, value)) {
					_line = value;
					_shape = null;
				}
			}
		}
		public Label Label {
			get { return _label; }
			set { _label = value; }
		}
		public bool Is3D {
			get { return _is3D; }
			set {
				if (_is3D != value) {
					_is3D = value;
					_shape = null;
				}
			}
		}

		private float _markerSize = 5;
		private bool _visible;
		private MarkerType _markerType = MarkerType.None;

		private Backdrop _backdrop;
		private Line _line;
		private Label _label;
		private bool _is3D;
		private Shape _shape; // caching to avoid creation of the new objects

		/// <summary>
		/// Returns null when there is nothing to draw: type None, zero size, or neither fill nor
		/// outline. The box is centred on position with side Size; for example, position (10,10)
		/// and size 4 give (8,8)-(12,12).
		/// </summary>
		private Shape GetShape(PointF position) {
			if (_markerType == MarkerType.None || Size == 0 || (Backdrop == null && Line == null))
				return null;
			RectangleF rcMarker = new RectangleF(position, SizeF.Empty);
			rcMarker.Inflate(_markerSize / 2.0f, _markerSize / 2.0f);

            if (Backdrop != null)
				Backdrop.FitToRectangle(rcMarker);

			// A 3D square becomes a bar whose depth equals the marker size, offset by half of it
			// in z. A 3D triangle becomes a three-sided pyramid with a zero top radius. Other 3D
			// types fall through to the flat shape.
			if (_is3D) {
				// create 3D shapes
				if (_markerType == MarkerType.Square) {
					// 3D square - vertical box
					Shapes.Bar bar = _shape == null
						? new Shapes.Bar(_line, Backdrop, RectangleF.Empty)
						: _shape as Shapes.Bar;
					bar.Depth = _markerSize;
					bar.OffsetZ = bar.Depth / 2;
					bar.Bounds = rcMarker;
					_shape = bar;
				}
				else if (_markerType == MarkerType.Triangle) {
					Shapes.Pyramid3D pyr = _shape == null
						? new Pyramid3D(_line, Backdrop, RectangleF.Empty)
						: _shape as Pyramid3D;
					pyr.Bounds = rcMarker;
					// Vertex count and top radius are set only on a newly made pyramid; a cached
					// one already has them.
					if (_shape == null) {
						// precreated shape
						pyr.VertexCount = 3;
						pyr.TopRadiusFactor = 0;
						_shape = pyr;
					}
				}
			}
			// When a shape is cached, only a flat MarkerShape gets its position and size
			// refreshed. A cached 3D shape was already updated above.
			if (_shape == null) {
				// lines and 2D shapes
				MarkerShape ms = new MarkerShape(_markerType, position, Size);
				ms.LineStyle = _line; ms.FillStyle = Backdrop;
				_shape = ms;
			}
			else {
				MarkerShape ms = _shape as MarkerShape;
				if (ms != null) {
					ms.Position = position;
					ms.Size = Size;
				}
			}
			return _shape;
		}

		public void Draw(DrawingDevice device, PointF point, string labelText, LabelRenderingContext context) {
			if (Visible) {
				device.PushAntiAliasingMode(aaMode);
				Shape shape = GetShape(point);
				if (shape != null)
					device.Draw(shape);

				if (_label != null) {
					// Colour preservation is switched off only while the label draws, then
					// restored.
					bool preserve = device.PreserveColorInfo;
					device.PreserveColorInfo = false;
					_label.Draw(device, point, labelText,
						Type == MarkerType.None ? 0 : _markerSize,
						context);
					device.PreserveColorInfo = preserve;
				}
				device.PopAntiAliasingMode(aaMode);
			}
		}
	}
}
