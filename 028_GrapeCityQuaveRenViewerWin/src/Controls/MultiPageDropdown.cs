/*
 * Hosts a GridSizeEditor inside a ToolStripDropDown, relays the editor's selection or cancellation
 * as the dropdown's own events, and then closes the dropdown. The UITheme stored by SetMode
 * controls the drop shadow, the window class style and non-client painting. With the Light theme
 * and Aero on, each WM_NCPAINT asks DWM for small rounded corners and a 2-pixel frame on every
 * side. CreateParams sets m_aeroEnabled, which WndProc reads later, so the flag is false until a
 * non-Classic CreateParams read has happened. A theme set after the handle exists affects
 * CreateParams only when the handle is created again.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.QuaveRen.Viewer.Win.Views;

namespace GrapeCity.QuaveRen.Viewer.Win.Controls
{
	/// <summary>
	/// Represents a dropdown for controlling multiple page viewer mode by using grid.
	/// </summary>
	internal sealed class MultiPageDropdown : ToolStripDropDown
	{
		private const int WmNcPaint = 0x0085;
		private const int CsDropShadow = 0x00020000;
		private const int DwmwaWindowCornerPreference = 33;
		private const int DwmwcpRoundSmall = 3;

		private readonly GridSizeEditor _editor;

		/// <summary>
		/// Event fired when a user has finished pattern selection.
		/// </summary>
		public event EventHandler<GridSizeEventArgs> GridSizeSelected;

		/// <summary>
		/// Fired when a user has cancelled pattern selection.
		/// </summary>
		public event EventHandler<EventArgs> GridSizeCancelled;

		private UITheme _mode = UITheme.Light;

		public MultiPageDropdown()
		{
			DropShadowEnabled = false;

			// CellSize and CellSpacing pass straight through to this editor, so
			// MultiPageDropDownButton resizes its grid before each show.
			_editor = new GridSizeEditor(ModernColors.Secondary);
			_editor.GridSizeSelected += (sender, args) => InvokeGridSizeSelected(args);
			_editor.GridSizeSelectionCancelled += (sender, args) => InvokeGridSizeCancelled(args);

			Items.Add(new ToolStripControlHost(_editor));
		}

		/// <summary>
		/// Mode to be applied in the dropdown.
		/// </summary>
		public void SetMode(UITheme mode)
		{
			_mode = mode;
			switch (mode)
			{
				case UITheme.Light:
					DropShadowEnabled = false;
					break;
				default:
					DropShadowEnabled = true;
					break;
			}
		}

		public int CellSize
		{
			get => _editor.CellSize;
			set => _editor.CellSize = value;
		}

		public int CellSpacing
		{
			get => _editor.CellSpacing;
			set => _editor.CellSpacing = value;
		}

		private void InvokeGridSizeCancelled(EventArgs e)
		{
			GridSizeCancelled?.Invoke(this, e);
			// The event fires before Close, so handlers run while the dropdown is still open.
			// CloseCalled marks a cancel, while a pick closes with ItemClicked.
			Close(ToolStripDropDownCloseReason.CloseCalled);
		}

		private void InvokeGridSizeSelected(GridSizeEventArgs e)
		{
			GridSizeSelected?.Invoke(this, e);
			Close(ToolStripDropDownCloseReason.ItemClicked);
		}

		protected override void OnOpening(CancelEventArgs e)
		{
			base.OnOpening(e);

			// Only a professional renderer exposes a color table. With any other renderer the
			// editor keeps its current background.
			if (!(Renderer is ToolStripProfessionalRenderer renderer))
			{
				return;
			}

			_editor.BackColor = renderer.ColorTable.ToolStripDropDownBackground;
		}

		protected override CreateParams CreateParams
		{
			get
			{
				switch (_mode)
				{
					case UITheme.Classic:
						return base.CreateParams;

					default:
						// Every theme except Classic checks Aero again on each read. Without Aero
						// the class drop-shadow style is added, and with Aero only the Light theme
						// gets the DWM frame in WndProc.
						m_aeroEnabled = WinUtils.CheckAeroEnabled();
						var cp = base.CreateParams;
						if (!m_aeroEnabled)
						{
							cp.ClassStyle |= CsDropShadow;
						}
						return cp;
				}
			}
		}

		protected override void WndProc(ref Message m)
		{
			switch (_mode)
			{
				case UITheme.Light:
					switch (m.Msg)
					{
						case WmNcPaint:
							if (m_aeroEnabled)
							{
								// Passes the corner-preference attribute (33) with the
								// small-rounding value (3) as a 4-byte int.
								var v = DwmwcpRoundSmall;
								WinUtils.DwmSetWindowAttribute(Handle,
								DwmwaWindowCornerPreference,
								ref v, 4);
								var margins = new WinUtils.MARGINS()
								{
									bottomHeight = 2,
									leftWidth = 2,
									rightWidth = 2,
									topHeight = 2
								};
								WinUtils.DwmExtendFrameIntoClientArea(Handle, ref margins);
							}
							break;
					}
					break;
				default:
					break;
			}

			// Every message reaches base.WndProc, including a WM_NCPAINT already handled above, so
			// normal non-client painting still takes place.
			base.WndProc(ref m);
		}

		/// <summary>
		/// CreateParams writes this flag and WndProc reads it. It stays false until a CreateParams
		/// read under a theme other than Classic sets it.
		/// </summary>
		private bool m_aeroEnabled;
	}
}
