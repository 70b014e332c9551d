/*
 * A toolbar item backed by a private, user-painted, focusable WinForms control that sits inside a
 * square of 20 logical pixels, scaled per axis to the current DPI. The inner control passes mouse
 * clicks and the Enter and Space keys to the owning item's OnClick, and shows any exception from
 * it as a warning box. It repaints on focus changes and on mouse enter and leave.
 */
using System;
using SD = System.Drawing;
using SF = System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DataWindowControls.Toolbar;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.Controls
{
	internal class ToolbarButton : ToolbarItemBase
	{
		private readonly ToolbarButtonControl _buttonControl;
		private readonly IControlRendering _controlRendering;

		public ToolbarButton(IServiceProvider serviceProvider)
		{
			_buttonControl = new ToolbarButtonControl(this);
			// Used only here, to scale the button's size to the current DPI.
			_controlRendering = new ControlRendering(serviceProvider, null);

			Bounds = new SD.Rectangle(0, 0, _controlRendering.ScaleToCurrentDpiX(20), _controlRendering.ScaleToCurrentDpiY(20));
		}

		internal override SF.Control Control => _buttonControl;

		private sealed class ToolbarButtonControl : SF.Control
		{
			private readonly ToolbarItemBase _owner;

			public ToolbarButtonControl(ToolbarItemBase owner)
			{
				_owner = owner;
				SetStyle(SF.ControlStyles.UserPaint | SF.ControlStyles.Selectable | SF.ControlStyles.SupportsTransparentBackColor | SF.ControlStyles.AllPaintingInWmPaint | SF.ControlStyles.DoubleBuffer, true);
				SetStyle(SF.ControlStyles.Opaque, false);
				BackColor = SD.Color.Transparent;
				AccessibleRole = SF.AccessibleRole.PushButton;
			}

			protected override void OnClick(EventArgs e)
			{
				try
				{
					// Taking focus first makes the previously focused control run its validation
					// before the click acts; a NullReferenceException thrown by Focus is
					// swallowed.
					if (CausesValidation || _owner.ForceFocus)
					{
						Focus();
					}
				}
				catch (NullReferenceException)
				{
				}

				// If focus was refused, for example because validation failed, the click is
				// dropped whenever CausesValidation is set.
				if (!Focused && CausesValidation) return;

				base.OnClick(e);

				try
				{
					_owner.OnClick();
				}
				catch (Exception ex)
				{
					SF.MessageBox.Show(this, ex.Message, CommonResources.WarningCaption, SF.MessageBoxButtons.OK, SF.MessageBoxIcon.Warning);
				}
			}

			protected override void OnGotFocus(EventArgs e)
			{
				base.OnGotFocus(e);
				Invalidate();
			}

			protected override void OnLostFocus(EventArgs e)
			{
				base.OnLostFocus(e);
				Invalidate();
			}

			protected override void OnMouseEnter(EventArgs e)
			{
				base.OnMouseEnter(e);
				Invalidate();
			}

			protected override void OnMouseLeave(EventArgs e)
			{
				base.OnMouseLeave(e);
				Invalidate();
			}

			protected override bool ProcessCmdKey(ref SF.Message msg, SF.Keys keyData)
			{
				switch (keyData)
				{
					// Returning true consumes the key so it is not processed further.
					case SF.Keys.Enter:
					case SF.Keys.Space:
						OnClick(EventArgs.Empty);
						return true;
				}

				return base.ProcessCmdKey(ref msg, keyData);
			}
		}
	}
}
