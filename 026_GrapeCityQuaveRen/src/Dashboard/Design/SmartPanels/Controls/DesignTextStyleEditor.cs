/*
 * Edits a report item's text style in a two-by-two grid laid out by TableLayoutContainer: font
 * family, style, size and color. CreateControls splits the text-style value into sub-properties
 * and fills the Editors grid. Size, style and color use typed-value editors, but the family is an
 * owner-drawn combo box run by its own handlers. Item 0 of the combo is an expression slot, drawn
 * as placeholder text; choosing it opens an expression dialog. Other items are font families, each
 * drawn with an "ab" sample in that font. Each committed choice is written back through the family
 * sub-property.
 */
using System;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources.Dashboard;
using GrapeCity.QuaveRen.Dashboard.Design.Properties;
using GrapeCity.QuaveRen.Dashboard.Design.Tools;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using Fonts = GrapeCity.QuaveRen.Dashboard.Design.Tools.Fonts;
using FontStyle = System.Drawing.FontStyle;


namespace GrapeCity.QuaveRen.Dashboard.Design.SmartPanels.Controls
{
	using Resources = GrapeCity.QuaveRen.Design.Resources.Dashboard.Resources;
	internal sealed class DesignTextStyleEditor : TableLayoutContainer
	{
		private readonly IServiceProvider _serviceProvider;
		private readonly IDesignerHost _host;
		private readonly ReportItem _reportItem;
		private readonly PropertyDescriptor _textStyleProperty;
		private const string _sampleText = "ab";
		/// <summary>
		/// Width in pixels of the sample column at the left of each combo item; item names are
		/// drawn to its right.
		/// </summary>
		private const int _abWidth = 30;
		/// <summary>
		/// Placeholder text drawn for item 0, the expression slot.
		/// </summary>
		private const string _expressionString = "<Expression...>";
		private ComboBoxEx _fontFamily;
		private FontFamilyExpressionInfoConverter _fontFamilyConverter;
		/// <summary>
		/// Family expression currently in effect; set by PopulateFontFamily and replaced on each
		/// committed selection.
		/// </summary>
		private ExpressionInfo _fontFamilyExpression;
		private PropertyDescriptor _familyProp;

		/// <summary>
		/// Passes false for doInit so the base builds no controls before the fields below are set;
		/// InitializeComponent runs explicitly at the end. The grid is 2 by 2, and reportItem is
		/// also the base's owner, so the base constructor rejects a null reportItem before the
		/// check here runs.
		/// </summary>
		public DesignTextStyleEditor(IServiceProvider serviceProvider, ReportItem reportItem, PropertyDescriptor textStyleProperty) : base(serviceProvider, reportItem, false, 2, 2)
		{
			if (serviceProvider == null) throw new ArgumentNullException(nameof(serviceProvider));
			_host = serviceProvider.GetService(typeof(IDesignerHost)) as IDesignerHost;

			if (_host == null) throw new ArgumentException("IDesignerHost is not available.", nameof(serviceProvider));

			if (reportItem == null) throw new ArgumentNullException(nameof(reportItem));
			if (textStyleProperty == null) throw new ArgumentNullException(nameof(textStyleProperty));
			_serviceProvider = serviceProvider;
			_reportItem = reportItem;
			_textStyleProperty = textStyleProperty;
			Dock = DockStyle.Fill;
			InitializeComponent();
		}

		protected override void CreateControls(object owner)
		{
			object textStyle = _textStyleProperty.GetValue(_reportItem);
			PropertyDescriptorCollection reportItemProperties = _textStyleProperty.Converter.GetProperties(textStyle);
			_familyProp = reportItemProperties[DesignTextStyle.FontFamilyPropertyName];
			var sizeProp = reportItemProperties[DesignTextStyle.FontSizePropertyName];
			var styleProp = reportItemProperties[DesignTextStyle.FontStylePropertyName];
			var colorProp = reportItemProperties[DesignTextStyle.FontColorPropertyName];

			var familyPanel = new VerticalPanel();
			LabelText = Resources.TextStyleCaption;

			_fontFamilyConverter = new FontFamilyExpressionInfoConverter();

			var familyLabel = new Label()
			{
				Dock = DockStyle.Top,
				Text = Resources.TextStyleFamilyLabel,
				TextAlign = ContentAlignment.BottomLeft
			};

			_fontFamily = new ComboBoxEx(_serviceProvider, null)
			{
				Dock = DockStyle.Top
			};
			_fontFamily.SelectionChangeCommitted += OnFontFamilySelectionChangeCommitted;
			_fontFamily.DrawItem += OnFontFamilyDrawItem;
			familyPanel.Controls.Add(familyLabel);
			familyPanel.Controls.Add(_fontFamily);

			// Must run after _fontFamily and _fontFamilyConverter exist, because the list and its
			// initial text are built from them.
			PopulateFontFamily((ExpressionInfo)_familyProp.GetValue(_reportItem));

			var sizeEditor = new TypedValueEditor(_serviceProvider, LayoutStyle.LabelAbove, Resources.TextStyleSizeLabel, ComponentProperty.Create(sizeProp, _reportItem));
			var styleEditor = new TypedValueEditor(_serviceProvider, LayoutStyle.LabelAbove, Resources.TextStyleStyleLabel, ComponentProperty.Create(styleProp, _reportItem));
			var colorEditor = new TypedValueEditor(_serviceProvider, LayoutStyle.LabelAbove, Resources.TextStyleColorLabel, ComponentProperty.Create(colorProp, _reportItem));

			// Editors is indexed [column, row], so row 0 shows family then size, and row 1 shows
			// style then color.
			Editors[0, 0] = familyPanel;
			Editors[0, 1] = styleEditor;
			Editors[1, 0] = sizeEditor;
			Editors[1, 1] = colorEditor;
		}

		/// <summary>
		/// A new ControlRendering is built on each access; the draw handler reads it several times
		/// per item.
		/// </summary>
		private ControlRendering ControlRendering
		{
			get { return new ControlRendering(_serviceProvider, null); }
		}

		/// <summary>
		/// A selected item gets a filled background and an outline shrunk by one pixel, so its
		/// right and bottom edges fall inside the bounds. It also gets a divider at x 29, the last
		/// pixel of the 30-pixel sample column. Other items get the default background.
		/// </summary>
		private void OnFontFamilyDrawItem(object sender, DrawItemEventArgs e)
		{
			if ((e.State & DrawItemState.Selected) != 0)
			{
				var selectionRect = e.Bounds;
				using (var brush = new SolidBrush(ControlRendering.Colors.Selected))
				{
					e.Graphics.FillRectangle(brush, selectionRect);
				}
				selectionRect.Height--;
				selectionRect.Width--;
				using (var pen = new Pen(ControlRendering.Colors.SelectedText))
				{
					e.Graphics.DrawRectangle(pen, selectionRect);
					e.Graphics.DrawLine(pen, 29, selectionRect.Location.Y, 29, selectionRect.Location.Y + selectionRect.Height);
				}
			}
			else
			{
				e.DrawBackground();
			}

			if (e.Index >= 0 && e.Index < _fontFamily.Items.Count)
			{
				var item = _fontFamily.Items[e.Index] as ExpressionInfo;
				if (item != null)
				{
					string text;
					// Index 0 shows only the placeholder text; any other index shows the "ab"
					// sample in the left column, then the family name.
					if (e.Index != 0)
					{
						// Get the actual name
						text = (string)_fontFamilyConverter.ConvertToString(item);

						using (var abBrush = new SolidBrush(ControlRendering.Colors.SelectedText))
						{
							e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SystemDefault;
							var bounds = new RectangleF(e.Bounds.X, e.Bounds.Y, _abWidth, e.Bounds.Height);
							DrawSampleText(text, e, _sampleText, abBrush, bounds);
						}
					}
					else
					{
						text = _expressionString;
					}
					using (var brush = new SolidBrush(ControlRendering.Colors.WindowText))
					{
						// The name area starts at x = _abWidth and keeps the rest of the width;
						// for a 150-pixel item it spans 30 to 150, that is 120 pixels.
						var bounds = new RectangleF(_abWidth, e.Bounds.Y, e.Bounds.Width - _abWidth, e.Bounds.Height);
						e.Graphics.DrawString(text, e.Font, brush, bounds);
					}
				}
			}

			e.DrawFocusRectangle();
		}

		/// <summary>
		/// Centers the sample in abBounds without wrapping and adds right-to-left direction when
		/// the panel is right-to-left. Names not in Fonts.NameList draw nothing. Others are drawn
		/// at size 10 in the style Fonts.ValidateStyle returns for a Regular request.
		/// </summary>
		private void DrawSampleText(string name, DrawItemEventArgs e, string sampleText, Brush abBrush, RectangleF abBounds)
		{
			using (StringFormat format = new StringFormat())
			{
				format.LineAlignment = StringAlignment.Center;
				format.Alignment = StringAlignment.Center;
				format.FormatFlags = StringFormatFlags.NoWrap;
				if (RightToLeft == RightToLeft.Yes)
				{
					format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
				}

				// PERF: Only draw the font name if it is one of the ones we cached at
				// static initialization.  This should fix our perf for font that might not
				// be available in the remote machine and thus still 'draw' the font, causing
				// whatever font mapping they've selected to kick in and slow us down.
				if (!Fonts.NameList.Contains(name))
				{
					return;
				}

				FontStyle style = Fonts.ValidateStyle(name, FontStyle.Regular);

				using (var font = new Font(name, 10f, style))
				{
					e.Graphics.DrawString(sampleText, font, abBrush, abBounds, format);
				}
			}
		}

		/// <summary>
		/// For index 0, opens the expression dialog seeded with the current expression's string. OK
		/// converts the entered text into a new item 0, and the code falls through to store it.
		/// Cancel restores the old text and returns without writing. Any other index is stored and
		/// written as it is.
		/// </summary>
		private void OnFontFamilySelectionChangeCommitted(object sender, EventArgs e)
		{
			if (_fontFamily.SelectedIndex == 0)
			{
				// Lauch the expression editor!
				var form = new ExpressionForm(_host);
				var expressionString = _fontFamilyConverter.ConvertToString(_fontFamilyExpression);
				// A null combo text seeds the dialog with an empty string; otherwise it gets the
				// converted current expression.
				form.Expression = _fontFamily.Text == null ? string.Empty : (string)expressionString;
				string viewstring;
				if ((_host.GetService(typeof(IUIService)) as IUIService).ShowDialog(form) == DialogResult.OK)
				{
					viewstring = form.Expression;
					_fontFamily.Items[0] = _fontFamilyConverter.ConvertFrom(viewstring) as ExpressionInfo;
				}
				else
				{
					viewstring = (string)expressionString;
					_fontFamily.Text = viewstring;
					_fontFamily.Focus();
					return;
				}
				_fontFamily.Text = viewstring;
			}

			_fontFamilyExpression = _fontFamily.Items[_fontFamily.SelectedIndex] as ExpressionInfo;
			_fontFamily.Focus();
			_familyProp.SetValue(_reportItem,_fontFamilyExpression);
		}
		/// <summary>
		/// The initial value is stored before the early returns, so _fontFamilyExpression is set
		/// even when the list is already filled.
		/// </summary>
		private void PopulateFontFamily(ExpressionInfo initialValue)
		{
			_fontFamilyExpression = initialValue;
			if (_fontFamily == null)
			{
				return;
			}
			// Avoid repopulating the list.
			if (_fontFamily.Items.Count > 0)
			{
				return;
			}

			// Slot 0 starts as an empty string expression and is replaced below when the current
			// value is not a standard family.
			_fontFamily.Items.Add(ExpressionInfo.Parse(string.Empty, ExpressionResultType.String));

			// Get the font families available.
			var familiesCollection = _fontFamilyConverter.GetStandardValues(null);

			// and find the index of the current selection
			bool itemFound = false;
			foreach (ExpressionInfo ii in familiesCollection)
			{
				_fontFamily.Items.Add(ii);
				// Matches are found with ==, so the current value must compare equal to one of the
				// converter's standard values to count as found.
				if (ii == _fontFamilyExpression)
				{
					itemFound = true;
				}
			}

			// When nothing matches, the current value takes slot 0, so an expression or unlisted
			// family shows as the expression item.
			if (!itemFound)
			{
				// An invalid expression must be selected currently.  Put it into the first item.
				_fontFamily.Items[0] = _fontFamilyExpression;
			}

			_fontFamily.Text = (string)_fontFamilyConverter.ConvertToString(_fontFamilyExpression);
		}
	}
}
