/*
 * Holds the viewport snapshot the panel computes during measure: the unscaled viewport rectangle
 * and the item index ranges of the visible band and the wider preview band, which the panel's
 * Refresh resets to -1.
 */
using System.ComponentModel;
using System.Windows;

namespace C1.WPF.SpreadSheet
{
	internal class C1ListViewerViewport : INotifyPropertyChanged
	{
		#region Constructor

		internal C1ListViewerViewport(C1ListViewerPanel panel)
		{
			_panel = panel;
		}

		#endregion

		#region Fields

		/// <summary>
		/// Reference to the owning panel, set once at construction.
		/// </summary>
		C1ListViewerPanel _panel;

		#endregion

		#region Properties

		/// <summary>
		/// VIewport dimension
		/// </summary>
		public Rect Dimensions
		{
			get;
			internal set;
		}

		public int StartPosition { get; internal set; }
		public int EndPosition { get; internal set; }

		public int FirstVisibleItem { get; internal set; }
		public int LastVisibleItem { get; internal set; }

		#endregion

		#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged;

		protected void RaisePropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}

		#endregion
	}
}
