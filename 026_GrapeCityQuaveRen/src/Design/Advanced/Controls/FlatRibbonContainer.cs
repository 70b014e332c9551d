/*
 * Shows a flat ribbon of toolbar panels (home, report, rich text, layout and chart) whose buttons,
 * combo boxes and drop-downs send DesignerAction commands to the Designer assigned through
 * ReportDesigner. Assigning that designer subscribes to its selection, report, layout and status
 * events. Each handler re-queries the designer with QueryActionEnabled, QueryActionChecked or
 * DesignerUtils.QueryActionValue and writes the answers into the controls' Enabled, Active and
 * SelectedIndex. Click handlers work the other way, calling ExecuteAction with the matching action
 * and, for combos and color pickers, the chosen value. The nested DropDownPanel builds vertical
 * button lists whose Tag holds the action name, which the enabling code later parses back.
 */
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Viewer.Win.Controls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.QuaveRen.Design.Win.Controls;
using GrapeCity.QuaveRen.PageReportModel.DV;

namespace GrapeCity.QuaveRen.Design.Advanced.Controls
{
	internal class FlatRibbonContainer : UserControl
	{
		/// <summary>
		/// Color pickers for the fore and back color drop-downs, created and wired once in the
		/// constructor.
		/// </summary>
		private ColorEditorPopUpPanel _foreColorPanel;
		private ColorEditorPopUpPanel _backColorPanel;
		/// <summary>
		/// Created only when a designer is assigned, so it is null until then; CommonBtnsEnabling
		/// reaches it through a null-conditional call for that reason.
		/// </summary>
		private MasterReportPopUpPanel _masterPopUpPanel;
		private PlotTemplatesPopUpPanel _plotTemplatesPopUpPanel;
		/// <summary>
		/// Backing field for ReportDesigner. Most handlers below use it without a null check, so a
		/// designer must be assigned before the user clicks anything.
		/// </summary>
		private Designer _reportDesigner;
		private IContainer components;
		private Panel homePanel;
		private HoverButton bottomAlignBtn;
		private HoverButton middleAlignBtn;
		private HoverButton topAlignBtn;
		private PictureBox pictureBox4;
		private HoverButton justifyAlignBtn;
		private HoverButton rightAlignBtn;
		private HoverButton centerAlignBtn;
		private HoverButton leftAlignBtn;
		private PictureBox pictureBox3;
		private HoverButton underlineBtn;
		private HoverButton italicBtn;
		private HoverButton boldBtn;
		private PictureBox pictureBox2;
		private FontCombobox fontComboBox;
		private PictureBox pictureBox1;
		private HoverButton deleteBtn;
		private HoverButton pasteBtn;
		private HoverButton copyBtn;
		private HoverButton cutBtn;
		private Panel mainPanel;
		private TooltipPanel scrollablePanel;
		private Panel reportPanel;
		private ImageHoverButton addFooterBtn;
		private ImageHoverButton addHeaderBtn;
		private TooltipPanel fontPanel;
		private AdvancedCombobox fontSizeComboBox;
		private PictureBox pictureBox5;
		private ToolTip toolTip;
		private DropDownButton foreColorBtn;
		private DropDownButton backColorBtn;
		private HorizontalScrollbar scrollbar;
		private HoverButton reportParametersBtn;
		private HoverButton embeddedImagesBtn;
		private HoverButton reportPropertiesBtn;
		private HoverButton stylesheetEditorBtn;
		private DropDownButton masterDDBtn;
		private HoverButton sendToBackBtn;
		private HoverButton bringToFrontBtn;
		private PictureBox pictureBox6;
		private HoverButton sizeToGridBtn;
		private HoverButton alignToGridBtn;
		private PictureBox pictureBox7;
		private Panel rtbPanel;
		private HoverButton decreaseIndentBtn;
		private HoverButton increaseIndentBtn;
		private HoverButton bulletsBtn;
		private TooltipPanel alignmentPanel;
		private DropDownButton horizontalAlignmentDDBtn;
		private DropDownButton verticalAlignmentDDBtn;
		private DropDownButton correlateSizeDDBtn;
		private DropDownButton horizontalSpacingDDBtn;
		private DropDownButton verticalSpacingDDBtn;
		private HorizontalScrollbar layoutPanelScrollbar;
		private Panel layoutPanel;
		private HorizontalScrollbar reportPanelScrollbar;
		private TooltipPanel reportInnerPanel;
		private AdvancedCombobox styleNameComboBox;
		private Panel chartPanel;
		private DropDownButton plotTemplateDDBtn;

		/// <summary>
		/// Pop-up that lists one full-width HoverButton per action, stacked vertically, and grows
		/// by one button height for each button added.
		/// </summary>
		private class DropDownPanel : PopUpPanel
		{
			/// <summary>
			/// The owning drop-down button, whose pop-up is hidden after any item is clicked.
			/// </summary>
			private DropDownButton _ddButton;
			/// <summary>
			/// Size given to each item button; its height is also the step by which the pop-up
			/// grows.
			/// </summary>
			private Size _buttonSize;

			/// <summary>
			/// Holds the item buttons; DropDownButtonEnabling enumerates its Button children to
			/// decide whether the owner is enabled.
			/// </summary>
			internal Panel InnerPanel { get; }

			/// <summary>
			/// Uses 100 by 40 item buttons when no size is given.
			/// </summary>
			public DropDownPanel(DropDownButton dropDownButton) : this(dropDownButton, new Size(100, 40))
			{
			}

			public DropDownPanel(DropDownButton dropDownButton, Size buttonSize)
			{
				_buttonSize = buttonSize;
				_ddButton = dropDownButton;
				BackColor = Color.FromArgb(224, 224, 224);
				// Starts 2 pixels wider than a button, leaving a 1-pixel frame on each side around
				// InnerPanel at (1,1); the height is replaced when the first button is added.
				Size = new Size(_buttonSize.Width + 2, 12);

				InnerPanel = new Panel();
				InnerPanel.Location = new Point(1, 1);
				InnerPanel.Size = new Size(_buttonSize.Width, 10);
				InnerPanel.BackColor = Color.FromArgb(241, 241, 241);
				// Anchored on all four sides so InnerPanel stretches as AddButton grows the
				// pop-up's height.
				InnerPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
				Controls.Add(InnerPanel);
			}

			/// <summary>
			/// Appends an item that runs action and then closes the owner's pop-up, and returns the
			/// button so the caller can set its Tag.
			/// </summary>
			public Button AddButton(Image image, string text, Action action)
			{
				var button = new HoverButton();
				button.Image = image;
				button.Text = text;
				button.TextImageRelation = TextImageRelation.ImageBeforeText;
				button.Location = new Point(0, InnerPanel.Controls.Count * _buttonSize.Height);
				button.HoverColor = Color.FromArgb(216, 216, 216);
				button.BackColor = Color.FromArgb(241, 241, 241);
				button.ForeColor = Color.Black;
				button.ImageAlign = ContentAlignment.MiddleLeft;
				button.TextAlign = ContentAlignment.MiddleLeft;

				// The first button sets the height to one button plus the 2-pixel frame, and each
				// later one adds a button height; with 40-pixel buttons three items give heights
				// 42, 82 and 122.
				if (InnerPanel.Controls.Count == 0)
					Height = _buttonSize.Height + 2;
				else
					Height += _buttonSize.Height;

				button.Size = _buttonSize;
				// Top docking, not the Location computed above, decides where the button finally
				// sits inside InnerPanel.
				button.Dock = DockStyle.Top;
				// The action runs before the pop-up is hidden, so an exception from the action
				// leaves the pop-up open.
				button.Click += (_, __) =>
				{
					action.Invoke();
					_ddButton.HidePopUp();
				};

				InnerPanel.Controls.Add(button);
				return button;
			}
		}

		public Designer ReportDesigner
		{
			get { return _reportDesigner; }
			// Stores the designer first; a null value only clears the field, with no subscriptions
			// and no DesignerChanged event.
			set
			{
				_reportDesigner = value;
				if (_reportDesigner == null)
					return;

				// Handlers are attached on every non-null assignment, and nothing here detaches
				// them from a designer that was assigned earlier.
				_reportDesigner.SelectionChanged += OnDesignerSelectionChanged;
				_reportDesigner.ReportChanged += OnReportChanged;
				_reportDesigner.LayoutChanged += OnLayoutChanged;
				_reportDesigner.StatusChanged += OnStatusChanged;

				// Runs the full refresh before the master pop-up below exists, which is why
				// CommonBtnsEnabling treats _masterPopUpPanel as possibly null.
				OnDesignerSelectionChanged();
				InitComboBoxes();

				_masterPopUpPanel = new MasterReportPopUpPanel(_reportDesigner);
				masterDDBtn.PopUpPanel = _masterPopUpPanel;
				// Clicking an entry in the master pop-up closes it.
				_masterPopUpPanel.ClickAction += () => masterDDBtn.HidePopUp();

				// Raised last, once the ribbon is fully wired to the new designer.
				DesignerChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		public event EventHandler DesignerChanged;

		public FilePanel FilePane { get; set; }
		public Panel HomePanel
		{
			get
			{
				return homePanel;
			}
		}
		public Panel ReportPanel
		{
			get
			{
				return reportPanel;
			}
		}
		public Panel RichTextBoxPanel
		{
			get
			{
				return rtbPanel;
			}
		}
		public Panel ControlsAlignmentPanel
		{
			get
			{
				return layoutPanel;
			}
		}
		public Panel ChartPanel
		{
			get
			{
				return chartPanel;
			}
		}
		/// <summary>
		/// The style list last loaded into styleNameComboBox; FillStylesNameComboBox compares
		/// against it so that an unchanged list is not rebuilt on every status change.
		/// </summary>
		private List<string> _styleNames = new List<string>();

		public FlatRibbonContainer()
		{
			// InitializeComponent must run first because every following step uses the controls it
			// creates.
			InitializeComponent();
			// Each horizontal scrollbar is tied to the inner panel it scrolls: the home buttons,
			// the layout buttons and the report buttons.
			scrollbar.SetScrolledControl(scrollablePanel);
			layoutPanelScrollbar.SetScrolledControl(alignmentPanel);
			reportPanelScrollbar.SetScrolledControl(reportInnerPanel);
			InitBtns();
			InitTooltips();

			_foreColorPanel = new ColorEditorPopUpPanel();
			foreColorBtn.PopUpPanel = _foreColorPanel;
			// Applies the picked color to the current selection, then closes both the pop-up and
			// the color editor.
			_foreColorPanel.ClickAction += () =>
			{
				_reportDesigner.ExecuteAction(DesignerAction.FormatForeColor, _foreColorPanel.Color);
				foreColorBtn.HidePopUp();
				_foreColorPanel.CloseEditor();
			};
			// Before the pop-up opens, loads the selection's current fore color into the editor;
			// when the query returns null, the editor keeps whatever color it last held.
			foreColorBtn.BeforeShowAction += () =>
			{
				var colorValue = DesignerUtils.QueryActionValue(_reportDesigner, DesignerAction.FormatForeColor);
				if (colorValue != null)
					_foreColorPanel.Color = (Color)colorValue;
				_foreColorPanel.ShowEditor();
			};

			_backColorPanel = new ColorEditorPopUpPanel();
			backColorBtn.PopUpPanel = _backColorPanel;
			_backColorPanel.ClickAction += () =>
			{
				_reportDesigner.ExecuteAction(DesignerAction.FormatBackColor, _backColorPanel.Color);
				backColorBtn.HidePopUp();
				_backColorPanel.CloseEditor();
			};
			backColorBtn.BeforeShowAction += () =>
			{
				var colorValue = DesignerUtils.QueryActionValue(_reportDesigner, DesignerAction.FormatBackColor);
				if (colorValue != null)
					_backColorPanel.Color = (Color)colorValue;
				_backColorPanel.ShowEditor();
			};

			// The plot template picker reports the chosen template type to
			// OnPlotTemplateTypeSelected.
			_plotTemplatesPopUpPanel = new PlotTemplatesPopUpPanel(OnPlotTemplateTypeSelected);
			_plotTemplatesPopUpPanel.Height = 554;
			plotTemplateDDBtn.PopUpPanel = _plotTemplatesPopUpPanel;

			// Built after InitializeComponent because it fills the pop-ups of the alignment
			// drop-down buttons created there.
			CreateControlsAlignmentDropDowns();
		}

		private void OnPlotTemplateTypeSelected(DvChartTemplateType type)
		{
			// The pop-up is closed before the template is applied.
			plotTemplateDDBtn.HidePopUp();
			ApplyPlotTemplate(type);
		}

		/// <summary>
		/// Applies a chart template to every selected chart. A selected component is used directly
		/// when its designer is a DvChartDesigner; otherwise, when it is a plot, axis, plot area or
		/// header/footer designer, the designer of its parent Chart is used. Components matching
		/// neither case are skipped.
		/// </summary>
		private void ApplyPlotTemplate(DvChartTemplateType type)
		{
				var host = ((IComponent)this.ReportDesigner.Report).Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
				// Returns without changes when the design host or the selection service is
				// unavailable.
				if (host == null)
					return;
				var selectionService = host.GetService(typeof(ISelectionService)) as ISelectionService;
				if (selectionService == null)
					return;

				foreach (object component in selectionService.GetSelectedComponents())
				{
					var designer = host.GetDesigner((IComponent)component) as DvChartDesigner;

					if (designer == null)
					{
						// Tries each chart sub-part type in turn and keeps the parent only when
						// that parent is a Chart.
						Chart chart = null;
						PlotDesigner plotDesigner = component as PlotDesigner;
						if (plotDesigner != null)
						{
							chart = plotDesigner.Parent as Chart;
						}
						else
						{
							AxisDesigner axisDesigner = component as AxisDesigner;
							if (axisDesigner != null)
							{
								chart = axisDesigner.Parent as Chart;
							}
							else
							{
								PlotAreaDesigner plotAreaDesigner = component as PlotAreaDesigner;
								if (plotAreaDesigner != null)
								{
									chart = plotAreaDesigner.Parent as Chart;
								}
								else
								{
									HeaderFooterDesigner headerFooterDesigner = component as HeaderFooterDesigner;
									if (headerFooterDesigner != null)
									{
										chart = headerFooterDesigner.Parent as Chart;
									}
								}
							}
						}

						// When a parent chart is found but has no DvChartDesigner, the whole
						// method returns, so selected components after it are not processed.
						if (chart != null)
						{
							designer = host.GetDesigner((IComponent)chart) as DvChartDesigner;
							if (designer == null)
							{
								return;
							}
						}
					}

					if (designer == null)
						continue;

					// The template change runs inside a ComponentUpdate scope on the chart's
					// report item, and the scope is disposed even if SetTemplate throws.
					using (new ComponentUpdate(designer.ReportItem))
					{
						// The chart type selector is switched off before the template is set.
						if (designer.ShowChartTypeSelector)
						{
							designer.ShowChartTypeSelector = false;
						}
						
						designer.SetTemplate(type);
					}
				}
		}

		/// <summary>
		/// Builds the five layout drop-downs, loading each item icon from this control's resources
		/// by key and binding each item to one DesignerAction.
		/// </summary>
		private void CreateControlsAlignmentDropDowns()
		{
			var resources = new ComponentResourceManager(typeof(FlatRibbonContainer));

			// Items dock to the top, and WinForms docks the last-added control first, so the last
			// item added appears topmost and the on-screen order is the reverse of these calls.
			var panel = new DropDownPanel(horizontalAlignmentDDBtn, new Size(150, 40));
			CreateButtonForDropdown(panel, (Bitmap)resources.GetObject("AlignRights"), DesignerAction.FormatAlignRight);
			CreateButtonForDropdown(panel, (Bitmap)resources.GetObject("AlignCenters"), DesignerAction.FormatAlignCenter);
			CreateButtonForDropdown(panel, (Bitmap)resources.GetObject("AlignLefts"), DesignerAction.FormatAlignLeft);
			horizontalAlignmentDDBtn.PopUpPanel = panel;

			panel = new DropDownPanel(verticalAlignmentDDBtn, new Size(150, 40));
			CreateButtonForDropdown(panel, (Bitmap)resources.GetObject("AlignBottoms"), DesignerAction.FormatAlignBottom);
			CreateButtonForDropdown(panel, (Bitmap)resources.GetObject("AlignMiddles"), DesignerAction.FormatAlignMiddle);
			CreateButtonForDropdown(panel, (Bitmap)resources.GetObject("AlignTops"), DesignerAction.FormatAlignTop);
			verticalAlignmentDDBtn.PopUpPanel = panel;

			panel = new DropDownPanel(correlateSizeDDBtn, new Size(150, 40));
			CreateButtonForDropdown(panel, (Bitmap)resources.GetObject("MakeSameSize"), DesignerAction.FormatSizeBoth);
			CreateButtonForDropdown(panel, (Bitmap)resources.GetObject("MakeSameHeight"), DesignerAction.FormatSizeSameHeight);
			CreateButtonForDropdown(panel, (Bitmap)resources.GetObject("MakeSameWidth"), DesignerAction.FormatSizeSameWidth);
			correlateSizeDDBtn.PopUpPanel = panel;

			// The two spacing lists use wider item buttons (210 and 200 pixels) and hold four
			// actions each, where the other lists hold three.
			panel = new DropDownPanel(horizontalSpacingDDBtn, new Size(210, 40));
			CreateButtonForDropdown(panel, (Bitmap)resources.GetObject("RemoveHorizontalSpacing"), DesignerAction.FormatSpaceRemoveHorizontal);
			CreateButtonForDropdown(panel, (Bitmap)resources.GetObject("DecreaseHorizontalSpacing"), DesignerAction.FormatSpaceDecreaseHorizontal);
			CreateButtonForDropdown(panel, (Bitmap)resources.GetObject("IncreaseHorizontalSpacing"), DesignerAction.FormatSpaceIncreaseHorizontal);
			CreateButtonForDropdown(panel, (Bitmap)resources.GetObject("MakeHorizontalSpacingEqual"), DesignerAction.FormatSpaceEquallyHorizontal);
			horizontalSpacingDDBtn.PopUpPanel = panel;

			panel = new DropDownPanel(verticalSpacingDDBtn, new Size(200, 40));
			CreateButtonForDropdown(panel, (Bitmap)resources.GetObject("RemoveVerticalSpacing"), DesignerAction.FormatSpaceRemoveVertical);
			CreateButtonForDropdown(panel, (Bitmap)resources.GetObject("DecreaseVerticalSpacing"), DesignerAction.FormatSpaceDecreaseVertical);
			CreateButtonForDropdown(panel, (Bitmap)resources.GetObject("IncreaseVerticalSpacing"), DesignerAction.FormatSpaceIncreaseVertical);
			CreateButtonForDropdown(panel, (Bitmap)resources.GetObject("MakeVerticalSpacingEqual"), DesignerAction.FormatSpaceEquallyVertical);
			verticalSpacingDDBtn.PopUpPanel = panel;
		}

		/// <summary>
		/// The action's enum name serves both as the resource key for the label and as the Tag; for
		/// example FormatAlignLeft gives key and Tag "FormatAlignLeft", which
		/// DropDownButtonEnabling parses back with Enum.TryParse.
		/// </summary>
		private void CreateButtonForDropdown(DropDownPanel dropDownPanel, Bitmap icon, DesignerAction designerAction)
		{
			var button = dropDownPanel.AddButton(icon,
				AdvancedResources.ResourceManager.GetString(designerAction.ToString()),
				() => ReportDesigner.ExecuteAction(designerAction));
			button.Tag = designerAction.ToString();
		}

		/// <summary>
		/// Sets blockClick on the alignment, color and template buttons, and gives the header and
		/// footer buttons an image and text pair for each state: add while inactive, remove while
		/// active.
		/// </summary>
		private void InitBtns()
		{
			leftAlignBtn.blockClick = true;
			rightAlignBtn.blockClick = true;
			centerAlignBtn.blockClick = true;
			justifyAlignBtn.blockClick = true;
			topAlignBtn.blockClick = true;
			middleAlignBtn.blockClick = true;
			bottomAlignBtn.blockClick = true;
			foreColorBtn.blockClick = true;
			backColorBtn.blockClick = true;
			plotTemplateDDBtn.blockClick = true;
			addFooterBtn.InActiveImage = AdvancedResources.footer_add;
			addFooterBtn.InActiveText = AdvancedResources.AddFooterString;
			addFooterBtn.ActiveImage = AdvancedResources.footer_remove;
			addFooterBtn.ActiveText = AdvancedResources.RemoveFooterString;
			addHeaderBtn.InActiveImage = AdvancedResources.header_add;
			addHeaderBtn.InActiveText = AdvancedResources.AddHeaderString;
			addHeaderBtn.ActiveImage = AdvancedResources.header_remove;
			addHeaderBtn.ActiveText = AdvancedResources.RemoveHeaderString;
		}

		/// <summary>
		/// Refills the font, size and style lists. It needs a non-null ReportDesigner and runs on
		/// designer assignment and when the report is cleared.
		/// </summary>
		private void InitComboBoxes()
		{
			fontComboBox.Items.Clear();
			fontSizeComboBox.Items.Clear();

			// The report type decides the size format: plain numbers for Rpx reports, a "pt"
			// suffix otherwise.
			if (ReportDesigner.ReportType == ReportType.Rpx)
				FillRpxFontSizes();
			else
				FillRdlFontSizes();

			InitFontFamilyComboBox();
			FillStylesNameComboBox();
		}

		private void InitTooltips()
		{
			toolTip.SetToolTip(copyBtn, AdvancedResources.Copy);
			toolTip.SetToolTip(pasteBtn, AdvancedResources.Paste);
			toolTip.SetToolTip(cutBtn, AdvancedResources.Cut);
			toolTip.SetToolTip(deleteBtn, AdvancedResources.Delete);

			// Each combo's tooltip is attached to its first Button child; First throws if a combo
			// has no such child.
			toolTip.SetToolTip(fontComboBox.Controls.OfType<Button>().First(), AdvancedResources.FontFamily);
			toolTip.SetToolTip(fontSizeComboBox.Controls.OfType<Button>().First(), AdvancedResources.FontSize);
			toolTip.SetToolTip(styleNameComboBox.Controls.OfType<Button>().First(), AdvancedResources.StyleNames);
			toolTip.SetToolTip(boldBtn, AdvancedResources.Bold);
			toolTip.SetToolTip(italicBtn, AdvancedResources.Italic);
			toolTip.SetToolTip(underlineBtn, AdvancedResources.Underline);

			toolTip.SetToolTip(topAlignBtn, AdvancedResources.AlignTop);
			toolTip.SetToolTip(middleAlignBtn, AdvancedResources.AlignMiddle);
			toolTip.SetToolTip(bottomAlignBtn, AdvancedResources.AlignBottom);
			toolTip.SetToolTip(leftAlignBtn, AdvancedResources.AlignLeft);
			toolTip.SetToolTip(rightAlignBtn, AdvancedResources.AlignRight);
			toolTip.SetToolTip(centerAlignBtn, AdvancedResources.AlignCenter);
			toolTip.SetToolTip(justifyAlignBtn, AdvancedResources.AlignJustify);

			toolTip.SetToolTip(foreColorBtn, AdvancedResources.ForeColor);
			toolTip.SetToolTip(backColorBtn, AdvancedResources.BackColor);
		}

		private IList<string> GetFontFamilies()
		{
			// Names of the installed font families, in the order FontFamily.Families returns them.
			return FontFamily.Families.Select(f => f.Name).ToList();
		}

		/// <summary>
		/// For a size of 10 this adds "10".
		/// </summary>
		private void FillRpxFontSizes()
		{
			var sizes = DesignerUtils.GetAvailableFontSizes();
			foreach (var size in sizes)
				fontSizeComboBox.Items.Add(size.ToString());
		}

		/// <summary>
		/// For a size of 10 this adds "10pt"; SyncFontSizeComboBox builds its lookup text the same
		/// way so that IndexOf can match it.
		/// </summary>
		private void FillRdlFontSizes()
		{
			var sizes = DesignerUtils.GetAvailableFontSizes();
			foreach (var size in sizes)
				fontSizeComboBox.Items.Add(size.ToString() + "pt");
		}

		private void InitFontFamilyComboBox()
		{
			fontComboBox.Items.Clear();
			var fonts = DesignerUtils.GetAvailableFontNames();
			foreach (var font in fonts)
				fontComboBox.Items.Add(font.ToString());
		}

		/// <summary>
		/// Selects the list entry equal to the selection's font name; a name missing from the list
		/// gives IndexOf -1, which clears the selection. Exceptions are logged and the selection is
		/// left unchanged.
		/// </summary>
		private void SyncFontNameComboBox()
		{
			try
			{
				var fontName = DesignerUtils.QueryActionValue(_reportDesigner, DesignerAction.FormatFontName);
				if (fontName != null)
					fontComboBox.SelectedIndex = fontComboBox.Items.IndexOf(fontName.ToString());
				else
					fontComboBox.SelectedIndex = -1;
			}
			catch (Exception exc)
			{
				Trace.TraceError(exc.Message);
			}
		}

		private void SyncFontSizeComboBox()
		{
			try
			{
				// For example, a queried size of 12 on a non-Rpx report is looked up as "12pt".
				var fontSize = DesignerUtils.QueryActionValue(_reportDesigner, DesignerAction.FormatFontSize);
				if (fontSize != null)
				{
					var value = fontSize.ToString();
					if (ReportDesigner.ReportType != ReportType.Rpx)
						value += "pt";
					fontSizeComboBox.SelectedIndex = fontSizeComboBox.Items.IndexOf(value);
				}
				else
					fontSizeComboBox.SelectedIndex = -1;
			}
			catch (Exception exc)
			{
				Trace.TraceError(exc.Message);
			}
		}
		/// <summary>
		/// With no style names loaded there is nothing to select, so the method returns without
		/// querying.
		/// </summary>
		private void SyncStyleNameComboBox()
		{
			if (styleNameComboBox.Items.Count == 0)
				return;

			try
			{
				// A null style clears the selection, or only repaints the combo when the selection
				// is already cleared.
				var styleName = DesignerUtils.QueryActionValue(_reportDesigner, DesignerAction.FormatStyle);
				if (styleName != null)
					styleNameComboBox.SelectedIndex = styleNameComboBox.Items.IndexOf(styleName.ToString());
				else if (styleNameComboBox.SelectedIndex == -1)
					styleNameComboBox.Refresh();
				else
					styleNameComboBox.SelectedIndex = -1;
			}
			catch (Exception exc)
			{
				Trace.TraceError(exc.Message);
			}
		}

		/// <summary>
		/// Rebuilds the style list only when the names differ from _styleNames in content or order,
		/// then resizes the drop-down list for the new item count.
		/// </summary>
		private void FillStylesNameComboBox()
		{
			try
			{
				string[] names = GetStyleNames();
				if (names.ToList().SequenceEqual(_styleNames))
					return;
				_styleNames = names.ToList();

				styleNameComboBox.Items.Clear();
				styleNameComboBox.SelectedIndex = -1;
				styleNameComboBox.Items.AddRange(names);
				styleNameComboBox.UpdateHeight();
			}
			catch (Exception exc)
			{
				Trace.TraceError(exc.Message);
			}
		}

		/// <summary>
		/// Reads style sheet names through the IVsPackageIntegration service of the report's design
		/// host and returns an empty array when the host, the service or its list is missing. An
		/// exception, such as one from a missing Site, reaches the caller's catch block.
		/// </summary>
		private string[] GetStyleNames()
		{
			IDesignerHost host = ((IComponent)ReportDesigner.Report).Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
			var vsIntegration = host?.GetService(typeof(IVsPackageIntegration)) as IVsPackageIntegration;
			var names = vsIntegration?.GetStyleSheets();
			return names ?? new string[0];
		}

		/// <summary>
		/// Refreshes clipboard button states from the designer; failures are logged and leave the
		/// buttons as they were.
		/// </summary>
		private void CopyCutPasteBtnsEnabling()
		{
			try
			{
				pasteBtn.Enabled = _reportDesigner.QueryActionEnabled(DesignerAction.EditPaste);
				cutBtn.Enabled = _reportDesigner.QueryActionEnabled(DesignerAction.EditCut);
				copyBtn.Enabled = _reportDesigner.QueryActionEnabled(DesignerAction.EditCopy);
			}
			catch (Exception exc)
			{
				Trace.TraceError(exc.Message);
			}
		}

		private void ColorBtnsEnabling()
		{
			try
			{
				// Both buttons are unchecked before the queries run, so a query that throws leaves
				// them unchecked rather than showing a stale state.
				foreColorBtn.Active = false;
				backColorBtn.Active = false;

				foreColorBtn.Enabled = _reportDesigner.QueryActionEnabled(DesignerAction.FormatForeColor);
				backColorBtn.Enabled = _reportDesigner.QueryActionEnabled(DesignerAction.FormatBackColor);

				foreColorBtn.Active = _reportDesigner.QueryActionChecked(DesignerAction.FormatForeColor);
				backColorBtn.Active = _reportDesigner.QueryActionChecked(DesignerAction.FormatBackColor);
			}
			catch (Exception exc)
			{
				Trace.TraceError(exc.Message);
			}
		}

		private void FontBtnsEnabling()
		{
			// Resets the toggle states outside the try block, so the reset happens even when the
			// queries that follow fail.
			boldBtn.Active = false;
			italicBtn.Active = false;
			underlineBtn.Active = false;

			try
			{
				boldBtn.Enabled = _reportDesigner.QueryActionEnabled(DesignerAction.FormatFontBold);
				italicBtn.Enabled = _reportDesigner.QueryActionEnabled(DesignerAction.FormatFontItalic);
				underlineBtn.Enabled = _reportDesigner.QueryActionEnabled(DesignerAction.FormatFontUnderline);
				fontComboBox.Enabled = _reportDesigner.QueryActionEnabled(DesignerAction.FormatFontName);
				fontSizeComboBox.Enabled = _reportDesigner.QueryActionEnabled(DesignerAction.FormatFontSize);
				boldBtn.Active = _reportDesigner.QueryActionChecked(DesignerAction.FormatFontBold);
				italicBtn.Active = _reportDesigner.QueryActionChecked(DesignerAction.FormatFontItalic);
				underlineBtn.Active = _reportDesigner.QueryActionChecked(DesignerAction.FormatFontUnderline);
				// The style combo follows the FormatStyle action, like the font combos above.
				styleNameComboBox.Enabled = _reportDesigner.QueryActionEnabled(DesignerAction.FormatStyle);
			}
			catch (Exception exc)
			{
				Trace.TraceError(exc.Message);
			}
		}

		private void SyncAlignmentBtns()
		{
			try
			{
				topAlignBtn.Active = _reportDesigner.QueryActionChecked(DesignerAction.FormatTextAlignTop);
				middleAlignBtn.Active = _reportDesigner.QueryActionChecked(DesignerAction.FormatTextAlignMiddle);
				bottomAlignBtn.Active = _reportDesigner.QueryActionChecked(DesignerAction.FormatTextAlignBottom);

				leftAlignBtn.Active = _reportDesigner.QueryActionChecked(DesignerAction.FormatTextAlignLeft);
				rightAlignBtn.Active = _reportDesigner.QueryActionChecked(DesignerAction.FormatTextAlignRight);
				centerAlignBtn.Active = _reportDesigner.QueryActionChecked(DesignerAction.FormatTextAlignCenter);
				justifyAlignBtn.Active = _reportDesigner.QueryActionChecked(DesignerAction.FormatTextAlignJustify);
			}
			catch (Exception exc)
			{
				Trace.TraceError(exc.Message);
			}
		}

		private void AlignmentBtnsEnabling()
		{
			try
			{
				leftAlignBtn.Enabled = _reportDesigner.QueryActionEnabled(DesignerAction.FormatTextAlignLeft);
				rightAlignBtn.Enabled = _reportDesigner.QueryActionEnabled(DesignerAction.FormatTextAlignRight);
				centerAlignBtn.Enabled = _reportDesigner.QueryActionEnabled(DesignerAction.FormatTextAlignCenter);
				justifyAlignBtn.Enabled = _reportDesigner.QueryActionEnabled(DesignerAction.FormatTextAlignJustify);

				topAlignBtn.Enabled = _reportDesigner.QueryActionEnabled(DesignerAction.FormatTextAlignTop);
				middleAlignBtn.Enabled = _reportDesigner.QueryActionEnabled(DesignerAction.FormatTextAlignMiddle);
				bottomAlignBtn.Enabled = _reportDesigner.QueryActionEnabled(DesignerAction.FormatTextAlignBottom);

				// Enabling comes first, then the checked state of each alignment button.
				SyncAlignmentBtns();
			}
			catch (Exception exc)
			{
				Trace.TraceError(exc.Message);
			}
		}

		private void CommonBtnsEnabling()
		{
			try
			{
				deleteBtn.Enabled = _reportDesigner.QueryActionEnabled(DesignerAction.EditDelete);
				addHeaderBtn.Enabled = _reportDesigner.QueryActionEnabled(DesignerAction.PageHeader);
				addFooterBtn.Enabled = _reportDesigner.QueryActionEnabled(DesignerAction.PageFooter);
				// Active reflects whether the page header or footer is currently on, and the
				// tooltip switches between the add and remove texts to match.
				addHeaderBtn.Active = _reportDesigner.QueryActionChecked(DesignerAction.PageHeader);
				addFooterBtn.Active = _reportDesigner.QueryActionChecked(DesignerAction.PageFooter);

				toolTip.SetToolTip(addHeaderBtn, addHeaderBtn.Active ? AdvancedResources.RemoveHeaderString : AdvancedResources.AddHeaderString);
				toolTip.SetToolTip(addFooterBtn, addFooterBtn.Active ? AdvancedResources.RemoveFooterString : AdvancedResources.AddFooterString);

				reportParametersBtn.Enabled = _reportDesigner.QueryActionEnabled(DesignerAction.ReportParams);
				embeddedImagesBtn.Enabled = _reportDesigner.QueryActionEnabled(DesignerAction.ReportImages);
				reportPropertiesBtn.Enabled = _reportDesigner.QueryActionEnabled(DesignerAction.ReportProperties);
				stylesheetEditorBtn.Enabled = _reportDesigner.QueryActionEnabled(DesignerAction.StyleSheetEditor);
				// The master drop-down is enabled when either master action is available, and its
				// pop-up buttons are refreshed only in that case.
				masterDDBtn.Enabled = _reportDesigner.QueryActionEnabled(DesignerAction.ConvertToMaster) || _reportDesigner.QueryActionEnabled(DesignerAction.SetMasterReport);
				if (masterDDBtn.Enabled)
					_masterPopUpPanel?.EnableButtons();
			}
			catch (Exception exc)
			{
				Trace.TraceError(exc.Message);
			}
		}

		/// <summary>
		/// Unlike the enabling methods above, this method and RTBButtonsEnabling have no try block,
		/// so a failing query propagates to the event handler that called them.
		/// </summary>
		private void FormatButtonsEnabling()
		{
			bringToFrontBtn.Enabled = _reportDesigner.QueryActionEnabled(DesignerAction.FormatBringToFront);
			sendToBackBtn.Enabled = _reportDesigner.QueryActionEnabled(DesignerAction.FormatSendToBack);
			alignToGridBtn.Enabled = _reportDesigner.QueryActionEnabled(DesignerAction.FormatAlignToGrid);
			sizeToGridBtn.Enabled = _reportDesigner.QueryActionEnabled(DesignerAction.FormatSizeToGrid);
		}

		private void RTBButtonsEnabling()
		{
			bulletsBtn.Enabled = _reportDesigner.QueryActionEnabled(DesignerAction.FormatRTFBullets);
			increaseIndentBtn.Enabled = _reportDesigner.QueryActionEnabled(DesignerAction.FormatRTFIndent);
			decreaseIndentBtn.Enabled = _reportDesigner.QueryActionEnabled(DesignerAction.FormatRTFOutdent);

			// When bullets become unavailable while the rich-text panel is showing, the home panel
			// is shown and the report, rich-text and layout panels are hidden; the chart panel's
			// visibility is left unchanged.
			if (!bulletsBtn.Enabled && RichTextBoxPanel.Visible)
			{
				HomePanel.Visible = true;
				ReportPanel.Visible = false;
				RichTextBoxPanel.Visible = false;
				ControlsAlignmentPanel.Visible = false;
			}
		}

		private void AlignmentPanelControlsEnabling()
		{
			DropDownButtonEnabling(horizontalAlignmentDDBtn);
			DropDownButtonEnabling(verticalAlignmentDDBtn);
			DropDownButtonEnabling(correlateSizeDDBtn);
			DropDownButtonEnabling(horizontalSpacingDDBtn);
			DropDownButtonEnabling(verticalSpacingDDBtn);
		}

		/// <summary>
		/// A drop-down is enabled when at least one of its items is enabled; for example, if only
		/// FormatSizeSameWidth is available, that item and the size drop-down are enabled. A button
		/// whose Tag does not parse keeps its previous Enabled value and still counts.
		/// </summary>
		private void DropDownButtonEnabling(DropDownButton dropDownButton)
		{
			dropDownButton.Enabled = false;
			var panel = dropDownButton.PopUpPanel as DropDownPanel;
			// A drop-down without a DropDownPanel stays disabled.
			if (panel == null)
				return;

			foreach (var btn in panel.InnerPanel.Controls.OfType<Button>())
			{
				DesignerAction designerAction;
				if (Enum.TryParse(btn.Tag.ToString(), out designerAction))
					btn.Enabled = _reportDesigner.QueryActionEnabled(designerAction);
				dropDownButton.Enabled |= btn.Enabled;
			}
		}

		/// <summary>
		/// Lets outside code force the same full refresh that a selection change triggers.
		/// </summary>
		internal void RefreshRibbon()
		{
			OnDesignerSelectionChanged();
		}

		/// <summary>
		/// Full refresh: enabled and checked states first, then the font, size and style combos.
		/// </summary>
		private void OnDesignerSelectionChanged()
		{
			CopyCutPasteBtnsEnabling();
			CommonBtnsEnabling();
			FormatButtonsEnabling();
			FontBtnsEnabling();
			AlignmentBtnsEnabling();
			ColorBtnsEnabling();
			SyncFontNameComboBox();
			SyncFontSizeComboBox();
			SyncStyleNameComboBox();
		}

		/// <summary>
		/// Status changes refresh the clipboard and font controls, the rich-text and layout
		/// drop-downs, and reload the style list when it has changed.
		/// </summary>
		private void OnStatusChanged(object sender, EventArgs e)
		{
			CopyCutPasteBtnsEnabling();
			FontBtnsEnabling();
			RTBButtonsEnabling();
			AlignmentPanelControlsEnabling();
			FillStylesNameComboBox();
		}

		/// <summary>
		/// Report changes refresh the common, arrange and alignment buttons and re-sync the combos,
		/// but leave the clipboard and color buttons alone.
		/// </summary>
		private void OnReportChanged(object sender, EventArgs e)
		{
			CommonBtnsEnabling();
			FormatButtonsEnabling();
			AlignmentBtnsEnabling();
			SyncFontNameComboBox();
			SyncFontSizeComboBox();
			SyncStyleNameComboBox();
		}

		private void OnLayoutChanged(object sender, LayoutChangedArgs e)
		{
			// Only a ReportClear layout change refills the combo lists; all other layout changes
			// are ignored.
			if (e.Type == LayoutChangeType.ReportClear)
				InitComboBoxes();
		}

		/// <summary>
		/// Cut and copy change the clipboard, so the paste state is re-read right after each one.
		/// </summary>
		private void cutBtn_Click(object sender, EventArgs e)
		{
			_reportDesigner.ExecuteAction(DesignerAction.EditCut);
			CopyCutPasteBtnsEnabling();
		}

		private void copyBtn_Click(object sender, EventArgs e)
		{
			_reportDesigner.ExecuteAction(DesignerAction.EditCopy);
			CopyCutPasteBtnsEnabling();
		}

		private void pasteBtn_Click(object sender, EventArgs e)
		{
			// Re-checks that paste is available, since it may have changed after the last refresh.
			if (_reportDesigner.QueryActionEnabled(DesignerAction.EditPaste))
				_reportDesigner.ExecuteAction(DesignerAction.EditPaste);
		}

		private void deleteBtn_Click(object sender, EventArgs e)
		{
			_reportDesigner.ExecuteAction(DesignerAction.EditDelete);
		}

		private void boldBtn_Click(object sender, EventArgs e)
		{
			_reportDesigner.ExecuteAction(DesignerAction.FormatFontBold);
		}

		private void italicBtn_Click(object sender, EventArgs e)
		{
			_reportDesigner.ExecuteAction(DesignerAction.FormatFontItalic);
		}

		private void underlineBtn_Click(object sender, EventArgs e)
		{
			_reportDesigner.ExecuteAction(DesignerAction.FormatFontUnderline);
		}

		private void leftAlignBtn_Click(object sender, EventArgs e)
		{
			_reportDesigner.ExecuteAction(DesignerAction.FormatTextAlignLeft);
		}

		private void centerAlignBtn_Click(object sender, EventArgs e)
		{
			_reportDesigner.ExecuteAction(DesignerAction.FormatTextAlignCenter);
		}

		private void rightAlignBtn_Click(object sender, EventArgs e)
		{
			_reportDesigner.ExecuteAction(DesignerAction.FormatTextAlignRight);
		}

		private void justifyAlignBtn_Click(object sender, EventArgs e)
		{
			_reportDesigner.ExecuteAction(DesignerAction.FormatTextAlignJustify);
		}

		private void topAlignBtn_Click(object sender, EventArgs e)
		{
			_reportDesigner.ExecuteAction(DesignerAction.FormatTextAlignTop);
		}

		private void middleAlignBtn_Click(object sender, EventArgs e)
		{
			_reportDesigner.ExecuteAction(DesignerAction.FormatTextAlignMiddle);
		}

		private void bottomAlignBtn_Click(object sender, EventArgs e)
		{
			_reportDesigner.ExecuteAction(DesignerAction.FormatTextAlignBottom);
		}

		private void addHeaderBtn_Click(object sender, EventArgs e)
		{
			_reportDesigner.ExecuteAction(DesignerAction.PageHeader);
		}

		private void addFooterBtn_Click(object sender, EventArgs e)
		{
			_reportDesigner.ExecuteAction(DesignerAction.PageFooter);
		}

		private void fontSizeComboBox_SelectionChangeCommitted(object sender, EventArgs e)
		{
			// Passes the selected item's text, for example "10pt" on a non-Rpx report, as the font
			// size value; this handler is wired to SelectedItemChanged.
			_reportDesigner.ExecuteAction(DesignerAction.FormatFontSize, fontSizeComboBox.SelectedItem.ToString());
		}

		private void styleNameComboBox_SelectionChangeCommitted(object sender, EventArgs e)
		{
			// Applies the chosen style sheet name to the selection.
			_reportDesigner.ExecuteAction(DesignerAction.FormatStyle, styleNameComboBox.SelectedItem.ToString());
		}

		private void OnFontSelected(object sender, EventArgs e)
		{
			// Applies the chosen font name to the selection.
			_reportDesigner.ExecuteAction(DesignerAction.FormatFontName, fontComboBox.SelectedItem.ToString());
		}

		private void OpenReportParametersWindow(object sender, EventArgs e)
		{
			_reportDesigner.ExecuteAction(DesignerAction.ReportParams);
		}

		private void OpenEmdeddedImagesCollection(object sender, EventArgs e)
		{
			_reportDesigner.ExecuteAction(DesignerAction.ReportImages);
		}

		private void OpenReportPropertiesWindow(object sender, EventArgs e)
		{
			_reportDesigner.ExecuteAction(DesignerAction.ReportProperties);
		}

		private void OpenStylesheetEditor(object sender, EventArgs e)
		{
			_reportDesigner.ExecuteAction(DesignerAction.StyleSheetEditor);
		}

		private void bringToFrontBtn_Click(object sender, EventArgs e)
		{
			_reportDesigner.ExecuteAction(DesignerAction.FormatBringToFront);
		}

		private void sendToBackBtn_Click(object sender, EventArgs e)
		{
			_reportDesigner.ExecuteAction(DesignerAction.FormatSendToBack);
		}

		private void SizeItemToGrid(object sender, EventArgs e)
		{
			_reportDesigner.ExecuteAction(DesignerAction.FormatSizeToGrid);
		}

		private void AlignItemToGrid(object sender, EventArgs e)
		{
			_reportDesigner.ExecuteAction(DesignerAction.FormatAlignToGrid);
		}

		private void DecreaseIndentRTB(object sender, EventArgs e)
		{
			_reportDesigner.ExecuteAction(DesignerAction.FormatRTFOutdent);
		}

		private void IncreaseIndentRTB(object sender, EventArgs e)
		{
			_reportDesigner.ExecuteAction(DesignerAction.FormatRTFIndent);
		}

		private void InsertBulletsToRTB(object sender, EventArgs e)
		{
			_reportDesigner.ExecuteAction(DesignerAction.FormatRTFBullets);
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			// Disposing components also disposes the tooltip created inside that container by
			// InitializeComponent.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			var resources = new System.ComponentModel.ComponentResourceManager(typeof(FlatRibbonContainer));
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.homePanel = new System.Windows.Forms.Panel();
			this.scrollbar = new GrapeCity.QuaveRen.Viewer.Win.Controls.HorizontalScrollbar();
			this.scrollablePanel = new TooltipPanel(this.toolTip);
			this.bottomAlignBtn = new GrapeCity.QuaveRen.Viewer.Win.Controls.HoverButton();
			this.middleAlignBtn = new GrapeCity.QuaveRen.Viewer.Win.Controls.HoverButton();
			this.topAlignBtn = new GrapeCity.QuaveRen.Viewer.Win.Controls.HoverButton();
			this.pictureBox4 = new System.Windows.Forms.PictureBox();
			this.justifyAlignBtn = new GrapeCity.QuaveRen.Viewer.Win.Controls.HoverButton();
			this.rightAlignBtn = new GrapeCity.QuaveRen.Viewer.Win.Controls.HoverButton();
			this.centerAlignBtn = new GrapeCity.QuaveRen.Viewer.Win.Controls.HoverButton();
			this.leftAlignBtn = new GrapeCity.QuaveRen.Viewer.Win.Controls.HoverButton();
			this.pictureBox5 = new System.Windows.Forms.PictureBox();
			this.foreColorBtn = new GrapeCity.QuaveRen.Viewer.Win.Controls.DropDownButton(true, 0, 0);
			this.backColorBtn = new GrapeCity.QuaveRen.Viewer.Win.Controls.DropDownButton(true, 0, 0);
			this.pictureBox3 = new System.Windows.Forms.PictureBox();
			this.underlineBtn = new GrapeCity.QuaveRen.Viewer.Win.Controls.HoverButton();
			this.italicBtn = new GrapeCity.QuaveRen.Viewer.Win.Controls.HoverButton();
			this.boldBtn = new GrapeCity.QuaveRen.Viewer.Win.Controls.HoverButton();
			this.pictureBox2 = new System.Windows.Forms.PictureBox();
			this.fontPanel = new TooltipPanel(this.toolTip);
			this.fontSizeComboBox = new GrapeCity.QuaveRen.Design.Controls.AdvancedCombobox();
			this.fontComboBox = new GrapeCity.QuaveRen.Design.Advanced.Controls.FontCombobox();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.deleteBtn = new GrapeCity.QuaveRen.Viewer.Win.Controls.HoverButton();
			this.pasteBtn = new GrapeCity.QuaveRen.Viewer.Win.Controls.HoverButton();
			this.copyBtn = new GrapeCity.QuaveRen.Viewer.Win.Controls.HoverButton();
			this.cutBtn = new GrapeCity.QuaveRen.Viewer.Win.Controls.HoverButton();
			this.mainPanel = new System.Windows.Forms.Panel();
			this.rtbPanel = new System.Windows.Forms.Panel();
			this.reportPanel = new System.Windows.Forms.Panel();
			this.reportInnerPanel = new TooltipPanel(this.toolTip);
			this.reportPanelScrollbar = new GrapeCity.QuaveRen.Viewer.Win.Controls.HorizontalScrollbar();
			this.stylesheetEditorBtn = new GrapeCity.QuaveRen.Viewer.Win.Controls.HoverButton();
			this.reportPropertiesBtn = new GrapeCity.QuaveRen.Viewer.Win.Controls.HoverButton();
			this.embeddedImagesBtn = new GrapeCity.QuaveRen.Viewer.Win.Controls.HoverButton();
			this.reportParametersBtn = new GrapeCity.QuaveRen.Viewer.Win.Controls.HoverButton();
			this.addFooterBtn = new GrapeCity.QuaveRen.Design.Advanced.Controls.ImageHoverButton();
			this.addHeaderBtn = new GrapeCity.QuaveRen.Design.Advanced.Controls.ImageHoverButton();
			this.masterDDBtn = new GrapeCity.QuaveRen.Viewer.Win.Controls.DropDownButton(true, 0, 0);
			this.pictureBox6 = new System.Windows.Forms.PictureBox();
			this.bringToFrontBtn = new GrapeCity.QuaveRen.Viewer.Win.Controls.HoverButton();
			this.sendToBackBtn = new GrapeCity.QuaveRen.Viewer.Win.Controls.HoverButton();
			this.pictureBox7 = new System.Windows.Forms.PictureBox();
			this.alignToGridBtn = new GrapeCity.QuaveRen.Viewer.Win.Controls.HoverButton();
			this.sizeToGridBtn = new GrapeCity.QuaveRen.Viewer.Win.Controls.HoverButton();
			this.bulletsBtn = new GrapeCity.QuaveRen.Viewer.Win.Controls.HoverButton();
			this.increaseIndentBtn = new GrapeCity.QuaveRen.Viewer.Win.Controls.HoverButton();
			this.decreaseIndentBtn = new GrapeCity.QuaveRen.Viewer.Win.Controls.HoverButton();
			this.alignmentPanel = new TooltipPanel(this.toolTip);
			this.horizontalAlignmentDDBtn = new GrapeCity.QuaveRen.Viewer.Win.Controls.DropDownButton(true, 0, 0);
			this.verticalAlignmentDDBtn = new GrapeCity.QuaveRen.Viewer.Win.Controls.DropDownButton(true, 0, 0);
			this.correlateSizeDDBtn = new GrapeCity.QuaveRen.Viewer.Win.Controls.DropDownButton(true, 0, 0);
			this.horizontalSpacingDDBtn = new GrapeCity.QuaveRen.Viewer.Win.Controls.DropDownButton(true, 0, 0);
			this.verticalSpacingDDBtn = new GrapeCity.QuaveRen.Viewer.Win.Controls.DropDownButton(true, 0, 0);
			this.layoutPanelScrollbar = new GrapeCity.QuaveRen.Viewer.Win.Controls.HorizontalScrollbar();
			this.layoutPanel = new System.Windows.Forms.Panel();
			this.styleNameComboBox = new GrapeCity.QuaveRen.Design.Controls.AdvancedCombobox();
			this.chartPanel = new System.Windows.Forms.Panel();
			this.plotTemplateDDBtn = new GrapeCity.QuaveRen.Viewer.Win.Controls.DropDownButton(true, 0, 0);
			this.homePanel.SuspendLayout();
			this.scrollablePanel.SuspendLayout();
			this.chartPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox6)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox5)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
			this.fontPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.mainPanel.SuspendLayout();
			this.rtbPanel.SuspendLayout();
			this.reportPanel.SuspendLayout();
			this.alignmentPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox6)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox7)).BeginInit();
			this.SuspendLayout();
			// 
			// homePanel
			// 
			this.homePanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
			resources.ApplyResources(this.homePanel, "homePanel");
			this.homePanel.Controls.Add(this.scrollbar);
			this.homePanel.Controls.Add(this.scrollablePanel);
			this.homePanel.Name = "homePanel";
			// 
			// scrollbar
			// 
			this.scrollbar.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
			resources.ApplyResources(this.scrollbar, "scrollbar");
			this.scrollbar.ThumbColor = System.Drawing.Color.FromArgb(((int)(((byte)(190)))), ((int)(((byte)(190)))), ((int)(((byte)(190)))));
			this.scrollbar.ThumbHeight = 5;
			// 
			// scrollablePanel
			// 
			this.scrollablePanel.Controls.Add(this.bottomAlignBtn);
			this.scrollablePanel.Controls.Add(this.middleAlignBtn);
			this.scrollablePanel.Controls.Add(this.topAlignBtn);
			this.scrollablePanel.Controls.Add(this.pictureBox4);
			this.scrollablePanel.Controls.Add(this.justifyAlignBtn);
			this.scrollablePanel.Controls.Add(this.rightAlignBtn);
			this.scrollablePanel.Controls.Add(this.centerAlignBtn);
			this.scrollablePanel.Controls.Add(this.leftAlignBtn);
			this.scrollablePanel.Controls.Add(this.pictureBox5);
			this.scrollablePanel.Controls.Add(this.backColorBtn);
			this.scrollablePanel.Controls.Add(this.foreColorBtn);
			this.scrollablePanel.Controls.Add(this.pictureBox3);
			this.scrollablePanel.Controls.Add(this.underlineBtn);
			this.scrollablePanel.Controls.Add(this.italicBtn);
			this.scrollablePanel.Controls.Add(this.boldBtn);
			this.scrollablePanel.Controls.Add(this.pictureBox2);
			this.scrollablePanel.Controls.Add(this.fontPanel);
			this.scrollablePanel.Controls.Add(this.pictureBox1);
			this.scrollablePanel.Controls.Add(this.deleteBtn);
			this.scrollablePanel.Controls.Add(this.pasteBtn);
			this.scrollablePanel.Controls.Add(this.copyBtn);
			this.scrollablePanel.Controls.Add(this.cutBtn);
			resources.ApplyResources(this.scrollablePanel, "scrollablePanel");
			this.scrollablePanel.Name = "scrollablePanel";
			// 
			// sendToBackBtn
			// 
			this.sendToBackBtn.Active = false;
			this.sendToBackBtn.blockClick = true;
			this.sendToBackBtn.ActiveColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
			this.sendToBackBtn.ActiveFontColor = System.Drawing.Color.Empty;
			this.sendToBackBtn.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
			resources.ApplyResources(this.sendToBackBtn, "sendToBackBtn");
			this.sendToBackBtn.ForeColor = System.Drawing.Color.WhiteSmoke;
			this.sendToBackBtn.HoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
			this.sendToBackBtn.HoverFontColor = System.Drawing.Color.Empty;
			this.sendToBackBtn.IsTextShown = false;
			this.sendToBackBtn.AccessibleName = "Send to Back";
			this.sendToBackBtn.Name = "sendToBackBtn";
			this.sendToBackBtn.NonActiveColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
			this.sendToBackBtn.NonActiveFontColor = System.Drawing.Color.Empty;
			this.toolTip.SetToolTip(this.sendToBackBtn, resources.GetString("sendToBackBtn.ToolTip"));
			this.sendToBackBtn.UseVisualStyleBackColor = false;
			this.sendToBackBtn.Click += new System.EventHandler(this.sendToBackBtn_Click);
			// 
			// bringToFrontBtn
			// 
			this.bringToFrontBtn.Active = false;
			this.bringToFrontBtn.blockClick = true;
			this.bringToFrontBtn.ActiveColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
			this.bringToFrontBtn.ActiveFontColor = System.Drawing.Color.Empty;
			this.bringToFrontBtn.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
			resources.ApplyResources(this.bringToFrontBtn, "bringToFrontBtn");
			this.bringToFrontBtn.ForeColor = System.Drawing.Color.WhiteSmoke;
			this.bringToFrontBtn.HoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
			this.bringToFrontBtn.HoverFontColor = System.Drawing.Color.Empty;
			this.bringToFrontBtn.IsTextShown = false;
			this.bringToFrontBtn.AccessibleName = "Bring to Front";
			this.bringToFrontBtn.Name = "bringToFrontBtn";
			this.bringToFrontBtn.NonActiveColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
			this.bringToFrontBtn.NonActiveFontColor = System.Drawing.Color.Empty;
			this.toolTip.SetToolTip(this.bringToFrontBtn, resources.GetString("bringToFrontBtn.ToolTip"));
			this.bringToFrontBtn.UseVisualStyleBackColor = false;
			this.bringToFrontBtn.Click += new System.EventHandler(this.bringToFrontBtn_Click);
			// 
			// pictureBox6
			// 
			resources.ApplyResources(this.pictureBox6, "pictureBox6");
			this.pictureBox6.Name = "pictureBox6";
			this.pictureBox6.TabStop = false;
			// 
			// bottomAlignBtn
			// 
			this.bottomAlignBtn.Active = false;
			this.bottomAlignBtn.ActiveColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
			this.bottomAlignBtn.ActiveFontColor = System.Drawing.Color.Empty;
			this.bottomAlignBtn.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
			resources.ApplyResources(this.bottomAlignBtn, "bottomAlignBtn");
			this.bottomAlignBtn.ForeColor = System.Drawing.Color.WhiteSmoke;
			this.bottomAlignBtn.HoverColor = System.Drawing.Color.Empty;
			this.bottomAlignBtn.HoverFontColor = System.Drawing.Color.Empty;
			this.bottomAlignBtn.IsTextShown = false;
			this.bottomAlignBtn.AccessibleName = "Align Bottoms";
			this.bottomAlignBtn.Name = "bottomAlignBtn";
			this.bottomAlignBtn.NonActiveColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
			this.bottomAlignBtn.NonActiveFontColor = System.Drawing.Color.Empty;
			this.bottomAlignBtn.UseVisualStyleBackColor = false;
			this.bottomAlignBtn.Click += new System.EventHandler(this.bottomAlignBtn_Click);
			// 
			// middleAlignBtn
			// 
			this.middleAlignBtn.Active = false;
			this.middleAlignBtn.ActiveColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
			this.middleAlignBtn.ActiveFontColor = System.Drawing.Color.Empty;
			this.middleAlignBtn.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
			resources.ApplyResources(this.middleAlignBtn, "middleAlignBtn");
			this.middleAlignBtn.ForeColor = System.Drawing.Color.WhiteSmoke;
			this.middleAlignBtn.HoverColor = System.Drawing.Color.Empty;
			this.middleAlignBtn.HoverFontColor = System.Drawing.Color.Empty;
			this.middleAlignBtn.IsTextShown = false;
			this.middleAlignBtn.AccessibleName = "Align Middles";
			this.middleAlignBtn.Name = "middleAlignBtn";
			this.middleAlignBtn.NonActiveColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
			this.middleAlignBtn.NonActiveFontColor = System.Drawing.Color.Empty;
			this.middleAlignBtn.UseVisualStyleBackColor = false;
			this.middleAlignBtn.Click += new System.EventHandler(this.middleAlignBtn_Click);
			// 
			// topAlignBtn
			// 
			this.topAlignBtn.Active = false;
			this.topAlignBtn.ActiveColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
			this.topAlignBtn.ActiveFontColor = System.Drawing.Color.Empty;
			this.topAlignBtn.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
			resources.ApplyResources(this.topAlignBtn, "topAlignBtn");
			this.topAlignBtn.ForeColor = System.Drawing.Color.WhiteSmoke;
			this.topAlignBtn.HoverColor = System.Drawing.Color.Empty;
			this.topAlignBtn.HoverFontColor = System.Drawing.Color.Empty;
			this.topAlignBtn.IsTextShown = false;
			this.topAlignBtn.AccessibleName = "Align Tops";
			this.topAlignBtn.Name = "topAlignBtn";
			this.topAlignBtn.NonActiveColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
			this.topAlignBtn.NonActiveFontColor = System.Drawing.Color.Empty;
			this.topAlignBtn.UseVisualStyleBackColor = false;
			this.topAlignBtn.Click += new System.EventHandler(this.topAlignBtn_Click);
			// 
			// pictureBox4
			// 
			resources.ApplyResources(this.pictureBox4, "pictureBox4");
			this.pictureBox4.Name = "pictureBox4";
			this.pictureBox4.TabStop = false;
			// 
			// justifyAlignBtn
			// 
			this.justifyAlignBtn.Active = false;
			this.justifyAlignBtn.ActiveColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
			this.justifyAlignBtn.ActiveFontColor = System.Drawing.Color.Empty;
			this.justifyAlignBtn.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
			resources.ApplyResources(this.justifyAlignBtn, "justifyAlignBtn");
			this.justifyAlignBtn.ForeColor = System.Drawing.Color.WhiteSmoke;
			this.justifyAlignBtn.HoverColor = System.Drawing.Color.Empty;
			this.justifyAlignBtn.HoverFontColor = System.Drawing.Color.Empty;
			this.justifyAlignBtn.IsTextShown = false;
			this.justifyAlignBtn.AccessibleName = "Align Justify";
			this.justifyAlignBtn.Name = "justifyAlignBtn";
			this.justifyAlignBtn.NonActiveColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
			this.justifyAlignBtn.NonActiveFontColor = System.Drawing.Color.Empty;
			this.justifyAlignBtn.UseVisualStyleBackColor = false;
			this.justifyAlignBtn.Click += new System.EventHandler(this.justifyAlignBtn_Click);
			// 
			// rightAlignBtn
			// 
			this.rightAlignBtn.Active = false;
			this.rightAlignBtn.ActiveColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
			this.rightAlignBtn.ActiveFontColor = System.Drawing.Color.Empty;
			this.rightAlignBtn.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
			resources.ApplyResources(this.rightAlignBtn, "rightAlignBtn");
			this.rightAlignBtn.ForeColor = System.Drawing.Color.WhiteSmoke;
			this.rightAlignBtn.HoverColor = System.Drawing.Color.Empty;
			this.rightAlignBtn.HoverFontColor = System.Drawing.Color.Empty;
			this.rightAlignBtn.IsTextShown = false;
			this.rightAlignBtn.AccessibleName = "Align Right";
			this.rightAlignBtn.Name = "rightAlignBtn";
			this.rightAlignBtn.NonActiveColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
			this.rightAlignBtn.NonActiveFontColor = System.Drawing.Color.Empty;
			this.rightAlignBtn.UseVisualStyleBackColor = false;
			this.rightAlignBtn.Click += new System.EventHandler(this.rightAlignBtn_Click);
			// 
			// centerAlignBtn
			// 
			this.centerAlignBtn.Active = false;
			this.centerAlignBtn.ActiveColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
			this.centerAlignBtn.ActiveFontColor = System.Drawing.Color.Empty;
			this.centerAlignBtn.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
			resources.ApplyResources(this.centerAlignBtn, "centerAlignBtn");
			this.centerAlignBtn.ForeColor = System.Drawing.Color.WhiteSmoke;
			this.centerAlignBtn.HoverColor = System.Drawing.Color.Empty;
			this.centerAlignBtn.HoverFontColor = System.Drawing.Color.Empty;
			this.centerAlignBtn.IsTextShown = false;
			this.centerAlignBtn.AccessibleName = "Align Center";
			this.centerAlignBtn.Name = "centerAlignBtn";
			this.centerAlignBtn.NonActiveColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
			this.centerAlignBtn.NonActiveFontColor = System.Drawing.Color.Empty;
			this.centerAlignBtn.UseVisualStyleBackColor = false;
			this.centerAlignBtn.Click += new System.EventHandler(this.centerAlignBtn_Click);
			// 
			// leftAlignBtn
			// 
			this.leftAlignBtn.Active = false;
			this.leftAlignBtn.ActiveColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
			this.leftAlignBtn.ActiveFontColor = System.Drawing.Color.Empty;
			this.leftAlignBtn.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
			resources.ApplyResources(this.leftAlignBtn, "leftAlignBtn");
			this.leftAlignBtn.ForeColor = System.Drawing.Color.WhiteSmoke;
			this.leftAlignBtn.HoverColor = System.Drawing.Color.Empty;
			this.leftAlignBtn.HoverFontColor = System.Drawing.Color.Empty;
			this.leftAlignBtn.IsTextShown = false;
			this.leftAlignBtn.AccessibleName = "Align Left";
			this.leftAlignBtn.Name = "leftAlignBtn";
			this.leftAlignBtn.NonActiveColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
			this.leftAlignBtn.NonActiveFontColor = System.Drawing.Color.Empty;
			this.leftAlignBtn.UseVisualStyleBackColor = false;
			this.leftAlignBtn.Click += new System.EventHandler(this.leftAlignBtn_Click);
			// 
			// pictureBox5
			// 
			resources.ApplyResources(this.pictureBox5, "pictureBox5");
			this.pictureBox5.Name = "pictureBox5";
			this.pictureBox5.TabStop = false;
			// 
			// foreColorBtn
			// 
			this.foreColorBtn.Active = false;
			this.foreColorBtn.Dock = System.Windows.Forms.DockStyle.Left;
			this.foreColorBtn.ActiveColor = System.Drawing.Color.Empty;
			this.foreColorBtn.ActiveFontColor = System.Drawing.Color.Empty;
			this.foreColorBtn.FlatAppearance.BorderSize = 0;
			resources.ApplyResources(this.foreColorBtn, "foreColorBtn");
			this.foreColorBtn.HoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(216)))), ((int)(((byte)(216)))), ((int)(((byte)(216)))));
			this.foreColorBtn.HoverFontColor = System.Drawing.Color.Empty;
			this.foreColorBtn.IsTextShown = false;
			this.foreColorBtn.AccessibleName = "Fore Color";
			this.foreColorBtn.Name = "foreColorBtn";
			this.foreColorBtn.NonActiveColor = System.Drawing.Color.Empty;
			this.foreColorBtn.NonActiveFontColor = System.Drawing.Color.Empty;
			this.foreColorBtn.PopUpPanel = null;
			this.foreColorBtn.ShowArrow = false;
			// 
			// backColorBtn
			// 
			this.backColorBtn.Active = false;
			this.backColorBtn.Dock = System.Windows.Forms.DockStyle.Left;
			this.backColorBtn.ActiveColor = System.Drawing.Color.Empty;
			this.backColorBtn.ActiveFontColor = System.Drawing.Color.Empty;
			this.backColorBtn.FlatAppearance.BorderSize = 0;
			resources.ApplyResources(this.backColorBtn, "backColorBtn");
			this.backColorBtn.HoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(216)))), ((int)(((byte)(216)))), ((int)(((byte)(216)))));
			this.backColorBtn.HoverFontColor = System.Drawing.Color.Empty;
			this.backColorBtn.IsTextShown = false;
			this.backColorBtn.AccessibleName = "Back Color";
			this.backColorBtn.Name = "backColorBtn";
			this.backColorBtn.NonActiveColor = System.Drawing.Color.Empty;
			this.backColorBtn.NonActiveFontColor = System.Drawing.Color.Empty;
			this.backColorBtn.PopUpPanel = null;
			this.backColorBtn.ShowArrow = false;
			// 
			// pictureBox3
			// 
			resources.ApplyResources(this.pictureBox3, "pictureBox3");
			this.pictureBox3.Name = "pictureBox3";
			this.pictureBox3.TabStop = false;
			// 
			// underlineBtn
			// 
			this.underlineBtn.Active = false;
			this.underlineBtn.ActiveColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
			this.underlineBtn.ActiveFontColor = System.Drawing.Color.Empty;
			this.underlineBtn.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
			resources.ApplyResources(this.underlineBtn, "underlineBtn");
			this.underlineBtn.ForeColor = System.Drawing.Color.WhiteSmoke;			
			this.underlineBtn.HoverColor = System.Drawing.Color.Empty;
			this.underlineBtn.HoverFontColor = System.Drawing.Color.Empty;
			this.underlineBtn.IsTextShown = false;
			this.underlineBtn.AccessibleName = "Underline";
			this.underlineBtn.Name = "underlineBtn";
			this.underlineBtn.NonActiveColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
			this.underlineBtn.NonActiveFontColor = System.Drawing.Color.Empty;
			this.underlineBtn.UseVisualStyleBackColor = false;
			this.underlineBtn.Click += new System.EventHandler(this.underlineBtn_Click);
			// 
			// italicBtn
			// 
			this.italicBtn.Active = false;
			this.italicBtn.ActiveColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
			this.italicBtn.ActiveFontColor = System.Drawing.Color.Empty;
			this.italicBtn.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
			resources.ApplyResources(this.italicBtn, "italicBtn");
			this.italicBtn.ForeColor = System.Drawing.Color.WhiteSmoke;
			this.italicBtn.HoverColor = System.Drawing.Color.Empty;
			this.italicBtn.HoverFontColor = System.Drawing.Color.Empty;
			this.italicBtn.IsTextShown = false;
			this.italicBtn.AccessibleName = "Italic";
			this.italicBtn.Name = "italicBtn";
			this.italicBtn.NonActiveColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
			this.italicBtn.NonActiveFontColor = System.Drawing.Color.Empty;
			this.italicBtn.UseVisualStyleBackColor = false;
			this.italicBtn.Click += new System.EventHandler(this.italicBtn_Click);
			// 
			// boldBtn
			// 
			this.boldBtn.Active = false;
			this.boldBtn.ActiveColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
			this.boldBtn.ActiveFontColor = System.Drawing.Color.Empty;
			this.boldBtn.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
			resources.ApplyResources(this.boldBtn, "boldBtn");
			this.boldBtn.ForeColor = System.Drawing.Color.WhiteSmoke;
			this.boldBtn.HoverColor = System.Drawing.Color.Empty;
			this.boldBtn.HoverFontColor = System.Drawing.Color.Empty;
			this.boldBtn.IsTextShown = false;
			this.boldBtn.AccessibleName = "Bold";
			this.boldBtn.Name = "boldBtn";
			this.boldBtn.NonActiveColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
			this.boldBtn.NonActiveFontColor = System.Drawing.Color.Empty;
			this.boldBtn.UseVisualStyleBackColor = false;
			this.boldBtn.Click += new System.EventHandler(this.boldBtn_Click);
			// 
			// pictureBox2
			// 
			resources.ApplyResources(this.pictureBox2, "pictureBox2");
			this.pictureBox2.Name = "pictureBox2";
			this.pictureBox2.TabStop = false;
			// 
			// fontPanel
			// 
			this.fontPanel.Controls.Add(this.fontSizeComboBox);
			this.fontPanel.Controls.Add(this.fontComboBox);
			this.fontPanel.Controls.Add(this.styleNameComboBox);
			resources.ApplyResources(this.fontPanel, "fontPanel");
			this.fontPanel.Name = "fontPanel";
			// 
			// fontSizeComboBox
			// 
			this.fontSizeComboBox.HoverItemBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(216)))), ((int)(((byte)(216)))), ((int)(((byte)(216)))));
			this.fontSizeComboBox.ListMaxHeight = 360;
			this.fontSizeComboBox.ListWidth = 80;
			resources.ApplyResources(this.fontSizeComboBox, "fontSizeComboBox");
			this.fontSizeComboBox.AccessibleName = "Font Sizes";
			this.fontSizeComboBox.Name = "fontSizeComboBox";
			this.fontSizeComboBox.SelectedIndex = -1;
			this.fontSizeComboBox.SelectedItem = null;
			this.fontSizeComboBox.SelectedItemBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(175)))), ((int)(((byte)(175)))), ((int)(((byte)(175)))));
			this.fontSizeComboBox.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
			this.fontSizeComboBox.SelectedItemChanged += new System.EventHandler(this.fontSizeComboBox_SelectionChangeCommitted);
			// 
			// fontComboBox
			// 
			resources.ApplyResources(this.fontComboBox, "fontComboBox");
			this.fontComboBox.ListMaxHeight = 360;
			this.fontComboBox.ListWidth = 250;
			this.fontComboBox.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
			this.fontComboBox.AccessibleName = "Font Names";
			this.fontComboBox.Name = "fontComboBox";
			this.fontComboBox.SelectedIndex = -1;
			this.fontComboBox.SelectedItem = null;
			this.fontComboBox.SelectedItemChanged += new System.EventHandler(this.OnFontSelected);
			// 
			// styleNameComboBox
			// 
			this.styleNameComboBox.HoverItemBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(216)))), ((int)(((byte)(216)))), ((int)(((byte)(216)))));
			this.styleNameComboBox.ListMaxHeight = 360;
			this.styleNameComboBox.ListWidth = 250;
			resources.ApplyResources(this.styleNameComboBox, "styleNameComboBox");
			this.styleNameComboBox.AccessibleName = "Font Sizes";
			this.styleNameComboBox.Name = "styleNameComboBox";
			this.styleNameComboBox.SelectedIndex = -1;
			this.styleNameComboBox.SelectedItem = null;
			this.styleNameComboBox.SelectedItemBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(175)))), ((int)(((byte)(175)))), ((int)(((byte)(175)))));
			this.styleNameComboBox.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
			this.styleNameComboBox.SelectedItemChanged += new System.EventHandler(this.styleNameComboBox_SelectionChangeCommitted);
			this.styleNameComboBox.Size = new System.Drawing.Size(161, 40);
			this.styleNameComboBox.Dock = DockStyle.Left;
			// 
			// pictureBox1
			// 
			resources.ApplyResources(this.pictureBox1, "pictureBox1");
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.TabStop = false;
			// 
			// deleteBtn
			// 
			this.deleteBtn.Active = false;
			this.deleteBtn.ActiveColor = System.Drawing.Color.Empty;
			this.deleteBtn.ActiveFontColor = System.Drawing.Color.Empty;
			resources.ApplyResources(this.deleteBtn, "deleteBtn");
			this.deleteBtn.ForeColor = System.Drawing.Color.WhiteSmoke;
			this.deleteBtn.HoverColor = System.Drawing.Color.Empty;
			this.deleteBtn.HoverFontColor = System.Drawing.Color.Empty;
			this.deleteBtn.IsTextShown = false;
			this.deleteBtn.AccessibleName = "Delete";
			this.deleteBtn.Name = "deleteBtn";
			this.deleteBtn.NonActiveColor = System.Drawing.Color.Empty;
			this.deleteBtn.NonActiveFontColor = System.Drawing.Color.Empty;
			this.deleteBtn.UseVisualStyleBackColor = false;
			this.deleteBtn.Click += new System.EventHandler(this.deleteBtn_Click);
			// 
			// pasteBtn
			// 
			this.pasteBtn.Active = false;
			this.pasteBtn.ActiveColor = System.Drawing.Color.Empty;
			this.pasteBtn.ActiveFontColor = System.Drawing.Color.Empty;
			resources.ApplyResources(this.pasteBtn, "pasteBtn");
			this.pasteBtn.ForeColor = System.Drawing.Color.WhiteSmoke;
			this.pasteBtn.HoverColor = System.Drawing.Color.Empty;
			this.pasteBtn.HoverFontColor = System.Drawing.Color.Empty;
			this.pasteBtn.IsTextShown = false;
			this.pasteBtn.AccessibleName = "Paste";
			this.pasteBtn.Name = "pasteBtn";
			this.pasteBtn.NonActiveColor = System.Drawing.Color.Empty;
			this.pasteBtn.NonActiveFontColor = System.Drawing.Color.Empty;
			this.pasteBtn.UseVisualStyleBackColor = false;
			this.pasteBtn.Click += new System.EventHandler(this.pasteBtn_Click);
			// 
			// copyBtn
			// 
			this.copyBtn.Active = false;
			this.copyBtn.ActiveColor = System.Drawing.Color.Empty;
			this.copyBtn.ActiveFontColor = System.Drawing.Color.Empty;
			resources.ApplyResources(this.copyBtn, "copyBtn");
			this.copyBtn.ForeColor = System.Drawing.Color.WhiteSmoke;
			this.copyBtn.HoverColor = System.Drawing.Color.Empty;
			this.copyBtn.HoverFontColor = System.Drawing.Color.Empty;
			this.copyBtn.IsTextShown = false;
			this.copyBtn.AccessibleName = "Copy";
			this.copyBtn.Name = "copyBtn";
			this.copyBtn.NonActiveColor = System.Drawing.Color.Empty;
			this.copyBtn.NonActiveFontColor = System.Drawing.Color.Empty;
			this.copyBtn.UseVisualStyleBackColor = false;
			this.copyBtn.Click += new System.EventHandler(this.copyBtn_Click);
			// 
			// cutBtn
			// 
			this.cutBtn.Active = false;
			this.cutBtn.ActiveColor = System.Drawing.Color.Empty;
			this.cutBtn.ActiveFontColor = System.Drawing.Color.Empty;
			resources.ApplyResources(this.cutBtn, "cutBtn");
			this.cutBtn.ForeColor = System.Drawing.Color.WhiteSmoke;
			this.cutBtn.HoverColor = System.Drawing.Color.Empty;
			this.cutBtn.HoverFontColor = System.Drawing.Color.Empty;
			this.cutBtn.IsTextShown = false;
			this.cutBtn.AccessibleName = "Cut";
			this.cutBtn.Name = "cutBtn";
			this.cutBtn.NonActiveColor = System.Drawing.Color.Empty;
			this.cutBtn.NonActiveFontColor = System.Drawing.Color.Empty;
			this.cutBtn.UseVisualStyleBackColor = false;
			this.cutBtn.Click += new System.EventHandler(this.cutBtn_Click);
			// 
			// mainPanel
			// 
			this.mainPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
			this.mainPanel.Controls.Add(this.homePanel);
			this.mainPanel.Controls.Add(this.reportPanel);
			this.mainPanel.Controls.Add(this.rtbPanel);
			this.mainPanel.Controls.Add(this.layoutPanel);
			this.mainPanel.Controls.Add(this.chartPanel);
			resources.ApplyResources(this.mainPanel, "mainPanel");
			this.mainPanel.Name = "mainPanel";
			// 
			// chartPanel
			//
			this.chartPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));			
			resources.ApplyResources(this.chartPanel, "chartPanel");
			this.chartPanel.Controls.Add(this.plotTemplateDDBtn);
			// 
			// rtbPanel
			// 
			this.rtbPanel.Controls.Add(this.decreaseIndentBtn);
			this.rtbPanel.Controls.Add(this.increaseIndentBtn);
			this.rtbPanel.Controls.Add(this.bulletsBtn);
			resources.ApplyResources(this.rtbPanel, "rtbPanel");
			this.rtbPanel.Name = "rtbPanel";
			// 
			// alignmentPanel
			// 
			this.alignmentPanel.Controls.Add(this.verticalSpacingDDBtn);
			this.alignmentPanel.Controls.Add(this.horizontalSpacingDDBtn);
			this.alignmentPanel.Controls.Add(this.correlateSizeDDBtn);
			this.alignmentPanel.Controls.Add(this.verticalAlignmentDDBtn);
			this.alignmentPanel.Controls.Add(this.horizontalAlignmentDDBtn);
			this.alignmentPanel.Controls.Add(this.pictureBox7);
			this.alignmentPanel.Controls.Add(this.sendToBackBtn);
			this.alignmentPanel.Controls.Add(this.bringToFrontBtn);
			this.alignmentPanel.Controls.Add(this.pictureBox6);
			this.alignmentPanel.Controls.Add(this.sizeToGridBtn);
			this.alignmentPanel.Controls.Add(this.alignToGridBtn);
			this.alignmentPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			resources.ApplyResources(this.alignmentPanel, "alignmentPanel");
			this.alignmentPanel.Name = "alignmentPanel";
			this.alignmentPanel.AutoScroll = false;
			this.alignmentPanel.HorizontalScroll.Maximum = 0;
			this.alignmentPanel.HorizontalScroll.Visible = false;
			this.alignmentPanel.VerticalScroll.Maximum = 0;
			this.alignmentPanel.VerticalScroll.Visible = false;
			this.alignmentPanel.AutoScroll = true;
			// 
			// reportPanel
			// 
			this.reportPanel.Controls.Add(this.reportPanelScrollbar);
			this.reportPanel.Controls.Add(this.reportInnerPanel);
			resources.ApplyResources(this.reportPanel, "reportPanel");
			this.reportPanel.Name = "reportPanel";
			// 
			// reportInnerPanel
			// 
			this.reportInnerPanel.Controls.Add(this.masterDDBtn);
			this.reportInnerPanel.Controls.Add(this.stylesheetEditorBtn);
			this.reportInnerPanel.Controls.Add(this.reportPropertiesBtn);
			this.reportInnerPanel.Controls.Add(this.embeddedImagesBtn);
			this.reportInnerPanel.Controls.Add(this.reportParametersBtn);
			this.reportInnerPanel.Controls.Add(this.addFooterBtn);
			this.reportInnerPanel.Controls.Add(this.addHeaderBtn);
			this.reportInnerPanel.Name = "reportInnerPanel";
			this.reportInnerPanel.Location = new Point(0, 0);
			this.reportInnerPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.reportInnerPanel.Size = new System.Drawing.Size(1300, 40);
			this.reportInnerPanel.AutoScroll = false;
			this.reportInnerPanel.HorizontalScroll.Maximum = 0;
			this.reportInnerPanel.HorizontalScroll.Visible = false;
			this.reportInnerPanel.VerticalScroll.Maximum = 0;
			this.reportInnerPanel.VerticalScroll.Visible = false;
			this.reportInnerPanel.AutoScroll = true;
			// 
			// reportPanelScrollbar
			// 
			this.reportPanelScrollbar.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
			resources.ApplyResources(this.reportPanelScrollbar, "reportPanelScrollbar");
			this.reportPanelScrollbar.ThumbColor = System.Drawing.Color.FromArgb(((int)(((byte)(190)))), ((int)(((byte)(190)))), ((int)(((byte)(190)))));
			this.reportPanelScrollbar.ThumbHeight = 5;
			this.reportPanelScrollbar.Name = "reportPanelScrollbar";
			this.reportPanelScrollbar.Dock = DockStyle.Bottom;
			this.reportPanelScrollbar.Location = new Point(0, 40);
			this.reportPanelScrollbar.Size = new System.Drawing.Size(1300, 0);
			// 
			// stylesheetEditorBtn
			// 
			this.stylesheetEditorBtn.Active = false;
			this.stylesheetEditorBtn.ActiveColor = System.Drawing.Color.Empty;
			this.stylesheetEditorBtn.ActiveFontColor = System.Drawing.Color.Empty;
			resources.ApplyResources(this.stylesheetEditorBtn, "stylesheetEditorBtn");
			this.stylesheetEditorBtn.HoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
			this.stylesheetEditorBtn.HoverFontColor = System.Drawing.Color.Empty;
			this.stylesheetEditorBtn.IsTextShown = true;
			this.stylesheetEditorBtn.Name = "stylesheetEditorBtn";
			this.stylesheetEditorBtn.NonActiveColor = System.Drawing.Color.Empty;
			this.stylesheetEditorBtn.NonActiveFontColor = System.Drawing.Color.Empty;
			this.toolTip.SetToolTip(this.stylesheetEditorBtn, resources.GetString("stylesheetEditorBtn.ToolTip"));
			this.stylesheetEditorBtn.Click += new System.EventHandler(this.OpenStylesheetEditor);
			// 
			// reportPropertiesBtn
			// 
			this.reportPropertiesBtn.Active = false;
			this.reportPropertiesBtn.ActiveColor = System.Drawing.Color.Empty;
			this.reportPropertiesBtn.ActiveFontColor = System.Drawing.Color.Empty;
			resources.ApplyResources(this.reportPropertiesBtn, "reportPropertiesBtn");
			this.reportPropertiesBtn.HoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
			this.reportPropertiesBtn.HoverFontColor = System.Drawing.Color.Empty;
			this.reportPropertiesBtn.IsTextShown = true;
			this.reportPropertiesBtn.Name = "reportPropertiesBtn";
			this.reportPropertiesBtn.NonActiveColor = System.Drawing.Color.Empty;
			this.reportPropertiesBtn.NonActiveFontColor = System.Drawing.Color.Empty;
			this.toolTip.SetToolTip(this.reportPropertiesBtn, resources.GetString("reportPropertiesBtn.ToolTip"));
			this.reportPropertiesBtn.Click += new System.EventHandler(this.OpenReportPropertiesWindow);
			// 
			// embeddedImagesBtn
			// 
			this.embeddedImagesBtn.Active = false;
			this.embeddedImagesBtn.ActiveColor = System.Drawing.Color.Empty;
			this.embeddedImagesBtn.ActiveFontColor = System.Drawing.Color.Empty;
			resources.ApplyResources(this.embeddedImagesBtn, "embeddedImagesBtn");
			this.embeddedImagesBtn.HoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
			this.embeddedImagesBtn.HoverFontColor = System.Drawing.Color.Empty;
			this.embeddedImagesBtn.IsTextShown = true;
			this.embeddedImagesBtn.Name = "embeddedImagesBtn";
			this.embeddedImagesBtn.NonActiveColor = System.Drawing.Color.Empty;
			this.embeddedImagesBtn.NonActiveFontColor = System.Drawing.Color.Empty;
			this.toolTip.SetToolTip(this.embeddedImagesBtn, resources.GetString("embeddedImagesBtn.ToolTip"));
			this.embeddedImagesBtn.Click += new System.EventHandler(this.OpenEmdeddedImagesCollection);
			// 
			// reportParametersBtn
			// 
			this.reportParametersBtn.Active = false;
			this.reportParametersBtn.ActiveColor = System.Drawing.Color.Empty;
			this.reportParametersBtn.ActiveFontColor = System.Drawing.Color.Empty;
			resources.ApplyResources(this.reportParametersBtn, "reportParametersBtn");
			this.reportParametersBtn.HoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
			this.reportParametersBtn.HoverFontColor = System.Drawing.Color.Empty;
			this.reportParametersBtn.IsTextShown = true;
			this.reportParametersBtn.Name = "reportParametersBtn";
			this.reportParametersBtn.NonActiveColor = System.Drawing.Color.Empty;
			this.reportParametersBtn.NonActiveFontColor = System.Drawing.Color.Empty;
			this.toolTip.SetToolTip(this.reportParametersBtn, resources.GetString("reportParametersBtn.ToolTip"));
			this.reportParametersBtn.Click += new System.EventHandler(this.OpenReportParametersWindow);
			// 
			// addFooterBtn
			// 
			this.addFooterBtn.Active = false;
			this.addFooterBtn.ActiveColor = System.Drawing.Color.Empty;
			this.addFooterBtn.ActiveFontColor = System.Drawing.Color.Black;
			this.addFooterBtn.ActiveImage = null;
			this.addFooterBtn.ActiveText = null;
			resources.ApplyResources(this.addFooterBtn, "addFooterBtn");
			this.addFooterBtn.ForeColor = System.Drawing.Color.Black;
			this.addFooterBtn.HoverColor = System.Drawing.Color.Empty;
			this.addFooterBtn.HoverFontColor = System.Drawing.Color.Empty;
			this.addFooterBtn.InActiveImage = null;
			this.addFooterBtn.InActiveText = null;
			this.addFooterBtn.IsTextShown = true;
			this.addFooterBtn.Name = "addFooterBtn";
			this.addFooterBtn.NonActiveColor = System.Drawing.Color.Empty;
			this.addFooterBtn.NonActiveFontColor = System.Drawing.Color.Black;
			this.addFooterBtn.UseVisualStyleBackColor = false;
			this.addFooterBtn.Click += new System.EventHandler(this.addFooterBtn_Click);
			// 
			// addHeaderBtn
			// 
			this.addHeaderBtn.Active = false;
			this.addHeaderBtn.ActiveColor = System.Drawing.Color.Empty;
			this.addHeaderBtn.ActiveFontColor = System.Drawing.Color.Black;
			this.addHeaderBtn.ActiveImage = null;
			this.addHeaderBtn.ActiveText = null;
			resources.ApplyResources(this.addHeaderBtn, "addHeaderBtn");
			this.addHeaderBtn.ForeColor = System.Drawing.Color.Black;
			this.addHeaderBtn.HoverColor = System.Drawing.Color.Empty;
			this.addHeaderBtn.HoverFontColor = System.Drawing.Color.Empty;
			this.addHeaderBtn.InActiveImage = null;
			this.addHeaderBtn.InActiveText = null;
			this.addHeaderBtn.IsTextShown = true;
			this.addHeaderBtn.Name = "addHeaderBtn";
			this.addHeaderBtn.NonActiveColor = System.Drawing.Color.Empty;
			this.addHeaderBtn.NonActiveFontColor = System.Drawing.Color.Black;
			this.addHeaderBtn.UseVisualStyleBackColor = false;
			this.addHeaderBtn.Click += new System.EventHandler(this.addHeaderBtn_Click);
			// 
			// masterDDBtn
			// 
			this.masterDDBtn.Active = false;
			this.masterDDBtn.ActiveColor = System.Drawing.Color.Empty;
			this.masterDDBtn.ActiveFontColor = System.Drawing.Color.Empty;
			resources.ApplyResources(this.masterDDBtn, "masterDDBtn");
			this.masterDDBtn.HoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
			this.masterDDBtn.HoverFontColor = System.Drawing.Color.Empty;
			this.masterDDBtn.IsTextShown = true;
			this.masterDDBtn.Name = "masterDDBtn";
			this.masterDDBtn.NonActiveColor = System.Drawing.Color.Empty;
			this.masterDDBtn.NonActiveFontColor = System.Drawing.Color.Empty;
			this.masterDDBtn.ShowArrow = true;
			this.masterDDBtn.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.toolTip.SetToolTip(this.masterDDBtn, resources.GetString("masterDDBtn.ToolTip"));
			// 
			// pictureBox6
			// 
			resources.ApplyResources(this.pictureBox6, "pictureBox6");
			this.pictureBox6.Name = "pictureBox6";
			this.pictureBox6.TabStop = false;
			// 
			// pictureBox7
			// 
			resources.ApplyResources(this.pictureBox7, "pictureBox7");
			this.pictureBox7.Name = "pictureBox7";
			this.pictureBox7.TabStop = false;
			// 
			// alignToGridBtn
			// 
			this.alignToGridBtn.Active = false;
			this.alignToGridBtn.blockClick = true;
			this.alignToGridBtn.ActiveColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
			this.alignToGridBtn.ActiveFontColor = System.Drawing.Color.Empty;
			this.alignToGridBtn.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
			resources.ApplyResources(this.alignToGridBtn, "alignToGridBtn");
			this.alignToGridBtn.ForeColor = System.Drawing.Color.WhiteSmoke;
			this.alignToGridBtn.HoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
			this.alignToGridBtn.HoverFontColor = System.Drawing.Color.Empty;
			this.alignToGridBtn.IsTextShown = false;
			this.alignToGridBtn.AccessibleName = "Align to Grid";
			this.alignToGridBtn.Name = "alignToGridBtn";
			this.alignToGridBtn.NonActiveColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
			this.alignToGridBtn.NonActiveFontColor = System.Drawing.Color.Empty;
			this.toolTip.SetToolTip(this.alignToGridBtn, resources.GetString("alignToGridBtn.ToolTip"));
			this.alignToGridBtn.UseVisualStyleBackColor = false;
			this.alignToGridBtn.Click += new System.EventHandler(this.AlignItemToGrid);
			// 
			// sizeToGridBtn
			// 
			this.sizeToGridBtn.Active = false;
			this.sizeToGridBtn.blockClick = true;
			this.sizeToGridBtn.ActiveColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
			this.sizeToGridBtn.ActiveFontColor = System.Drawing.Color.Empty;
			this.sizeToGridBtn.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
			resources.ApplyResources(this.sizeToGridBtn, "sizeToGridBtn");
			this.sizeToGridBtn.ForeColor = System.Drawing.Color.WhiteSmoke;
			this.sizeToGridBtn.HoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
			this.sizeToGridBtn.HoverFontColor = System.Drawing.Color.Empty;
			this.sizeToGridBtn.IsTextShown = false;
			this.sizeToGridBtn.AccessibleName = "Size to Grid";
			this.sizeToGridBtn.Name = "sizeToGridBtn";
			this.sizeToGridBtn.NonActiveColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
			this.sizeToGridBtn.NonActiveFontColor = System.Drawing.Color.Empty;
			this.toolTip.SetToolTip(this.sizeToGridBtn, resources.GetString("sizeToGridBtn.ToolTip"));
			this.sizeToGridBtn.UseVisualStyleBackColor = false;
			this.sizeToGridBtn.Click += new System.EventHandler(this.SizeItemToGrid);
			// 
			// bulletsBtn
			// 
			this.bulletsBtn.Active = false;
			this.bulletsBtn.blockClick = true;
			this.bulletsBtn.ActiveColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
			this.bulletsBtn.ActiveFontColor = System.Drawing.Color.Empty;
			this.bulletsBtn.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
			this.bulletsBtn.ForeColor = System.Drawing.Color.WhiteSmoke;
			this.bulletsBtn.HoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
			this.bulletsBtn.HoverFontColor = System.Drawing.Color.Empty;
			this.bulletsBtn.IsTextShown = false;
			this.bulletsBtn.NonActiveColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
			this.bulletsBtn.NonActiveFontColor = System.Drawing.Color.Empty;
			resources.ApplyResources(this.bulletsBtn, "bulletsBtn");
			this.bulletsBtn.AccessibleName = "Bullets";
			this.bulletsBtn.Name = "bulletsBtn";
			this.toolTip.SetToolTip(this.bulletsBtn, resources.GetString("bulletsBtn.ToolTip"));
			this.bulletsBtn.UseVisualStyleBackColor = false;
			this.bulletsBtn.Click += new System.EventHandler(this.InsertBulletsToRTB);
			// 
			// increaseIndentBtn
			// 
			this.increaseIndentBtn.Active = false;
			this.increaseIndentBtn.blockClick = true;
			this.increaseIndentBtn.ActiveColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
			this.increaseIndentBtn.ActiveFontColor = System.Drawing.Color.Empty;
			this.increaseIndentBtn.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
			this.increaseIndentBtn.ForeColor = System.Drawing.Color.WhiteSmoke;
			this.increaseIndentBtn.HoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
			this.increaseIndentBtn.HoverFontColor = System.Drawing.Color.Empty;
			this.increaseIndentBtn.IsTextShown = false;
			this.increaseIndentBtn.NonActiveColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
			this.increaseIndentBtn.NonActiveFontColor = System.Drawing.Color.Empty;
			resources.ApplyResources(this.increaseIndentBtn, "increaseIndentBtn");
			this.increaseIndentBtn.AccessibleName = "Increase Indent";
			this.increaseIndentBtn.Name = "increaseIndentBtn";
			this.toolTip.SetToolTip(this.increaseIndentBtn, resources.GetString("increaseIndentBtn.ToolTip"));
			this.increaseIndentBtn.UseVisualStyleBackColor = false;
			this.increaseIndentBtn.Click += new System.EventHandler(this.IncreaseIndentRTB);
			// 
			// decreaseIndentBtn
			// 
			this.decreaseIndentBtn.Active = false;
			this.decreaseIndentBtn.blockClick = true;
			this.decreaseIndentBtn.ActiveColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
			this.decreaseIndentBtn.ActiveFontColor = System.Drawing.Color.Empty;
			this.decreaseIndentBtn.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
			this.decreaseIndentBtn.ForeColor = System.Drawing.Color.WhiteSmoke;
			this.decreaseIndentBtn.HoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
			this.decreaseIndentBtn.HoverFontColor = System.Drawing.Color.Empty;
			this.decreaseIndentBtn.IsTextShown = false;
			this.decreaseIndentBtn.NonActiveColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
			this.decreaseIndentBtn.NonActiveFontColor = System.Drawing.Color.Empty;
			resources.ApplyResources(this.decreaseIndentBtn, "decreaseIndentBtn");
			this.decreaseIndentBtn.AccessibleName = "Decrease Indent";
			this.decreaseIndentBtn.Name = "decreaseIndentBtn";
			this.toolTip.SetToolTip(this.decreaseIndentBtn, resources.GetString("decreaseIndentBtn.ToolTip"));
			this.decreaseIndentBtn.UseVisualStyleBackColor = false;
			this.decreaseIndentBtn.Click += new System.EventHandler(this.DecreaseIndentRTB);
			// 
			// horizontalAlignmentDDBtn
			// 
			resources.ApplyResources(this.horizontalAlignmentDDBtn, "horizontalAlignmentDDBtn");
			this.horizontalAlignmentDDBtn.Name = "horizontalAlignmentDDBtn";
			this.horizontalAlignmentDDBtn.Size = new System.Drawing.Size(170, 40);
			this.horizontalAlignmentDDBtn.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
			this.horizontalAlignmentDDBtn.HoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
			this.horizontalAlignmentDDBtn.ShowArrow = true;
			this.horizontalAlignmentDDBtn.Dock = DockStyle.Left;
			this.horizontalAlignmentDDBtn.TextImageRelation = TextImageRelation.ImageBeforeText;
			this.toolTip.SetToolTip(this.horizontalAlignmentDDBtn, resources.GetString("horizontalAlignmentDDBtn.ToolTip"));
			// 
			// verticalAlignmentDDBtn
			// 
			resources.ApplyResources(this.verticalAlignmentDDBtn, "verticalAlignmentDDBtn");
			this.verticalAlignmentDDBtn.Name = "verticalAlignmentDDBtn";
			this.verticalAlignmentDDBtn.Size = new System.Drawing.Size(150, 40);
			this.verticalAlignmentDDBtn.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
			this.verticalAlignmentDDBtn.HoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
			this.verticalAlignmentDDBtn.ShowArrow = true;
			this.verticalAlignmentDDBtn.Dock = DockStyle.Left;
			this.verticalAlignmentDDBtn.TextImageRelation = TextImageRelation.ImageBeforeText;
			this.toolTip.SetToolTip(this.verticalAlignmentDDBtn, resources.GetString("verticalAlignmentDDBtn.ToolTip"));
			// 
			// correlateSizeDDBtn
			// 
			resources.ApplyResources(this.correlateSizeDDBtn, "correlateSizeDDBtn");
			this.correlateSizeDDBtn.Name = "correlateSizeDDBtn";
			this.correlateSizeDDBtn.Size = new System.Drawing.Size(200, 40);
			this.correlateSizeDDBtn.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
			this.correlateSizeDDBtn.HoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
			this.correlateSizeDDBtn.ShowArrow = true;
			this.correlateSizeDDBtn.Dock = DockStyle.Left;
			this.correlateSizeDDBtn.TextImageRelation = TextImageRelation.ImageBeforeText;
			this.toolTip.SetToolTip(this.correlateSizeDDBtn, resources.GetString("correlateSizeDDBtn.ToolTip"));
			// 
			// horizontalSpacingDDBtn
			// 
			resources.ApplyResources(this.horizontalSpacingDDBtn, "horizontalSpacingDDBtn");
			this.horizontalSpacingDDBtn.Name = "horizontalSpacingDDBtn";
			this.horizontalSpacingDDBtn.Size = new System.Drawing.Size(180, 40);
			this.horizontalSpacingDDBtn.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
			this.horizontalSpacingDDBtn.HoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
			this.horizontalSpacingDDBtn.ShowArrow = true;
			this.horizontalSpacingDDBtn.Dock = DockStyle.Left;
			this.horizontalSpacingDDBtn.TextImageRelation = TextImageRelation.ImageBeforeText;
			this.toolTip.SetToolTip(this.horizontalSpacingDDBtn, resources.GetString("horizontalSpacingDDBtn.ToolTip"));
			// 
			// verticalSpacingDDBtn
			// 
			resources.ApplyResources(this.verticalSpacingDDBtn, "verticalSpacingDDBtn");
			this.verticalSpacingDDBtn.Name = "verticalSpacingDDBtn";
			this.verticalSpacingDDBtn.Size = new System.Drawing.Size(160, 40);
			this.verticalSpacingDDBtn.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
			this.verticalSpacingDDBtn.HoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
			this.verticalSpacingDDBtn.ShowArrow = true;
			this.verticalSpacingDDBtn.Dock = DockStyle.Left;
			this.verticalSpacingDDBtn.TextImageRelation = TextImageRelation.ImageBeforeText;
			this.toolTip.SetToolTip(this.verticalSpacingDDBtn, resources.GetString("verticalSpacingDDBtn.ToolTip"));
			// 
			// layoutPanelScrollbar
			// 
			this.layoutPanelScrollbar.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
			resources.ApplyResources(this.layoutPanelScrollbar, "layoutPanelScrollbar");
			this.layoutPanelScrollbar.ThumbColor = System.Drawing.Color.FromArgb(((int)(((byte)(190)))), ((int)(((byte)(190)))), ((int)(((byte)(190)))));
			this.layoutPanelScrollbar.ThumbHeight = 5;
			// 
			// layoutPanel
			// 
			this.layoutPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
			resources.ApplyResources(this.layoutPanel, "layoutPanel");
			this.layoutPanel.Controls.Add(this.layoutPanelScrollbar);
			this.layoutPanel.Controls.Add(this.alignmentPanel);
			this.layoutPanel.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
			// 
			// plotTemplateDDBtn
			// 
			resources.ApplyResources(this.plotTemplateDDBtn, "plotTemplateDDBtn");
			this.plotTemplateDDBtn.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
			this.plotTemplateDDBtn.HoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(216)))), ((int)(((byte)(216)))), ((int)(((byte)(216)))));
			this.plotTemplateDDBtn.ShowArrow = true;
			this.plotTemplateDDBtn.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// FlatRibbonContainer
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.mainPanel);
			this.Name = "FlatRibbonContainer";
			this.homePanel.ResumeLayout(false);
			this.scrollablePanel.ResumeLayout(false);
			this.scrollablePanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox6)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox5)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
			this.fontPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.mainPanel.ResumeLayout(false);
			this.rtbPanel.ResumeLayout(false);
			this.reportPanel.ResumeLayout(false);
			this.alignmentPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox7)).EndInit();
			this.chartPanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
