using CharHelper = global::GrapeCity.Framework.Spread.InputMan.CellType.CharHelper; // 094's built character tests (one copy)
#nullable disable
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;
using C1.Util;
using C1.Win.Localization;
using C1.Util.Win;
using System.Linq;

namespace C1.Win.Input.Base.Views
{
	internal abstract class InputPanel : DockPanel, IStylable, IDisposable
	{
		protected InputPanel()
		{
		}

		public virtual void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected bool IsDisposed
		{
			get;
			private set;
		}

		/// <summary>
		/// Safe to call repeatedly. The cached styles are disposed before the dictionary is
		/// cleared, because clearing alone would not release them.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (IsDisposed)
				return;

			if (disposing)
			{
				foreach (var value in _styles.Values)
				{
					value.Dispose();
				}

				_styles.Clear();


				Children.Clear();
				Style?.Dispose();
			}

			IsDisposed = true;
		}

		private readonly Dictionary<string, Framework.Style> _styles = new Dictionary<string, Framework.Style>();

		protected bool ShowFocusCues
		{
			get
			{
				var control = HostControl as C1InputControl;
				return ((control != null) && (control.GetShowFocusCues()));
			}
		}

		public virtual void ApplyStyle(C1.Win.Themes.BaseStyle currentStyle)
		{
			if (Style == null)
				Style = new Framework.Style(this);
			SetDirty(true);
		}

		protected virtual Framework.Style GetActualStyle(string ownerName)
		{
			return null;
		}

		protected virtual Framework.Style GetActualStyle(string ownerName, Element targetElement)
		{
			return GetActualStyle(ownerName);
		}
		/// <summary>
		/// Throws if the style name was never created. ApplyStyle must run before any state lookup.
		/// </summary>
		protected Framework.Style GetStyle(string name)
		{
			return _styles[name];
		}
		/// <summary>
		/// Returns the existing style when the name is already present. Reapplying a theme
		/// therefore updates the same Style objects instead of adding duplicates.
		/// </summary>
		protected Framework.Style CreateStyle(string name)
		{
			if (_styles.ContainsKey(name))
			{
				return _styles[name];
			}
			else
			{
				_styles.Add(name, new Framework.Style(name));
				return _styles[name];
			}
		}
	}
}

namespace C1.Win.Input.Base.Views
{
	internal abstract class DropDownControlViewBase : InputEditorViewBase, IDropDownControlViewBase
	{
		private bool _isDroppedDown;
		public DropDownControlViewBase(ButtonsSettings buttonSettings = null)
			: base(buttonSettings ?? new ButtonsSettings(false, true, false, false))
		{
		}

		public bool IsDroppedDown
		{
			get
			{
				return _isDroppedDown;
			}
			set
			{
				// Repaints only on an actual change, to avoid redundant invalidation.
				if (_isDroppedDown != value)
				{
					_isDroppedDown = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// While the list is dropped down, an enabled control is drawn with the Focused style,
		/// whatever its hover state.
		/// </summary>
		protected override Framework.Style GetActualStyle(string name)
		{
			if (IsEnabled && IsDroppedDown)
			{
				return GetStyle("Focused");
			}

			return base.GetActualStyle(name);
		}

		protected override Framework.Style GetActualStyle(string name, Element targetElement)
		{
			if (name == "DropDownButton")
			{
				// Hot-pressed is checked before pressed. Otherwise hovering over an open button
				// would never show its hot look.
				if (IsDroppedDown && targetElement.IsHot)
				{
					return GetStyle("DropDownButtonHotPressed");
				}
				if (IsDroppedDown)
				{
					return GetStyle("DropDownButtonPressed");
				}
			}
			return base.GetActualStyle(name, targetElement);
		}

	}
}

namespace C1.Win.Input.Base.Views
{
	using C1.Util;
	using System.Windows.Forms;
	using C1.Framework;

	internal class DropDownEditorViewBase : DropDownControlViewBase, IDropDownEditorViewBase, ITextBoxBaseView
	{
		public BorderStyle BorderStyle { get; set; } = BorderStyle.FixedSingle;

		private readonly IInputTextBoxElement _textBoxElement;
		private bool _markEmpty = false;
		private Color _markEmptyColor = Color.Red;

		public DropDownEditorViewBase(ButtonsSettings buttonSettings = null)
			: base(buttonSettings)
		{
			_textBoxElement = EditorElement as IInputTextBoxElement;
		}

		public TextBox GetTextBox()
		{
			return _textBoxElement.TextBox;
		}

		public bool MarkEmpty
		{
			get
			{
				return _markEmpty;
			}
			set
			{
				if (_markEmpty != value)
				{
					_markEmpty = value;
					Invalidate();
				}
			}
		}

		public bool ReadOnly
		{
			get
			{
				return _textBoxElement.ReadOnly;
			}
			set
			{
				if (_textBoxElement.ReadOnly != value)
				{
					_textBoxElement.ReadOnly = value;
					if (value == false)
						GetForegroundWindow();
					// Buttons are disabled while the editor is read-only, and enabled again when
					// it becomes editable.
					ChangeEnabledButtonState(!value);
					Invalidate();
				}
			}
		}

		public override void ApplyStyle(C1.Win.Themes.BaseStyle style)
		{
			base.ApplyStyle(style);

			// Assumes that the theme passed in is TextBoxStyles. Any other type makes the
			// following property reads throw.
			var _style = style as Styles.TextBoxStyles;

			Style.Name = "TextBox";
			Style.Font = _style.Font;
			// When BorderStyle is None, every state style below receives an empty border.
			// Switching between hot, focused and read-only then never changes the control's size.
			var border = BorderStyle == BorderStyle.None ? Thickness.Empty : _style.Border;
			Style.Border = border;
			if (_textBoxElement.Style == null)
				_textBoxElement.Style = new Style()
				{
					Name = "TextArea"
				};
			_textBoxElement.Style.Padding = _style.Padding;

			_markEmptyColor = _style.MarkEmptyColor;
			// The placeholder text uses the disabled foreground colour.
			_textBoxElement.PlaceHolderColor = _style.Disabled.ForeColor;
			Style styleDefault = CreateStyle("Default");
			_style.Default.ApplyToStyle(styleDefault);
			styleDefault.Border = border;

			Style styleHot = CreateStyle("Hot");
			_style.Hot.ApplyToStyle(styleHot);
			styleHot.Border = border;

			Style styleFocused = CreateStyle("Focused");
			_style.Focused.ApplyToStyle(styleFocused);
			styleFocused.Border = border;

			Style styleDisabled = CreateStyle("Disabled");
			_style.Disabled.ApplyToStyle(styleDisabled);
			styleDisabled.Border = border;

			Style styleReadonly = CreateStyle("Readonly");
			_style.Readonly.ApplyToStyle(styleReadonly);
			styleReadonly.Border = border;

			// The hot and focused read-only styles take the read-only colours and borrow only the
			// border colour of the hot or focused state. This is why Hot and Focused must be built
			// first.
			Style styleHotReadonly = CreateStyle("HotReadonly");
			_style.Readonly.ApplyToStyle(styleHotReadonly);
			styleHotReadonly.BorderColor = styleHot.BorderColor;
			styleHotReadonly.Border = border;

			Style styleFocusedReadonly = CreateStyle("FocusedReadonly");
			_style.Readonly.ApplyToStyle(styleFocusedReadonly);
			styleFocusedReadonly.BorderColor = styleFocused.BorderColor;
			styleFocusedReadonly.Border = border;
		}
		protected override Framework.Style GetActualStyle(string name)
		{
			if (name == "TextBox")
			{
				Style style = GetStyle("Default");
				// Disabled takes precedence over every other state. Focus or an open drop-down
				// comes next, then hover, then read-only.
				if (!IsEnabled)
				{
					style = GetStyle("Disabled");
				}
				else if ((IsEnabled && IsDroppedDown) || _textBoxElement.TextBox.Focused)
				{
					style = _textBoxElement.IsReadOnlyStyle ? GetStyle("FocusedReadonly") : GetStyle("Focused");
				}
				else if (IsHot)
				{
					style = _textBoxElement.IsReadOnlyStyle ? GetStyle("HotReadonly") : GetStyle("Hot");
				}
				else if (_textBoxElement.IsReadOnlyStyle)
				{
					style = GetStyle("Readonly");

				}
				return style;
			}
			return base.GetActualStyle(name);
		}
		protected override bool UpdateStyle(DynamicStyle ds, Element targetElement)
		{
			if (ds.Name == "TextBox")
			{
				// Copies only the brush, fore colour and border from the resolved state. Other
				// properties of the dynamic style keep their own values.
				Style style = GetActualStyle(ds.Name);
				ds.BackBrushProvider = style.BackBrushProvider;
				ds.ForeColor = style.ForeColor;
				ds.Border = style.Border;
				ds.BorderBrush = style.BorderBrush;
				return true;
			}

			return base.UpdateStyle(ds, targetElement);
		}

		protected override IInputEditorElement GetEditorElement()
		{
			return new DropDownTextBoxElement(this);
		}

		public override void Render(Graphics g, Rectangle r)
		{
			base.Render(g, r);
			// The dotted underline appears only when MarkEmpty is set, the text box is not focused
			// and its text is empty. It is drawn after the base so that it sits on top.
			if (MarkEmpty)
				if (!_textBoxElement.TextBox.Focused)
					if (string.IsNullOrEmpty(_textBoxElement.TextBox.Text))
					{
						var bounds = this._textBoxElement.Bounds;
						using (Pen pen = new Pen(_markEmptyColor) { DashStyle = System.Drawing.Drawing2D.DashStyle.Dot })
						{
							g.DrawLine(pen, bounds.X, bounds.Bottom, bounds.Right, bounds.Bottom);
						}
					}
		}

		#region ITextBoxBaseView

		bool ITextBoxBaseView.Focused
		{
			get
			{
				return Focused;
			}
		}

		#endregion
	}
}

namespace C1.Win.Input.Base.Views
{
	using C1.Util;
	using System.Windows.Forms;
	using System.Drawing;
	using C1.Util.Win;
	using C1.Framework;

	internal class InputTextBoxElement : InputTextBoxElementBase<ITextBoxBaseView>, IInputTextBoxElement
	{
		private IEditorCore _textEditor;
		private bool _doSelectionUpdate = true;

		public InputTextBoxElement(ITextBoxBaseView owner)
			: base(owner)
		{
			_textEditor = (IEditorCore)Control;
		}

		protected override TextBox CreateTextBoxControl()
		{
			return new Editors.InputTextEditor();
		}

		public override void Render(Graphics g, Rectangle r)
		{
			base.Render(g, r);

			//Fix issue with null selection after opening form
			if (_doSelectionUpdate && TextBox != null && TextBox.Visible)
			{
				_doSelectionUpdate = false;
				TextBox.Select(0, 0);
				_textEditor.UpdateSelection();
			}
		}

		public override void ApplyStyle()
		{
			// The placeholder colour is pushed to the editor before the base styling runs.
			if (_textEditor != null && Owner != null)
			{
				_textEditor.PlaceHolderColor = PlaceHolderColor;
			}
			base.ApplyStyle();
		}

		#region IInputTextBoxElement

		TextBox IInputTextBoxElement.TextBox
		{
			get
			{
				return TextBox;
			}
		}

		Framework.Style IInputEditorElement.Style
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

		#endregion
	}
}

namespace C1.Win.Input.Base.Views
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using C1.Framework;
	using C1.Util.Win;

	internal abstract class InputTextBoxElementBase<T> : TextBoxElement where T : IInputEditorViewBase
	{
		private bool _readOnly = false;
		// required to calc actual position
		private TextBox _textBox;
		// hide controls while scrolling
		private bool _wasOffscreen;
		// previous position
		private Rectangle _oldPos;
		private Rectangle _newPos;

		public InputTextBoxElementBase(T owner)
		{
			// A fresh style with an I-beam cursor, so that hovering over the element shows
			// text-entry feedback.
			Style = new Style();
			Style.Cursor = Cursors.IBeam;

			Owner = owner;

			_textBox = (TextBox)Control;
			// The owner view is stored in Tag, so that handlers receiving the TextBox can find its
			// view.
			_textBox.Tag = owner;

			TextBox.Multiline = false;
			TextBox.AcceptsReturn = false;

			HitTestable = true;
		}

		protected override TextBox CreateTextBoxControl()
		{
			return new Editors.TextEditorBase();
		}


		public T Owner { get; }

		public Color PlaceHolderColor { get; set; }

		public bool ReadOnly
		{
			get
			{
				return _readOnly;
			}
			set
			{
				if (_readOnly != value)
				{
					_readOnly = value;
					// While the owner is disabled, the TextBox is left alone. ApplyStyle makes it
					// read-only anyway in that state.
					if (Owner.IsEnabled)
					{
						TextBox.ReadOnly = value;
					}
				}
			}
		}

		public bool IsReadOnlyStyle
		{
			get
			{
				// A disabled owner is styled as read-only even if ReadOnly is false.
				return !Owner.IsEnabled || _readOnly;
			}
		}


		public Element GetElement()
		{
			return this;
		}
		public override void Layout(Graphics g)
		{
			if (IsDirty)
			{
				if (AutoSize)
				{
					Framework.Style style = RenderStyle;
					Rectangle r = Rectangle.Empty;
					// The automatic size is the measured width of eight digits plus the style's
					// padding and border.
					r.Size = Measure(style, g, "00000000", -1);
					r = style.Inflate(r);
					SetSize(r.Size);
				}

				SetDirty(false);
			}
		}


		public override void UpdateControlBounds()
		{
			UpdateLocation();
			ApplyStyle();
			if (HostControl != null)
			{
				// When the host has focus, native focus is moved into the TextBox so that
				// keystrokes reach it.
				if (HostControl.Focused)
				{
					if (!(Control.Focused))
					{
						Win32.SetFocus(Control.Handle);
					}
				}
			}
		}

		private void UpdateLocation()
		{
			// Prevents re-entry while ApplyStyle is assigning the font, since that assignment can
			// trigger another layout.
			if (SettingFont)
				return;

			var hc = HostControl;
			var tb = this.Control;

			if (tb == null || TextBox == null)
			{
				return;
			}

			var view = hc as IView;
			// Detaching the TextBox hides it whenever the element is not visible or has no hosting
			// view.
			if (view == null || IsVisible == false)
			{
				tb.Parent = null;
				return;
			}

			// calculate client area of a host control
			Rectangle r1 = view.GetBounds(this, true, true);
			Rectangle r0 = view.GetBounds(this, true, false);

			Rectangle r2 = r1;
			// Walks up the parent chain, offsetting and clipping the rectangle at each level, to
			// find how much of the box is actually on screen.
			for (Control p = hc; p.Parent != null; p = p.Parent)
			{
				var bounds = p.Bounds;
				if (p is Form && (p as Form).IsMdiChild)
				{
					// calculate actual location of MDI child in container
					int captionHeight = p.Bounds.Height - p.ClientRectangle.Height;
					bounds.Y += captionHeight;
					bounds.Height -= captionHeight;
				}

				r2.Offset(bounds.X, bounds.Y);
				r2.Intersect(bounds);
			}

			// validate box control's position :
			// if out of client area, then clip it and hide the child controls otherwise
			if (r2.Width < 2 || r2.Height < 2)
			{
				// An unfocused box is detached. A focused one is parked far off-screen instead,
				// because detaching it would drop focus.
				if (!tb.ContainsFocus)
				{
					tb.Parent = null;
					return;
				}

				// Cannot focus control that is outside the parent's display window
				if (!_wasOffscreen)
				{
					tb.Bounds = new Rectangle(-32000, -32000, 0, 0);
					_wasOffscreen = true;
				}
				return;
			}

			if (tb.Parent != hc)
			{
				var handle = IntPtr.Zero;
				try
				{
					// Reading Handle forces creation of the native window. If that fails, the
					// element is invalidated so the attachment is tried again on a later pass.
					handle = tb.Handle;
				}
				catch (System.ComponentModel.Win32Exception) // Error creating window handle.
				{
					Invalidate();
				}
				finally
				{

					if (handle != IntPtr.Zero)
					{
						tb.Parent = hc;
						// enforce location update on any parent change
						_oldPos = Rectangle.Empty;
					}
				}
			}

			if (!TextBox.Multiline)
			{
				// two alignment modes : Center and Far
				Alignment valign = RenderStyle.VerticalAlignment;
				if (valign == Alignment.Center || valign == Alignment.Far)
				{
					// The single-line text height is taken as the font height plus 2. For example,
					// with r1.Height = 30 and a font height of 15, d = 13. Far then shifts the box
					// down 13 pixels, and Center shifts it down 6 pixels.
					int h = TextBox.Font.Height + 2;
					// Clamped at zero, so that a short area never shifts the box upward.
					int d = Math.Max(0, r1.Height - h);

					switch (valign)
					{
						case Alignment.Far:
							// From Top
							r1.Offset(0, d);
							r1.Height -= d;
							break;

						case Alignment.Center:
							// From Center
							d /= 2;
							r1.Offset(0, d);
							r1.Height -= d;
							break;
					}
				}
			}

			// Change the control just if it is necessary.
			if (_oldPos != r0 || _newPos != r1 || _wasOffscreen || !tb.Visible)
			{
				_oldPos = r0;
				_newPos = r1;
				_wasOffscreen = false;
				tb.Bounds = r1;
				tb.Visible = true;
			}
		}

		public override void ApplyStyle()
		{
			TextBox textBox = this.TextBox;
			if (Owner != null && textBox != null)
			{
				textBox.ReadOnly = !Owner.IsEnabled || _readOnly;
				// Alpha is forced to 255 because a TextBox rejects transparent colours.
				textBox.ForeColor = Color.FromArgb(255, GetForeColor(this, false));
				textBox.BackColor = Color.FromArgb(255, GetBackColor(this));

				if (!SettingFont)
				{
					// The flag guards the font assignment against the re-entry that UpdateLocation
					// checks for.
					SettingFont = true;
					textBox.Font = GetFont(this);
					SettingFont = false;
				}
				UpdateAlignment();

			}
		}

		/// <summary>
		/// These empty overrides suppress the base class's focus handling.
		/// </summary>
		public override void OnGotFocus(EventArgs e)
		{
		}

		public override void OnLostFocus(EventArgs e)
		{
		}

		/// <summary>
		/// Only the hot state is cleared when the mouse leaves. No repaint is requested here.
		/// </summary>
		public override void OnMouseLeave(EventArgs e)
		{
			IsHot = false;
		}
	}
}


namespace C1.Win.Input.GrapeCity.Text.Filters
{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Defines fine grained filtering capability of a desired set of input characters. 
	/// </summary>

	[Serializable()]
	internal class CharacterFilter
	{
		private bool _include = true;
		private bool _autoConvert = true;

		/// <summary>
		/// Initializes a new instance of the CharacterFilter class.
		/// </summary>
		public CharacterFilter()
		{
		}

		/// <summary>
		/// Specifies whether the filter is inclusive. 
		/// </summary>
		public bool Include
		{
			get
			{
				return _include;
			}
			set
			{
				_include = value;
			}
		}

		/// <summary>
		/// Specifies whether the characters should be converted when necessary. 
		/// </summary>
		public bool AutoConvert
		{
			get
			{
				return _autoConvert;
			}
			set
			{
				_autoConvert = value;
			}
		}

		/// <summary>
		/// Validates if the input character should be accepted. 
		/// </summary>
		/// <param name="c">Input character.</param>
		/// <returns>true if the input character is within the valid character set; otherwise, false.</returns>
		public bool IsAllowed(char c)
		{
			int length;
			// Returns the raw match result. Include is not applied here, unlike in FilterAt.
			return MatchesAt(c.ToString(), 0, out length);

		}

		/// <summary>
		/// Validates if the given string should be accepted at the start index. 
		/// </summary>
		/// <param name="input">Input string.</param>
		/// <param name="start">Index to start matching the string.</param>
		/// <param name="length">Output length of the input string that is accepted.</param>
		/// <returns>true if the input string is within the valid character set; otherwise, false.</returns>
		public virtual bool MatchesAt(string input, int start, out int length)
		{
			// The base filter matches nothing. Subclasses fall back here with a length of 1 when
			// their own test fails.
			length = 1;
			return false;
		}

		/// <summary>
		/// Returns a string that the supplied string will convert to.
		/// </summary>
		/// <param name="input">Input string</param>
		/// <param name="start">Starting index to convert the string.  The starting index will be advanced.</param>
		/// <returns>Converted string, an empty string if the input is invalid.</returns>
		public string FilterNext(string input, ref int start)
		{
			// FilterAt always advances start by at least one. This wrapper restores start when
			// nothing was produced, so a rejected character leaves the caller's position
			// unchanged.
			int matched = 1;
			int s = start;
			string converted = FilterAt(input, ref start, out matched);
			if (string.IsNullOrEmpty(converted))
				start = s;
			return converted;
		}

		/// <summary>
		/// Returns a string that the supplied string will convert to.
		/// </summary>
		/// <param name="input">Input string.</param>
		/// <param name="start">Starting index to convert the string.  The starting index will be advanced.</param>
		/// <param name="length">Length of converted string that is accepted.</param>
		/// <returns>Converted string, an empty string if the input is invalid.</returns>
		public string FilterAt(string input, ref int start, out int length)
		{
			// Null input, empty input or an out-of-range start still advances start by one and
			// yields an empty string, so a scanning loop cannot stall on bad input.
			if (input == null || input.Length == 0 || start < 0 || start >= input.Length)
			{
				length = 1;
				start++;
				return string.Empty;
			}
			//base case: the string is ascii or does not violate the filter's include/exclude condition
			string result = string.Empty;
			length = 1;
			bool checker = MatchesAt(input, start, out length);
			// A character is kept as typed when its match result agrees with Include. That means
			// it matched an inclusive filter, or did not match an exclusive one.
			if (checker && Include || !checker && !Include)
				result = input.Substring(start, length);
			else if (AutoConvert) //try to convert
				result = ConvertToValidString(input, start, ref length);
			// A zero length is forced to 1 so that start always moves forward.
			if (length == 0)
				length = 1;
			start += length;
			return result;
		}

		/// <summary>
		/// Attempts to convert the closest matching sequence within the input string to something that will pass the include/exclude rule.
		/// </summary>
		/// <param name="input">Input string.</param>
		/// <param name="start">Index to convert the string</param>
		/// <param name="length">Length of converted string that is accepted.</param>
		/// <returns>Converted string that passes the include/exclude rule; otherwise, empty string.</returns>
		private string ConvertToValidString(string input, int start, ref int length)
		{
			bool match = false;
			bool fullMatch;
			//try to convert the string: is the full string convertible?
			string result = ConvertFormatted(input, start, ref length, out fullMatch);
			if (!string.IsNullOrEmpty(result))
			{
				for (int i = 0; i < result.Length; i++)
				{
					int len = 1;
					match = Include ? MatchesAt(result, i, out len) : !MatchesAt(result, i, out len);
					if (!match)
						break;
				    // Skips the extra characters when a match spans more than one character. For
				    // example, len 2 moves i forward by two in total.
				    i += len - 1;
				}

				//specified match convertable string
				if (match)
					return result;
			}

			//if the full conversion matched but its characters are illegal, return empty result
			if (fullMatch)
				return string.Empty;

			// Fallback step: tries each variant of the character at start, and returns the first
			// one whose characters all pass the rule.
			CharInput charInput = CharInput.FromString(input, start);
			ITextSplitter splitter = charInput.CreateKey();
			while (splitter.TryAdvance())
			{
				string val = new string(splitter.Delimiters);
				for (int i = 0; i < val.Length; i++)
				{
					int len = 1;
					match = Include ? MatchesAt(val, i, out len) : !MatchesAt(val, i, out len);
					if (!match)
						break;
					i += len - 1;
				}
				//specified match convertable string
				if (match)
				{
					// The accepted length becomes the number of variants, which tells FilterAt how
					// far to advance start.
					length = charInput.Variants.Length;
					return val;
				}
			}
			//return empty string
			return string.Empty;
		}
		/// <summary>
		/// Attempts to convert the full input string to something that will pass the include/exclude rule.
		/// </summary>
		/// <param name="input">Input string.</param>
		/// <param name="start">Index to start matching the string.</param>
		/// <param name="end">Last Index of converted match.</param>
		/// <param name="match">Output boolean true if specified match occurred.</param>
		/// <returns>Converted string that passes the include/exclude rule; otherwise, empty string.</returns>
		public virtual string ConvertFormatted(string input, int start, ref int end, out bool match)
		{
			// The base filter offers no conversion, so ConvertToValidString falls through to the
			// variant search.
			match = false;
			return string.Empty;
		}

		/// <summary>
		/// Returns a list of all input filters contained in this filter, including itself if the input filter is a collection.
		/// </summary>
		/// <typeparam name="T">Type of input filter to locate.</typeparam>
		/// <returns>List of all contained input filters.</returns>
		public virtual List<T> GetFilters<T>() where T : CharacterFilter
		{
			List<T> list = new List<T>();

			// The result includes this filter itself when it is of type T. Composite filters add
			// their children after it.
			T filter = this as T;
			if (filter != null)
				list.Add(filter);

			return list;
		}

	}
}
namespace C1.Win.Input.GrapeCity.Text.Filters
{
	using System;
		
	/// <summary>
	/// Allows only full width characters.
	/// </summary>
	[Serializable]
	internal class FullWidthFilter : CharacterFilter
	{
		/// <summary>
		/// Initializes a new instance of the FullWidthFilter class.
		/// </summary>
		public FullWidthFilter()
		{
		}

		/// <summary>
		/// Validates if the given string should be accepted.
		/// </summary>
		/// <param name="input">Input string.</param>
		/// <param name="start">Index to start matching the string.</param>
		/// <param name="length">Output Length of the input string that is accepted.</param>
		/// <returns>true if full width character; otherwise, false.</returns>
		public override bool MatchesAt(string input, int start, out int length)
		{
			// Each one-character filter reports a length of 1 on success. On failure it falls back
			// to the base filter, which returns false with length 1.
			if (CharHelper.IsFullWidth(input[start]))
			{
				length = 1;
				return true;
			}
			
			return base.MatchesAt(input, start, out length);
		}
	}
}
namespace C1.Win.Input.GrapeCity.Text.Filters
{
	using System;
		
	/// <summary>
	/// Allows only full width katakana characters.
	/// </summary>
	[Serializable]
	internal class FullWidthKatakanaFilter : CharacterFilter
	{
		/// <summary>
		/// Initializes a new instance of the FullWidthKatakanaFilter class.
		/// </summary>
		public FullWidthKatakanaFilter()
		{
		}

		/// <summary>
		/// Validates if the given string should be accepted.
		/// </summary>
		/// <param name="input">Input string.</param>
		/// <param name="start">Index to start matching the string.</param>
		/// <param name="length">Output Length of the input string that is accepted.</param>
		/// <returns>true if full-width Katakana; otherwise, false.</returns>
		public override bool MatchesAt(string input, int start, out int length)
		{
			if (CharHelper.IsFullWidth(input[start]) && CharHelper.IsKatakana(input[start]))
			{
				length = 1;
				return true;
			}

			return base.MatchesAt(input, start, out length);
		}
	}
}
namespace C1.Win.Input.GrapeCity.Text.Filters
{
	using System;
		
	/// <summary>
	/// Allows only full width symbols.
	/// </summary>
	[Serializable]
	internal class FullWidthSymbolsFilter : CharacterFilter
	{
		/// <summary>
		/// Initializes a new instance of the FullWidthSymbolsFilter class.
		/// </summary>
		public FullWidthSymbolsFilter()
		{
		}

		/// <summary>
		/// Validates if the given string should be accepted.
		/// </summary>
		/// <param name="input">Input string.</param>
		/// <param name="start">Index to start matching the string.</param>
		/// <param name="length">Output Length of the input string that is accepted.</param>
		/// <returns>true if full-width symbol; otherwise, false.</returns>
		public override bool MatchesAt(string input, int start, out int length)
		{
			if (CharHelper.IsFullWidth(input[start]) && CharHelper.IsSymbol(input[start]))
			{
				length = 1;
				return true;
			}

			return base.MatchesAt(input, start, out length);
		}
	}
}
namespace C1.Win.Input.GrapeCity.Text.Filters
{

	using System;
		
	/// <summary>
	/// Allows only half width characters.
	/// </summary>
	[Serializable]
	internal class HalfWidthFilter : CharacterFilter
	{
		/// <summary>
		/// Initializes a new instance of the HalfWidthFilter class.
		/// </summary>
		public HalfWidthFilter()
		{
		}

		/// <summary>
		/// Validates if the given string should be accepted.
		/// </summary>
		/// <param name="input">Input string.</param>
		/// <param name="start">Index to start matching the string.</param>
		/// <param name="length">Output Length of the input string that is accepted.</param>
		/// <returns>true if half-width character; otherwise, false.</returns>
		public override bool MatchesAt(string input, int start, out int length)
		{
			if (!CharHelper.IsFullWidth(input[start]))
			{
				length = 1;
				return true;
			}
			
			return base.MatchesAt(input, start, out length);
		}
	}
}
namespace C1.Win.Input.GrapeCity.Text.Filters
{

	using System;
		
	/// <summary>
	/// Allows only half width katakana characters.
	/// </summary>
	[Serializable]
	internal class HalfWidthKatakanaFilter : CharacterFilter
	{
		/// <summary>
		/// Initializes a new instance of the HalfWidthKatakanaFilter class.
		/// </summary>
		public HalfWidthKatakanaFilter()
		{
		}

		/// <summary>
		/// Validates if the given string should be accepted.
		/// </summary>
		/// <param name="input">Input string.</param>
		/// <param name="start">Index to start matching the string.</param>
		/// <param name="length">Output Length of the input string that is accepted.</param>
		/// <returns>true if half-width katakana; otherwise, false.</returns>
		public override bool MatchesAt(string input, int start, out int length)
		{
			if (!CharHelper.IsFullWidth(input[start]) && CharHelper.IsKatakana(input[start]))
			{
				length = 1;
				return true;
			}

			return base.MatchesAt(input, start, out length);
		}
	}
}
namespace C1.Win.Input.GrapeCity.Text.Filters
{

	using System;
		
	/// <summary>
	/// Allows only half width symbols.
	/// </summary>
	[Serializable]
	internal class HalfWidthSymbolsFilter : CharacterFilter
	{
		/// <summary>
		/// Initializes a new instance of the HalfWidthSymbolsFilter class.
		/// </summary>
		public HalfWidthSymbolsFilter()
		{
		}

		/// <summary>
		/// Validates if the given string should be accepted.
		/// </summary>
		/// <param name="input">Input string.</param>
		/// <param name="start">Index to start matching the string.</param>
		/// <param name="length">Output Length of the input string that is accepted.</param>
		/// <returns>true if half-width characters; otherwise, false.</returns>
		public override bool MatchesAt(string input, int start, out int length)
		{
			if (!CharHelper.IsFullWidth(input[start]) && CharHelper.IsSymbol(input[start]))
			{
				length = 1;
				return true;
			}

			return base.MatchesAt(input, start, out length);
		}
	}
}
namespace C1.Win.Input.GrapeCity.Text.Filters
{

	using System;
		
	/// <summary>
	/// Allows only hiragana characters.
	/// </summary>
	[Serializable]
	internal class HiraganaFilter : CharacterFilter
	{
		/// <summary>
		/// Initializes a new instance of the HiraganaFilter class.
		/// </summary>
		public HiraganaFilter()
		{
		}

		/// <summary>
		/// Validates if the given string should be accepted.
		/// </summary>
		/// <param name="input">Input string.</param>
		/// <param name="start">Index to start matching the string.</param>
		/// <param name="length">Output Length of the input string that is accepted.</param>
		/// <returns>true if hiragana character; otherwise, false.</returns>
		public override bool MatchesAt(string input, int start, out int length)
		{
			if (CharHelper.IsHiragana(input[start]))
			{
				length = 1;
				return true;
			}
			
			return base.MatchesAt(input, start, out length);
		}
	}
}

namespace C1.Win.Input.GrapeCity.Text.Filters
{
	using System;
		
	/// <summary>
	/// Provides a method to intersect (boolean AND) multiple filters to produce a resultant filter.
	/// All filters must accept a character for the result to be accepted.
	/// </summary>
	[Serializable]
	internal class IntersectFilter : CharacterFilter
	{
		private CharacterFilter[] _filters;

		/// <summary>
		/// Initializes a new instance of the IntersectFilter class to intersect (boolean AND) multiple input filters.
		/// </summary>
		/// <param name="filters">Set of CharacterFilters to be intersected.</param>
		public IntersectFilter(CharacterFilter[] filters)
		{
			_filters = filters;
		}

		/// <summary>
		///  Validates the input string with the inluded/excluded filters by boolean AND.
		/// </summary>
		/// <param name="input">Input string.</param>
		/// <param name="start">Index to start matching the string.</param>
		/// <param name="length">Output Length of the input string that is accepted.</param>
		/// <returns>true if satisfies the condition; otherwise, false.</returns>		
		public override bool MatchesAt(string input, int start, out int length)
		{
			// The accepted length is the largest length reported by any child filter.
			length = 1;

			// With no child filters the intersection matches nothing, just like the base filter.
			if (_filters == null || _filters.Length == 0)
				return base.MatchesAt(input, start, out length);

			for (int i = 0; i < _filters.Length; i++)
			{
				int matched;
				bool include = _filters[i].MatchesAt(input, start, out matched);

				length = Math.Max(length, matched);

				// Each child is judged against its own Include setting. One disagreement rejects
				// the character.
				if (include != _filters[i].Include)
					return false;
			}
			return true;
		}

		/// <summary>
		/// Returns a list of all contained input filters.
		/// </summary>
		/// <typeparam name="T">Type of input filter to locate.</typeparam>
		/// <returns>List of all contained input filters.</returns>
		public override List<T> GetFilters<T>()
		{
			// Collects filters recursively, so nested intersections contribute their own children
			// as well.
			List<T> list = base.GetFilters<T>();

			if (_filters != null && _filters.Length != 0)
			{
				for (int i = 0; i < _filters.Length; i++)
				{
					list.AddRange(_filters[i].GetFilters<T>());
				}
			}

			return list;
		}

		/// <summary>
		/// Converts the input to a valid string using a format combined from the contained variation filters.
		/// </summary>
		/// <param name="input">The input.</param>
		/// <param name="start">The start.</param>
		/// <param name="length">The length.</param>
		/// <param name="match">if set to <c>true</c> [match].</param>
		/// <returns>The converted string.</returns>
		public override string ConvertFormatted(string input, int start, ref int length, out bool match)
		{
			//combine the formats of all contained variation filters
			List<VariationFilter> filters = GetFilters<VariationFilter>();
			// Merges the formats of all nested variation filters into one mask, so that conversion
			// targets the combined set.
			string mask = VariationFilter.BuildFormat(filters.ToArray());
			VariationFilter maskFilter = new VariationFilter() { Format = mask };
			
			return maskFilter.ConvertFormatted(input, start, ref length, out match);
		}
	}
}
namespace C1.Win.Input.GrapeCity.Text.Filters
{
	using System;

	/// <summary>
	/// Represents a limited filter characters inclusive.
	/// </summary>
	[Serializable()]
	internal class LimitedFilter : CharacterFilter
	{
		private string _includeChars = string.Empty;
		private string _excludeChars = string.Empty;

		/// <summary>
		/// Initializes a new instance of the LimitedFilter class.
		/// </summary>
		/// <param name="includes">Character set to include.</param>
		/// <param name="excludes">Character set to exclude.</param>
		public LimitedFilter(string includes, string excludes)
		{
			_includeChars = includes;
			_excludeChars = excludes;
		}

		/// <summary>
		/// Validates if the given string should be accepted.
		/// </summary>
		/// <param name="input"> Input string.</param>
		/// <param name="start">Index to start matching the string.</param>
		/// <param name="length">Output Length of the input string that is accepted.</param>
		/// <returns>true if include characters; otherwise, false.</returns>
		public override bool MatchesAt(string input, int start, out int length)
		{
			// Accepts a character that appears in the include set, or one that is absent from the
			// exclude set. An empty string disables its own clause.
			if ((_includeChars != "" && _includeChars.IndexOf(input[start]) > -1) ||
				(_excludeChars != "" && _excludeChars.IndexOf(input[start]) == -1))
			{
				length = 1;
				return true;
			}

			return base.MatchesAt(input, start, out length);
		}
	}
}

internal static class ExpiredLicense2
{
	private static System.Text.Encoding encodingCache;
	private static object syncRoot = new object();
	private static bool isShiftJisAvailable;
	private static readonly List<KuTenRange> kuTenRanges;

	static ExpiredLicense2()
	{
		isShiftJisAvailable = true;
		kuTenRanges = new List<KuTenRange>();

		// Checks whether code page 932 is registered at all. If it is not, no ranges are added,
		// and IsKanji, TryGetKuTenLabel, IsSingleByte and IsShiftJisText all return false.
		System.Text.EncodingInfo[] ei = System.Text.Encoding.GetEncodings();
		isShiftJisAvailable = false;
		foreach (System.Text.EncodingInfo e in ei)
		{
			if (e.CodePage == 932)
			{
				isShiftJisAvailable = true;
				break;
			}
		}

		if (isShiftJisAvailable)
		{
			// Entries must stay in ascending code order because FindKuTenRange performs a binary
			// search over this list.
			kuTenRanges.Add(new KuTenRange(0x8140, 0x819E, "01区"));
			kuTenRanges.Add(new KuTenRange(0x819F, 0x81AC, "02区"));
			kuTenRanges.Add(new KuTenRange(0x81B8, 0x81BF, "02区"));
			kuTenRanges.Add(new KuTenRange(0x81C8, 0x81CE, "02区"));
			kuTenRanges.Add(new KuTenRange(0x81DA, 0x81E8, "02区"));
			kuTenRanges.Add(new KuTenRange(0x81F0, 0x81F7, "02区"));
			kuTenRanges.Add(new KuTenRange(0x81FC, 0x81FC, "02区"));
			kuTenRanges.Add(new KuTenRange(0x824F, 0x8258, "03区"));
			kuTenRanges.Add(new KuTenRange(0x8260, 0x8279, "03区"));
			kuTenRanges.Add(new KuTenRange(0x8281, 0x829A, "03区"));
			kuTenRanges.Add(new KuTenRange(0x829F, 0x82F1, "04区"));
			kuTenRanges.Add(new KuTenRange(0x8340, 0x8396, "05区"));
			kuTenRanges.Add(new KuTenRange(0x839F, 0x83B6, "06区"));
			kuTenRanges.Add(new KuTenRange(0x83BF, 0x83D6, "06区"));
			kuTenRanges.Add(new KuTenRange(0x8440, 0x8460, "07区"));
			kuTenRanges.Add(new KuTenRange(0x8470, 0x8491, "07区"));
			kuTenRanges.Add(new KuTenRange(0x849F, 0x84BE, "08区"));
			// The end codes are computed from the start codes. For example, 0x889F + 93 = 0x88FC,
			// and 0x8940 + 94 = 0x899E. Ranges whose end is written out stop short of a full row.
			kuTenRanges.Add(new KuTenRange(0x889F, 0x889F + 93, "16区"));
			kuTenRanges.Add(new KuTenRange(0x8940, 0x8940 + 94, "17区"));
			kuTenRanges.Add(new KuTenRange(0x899F, 0x899F + 93, "18区"));
			kuTenRanges.Add(new KuTenRange(0x8A40, 0x8A40 + 94, "19区"));
			kuTenRanges.Add(new KuTenRange(0x8A9F, 0x8A9F + 93, "20区"));
			kuTenRanges.Add(new KuTenRange(0x8B40, 0x8B40 + 94, "21区"));
			kuTenRanges.Add(new KuTenRange(0x8B9F, 0x8B9F + 93, "22区"));
			kuTenRanges.Add(new KuTenRange(0x8C40, 0x8C40 + 94, "23区"));
			kuTenRanges.Add(new KuTenRange(0x8C9F, 0x8C9F + 93, "24区"));
			kuTenRanges.Add(new KuTenRange(0x8D40, 0x8D40 + 94, "25区"));
			kuTenRanges.Add(new KuTenRange(0x8D9F, 0x8D9F + 93, "26区"));
			kuTenRanges.Add(new KuTenRange(0x8E40, 0x8E40 + 94, "27区"));
			kuTenRanges.Add(new KuTenRange(0x8E9F, 0x8E9F + 93, "28区"));
			kuTenRanges.Add(new KuTenRange(0x8F40, 0x8F40 + 94, "29区"));
			kuTenRanges.Add(new KuTenRange(0x8F9F, 0x8F9F + 93, "30区"));
			kuTenRanges.Add(new KuTenRange(0x9040, 0x9040 + 94, "31区"));
			kuTenRanges.Add(new KuTenRange(0x909F, 0x909F + 93, "32区"));
			kuTenRanges.Add(new KuTenRange(0x9140, 0x9140 + 94, "33区"));
			kuTenRanges.Add(new KuTenRange(0x919F, 0x919F + 93, "34区"));
			kuTenRanges.Add(new KuTenRange(0x9240, 0x9240 + 94, "35区"));
			kuTenRanges.Add(new KuTenRange(0x829F, 0x929F + 93, "36区"));
			kuTenRanges.Add(new KuTenRange(0x9340, 0x9340 + 94, "37区"));
			kuTenRanges.Add(new KuTenRange(0x939F, 0x939F + 93, "38区"));
			kuTenRanges.Add(new KuTenRange(0x9440, 0x9440 + 94, "39区"));
			kuTenRanges.Add(new KuTenRange(0x949F, 0x949F + 93, "40区"));
			kuTenRanges.Add(new KuTenRange(0x9540, 0x9540 + 94, "41区"));
			kuTenRanges.Add(new KuTenRange(0x959F, 0x959F + 93, "42区"));
			kuTenRanges.Add(new KuTenRange(0x9640, 0x9640 + 94, "43区"));
			kuTenRanges.Add(new KuTenRange(0x969F, 0x969F + 93, "44区"));
			kuTenRanges.Add(new KuTenRange(0x9740, 0x9740 + 94, "45区"));
			kuTenRanges.Add(new KuTenRange(0x979F, 0x979F + 93, "46区"));
			kuTenRanges.Add(new KuTenRange(0x9840, 0x9872, "47区"));
			kuTenRanges.Add(new KuTenRange(0x989F, 0x989F + 93, "48区"));
			kuTenRanges.Add(new KuTenRange(0x9940, 0x9940 + 94, "49区"));
			kuTenRanges.Add(new KuTenRange(0x999F, 0x999F + 93, "50区"));
			kuTenRanges.Add(new KuTenRange(0x9A40, 0x9A40 + 94, "51区"));
			kuTenRanges.Add(new KuTenRange(0x9A9F, 0x9A9F + 93, "52区"));
			kuTenRanges.Add(new KuTenRange(0x9B40, 0x9B40 + 94, "53区"));
			kuTenRanges.Add(new KuTenRange(0x9B9F, 0x9B9F + 93, "54区"));
			kuTenRanges.Add(new KuTenRange(0x9C40, 0x9C40 + 94, "55区"));
			kuTenRanges.Add(new KuTenRange(0x9C9F, 0x9C9F + 93, "56区"));
			kuTenRanges.Add(new KuTenRange(0x9D40, 0x9D40 + 94, "57区"));
			kuTenRanges.Add(new KuTenRange(0x9D9F, 0x9D9F + 93, "58区"));
			kuTenRanges.Add(new KuTenRange(0x9E40, 0x9E40 + 94, "59区"));
			kuTenRanges.Add(new KuTenRange(0x9E9F, 0x9E9F + 93, "60区"));
			kuTenRanges.Add(new KuTenRange(0x9F40, 0x9F40 + 94, "61区"));
			kuTenRanges.Add(new KuTenRange(0x9F9F, 0x9F9F + 93, "62区"));
			kuTenRanges.Add(new KuTenRange(0xE040, 0xE040 + 94, "63区"));
			kuTenRanges.Add(new KuTenRange(0xE09F, 0xE09F + 93, "64区"));
			kuTenRanges.Add(new KuTenRange(0xE140, 0xE140 + 94, "65区"));
			kuTenRanges.Add(new KuTenRange(0xE19F, 0xE19F + 93, "66区"));
			kuTenRanges.Add(new KuTenRange(0xE240, 0xE240 + 94, "67区"));
			kuTenRanges.Add(new KuTenRange(0xE29F, 0xE29F + 93, "68区"));
			kuTenRanges.Add(new KuTenRange(0xE340, 0xE340 + 94, "69区"));
			kuTenRanges.Add(new KuTenRange(0xE39F, 0xE39F + 93, "70区"));
			kuTenRanges.Add(new KuTenRange(0xE440, 0xE440 + 94, "71区"));
			kuTenRanges.Add(new KuTenRange(0xE49F, 0xE49F + 93, "72区"));
			kuTenRanges.Add(new KuTenRange(0xE540, 0xE540 + 94, "73区"));
			kuTenRanges.Add(new KuTenRange(0xE59F, 0xE59F + 93, "74区"));
			kuTenRanges.Add(new KuTenRange(0xE640, 0xE640 + 94, "75区"));
			kuTenRanges.Add(new KuTenRange(0xE69F, 0xE69F + 93, "76区"));
			kuTenRanges.Add(new KuTenRange(0xE740, 0xE740 + 94, "77区"));
			kuTenRanges.Add(new KuTenRange(0xE79F, 0xE79F + 93, "78区"));
			kuTenRanges.Add(new KuTenRange(0xE840, 0xE840 + 94, "79区"));
			kuTenRanges.Add(new KuTenRange(0xE89F, 0xE89F + 93, "80区"));
			kuTenRanges.Add(new KuTenRange(0xE940, 0xE940 + 94, "81区"));
			kuTenRanges.Add(new KuTenRange(0xE99F, 0xE99F + 93, "82区"));
			kuTenRanges.Add(new KuTenRange(0xEA40, 0xEA40 + 94, "83区"));
			kuTenRanges.Add(new KuTenRange(0xEA9F, 0xEAA4, "84区"));
		}
	}

	private static System.Text.Encoding ShiftJisEncoding
	{
		get
		{
			// Double-checked lock, so that concurrent first callers create the encoding only once.
			if (encodingCache == null)
			{
				lock (syncRoot)
				{
					if (encodingCache == null)
					{
						try
						{
							encodingCache = System.Text.Encoding.GetEncoding(932);
						}
						catch (Exception)
						{
							isShiftJisAvailable = false;
							encodingCache = System.Text.Encoding.ASCII;
						}

					}
				}
			}
			return encodingCache;
		}
	}

	public static bool IsShiftJisChar(char ch)
	{
		return IsShiftJisText(new char[] { ch });
	}


	public static bool IsShiftJisText(char[] ch)
	{
		if (isShiftJisAvailable)
		{
			System.Text.Encoding hEncoding = ShiftJisEncoding;
			// This is a round trip through Shift-JIS. A character the code page cannot represent
			// comes back as a substitute, so the comparison below fails for it.
			char[] outch = hEncoding.GetChars(hEncoding.GetBytes(ch));

			// A length change means some character did not survive the round trip one-for-one.
			if (ch.Length != outch.Length)
			{
				return false;
			}

			for (int i = 0; i < ch.Length; i++)
			{
				if (ch[i] - outch[i] != 0)
				{
					return false;
				}
			}
			return true;
		}

		return false;
	}

	private static KuTenRange FindKuTenRange(char ch)
	{
		if (!isShiftJisAvailable)
			return null;

		System.Text.Encoding enc = ShiftJisEncoding;
		byte[] ret = enc.GetBytes(new char[] { ch });
		char[] outch = enc.GetChars(ret);

		// Only characters that encode to exactly two bytes and decode back to the same single
		// character are looked up. Single-byte characters and unmappable characters fall through
		// to null.
		if (ret.Length == 2 && outch.Length == 1 && outch[0] - ch == 0)
		{
			// Joins the lead and trail bytes into one big-endian code so it can be compared with
			// the table bounds. For example, bytes 0x88 and 0x9F give 0x889F.
			int code = (((int)ret[0]) << 8 & 0xFF00 | (int)ret[1]) & 0xFFFF;

			int start = 0;
			int end = kuTenRanges.Count - 1;

			// This binary search works only while kuTenRanges is sorted by code and the ranges do
			// not overlap. IsAbove means the code lies past this range's end, so the search
			// continues in the upper half. Otherwise it continues in the lower half.
			while (start <= end)
			{
				int pivot = (start + end) >> 1;
				KuTenRange region = kuTenRanges[pivot];

				if (region.Contains(code))
					return region;

				if (region.IsAbove(code))
					start = pivot + 1;
				else
					end = pivot - 1;
			}
		}
		return null;
	}

	public static bool IsKanji(char ch)
	{
		return FindKuTenRange(ch) != null;
	}

	/// <summary>
	/// On failure, location is set to an empty string rather than null.
	/// </summary>
	public static bool TryGetKuTenLabel(char ch, out string location)
	{
		KuTenRange r = FindKuTenRange(ch);
		if (r == null)
		{
			location = string.Empty;
			return false;
		}
		location = r.Label;

		return true;
	}

	public static bool IsSingleByte(char ch)
	{
		if (!isShiftJisAvailable)
			return false;

		System.Text.Encoding enc = ShiftJisEncoding;
		byte[] ret = enc.GetBytes(new char[] { ch });
		char[] outch = enc.GetChars(ret);

		if (ret.Length == 1 && outch.Length == 1 && outch[0] - ch == 0)
		{
			byte code = ret[0];
			// Accepts only single-byte codes from 0x20 to 0x7E and from 0xA1 to 0xDF. Any other
			// single-byte code that round-trips, such as a control character, still returns false.
			if ((code >= 0x20 && code <= 0x7E) || (code >= 0xA1 && code <= 0xDF))
			{
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Represents a range of Shift-JIS codes within one ku (row).
	/// </summary>
	private class KuTenRange
	{
		private int startCode;
		private int endCode;
		private string label;

		public KuTenRange(int startCode, int endCode, string label)
		{
			this.startCode = startCode;
			this.endCode = endCode;
			this.label = label;
		}

		public string Label
		{
			get { return label; }
		}

		/// <summary>
		/// Both bounds are inclusive.
		/// </summary>
		public bool Contains(int code)
		{
			return code >= startCode && code <= endCode;
		}

		public bool IsBelow(int code)
		{
			return code < startCode;
		}

		/// <summary>
		/// True when the code lies past this range, meaning the search must move to higher entries.
		/// </summary>
		public bool IsAbove(int code)
		{
			return code > endCode;
		}
	}
}
