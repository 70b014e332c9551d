using System;
using System.CodeDom.Compiler;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics
{
	/// <summary>
	/// Abstract class for all shapes that will be drawn to a form.
	/// Each shape has a mouse handler assigned which handles anything that happens later.
	/// </summary>
	internal abstract class Shape
	{
		/// <summary>
		/// -1 means no index was assigned.
		/// </summary>
		int itemIndex = -1; //Index in current context (e.g. containing line)
		IMouseHandler mouseHandler;

		/// <summary>
		/// Subclasses draw here; Draw wraps this call with handler registration.
		/// </summary>
		protected abstract void DrawInternal(DrawingDevice device);

		internal int ItemIndex
		{
			get {return itemIndex;}
			set {itemIndex = value;}
		}

		internal IMouseHandler MouseHandler
		{
			get {return mouseHandler;}

			set {mouseHandler = value;}
		}

		/// <summary>
		/// Draws shape to the form.
		/// </summary>
		internal virtual void Draw( DrawingDevice device )
		{
			// tell device that handlers must be registered for related graphics
			if (MouseHandler != null)
			{
				// Start and end calls are paired only when a handler exists, so everything drawn
				// in between is tied to that handler and ItemIndex.
				device.RegisteredDrawStart();
			}

			// draw to device
			DrawInternal(device);

			// tell device that we are finished drawing shape (and related childs)
			if (MouseHandler != null)
			{
				device.RegisteredDrawEnd(MouseHandler, ItemIndex);
			}
		}

		protected Shape(){}

		internal Shape(int itemIndex, IMouseHandler mouseHandler)
		{
			this.itemIndex = itemIndex;
			this.mouseHandler = mouseHandler;
		}

		/// <summary>
		/// Get the vertical position of the shape.
		/// </summary>
		public virtual float GetVerticalPosition()
		{
			// Base shapes report 0; subclasses override when they have a position.
			return 0;
		}
	}
}
