using System.ComponentModel.Design;
using System.Runtime.CompilerServices;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart.SmartPanel
{
	/// <summary>
	///  Collection of settings for gridlines.
	/// </summary>
	internal sealed class DesignGridLines
	{
		/// <summary>
		/// This is the model grid lines object being edited, shared with the axis that owns it, so
		/// writes here show up in that axis.
		/// </summary>
		private GridLines _realGridLines;
		private ReportItem _owner;

		/// <summary>
		/// Initializes a new instance of the class and is empty.
		/// </summary>
		public DesignGridLines()
		{
			// With no owner, changes to this detached instance are never reported to the design
			// surface.
			_realGridLines = new GridLines();
		}

		public DesignGridLines(GridLines gridLines, ReportItem owner)
		{
			Initialize(gridLines, owner);
		}

		public void Initialize(GridLines realGridLines, ReportItem owner)
		{
			_realGridLines = realGridLines;
			_owner = owner;
		}

		private void RaiseComponentChanged()
		{
			// If there is no site or no change service, nothing is reported. The model is still
			// updated by the caller.
			if (_owner?.Site?.GetService(typeof(IComponentChangeService)) is IComponentChangeService ccs)
				ccs.OnComponentChanged(_owner, null, null, null);
		}

		/// <summary>Gets or sets a value that indicates whether to show/hide gridlines. </summary>
		/// <returns>A bool value indicating whether to show/hide gridlines</returns>
		public bool ShowGridLines
		{
			get => _realGridLines.ShowGridLines;
			set
			{
				var oldValue = _realGridLines.ShowGridLines;
				var newValue = value;
				// Only an actual change is applied and reported, so reassigning the current value
				// leaves the designer state untouched.
				if (oldValue != newValue)
				{
					_realGridLines.ShowGridLines = value;
					RaiseComponentChanged();
				}
			}
		}
		/// <summary>Gets or sets a value that indicates the style of the gridlines. </summary>
		/// <returns>A <see cref="Style" /> object that represents the style of the gridlines.</returns>
		public Style Style
		{
			get => _realGridLines.Style;
			set
			{
				var oldValue = _realGridLines.Style;
				var newValue = value;
				if (oldValue != newValue)
				{
					_realGridLines.Style = value;
					RaiseComponentChanged();
				}
			}
		}

		/// <summary>Adds explicit conversion from <see cref="DesignGridLines" /> to <see cref="GridLines" />.</summary>
		/// <param name="gridLines">Instance of <see cref="DesignGridLines" />.</param>
		/// <returns><see cref="GridLines" /> instance.</returns>
		public static explicit operator GridLines(DesignGridLines gridLines)
		{
			// This returns the wrapped object itself, so edits made directly on it are not
			// reported.
			return gridLines._realGridLines;
		}
	}
}
