using System;
using System.Drawing;
using System.Drawing.Drawing2D;

using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Graphics.DrawingAttributes;
using GrapeCity.QuaveRen.Chart.Graphics.Primitives;
using GrapeCity.QuaveRen.Chart.Axes;
using GrapeCity.QuaveRen.Chart.Graphics.Shapes;

namespace GrapeCity.QuaveRen.Chart.Core.Objects
{
	/// <summary>
	/// Marker drawn at a data point.
	/// </summary>
    internal class Marker : ControlDrawAndMouseCallback
	{
		#region markerType definition

		/// <summary>
		/// Set of available markers of current series.
		/// For Scatter charts this is used as a point marker.
		/// For Line/Area chart this is used as a line joint marker.
		/// </summary>
		internal enum MarkerType {
			/// <summary>
			/// No marker will be drawn.
			/// </summary>
			None        = 0,

			/// <summary>
			/// Point
			/// </summary>
			Point        = 1,

			/// <summary>
			/// Square
			/// </summary>
			Square       = 2,

			/// <summary>
			/// Circle
			/// </summary>
			Circle       = 3,

			/// <summary>
			/// Triangle
			/// </summary>
			Triangle     = 4,

			/// <summary>
			/// Invered triangle
			/// </summary>
			InvTriangle  = 5,

			/// <summary>
			/// Diamond
			/// </summary>
			Diamond      = 6,

			/// <summary>
			/// Pyramid
			/// </summary>
			Pyramid      = 7,
			
			/// <summary>
			/// Cross (with rotation angle=Symbol.Angle)
			/// </summary>
			Cross        = 8
		}

		#endregion

		private bool		visible = false;
		private MarkerType	markerType;
		/// <summary>
		/// Default size 5; the Size setter clamps negatives to 0, and size 0 draws no shape.
		/// </summary>
		private int			markerSize = 5;
		private Backdrop	backdrop;
		private Graphics.Line line;
		private Label		label = null;

		public Marker() {
		}

		#region Properties
		public bool Visible {
			get {
				return this.visible;
			}
			set {
				visible = value;
			}
		}
		
		public int Size {
			get {
				return this.markerSize;
			}
			set {
				if(value < 0)
					value = 0;
				this.markerSize = value;
			}
		}
		
		public MarkerType Type {
			get {
				return this.markerType;
			}
			set {
				this.markerType = value;
			}
		}

		public Backdrop Backdrop {
			get {
				return this.backdrop;
			}
			set {
				this.backdrop = value;
			}
		}

		public GrapeCity.QuaveRen.Chart.Graphics.Line Line {
			get
			{
				return this.line; 
			}
			set
			{
				this.line = value;
			}
		}

		public Label Label {
			get {
				return this.label;
			}
			set {
				this.label = value;
			}
		}

		float labelDistanceFactor = 1f;
		public float LabelDistanceFactor {
			get {
				return labelDistanceFactor;
			}
			set {
				labelDistanceFactor = value;
			}
		}
		#endregion
		/// <summary>
		/// Draws the marker and its label at the given point.
		/// </summary>
		/// <param name="device"></param>
		/// <param name="point"></param>
		/// <param name="labelText"></param>
		public void Draw( Device device, PointF point, String labelText) {
			if(!this.Visible)
				return;

			// The pushed mode is popped at the end. An invisible marker returns before the push,
			// so the stack stays balanced.
			device.PushAntiAliasingMode( aaMode);

			//Skip drawing if marker size is 0 or marker style is None
			if (markerType != MarkerType.None && markerSize > 0)
			{
				// Without a fill or an outline there is nothing to draw, so no shape is made.
				if (this.Backdrop != null || Line != null)
				{
					MarkerShape markerShape = new MarkerShape(markerType, point, Size);
					
					if(line!=null)
					{
						markerShape.LineStyle = line; 
					}

					if(this.Backdrop!=null)
					{
						// need to calculate the rect that covers Marker
						RectangleF boundingRect = new RectangleF(point, SizeF.Empty);
						// The backdrop is fitted to a square centred on the point. For example,
						// size 10 gives a 10 by 10 square around the point.
						boundingRect.Inflate( markerSize / 2.0f, markerSize / 2.0f);
						this.Backdrop.GraphicsBackdrop.FitToRectangle(boundingRect);
						markerShape.FillStyle = this.Backdrop.GraphicsBackdrop;
					}

					device.Draw(markerShape);
				}
			}		

			if(label!=null)
			{
				//Can't temporarily draw a label in EMF, as it doesn't maintain colors properly.
				//When strings with the same color appear in the Emf, only one is shown, but 
				//the "filled in " portion of the colors is displayed clearly yet. Perhaps this is because
				//the uniqueness of the Color.A element DAP888
				bool oldPrserveColorInfo = device.PreserveColorInfo;
				// Colour preservation is switched off only while the label draws, and then
				// restored.
				device.PreserveColorInfo = false;
				
				label.Draw(device, point, labelText, markerSize);

				device.PreserveColorInfo = oldPrserveColorInfo;
			}

			device.PopAntiAliasingMode( aaMode);
		}
	}
}
