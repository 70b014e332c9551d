/*
 * Hosts a font panel for a StyleDesigner: a heading, a font-family combo box, and editors for
 * size, style, weight, decoration and, optionally, colour. The family combo holds ExpressionInfo
 * items. Index 0 is an expression slot, and the rest are standard values from
 * FontFamilyExpressionInfoConverter; choosing index 0 opens an ExpressionForm. Editor changes and
 * committed family choices flow into OnExpressionEditorChangedCallback, which either rebuilds a
 * FontDesigner from the four font parts or sets Color or TextDecoration on the style, then
 * optionally reports the change through the owner's IComponentChangeService. DoLayout arranges the
 * controls in three two-column rows and caches the total size for GetDesiredSize.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using FontStyle = System.Drawing.FontStyle;
using Fonts = GrapeCity.QuaveRen.Dashboard.Design.Tools.Fonts;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls
{
	/// <summary>
	/// Provides Font editing controls for a Style containing.
	/// </summary>
	internal class StyleFontEditor : DesignerActionContainer
	{
		#region Constants (1)

		/// <summary>
		/// Width in pixels of the "ab" sample box at the left of each drawn family item; the family
		/// name is drawn to its right.
		/// </summary>
		private const int AbWidth = 30;

		#endregion

		#region Fields

		private readonly IServiceProvider _serviceProvider;
		private readonly IDesignerHost _host;
		private Size _cachedLayoutSize = Size.Empty;
		private bool _isInitialized;
		private ControlGroupHeadingLabel _label;
		private LabelEx _labelFontFamily;
		private ComboBoxEx _fontFamily;
		private AssociatedControlGroup _fontFamilyControlGroup;
		private FontFamilyExpressionInfoConverter _fontFamilyConverter;
		/// <summary>
		/// Family currently chosen for the style; it is combined with the size, style and weight
		/// editor values whenever the font is rebuilt.
		/// </summary>
		private ExpressionInfo _fontFamilyExpression;
		private TypedValueEditor _fontSize;
		private TypedValueEditor _fontStyle;
		private TypedValueEditor _fontWeight;
		private TypedValueEditor _fontColor;
		private TypedValueEditor _fontDecoration;
		private StyleDesigner _styleDesigner;
		private readonly ReportItem _owner;
		private readonly bool _handleComponentChanged;
		/// <summary>
		/// When false the colour editor is never created, so _fontColor stays null and the layout
		/// gives decoration a full-width row.
		/// </summary>
		private readonly bool _showFontColor;

		#endregion

		#region Constructors

		public StyleFontEditor(IServiceProvider serviceProvider, StyleDesigner styleDesigner, ReportItem owner)
			: this(serviceProvider, styleDesigner, owner, true, true)
		{ }

		/// <summary>
		/// The three-argument constructor passes true for both flags. An IDesignerHost is required
		/// because the font-family expression dialog is created from it.
		/// </summary>
		public StyleFontEditor(IServiceProvider serviceProvider, StyleDesigner styleDesigner, ReportItem owner,
			bool handleComponentChanged, bool showFontColor)
			: base(serviceProvider, false)
		{
			if (serviceProvider == null)
			{
				throw new ArgumentNullException("serviceProvider");
			}

			_host = serviceProvider.GetService(typeof(IDesignerHost)) as IDesignerHost;
			if (_host == null)
			{
				throw new ArgumentException("IDesignerHost is not available.", "serviceProvider");
			}

			if (styleDesigner == null)
			{
				throw new ArgumentNullException("styleDesigner");
			}

			if (owner == null)
			{
				throw new ArgumentNullException("owner");
			}

			_serviceProvider = serviceProvider;

			_styleDesigner = styleDesigner;
			_owner = owner;
			_showFontColor = showFontColor;
			_handleComponentChanged = handleComponentChanged;

			InitializeComponent();
		}

		#endregion

		#region Methods

		/// <summary>
		/// Rebuilds every control for the current _styleDesigner, and RebindStyle calls it again.
		/// Size, style and weight bind to the style's Font designer, while colour and decoration
		/// bind to the style itself. The family combo is filled last, from the computed style's
		/// font family.
		/// </summary>
		private void InitializeComponent()
		{
			_isInitialized = false;

			using (new SuspendLayoutTransaction(this, true))
			{
				Controls.Clear();

				// Font conversion will be lost if the style is changed (component is unselected).
				_fontFamilyConverter = new FontFamilyExpressionInfoConverter();

				#region label
				_label = new ControlGroupHeadingLabel(ServiceProvider);

				_label.Dock = DockStyle.Top;
				_label.Text = CommonSmartPanel.Font;
				#endregion label

				#region fontFamily

				_labelFontFamily = new LabelEx(ServiceProvider, null);

				_labelFontFamily.Text = CommonSmartPanel.FontFamily;
				_labelFontFamily.TextAlign = ContentAlignment.BottomLeft;
				_fontFamily = new ComboBoxEx(ServiceProvider, null);

				_fontFamily.SelectionChangeCommitted += OnFontFamilySelectionChangeCommitted;
				_fontFamily.DrawItem += OnFontFamilyDrawItem;

				// Font family control group.
				_fontFamilyControlGroup = new AssociatedControlGroup(_labelFontFamily, _fontFamily, ServiceProvider);
				_fontFamilyControlGroup.Indentions = 1;
				#endregion fontFamily

				#region fontSize
				_fontSize = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, CommonSmartPanel.FontSize, _styleDesigner.Font, "FontSize");
				_fontSize.ValueChanged += OnExpressionEditorChangedCallback;
				#endregion fontSize

				#region fontStyle
				_fontStyle = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, CommonSmartPanel.FontStyle, _styleDesigner.Font, "FontStyle");
				_fontStyle.ValueChanged += OnExpressionEditorChangedCallback;
				_fontStyle.Indentions = 1;
				#endregion fontStyle

				#region fontWeight
				_fontWeight = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, CommonSmartPanel.FontWeight, _styleDesigner.Font, "FontWeight");
				_fontWeight.ValueChanged += OnExpressionEditorChangedCallback;
				#endregion fontWeight

				#region fontColor
				if (_showFontColor)
				{
					_fontColor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, CommonSmartPanel.FontColor, _styleDesigner, "Color");
					_fontColor.ValueChanged += OnExpressionEditorChangedCallback;
					_fontColor.Indentions = 1;
				}
				#endregion fontColor

				#region fontDecoration
				_fontDecoration = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, CommonSmartPanel.FontDecoration, _styleDesigner, "TextDecoration");
				_fontDecoration.ValueChanged += OnExpressionEditorChangedCallback;
				_fontDecoration.Indentions = 1;
				#endregion fontDecoration

				// Add controls.
				Controls.Add(_label);
				Controls.Add(_fontFamilyControlGroup);
				Controls.Add(_fontSize);
				Controls.Add(_fontStyle);
				Controls.Add(_fontWeight);
				if (_showFontColor)
				{
					Controls.Add(_fontColor);
				}
				Controls.Add(_fontDecoration);

				// Populate the font family list.
				PopulateFontFamily(_styleDesigner.ComputedStyle.Font.FontFamily);

				_isInitialized = true;
			}
		}

		private void RaiseComponentChanged()
		{
			if (_owner != null && _owner.Site != null)
			{
				var componentChange = _owner.Site.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
				if (componentChange == null)
				{
					return;
				}
				componentChange.OnComponentChanged(_owner, null, null, null);
			}
		}

		/// <summary>
		/// Font parts are stored together, so a change to any of them, including the family combo,
		/// replaces the whole FontDesigner. After the style is updated, the owner change is
		/// reported unless handling is turned off.
		/// </summary>
		private void OnExpressionEditorChangedCallback(object sender, EventArgs e)
		{
			if (!_isInitialized)
			{
				return;
			}

			// Font or one of its properties has been changed.
			if (sender == _fontStyle || sender == _fontFamily || sender == _fontSize || sender == _fontWeight)
			{
				// The family comes from _fontFamilyExpression rather than from an editor, because
				// the family is edited in the combo box.
				var font = new FontDesigner(_fontStyle.ValueAsExpression, _fontFamilyExpression, _fontSize.ValueAsExpression, _fontWeight.ValueAsExpression);
				_styleDesigner.FontProperty.SetValue(_styleDesigner, font);
			}
			else if (sender == _fontColor)
			{
				_styleDesigner.ColorProperty.SetValue(_styleDesigner, _fontColor.ValueAsExpression);
			}
			else if (sender == _fontDecoration)
			{
				_styleDesigner.TextDecorationProperty.SetValue(_styleDesigner, _fontDecoration.ValueAsExpression);
			}

			if (!_handleComponentChanged)
			{
				return;
			}

			RaiseComponentChanged();
		}

		/// <summary>
		/// Replaces the bound designer and rebuilds every control through InitializeComponent,
		/// which also refills the family list.
		/// </summary>
		public void RebindStyle(StyleDesigner styleDesigner)
		{
			_styleDesigner = styleDesigner;
			InitializeComponent();
		}

		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);

			_cachedLayoutSize = Size.Empty; // Invalidate cached size. Recalculate now.
			DoLayout();

		}

		/// <summary>
		/// Row one holds the family group and size, row two holds style and weight, and row three
		/// holds colour and decoration, or decoration alone at full width. Each row's column width
		/// is recomputed from its own gutter; for example, ClientSize.Width 300, indent 10 and
		/// gutter 8 give 290 / 2 - 4 = 141.
		/// </summary>
		private Size DoLayout()
		{
			if (_isInitialized && _cachedLayoutSize.IsEmpty)
			{
				using (new SuspendLayoutTransaction(this, true))
				{
					// Only the height of this desired size is used, as the family group's explicit
					// height.
					var labelGutter = _fontFamilyControlGroup.GetDesiredSize(Size);
					// Leave indentation on the left edge of the container.
					int leftIndention = LayoutUtils.GetIndention(ControlRendering, _fontFamilyControlGroup);
					int controlGutter = LayoutUtils.GetGutter(ControlRendering, _fontFamilyControlGroup, _fontSize);
					int verticalGap = LayoutUtils.GetGap(ControlRendering, _label, _fontFamilyControlGroup);

					int width = (ClientSize.Width - leftIndention) / 2 - controlGutter / 2;
					int currentVerticalPosition = _label.Bottom + verticalGap;

					_fontFamilyControlGroup.SetBounds(leftIndention, currentVerticalPosition, width, labelGutter.Height);
					_fontSize.SetBounds(_fontFamilyControlGroup.Right + controlGutter,
						currentVerticalPosition, width, 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);
					currentVerticalPosition = _fontSize.Bottom + LayoutUtils.GetGap(ControlRendering, _fontSize, _fontStyle);

					controlGutter = LayoutUtils.GetGutter(ControlRendering, _fontStyle, _fontWeight);

					width = (ClientSize.Width - leftIndention) / 2 - controlGutter / 2;

					_fontStyle.SetBounds(leftIndention, currentVerticalPosition, width, 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);
					_fontWeight.SetBounds(_fontStyle.Right + controlGutter, currentVerticalPosition, width, 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);

					if (_showFontColor)
					{
						currentVerticalPosition = _fontWeight.Bottom + LayoutUtils.GetGap(ControlRendering, _fontWeight, _fontColor);
						controlGutter = LayoutUtils.GetGutter(ControlRendering, _fontColor, _fontDecoration);
					}
					else
					{
						currentVerticalPosition = _fontWeight.Bottom + LayoutUtils.GetGap(ControlRendering, _fontWeight, _fontDecoration);
						// There is no second column, so there is no gutter; the decoration editor
						// below spans the whole row instead of using the computed width.
						controlGutter = 0;
					}

					width = (ClientSize.Width - leftIndention) / 2 - controlGutter / 2;

					if (_showFontColor)
					{
						_fontColor.SetBounds(leftIndention, currentVerticalPosition, width, 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);
						_fontDecoration.SetBounds(_fontColor.Right + controlGutter, currentVerticalPosition, width, 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);
						
					}
					else
					{
						_fontDecoration.SetBounds(leftIndention, currentVerticalPosition, ClientSize.Width - leftIndention, 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);
					}
					currentVerticalPosition = _fontDecoration.Bottom;
					//calc desired size from children
					_cachedLayoutSize = new Size(Width,  currentVerticalPosition);
				}
			}
			return _cachedLayoutSize;
		}

		public override Size GetDesiredSize(Size availableSize)
		{
			return DoLayout();
		}

		/// <summary>
		/// Owner-draws each family entry. Selected items get a filled background, a border, and a
		/// divider at AbWidth. Entries other than index 0 show an "ab" sample in that family to the
		/// left of the converter's name; index 0 shows the ValueExpression caption instead.
		/// </summary>
		private void OnFontFamilyDrawItem(object sender, DrawItemEventArgs e)
		{
			if ((e.State & DrawItemState.Selected) != 0)
			{
				Rectangle rect = e.Bounds;

				using (Brush brush = new SolidBrush(ControlRendering.Colors.Selected))
				{
					e.Graphics.FillRectangle(brush, rect);
				}

				--rect.Height;
				--rect.Width;
				//First: draw a border around the entire rectangle
				using (Pen pen = new Pen(ControlRendering.Colors.SelectedText))
				{
					e.Graphics.DrawRectangle(pen, rect);

					//Second: draw a line between the "ab" box and the text
					e.Graphics.DrawLine(pen, AbWidth - 1, rect.Location.Y, AbWidth - 1, rect.Location.Y + rect.Height);
				}
			}
			else
			{
				e.DrawBackground();
			}

			if (e.Index >= 0 && e.Index < _fontFamily.Items.Count)
			{
				var expression = _fontFamily.Items[e.Index] as ExpressionInfo;
				if (expression != null)
				{
					string name = "";

					var expressionEvaluatorService = _serviceProvider.GetService(typeof(IExpressionEvaluatorService))
						as IExpressionEvaluatorService;
					if (expressionEvaluatorService != null)
					{
						// The evaluated expression supplies the family name for the sample; the
						// converter string is the fallback when no evaluator service exists.
						name = Convert.ToString(expressionEvaluatorService.Evaluate(expression));
					}
					else
					{
						name = _fontFamilyConverter.ConvertToString(expression);
					}

					if (e.Index != 0)
					{
						using (Brush abBrush = new SolidBrush(ControlRendering.Colors.SelectedText))
						{
							//Second: draw a sample of the font to the immediate left.
							e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SystemDefault;
							RectangleF abBounds = new RectangleF(e.Bounds.X, e.Bounds.Y, AbWidth, e.Bounds.Height);
							DrawSampleText(name, e, "ab", abBrush, abBounds);
						}
						// The displayed name is the converter's text, not the evaluated name used
						// for the sample.
						name = _fontFamilyConverter.ConvertToString(expression);
					}
					else
					{
						name = CommonResources.ValueExpression;
					}

					using (Brush textBrush = new SolidBrush(ControlRendering.Colors.WindowText))
					{
						//Third: draw the name of the font to the immediate right.
						RectangleF textBounds = new RectangleF(AbWidth, e.Bounds.Y, e.Bounds.Width - AbWidth, e.Bounds.Height);
						e.Graphics.DrawString(name, e.Font, textBrush, textBounds);
					}
				}
			}

			e.DrawFocusRectangle();
		}

		/// <summary>
		/// Draws sampleText centred in abBounds in the named family at 10 points, right-to-left
		/// when the control is. Names not in Fonts.NameList draw nothing. Regular is passed through
		/// Fonts.ValidateStyle before the font is created.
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

				if (!Fonts.NameList.Contains(name) )
				{
					return;
				}
				var fontStyle = Fonts.ValidateStyle(name, FontStyle.Regular);
				using (Font sampleFont = new Font(name, 10.0f, fontStyle))
				{
					e.Graphics.DrawString(sampleText, sampleFont, abBrush, abBounds, format);
					return;
				}
			}
		}

		/// <summary>
		/// Index 0 is the expression slot. The dialog starts from the current family expression's
		/// text, and on OK the slot is replaced with the parsed result, which becomes the new
		/// family. On cancel the previous text is restored and the style is left unchanged, because
		/// the method returns before the callback.
		/// </summary>
		private void OnFontFamilySelectionChangeCommitted(object sender, EventArgs e)
		{
			if (_fontFamily.SelectedIndex == 0)
			{
				var form = new ExpressionForm(_host);

				string expressionString = _fontFamilyConverter.ConvertToString(_fontFamilyExpression);
				if (_fontFamily.Text == null)
				{
					form.Expression = string.Empty;
				}
				else
				{
					form.Expression = expressionString;
				}

				string newValue;
				if ((_host.GetService(typeof(IUIService)) as IUIService).ShowDialog(form) == DialogResult.OK)
				{
					newValue = form.Expression;
					_fontFamily.Items[0] = _fontFamilyConverter.ConvertFrom(newValue) as ExpressionInfo;
				}
				else
				{
					newValue = expressionString;
					_fontFamily.Text = newValue;
					_fontFamily.Focus();
					return;
				}
				_fontFamily.Text = newValue;
			}

			// For a standard entry this takes the chosen item directly; after the dialog it takes
			// the new index-0 expression.
			_fontFamilyExpression = _fontFamily.Items[_fontFamily.SelectedIndex] as ExpressionInfo;
			_fontFamily.Focus();
			OnExpressionEditorChangedCallback(_fontFamily, null);
		}

		/// <summary>
		/// Records the initial family, then fills the list only if it is empty. Slot 0 starts as an
		/// empty string expression, followed by the converter's standard values. If the initial
		/// value equals none of them under ==, it takes slot 0 so it can still be shown. Calls made
		/// while items are already present only update _fontFamilyExpression.
		/// </summary>
		private void PopulateFontFamily(ExpressionInfo initialValue)
		{
			_fontFamilyExpression = initialValue;

			if (_fontFamily == null)
			{
				return;
			}
			if (_fontFamily.Items.Count > 0)
			{
				return;
			}

			_fontFamily.Items.Add(ExpressionInfo.Parse(string.Empty, ExpressionResultType.String));
			System.ComponentModel.TypeConverter.StandardValuesCollection sva = _fontFamilyConverter.GetStandardValues(null);
			bool expInList = false;
			foreach (ExpressionInfo info in sva)
			{
				_fontFamily.Items.Add(info);
				if (info == _fontFamilyExpression)
				{
					expInList = true;
				}
			}
			if (!expInList)
			{
				_fontFamily.Items[0] = _fontFamilyExpression;
			}
			_fontFamily.Text = _fontFamilyConverter.ConvertToString(_fontFamilyExpression);
		}
		#endregion Methods

		/// <summary>
		/// A new ControlRendering is created on every access.
		/// </summary>
		private ControlRendering ControlRendering => new ControlRendering(ServiceProvider, null);

		private IServiceProvider ServiceProvider => _serviceProvider;
	}
}
