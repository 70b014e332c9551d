#region Using directives
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Graphics.Extensions;

using System.Drawing;

#endregion

namespace GrapeCity.QuaveRen.Chart.Core.Objects
{
	/// <summary>Reprezent object that do not support two step drawing</summary>
	internal abstract class Drawable : ControlDrawAndMouseCallback
	{
		public bool Visible = true;
		protected RectangleF boundRect = new RectangleF(0, 0, 0, 0);
		/// <summary>Gets the bounding rectangle</summary>
		public RectangleF BoundRect
		{
			// Starts as an empty rectangle at 0,0 until SetBoundRect is called.
			get{return boundRect;}
		}

		/// <summary>Do some calculations and assignments to the graphics context.</summary>
		public abstract void Prepare(Device device);

		/// <summary>override drawing for object derived from this</summary>
		protected virtual void PreparePlaneSettings(Device device)
		{
		}

		/// <summary>
		/// Really draw object: prepare plane settings, invoke pre draw and 
		/// post draw events and draw itself
		/// </summary>
		public void DrawAll(Device device)
		{
			// Plane settings are applied before the PreDraw handlers run, so those handlers draw
			// on the object's own plane.
			PreparePlaneSettings(device);
			OnPreDraw(device);

			draw(device);

			OnPostDraw(device);
		}

		/// <summary>Draw object to virtual canvas</summary>
		protected abstract void draw(Device device);

		/// <summary>Sets the bounding rectangle.</summary>
		/// <param name="device">Device</param>
		/// <param name="rc">rectangle</param>
		public virtual void SetBoundRect(Device device, RectangleF rc)
		{
			boundRect =rc;
		}

	}

}
