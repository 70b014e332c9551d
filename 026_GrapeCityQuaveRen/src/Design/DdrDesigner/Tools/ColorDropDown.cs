/*
 * Implements a color picker panel with three pages: a web palette list, a grid of custom colors,
 * and an optional theme color list. A toolbar docked at the bottom switches between the pages.
 * Picking an entry stores a color (or, for theme entries, a theme expression) together with a
 * Choice value. When an editor service hosts the panel, a click or Return closes the drop-down,
 * and the static DropDown method reads the result back. Without an editor service, the
 * SelectedColorChanged event is raised instead. A counter keeps that event quiet while an arrow
 * key is held and while pages are being switched.
 */
using System;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing.Drawing2D;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.ArDesigner;
using GrapeCity.QuaveRen.Design.DdrDesigner.UITypeEditors;
using GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes;
using GrapeCity.QuaveRen.Viewer.Win.Theming;
using DdrResources = GrapeCity.QuaveRen.Design.Resources.Ddr.Resources;
using GrapeCity.QuaveRen.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
	internal class ColorDropDown : Panel
	{
		#region Fields

		/// <summary>
		/// Static, so every instance shares one value; each constructor reassigns it, and sets it
		/// to null when no manager is passed.
		/// </summary>
		private static IThemeManager _themeManager;

		//Toolbar
		private ToolbarEx _toolbar;
		private ToolbarButton _webColorButton;
		private ToolbarButton _customColorButton;
		private ToolbarButton _themeColorButton;

		//Indicates if the control to negotiate a value has the facility to support the transparent value.
		private readonly bool _supportsTransparent;
		private Color _selectedColor;
		private string _expression;
		/// <summary>
		/// Starts as None; DropDown reads it after the drop-down closes to decide which ref
		/// argument to update.
		/// </summary>
		private Choice _userChoice;
		private readonly IServiceProvider _serviceProvider;
		private readonly ControlRendering _controlRendering;
		/// <summary>
		/// Starts on Web to match the initially selected web button; its integer value also indexes
		/// _headings in OnPaint.
		/// </summary>
		private ColorPage _colorPage = ColorPage.Web;
		/// <summary>
		/// Order must follow the ColorPage values (Custom = 0, Web = 1, Theme = 2), because OnPaint
		/// indexes this array with (int)_colorPage.
		/// </summary>
		private readonly string[] _headings = new string[]
			{
				CommonResources.ColorDialogTabCustom,
				CommonResources.ColorDialogTabWeb,
				CommonResources.ColorDialogTabTheme
			};
		// if _winFormsEditService is null, the control is shown as a Panel
		private readonly IWindowsFormsEditorService _winFormsEditService;
		private readonly ITheme _theme;
		/// <summary>
		/// True only for a non-null theme with ThemeAttached; it gates creating the theme list box
		/// and adding the theme button.
		/// </summary>
		private readonly bool _supportsTheme;
		private ColorListBox _colorListBox;
		private CustomColorsPanel _customColorsPanel;

		/// <summary>
		/// ColorListBox that is used in the "Theme Colors" section of the Color Selector.
		/// </summary>
		private ColorListBox _themeColorsListBox;

		#endregion

		#region Sizes

		/// <summary>
		/// The lists are placed just below the 20-pixel title bar; OnPaint draws the 6-pixel sub
		/// bar 30 pixels above the bottom edge.
		/// </summary>
		private const int _titleBarHeight = 20;
		private const int _toolbarHeight = 24;
		private const int _subBarHeight = 6;

		#endregion

		#region Visibility

		private readonly bool _supportsExpressions;
		private readonly bool _supportsDataVisualizer;

		#endregion

		#region Constructor

		/// <summary>
		/// Fields are assigned before InitializeComponent because it reads them, including
		/// _controlRendering, which the custom panel needs. The list boxes are registered with the
		/// theme manager only afterwards, once they exist, and each is unregistered when it is
		/// disposed.
		/// </summary>
		public ColorDropDown(IWindowsFormsEditorService winFormsEditService, ITheme theme, Color selectedColor, IServiceProvider serviceProvider, bool supportsTransparent, bool supportsExpressions, bool supportsDataVisualizer, IThemeManager themeManager = null)
		{
			_themeManager = themeManager;
			_winFormsEditService = winFormsEditService;
			_supportsTransparent = supportsTransparent;
			_theme = theme;
			if (theme != null && theme.ThemeAttached)
			{
				_supportsTheme = true;
			}
			_selectedColor = selectedColor;
			_serviceProvider = serviceProvider;
			_controlRendering = new ControlRendering(_serviceProvider, _themeManager);
			_supportsExpressions = supportsExpressions;
			_supportsDataVisualizer = supportsDataVisualizer;
			InitializeComponent();
			_themeManager?.AddControl(_colorListBox);
			_colorListBox.Disposed += (sender, args) => _themeManager?.RemoveControl(_colorListBox);
			if (_themeColorsListBox != null)
			{
				_themeManager?.AddControl(_themeColorsListBox);
				_themeColorsListBox.Disposed += (sender, args) => _themeManager?.RemoveControl(_themeColorsListBox);
			}
		}

		/// <summary>
		/// Panel mode: with no editor service, picks raise SelectedColorChanged instead of closing
		/// a drop-down, and no theme manager is used.
		/// </summary>
		public ColorDropDown(ITheme theme, Color selectedColor, IServiceProvider serviceProvider, bool supportsTransparent, bool supportsExpressions, bool supportsDataVisualizer) : this(null, theme, selectedColor, serviceProvider, supportsTransparent, supportsExpressions, supportsDataVisualizer)
		{
		}

		#endregion		

		#region Initialize 

		/// <summary>
		/// Builds a 200x270 layout. The custom panel's SelectedColor is assigned before its
		/// SelectedColorChanged handler is attached, so that initial assignment does not reach
		/// OnCustomColorChanged. The theme list and its button are created only when _supportsTheme
		/// is set, and the toolbar buttons are added in the Custom, Web, Theme order.
		/// </summary>
		private void InitializeComponent()
		{
			SuspendLayout();
			//
			// this
			//
			Height = 270;
			Width = 200;
			//
			// Toolbar            
			//            
			_toolbar = new ToolbarEx(_serviceProvider, _themeManager);
			_webColorButton = new ToolbarButton(_serviceProvider);
			_customColorButton = new ToolbarButton(_serviceProvider);
			_themeColorButton = new ToolbarButton(_serviceProvider);
			//
			// ColorListBox
			//
			_colorListBox = new ColorListBox(_serviceProvider, _themeManager);
			//
			// CustomColorsPanel
			//
			_customColorsPanel = new CustomColorsPanel(_controlRendering, _supportsTransparent);
			if (_supportsTheme)
			{
				_themeColorsListBox = new ColorListBox(_serviceProvider, _themeManager);
			}

			// 
			// _webColorButton
			// 
			_webColorButton.Image = DdrResources.MakeTransparent(CommonResources.Web_Colors);
			_webColorButton.Text = _headings[1];
			_webColorButton.Selected = true;
			// 
			// _themeColorButton
			// 
			_themeColorButton.Image = DdrResources.MakeTransparent(CommonResources.Theme_Colors);
			_themeColorButton.Text = _headings[2];
			// 
			// _customColorButton
			// 
			_customColorButton.Image = DdrResources.MakeTransparent(CommonResources.Custom_Colors);
			_customColorButton.Text = _headings[0];
			_toolbar.Items.Add(_customColorButton);
			_toolbar.Items.Add(_webColorButton);
			if (_supportsTheme)
			{
				_toolbar.Items.Add(_themeColorButton);
			}
			_toolbar.Dock = DockStyle.Bottom;
			_toolbar.Height = _toolbarHeight;
			_toolbar.ItemCommand += OnToolbarItemCommand;
			_toolbar.TabIndex = 2;
			// 
			// _colorListBox
			// 
			_colorListBox.Location = new Point(0, _titleBarHeight);
			_colorListBox.Size = new Size(ClientSize.Width, ClientSize.Height - 50);
			_colorListBox.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			ResetColorListBoxPallete(ColorListBox.ColorPalette.WebColors);
			_colorListBox.SelectedIndexChanged += OnColorListIndexChanged;
			_colorListBox.Click += OnColorListBoxClick;
			_colorListBox.KeyPress += OnColorListBoxKeyPress;
			_colorListBox.KeyDown += OnColorListBoxKeyDown;
			_colorListBox.KeyUp += OnColorListBoxKeyUp;
			_colorListBox.TabStop = true;
			_colorListBox.TabIndex = 0;
			_colorListBox.Dock = DockStyle.Fill;
			// 
			// _customColorsPanel
			//          
			_customColorsPanel.Location = new Point(0, _titleBarHeight);
			_customColorsPanel.Size = new Size(ClientSize.Width, ClientSize.Height - 50);
			_customColorsPanel.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			_customColorsPanel.SelectedColor = _selectedColor;
			_customColorsPanel.Visible = false;
			_customColorsPanel.SelectedColorChanged += OnCustomColorChanged;
			_customColorsPanel.TabStop = true;
			_customColorsPanel.TabIndex = 1;
			if (_supportsTheme)
			{
				// 
				// _themeColorsListBox
				// 
				_themeColorsListBox.Location = new Point(0, _titleBarHeight);
				_themeColorsListBox.Size = new Size(ClientSize.Width, ClientSize.Height - 50);
				_themeColorsListBox.Anchor = AnchorStyles.Left | AnchorStyles.Right;
				ResetThemeColorListBox(_theme.GetColors());
				_themeColorsListBox.SelectedIndexChanged += OnColorListIndexChanged;
				_themeColorsListBox.Click += OnColorListBoxClick;
				_themeColorsListBox.KeyPress += OnColorListBoxKeyPress;
				_themeColorsListBox.KeyDown += OnColorListBoxKeyDown;
				_themeColorsListBox.KeyUp += OnColorListBoxKeyUp;
				_themeColorsListBox.Visible = false;
				_themeColorsListBox.TabStop = true;
				_themeColorsListBox.TabIndex = 2;
			}

			// 
			// ColorDropDown
			// 
			Controls.Add(_colorListBox);
			Controls.Add(_toolbar);
			Controls.Add(_customColorsPanel);
			if (_supportsTheme)
			{
				Controls.Add(_themeColorsListBox);
			}
			ResumeLayout(false);
		}

		#endregion

		#region Event Handler
		/// <summary>
		/// Occurs when the SelectedIndex property is changed.
		/// </summary>
		/// <param name="sender">The event originator.</param>
		/// <param name="e">The event arguments.</param>
		private void OnColorListIndexChanged(object sender, EventArgs e)
		{
			// Shared by the web list and the theme list; other senders are ignored.
			if (!(sender is ColorListBox colorList)) return;

			if (colorList.SelectedIndex == -1)
			{
				_userChoice = Choice.None;
			}
			else
			{
				object selected = colorList.Items[colorList.SelectedIndex];
				// Palette entries are Color values; theme entries are string arrays whose first
				// element is an HTML color string.
				if (selected is Color || selected is string[])
				{
					SetColorListSelectedItem(colorList);
				}
				else
				{
					// Entries that are neither Color nor string[] are the leading items added by
					// ResetColorListBoxPallete. The data-visualizer entry, when enabled, follows the
					// expression entry if there is one, and any other such entry is the expression.
					_userChoice = _supportsDataVisualizer && colorList.SelectedIndex == (_supportsExpressions ? 1 : 0) ? Choice.DataVisualizer : Choice.Expression;
				}
			}
			// Fires for every index change, including those caused by clearing or refilling the
			// list, unless the suppression counter is above zero.
			OnSelectedColorChanged();
		}

		/// <summary>
		/// Dispatches on the item's runtime type; items of any other type leave the state
		/// unchanged.
		/// </summary>
		private void SetColorListSelectedItem(ColorListBox colorList)
		{
			object selected = colorList.Items[colorList.SelectedIndex];
			if (selected is Color)
			{
				SetColor((Color)selected);
			}
			else if (selected is string[])
			{
				// The list index is passed along so that SetThemeColor can name the theme slot.
				SetThemeColor(ColorTranslator.FromHtml(((string[])selected)[0]), colorList.SelectedIndex);
			}
		}

		private void SetThemeColor(Color color, int selectedIndex)
		{
			_selectedColor = color;
			// The index is cast to Colors.BaseColor, which formats as the member name with that
			// value, so the theme list's order must follow that enum. An index with no matching
			// member formats as a bare number.
			_expression = string.Format("=Theme.Colors!{0}", (Colors.BaseColor)selectedIndex);
			// _selectedColor is also updated, so SelectedColor reports the resolved theme color
			// alongside the expression.
			_userChoice = Choice.Theme;
		}

		private void SetColor(Color color)
		{
			_selectedColor = color;
			_userChoice = Choice.Color;
		}

		/// <summary>
		/// Occurs when the user clicks the Mouse on the Control.
		/// </summary>
		/// <param name="sender">The event originator.</param>
		/// <param name="e">The event arguments.</param>
		private void OnColorListBoxClick(object sender, EventArgs e)
		{
			// Clicking confirms the current selection.
			if (sender is ColorListBox)
			{
				OnColorListBoxColorChanged(sender);
			}
		}

		/// <summary>
		/// Occurs when a key is pressed while the control has focus.
		/// </summary>
		/// <param name="sender">The event originator.</param>
		/// <param name="e">The event arguments.</param>
		private void OnColorListBoxKeyPress(object sender, KeyPressEventArgs e)
		{
			// Return confirms the current selection, just as a click does.
			if (e.KeyChar == (char)Keys.Return && sender is ColorListBox)
			{
				OnColorListBoxColorChanged(sender);
			}
		}

		/// <summary>
		/// Occurs when a key is pressed while the control has focus.
		/// </summary>
		/// <param name="sender">The event originator.</param>
		/// <param name="e">The event arguments.</param>
		private void OnColorListBoxKeyDown(object sender, KeyEventArgs e)
		{
			// Only the first Up or Down KeyDown increments the counter; auto-repeat KeyDowns are
			// ignored while _arrowKeyHeld is set. So holding an arrow raises the counter by
			// exactly one, and index changes during the hold raise no event.
			if ((e.KeyCode == Keys.Up || e.KeyCode == Keys.Down) && !_arrowKeyHeld)
			{
				_arrowKeyHeld = true;
				_suppressColorChangedEvent++;
			}
		}

		/// <summary>
		/// Occurs when a key is released while the control has focus.
		/// </summary>
		/// <param name="sender">The event originator.</param>
		/// <param name="e">The event arguments.</param>
		private void OnColorListBoxKeyUp(object sender, KeyEventArgs e)
		{
			// Decrements only if KeyDown incremented, which keeps the counter balanced.
			if ((e.KeyCode == Keys.Up || e.KeyCode == Keys.Down) && _arrowKeyHeld)
			{
				_arrowKeyHeld = false;
				_suppressColorChangedEvent--;
			}
		}

		/// <summary>
		/// Applies the list selection and raises SelectedColorChanged, or closes the drop-down when hosted by an editor service.
		/// </summary>
		private void OnColorListBoxColorChanged(object sender)
		{
			// The callers pass only ColorListBox senders, so the cast holds.
			ColorListBox colorList = (ColorListBox)sender;

			if (colorList.SelectedIndex < 0)
			{
				return;
			}

			// In panel mode the selection is re-applied and the event raised again, because a
			// plain index change may have been suppressed by a held arrow key.
			if (_winFormsEditService == null)
			{
				if (colorList.SelectedIndex == -1)
				{
					_userChoice = Choice.None;
				}
				else
				{
					object selected = colorList.Items[colorList.SelectedIndex];
					if (selected is Color || selected is string[])
					{
						SetColorListSelectedItem(colorList);
					}
					else
					{
						_userChoice = _supportsDataVisualizer && colorList.SelectedIndex == (_supportsExpressions ? 1 : 0) ? Choice.DataVisualizer : Choice.Expression;
					}
				}
				OnSelectedColorChanged();
			}
			else
			{
				// In editor mode, SelectedIndexChanged has already stored the choice; closing
				// returns control to DropDownControl inside DropDown.
				_winFormsEditService.CloseDropDown();
			}
		}

		/// <summary>
		/// Occurs when the SelectedColor propery is changed.
		/// </summary>
		/// <param name="sender">The event originator.</param>
		/// <param name="e">The event arguments.</param>
		private void OnCustomColorChanged(object sender, EventArgs e)
		{
			// A custom pick always counts as a plain color, never as a theme or expression choice.
			var customColors = sender as CustomColorsPanel;
			if (customColors == null) return;

			_selectedColor = customColors.SelectedColor;
			_userChoice = Choice.Color;
			if (_winFormsEditService != null)
			{
				_winFormsEditService.CloseDropDown();
			}
			else
			{
				OnSelectedColorChanged();
			}
		}
		#endregion
		/// <summary>
		/// Occurs when the Color is changed.
		/// </summary>
		public event EventHandler SelectedColorChanged;
		/// <summary>
		/// Counter rather than flag: the arrow-key hold and a page switch can each add one
		/// independently, and the event is blocked while the total is above zero.
		/// </summary>
		private int _suppressColorChangedEvent;
		private bool _arrowKeyHeld;

		/// <summary>
		/// Raises the SelectedColorChanged event.
		/// </summary>
		public void OnSelectedColorChanged()
		{
			// Public, so callers can raise the event too, but they are subject to the same
			// suppression.
			if (_suppressColorChangedEvent > 0)
			{
				return;
			}

			if (SelectedColorChanged != null)
			{
				SelectedColorChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Gets current selected color.
		/// </summary>
		public Color SelectedColor
		{
			get
			{
				return _selectedColor;
			}
		}

		/// <summary>
		/// Gets current user choice.
		/// </summary>
		public Choice UserChoice
		{
			get
			{
				return _userChoice;
			}
		}
		/// <summary>
		/// Set only by a theme pick; it keeps its last value, or stays null, for every other
		/// choice.
		/// </summary>
		internal string Expression => _expression;
		/// <summary>
		/// Whether the custom colours page is the one shown: its picks report Choice.Color, as the lists' do.
		/// </summary>
		internal bool IsCustomPageShown => _colorPage == ColorPage.Custom;
		/// <summary>
		/// The result of a drop-down session; only Color and Theme carry a value back through
		/// DropDown's ref arguments.
		/// </summary>
		internal enum Choice
		{
			None, Color, Expression, Theme, DataVisualizer
		}
		private enum ColorPage
		{
			Custom, //custom pane
			Web, //web colors pane
			Theme //theme pane
		}

		/// <summary>
		/// Shows only the page that matches the clicked item, updates each button's Selected state,
		/// refills the chosen list from the current _selectedColor, and focuses it. The counter is
		/// raised for the whole switch so that clearing and refilling items raises no
		/// SelectedColorChanged. The finally block restores it even if the refill throws, and
		/// Invalidate repaints the title with the new heading.
		/// </summary>
		private void OnToolbarItemCommand(ToolbarEx sender, ToolbarEx.ItemCommandArgs e)
		{
			_colorListBox.SuspendLayout();
			_suppressColorChangedEvent++;
			try
			{
				_colorListBox.Visible = (e.Item == _webColorButton);
				_customColorsPanel.Visible = (e.Item == _customColorButton);
				// Null when the theme is not attached.
				if (_themeColorsListBox != null)
				{
					_themeColorsListBox.Visible = (e.Item == _themeColorButton);
				}

				_customColorButton.Selected = (e.Item == _customColorButton);
				_webColorButton.Selected = (e.Item == _webColorButton);
				if (_themeColorButton != null)
				{
					_themeColorButton.Selected = (e.Item == _themeColorButton);
				}
				if (e.Item == _customColorButton)
				{
					_colorPage = ColorPage.Custom;
					_customColorsPanel.Select();
				}
				else if (e.Item == _webColorButton)
				{
					ResetColorListBoxPallete(ColorListBox.ColorPalette.WebColors);
					_colorPage = ColorPage.Web;
					_colorListBox.Select();
				}
				else if (e.Item == _themeColorButton)
				{
					// Theme colors are read from the theme again on every switch to the theme
					// page.
					ResetThemeColorListBox(_theme.GetColors());
					_colorPage = ColorPage.Theme;
					_themeColorsListBox.Select();
				}
			}
			finally
			{
				Invalidate();
				_colorListBox.ResumeLayout(false);
				_suppressColorChangedEvent--;
			}
		}

		/// <summary>
		/// The optional expression entry goes first, then the optional data-visualizer entry, then
		/// the palette. For example, with both enabled the expression entry is at index 0 and the
		/// visualizer at 1; with only the visualizer enabled, it is at 0. OnColorListIndexChanged
		/// relies on exactly this layout.
		/// </summary>
		private void ResetColorListBoxPallete(ColorListBox.ColorPalette colorPalette)
		{
			_colorListBox.Items.Clear();
			if (_supportsExpressions)
				_colorListBox.Items.Add(CommonResources.ValueExpression);
			if (_supportsDataVisualizer)
				_colorListBox.Items.Add(CommonResources.DataVisualizerEditorAction);

			_colorListBox.AddPaletteItems(colorPalette, _selectedColor, _supportsTransparent, _supportsDataVisualizer, _supportsExpressions);
		}

		/// <summary>
		/// The theme list holds only theme entries, so an item's index equals its theme slot, as
		/// SetThemeColor expects.
		/// </summary>
		private void ResetThemeColorListBox(string[][] colors)
		{
			_themeColorsListBox.Items.Clear();
			_themeColorsListBox.AddThemeColors(colors, _selectedColor);
		}

		/// <summary>
		/// Opens the control, if the associated winforms edit service is not null.
		/// </summary>
		public static Choice DropDown(IWindowsFormsEditorService winFormsEditService, ITheme theme, ref Color selectedColor, bool supportsTransparent, ref string expression, IServiceProvider serviceProvider, bool supportsExpressions, bool supportsDataVisualizer)
		{
			// Without an editor service nothing is shown and both ref arguments stay unchanged.
			if (winFormsEditService == null) return Choice.None;

			// A theme manager is used only when the editor service belongs to the system property
			// grid view; it is obtained through IPackageService.
			var themeManager = UiTypeEditorHelper.IsSystemPropertyGridView(winFormsEditService) ? (serviceProvider.GetService(typeof(IPackageService)) as IPackageService)?.ThemeManager : null;
			var ddown = new ColorDropDown(winFormsEditService, theme, selectedColor, serviceProvider, supportsTransparent, supportsExpressions, supportsDataVisualizer, themeManager);
			// Returns once the drop-down closes, either through CloseDropDown or when the user
			// dismisses it.
			winFormsEditService.DropDownControl(ddown);
			// Color updates only selectedColor, and Theme updates only expression. Expression,
			// DataVisualizer and None leave both untouched, so the caller acts on the returned
			// Choice.
			if (ddown._userChoice == Choice.Color)
			{
				selectedColor = ddown._selectedColor;
			}
			else if (ddown._userChoice == Choice.Theme)
			{
				expression = ddown._expression;
			}

			// The choice is read from a plain field after Dispose.
			ddown.Dispose();
			return ddown._userChoice;
		}
		#region OnPaint

		/// <summary>
		/// Paints a vertical gradient title bar with the current page's heading, trimmed with an
		/// ellipsis and drawn right-to-left when RightToLeft is Yes. It also paints a thin bar 30
		/// pixels above the bottom.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			//Draw Title Bar
			var titleBarRect = new Rectangle(0, 0, ClientSize.Width, _titleBarHeight);
			using (var titleBarBrush = new LinearGradientBrush(
				titleBarRect,
				_controlRendering.Colors.TitleBarBackgroundStart,
				_controlRendering.Colors.TitleBarBackgroundEnd,
				90.0f))
			{
				e.Graphics.FillRectangle(titleBarBrush, titleBarRect);
			}
			using (var titleStringFormat = new StringFormat())
			{
				titleStringFormat.LineAlignment = StringAlignment.Center;
				if (RightToLeft == RightToLeft.Yes)
				{
					titleStringFormat.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
				}
				titleStringFormat.FormatFlags |= StringFormatFlags.NoWrap;
				titleStringFormat.Trimming = StringTrimming.EllipsisCharacter;
				titleStringFormat.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Hide;

				_controlRendering.DrawString(e.Graphics, _headings[(int)_colorPage], _controlRendering.Fonts.TitleBar, _controlRendering.Brushes.ActiveCaptionText, titleBarRect, titleStringFormat);
			}

			//Draw SubBar
			var subBarRect = new Rectangle(0, ClientSize.Height - 30, ClientSize.Width, _subBarHeight);
			using (var subBarBrush = new LinearGradientBrush(
				titleBarRect,
				_controlRendering.Colors.TitleBarBackgroundStart,
				_controlRendering.Colors.TitleBarBackgroundEnd,
				90.0f))
			{
				e.Graphics.FillRectangle(subBarBrush, subBarRect);
			}
		}

		#endregion
		#region CustomColorsPanel
		/// <summary>
		/// CustomColorsPanel control.
		/// </summary>
		private sealed class CustomColorsPanel : Panel
		{
			#region Variables

			/// <summary>
			/// Indicates if the control to negotiate a value has the facility to support the transparent value.
			/// </summary>
			private readonly bool _supportsTransparent;
			/// <summary>
			/// The ColorBox controls for the previously selected colors.
			/// </summary>
			private ColorBox[] _colorBoxes;
			/// <summary>
			/// Filled from ControlRendering.CustomColors; BuildCustomColorsGrid omits the last
			/// entry when transparency is not supported.
			/// </summary>
			private Color[] _customColors;
			private Color _selectedColor;
			private ControlRendering _controlRendering;
			#endregion

			#region Constants

			/// <summary>
			/// Boxes are 20x20 pixels, start at (6, 7), have no horizontal gap, and rows are 22
			/// pixels apart.
			/// </summary>
			private const int ColorBox_StartX = 6;
			private const int ColorBox_StartY = 7;
			private const int ColorBox_Width = 20;
			private const int ColorBox_Height = 20;
			private const int ColorBox_GapY = 2;

			#endregion

			#region ColorBox class
			/// <summary>
			/// ColorBox control.
			/// </summary>
			private sealed class ColorBox : Panel
			{
				private readonly ControlRendering _controlRendering;
				/// <summary>
				/// Made selectable so that a box can take focus and take part in Tab order;
				/// BackColor holds the color it represents.
				/// </summary>
				public ColorBox(Color color, ControlRendering controlRendering)
				{
					SetStyle(ControlStyles.Selectable, true);
					BackColor = color;
					_controlRendering = controlRendering;
				}

				protected override void OnPaint(PaintEventArgs e)
				{
					var rect = ClientRectangle;
					// Hover is detected from the current cursor position; mouse enter and leave
					// only trigger the repaint.
					if (rect.Contains(PointToClient(Cursor.Position)))
					{
						e.Graphics.FillRectangle(_controlRendering.Brushes.Focused, rect);
						e.Graphics.DrawRectangle(_controlRendering.Pens.SelectedText, rect.X, rect.Y, rect.Width - 1, rect.Height - 1);
					}
					else
					{
						e.Graphics.FillRectangle(_controlRendering.Brushes.ControlBackground, rect);
					}

					//Draw focus rectangle when selected
					if (Focused)
					{
						ControlPaint.DrawFocusRectangle(e.Graphics, rect);
					}

					// Insets the swatch by 2 pixels. Width and height shrink by 5 so that the
					// outline, which DrawRectangle draws one pixel past the size, stays inside. A
					// 20x20 box gets a 15x15 swatch at (2, 2), outlined from 2 to 17.
					rect.X += 2;
					rect.Y += 2;
					rect.Width -= 5;
					rect.Height -= 5;

					e.Graphics.FillRectangle(new SolidBrush(BackColor), rect);
					e.Graphics.DrawRectangle(_controlRendering.Pens.ControlDark, rect);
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

				/// <summary>
				/// Return is caught here and turned into a KeyPress, so the panel's KeyPress
				/// handler can pick the focused box.
				/// </summary>
				protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
				{
					if (keyData == Keys.Return)
					{
						this.OnKeyPress(new KeyPressEventArgs((char)Keys.Return));
						return true;
					}
					return base.ProcessCmdKey(ref msg, keyData);
				}
			}
			#endregion
			#region Constructor
			private CustomColorsPanel()
			{
			}

			/// <summary>
			/// The colors are taken from the shared rendering object, and the grid is laid out at
			/// the panel's current width.
			/// </summary>
			public CustomColorsPanel(ControlRendering controlRendering, bool supportsTransparent)
			{
				_supportsTransparent = supportsTransparent;
				_controlRendering = controlRendering;
				_customColors = controlRendering.CustomColors;
				BuildCustomColorsGrid(supportsTransparent);
			}
			#endregion
			#region Methods

			/// <summary>
			/// Lays boxes out left to right and wraps once x exceeds Width minus 25. At a width of
			/// 200, boxes start at x = 6, 26, …, 166; the next x is 186, which is past 175, so each
			/// row holds 9 boxes. Existing boxes are cleared first, so the method can be re-run.
			/// </summary>
			private void BuildCustomColorsGrid(bool supportsTransparent)
			{
				int startX = ColorBox_StartX;
				int startY = ColorBox_StartY;

				int x = startX;
				int y = startY;

				Controls.Clear();
				// With transparency supported all colors are shown; otherwise the last one is left
				// out.
				int cnt = supportsTransparent ? _customColors.Length : _customColors.Length - 1;
				_colorBoxes = new ColorBox[cnt];

				for (int i = 0; i < cnt; i++)
				{
					_colorBoxes[i] = new ColorBox(_customColors[i], _controlRendering);
					_colorBoxes[i].Left = x;
					_colorBoxes[i].Top = y;
					_colorBoxes[i].Height = ColorBox_Height;
					_colorBoxes[i].Width = ColorBox_Width;
					_colorBoxes[i].Click += OnCustomColorsPanelClick;
					_colorBoxes[i].KeyPress += OnCustomColorsPanelKeyPress;
					_colorBoxes[i].TabStop = true;
					_colorBoxes[i].TabIndex = i;
					Controls.Add(_colorBoxes[i]);

					x += ColorBox_Width;

					if (x > (Width - (ColorBox_Width + 5)))
					{
						x = startX;
						y += ColorBox_Height + ColorBox_GapY;
					}
				}
			}

			#endregion

			#region OnSizeChanged

			/// <summary>
			/// Rebuilds the grid on every resize, so wrapping follows the new width and the boxes
			/// are recreated.
			/// </summary>
			protected override void OnSizeChanged(EventArgs e)
			{
				base.OnSizeChanged(e);
				BuildCustomColorsGrid(_supportsTransparent);
			}

			#endregion
			#region OnSelectedColorChanged
			/// <summary>
			/// Occurs when the Color is changed.
			/// </summary>
			public event EventHandler SelectedColorChanged;

			/// <summary>
			/// Raises the SelectedColorChanged event.
			/// </summary>
			public void OnSelectedColorChanged()
			{
				if (SelectedColorChanged != null)
				{
					SelectedColorChanged(this, EventArgs.Empty);
				}
			}
			#endregion
			#region SelectedColor
			public Color SelectedColor
			{
				get
				{
					return _selectedColor;
				}

				// Raises SelectedColorChanged on every assignment, even when the color is
				// unchanged.
				set
				{
					_selectedColor = value;
					OnSelectedColorChanged();
				}
			}
			#endregion

			/// <summary>
			/// A click picks the box's color through the setter, which notifies ColorDropDown.
			/// </summary>
			private void OnCustomColorsPanelClick(object sender, EventArgs e)
			{
				if (!(sender is ColorBox colorBox)) return;
				SelectedColor = colorBox.BackColor;
			}

			private void OnCustomColorsPanelKeyPress(object sender, KeyPressEventArgs e)
			{
				// Only Return picks a color; other keys are ignored.
				if (e.KeyChar != (char)Keys.Return) return;
				if (!(sender is ColorBox colorBox)) return;

				SelectedColor = colorBox.BackColor;
			}
		}
		#endregion
	}
}
