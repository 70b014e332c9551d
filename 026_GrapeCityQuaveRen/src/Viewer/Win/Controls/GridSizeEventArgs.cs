/*
 * Carries a new grid size as an event argument that is set once in the constructor and read
 * through NewGridSize.
 */
using System;
using System.ComponentModel;
using System.Drawing;

namespace GrapeCity.QuaveRen.Viewer.Win.Controls
{
	[ToolboxItem(false)]
	internal class GridSizeEventArgs : EventArgs
	{
		private readonly Size _newGridSize;

		public GridSizeEventArgs(Size newGridSize)
		{
			_newGridSize = newGridSize;
		}

		public Size NewGridSize
		{
			get { return _newGridSize; }
		}
	}
}
