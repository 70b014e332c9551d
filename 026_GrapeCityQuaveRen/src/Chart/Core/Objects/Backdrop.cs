/*
 * Draws a fill, taken from a graphics backdrop, over the object's bounding rectangle. The fill is
 * also fitted to that rectangle whenever bounds are set. When a control mouse handler is attached,
 * the drawn area is registered so that handler receives its mouse input.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Graphics.Shapes;
using ShapeBackdrop = GrapeCity.QuaveRen.Chart.Graphics.Backdrop;
using Rectangle = GrapeCity.QuaveRen.Chart.Graphics.Shapes.Rectangle;

namespace GrapeCity.QuaveRen.Chart.Core.Objects
{
	internal sealed class Backdrop : Drawable, ICloneable
	{
		#region backdrop
		ShapeBackdrop backdrop;
		/// <summary>
		/// Gets or sets the backdrop.
		/// </summary>
		public ShapeBackdrop GraphicsBackdrop
		{
			get { return backdrop; }
			set { backdrop = value; }
		}

		#endregion

		#region Constructors

		private Backdrop()
		{
		}

		public Backdrop(ShapeBackdrop backdrop)
		{
			this.GraphicsBackdrop = backdrop; 
		}
		#endregion

		#region Drawable Implementation

		public override void Prepare(Device device)
		{
		}

		protected override void draw(Device device)
		{
			// Skips drawing when there is no backdrop or when a picture style has no picture to
			// show.
			if (backdrop == null || backdrop.Style == BackdropStyle.Picture && backdrop.GraphicsPicture == null)
				return;
			if (ControlMouseHandler != null)
				device.RegisteredDrawStart();
			device.Draw(new Rectangle(null, backdrop, boundRect.X, boundRect.Y, boundRect.Width, boundRect.Height));
			if (ControlMouseHandler != null)
				device.RegisteredDrawEnd(ControlMouseHandler);
		}

		public override void SetBoundRect(Device device, RectangleF rc)
		{
			base.SetBoundRect(device, rc);
			// Needs a non-null backdrop, which is fitted to the new bounds.
			backdrop.FitToRectangle(boundRect);
		}

		#endregion

		public object Clone()
		{
			// A shallow copy: the clone shares the same graphics backdrop object with the
			// original.
			return MemberwiseClone();
		}
	}
}
