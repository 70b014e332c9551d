using System;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Chart.Win.Support
{
	/// <summary>
	/// Represents state-change event data for the YaPanel.PanelStateChanged event.
	/// </summary>
	internal class PanelStateEventArgs : EventArgs
	{
		#region Attributes.
		private QuaveRen.Chart.Win.Designer.Controls.YaPanel panel;
		#endregion//Attributes.
		#region Constructors.
		/// <summary>
		/// Initializes a new instance of <see cref="PanelStateEventArgs"/> class.
		/// </summary>
		/// <param name="panel">
		/// A <see cref="QuaveRen.Chart.Win.Designer.Controls.YaPanel"/> instance that has raised the PanelStateChanged event.
		/// </param>
		public PanelStateEventArgs(QuaveRen.Chart.Win.Designer.Controls.YaPanel panel)
		{
			// The state is not copied; State reads it from the panel when accessed.
			this.panel = panel;
		}

		#endregion//Constructors.
		#region Public Properties.

		/// <summary>
		/// Gets panel that has raised event.
		/// </summary>
		public QuaveRen.Chart.Win.Designer.Controls.YaPanel Panel
		{
			get
			{
				return panel;
			}
		}

		/// <summary>
		/// Gets panel state (expanded, collapsed) of a <see cref="Panel"/>.
		/// </summary>
		public QuaveRen.Chart.Win.Designer.Controls.PanelState State
		{
			get
			{
				// Reflects the panel's state at the time of reading, which may differ from the
				// state when the event was raised if a handler changes it.
				return panel.PanelState;
			}
		}
		#endregion//Public Properties.
	}
}
