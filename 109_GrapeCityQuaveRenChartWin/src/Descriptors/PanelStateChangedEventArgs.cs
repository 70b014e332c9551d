using System;
using System.ComponentModel.Design;
using GrapeCity.QuaveRen.Chart.Win.Designer.Controls;

namespace GrapeCity.QuaveRen.Chart.Win.Descriptors
{
	/// <summary>
	/// Event args raised when a panel collapses or expands
	/// </summary>
	internal class PanelStateChangedEventArgs : EventArgs
	{
		private YaPanel panel;

		/// <summary>
		/// Constructor for expandable panel event args
		/// </summary>
		/// <param name="panel">Panel that raised the event</param>
		public PanelStateChangedEventArgs(YaPanel panel)
		{
			this.panel = panel;
		}

		/// <summary>
		/// Gets the panel that raised the event
		/// </summary>
		public YaPanel Panel => panel;
		/// <summary>
		/// Read at access time from the panel, not stored, so it reflects the state at the moment
		/// it is read.
		/// </summary>
		public PanelState CurrentState => panel.PanelState;
	}
}
