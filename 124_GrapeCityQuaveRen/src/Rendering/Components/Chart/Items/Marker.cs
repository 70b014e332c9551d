/*
 * A single plot marker: its type, size, fill, outline, optional label and 3D flag. A shape built
 * from these settings is cached and reused across draws. Changing the type, fill, outline or 3D
 * flag discards the cache, while a new size or position updates the cached 2D shape in place. Draw
 * sets up anti-aliasing, draws the shape and then the label beside the point.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Items
{
	/// <summary>
	/// Represents a single marker on the plot.
	/// </summary>
	internal sealed class Marker : ControlDrawAndMouseCallback
	{
		internal enum MarkerType
		{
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
		#region Fields
		private bool _visible = false;
		private float _markerSize = 5.0f;
		private MarkerType _markerType = MarkerType.None;
		private Backdrop _backdrop = null;
		private Line _line = null;
		private Label _label;
		private bool _is3D = false;
		/// <summary>
		/// Cached shape. It is null until first use and after any change that alters which shape is
		/// needed or how it is styled.
		/// </summary>
		private Shape _shape;
		#endregion

		#region Class properties
		/// <summary>
		/// Gets or sets a value indicating whether a marker is visible.
		/// </summary>
		public bool Visible
		{
			get => this._visible;
			set => this._visible = value;
		}

		public float Size
		{
			get => this._markerSize;
			// Negative sizes are clamped to 0, and a size of 0 makes GetShape return null so no
			// shape is drawn. The size setter does not clear the cache because GetShape writes the
			// size into it on each call.
			set
			{
				if (value < 0)
				{
					value = 0;
				}
				this._markerSize = value;
			}
		}
		#endregion

		#region Instance properties

		/// <summary>
		/// Gets or sets the marker type.
		/// </summary>
		public MarkerType Type
		{
			get
			{
				return this._markerType;
			}
			set
			{
				if (this._markerType != value)
				{
					this._markerType = value;
					this._shape = null;
				}
			}
		}

		/// <summary>
		/// Gets or sets the displayed marker color.
		/// </summary>
		public Backdrop Backdrop
		{
			get
			{
				return this._backdrop;
			}
			set
			{
				if( this._backdrop != value )
				{
					this._backdrop = value;
					this._shape = null;
				}
			}
		}

		/// <summary>
		/// Gets or sets the displayed marker line color.
		/// </summary>
		public Graphics.Line Line
		{
			get
			{
				return this._line;
			}
			set
			{
				if( this._line != value )
				{
					this._line = value;
					this._shape = null;
				}
			}
		}

		public Label Label
		{
			get
			{
				return this._label;
			}
			// The label is drawn separately from the shape, so changing it does not clear the
			// cache.
			set
			{
				this._label = value;
			}
		}

		public bool Is3D
		{
			get
			{
				return _is3D;
			}
			set
			{
				if (this._is3D != value)
				{
					this._is3D = value;
					this._shape = null;
				}
			}
		}
		#endregion

		#region Instance methods
		#region Drawing

		private Shape GetShape(PointF position)
		{
			// Returns null when nothing could be drawn: no type, zero size, or neither fill nor
			// outline.
			if (this._markerType == MarkerType.None || this._markerSize == 0.0f ||
				(this._backdrop == null && this._line == null))
			{
				return null;
			}
			// The bounds are a square of side Size centred on the point; size 10 at (50,50) spans
			// 45 to 55 on both axes.
			RectangleF markerBounds = new RectangleF(position, SizeF.Empty);
			markerBounds.Inflate(_markerSize / 2, _markerSize / 2);
			if (this._backdrop != null)
			{
				this._backdrop.FitToRectangle(markerBounds);
			}

			// In 3D, Square becomes a bar whose depth equals the marker size, offset by half that
			// depth. Triangle becomes a three-sided pyramid with a pointed top. Both get fresh
			// bounds each call. Other types in 3D fall through to the flat marker shape.
			if (this._is3D)
			{
				if (_markerType == MarkerType.Square)
				{
					Graphics.Shapes.Bar bar = _shape == null ? new Graphics.Shapes.Bar(this.Line, Backdrop, RectangleF.Empty) : _shape as Graphics.Shapes.Bar;
					bar.Depth = _markerSize;
					bar.OffsetZ = bar.Depth / 2;
					bar.Bounds = markerBounds;
					_shape = bar;
				}
				else if (_markerType == MarkerType.Triangle)
				{
					Graphics.Shapes.Pyramid3D pyramid = this._shape == null
						? new Graphics.Shapes.Pyramid3D(Line, Backdrop, RectangleF.Empty)
						: _shape as Graphics.Shapes.Pyramid3D;
					pyramid.Bounds = markerBounds;
					// Vertex count and top radius are set only when the pyramid is first created;
					// a cached pyramid keeps them.
					if (this._shape == null)
					{
						pyramid.VertexCount = 3;
						pyramid.TopRadiusFactor = 0.0f;
						this._shape = pyramid;
					}
				}
			}
			// No 3D shape was made, so a flat MarkerShape is built with the current outline and
			// fill. A cached MarkerShape is moved and resized instead. A cached bar or pyramid is
			// not a MarkerShape and passes through unchanged.
			if (this._shape == null)
			{
				this._shape = new MarkerShape(this._markerType, position, this.Size);
				( (MarkerShape)this._shape ).LineStyle = this.Line;
				( (MarkerShape)this._shape ).FillStyle = this.Backdrop;
			}
			else
			{
				var shape = this._shape as MarkerShape;
				if (shape != null)
				{
					shape.Position = position;
					shape.Size = this.Size;
				}
			}
			return this._shape;
		}

		/// <summary>
		/// Draws the marker.
		/// </summary>
		/// <param name="device">The device.</param>
		/// <param name="point">The point.</param>
		public void Draw(DrawingDevice device, PointF point, string labelText, Items.LabelRenderingContext context)
		{
			if (!this.Visible)
			{
				return;
			}
			// The anti-aliasing push here is matched by the pop at the end, so it must stay
			// balanced on every path that draws.
			device.PushAntiAliasingMode(this.aaMode);

			Shape markerShape = this.GetShape(point);
			if (markerShape != null)
			{
				device.Draw(markerShape);
			}
			if (this._label != null)
			{
				// Colour preservation is turned off while the label draws and then restored to the
				// device's previous value.
				bool preserveColorInfo = device.PreserveColorInfo;
				device.PreserveColorInfo = false;
				// drawn relatively to symbol
				this._label.Draw(device, point, 
					labelText, 
					(this.Type != MarkerType.None) ? this._markerSize : 0,
					context);
				device.PreserveColorInfo = preserveColorInfo;
			}
			device.PopAntiAliasingMode(this.aaMode);
		}
		#endregion
		#endregion
	}
}
