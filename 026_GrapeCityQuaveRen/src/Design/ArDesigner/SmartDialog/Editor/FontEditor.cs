/*
 * Builds a smart-panel editor for a font and writes each change back to the owner component's
 * "Font" property as a new Font. The constructor creates the child editors, all but the optional
 * colour editor bound to the initial font, and wires their Validated events to FontValidated.
 * FontValidated rebuilds a Font from every control's current value, so any single edit replaces
 * the whole font. DoLayout places the controls in two columns row by row and caches the resulting
 * size until the next layout pass clears it.
 */
namespace GrapeCity.QuaveRen.Design.ArDesigner.SmartDialog.Editor
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.Drawing;
	using System.Globalization;
	using System.Windows.Forms;
	using GrapeCity.QuaveRen.Design.Controls;
	using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
	using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
	using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
	using GrapeCity.QuaveRen.Design.Resources;

	internal sealed class FontEditor : DesignerActionContainer
	{
		/// <summary>
		/// Combo item texts; FontValidated treats index 0 as the plain state and index 1 as Italic
		/// or Bold, so the item order must stay as added.
		/// </summary>
		private const string FONT_STYLE_NORMAL = "Normal";
		private const string FONT_STYLE_ITALIC = "Italic";
		private const string FONT_STYLE_BOLD = "Bold";

		private readonly IServiceProvider _serviceProvider;
		private readonly IDesignerHost _host;
		private bool _isInitialized;
		private TypedValueEditor _fontName;
		private LabelEx _fontSizeLabel;
		private ComboBoxEx _fontSize;
		private AssociatedControlGroup _fontSizeControlGroup;
		private TypedValueEditor _fontColor;
		private LabelEx _fontDecorationLabel;
		private TypedValueEditor _fontUnderline;
		private TypedValueEditor _fontStrikeout;
		private TypedValueEditor _fontGdicharset;
		private TypedValueEditor _fontGdivertical;
		private LabelEx _labelfontStyle;
		private ComboBoxEx _fontStyle;
		private AssociatedControlGroup _fontStyleControlGroup;
		private LabelEx _labelfontWeight;
		private ComboBoxEx _fontWeight;
		private AssociatedControlGroup _fontWeightControlGroup;

		private readonly IComponent _owner;
		private readonly bool _showColor;
		private readonly Font _font;
		private ComponentProperty _componentPropertyFont;
		private readonly DdrDesigner.Services.UI.DesignerActionUI.Controls.IUserMessageProvider _userMessageProvider;
		/// <summary>
		/// Lets the size box accept whitespace, signs, parentheses, a decimal point, an exponent or
		/// a currency symbol; whether the parsed number is a usable size is left to the trial Font
		/// in FontValidated.
		/// </summary>
		private const NumberStyles NumberStyle =
			NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite |
			NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign |
			NumberStyles.AllowParentheses | NumberStyles.AllowDecimalPoint |
			NumberStyles.AllowExponent | NumberStyles.AllowCurrencySymbol;
		/// <summary>
		/// Object array so it can go straight into Items.AddRange; these are only suggestions,
		/// since FontValidated parses whatever text is in the box.
		/// </summary>
		private static readonly object[] FONT_SIZE =
		{
			8, 9, 10, 11, 12, 14, 16, 18, 20, 24, 30, 36, 48
		};

		/// <summary>
		/// Defaults to showing the colour editor.
		/// </summary>
		public FontEditor(IServiceProvider serviceProvider, IComponent owner, Font font)
			: this(serviceProvider, owner, font, true)
		{
		}

		public FontEditor(IServiceProvider serviceProvider, IComponent owner, Font font, bool showColor)
			: base(serviceProvider, false)
		{
			if (serviceProvider == null)
			{
				throw new ArgumentNullException("serviceProvider");
			}
			// A designer host is required; construction fails with ArgumentException when the
			// provider has none.
			_host = serviceProvider.GetService(typeof(IDesignerHost)) as IDesignerHost;
			if (_host == null)
			{
				throw new ArgumentException("IDesignerHost is not available.", "serviceProvider");
			}
			if (owner == null)
			{
				throw new ArgumentNullException("owner");
			}
			_serviceProvider = serviceProvider;
			// The message provider is optional; when it is null SetErrorMessage does nothing, so
			// parse errors are not shown.
			_userMessageProvider = _serviceProvider.GetService(typeof(DdrDesigner.Services.UI.DesignerActionUI.Controls.IUserMessageProvider)) as DdrDesigner.Services.UI.DesignerActionUI.Controls.IUserMessageProvider;
			_owner = owner;
			// Every rebuilt font is written through this property wrapper on the owner, not to the
			// font passed in.
			_componentPropertyFont = ComponentProperty.Create(owner, "Font");
			// Kept as the source of initial values and of Unit, which FontValidated copies into
			// each new font.
			_font = font;
			_showColor = showColor;
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			_isInitialized = false;
			using (new SuspendLayoutTransaction(this, true))
			{
				Controls.Clear();

				_fontName = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, CommonSmartPanel.Name, _font, "Name");
				_fontName.Validated += new EventHandler(FontValidated);

				_fontSizeLabel = new GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls.LabelEx(ServiceProvider);
				_fontSizeLabel.Text = CommonSmartPanel.FontSize;
				_fontSizeLabel.TextAlign = ContentAlignment.BottomLeft;

				_fontSize = new ComboBoxEx(ServiceProvider);
				_fontSize.Items.AddRange(FONT_SIZE);
				_fontSize.Validated += new EventHandler(FontValidated);
				_fontSize.Text = _font.Size.ToString();

				_fontSizeControlGroup = new AssociatedControlGroup(_fontSizeLabel, _fontSize, ServiceProvider);

				if (_showColor)
				{
					_fontColor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, CommonSmartPanel.FontColor, _owner, "ForeColor");
				}

				_fontDecorationLabel = new GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls.LabelEx(ServiceProvider);
				_fontDecorationLabel.Text = CommonSmartPanel.FontDecoration;
				_fontDecorationLabel.TextAlign = ContentAlignment.BottomLeft;

				_fontUnderline = new TypedValueEditor(ServiceProvider, LayoutStyle.NoLabel, CommonSmartPanel.FontUnderline, _font, "Underline");
				_fontUnderline.Validated += new EventHandler(FontValidated);

				_fontStrikeout = new TypedValueEditor(ServiceProvider, LayoutStyle.NoLabel, CommonSmartPanel.Strikeout, _font, "Strikeout");
				_fontStrikeout.Validated += new EventHandler(FontValidated);

				_fontGdicharset = new TypedValueEditor(
					ServiceProvider,
					LayoutStyle.LabelAbove,
					CommonSmartPanel.GdiCharset,
					_font,
					"GdiCharSet"
					);
				_fontGdicharset.Validated += new EventHandler(FontValidated);

				_fontGdivertical = new TypedValueEditor(ServiceProvider, LayoutStyle.NoLabel, CommonSmartPanel.GdiVertical, _font, "GdiVerticalFont");
				_fontGdivertical.Validated += new EventHandler(FontValidated);

				_labelfontStyle = new GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls.LabelEx(ServiceProvider);
				_labelfontStyle.Text = CommonSmartPanel.FontStyle;
				_labelfontStyle.TextAlign = ContentAlignment.BottomLeft;

				_fontStyle = new ComboBoxEx(ServiceProvider);
				_fontStyle.Items.Add(FONT_STYLE_NORMAL);
				_fontStyle.Items.Add(FONT_STYLE_ITALIC);
				_fontStyle.SelectedIndex = _font.Italic ? 1 : 0;
				_fontStyle.Validated += new EventHandler(FontValidated);

				_fontStyleControlGroup = new AssociatedControlGroup(_labelfontStyle, _fontStyle, ServiceProvider);

				_labelfontWeight = new GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls.LabelEx(ServiceProvider);
				_labelfontWeight.Text = CommonSmartPanel.FontWeight;
				_labelfontWeight.TextAlign = ContentAlignment.BottomLeft;

				_fontWeight = new ComboBoxEx(ServiceProvider);
				_fontWeight.Items.Add(FONT_STYLE_NORMAL);
				_fontWeight.Items.Add(FONT_STYLE_BOLD);
				_fontWeight.SelectedIndex = _font.Bold ? 1 : 0;
				_fontWeight.Validated += new EventHandler(FontValidated);

				_fontWeightControlGroup = new AssociatedControlGroup(_labelfontWeight, _fontWeight, ServiceProvider);

				Controls.Add(_fontName);
				Controls.Add(this._fontSizeControlGroup);
				Controls.Add(_fontStyleControlGroup);
				Controls.Add(_fontWeightControlGroup);
				if (_showColor)
				{
					Controls.Add(_fontColor);
				}
				Controls.Add(_fontDecorationLabel);
				Controls.Add(_fontUnderline);
				Controls.Add(_fontStrikeout);
				Controls.Add(_fontGdicharset);
				Controls.Add(_fontGdivertical);
				_isInitialized = true;
			}
		}

		/// <summary>
		/// An empty message posts a MessageKind.None message, which FontValidated uses after a
		/// successful step to replace an earlier error on the same control.
		/// </summary>
		private void SetErrorMessage(Control control, String errorMessage)
		{
			if (_userMessageProvider == null)
			{
				return;
			}
			DdrDesigner.Services.UI.DesignerActionUI.Controls.MessageKind kind = DdrDesigner.Services.UI.DesignerActionUI.Controls.MessageKind.None;
			if (errorMessage.Length > 0)
			{
				kind = DdrDesigner.Services.UI.DesignerActionUI.Controls.MessageKind.Error;
			}
			DdrDesigner.Services.UI.DesignerActionUI.Controls.UserMessage message = new DdrDesigner.Services.UI.DesignerActionUI.Controls.UserMessage(kind, errorMessage, control, true);
			_userMessageProvider.SetMessage(message);
		}

		internal void FontValidated(object sender, EventArgs e)
		{
			// Combines all flags from scratch, e.g. Italic and Bold both at index 1 with Underline
			// checked gives Italic | Bold | Underline.
			FontStyle fontStyle = FontStyle.Regular;
			if (_fontStyle.SelectedIndex == 1)
			{
				fontStyle |= FontStyle.Italic;
			}
			if (_fontWeight.SelectedIndex == 1)
			{
				fontStyle |= FontStyle.Bold;
			}
			if (((Boolean)_fontUnderline.Value))
			{
				fontStyle |= FontStyle.Underline;
			}
			if (((Boolean)_fontStrikeout.Value))
			{
				fontStyle |= FontStyle.Strikeout;
			}

			Single fontSize;
			try
			{
				// Parsing uses the current culture; the throwaway Font checks that name, size and
				// style are accepted together before anything is written, and any failure is
				// reported on the size box with no change made.
				fontSize = Single.Parse(_fontSize.Text, NumberStyle);
				using (new Font(_fontName.ControlText, fontSize, fontStyle))
				{
				}
			}
			catch (Exception ex)
			{
				SetErrorMessage(_fontSize, ex.Message);
				return;
			}
			SetErrorMessage(_fontSize, string.Empty);

			Byte charset;
			try
			{
				// A charset value that does not fit in a byte, or a font the second constructor
				// rejects, is reported on the charset editor and the owner's font is left as it
				// was.
				charset = Convert.ToByte(this._fontGdicharset.Value);
				Font newFont = new Font(_fontName.ControlText, fontSize, fontStyle, _font.Unit, charset, (Boolean)_fontGdivertical.Value);
				this._componentPropertyFont.SetValue(newFont);
			}
			catch (Exception ex)
			{
				SetErrorMessage(_fontGdicharset, ex.Message);
				return;
			}
			SetErrorMessage(_fontGdicharset, string.Empty);
		}

		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);
			// Clears the cache so DoLayout recomputes with the current client size instead of
			// returning stale bounds.
			this._cachedLayoutSize = Size.Empty;
			DoLayout();
		}

		private Size _cachedLayoutSize = Size.Empty;

		private Size DoLayout()
		{
			// Layout can be raised while InitializeComponent is still creating controls; returning
			// the cached size here avoids touching fields that are not yet set.
			if (!this._isInitialized)
			{
				return _cachedLayoutSize;
			}
			if (!_cachedLayoutSize.IsEmpty)
			{
				return _cachedLayoutSize;
			}

			using (new SuspendLayoutTransaction(this, true))
			{
				Size size = this._fontName.GetDesiredSize(this.Size);
				// base layout size;
				int indention = LayoutUtils.GetIndention(ControlRendering, _fontName);
				int gutter = LayoutUtils.GetGutter(ControlRendering, this._fontName, this._fontSizeControlGroup);
				int gap = LayoutUtils.GetGap(ControlRendering, this._fontName, _fontStyle);
				// line1
				int width = (ClientSize.Width - indention) / 2 - gutter / 2;
				int top = 0;
				_fontName.SetBounds(indention, top, width, size.Height);
				// Height is left to the group itself, since only X, Y and Width are specified; the
				// same applies to the later rows.
				_fontSizeControlGroup.SetBounds(
					_fontName.Right + gutter,
					top,
					width,
					0,
				   BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width
				   );
				//line2
				top = this._fontName.Bottom + LayoutUtils.GetGap(ControlRendering, this._fontName, _fontStyleControlGroup);
				gutter = LayoutUtils.GetGutter(ControlRendering, _fontStyleControlGroup, _fontWeightControlGroup);
				width = (ClientSize.Width - indention) / 2 - gutter / 2;

				_fontStyleControlGroup.SetBounds(
					indention,
					top,
					width,
					0,
				   BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width
				   );
				_fontWeightControlGroup.SetBounds(
					_fontStyleControlGroup.Right + gutter,
					top,
					width,
					0,
				   BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width
				   );
				//line3
				top = _fontWeightControlGroup.Bottom + LayoutUtils.GetGap(ControlRendering, _fontWeightControlGroup, _fontDecorationLabel);
				// Without the colour editor the gutter from the style/weight row is reused and the
				// decoration label moves to the first column.
				if (_showColor)
				{
					gutter = LayoutUtils.GetGutter(ControlRendering, _fontColor, _fontUnderline);
				}
				width = (ClientSize.Width - indention) / 2 - gutter / 2;
				if (_showColor)
				{
					_fontColor.SetBounds(
					indention,
					top,
					width,
					0,
					BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width
					);
					_fontDecorationLabel.SetBounds(_fontColor.Right + gutter,
						top,
						width,
						0,
						BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width
						);
				}
				else
				{
					_fontDecorationLabel.SetBounds(indention,
						top,
						width,
						0,
						BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width
						);
				}

				//line4
				top = this._fontDecorationLabel.Bottom;
				_fontUnderline.SetBounds(_fontDecorationLabel.Left, top, width, 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);
				//line5
				top = _fontUnderline.Bottom;
				_fontStrikeout.SetBounds(_fontDecorationLabel.Left, top, width, 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);
				//line6
				top = _fontStrikeout.Bottom + LayoutUtils.GetGap(ControlRendering, _fontStrikeout, _fontGdicharset);

				gutter = LayoutUtils.GetGutter(ControlRendering, this._fontGdicharset, this._fontGdivertical);
				width = (ClientSize.Width - indention) / 2 - gutter / 2;
				_fontGdicharset.SetBounds(
					indention,
					top,
					width,
					0,
					BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width
					);
				// Starts the vertical checkbox halfway down the charset editor so it sits beside
				// that editor's input rather than its label.
				_fontGdivertical.SetBounds(_fontGdicharset.Right + gutter,
					(top + _fontGdicharset.Bottom) / 2,
					width,
					0,
					BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width
					);

				// The panel height is the lower of the last two controls; width is the panel's
				// current width.
				top = Math.Max(_fontGdicharset.Bottom, this._fontGdivertical.Bottom);
				_cachedLayoutSize = new Size(Width, top);
			}

			return _cachedLayoutSize;
		}

		public override Size GetDesiredSize(Size availableSize)
		{
			return DoLayout();
		}

		private ControlRendering ControlRendering
		{
			get
			{
				return new ControlRendering(ServiceProvider);
			}
		}

		private IServiceProvider ServiceProvider
		{
			get
			{
				return _serviceProvider;
			}
		}

	}
}
