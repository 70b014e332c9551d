/*
 * Base for drawable shapes. Draw runs each subclass's DrawInternal, and when a mouse handler is
 * set it brackets that call with the device's RegisteredDrawStart and RegisteredDrawEnd, passing
 * the handler and ItemIndex at the end.
 */
namespace GrapeCity.QuaveRen.Chart.Graphics.Shapes
{
	internal abstract class Shape
	{
		/// <summary>
		/// Stays -1 unless the constructor or the ItemIndex property sets an index.
		/// </summary>
		private int itemIndex = -1;
		private IMouseHandler mouseHandler;

		internal int ItemIndex
		{
			get => itemIndex;
            set => itemIndex = value;
        }

		internal IMouseHandler MouseHandler
		{
			get => mouseHandler;
            set => mouseHandler = value;
        }

		internal virtual void Draw(Device d)
		{
			if (MouseHandler != null)
			{
				d.RegisteredDrawStart();
			}

			DrawInternal(d);

			if (MouseHandler != null)
			{
				d.RegisteredDrawEnd(MouseHandler, ItemIndex);
			}
		}

		protected abstract void DrawInternal(Device device);

		protected Shape()
        {
        }

		internal Shape(int itemIndex, IMouseHandler mouseHandler)
		{
			this.itemIndex = itemIndex;
			this.mouseHandler = mouseHandler;
		}

		public virtual float GetVerticalPosition()
		{
			return 0; // by default shape is not bound to any special vertical position, so just locate it near the z = 0;
		}
	}
}
