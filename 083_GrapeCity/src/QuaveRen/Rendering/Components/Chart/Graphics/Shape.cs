using System.Drawing;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics
{
	/// <summary>
	/// A base class that represents an arbitrary figure can be drawn with either 
	/// 2d or 3d drawing device.
	/// </summary>
	internal abstract class Shape
	{
		private int itemIndex = -1;
		private IMouseHandler mouseHandler;

		protected Shape()
		{
		}

		internal Shape(int itemIndex, IMouseHandler mouseHandler)
		{
			this.itemIndex = itemIndex;
			this.mouseHandler = mouseHandler;
		}

		internal int ItemIndex
		{
			get { return itemIndex; }
			set { itemIndex = value; }
		}

		internal IMouseHandler MouseHandler
		{
			get { return mouseHandler; }
			set { mouseHandler = value; }
		}

		/// <summary>
		/// This function will only be called when shape should be drawn
		/// in 2d mode.
		/// </summary>
		/// <param name="d">A 2d graphics device object.</param>
		internal virtual void Draw(DrawingDevice d)
		{
			if (MouseHandler != null)
				d.RegisteredDrawStart();
				DrawInternal(d);
			if (MouseHandler != null)
				d.RegisteredDrawEnd(MouseHandler, ItemIndex);
		}

		/// <summary>
		/// This function should be overloaded for all shapes. Most often it
		/// calls one or several methods of the device object to give it.
		/// </summary>
		/// <param name="device">A device object.</param>
		protected abstract void DrawInternal(DrawingDevice device);


		public virtual float GetVerticalPosition() { return 0; }
	}
}
