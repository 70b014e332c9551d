/*
 * Hosts a ColorPickerPanel element in an XView and passes the color, visibility, enabled state,
 * styling, size fitting and mouse moves through to it. The constructor subscribes to the element's
 * color event, and Dispose removes that subscription. Key handling is done inside IsInputKey,
 * which both runs the navigation step and tells WinForms whether to keep the key.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;
using C1.Framework.Accessibility;
using C1.Win.Input.Pickers.ColorPicker.Styles;
using C1.Win.Themes;

/// <summary>
/// Wraps a ColorPickerPanel element in a focusable view. It forwards its color, state and keys to
/// the panel and re-raises its color changes as SelectedColorChanged.
/// </summary>
internal class ColorPickerPanel2 : XView, IColorSource, IColorValue, IVisibilityToggle, IDpiStyleable
{
	public ColorPickerPanel2()
	{
		// The view handles element focus and uses no border, scroll bars or element auto-sizing;
		// the hosting form sizes it from ComputeScrollOrigin.
		this.HandleElementFocus = true;
		base.BorderStyle = System.Windows.Forms.BorderStyle.None;
		base.ScrollBars = ScrollBars.None;
		this.AutoSizeElement = AutoSizeElement.None;
		this._host = new ColorPickerPanel();
		this._host.SelectedColorChanged += this._host_ColorChanged;
		this.Element = this._host;
	}

	public Color Color
	{
		get
		{
			return this._host.SelectedColor;
		}
		set
		{
			this._host.SelectedColor = value;
		}
	}

	/// <summary>
	/// The flag is passed to the panel's SetWrapNavigation.
	/// </summary>
	public void SetHighlighted(bool value)
	{
		this._host.SetWrapNavigation(value);
	}

	public void SetVisibility(bool value)
	{
		this._host.SetVisibility(value);
	}

	public void SetEnabledState(bool value)
	{
		this._host.SetEnabledState(value);
	}

	public void ApplyStyle(BaseStyle styles, int deviceDPI)
	{
		this._host.ApplyStyle(styles, deviceDPI);
	}

	/// <summary>
	/// The result is the panel's FitSize for the view's current size; ColorPickerDropDownForm adds
	/// its border allowance to it.
	/// </summary>
	public Size ComputeScrollOrigin()
	{
		return this._host.FitSize(base.Size);
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing)
		{
			// Detaching the handler stops the panel from keeping a delegate to this view after
			// disposal.
			this._host.SelectedColorChanged -= this._host_ColorChanged;
		}
		base.Dispose(disposing);
	}

	protected override bool IsInputKey(Keys keyData)
	{
		// Up and Down call HandleLeft and HandleRight, Left and Right call CanMovePrevious and
		// CanMoveNext, and Return calls GetForegroundWindow; all of these keys, and any unlisted
		// key, are claimed as input. Tab and Shift+Tab return the panel's TryMoveNext or
		// TryMovePrevious result, so a false result leaves the key to normal Tab handling.
		switch (keyData)
		{
			case Keys.Up:
				this._host.HandleLeft();
				break;
			case Keys.Down:
				this._host.HandleRight();
				break;
			case Keys.Left:
				this._host.CanMovePrevious();
				break;
			case Keys.Right:
				this._host.CanMoveNext();
				break;
			case Keys.Return:
				this._host.GetForegroundWindow();
				break;
			case Keys.Tab | Keys.Shift:
				return this._host.TryMovePrevious();
			case Keys.Tab:
				return this._host.TryMoveNext();
			default:
				return true;
		}
		return true;
	}

	protected override void OnMouseMove(MouseEventArgs e)
	{
		base.OnMouseMove(e);
		// The panel receives the move after the base handler has run.
		this._host.OnMouseMove(e);
	}

	protected override AccessibleObject CreateAccessibilityInstance()
	{
		return new C1.Framework.Accessibility.DropDownAccessibleObject(this);
	}

	private void _host_ColorChanged(object sender, EventArgs e)
	{
		// A local copy keeps the handler from becoming null between the check and the call.
		EventHandler colorChanged = this.SelectedColorChanged;
		if (colorChanged == null)
		{
			return;
		}
		// The event is re-raised with this view as sender and the panel's original arguments.
		colorChanged(this, e);
	}

	public event EventHandler SelectedColorChanged;

	private ColorPickerPanel _host;

	Color IColorValue.SelectedColor => Color;
}
