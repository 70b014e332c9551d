/*
 * Builds and draws one legend marker at a point. LegendMarker holds the style settings and lazily
 * builds a ChartShape, which it caches in _marker until Type, Backdrop, Line or Is3D is set to a
 * different value. Draw applies anti-aliasing and gets the shape from getMarkerObj. It draws that
 * shape, then draws the optional label with PreserveColor2 switched off. In 3D mode squares become
 * Box3D and triangles PyramidShape, while other types use a MarkerShape2 drawn from a centre and
 * size.
 */
using GrapeCity.QuaveRen.Drawing;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using GrapeCity.QuaveRen.Core.Drawing;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal sealed class LegendMarker : MouseHandledObject
	{
		#region declarations
		// private members 
		private bool _visible;
		private MarkerType _type;
		/// <summary>
		/// Marker width in drawing units. The setter clamps negatives to 0, and a size of 0 makes
		/// getMarkerObj return null.
		/// </summary>
		private float _size = 5.0f;

		private Backdrop2 _backdrop;
		private StrokeStyle _line;

		private ChartShape _marker = null;

		private ChartLabel _label;

		private bool _is3D = false;
		#endregion
		// public properties

		public bool Visible
		{
			get {return _visible;}
			set {_visible = value;}
		}

		public float Size
		{
			get {return _size;}
			set {_size = (value < 0 ? 0 : value);}
		}

		public MarkerType Type
		{
			get {return _type;}
			set
			{
				if (_type != value)
				{
					// Clearing the cache makes getMarkerObj build a new shape of the right kind on
					// the next draw; the other style setters below do the same.
					_marker = null;
				}
				_type = value;
			}
		}

		public Backdrop2 Backdrop
		{
			get {return _backdrop;}
			set
			{
				if (_backdrop != value)
				{
					_marker =null;
				}
				_backdrop = value;
			}
		}

		public StrokeStyle Line
		{
			get {return _line;}
			set
			{
				if (_line != value)
				{
					_marker = null;
				}
				_line = value;
			}
		}

		public ChartLabel Label
		{
			get {return _label;}
			set {_label = value;}
		}

		public bool Is3D
		{
			get {return _is3D;}
			set
			{
				if (_is3D != value)
				{
					_marker = null;
				}
                _is3D = value;
			}
		}

		/// <summary>
		/// Returns null for None, for a zero Size, or when neither fill nor line is set. Otherwise
		/// it centres a square of side Size on the position: position (10,10) with Size 5 gives a
		/// rectangle from (7.5,7.5) to (12.5,12.5).
		/// </summary>
		private ChartShape getMarkerObj (PointF position)
		{
			switch (Type)
			{
				case MarkerType.None:
					return null;

				default:
					if (Size != 0f && (Backdrop != null || Line != null))
					{
						var rcPosition = new RectangleF(position, SizeF.Empty);
						rcPosition.Inflate(Size / 2, Size / 2);
						if (Backdrop != null)
							Backdrop.FitToRectangle(rcPosition);
						if (_is3D)
						{
							if (this.Type == MarkerType.Square)
							{
							    // Depth follows Size and OffsetZ is half of it, so Size 5 gives
							    // Depth 5 and OffsetZ 2.5. Bounds are refreshed on every call
							    // because the position changes.
							    var sqObj = _marker == null ? new Box3D(Line, Backdrop, RectangleF.Empty) : _marker as Box3D;
							    sqObj.Depth = Size;
							    sqObj.OffsetZ = sqObj.Depth/2;
							    sqObj.Bounds = rcPosition;
							    _marker = sqObj;
							}
							else if (this.Type == MarkerType.Triangle)
							{
							    var tObj = _marker == null ? new PyramidShape(Line, Backdrop, RectangleF.Empty) : _marker as PyramidShape;
							    tObj.Bounds = rcPosition;
							    // Vertex count and top radius are set only when the pyramid is
							    // first built. A cached pyramid only gets new bounds.
							    if (_marker == null)
							    {
							        tObj.VertexCount = 3;
							        tObj.TopRadiusFactor = 0;
							        _marker = tObj;
							    }
							}
						}
						// Reached in 2D mode and for 3D types other than Square and Triangle. A
						// cached MarkerShape2 only has its position and size refreshed, because
						// changing the type, fill, line or 3D mode already cleared the cache.
						if (_marker == null)
						{
							_marker = new MarkerShape2(Type, position, Size);
							(_marker as MarkerShape2).LineStyle = Line;
							(_marker as MarkerShape2).FillStyle = Backdrop;
						}
						else
						{
							var ccObj = _marker as MarkerShape2;
							if (ccObj != null)
							{
								ccObj.Position = position;
								ccObj.Size = Size;
							}
						}
						return _marker;
					}
					return null;
			}
		}

		public void Draw (ProjectedDeviceBase device, PointF point, string labelText, LabelLayout context)
		{
			if (Visible)
			{
				device.SetAntiAlias(AAMode);
				var drawObject = getMarkerObj(point);
				if (drawObject != null) device.Draw(drawObject);
				if (_label != null)
				{
					// PreserveColor2 is switched off only around the label and then restored, so
					// later drawing sees the device's own setting.
					var oldPreserveColor = device.PreserveColor2;
					device.PreserveColor2 = false;
					// The label gets the marker size as an offset only when a marker type is set;
					// with None it gets 0.
					_label.Draw(device, point, labelText, Type != MarkerType.None? Size : 0, context);
					device.PreserveColor2 = oldPreserveColor;
				}
				device.SetAntiAliasSmoothing(AAMode);
			}
		}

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
			Plus,
			// Compared by SeriesPointStyleProvider (a scatter point with no marker of its own).
			Default
		};

	}
}
