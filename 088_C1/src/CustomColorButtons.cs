/*
 * Provides a StackPanel aligned to its far corner that holds a single focusable Apply button,
 * exposed as AddButton. ApplyStyle copies the drop-down button style into the button, scales the
 * base style and its Hot, Pressed, HotPressed and Disabled sub-styles to the device DPI, and sets
 * a bottom padding from the editor style. The nested ApplyButtonElement reports itself to
 * accessibility clients as a push button named after its text.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using C1.Framework;
using C1.Framework.Accessibility;
using C1.Win.Input.Pickers.ColorPicker.Styles;
using C1.Win.Input.Pickers.Localization;
using C1.Win.Themes;
using C1.Win.Util;

internal class CustomColorButtons : StackPanel, IStyleHost, IDpiStyleable
{
	public CustomColorButtons()
	{
		base.Style = new Style
		{
			VerticalAlignment = Alignment.Far,
			HorizontalAlignment = Alignment.Far
		};
		CenteredTextElement textElement = new CenteredTextElement(Strings.ColorPicker.Apply, Alignment.Near);
		this._apply = new ApplyButtonElement(new object[]
		{
			textElement
		});
		// The base style and each state style get their own clone of the text element's style, so
		// the five are distinct objects.
		this._apply.Style = textElement.Style.Clone();
		this._apply.Style.Hot = textElement.Style.Clone();
		this._apply.Style.Pressed = textElement.Style.Clone();
		this._apply.Style.HotPressed = textElement.Style.Clone();
		this._apply.Style.Disabled = textElement.Style.Clone();
		this._apply.Focusable = true;
		base.Children.Add(this._apply);
	}

	public ButtonElement AddButton
	{
		get
		{
			return this._apply;
		}
	}

	public void ApplyStyle(BaseStyle styles, int deviceDPI)
	{
		ColorPickerStyles colorPickerStyles = styles as ColorPickerStyles;
		// Any other style type is ignored, leaving the button's styles unchanged.
		if (colorPickerStyles != null)
		{
			Style style = this._apply.Style;
			// Only bottom padding is set, taken from the drop-down editor's bottom padding and
			// scaled to the device DPI.
			base.Style.Padding = new Thickness(0, 0, 0, DpiHelper.ScaleToDPI(colorPickerStyles.DropDown.Editor.Padding.Bottom, deviceDPI));
			// The button style is written into the existing style object, then the base and each
			// state sub-style are scaled one by one.
			colorPickerStyles.DropDown.Button.ApplyToStyle(style);
			DpiHelper.ScaleToDPI(style, deviceDPI);
			DpiHelper.ScaleToDPI(style.Hot, deviceDPI);
			DpiHelper.ScaleToDPI(style.Pressed, deviceDPI);
			DpiHelper.ScaleToDPI(style.HotPressed, deviceDPI);
			DpiHelper.ScaleToDPI(style.Disabled, deviceDPI);
		}
	}

	/// <summary>
	/// The explicit Style2 member reads and writes the panel's own Style.
	/// </summary>
	Style IStyleHost.Style2
	{
		get
		{
			return base.Style;
		}
		set
		{
			base.Style = value;
		}
	}

	private readonly ButtonElement _apply;

	private class ApplyButtonElement : ButtonElement, IAccessibleElement
	{
		public ApplyButtonElement(params object[] content) : base(content)
		{
			// One accessible object is created per button and returned every time it is asked for.
			this.AccessibleObject = new ElementAccessibleObject(this);
		}

		Element IAccessibleElement.Element
		{
			get
			{
				return this;
			}
		}

		public AccessibleObject AccessibleObject { get; }

		AccessibleRole IAccessibleElement.Role
		{
			get
			{
				return AccessibleRole.PushButton;
			}
		}

		string IAccessibleElement.Name
		{
			get
			{
				return base.Text;
			}
		}

		string IAccessibleElement.Value { get; set; }

		AccessibleStates IAccessibleElement.State
		{
			get
			{
				AccessibleStates accessibleStates = AccessibleStates.None;
				// Focused is reported only for a focusable button; Pressed and HotTracked are
				// added independently. For example, a focusable, focused and hot button reports
				// Focusable | Focused | HotTracked.
				if (base.Focusable)
				{
					accessibleStates |= AccessibleStates.Focusable;
					if (base.Focused)
					{
						accessibleStates |= AccessibleStates.Focused;
					}
				}
				if (base.IsPressed)
				{
					accessibleStates |= AccessibleStates.Pressed;
				}
				if (base.IsHot)
				{
					accessibleStates |= AccessibleStates.HotTracked;
				}
				return accessibleStates;
			}
		}

		List<IAccessibleElement> IAccessibleElement.Children
		{
			get
			{
				// The button reports no accessible children.
				return null;
			}
		}

		string IAccessibleElement.DefaultAction
		{
			get
			{
				return "Click";
			}
		}

		void IAccessibleElement.DoDefaultAction()
		{
			// The "Click" default action runs the same OnClick as a real click.
			base.OnClick();
		}

		void IAccessibleElement.Focus()
		{
			base.Focus();
		}
	}
}
