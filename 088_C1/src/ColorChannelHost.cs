/*
 * Hosts a numeric editor for one color channel inside an element tree and limits input to whole
 * numbers from 0 to 255. The host owns the editor and exposes it through Editor, while Value reads
 * and writes it as an int. ApplyStyle copies the picker's dropdown editor style into the editor,
 * measures it and sizes the host to fit, so it should run before layout. When the host gains
 * focus, it is scrolled into view and focus passes to the hosted control.
 */
using C1.Framework;
using C1.Win;
using C1.Win.Input;
using C1.Win.Input.Pickers.ColorPicker.Styles;
using C1.Win.Input.Pickers.Styles;
using C1.Win.Input.Styles;
using C1.Win.Themes;
using C1.Win.Util;
using System;
using System.Drawing;
using System.Windows.Forms;

internal class ColorChannelHost : ControlHostElement, IStyleHost, IDpiStyleable
{
	// Fields
	private ChannelNumericEdit editor;

	private bool isEditing;

	// Methods
	public ColorChannelHost()
	{
		Focusable = true;
		base.Control = this.editor = new ChannelNumericEdit();
		base.Style = new Style();
	}

	public int Value
	{
		get
		{
			return (int)this.editor.Value;
		}
		set
		{
			// Skips the write when the editor already holds this value.
			if ((int)this.editor.Value != value)
			{
				this.editor.Value = value;
			}
		}
	}

	public bool IsEditing
	{
		get
		{
			return isEditing;
		}
		private set
		{
			isEditing = value;
		}
	}

	public NumericEdit Editor
	{
		get
		{
			return this.editor;
		}
	}

	public void ApplyStyle(BaseStyle style, int dpi)
	{
		ColorPickerStyles pickerStyles = style as ColorPickerStyles;
		if (pickerStyles != null)
		{
			Style.Margins = DpiHelper.ScaleToDPI(pickerStyles.Margins, dpi);
			this.editor.ApplyEditorStyle(pickerStyles.DropDown.Editor);
			this.editor.AutoSize = true;
			// AutoSize is on only while the styled editor is measured, then off so the fixed Size
			// sticks; the host then adds its own style spacing around that size.
			Size preferredSize = this.editor.GetPreferredSize(Size.Empty);
			this.editor.AutoSize = false;
			this.editor.Size = preferredSize;
			Size = Style.Inflate(preferredSize);
		}
	}

	public override void OnGotFocus(EventArgs e)
	{
		base.OnGotFocus(e);
		((XView)HostControl).ScrollIntoView(this);
		Control.Focus();
	}

	Style IStyleHost.Style2
	{
		get
		{
			return Style;
		}
		set
		{
			Style = value;
		}
	}
	// Nested Types
	private class ChannelNumericEdit : NumericEdit
	{
		private float widthRatio = 0.66f;

		public ChannelNumericEdit()
		{
			MaxLength = 3;
			DataType = typeof(int);
			PostValidation.Validation = PostValidationType.PostValidatingEvent;
		}

		protected override Size DefaultSize
		{
			get
			{
				Size size = base.DefaultSize;
				// With the 0.66 ratio, a base default width of 100 becomes 66.
				size.Width = (int)((float)size.Width * widthRatio);
				return size;
			}
		}

		protected override void OnPostValidated(PostValidationEventArgs e)
		{
			// Out-of-range entries are replaced rather than rejected: -5 becomes 0 and 300 becomes
			// 255, with no message shown.
			int value = (int)e.Value;
			if (value < 0)
			{
				e.Succeeded = false;
				e.ErrorInfo.ValueOnError = 0;
				e.ErrorInfo.ShowErrorMessage = false;
				e.ErrorInfo.ErrorAction = ErrorAction.SetValueOnError;
			}
			else if (value > 255)
			{
				e.Succeeded = false;
				e.ErrorInfo.ValueOnError = 255;
				e.ErrorInfo.ShowErrorMessage = false;
				e.ErrorInfo.ErrorAction = ErrorAction.SetValueOnError;
			}
			base.OnPostValidated(e);
		}

		public void ApplyEditorStyle(PickerEditorStyle style)
		{
			BeginUpdate();
			NumericEditStyles styles = Styles;
			styles.Font = style.Font;
			styles.Border = style.Border;
			styles.Padding = style.Padding;
			styles.Margins = style.Margins;
			styles.Default = style.Default;
			styles.Hot = style.Hot;
			styles.Focused = style.Focused;
			styles.Disabled = style.Disabled;
			styles.Readonly = style.Readonly;
			styles.Button = style.Button;
			ApplyStyle();
			EndUpdate();
		}

		/// <summary>
		/// Theme changes are ignored, so the editor's look comes from ApplyEditorStyle.
		/// </summary>
		public override void ThemeChanged(object theme)
		{
		}

		protected override bool IsInputKey(Keys keyData)
		{
			IView view = Parent as IView;
			if (view != null && view.HandleElementFocus)
			{
				// Tab and Shift+Tab go to the parent view's focus handling when that view manages
				// element focus and the editor does not take tabs itself.
				if (keyData == Keys.Tab || keyData == (Keys.Shift | Keys.Tab))
				{
					if (!AcceptsTab)
					{
						return view.IsInputKey(this, keyData);
					}
				}
			}
			return base.IsInputKey(keyData);
		}
	}
}
