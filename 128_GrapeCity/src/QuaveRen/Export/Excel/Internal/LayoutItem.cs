using System;
using System.Drawing;

namespace GrapeCity.QuaveRen.Export.Excel.Internal
{
	/// <summary>
	/// Represents an abstract base class for a page item.
	/// </summary>
	abstract internal class LayoutItem
	{
		#region constructors and destructors

		/// <summary>
		/// Initializes an instance of <c>LayoutItem</c>.
		/// </summary>
		/// <param name="bounds">The bounds.</param>
		/// <param name="styleContext">Arbitrary style information allowing
		/// to reproduce the visual formatting in external systems.</param>
		public LayoutItem(
			System.Drawing.RectangleF bounds,
			RenderContext styleContext)
		{
			// Only this overload rejects a null context; the ItemStyle overload takes a struct, so
			// there is nothing to check.
			if (styleContext == null) {
				throw new System.ArgumentNullException("styleContext");
			}

			this.bounds = bounds;
			this.style = new ItemStyle(styleContext);
		}

		public LayoutItem(System.Drawing.RectangleF bounds,
			ItemStyle styleContext)
		{
			this.bounds = bounds;
			// Copies the style, including its HasStyle flag, so an empty style stays marked as not
			// explicitly defined.
			this.style = new ItemStyle(styleContext);
		}

		#endregion

		#region private fields

		/// <summary>
		/// Stores the bounds of the page item.
		/// </summary>
		protected System.Drawing.RectangleF bounds;

		/// <summary>
		/// Stores the visual formatting of the page item.
		/// </summary>
		protected ItemStyle style;

		#endregion

		#region public properties

		/// <summary>
		/// Gets or sets the bounds of the page item. All values are given in inches.
		/// </summary>
		public RectangleF Bounds {
			get { return bounds; }
			set { bounds = value; }
		}

		/// <summary>
		/// Gets or sets the visual formatting of this page item.
		/// </summary>
		public ItemStyle Style {
			get { return style; }
			set { style = value; }
		}

		public Border Border
		{
			get { return border; }
			set { border = value; }
		}

		protected Border border;
		#endregion

		#region methods

		public abstract bool IsTextRecord { get; }
		public abstract bool IsBackColor { get; }
		public abstract bool IsOverlapPermitted { get; }

		/// <summary>
		/// Row and column arguments are spreadsheet cell indexes, while Bounds is given in inches.
		/// </summary>
		public abstract void Render(GrapeCity.SpreadBuilder.DDSheet sheet, int xlStartRow, int xlStartCol, int xlEndRow, int xlEndCol, bool useCellMerging);

		public abstract void RenderStyle(ExcelCell cell);

		internal LayoutRow parentRow;
		internal LayoutColumn parentColumn;
		/// <summary>
		/// Field initializer; every constructor starts with merging not forced.
		/// </summary>
		internal bool ForceMergeCell = false;
		#endregion
	}
}
