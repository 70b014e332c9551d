namespace GrapeCity.QuaveRen.Chart.Win.Descriptors
{
	/// <summary>
	/// Event args for size changed event of size selector.
	/// </summary>
	[global::System.ComponentModel.ToolboxItem(false)]
	internal class GridSizeEventArgs : System.EventArgs
	{
		private System.Drawing.Size size;

		/// <summary>
		/// Width is the column count, Height the row count, at raise time.
		/// </summary>
		public System.Drawing.Size Size => size;

		public GridSizeEventArgs(System.Drawing.Size c)
		{
			size = c;
		}
	}
}
