using GrapeCity.QuaveRen.Chart.Graphics;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	/// <summary>
	/// Base of an element that is drawn together with its mouse handler. 
	/// </summary>
	internal abstract class ChartItem 
	{
		/// <summary>
		/// The id stays -1 unless a constructor or the Id setter gives another.
		/// </summary>
		private int id = -1;
		private IMouseHandler item;
		
		protected ChartItem() {}

		internal ChartItem(int id, IMouseHandler item)
		{
			this.id = id;
			this.item = item;
		}
		
		/// <summary>
		/// An ID passed along with the mouse handler.
		/// </summary>
		internal int Id 
		{
			get 
			{
				return id;
			}
			set
			{
                id = value;
			}
		}
		
		/// <summary>
		/// The mouse handler associated with the element.
		/// </summary>
		internal IMouseHandler Item
		{
			get 
			{
				return item;
			}
			set
			{
				item = value;
			}
		}

		protected abstract void Render(ChartRendererBase renderer);

		/// <summary>
		/// Without a mouse handler the element only renders. With one, the viewport is reset before
		/// rendering, and the handler is registered with Id after drawing.
		/// </summary>
		internal virtual void Draw(ChartRendererBase renderer)
		{
			if (Item != null) 
			{
				renderer.ResetViewport();
			}
			this.Render(renderer);
			if (Item != null) 
			{
				renderer.DrawHandler(Item, Id);
			}
		}
		
		public virtual float GetBottom()
		{
			return 0;
		}
	}
}
