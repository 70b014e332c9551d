/*
 * A ribbon-style toolbar control that mirrors the state of an attached report Designer and turns
 * user clicks into DesignerAction commands on it. Assigning ReportDesigner subscribes to four
 * designer events, runs a full refresh, fills the font, size and style combo boxes and builds the
 * master drop-down panel; the click and refresh handlers assume a designer has been assigned. Each
 * refresh method asks the designer whether an action is enabled or checked and sets Enabled or
 * Active on the matching control, and each designer event runs its own subset of these methods.
 * Pop-up panels for colors, alignment, sizing and spacing are built once in the constructor and
 * call ExecuteAction when clicked. The nested DropDownPanel stacks buttons vertically and grows
 * its height by one button for each button added.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design;
using GrapeCity.QuaveRen.Viewer.Win.Controls;


namespace GrapeCity.QuaveRen.AdvancedDesigner.Controls
{
    internal class FlatRibbonContainer : UserControl
    {
        /// <summary>
        /// Style names last loaded into styleNameComboBox. FillStylesNameComboBox compares fresh
        /// names against this list and skips the rebuild when they match. It starts empty, so a
        /// first fetch that returns no style sheets also returns early and leaves the combo empty.
        /// </summary>
        private List<string> _styleNames = new List<string>();

        private IContainer components;

        private Panel homePanel;

        private HorizontalScrollbar scrollbar;

        private Panel scrollablePanel;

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

        private Panel fontPanel;

        private Design.Controls.AdvancedCombobox fontSizeComboBox;

        private FontComboBox fontComboBox;

        private PictureBox pictureBox1;

        private HoverButton deleteBtn;

        private HoverButton pasteBtn;

        private HoverButton copyBtn;

        private HoverButton cutBtn;

        private Panel mainPanel;

        private Panel reportPanel;

        private Viewer.Win.Controls.HorizontalScrollbar reportPanelScrollbar;

        private Panel reportInnerPanel;

        private HoverButton stylesheetEditorBtn;

        private HoverButton reportPropertiesBtn;

        private HoverButton embeddedImagesBtn;

        private HoverButton reportParametersBtn;

        private Design.Controls.AdvancedCombobox styleNameComboBox;

        private ToggleHoverButton addFooterBtn;

        private ToggleHoverButton addHeaderBtn;

        private PictureBox pictureBox5;

        private Panel colorPanel;

        private ToolTip toolTip;

        private DropDownButton foreColorBtn;

        private DropDownButton backColorBtn;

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

        private Panel alignmentPanel;

        private DropDownButton horizontalAlignmentDDBtn;

        private DropDownButton verticalAlignmentDDBtn;

        private DropDownButton correlateSizeDDBtn;

        private DropDownButton horizontalSpacingDDBtn;

        private DropDownButton verticalSpacingDDBtn;
        /// <summary>
        /// Backing field for ReportDesigner. Nearly every refresh method and click handler
        /// dereferences it, so it must be set before those run.
        /// </summary>
        private Designer _reportDesigner;
        private HorizontalScrollbar layoutPanelScrollbar;
        private Panel layoutPanel;
        /// <summary>
        /// Created in the ReportDesigner setter because its constructor needs the designer. It is
        /// still null during the first selection refresh, which is why CommonBtnsEnabling uses a
        /// null-conditional call on it.
        /// </summary>
        private MasterPopUpPanel _masterPopUpPanel;
        /// <summary>
        /// Color picker pop-ups created in the constructor. Their click actions read back the
        /// picked Color, and their BeforeShowAction handlers preload it.
        /// </summary>
        private FillColor _foreColorPanel, _backColorPanel;

        /// <summary>
        /// Wires the ribbon to a designer. The order in the setter matters: subscribe, refresh,
        /// fill the combos, build the master pop-up, then notify listeners.
        /// </summary>
        public Designer ReportDesigner
        {
            get => _reportDesigner;
            set
            {
                _reportDesigner = value;

                // Assigning null stores null and returns at once, with no subscriptions, no
                // refresh and no DesignerChanged event.
                if (_reportDesigner == null)
                    return;

                // SelectionChanged drives the full refresh, ReportChanged a partial one,
                // StatusChanged the clipboard, font, rich-text and drop-down states plus the style
                // list, and LayoutChanged only rebuilds the combos after a load.
                _reportDesigner.SelectionChanged += OnDesignerSelectionChanged;
                _reportDesigner.ReportChanged += OnReportChanged;
                _reportDesigner.LayoutChanged += OnLayoutChanged;
                _reportDesigner.StatusChanged += OnStatusChanged;

                // Runs before InitComboBoxes, so SyncStyleNameComboBox returns early on an empty
                // list here. The font and size combos are also still empty at this point, so their
                // sync finds no match. Later events re-sync them.
                OnDesignerSelectionChanged();
                InitComboBoxes();

                // A new master pop-up is built on every non-null assignment and replaces the
                // drop-down button's previous panel.
                _masterPopUpPanel = new MasterPopUpPanel(_reportDesigner);
                masterDDBtn.PopUpPanel = _masterPopUpPanel;
                // Clicking anything in the master pop-up closes the drop-down.
                _masterPopUpPanel.ClickAction += () => masterDDBtn.HidePopUp();

                // Raised last so that listeners see a ribbon whose combos and pop-ups are already
                // set up for the new designer.
                DesignerChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler DesignerChanged;

        public FilePanel FilePane { get; set; }

        /// <summary>
        /// The four panel accessors expose the ribbon's tab pages so outside code can switch which
        /// one is visible. RTBButtonsEnabling also uses them to fall back to the home page.
        /// </summary>
        public Panel HomePanel { get { return homePanel; } }

        public Panel ReportPanel { get { return reportPanel; } }

        public Panel RichTextBoxPanel { get { return rtbPanel; } }

        public Panel ControlsAlignmentPanel { get { return alignmentPanel; } }

        /// <summary>
        /// Builds the control tree, links each custom horizontal scrollbar to the panel it scrolls,
        /// applies button texts and tooltips, and builds all pop-ups. Nothing here touches the
        /// designer except inside lambdas, which run only later on a click or when a pop-up opens.
        /// </summary>
        public FlatRibbonContainer()
        {
            // Must come first because every control field is created inside InitializeComponent.
            InitializeComponent();
            // Each custom scrollbar is tied to the inner panel it scrolls: the home page, the
            // alignment page and the report page.
            scrollbar.SetScrolladControl(scrollablePanel);
            layoutPanelScrollbar.SetScrolladControl(alignmentPanel);
            reportPanelScrollbar.SetScrolladControl(reportInnerPanel);
            InitBtns();
            InitTooltips();

            //DropDownPanel's initialization
            _foreColorPanel = new FillColor();
            foreColorBtn.PopUpPanel = _foreColorPanel;
            // On a color pick: apply the color to the selection, close the drop-down, then close
            // the picker's editor.
            _foreColorPanel.ClickAction += () =>
            {
                _reportDesigner.ExecuteAction(DesignerAction.ForeColor, _foreColorPanel.Color);
                foreColorBtn.HidePopUp();
                _foreColorPanel.CloseEditor();
            };
            // Before the pop-up opens, preload the picker with the selection's current fore color.
            // When the query returns null the picker keeps the color it last held. A non-null
            // value is unboxed as Color, so the designer must return a Color for this action.
            foreColorBtn.BeforeShowAction += () =>
            {
                var actionValue = DesignerUtils.QueryActionValue(_reportDesigner, DesignerAction.ForeColor);
                if (actionValue != null)
                    _foreColorPanel.Color = (Color) actionValue;
                _foreColorPanel.ShowEditor();
            };
            _backColorPanel = new FillColor();
            backColorBtn.PopUpPanel = _backColorPanel;
            _backColorPanel.ClickAction += () =>
            {
                _reportDesigner.ExecuteAction(DesignerAction.BackColor, _backColorPanel.Color);
                backColorBtn.HidePopUp();
                _backColorPanel.CloseEditor();
            };
            // Same preload as the fore color picker, using the BackColor action.
            backColorBtn.BeforeShowAction += () =>
            {
                var actionValue = DesignerUtils.QueryActionValue(_reportDesigner, DesignerAction.BackColor);
                if (actionValue != null) _backColorPanel.Color = (Color) actionValue;
                _backColorPanel.ShowEditor();
            };
            // Needs the drop-down buttons from InitializeComponent and creates their PopUpPanel
            // instances. DropDownButtonEnabling only inspects buttons once this has run.
            CreateControlsAlignmentDropDowns();
        }

        /// <summary>
        /// Builds five drop-down lists. Each entry takes its bitmap from this control's resource
        /// file by key and its text from Resources by the action's enum name. The Size passed in is
        /// the size of each entry: the lists are 150, 150, 150, 210 and 200 pixels wide, and each
        /// entry is 40 pixels high.
        /// </summary>
        private void CreateControlsAlignmentDropDowns()
        {
            var resources = new ComponentResourceManager(typeof(FlatRibbonContainer));
            // With 150x40 entries and three buttons, the pop-up ends up 152 pixels wide and 42 +
            // 40 + 40 = 122 pixels high (see AddButton).
            var horizontalAlignmentDDList = new DropDownPanel(horizontalAlignmentDDBtn, new Size(150, 40));

            // Setting AlignRight button image and assign the action to it
            CreateButtonForDropdown(horizontalAlignmentDDList, (Bitmap)resources.GetObject("AlignRights"), DesignerAction.AlignRights);

            // Setting AlignCenter button image and assign the action to it
            CreateButtonForDropdown(horizontalAlignmentDDList, (Bitmap)resources.GetObject("AlignCenters"), DesignerAction.AlignCenters);

            // Setting AlignLeft button image and assign the action to it
            CreateButtonForDropdown(horizontalAlignmentDDList, (Bitmap)resources.GetObject("AlignLefts"), DesignerAction.AlignLefts);

            horizontalAlignmentDDBtn.PopUpPanel = horizontalAlignmentDDList;


            var verticalAlignmentDDList = new DropDownPanel(verticalAlignmentDDBtn, new Size(150, 40));

            // Setting AlignBottom button image and assign the action to it
            CreateButtonForDropdown(verticalAlignmentDDList, (Bitmap)resources.GetObject("AlignBottoms"), DesignerAction.AlignBottoms);

            // Setting AlignMiddle button image and assign the action to it
            CreateButtonForDropdown(verticalAlignmentDDList, (Bitmap)resources.GetObject("AlignMiddles"), DesignerAction.AlignMiddles);

            // Setting AlignTop button image and assign the action to it
            CreateButtonForDropdown(verticalAlignmentDDList, (Bitmap)resources.GetObject("AlignTops"), DesignerAction.AlignTops);

            verticalAlignmentDDBtn.PopUpPanel = verticalAlignmentDDList;


            var correlateSizeList = new DropDownPanel(correlateSizeDDBtn, new Size(150, 40));

            // Setting SameSize button image and assign the action to it
            CreateButtonForDropdown(correlateSizeList, (Bitmap)resources.GetObject("MakeSameSize"), DesignerAction.MakeSameSize);

            // Setting SameHeight button image and assign the action to it
            CreateButtonForDropdown(correlateSizeList, (Bitmap)resources.GetObject("MakeSameHeight"), DesignerAction.MakeSameHeight);

            // Setting SameWidth button image and assign the action to it
            CreateButtonForDropdown(correlateSizeList, (Bitmap)resources.GetObject("MakeSameWidth"), DesignerAction.MakeSameWidth);

            correlateSizeDDBtn.PopUpPanel = correlateSizeList;


            // Wider entries (210) for the spacing labels. With four buttons the height becomes 42
            // + 3 * 40 = 162.
            var horizontalSpacingList = new DropDownPanel(horizontalSpacingDDBtn, new Size(210, 40));

            // Setting RemoveHorizontalSpacing button image and assign the action to it
            CreateButtonForDropdown(horizontalSpacingList, (Bitmap)resources.GetObject("RemoveHorizontalSpacing"), DesignerAction.RemoveHorizontalSpacing);

            // Setting DecreaseHorizontalSpacing button image and assign the action to it
            CreateButtonForDropdown(horizontalSpacingList, (Bitmap)resources.GetObject("DecreaseHorizontalSpacing"), DesignerAction.DecreaseHorizontalSpacing);

            // Setting IncreaseHorizontalSpacing button image and assign the action to it
            CreateButtonForDropdown(horizontalSpacingList, (Bitmap)resources.GetObject("IncreaseHorizontalSpacing"), DesignerAction.IncreaseHorizonalSpacing);

            // Setting MakeEqualHorizontalSpacing button image and assign the action to it
            CreateButtonForDropdown(horizontalSpacingList, (Bitmap)resources.GetObject("MakeHorizontalSpacingEqual"), DesignerAction.MakeEqualHorizontalSpacing);

            horizontalSpacingDDBtn.PopUpPanel = horizontalSpacingList;

            // Creating content of vertical space group
            var verticalSpacingList = new DropDownPanel(verticalSpacingDDBtn, new Size(200, 40));

            // Setting RemoveVerticalSpacing button image and assign the action to it
            CreateButtonForDropdown(verticalSpacingList, (Bitmap)resources.GetObject("RemoveVerticalSpacing"), DesignerAction.RemoveVerticalSpacing);

            // Setting DecreaseVerticalSpacing button image and assign the action to it
            CreateButtonForDropdown(verticalSpacingList, (Bitmap)resources.GetObject("DecreaseVerticalSpacing"), DesignerAction.DecreaseVerticalSpacing);

            // Setting IncreaseVerticalSpacing button image and assign the action to it
            CreateButtonForDropdown(verticalSpacingList, (Bitmap)resources.GetObject("IncreaseVerticalSpacing"), DesignerAction.IncreaseVertialSpacing);

            // Setting MakeEqualVerticalSpacing button image and assign the action to it
            CreateButtonForDropdown(verticalSpacingList, (Bitmap)resources.GetObject("MakeVerticalSpacingEqual"), DesignerAction.MakeEqualVerticalSpacing);

            verticalSpacingDDBtn.PopUpPanel = verticalSpacingList;
        }

        /// <summary>
        /// The Tag holds the action's enum name so that DropDownButtonEnabling can parse it back
        /// with Enum.TryParse. The lambda reads ReportDesigner when it is clicked, not when it is
        /// built, so the entry acts on whichever designer is current at click time.
        /// </summary>
        private void CreateButtonForDropdown(DropDownPanel dropDownPanel, Bitmap icon, DesignerAction designerAction)
        {
            dropDownPanel.AddButton(icon, Resources.ResourceManager.GetString(designerAction.ToString()), () => ReportDesigner.ExecuteAction(designerAction)).Tag = designerAction.ToString();
        }

        /// <summary>
        /// The header and footer toggles swap image and text by Active state: inactive shows the
        /// "add" image and string, active shows the "remove" ones. CommonBtnsEnabling sets Active
        /// from the designer's checked state, which flips them.
        /// </summary>
        private void InitBtns()
        {
            leftAlignBtn.blockClick = rightAlignBtn.blockClick = centerAlignBtn.blockClick = justifyAlignBtn.blockClick =
                topAlignBtn.blockClick = middleAlignBtn.blockClick = bottomAlignBtn.blockClick = foreColorBtn.blockClick = backColorBtn.blockClick = true;
            addFooterBtn.InActiveImage = Resources.footer_add;
            addFooterBtn.InActiveText = Resources.AddFooterString;
            addFooterBtn.ActiveImage = Resources.footer_remove;
            addFooterBtn.ActiveText = Resources.RemoveFooterString;
            addHeaderBtn.InActiveImage = Resources.header_add;
            addHeaderBtn.InActiveText = Resources.AddHeaderString;
            addHeaderBtn.ActiveImage = Resources.header_remove;
            addHeaderBtn.ActiveText = Resources.RemoveHeaderString;
        }

        /// <summary>
        /// Rebuilds the size, font and style lists. The size format depends on ReportType: Rpx
        /// reports get bare numbers and all others get a "pt" suffix. SyncFontSizeComboBox must
        /// build the same string or its IndexOf lookup finds nothing.
        /// </summary>
        private void InitComboBoxes()
        {
            fontComboBox.Items.Clear();
            fontSizeComboBox.Items.Clear();

            if (_reportDesigner.ReportType == DesignerReportType.Rpx)
                FillRpxFontSizes();
            else
                FillRdlFontSizes();

            InitFontFamilyComboBox();
            FillStylesNameComboBox();
        }

        /// <summary>
        /// The three combo boxes carry their own TooltipText property. The shared ToolTip component
        /// serves only the buttons.
        /// </summary>
        private void InitTooltips()
        {
            toolTip.SetToolTip(copyBtn, Resources.Copy);
            toolTip.SetToolTip(pasteBtn, Resources.Paste);
            toolTip.SetToolTip(cutBtn, Resources.Cut);
            toolTip.SetToolTip(deleteBtn, Resources.Delete);

            fontComboBox.TooltipText = Resources.FontFamily;
            fontSizeComboBox.TooltipText = Resources.FontSize;
            styleNameComboBox.TooltipText = Resources.StyleNames;

            toolTip.SetToolTip(boldBtn, Resources.Bold);
            toolTip.SetToolTip(italicBtn, Resources.Italic);
            toolTip.SetToolTip(underlineBtn, Resources.Underline);

            toolTip.SetToolTip(topAlignBtn, Resources.AlignTop);
            toolTip.SetToolTip(middleAlignBtn, Resources.AlignMiddle);
            toolTip.SetToolTip(bottomAlignBtn, Resources.AlignBottom);
            toolTip.SetToolTip(leftAlignBtn, Resources.AlignLeft);
            toolTip.SetToolTip(rightAlignBtn, Resources.AlignRight);
            toolTip.SetToolTip(centerAlignBtn, Resources.AlignCenter);
            toolTip.SetToolTip(justifyAlignBtn, Resources.AlignJustify);

            toolTip.SetToolTip(foreColorBtn, Resources.ForeColor);
            toolTip.SetToolTip(backColorBtn, Resources.BackColor);
        }

        private IList<string> GetFontFamilies()
        {
            // Collects the name of every font family installed on the machine.
            return FontFamily.Families.Select(f => f.Name).ToList();
        }

        /// <summary>
        /// Produces items such as "10" from a size of 10, matching the string SyncFontSizeComboBox
        /// builds for Rpx reports.
        /// </summary>
        private void FillRpxFontSizes()
        {
            foreach (var fontsize in DesignerUtils.GetAvailableFontSizes())
            {
                fontSizeComboBox.Items.Add(fontsize.ToString());
            }
        }

        /// <summary>
        /// Produces items such as "10pt" from a size of 10, matching the suffixed string
        /// SyncFontSizeComboBox builds for non-Rpx reports.
        /// </summary>
        private void FillRdlFontSizes()
        {
            foreach (var fontsize in DesignerUtils.GetAvailableFontSizes())
            {
                fontSizeComboBox.Items.Add(fontsize + "pt");
            }
        }

        /// <summary>
        /// Item text is each font name's ToString. SyncFontNameComboBox matches the designer's font
        /// value against exactly this text.
        /// </summary>
        private void InitFontFamilyComboBox()
        {
            fontComboBox.Items.Clear();
            foreach (var fontname in DesignerUtils.GetAvailableFontNames())
            {
                fontComboBox.Items.Add(fontname.ToString());
            }
        }

        /// <summary>
        /// Selects the selection's font family in the combo. IndexOf returns -1 when the name is
        /// not in the list, which clears the selection just as a null query result does. Exceptions
        /// are traced rather than rethrown, so the rest of the refresh chain still runs.
        /// </summary>
        private void SyncFontNameComboBox()
        {
            try
            {
                var action = DesignerUtils.QueryActionValue(_reportDesigner, DesignerAction.FontFamily);

                if (action != null)
                {
                    fontComboBox.SelectedIndex = fontComboBox.Items.IndexOf(action.ToString());
                }
                else
                {
                    fontComboBox.SelectedIndex = -1;
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.Message);
            }
        }

        /// <summary>
        /// Selects the selection's font size. Example: the designer reports 10 for a non-Rpx
        /// report, so the lookup string is "10pt" and it matches the item added by
        /// FillRdlFontSizes. A size missing from the list, such as 10.5, gives IndexOf -1 and
        /// clears the selection.
        /// </summary>
        private void SyncFontSizeComboBox()
        {
            try
            {
                var action = DesignerUtils.QueryActionValue(_reportDesigner, DesignerAction.FontSize);
                string fontSize = "";

                if (action != null)
                {
                    fontSize = action.ToString();

                    if (_reportDesigner.ReportType != DesignerReportType.Rpx)
                        fontSize += "pt";
                    
                    fontSizeComboBox.SelectedIndex = fontSizeComboBox.Items.IndexOf(fontSize);
                }
                else
                {
                    fontSizeComboBox.SelectedIndex = -1;
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.Message);
            }
        }

        /// <summary>
        /// Skips work while the style list is empty. A non-null value is selected by name. With no
        /// value and nothing selected, the combo is only repainted. With no value but an old
        /// selection still showing, that selection is cleared.
        /// </summary>
        private void SyncStyleNameComboBox()
        {
            if (styleNameComboBox.Items.Count == 0)
                return;
            try
            {
                var action = DesignerUtils.QueryActionValue(_reportDesigner, DesignerAction.StyleName);

                if (action != null)
                {
                    styleNameComboBox.SelectedIndex = styleNameComboBox.Items.IndexOf(action.ToString());
                }
                else if(styleNameComboBox.SelectedIndex == -1)
                {
                    styleNameComboBox.Refresh();
                }
                else
                {
                    styleNameComboBox.SelectedIndex = -1;
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.Message);
            }
        }

        /// <summary>
        /// Rebuilds the style combo only when the names differ in content or order from the last
        /// load. The selection is reset to -1 before the new items are added, and UpdateHeight
        /// resizes the drop-down list to the new item count.
        /// </summary>
        private void FillStylesNameComboBox()
        {
            try
            {
                var newStyles = GetStyleNames();

                if (newStyles.ToList().SequenceEqual(_styleNames))
                    return;

                _styleNames = newStyles.ToList();
                styleNameComboBox.Items.Clear();
                styleNameComboBox.SelectedIndex = -1;

                styleNameComboBox.Items.AddRange(newStyles);

                styleNameComboBox.UpdateHeight();
            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.Message);
            }
        }

        /// <summary>
        /// Reaches the designer host through the Site of the report cast to IComponent, then asks
        /// that host for an IVsPackageIntegration service and reads its style sheet names. A
        /// missing host, a missing service or a null result each give an empty array. A null Site
        /// throws, and FillStylesNameComboBox catches and traces the exception.
        /// </summary>
        private string[] GetStyleNames()
        {
            var host = ((IComponent) _reportDesigner.Report).Site.GetService(typeof(System.ComponentModel.Design.IDesignerHost)) as System.ComponentModel.Design.IDesignerHost;

            IVsPackageIntegration vsPackageIntegration = null;
            if (host != null)
                vsPackageIntegration = host.GetService(typeof(IVsPackageIntegration)) as IVsPackageIntegration;

            var styleNames = vsPackageIntegration?.GetStyleSheets();

            if (styleNames == null)
                styleNames = new string[0];

            return styleNames;
        }

        /// <summary>
        /// Called after every cut or copy click as well as on selection and status changes, so the
        /// paste button follows the clipboard state.
        /// </summary>
        private void CopyCutPasteBtnsEnabling()
        {
            try
            {
                pasteBtn.Enabled = _reportDesigner.QueryActionEnabled(DesignerAction.Paste);
                cutBtn.Enabled = _reportDesigner.QueryActionEnabled(DesignerAction.Cut);
                copyBtn.Enabled = _reportDesigner.QueryActionEnabled(DesignerAction.Copy);
            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.Message);
            }
        }

        /// <summary>
        /// Active is cleared inside the try before the queries, so if a query throws, the color
        /// buttons stay inactive instead of showing the previous selection's state.
        /// </summary>
        private void ColorBtnsEnabling()
        {
            try
            {
                foreColorBtn.Active = backColorBtn.Active = false;

                foreColorBtn.Enabled = _reportDesigner.QueryActionEnabled(DesignerAction.ForeColor);
                backColorBtn.Enabled = _reportDesigner.QueryActionEnabled(DesignerAction.BackColor);
                foreColorBtn.Active = _reportDesigner.QueryActionChecked(DesignerAction.ForeColor);
                backColorBtn.Active = _reportDesigner.QueryActionChecked(DesignerAction.BackColor);

            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.Message);
            }
        }

        /// <summary>
        /// The Active reset sits before the try, so bold, italic and underline always start
        /// inactive even if the first query throws. The style combo's enabled state is also set
        /// here, so StatusChanged updates it along with the font controls.
        /// </summary>
        private void FontBtnsEnabling()
        {
            boldBtn.Active = italicBtn.Active = underlineBtn.Active = false;
            try
            {
                boldBtn.Enabled = _reportDesigner.QueryActionEnabled(DesignerAction.FontBold);
                italicBtn.Enabled = _reportDesigner.QueryActionEnabled(DesignerAction.FontItalic);
                underlineBtn.Enabled = _reportDesigner.QueryActionEnabled(DesignerAction.FontUnderline);
                fontComboBox.Enabled = _reportDesigner.QueryActionEnabled(DesignerAction.FontFamily);
                fontSizeComboBox.Enabled = _reportDesigner.QueryActionEnabled(DesignerAction.FontSize);

                boldBtn.Active = _reportDesigner.QueryActionChecked(DesignerAction.FontBold);
                italicBtn.Active = _reportDesigner.QueryActionChecked(DesignerAction.FontItalic);
                underlineBtn.Active = _reportDesigner.QueryActionChecked(DesignerAction.FontUnderline);

                styleNameComboBox.Enabled = _reportDesigner.QueryActionEnabled(DesignerAction.StyleName);
            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.Message);
            }
        }

        /// <summary>
        /// Sets the pressed look of the seven alignment buttons from the designer's checked state.
        /// It has its own try, so a failure here is traced without affecting the enabling already
        /// applied by AlignmentBtnsEnabling.
        /// </summary>
        private void SyncAlignmentBtns()
        {
            try
            {

                topAlignBtn.Active = _reportDesigner.QueryActionChecked(DesignerAction.AlignTop);
                middleAlignBtn.Active = _reportDesigner.QueryActionChecked(DesignerAction.AlignMiddle);
                bottomAlignBtn.Active = _reportDesigner.QueryActionChecked(DesignerAction.AlignBottom);
                leftAlignBtn.Active = _reportDesigner.QueryActionChecked(DesignerAction.AlignLeft);
                rightAlignBtn.Active = _reportDesigner.QueryActionChecked(DesignerAction.AlignRight);
                centerAlignBtn.Active = _reportDesigner.QueryActionChecked(DesignerAction.AlignCenter);
                justifyAlignBtn.Active = _reportDesigner.QueryActionChecked(DesignerAction.AlignJustify);

            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.Message);
            }
        }

        /// <summary>
        /// Enables each alignment button, then syncs their pressed state. The call order means that
        /// when an enabling query throws, the outer catch skips the sync as well.
        /// </summary>
        private void AlignmentBtnsEnabling()
        { 
            try
            {
                leftAlignBtn.Enabled = _reportDesigner.QueryActionEnabled(DesignerAction.AlignLeft);
                rightAlignBtn.Enabled = _reportDesigner.QueryActionEnabled(DesignerAction.AlignRight);
                centerAlignBtn.Enabled = _reportDesigner.QueryActionEnabled(DesignerAction.AlignCenter);
                justifyAlignBtn.Enabled = _reportDesigner.QueryActionEnabled(DesignerAction.AlignJustify);
                topAlignBtn.Enabled = _reportDesigner.QueryActionEnabled(DesignerAction.AlignTop);
                middleAlignBtn.Enabled = _reportDesigner.QueryActionEnabled(DesignerAction.AlignMiddle);
                bottomAlignBtn.Enabled = _reportDesigner.QueryActionEnabled(DesignerAction.AlignBottom);

                SyncAlignmentBtns();

            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.Message);
            }
        }

        /// <summary>
        /// Besides enabling, this keeps the header and footer tooltips in step with their toggle
        /// state. The master drop-down is enabled when either wizard action is enabled. Its panel
        /// refreshes its own buttons only when it exists and the drop-down is enabled.
        /// </summary>
        private void CommonBtnsEnabling()
        {
            try
            {
                deleteBtn.Enabled = _reportDesigner.QueryActionEnabled(DesignerAction.Delete);
                addHeaderBtn.Enabled = _reportDesigner.QueryActionEnabled(DesignerAction.ReportHeaderToggleVisibility);
                addFooterBtn.Enabled = _reportDesigner.QueryActionEnabled(DesignerAction.ReportFooterToggleVisibility);
                addHeaderBtn.Active = _reportDesigner.QueryActionChecked(DesignerAction.ReportHeaderToggleVisibility);
                addFooterBtn.Active = _reportDesigner.QueryActionChecked(DesignerAction.ReportFooterToggleVisibility);
                toolTip.SetToolTip(addHeaderBtn, addHeaderBtn.Active ? Resources.RemoveHeaderString : Resources.AddHeaderString);
                toolTip.SetToolTip(addFooterBtn, addFooterBtn.Active ? Resources.RemoveFooterString : Resources.AddFooterString);
                reportParametersBtn.Enabled = _reportDesigner.QueryActionEnabled(DesignerAction.ReportParameters);
                embeddedImagesBtn.Enabled = _reportDesigner.QueryActionEnabled(DesignerAction.ReportEmbeddedImages);
                reportPropertiesBtn.Enabled = _reportDesigner.QueryActionEnabled(DesignerAction.ReportProperties);
                stylesheetEditorBtn.Enabled = _reportDesigner.QueryActionEnabled(DesignerAction.ReportStylesheetEditor);
                masterDDBtn.Enabled = _reportDesigner.QueryActionEnabled(DesignerAction.ReportGridLayoutWizard) || _reportDesigner.QueryActionEnabled(DesignerAction.ReportColumnsWizard);
                if (masterDDBtn.Enabled)
                    _masterPopUpPanel?.EnableButtons();
            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.Message);
            }
        }

        /// <summary>
        /// Enables the z-order and grid buttons on the alignment page from the designer's action
        /// state.
        /// </summary>
        private void FormatButtonsEnabling()
        {
            bringToFrontBtn.Enabled = _reportDesigner.QueryActionEnabled(DesignerAction.BringToFront);
            sendToBackBtn.Enabled = _reportDesigner.QueryActionEnabled(DesignerAction.SendToBack);

            alignToGridBtn.Enabled = _reportDesigner.QueryActionEnabled(DesignerAction.AlignToGrid);
            sizeToGridBtn.Enabled = _reportDesigner.QueryActionEnabled(DesignerAction.SizeToGrid);
        }

        /// <summary>
        /// Uses the bullets action's state to decide whether rich-text editing is still possible.
        /// When it becomes disabled while the rich-text page is showing, the ribbon switches back
        /// to the home page and hides the other three pages.
        /// </summary>
        private void RTBButtonsEnabling()
        {
            bulletsBtn.Enabled = _reportDesigner.QueryActionEnabled(DesignerAction.DesignerBulletsList);
            increaseIndentBtn.Enabled = _reportDesigner.QueryActionEnabled(DesignerAction.IncreaseIndent);
            decreaseIndentBtn.Enabled = _reportDesigner.QueryActionEnabled(DesignerAction.DecreaseIndent);

            if (!bulletsBtn.Enabled && RichTextBoxPanel.Visible)
            {
                HomePanel.Visible = true;
                ReportPanel.Visible = false;
                RichTextBoxPanel.Visible = false;
                ControlsAlignmentPanel.Visible = false;
            }
        }

        /// <summary>
        /// Refreshes all five drop-downs on the alignment page, each from the state of the entries
        /// inside its pop-up.
        /// </summary>
        private void AlignmentPanelControlsEnabling()
        {
            DropDownButtonEnabling(horizontalAlignmentDDBtn);
            DropDownButtonEnabling(verticalAlignmentDDBtn);
            DropDownButtonEnabling(correlateSizeDDBtn);
            DropDownButtonEnabling(horizontalSpacingDDBtn);
            DropDownButtonEnabling(verticalSpacingDDBtn);
        }

        /// <summary>
        /// A drop-down is enabled when at least one of its entries is enabled. Example: if
        /// AlignRights and AlignLefts are disabled but AlignCenters is enabled, the
        /// horizontal-alignment drop-down stays enabled. A Tag that does not parse leaves that
        /// entry's Enabled unchanged, but the entry still counts toward the drop-down's state.
        /// </summary>
        private void DropDownButtonEnabling(DropDownButton dropDownButton)
        {
            dropDownButton.Enabled = false;
            if (dropDownButton.PopUpPanel is DropDownPanel dropDownPanel)
            {
                foreach (var button in dropDownPanel.InnerPanel.Controls.OfType<Button>())
                {
                    if (Enum.TryParse(button.Tag.ToString(), out DesignerAction designerAction))
                        button.Enabled = ReportDesigner.QueryActionEnabled(designerAction);
                    dropDownButton.Enabled |= button.Enabled;
                }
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
        /// The full refresh covers clipboard, common, format, font, alignment and color controls
        /// and syncs all three combos. It does not touch the rich-text buttons or the
        /// alignment-page drop-downs and does not reload the style list; only StatusChanged does
        /// those.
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
        /// Refreshes the clipboard, font, rich-text and alignment drop-down controls, and reloads
        /// the style list, which FillStylesNameComboBox skips when the names have not changed.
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
        /// Refreshes the common, format and alignment controls and re-syncs the three combo
        /// selections to the changed report.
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

        /// <summary>
        /// Only a completed load rebuilds the combos, because the size format is chosen from
        /// ReportType at fill time.
        /// </summary>
        private void OnLayoutChanged(object sender, LayoutChangedArgs e)
        {
            if (e.Type == LayoutChangeType.LoadCompleted)
                InitComboBoxes();
        }

        /// <summary>
        /// Refreshes clipboard state right away so the paste button reflects the newly cut content.
        /// </summary>
        private void cutBtn_Click(object sender, EventArgs e)
        {
            ReportDesigner.ExecuteAction(DesignerAction.Cut);
            CopyCutPasteBtnsEnabling();
        }

        private void copyBtn_Click(object sender, EventArgs e)
        {
            ReportDesigner.ExecuteAction(DesignerAction.Copy);
            CopyCutPasteBtnsEnabling();
        }

        /// <summary>
        /// Checks the designer again before pasting, because the button's Enabled value is only as
        /// current as the last refresh.
        /// </summary>
        private void pasteBtn_Click(object sender, EventArgs e)
        {
            if (ReportDesigner.QueryActionEnabled(DesignerAction.Paste))
                ReportDesigner.ExecuteAction(DesignerAction.Paste);
        }

        private void deleteBtn_Click(object sender, EventArgs e)
        {
            ReportDesigner.ExecuteAction(DesignerAction.Delete);
        }

        private void boldBtn_Click(object sender, EventArgs e)
        {
            ReportDesigner.ExecuteAction(DesignerAction.FontBold);
        }

        private void italicBtn_Click(object sender, EventArgs e)
        {
            ReportDesigner.ExecuteAction(DesignerAction.FontItalic);
        }

        private void underlineBtn_Click(object sender, EventArgs e)
        {
            ReportDesigner.ExecuteAction(DesignerAction.FontUnderline);
        }

        private void leftAlignBtn_Click(object sender, EventArgs e)
        {
            ReportDesigner.ExecuteAction(DesignerAction.AlignLeft);
        }

        private void centerAlignBtn_Click(object sender, EventArgs e)
        {
            ReportDesigner.ExecuteAction(DesignerAction.AlignCenter);
        }

        private void rightAlignBtn_Click(object sender, EventArgs e)
        {
            ReportDesigner.ExecuteAction(DesignerAction.AlignRight);
        }

        private void justifyAlignBtn_Click(object sender, EventArgs e)
        {
            ReportDesigner.ExecuteAction(DesignerAction.AlignJustify);
        }

        private void topAlignBtn_Click(object sender, EventArgs e)
        {
            ReportDesigner.ExecuteAction(DesignerAction.AlignTop);
        }

        private void middleAlignBtn_Click(object sender, EventArgs e)
        {
            ReportDesigner.ExecuteAction(DesignerAction.AlignMiddle);
        }

        private void bottomAlignBtn_Click(object sender, EventArgs e)
        {
            ReportDesigner.ExecuteAction(DesignerAction.AlignBottom);
        }
        
        private void addHeaderBtn_Click(object sender, EventArgs e)
        {
            ReportDesigner.ExecuteAction(DesignerAction.ReportHeaderToggleVisibility);
        }

        private void addFooterBtn_Click(object sender, EventArgs e)
        {
            ReportDesigner.ExecuteAction(DesignerAction.ReportFooterToggleVisibility);
        }

        /// <summary>
        /// Sends the item text unchanged, so a non-Rpx report receives a suffixed string such as
        /// "10pt" and an Rpx report a bare number such as "10".
        /// </summary>
        private void fontSizeComboBox_SelectionChangeCommitted(object sender, EventArgs e)
        {
            ReportDesigner.ExecuteAction(DesignerAction.FontSize, fontSizeComboBox.SelectedItem.ToString());
        }

        /// <summary>
        /// Sends the selected style sheet name exactly as GetStyleNames returned it.
        /// </summary>
        private void styleNameComboBox_SelectionChangeCommitted(object sender, EventArgs e)
        {
            ReportDesigner.ExecuteAction(DesignerAction.StyleName, styleNameComboBox.SelectedItem.ToString());
        }

        /// <summary>
        /// Sends the font name as listed by InitFontFamilyComboBox.
        /// </summary>
        private void OnFontSelected(object sender, EventArgs e)
        {
            ReportDesigner.ExecuteAction(DesignerAction.FontFamily, fontComboBox.SelectedItem.ToString());
        }

        private void OpenReportParametersWindow(object sender, EventArgs e)
        {
            ReportDesigner.ExecuteAction(DesignerAction.ReportParameters);
        }

        private void OpenEmdeddedImagesCollection(object sender, EventArgs e)
        {
            ReportDesigner.ExecuteAction(DesignerAction.ReportEmbeddedImages);
        }

        private void OpenReportPropertiesWindow(object sender, EventArgs e)
        {
            ReportDesigner.ExecuteAction(DesignerAction.ReportProperties);
        }

        private void OpenStylesheetEditor(object sender, EventArgs e)
        {
            ReportDesigner.ExecuteAction(DesignerAction.ReportStylesheetEditor);
        }

        private void bringToFrontBtn_Click(object sender, EventArgs e)
        {
            ReportDesigner.ExecuteAction(DesignerAction.BringToFront);
        }

        private void sendToBackBtn_Click(object sender, EventArgs e)
        {
            ReportDesigner.ExecuteAction(DesignerAction.SendToBack);
        }

        private void SizeItemToGrid(object sender, EventArgs e)
        {
            ReportDesigner.ExecuteAction(DesignerAction.SizeToGrid);
        }

        private void AlignItemToGrid(object sender, EventArgs e)
        {
            ReportDesigner.ExecuteAction(DesignerAction.AlignToGrid);
        }

        private void DecreaseIndentRTB(object sender, EventArgs e)
        {
            ReportDesigner.ExecuteAction(DesignerAction.DecreaseIndent);
        }

        private void IncreaseIndentRTB(object sender, EventArgs e)
        {
            ReportDesigner.ExecuteAction(DesignerAction.IncreaseIndent);
        }

        private void InsertBulletsToRTB(object sender, EventArgs e)
        {
            ReportDesigner.ExecuteAction(DesignerAction.DesignerBulletsList);
        }

        /// <summary>
        /// The components container owns the ToolTip, so disposing it here disposes that component
        /// too.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the control tree. mainPanel hosts the four pages: home, report, rich text and
        /// layout. The home page puts clipboard, font, style, color and alignment controls in a
        /// panel scrolled by a custom scrollbar, and the layout page wraps alignmentPanel in the
        /// same way. Most positions and sizes come from the resource file through ApplyResources.
        /// The drop-down buttons are created with PopUpPanel unset, and the constructor assigns
        /// their pop-ups afterwards.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            var resources = new ComponentResourceManager(typeof(FlatRibbonContainer));
            homePanel = new Panel();
            scrollbar = new HorizontalScrollbar();
            scrollablePanel = new Panel();
            bottomAlignBtn = new HoverButton();
            middleAlignBtn = new HoverButton();
            topAlignBtn = new HoverButton();
            pictureBox4 = new PictureBox();
            justifyAlignBtn = new HoverButton();
            rightAlignBtn = new HoverButton();
            centerAlignBtn = new HoverButton();
            leftAlignBtn = new HoverButton();
            pictureBox5 = new PictureBox();
            colorPanel = new Panel();
            foreColorBtn = new DropDownButton(true, 0, 0);
            backColorBtn = new DropDownButton(true, 0, 0);
            pictureBox3 = new PictureBox();
            underlineBtn = new HoverButton();
            italicBtn = new HoverButton();
            boldBtn = new HoverButton();
            pictureBox2 = new PictureBox();
            fontPanel = new Panel();
            fontSizeComboBox = new Design.Controls.AdvancedCombobox();
            fontComboBox = new FontComboBox();
            pictureBox1 = new PictureBox();
            deleteBtn = new HoverButton();
            pasteBtn = new HoverButton();
            copyBtn = new HoverButton();
            cutBtn = new HoverButton();
            mainPanel = new Panel();
            rtbPanel = new Panel();
            reportPanel = new Panel();
            reportInnerPanel = new Panel();
            reportPanelScrollbar = new Viewer.Win.Controls.HorizontalScrollbar();
            stylesheetEditorBtn = new HoverButton();
            reportPropertiesBtn = new HoverButton();
            embeddedImagesBtn = new HoverButton();
            reportParametersBtn = new HoverButton();
            addFooterBtn = new ToggleHoverButton();
            addHeaderBtn = new ToggleHoverButton();
            toolTip = new ToolTip(components);
            masterDDBtn = new DropDownButton(true, 0, 0);
            pictureBox6 = new PictureBox();
            bringToFrontBtn = new HoverButton();
            sendToBackBtn = new HoverButton();
            pictureBox7 = new PictureBox();
            alignToGridBtn = new HoverButton();
            sizeToGridBtn = new HoverButton();
            bulletsBtn = new HoverButton();
            increaseIndentBtn = new HoverButton();
            decreaseIndentBtn = new HoverButton();
            alignmentPanel = new Panel();
            horizontalAlignmentDDBtn = new DropDownButton(true, 0, 0);
            verticalAlignmentDDBtn = new DropDownButton(true, 0, 0);
            correlateSizeDDBtn = new DropDownButton(true, 0, 0);
            horizontalSpacingDDBtn = new DropDownButton(true, 0, 0);
            verticalSpacingDDBtn = new DropDownButton(true, 0, 0);
            layoutPanelScrollbar = new HorizontalScrollbar();
            layoutPanel = new Panel();
            styleNameComboBox = new Design.Controls.AdvancedCombobox();
            homePanel.SuspendLayout();
            scrollablePanel.SuspendLayout();
            ((ISupportInitialize)pictureBox6).BeginInit();
            ((ISupportInitialize)pictureBox4).BeginInit();
            ((ISupportInitialize)pictureBox5).BeginInit();
            colorPanel.SuspendLayout();
            ((ISupportInitialize)pictureBox3).BeginInit();
            ((ISupportInitialize)pictureBox2).BeginInit();
            fontPanel.SuspendLayout();
            ((ISupportInitialize)pictureBox1).BeginInit();
            mainPanel.SuspendLayout();
            rtbPanel.SuspendLayout();
            reportPanel.SuspendLayout();
            alignmentPanel.SuspendLayout();
            ((ISupportInitialize)pictureBox6).BeginInit();
            ((ISupportInitialize)pictureBox7).BeginInit();
            SuspendLayout();
            // 
            // homePanel
            // 
            homePanel.BackColor = Color.FromArgb(241, 241, 241);
            resources.ApplyResources(homePanel, "homePanel");
            homePanel.Controls.Add(scrollbar);
            homePanel.Controls.Add(scrollablePanel);
            homePanel.Name = "homePanel";
            // 
            // scrollbar
            // 
            scrollbar.BackColor = Color.FromArgb(241, 241, 241);
            resources.ApplyResources(scrollbar, "scrollbar");
            scrollbar.ThumbColor = Color.FromArgb(190, 190, 190);
            scrollbar.ThumbHeight = 5;
            // 
            // scrollablePanel
            // 
            scrollablePanel.Controls.Add(bottomAlignBtn);
            scrollablePanel.Controls.Add(middleAlignBtn);
            scrollablePanel.Controls.Add(topAlignBtn);
            scrollablePanel.Controls.Add(pictureBox4);
            scrollablePanel.Controls.Add(justifyAlignBtn);
            scrollablePanel.Controls.Add(rightAlignBtn);
            scrollablePanel.Controls.Add(centerAlignBtn);
            scrollablePanel.Controls.Add(leftAlignBtn);
            scrollablePanel.Controls.Add(pictureBox5);
            scrollablePanel.Controls.Add(colorPanel);
            scrollablePanel.Controls.Add(pictureBox3);
            scrollablePanel.Controls.Add(underlineBtn);
            scrollablePanel.Controls.Add(italicBtn);
            scrollablePanel.Controls.Add(boldBtn);
            scrollablePanel.Controls.Add(pictureBox2);
            scrollablePanel.Controls.Add(fontPanel);
            scrollablePanel.Controls.Add(pictureBox1);
            scrollablePanel.Controls.Add(deleteBtn);
            scrollablePanel.Controls.Add(pasteBtn);
            scrollablePanel.Controls.Add(copyBtn);
            scrollablePanel.Controls.Add(cutBtn);
            resources.ApplyResources(scrollablePanel, "scrollablePanel");
            scrollablePanel.Name = "scrollablePanel";
            // 
            // sendToBackBtn
            // 
            sendToBackBtn.Active = false;
            sendToBackBtn.blockClick = true;
            sendToBackBtn.ActiveColor = Color.FromArgb(241, 241, 241);
            sendToBackBtn.ActiveFontColor = Color.Empty;
            sendToBackBtn.BackColor = Color.FromArgb(241, 241, 241);
            resources.ApplyResources(sendToBackBtn, "sendToBackBtn");
            sendToBackBtn.ForeColor = Color.WhiteSmoke;
            sendToBackBtn.HoverColor = Color.FromArgb(224, 224, 224);
            sendToBackBtn.HoverFontColor = Color.Empty;
            sendToBackBtn.IsTextShown = false;
            sendToBackBtn.AccessibleName = "Send to Back";
            sendToBackBtn.Name = "sendToBackBtn";
            sendToBackBtn.NonActiveColor = Color.FromArgb(241, 241, 241);
            sendToBackBtn.NonActiveFontColor = Color.Empty;
            toolTip.SetToolTip(sendToBackBtn, resources.GetString("sendToBackBtn.ToolTip"));
            sendToBackBtn.UseVisualStyleBackColor = false;
            sendToBackBtn.Click += sendToBackBtn_Click;
            // 
            // bringToFrontBtn
            // 
            bringToFrontBtn.Active = false;
            bringToFrontBtn.blockClick = true;
            bringToFrontBtn.ActiveColor = Color.FromArgb(241, 241, 241);
            bringToFrontBtn.ActiveFontColor = Color.Empty;
            bringToFrontBtn.BackColor = Color.FromArgb(241, 241, 241);
            resources.ApplyResources(bringToFrontBtn, "bringToFrontBtn");
            bringToFrontBtn.ForeColor = Color.WhiteSmoke;
            bringToFrontBtn.HoverColor = Color.FromArgb(224, 224, 224);
            bringToFrontBtn.HoverFontColor = Color.Empty;
            bringToFrontBtn.IsTextShown = false;
            bringToFrontBtn.AccessibleName = "Bring to Front";
            bringToFrontBtn.Name = "bringToFrontBtn";
            bringToFrontBtn.NonActiveColor = Color.FromArgb(241, 241, 241);
            bringToFrontBtn.NonActiveFontColor = Color.Empty;
            toolTip.SetToolTip(bringToFrontBtn, resources.GetString("bringToFrontBtn.ToolTip"));
            bringToFrontBtn.UseVisualStyleBackColor = false;
            bringToFrontBtn.Click += bringToFrontBtn_Click;
            // 
            // pictureBox6
            // 
            resources.ApplyResources(pictureBox6, "pictureBox6");
            pictureBox6.Name = "pictureBox6";
            pictureBox6.TabStop = false;
            // 
            // bottomAlignBtn
            // 
            bottomAlignBtn.Active = false;
            bottomAlignBtn.ActiveColor = Color.FromArgb(224, 224, 224);
            bottomAlignBtn.ActiveFontColor = Color.Empty;
            bottomAlignBtn.BackColor = Color.FromArgb(241, 241, 241);
            resources.ApplyResources(bottomAlignBtn, "bottomAlignBtn");
            bottomAlignBtn.ForeColor = Color.WhiteSmoke;
            bottomAlignBtn.HoverColor = Color.Empty;
            bottomAlignBtn.HoverFontColor = Color.Empty;
            bottomAlignBtn.IsTextShown = false;
            bottomAlignBtn.AccessibleName = "Align Bottoms";
            bottomAlignBtn.Name = "bottomAlignBtn";
            bottomAlignBtn.NonActiveColor = Color.FromArgb(241, 241, 241);
            bottomAlignBtn.NonActiveFontColor = Color.Empty;
            bottomAlignBtn.UseVisualStyleBackColor = false;
            bottomAlignBtn.Click += bottomAlignBtn_Click;
            // 
            // middleAlignBtn
            // 
            middleAlignBtn.Active = false;
            middleAlignBtn.ActiveColor = Color.FromArgb(224, 224, 224);
            middleAlignBtn.ActiveFontColor = Color.Empty;
            middleAlignBtn.BackColor = Color.FromArgb(241, 241, 241);
            resources.ApplyResources(middleAlignBtn, "middleAlignBtn");
            middleAlignBtn.ForeColor = Color.WhiteSmoke;
            middleAlignBtn.HoverColor = Color.Empty;
            middleAlignBtn.HoverFontColor = Color.Empty;
            middleAlignBtn.IsTextShown = false;
            middleAlignBtn.AccessibleName = "Align Middles";
            middleAlignBtn.Name = "middleAlignBtn";
            middleAlignBtn.NonActiveColor = Color.FromArgb(241, 241, 241);
            middleAlignBtn.NonActiveFontColor = Color.Empty;
            middleAlignBtn.UseVisualStyleBackColor = false;
            middleAlignBtn.Click += middleAlignBtn_Click;
            // 
            // topAlignBtn
            // 
            topAlignBtn.Active = false;
            topAlignBtn.ActiveColor = Color.FromArgb(224, 224, 224);
            topAlignBtn.ActiveFontColor = Color.Empty;
            topAlignBtn.BackColor = Color.FromArgb(241, 241, 241);
            resources.ApplyResources(topAlignBtn, "topAlignBtn");
            topAlignBtn.ForeColor = Color.WhiteSmoke;
            topAlignBtn.HoverColor = Color.Empty;
            topAlignBtn.HoverFontColor = Color.Empty;
            topAlignBtn.IsTextShown = false;
            topAlignBtn.AccessibleName = "Align Tops";
            topAlignBtn.Name = "topAlignBtn";
            topAlignBtn.NonActiveColor = Color.FromArgb(241, 241, 241);
            topAlignBtn.NonActiveFontColor = Color.Empty;
            topAlignBtn.UseVisualStyleBackColor = false;
            topAlignBtn.Click += topAlignBtn_Click;
            // 
            // pictureBox4
            // 
            resources.ApplyResources(pictureBox4, "pictureBox4");
            pictureBox4.Name = "pictureBox4";
            pictureBox4.TabStop = false;
            // 
            // justifyAlignBtn
            // 
            justifyAlignBtn.Active = false;
            justifyAlignBtn.ActiveColor = Color.FromArgb(224, 224, 224);
            justifyAlignBtn.ActiveFontColor = Color.Empty;
            justifyAlignBtn.BackColor = Color.FromArgb(241, 241, 241);
            resources.ApplyResources(justifyAlignBtn, "justifyAlignBtn");
            justifyAlignBtn.ForeColor = Color.WhiteSmoke;
            justifyAlignBtn.HoverColor = Color.Empty;
            justifyAlignBtn.HoverFontColor = Color.Empty;
            justifyAlignBtn.IsTextShown = false;
            justifyAlignBtn.AccessibleName = "Align Justify";
            justifyAlignBtn.Name = "justifyAlignBtn";
            justifyAlignBtn.NonActiveColor = Color.FromArgb(241, 241, 241);
            justifyAlignBtn.NonActiveFontColor = Color.Empty;
            justifyAlignBtn.UseVisualStyleBackColor = false;
            justifyAlignBtn.Click += justifyAlignBtn_Click;
            // 
            // rightAlignBtn
            // 
            rightAlignBtn.Active = false;
            rightAlignBtn.ActiveColor = Color.FromArgb(224, 224, 224);
            rightAlignBtn.ActiveFontColor = Color.Empty;
            rightAlignBtn.BackColor = Color.FromArgb(241, 241, 241);
            resources.ApplyResources(rightAlignBtn, "rightAlignBtn");
            rightAlignBtn.ForeColor = Color.WhiteSmoke;
            rightAlignBtn.HoverColor = Color.Empty;
            rightAlignBtn.HoverFontColor = Color.Empty;
            rightAlignBtn.IsTextShown = false;
            rightAlignBtn.AccessibleName = "Align Right";
            rightAlignBtn.Name = "rightAlignBtn";
            rightAlignBtn.NonActiveColor = Color.FromArgb(241, 241, 241);
            rightAlignBtn.NonActiveFontColor = Color.Empty;
            rightAlignBtn.UseVisualStyleBackColor = false;
            rightAlignBtn.Click += rightAlignBtn_Click;
            // 
            // centerAlignBtn
            // 
            centerAlignBtn.Active = false;
            centerAlignBtn.ActiveColor = Color.FromArgb(224, 224, 224);
            centerAlignBtn.ActiveFontColor = Color.Empty;
            centerAlignBtn.BackColor = Color.FromArgb(241, 241, 241);
            resources.ApplyResources(centerAlignBtn, "centerAlignBtn");
            centerAlignBtn.ForeColor = Color.WhiteSmoke;
            centerAlignBtn.HoverColor = Color.Empty;
            centerAlignBtn.HoverFontColor = Color.Empty;
            centerAlignBtn.IsTextShown = false;
            centerAlignBtn.AccessibleName = "Align Center";
            centerAlignBtn.Name = "centerAlignBtn";
            centerAlignBtn.NonActiveColor = Color.FromArgb(241, 241, 241);
            centerAlignBtn.NonActiveFontColor = Color.Empty;
            centerAlignBtn.UseVisualStyleBackColor = false;
            centerAlignBtn.Click += centerAlignBtn_Click;
            // 
            // leftAlignBtn
            // 
            leftAlignBtn.Active = false;
            leftAlignBtn.ActiveColor = Color.FromArgb(224, 224, 224);
            leftAlignBtn.ActiveFontColor = Color.Empty;
            leftAlignBtn.BackColor = Color.FromArgb(241, 241, 241);
            resources.ApplyResources(leftAlignBtn, "leftAlignBtn");
            leftAlignBtn.ForeColor = Color.WhiteSmoke;
            leftAlignBtn.HoverColor = Color.Empty;
            leftAlignBtn.HoverFontColor = Color.Empty;
            leftAlignBtn.IsTextShown = false;
            leftAlignBtn.AccessibleName = "Align Left";
            leftAlignBtn.Name = "leftAlignBtn";
            leftAlignBtn.NonActiveColor = Color.FromArgb(241, 241, 241);
            leftAlignBtn.NonActiveFontColor = Color.Empty;
            leftAlignBtn.UseVisualStyleBackColor = false;
            leftAlignBtn.Click += leftAlignBtn_Click;
            // 
            // pictureBox5
            // 
            resources.ApplyResources(pictureBox5, "pictureBox5");
            pictureBox5.Name = "pictureBox5";
            pictureBox5.TabStop = false;
            // 
            // colorPanel
            // 
            colorPanel.Controls.Add(foreColorBtn);
            colorPanel.Controls.Add(backColorBtn);
            resources.ApplyResources(colorPanel, "colorPanel");
            colorPanel.Name = "colorPanel";
            // 
            // foreColorBtn
            // 
            foreColorBtn.Active = false;
            foreColorBtn.ActiveColor = Color.Empty;
            foreColorBtn.ActiveFontColor = Color.Empty;
            foreColorBtn.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(foreColorBtn, "foreColorBtn");
            foreColorBtn.HoverColor = Color.FromArgb(216, 216, 216);
            foreColorBtn.HoverFontColor = Color.Empty;
            foreColorBtn.IsTextShown = false;
            foreColorBtn.AccessibleName = "Fore Color";
            foreColorBtn.Name = "foreColorBtn";
            foreColorBtn.NonActiveColor = Color.Empty;
            foreColorBtn.NonActiveFontColor = Color.Empty;
            foreColorBtn.PopUpPanel = null;
            foreColorBtn.ShowArrow = false;
            // 
            // backColorBtn
            // 
            backColorBtn.Active = false;
            backColorBtn.ActiveColor = Color.Empty;
            backColorBtn.ActiveFontColor = Color.Empty;
            backColorBtn.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(backColorBtn, "backColorBtn");
            backColorBtn.HoverColor = Color.FromArgb(216, 216, 216);
            backColorBtn.HoverFontColor = Color.Empty;
            backColorBtn.IsTextShown = false;
            backColorBtn.AccessibleName = "Back Color";
            backColorBtn.Name = "backColorBtn";
            backColorBtn.NonActiveColor = Color.Empty;
            backColorBtn.NonActiveFontColor = Color.Empty;
            backColorBtn.PopUpPanel = null;
            backColorBtn.ShowArrow = false;
            // 
            // pictureBox3
            // 
            resources.ApplyResources(pictureBox3, "pictureBox3");
            pictureBox3.Name = "pictureBox3";
            pictureBox3.TabStop = false;
            // 
            // underlineBtn
            // 
            underlineBtn.Active = false;
            underlineBtn.ActiveColor = Color.FromArgb(224, 224, 224);
            underlineBtn.ActiveFontColor = Color.Empty;
            underlineBtn.BackColor = Color.FromArgb(241, 241, 241);
            resources.ApplyResources(underlineBtn, "underlineBtn");
            underlineBtn.ForeColor = Color.WhiteSmoke;
            underlineBtn.HoverColor = Color.Empty;
            underlineBtn.HoverFontColor = Color.Empty;
            underlineBtn.IsTextShown = false;
            underlineBtn.AccessibleName = "Underline";
            underlineBtn.Name = "underlineBtn";
            underlineBtn.NonActiveColor = Color.FromArgb(241, 241, 241);
            underlineBtn.NonActiveFontColor = Color.Empty;
            underlineBtn.UseVisualStyleBackColor = false;
            underlineBtn.Click += underlineBtn_Click;
            // 
            // italicBtn
            // 
            italicBtn.Active = false;
            italicBtn.ActiveColor = Color.FromArgb(224, 224, 224);
            italicBtn.ActiveFontColor = Color.Empty;
            italicBtn.BackColor = Color.FromArgb(241, 241, 241);
            resources.ApplyResources(italicBtn, "italicBtn");
            italicBtn.ForeColor = Color.WhiteSmoke;
            italicBtn.HoverColor = Color.Empty;
            italicBtn.HoverFontColor = Color.Empty;
            italicBtn.IsTextShown = false;
            italicBtn.AccessibleName = "Italic";
            italicBtn.Name = "italicBtn";
            italicBtn.NonActiveColor = Color.FromArgb(241, 241, 241);
            italicBtn.NonActiveFontColor = Color.Empty;
            italicBtn.UseVisualStyleBackColor = false;
            italicBtn.Click += italicBtn_Click;
            // 
            // boldBtn
            // 
            boldBtn.Active = false;
            boldBtn.ActiveColor = Color.FromArgb(224, 224, 224);
            boldBtn.ActiveFontColor = Color.Empty;
            boldBtn.BackColor = Color.FromArgb(241, 241, 241);
            resources.ApplyResources(boldBtn, "boldBtn");
            boldBtn.ForeColor = Color.WhiteSmoke;
            boldBtn.HoverColor = Color.Empty;
            boldBtn.HoverFontColor = Color.Empty;
            boldBtn.IsTextShown = false;
            boldBtn.AccessibleName = "Bold";
            boldBtn.Name = "boldBtn";
            boldBtn.NonActiveColor = Color.FromArgb(241, 241, 241);
            boldBtn.NonActiveFontColor = Color.Empty;
            boldBtn.UseVisualStyleBackColor = false;
            boldBtn.Click += boldBtn_Click;
            // 
            // pictureBox2
            // 
            resources.ApplyResources(pictureBox2, "pictureBox2");
            pictureBox2.Name = "pictureBox2";
            pictureBox2.TabStop = false;
            // 
            // fontPanel
            // 
            fontPanel.Controls.Add(fontSizeComboBox);
            fontPanel.Controls.Add(fontComboBox);
            fontPanel.Controls.Add(styleNameComboBox);
            resources.ApplyResources(fontPanel, "fontPanel");
            fontPanel.Name = "fontPanel";
            // 
            // fontSizeComboBox
            // 
            fontSizeComboBox.HoverItemBackColor = Color.FromArgb(216, 216, 216);
            fontSizeComboBox.ListMaxHeight = 360;
            fontSizeComboBox.ListWidth = 80;
            resources.ApplyResources(fontSizeComboBox, "fontSizeComboBox");
            fontSizeComboBox.AccessibleName = "Font Sizes";
            fontSizeComboBox.Name = "fontSizeComboBox";
            fontSizeComboBox.SelectedIndex = -1;
            fontSizeComboBox.SelectedItem = null;
            fontSizeComboBox.SelectedItemBackColor = Color.FromArgb(175, 175, 175);
            fontSizeComboBox.TooltipText = null;
            fontSizeComboBox.BackColor = Color.FromArgb(241, 241, 241);
            fontSizeComboBox.SelectedItemChanged += fontSizeComboBox_SelectionChangeCommitted;
            // 
            // fontComboBox
            // 
            resources.ApplyResources(fontComboBox, "fontComboBox");
            fontComboBox.ListMaxHeight = 360;
            fontComboBox.ListWidth = 250;
            fontComboBox.BackColor = Color.FromArgb(241, 241, 241);
            fontComboBox.AccessibleName = "Font Names";
            fontComboBox.Name = "fontComboBox";
            fontComboBox.SelectedIndex = -1;
            fontComboBox.SelectedItem = null;
            fontComboBox.TooltipText = null;
            fontComboBox.SelectedItemChanged += OnFontSelected;
            // 
            // styleNameComboBox
            // 
            styleNameComboBox.HoverItemBackColor = Color.FromArgb(216, 216, 216);
            styleNameComboBox.ListMaxHeight = 360;
            styleNameComboBox.ListWidth = 250;
            resources.ApplyResources(styleNameComboBox, "styleNameComboBox");
            styleNameComboBox.AccessibleName = "Font Sizes";
            styleNameComboBox.Name = "styleNameComboBox";
            styleNameComboBox.SelectedIndex = -1;
            styleNameComboBox.SelectedItem = null;
            styleNameComboBox.SelectedItemBackColor = Color.FromArgb(175, 175, 175);
            styleNameComboBox.TooltipText = null;
            styleNameComboBox.BackColor = Color.FromArgb(241, 241, 241);
            styleNameComboBox.SelectedItemChanged += styleNameComboBox_SelectionChangeCommitted;
            styleNameComboBox.Size = new Size(161, 40);
            styleNameComboBox.Dock = DockStyle.Left;
            // 
            // pictureBox1
            // 
            resources.ApplyResources(pictureBox1, "pictureBox1");
            pictureBox1.Name = "pictureBox1";
            pictureBox1.TabStop = false;
            // 
            // deleteBtn
            // 
            deleteBtn.Active = false;
            deleteBtn.ActiveColor = Color.Empty;
            deleteBtn.ActiveFontColor = Color.Empty;
            resources.ApplyResources(deleteBtn, "deleteBtn");
            deleteBtn.ForeColor = Color.WhiteSmoke;
            deleteBtn.HoverColor = Color.Empty;
            deleteBtn.HoverFontColor = Color.Empty;
            deleteBtn.IsTextShown = false;
            deleteBtn.AccessibleName = "Delete";
            deleteBtn.Name = "deleteBtn";
            deleteBtn.NonActiveColor = Color.Empty;
            deleteBtn.NonActiveFontColor = Color.Empty;
            deleteBtn.UseVisualStyleBackColor = false;
            deleteBtn.Click += deleteBtn_Click;
            // 
            // pasteBtn
            // 
            pasteBtn.Active = false;
            pasteBtn.ActiveColor = Color.Empty;
            pasteBtn.ActiveFontColor = Color.Empty;
            resources.ApplyResources(pasteBtn, "pasteBtn");
            pasteBtn.ForeColor = Color.WhiteSmoke;
            pasteBtn.HoverColor = Color.Empty;
            pasteBtn.HoverFontColor = Color.Empty;
            pasteBtn.IsTextShown = false;
            pasteBtn.AccessibleName = "Paste";
            pasteBtn.Name = "pasteBtn";
            pasteBtn.NonActiveColor = Color.Empty;
            pasteBtn.NonActiveFontColor = Color.Empty;
            pasteBtn.UseVisualStyleBackColor = false;
            pasteBtn.Click += pasteBtn_Click;
            // 
            // copyBtn
            // 
            copyBtn.Active = false;
            copyBtn.ActiveColor = Color.Empty;
            copyBtn.ActiveFontColor = Color.Empty;
            resources.ApplyResources(copyBtn, "copyBtn");
            copyBtn.ForeColor = Color.WhiteSmoke;
            copyBtn.HoverColor = Color.Empty;
            copyBtn.HoverFontColor = Color.Empty;
            copyBtn.IsTextShown = false;
            copyBtn.AccessibleName = "Copy";
            copyBtn.Name = "copyBtn";
            copyBtn.NonActiveColor = Color.Empty;
            copyBtn.NonActiveFontColor = Color.Empty;
            copyBtn.UseVisualStyleBackColor = false;
            copyBtn.Click += copyBtn_Click;
            // 
            // cutBtn
            // 
            cutBtn.Active = false;
            cutBtn.ActiveColor = Color.Empty;
            cutBtn.ActiveFontColor = Color.Empty;
            resources.ApplyResources(cutBtn, "cutBtn");
            cutBtn.ForeColor = Color.WhiteSmoke;
            cutBtn.HoverColor = Color.Empty;
            cutBtn.HoverFontColor = Color.Empty;
            cutBtn.IsTextShown = false;
            cutBtn.AccessibleName = "Cut";
            cutBtn.Name = "cutBtn";
            cutBtn.NonActiveColor = Color.Empty;
            cutBtn.NonActiveFontColor = Color.Empty;
            cutBtn.UseVisualStyleBackColor = false;
            cutBtn.Click += cutBtn_Click;
            // 
            // mainPanel
            // 
            mainPanel.BackColor = Color.FromArgb(241, 241, 241);
            mainPanel.Controls.Add(homePanel);
            mainPanel.Controls.Add(reportPanel);
            mainPanel.Controls.Add(rtbPanel);
            mainPanel.Controls.Add(layoutPanel);
            resources.ApplyResources(mainPanel, "mainPanel");
            mainPanel.Name = "mainPanel";
            // 
            // rtbPanel
            // 
            rtbPanel.Controls.Add(decreaseIndentBtn);
            rtbPanel.Controls.Add(increaseIndentBtn);
            rtbPanel.Controls.Add(bulletsBtn);
            resources.ApplyResources(rtbPanel, "rtbPanel");
            rtbPanel.Name = "rtbPanel";
            // 
            // alignmentPanel
            // 
            alignmentPanel.Controls.Add(verticalSpacingDDBtn);
            alignmentPanel.Controls.Add(horizontalSpacingDDBtn);
            alignmentPanel.Controls.Add(correlateSizeDDBtn);
            alignmentPanel.Controls.Add(verticalAlignmentDDBtn);
            alignmentPanel.Controls.Add(horizontalAlignmentDDBtn);
            alignmentPanel.Controls.Add(pictureBox7);
            alignmentPanel.Controls.Add(sendToBackBtn);
            alignmentPanel.Controls.Add(bringToFrontBtn);
            alignmentPanel.Controls.Add(pictureBox6);
            alignmentPanel.Controls.Add(sizeToGridBtn);
            alignmentPanel.Controls.Add(alignToGridBtn);
            alignmentPanel.Dock = DockStyle.Fill;
            resources.ApplyResources(alignmentPanel, "alignmentPanel");
            alignmentPanel.Name = "alignmentPanel";
            alignmentPanel.AutoScroll = false;
            alignmentPanel.HorizontalScroll.Maximum = 0;
            alignmentPanel.HorizontalScroll.Visible = false;
            alignmentPanel.VerticalScroll.Maximum = 0;
            alignmentPanel.VerticalScroll.Visible = false;
            alignmentPanel.AutoScroll = true;
            // 
            // reportPanel
            // 
            reportPanel.Controls.Add(reportPanelScrollbar);
            reportPanel.Controls.Add(reportInnerPanel);
            resources.ApplyResources(reportPanel, "reportPanel");
            reportPanel.Name = "reportPanel";
            // 
            // reportInnerPanel
            // 
            reportInnerPanel.Controls.Add(masterDDBtn);
            reportInnerPanel.Controls.Add(stylesheetEditorBtn);
            reportInnerPanel.Controls.Add(reportPropertiesBtn);
            reportInnerPanel.Controls.Add(embeddedImagesBtn);
            reportInnerPanel.Controls.Add(reportParametersBtn);
            reportInnerPanel.Controls.Add(addFooterBtn);
            reportInnerPanel.Controls.Add(addHeaderBtn);
            reportInnerPanel.Name = "reportInnerPanel";
            reportInnerPanel.Location = new Point(0, 0);
            reportInnerPanel.Dock = DockStyle.Fill;
            reportInnerPanel.Size = new Size(1300, 40);
            reportInnerPanel.AutoScroll = false;
            reportInnerPanel.HorizontalScroll.Maximum = 0;
            reportInnerPanel.HorizontalScroll.Visible = false;
            reportInnerPanel.VerticalScroll.Maximum = 0;
            reportInnerPanel.VerticalScroll.Visible = false;
            reportInnerPanel.AutoScroll = true;
            // 
            // reportPanelScrollbar
            // 
            reportPanelScrollbar.BackColor = Color.FromArgb(241, 241, 241);
            resources.ApplyResources(reportPanelScrollbar, "reportPanelScrollbar");
            reportPanelScrollbar.ThumbColor = Color.FromArgb(190, 190, 190);
            reportPanelScrollbar.ThumbHeight = 5;
            reportPanelScrollbar.Name = "reportPanelScrollbar";
            reportPanelScrollbar.Dock = DockStyle.Bottom;
            reportPanelScrollbar.Location = new Point(0, 40);
            reportPanelScrollbar.Size = new Size(1300, 0);
            // 
            // stylesheetEditorBtn
            // 
            stylesheetEditorBtn.Active = false;
            stylesheetEditorBtn.ActiveColor = Color.Empty;
            stylesheetEditorBtn.ActiveFontColor = Color.Empty;
            resources.ApplyResources(stylesheetEditorBtn, "stylesheetEditorBtn");
            stylesheetEditorBtn.HoverColor = Color.FromArgb(224, 224, 224);
            stylesheetEditorBtn.HoverFontColor = Color.Empty;
            stylesheetEditorBtn.IsTextShown = true;
            stylesheetEditorBtn.Name = "stylesheetEditorBtn";
            stylesheetEditorBtn.NonActiveColor = Color.Empty;
            stylesheetEditorBtn.NonActiveFontColor = Color.Empty;
            toolTip.SetToolTip(stylesheetEditorBtn, resources.GetString("stylesheetEditorBtn.ToolTip"));
            stylesheetEditorBtn.Click += OpenStylesheetEditor;
            // 
            // reportPropertiesBtn
            // 
            reportPropertiesBtn.Active = false;
            reportPropertiesBtn.ActiveColor = Color.Empty;
            reportPropertiesBtn.ActiveFontColor = Color.Empty;
            resources.ApplyResources(reportPropertiesBtn, "reportPropertiesBtn");
            reportPropertiesBtn.HoverColor = Color.FromArgb(224, 224, 224);
            reportPropertiesBtn.HoverFontColor = Color.Empty;
            reportPropertiesBtn.IsTextShown = true;
            reportPropertiesBtn.Name = "reportPropertiesBtn";
            reportPropertiesBtn.NonActiveColor = Color.Empty;
            reportPropertiesBtn.NonActiveFontColor = Color.Empty;
            toolTip.SetToolTip(reportPropertiesBtn, resources.GetString("reportPropertiesBtn.ToolTip"));
            reportPropertiesBtn.Click += OpenReportPropertiesWindow;
            // 
            // embeddedImagesBtn
            // 
            embeddedImagesBtn.Active = false;
            embeddedImagesBtn.ActiveColor = Color.Empty;
            embeddedImagesBtn.ActiveFontColor = Color.Empty;
            resources.ApplyResources(embeddedImagesBtn, "embeddedImagesBtn");
            embeddedImagesBtn.HoverColor = Color.FromArgb(224, 224, 224);
            embeddedImagesBtn.HoverFontColor = Color.Empty;
            embeddedImagesBtn.IsTextShown = true;
            embeddedImagesBtn.Name = "embeddedImagesBtn";
            embeddedImagesBtn.NonActiveColor = Color.Empty;
            embeddedImagesBtn.NonActiveFontColor = Color.Empty;
            toolTip.SetToolTip(embeddedImagesBtn, resources.GetString("embeddedImagesBtn.ToolTip"));
            embeddedImagesBtn.Click += OpenEmdeddedImagesCollection;
            // 
            // reportParametersBtn
            // 
            reportParametersBtn.Active = false;
            reportParametersBtn.ActiveColor = Color.Empty;
            reportParametersBtn.ActiveFontColor = Color.Empty;
            resources.ApplyResources(reportParametersBtn, "reportParametersBtn");
            reportParametersBtn.HoverColor = Color.FromArgb(224, 224, 224);
            reportParametersBtn.HoverFontColor = Color.Empty;
            reportParametersBtn.IsTextShown = true;
            reportParametersBtn.Name = "reportParametersBtn";
            reportParametersBtn.NonActiveColor = Color.Empty;
            reportParametersBtn.NonActiveFontColor = Color.Empty;
            toolTip.SetToolTip(reportParametersBtn, resources.GetString("reportParametersBtn.ToolTip"));
            reportParametersBtn.Click += OpenReportParametersWindow;
            // 
            // addFooterBtn
            // 
            addFooterBtn.Active = false;
            addFooterBtn.ActiveColor = Color.Empty;
            addFooterBtn.ActiveFontColor = Color.Black;
            addFooterBtn.ActiveImage = null;
            addFooterBtn.ActiveText = null;
            resources.ApplyResources(addFooterBtn, "addFooterBtn");
            addFooterBtn.ForeColor = Color.Black;
            addFooterBtn.HoverColor = Color.Empty;
            addFooterBtn.HoverFontColor = Color.Empty;
            addFooterBtn.InActiveImage = null;
            addFooterBtn.InActiveText = null;
            addFooterBtn.IsTextShown = true;
            addFooterBtn.Name = "addFooterBtn";
            addFooterBtn.NonActiveColor = Color.Empty;
            addFooterBtn.NonActiveFontColor = Color.Black;
            addFooterBtn.UseVisualStyleBackColor = false;
            addFooterBtn.Click += addFooterBtn_Click;
            // 
            // addHeaderBtn
            // 
            addHeaderBtn.Active = false;
            addHeaderBtn.ActiveColor = Color.Empty;
            addHeaderBtn.ActiveFontColor = Color.Black;
            addHeaderBtn.ActiveImage = null;
            addHeaderBtn.ActiveText = null;
            resources.ApplyResources(addHeaderBtn, "addHeaderBtn");
            addHeaderBtn.ForeColor = Color.Black;
            addHeaderBtn.HoverColor = Color.Empty;
            addHeaderBtn.HoverFontColor = Color.Empty;
            addHeaderBtn.InActiveImage = null;
            addHeaderBtn.InActiveText = null;
            addHeaderBtn.IsTextShown = true;
            addHeaderBtn.Name = "addHeaderBtn";
            addHeaderBtn.NonActiveColor = Color.Empty;
            addHeaderBtn.NonActiveFontColor = Color.Black;
            addHeaderBtn.UseVisualStyleBackColor = false;
            addHeaderBtn.Click += addHeaderBtn_Click;
            // 
            // masterDDBtn
            // 
            masterDDBtn.Active = false;
            masterDDBtn.ActiveColor = Color.Empty;
            masterDDBtn.ActiveFontColor = Color.Empty;
            resources.ApplyResources(masterDDBtn, "masterDDBtn");
            masterDDBtn.HoverColor = Color.FromArgb(224, 224, 224);
            masterDDBtn.HoverFontColor = Color.Empty;
            masterDDBtn.IsTextShown = true;
            masterDDBtn.Name = "masterDDBtn";
            masterDDBtn.NonActiveColor = Color.Empty;
            masterDDBtn.NonActiveFontColor = Color.Empty;
            masterDDBtn.ShowArrow = true;
            masterDDBtn.TextAlign = ContentAlignment.MiddleLeft;
            toolTip.SetToolTip(masterDDBtn, resources.GetString("masterDDBtn.ToolTip"));
            // 
            // pictureBox6
            // 
            resources.ApplyResources(pictureBox6, "pictureBox6");
            pictureBox6.Name = "pictureBox6";
            pictureBox6.TabStop = false;
            // 
            // pictureBox7
            // 
            resources.ApplyResources(pictureBox7, "pictureBox7");
            pictureBox7.Name = "pictureBox7";
            pictureBox7.TabStop = false;
            // 
            // alignToGridBtn
            // 
            alignToGridBtn.Active = false;
            alignToGridBtn.blockClick = true;
            alignToGridBtn.ActiveColor = Color.FromArgb(241, 241, 241);
            alignToGridBtn.ActiveFontColor = Color.Empty;
            alignToGridBtn.BackColor = Color.FromArgb(241, 241, 241);
            resources.ApplyResources(alignToGridBtn, "alignToGridBtn");
            alignToGridBtn.ForeColor = Color.WhiteSmoke;
            alignToGridBtn.HoverColor = Color.FromArgb(224, 224, 224);
            alignToGridBtn.HoverFontColor = Color.Empty;
            alignToGridBtn.IsTextShown = false;
            alignToGridBtn.AccessibleName = "Align to Grid";
            alignToGridBtn.Name = "alignToGridBtn";
            alignToGridBtn.NonActiveColor = Color.FromArgb(241, 241, 241);
            alignToGridBtn.NonActiveFontColor = Color.Empty;
            toolTip.SetToolTip(alignToGridBtn, resources.GetString("alignToGridBtn.ToolTip"));
            alignToGridBtn.UseVisualStyleBackColor = false;
            alignToGridBtn.Click += AlignItemToGrid;
            // 
            // sizeToGridBtn
            // 
            sizeToGridBtn.Active = false;
            sizeToGridBtn.blockClick = true;
            sizeToGridBtn.ActiveColor = Color.FromArgb(241, 241, 241);
            sizeToGridBtn.ActiveFontColor = Color.Empty;
            sizeToGridBtn.BackColor = Color.FromArgb(241, 241, 241);
            resources.ApplyResources(sizeToGridBtn, "sizeToGridBtn");
            sizeToGridBtn.ForeColor = Color.WhiteSmoke;
            sizeToGridBtn.HoverColor = Color.FromArgb(224, 224, 224);
            sizeToGridBtn.HoverFontColor = Color.Empty;
            sizeToGridBtn.IsTextShown = false;
            sizeToGridBtn.AccessibleName = "Size to Grid";
            sizeToGridBtn.Name = "sizeToGridBtn";
            sizeToGridBtn.NonActiveColor = Color.FromArgb(241, 241, 241);
            sizeToGridBtn.NonActiveFontColor = Color.Empty;
            toolTip.SetToolTip(sizeToGridBtn, resources.GetString("sizeToGridBtn.ToolTip"));
            sizeToGridBtn.UseVisualStyleBackColor = false;
            sizeToGridBtn.Click += SizeItemToGrid;
            // 
            // bulletsBtn
            // 
            bulletsBtn.Active = false;
            bulletsBtn.blockClick = true;
            bulletsBtn.ActiveColor = Color.FromArgb(241, 241, 241);
            bulletsBtn.ActiveFontColor = Color.Empty;
            bulletsBtn.BackColor = Color.FromArgb(241, 241, 241);
            bulletsBtn.ForeColor = Color.WhiteSmoke;
            bulletsBtn.HoverColor = Color.FromArgb(224, 224, 224);
            bulletsBtn.HoverFontColor = Color.Empty;
            bulletsBtn.IsTextShown = false;
            bulletsBtn.NonActiveColor = Color.FromArgb(241, 241, 241);
            bulletsBtn.NonActiveFontColor = Color.Empty;
            resources.ApplyResources(bulletsBtn, "bulletsBtn");
            bulletsBtn.AccessibleName = "Bullets";
            bulletsBtn.Name = "bulletsBtn";
            toolTip.SetToolTip(bulletsBtn, resources.GetString("bulletsBtn.ToolTip"));
            bulletsBtn.UseVisualStyleBackColor = false;
            bulletsBtn.Click += InsertBulletsToRTB;
            // 
            // increaseIndentBtn
            // 
            increaseIndentBtn.Active = false;
            increaseIndentBtn.blockClick = true;
            increaseIndentBtn.ActiveColor = Color.FromArgb(241, 241, 241);
            increaseIndentBtn.ActiveFontColor = Color.Empty;
            increaseIndentBtn.BackColor = Color.FromArgb(241, 241, 241);
            increaseIndentBtn.ForeColor = Color.WhiteSmoke;
            increaseIndentBtn.HoverColor = Color.FromArgb(224, 224, 224);
            increaseIndentBtn.HoverFontColor = Color.Empty;
            increaseIndentBtn.IsTextShown = false;
            increaseIndentBtn.NonActiveColor = Color.FromArgb(241, 241, 241);
            increaseIndentBtn.NonActiveFontColor = Color.Empty;
            resources.ApplyResources(increaseIndentBtn, "increaseIndentBtn");
            increaseIndentBtn.AccessibleName = "Increase Indent";
            increaseIndentBtn.Name = "increaseIndentBtn";
            toolTip.SetToolTip(increaseIndentBtn, resources.GetString("increaseIndentBtn.ToolTip"));
            increaseIndentBtn.UseVisualStyleBackColor = false;
            increaseIndentBtn.Click += IncreaseIndentRTB;
            // 
            // decreaseIndentBtn
            // 
            decreaseIndentBtn.Active = false;
            decreaseIndentBtn.blockClick = true;
            decreaseIndentBtn.ActiveColor = Color.FromArgb(241, 241, 241);
            decreaseIndentBtn.ActiveFontColor = Color.Empty;
            decreaseIndentBtn.BackColor = Color.FromArgb(241, 241, 241);
            decreaseIndentBtn.ForeColor = Color.WhiteSmoke;
            decreaseIndentBtn.HoverColor = Color.FromArgb(224, 224, 224);
            decreaseIndentBtn.HoverFontColor = Color.Empty;
            decreaseIndentBtn.IsTextShown = false;
            decreaseIndentBtn.NonActiveColor = Color.FromArgb(241, 241, 241);
            decreaseIndentBtn.NonActiveFontColor = Color.Empty;
            resources.ApplyResources(decreaseIndentBtn, "decreaseIndentBtn");
            decreaseIndentBtn.AccessibleName = "Decrease Indent";
            decreaseIndentBtn.Name = "decreaseIndentBtn";
            toolTip.SetToolTip(decreaseIndentBtn, resources.GetString("decreaseIndentBtn.ToolTip"));
            decreaseIndentBtn.UseVisualStyleBackColor = false;
            decreaseIndentBtn.Click += DecreaseIndentRTB;
            // 
            // horizontalAlignmentDDBtn
            // 
            resources.ApplyResources(horizontalAlignmentDDBtn, "horizontalAlignmentDDBtn");
            horizontalAlignmentDDBtn.Name = "horizontalAlignmentDDBtn";
            horizontalAlignmentDDBtn.Size = new Size(170, 40);
            horizontalAlignmentDDBtn.BackColor = Color.FromArgb(241, 241, 241);
            horizontalAlignmentDDBtn.HoverColor = Color.FromArgb(224, 224, 224);
            horizontalAlignmentDDBtn.ShowArrow = true;
            horizontalAlignmentDDBtn.Dock = DockStyle.Left;
            horizontalAlignmentDDBtn.TextImageRelation = TextImageRelation.ImageBeforeText;
            toolTip.SetToolTip(horizontalAlignmentDDBtn, resources.GetString("horizontalAlignmentDDBtn.ToolTip"));
            // 
            // verticalAlignmentDDBtn
            // 
            resources.ApplyResources(verticalAlignmentDDBtn, "verticalAlignmentDDBtn");
            verticalAlignmentDDBtn.Name = "verticalAlignmentDDBtn";
            verticalAlignmentDDBtn.Size = new Size(150, 40);
            verticalAlignmentDDBtn.BackColor = Color.FromArgb(241, 241, 241);
            verticalAlignmentDDBtn.HoverColor = Color.FromArgb(224, 224, 224);
            verticalAlignmentDDBtn.ShowArrow = true;
            verticalAlignmentDDBtn.Dock = DockStyle.Left;
            verticalAlignmentDDBtn.TextImageRelation = TextImageRelation.ImageBeforeText;
            toolTip.SetToolTip(verticalAlignmentDDBtn, resources.GetString("verticalAlignmentDDBtn.ToolTip"));
            // 
            // correlateSizeDDBtn
            // 
            resources.ApplyResources(correlateSizeDDBtn, "correlateSizeDDBtn");
            correlateSizeDDBtn.Name = "correlateSizeDDBtn";
            correlateSizeDDBtn.Size = new Size(200, 40);
            correlateSizeDDBtn.BackColor = Color.FromArgb(241, 241, 241);
            correlateSizeDDBtn.HoverColor = Color.FromArgb(224, 224, 224);
            correlateSizeDDBtn.ShowArrow = true;
            correlateSizeDDBtn.Dock = DockStyle.Left;
            correlateSizeDDBtn.TextImageRelation = TextImageRelation.ImageBeforeText;
            toolTip.SetToolTip(correlateSizeDDBtn, resources.GetString("correlateSizeDDBtn.ToolTip"));
            // 
            // horizontalSpacingDDBtn
            // 
            resources.ApplyResources(horizontalSpacingDDBtn, "horizontalSpacingDDBtn");
            horizontalSpacingDDBtn.Name = "horizontalSpacingDDBtn";
            horizontalSpacingDDBtn.Size = new Size(180, 40);
            horizontalSpacingDDBtn.BackColor = Color.FromArgb(241, 241, 241);
            horizontalSpacingDDBtn.HoverColor = Color.FromArgb(224, 224, 224);
            horizontalSpacingDDBtn.ShowArrow = true;
            horizontalSpacingDDBtn.Dock = DockStyle.Left;
            horizontalSpacingDDBtn.TextImageRelation = TextImageRelation.ImageBeforeText;
            toolTip.SetToolTip(horizontalSpacingDDBtn, resources.GetString("horizontalSpacingDDBtn.ToolTip"));
            // 
            // verticalSpacingDDBtn
            // 
            resources.ApplyResources(verticalSpacingDDBtn, "verticalSpacingDDBtn");
            verticalSpacingDDBtn.Name = "verticalSpacingDDBtn";
            verticalSpacingDDBtn.Size = new Size(160, 40);
            verticalSpacingDDBtn.BackColor = Color.FromArgb(241, 241, 241);
            verticalSpacingDDBtn.HoverColor = Color.FromArgb(224, 224, 224);
            verticalSpacingDDBtn.ShowArrow = true;
            verticalSpacingDDBtn.Dock = DockStyle.Left;
            verticalSpacingDDBtn.TextImageRelation = TextImageRelation.ImageBeforeText;
            toolTip.SetToolTip(verticalSpacingDDBtn, resources.GetString("verticalSpacingDDBtn.ToolTip"));
            // 
            // layoutPanelScrollbar
            // 
            layoutPanelScrollbar.BackColor = Color.FromArgb(241, 241, 241);
            resources.ApplyResources(layoutPanelScrollbar, "layoutPanelScrollbar");
            layoutPanelScrollbar.ThumbColor = Color.FromArgb(190, 190, 190);
            layoutPanelScrollbar.ThumbHeight = 5;
            // 
            // layoutPanel
            // 
            layoutPanel.BackColor = Color.FromArgb(241, 241, 241);
            resources.ApplyResources(layoutPanel, "layoutPanel");
            layoutPanel.Controls.Add(layoutPanelScrollbar);
            layoutPanel.Controls.Add(alignmentPanel);
            layoutPanel.Margin = new Padding(0, 0, 0, 0);
            // 
            // FlatRibbonContainer
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(mainPanel);
            Name = "FlatRibbonContainer";
            homePanel.ResumeLayout(false);
            scrollablePanel.ResumeLayout(false);
            scrollablePanel.PerformLayout();
            ((ISupportInitialize)pictureBox6).EndInit();
            ((ISupportInitialize)pictureBox4).EndInit();
            ((ISupportInitialize)pictureBox5).EndInit();
            colorPanel.ResumeLayout(false);
            ((ISupportInitialize)pictureBox3).EndInit();
            ((ISupportInitialize)pictureBox2).EndInit();
            fontPanel.ResumeLayout(false);
            ((ISupportInitialize)pictureBox1).EndInit();
            mainPanel.ResumeLayout(false);
            rtbPanel.ResumeLayout(false);
            reportPanel.ResumeLayout(false);
            alignmentPanel.ResumeLayout(false);
            ((ISupportInitialize)pictureBox7).EndInit();
            ResumeLayout(false);
        }

        /// <summary>
        /// A pop-up list of buttons stacked one under another. A 1-pixel border in the outer
        /// BackColor surrounds an inner panel, and the pop-up's height grows with each button
        /// added.
        /// </summary>
        private class DropDownPanel : PopUpPanel
        {
            /// <summary>
            /// The drop-down that owns this pop-up. Each entry's click hides the pop-up through it.
            /// </summary>
            private DropDownButton _ddButton;
            /// <summary>
            /// Size of each entry. Its width fixes the pop-up width and its height is added once
            /// per entry.
            /// </summary>
            private Size _buttonSize;

            /// <summary>
            /// Holds the entry buttons. DropDownButtonEnabling enumerates its Controls to refresh
            /// each entry and the owning drop-down.
            /// </summary>
            internal Panel InnerPanel { get; }

            /// <summary>
            /// Uses 100x40 entries when no size is given.
            /// </summary>
            public DropDownPanel(DropDownButton dropDownButton) : this(dropDownButton, new Size(100, 40))
            {
            }

            public DropDownPanel(DropDownButton dropDownButton, Size buttonSize)
            {
                _buttonSize = buttonSize;
                _ddButton = dropDownButton;
                BackColor = Color.FromArgb(224, 224, 224);
                // Starts at entry width + 2 by 12: the inner panel at (1,1) is 10 high, leaving a
                // 1-pixel border on each side.
                base.Size = new Size(_buttonSize.Width + 2, 12);

                InnerPanel = new Panel();
                InnerPanel.Location = new Point(1, 1);
                InnerPanel.Size = new Size(_buttonSize.Width, 10);
                InnerPanel.BackColor = Color.FromArgb(241, 241, 241);
                // Anchored on all four sides, so the inner panel grows along with the outer height
                // that AddButton increases.
                InnerPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                base.Controls.Add(InnerPanel);
            }

            /// <summary>
            /// Adds an entry and returns it so the caller can set its Tag. Each entry runs the
            /// given action and then closes the pop-up.
            /// </summary>
            public Button AddButton(Image image, string text, Action action)
            {
                var button = new HoverButton();
                button.Image = image;
                button.Text = text;
                button.TextImageRelation = TextImageRelation.ImageBeforeText;
                // The first entry is placed at y = 0, the second at y = 40 and the third at y = 80
                // for 40-pixel entries. Dock Top then lets layout stack them.
                button.Location = new Point(0, InnerPanel.Controls.Count * _buttonSize.Height);
                button.HoverColor = Color.FromArgb(216, 216, 216);
                button.BackColor = Color.FromArgb(241, 241, 241);
                button.ForeColor = Color.Black;
                button.ImageAlign = ContentAlignment.MiddleLeft;
                button.TextAlign = ContentAlignment.MiddleLeft;

                // The first entry replaces the empty height of 12 with entry height + 2 (42 for
                // 40-pixel entries). Each later entry adds one more entry height: 82, then 122,
                // then 162.
                if (InnerPanel.Controls.Count == 0)
                    base.Height = _buttonSize.Height + 2;
                else
                    base.Height += _buttonSize.Height;

                button.Size = _buttonSize;
                button.Dock = DockStyle.Top;
                // The action runs before the pop-up closes. If the action throws, HidePopUp is not
                // reached.
                button.Click += (sender, e) =>
                {
                    action.Invoke();
                    _ddButton.HidePopUp();
                };
                InnerPanel.Controls.Add(button);

                return button;
            }
        }
    }
}
