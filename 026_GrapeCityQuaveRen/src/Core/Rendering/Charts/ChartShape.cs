/*
 * Serves as a base for chart shapes that render onto a ProjectedDeviceBase, optionally tied to a
 * mouse handler and item index. Subclasses supply RenderTo. For a shape with a handler, Draw
 * flushes the device before drawing and registers the item afterwards.
 */
using GrapeCity.QuaveRen.Rendering.Components.Chart;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal abstract class ChartShape
	{
		#region Private fields

		private MouseHandler mouseHandler;
		/// <summary>
		/// Stays -1 for shapes built with the protected constructor until ItemIndex is set.
		/// </summary>
		private int itemIndex = -1;

		#endregion Private fields

        #region Constructors

		protected ChartShape()
		{
		}

		internal ChartShape(int itemIndex, MouseHandler mouseHandler)
		{
			this.itemIndex = itemIndex;
			this.mouseHandler = mouseHandler;
        }

		#endregion Constructors

        #region Public members

        internal int ItemIndex
        {
			get { return this.itemIndex; }
			set { this.itemIndex = value; }
		}

        internal MouseHandler MouseHandler
        {
			get { return this.mouseHandler; }
			set { this.mouseHandler = value; }
		}

        internal virtual void Draw(ProjectedDeviceBase d)
        {
            if (this.MouseHandler != null)
                d.Flush();
            this.RenderTo(d);
            if (this.MouseHandler != null)
                d.RenderItem(this.MouseHandler, this.ItemIndex);
        }

        protected abstract void RenderTo(ProjectedDeviceBase device);
        #endregion Public members

		public virtual float GetVerticalPosition()
		{
			return 0.0f;
		}
	}
}
