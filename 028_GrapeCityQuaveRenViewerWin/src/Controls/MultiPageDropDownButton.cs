/*
 * Shows a toolstrip dropdown button whose dropdown is a MultiPageDropdown grid picker, and
 * re-raises that picker's GridSizeSelected event as its own. Each time the dropdown is about to
 * show, the button picks mouse or touch values for the dropdown's bounds, cell size and cell
 * spacing, depending on whether the current mouse event came from touch. The static sizes are
 * computed once, when the type is initialized, from the DPI scaling in effect at that moment.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Viewer.Win.Behaviors;
using GrapeCity.QuaveRen.Viewer.Win.Internal;
using DpiScaling = GrapeCity.QuaveRen.Viewer.Win.Internal.u;

namespace GrapeCity.QuaveRen.Viewer.Win.Controls
{
	/// <summary>
	/// Represents a <see cref="ToolStripDropDownButton"/> with grid drop down to be used in multiple page viewer mode.
	/// </summary>
	internal class MultiPageDropDownButton : ToolStripDropDownButton
	{
		private MultiPageDropdown _multiPageDropdown;

		internal static readonly Size DropDownMaximumSizeMouseMode =
			DpiScaling.ScaleToCurrentDpi(new Size(150, 140));

		internal static readonly Size DropDownMinimumSizeMouseMode =
			DpiScaling.ScaleToCurrentDpi(new Size(90, 40));

		/// <summary>
		/// The cell values round the scaled size, so a height factor of 1.5 turns 24 into 36.
		/// Unlike the Size fields these are not readonly.
		/// </summary>
		internal static int DropDownCellSizeMouseMode = (int)Math.Round(24 * DpiScaling.ScalingFactor.Height);

		internal static int DropDownCellSpacingMouseMode =
			(int)Math.Round(2 * DpiScaling.ScalingFactor.Height);

		internal static readonly Size DropDownMaximumSizeTouchMode =
			DpiScaling.ScaleToCurrentDpi(new Size(300, 275));

		internal static readonly Size DropDownMinimumSizeTouchMode =
			DpiScaling.ScaleToCurrentDpi(new Size(90, 40));

		internal static int DropDownCellSizeTouchMode = (int)Math.Round(51 * DpiScaling.ScalingFactor.Height);

		internal static int DropDownCellSpacingTouchMode =
			(int)Math.Round(3 * DpiScaling.ScalingFactor.Height);

		/// <summary>
		/// Event fired when a user has finished grid size selection.
		/// </summary>
		public event EventHandler<GridSizeEventArgs> GridSizeSelected;

		public MultiPageDropDownButton()
		{
			InitializeComponent();

			// Re-raises the inner dropdown's selection with this button as the sender, so
			// subscribers never see the dropdown object itself.
			_multiPageDropdown.GridSizeSelected += (sender, args) => OnGridSizeSelected(args);
		}

		private void InitializeComponent()
		{
			_multiPageDropdown = new MultiPageDropdown
			{
				LayoutStyle = ToolStripLayoutStyle.HorizontalStackWithOverflow
			};
			DropDown = _multiPageDropdown;
		}

		/// <summary>
		/// Fires <see cref="GridSizeSelected"/> event.
		/// </summary>
		/// <param name="e">An instance of <see cref="GridSizeEventArgs"/> describing event parameters.</param>
		private void OnGridSizeSelected(GridSizeEventArgs e)
		{
			GridSizeSelected?.Invoke(this, e);
		}

		protected override void OnDropDownShow(System.EventArgs e)
		{
			// The sizes are applied before base.OnDropDownShow, so the dropdown opens with the
			// mouse or touch layout already in place.
			UpdateDropDown();
			base.OnDropDownShow(e);
		}

		private void UpdateDropDown()
		{
			var isTouchMode = IsMouseEventFromTouch;
			_multiPageDropdown.MaximumSize =
				isTouchMode ? DropDownMaximumSizeTouchMode : DropDownMaximumSizeMouseMode;
			_multiPageDropdown.MinimumSize =
				isTouchMode ? DropDownMinimumSizeTouchMode : DropDownMinimumSizeMouseMode;

			_multiPageDropdown.CellSize =
				isTouchMode ? DropDownCellSizeTouchMode : DropDownCellSizeMouseMode;
			_multiPageDropdown.CellSpacing =
				isTouchMode ? DropDownCellSpacingTouchMode : DropDownCellSpacingMouseMode;
		}

		/// <summary>
		/// This is virtual so that a subclass can replace the native touch check.
		/// </summary>
		internal virtual bool IsMouseEventFromTouch => NativeMethods.IsMouseEventFromTouch;
	}
}
