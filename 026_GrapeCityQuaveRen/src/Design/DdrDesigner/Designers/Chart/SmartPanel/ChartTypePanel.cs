/*
 * Builds one section of a chart-type gallery: a title strip with a caption above a panel of image
 * buttons that wrap into rows. A builder object decides which header and which button panel are
 * made, and ChartTypePanel owns both and stacks them in OnLayout. Selection state is not kept
 * here: ChartType and ChartSubtype are forwarded from each button through its subtype panel and
 * this panel to the gallery panel passed in. UpdateSelectedItem works in the other direction and
 * marks the button that matches a given type and subtype. Button panels recompute their height
 * whenever their bounds change, and they reuse buttons they already hold instead of adding new
 * ones.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;
using static GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.ChartGalleryInfo;
using DdrResources = GrapeCity.QuaveRen.Design.Resources.Ddr.Resources;
using Image = System.Drawing.Image;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart.SmartPanel
{
    /// <summary>
    /// Container for a header and a subtype panel. OnLayout stacks the two and sets this panel's
    /// height to the bottom of the subtype panel.
    /// </summary>
    internal sealed class ChartTypePanel : Panel, Services.UI.DesignerActionUI.Controls.IPanelEx
    {
        /// <summary>
        /// Gallery panel that holds the real selection. The ChartType and ChartSubtype properties
        /// below read and write it, so no copy of the selection is kept in this class.
        /// </summary>
        private readonly BaseChartGalleryPanel _parent;
        private BaseChartGalleryItemsHeader _header;
        private BaseChartGallerySubtypePanel _subtypePanel;
        /// <summary>
        /// Chart types shown in this section. The array is passed unchanged to the builder, and the
        /// advanced header reads only its first element.
        /// </summary>
        private readonly ChartType[] _assignedChartTypes;

        /// <summary>
        /// Both fields are assigned before InitializeComponent because the builder calls there
        /// receive _assignedChartTypes and this panel as their parent.
        /// </summary>
        public ChartTypePanel(BaseChartGalleryPanel parent, ChartType[] chartTypes, ChartSubtype[] selectedSubtypes, BaseSubtypePanelBuilder builder)
        {
            _parent = parent;
            _assignedChartTypes = chartTypes;
            InitializeComponent(builder, selectedSubtypes);
        }

        /// <summary>
        /// The header and subtype panel are created before SuspendLayout. The subtype panel lays
        /// out its buttons in its own constructor, using this panel's ClientSize width at that
        /// moment. The height set at the end is only a starting value, because OnLayout replaces
        /// Height with the bottom of the subtype panel.
        /// </summary>
        private void InitializeComponent(BaseSubtypePanelBuilder builder, ChartSubtype[] selectedSubtypes)
        {
            _header = builder.BuildHeader(this, _assignedChartTypes);
            _subtypePanel = builder.BuildSubtypePanel(this, _assignedChartTypes, selectedSubtypes);
            SuspendLayout();
            // 
            // _header
            // 
            _header.TabStop = false;
            // 
            // _subtypePanel
            // 
            _subtypePanel.TabStop = false;
            // 
            // ChartTypePanel
            // 
            Controls.Add(_header);
            Controls.Add(_subtypePanel);
            ResumeLayout(false);
            Size = new Size(ClientSize.Width, BaseChartGalleryPanel.ChartTypePanelHeight);
            BackColor = BaseChartGalleryPanel.ControlRendering.Colors.Window;
        }

        /// <summary>
        /// Forwards straight to the gallery panel, so every section sharing that gallery sees the
        /// same subtype.
        /// </summary>
        internal ChartSubtype ChartSubtype
        {
            get
            {
                return _parent.ChartSubtype;
            }
            set
            {
                _parent.ChartSubtype = value;
            }
        }

        /// <summary>
        /// Forwards to the gallery panel in the same way as ChartSubtype.
        /// </summary>
        internal ChartType ChartType
        {
            get
            {
                return _parent.ChartType;
            }
            set
            {
                _parent.ChartType = value;
            }
        }

        /// <summary>
        /// Delegates to the subtype panel. Only buttons whose type and subtype both match are
        /// marked as selected.
        /// </summary>
        internal void UpdateSelectedItem(ChartType selectedChartType, ChartSubtype selectedChartSubType)
        {
            _subtypePanel.UpdateSelectedItem(selectedChartType, selectedChartSubType);
        }

        /// <summary>
        /// Header sits at the top and the subtype panel directly below it, both at full client
        /// width. Calling SetBounds on the subtype panel goes through its SetBoundsCore, which
        /// recomputes its height for the new width, so _subtypePanel.Bottom is read only after
        /// wrapping. For example, a header 20 high and a subtype panel that wraps to 150 give a
        /// Height of 170.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);

            _header.SetBounds(0, 0, ClientSize.Width, _header.Height);
            _subtypePanel.SetBounds(0, _header.Bottom, ClientSize.Width, _subtypePanel.Height);
            Height = _subtypePanel.Bottom;
        }

        /// <summary>
        /// Strategy that picks the header and button panel pair for a ChartTypePanel. Both methods
        /// receive the panel as their parent before it has been sized from its content.
        /// </summary>
        internal abstract class BaseSubtypePanelBuilder
        {
            internal abstract BaseChartGalleryItemsHeader BuildHeader(ChartTypePanel parent, ChartType[] assignedChartTypes);

            internal abstract BaseChartGallerySubtypePanel BuildSubtypePanel(ChartTypePanel parent, ChartType[] assignedChartTypes, ChartSubtype[] selectedSubtypes);
        }

        /// <summary>
        /// Header shows the chart-type title, and the panel holds one button per chart type.
        /// </summary>
        internal sealed class SimpleTypePanelBuilder : BaseSubtypePanelBuilder
        {
            internal override BaseChartGalleryItemsHeader BuildHeader(ChartTypePanel parent, ChartType[] assignedChartTypes)
            {
                return new SimpleChartGalleryItemsHeader(parent, SimpleChartGalleryItemsHeader.ItemsEnum.Type);
            }

            internal override BaseChartGallerySubtypePanel BuildSubtypePanel(ChartTypePanel parent, ChartType[] assignedChartTypes, ChartSubtype[] selectedSubtypes)
            {
                return new SimpleChartGallerySubtypePanel(parent, assignedChartTypes, selectedSubtypes);
            }
        }

        /// <summary>
        /// Header caption comes from the first assigned chart type, and the panel holds one button
        /// for each type and subtype pair.
        /// </summary>
        internal class AdvancedSubtypePanelBuilder : BaseSubtypePanelBuilder
        {
            internal override BaseChartGalleryItemsHeader BuildHeader(ChartTypePanel parent, ChartType[] assignedChartTypes)
            {
                return new AdvancedChartGalleryItemsHeader(parent, assignedChartTypes);
            }

            internal override BaseChartGallerySubtypePanel BuildSubtypePanel(ChartTypePanel parent, ChartType[] assignedChartTypes, ChartSubtype[] selectedSubtypes)
            {
                return new AdvancedChartGallerySubtypePanel(parent, assignedChartTypes, selectedSubtypes);
            }
        }

        /// <summary>
        /// Keeps the inherited type and subtype button panel but swaps in the simple header that
        /// shows the subtype title.
        /// </summary>
        internal sealed class SimpleSubypePanelBuilder : AdvancedSubtypePanelBuilder
        {
            internal override BaseChartGalleryItemsHeader BuildHeader(ChartTypePanel parent, ChartType[] assignedChartTypes)
            {
                return new SimpleChartGalleryItemsHeader(parent, SimpleChartGalleryItemsHeader.ItemsEnum.Subtype);
            }
        }

        /// <summary>
        /// Owner-drawn title bar. It fills a vertical gradient, draws a one-pixel border and writes
        /// the caption supplied by the subclass.
        /// </summary>
        internal abstract class BaseChartGalleryItemsHeader : Panel, Services.UI.DesignerActionUI.Controls.IPanelEx
        {
            private readonly ChartAreaTitleBarInfo _chartAreaTitleInfo;
            private readonly ChartTypePanel _parent;

            protected BaseChartGalleryItemsHeader(ChartTypePanel parent)
            {
                _parent = parent;
                // Rendering metrics are fetched once here and reused on every paint.
                _chartAreaTitleInfo = BaseChartGalleryPanel.ControlRendering.ChartGalleryInfo.ListBoxInfo.ChartAreaTitleBarInfo;
                BackColor = BaseChartGalleryPanel.ControlRendering.Colors.Window;
                // Starts at the parent's current width. ChartTypePanel.OnLayout later stretches
                // the header to the parent's client width.
                Size = new Size(_parent.ClientSize.Width, _chartAreaTitleInfo.ChartAreaTitleBarHeight);
            }

            /// <summary>
            /// Widths are taken from the parent's ClientSize rather than this control's own,
            /// matching how OnLayout sizes the header.
            /// </summary>
            protected override void OnPaint(PaintEventArgs e)
            {
                base.OnPaint(e);

                // Create a new rectangle using within a 1px inset region
                Rectangle rect = new Rectangle(0, 0, _parent.ClientSize.Width - 1, _chartAreaTitleInfo.ChartAreaTitleBarHeight - 1);

                // An angle of 90 degrees runs the gradient from top to bottom, from the start
                // colour to the end colour.
                using (LinearGradientBrush brush = new LinearGradientBrush(rect,
                    BaseChartGalleryPanel.ControlRendering.Colors.InactiveCaptionStart,
                    BaseChartGalleryPanel.ControlRendering.Colors.InactiveCaptionEnd, 90f))
                {
                    // Fill background
                    e.Graphics.FillRectangle(brush, rect);
                }
                using (Pen pen = new Pen(BaseChartGalleryPanel.ControlRendering.Colors.InactiveBorder))
                {
                    // Draw a line around the border of the panel
                    e.Graphics.DrawRectangle(pen, rect);
                }

                // Text begins after the left padding and spans the full bar height, so the centred
                // line alignment puts it in the middle of the bar vertically.
                Rectangle displayRectangle = new Rectangle(_chartAreaTitleInfo.ChartAreaPaddingLeft, 0, _parent.ClientSize.Width - _chartAreaTitleInfo.ChartAreaPaddingLeft, _chartAreaTitleInfo.ChartAreaTitleBarHeight);
                using (StringFormat stringFormat = new StringFormat())
                {
                    stringFormat.LineAlignment = StringAlignment.Center;
                    // Right-to-left comes from the owning ChartTypePanel, not from this control.
                    if (_parent.RightToLeft == RightToLeft.Yes)
                    {
                        stringFormat.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
                    }
                    // One line only: a caption too long for the bar is cut with an ellipsis
                    // instead of wrapping.
                    stringFormat.FormatFlags |= StringFormatFlags.NoWrap;
                    stringFormat.Trimming = StringTrimming.EllipsisCharacter;
                    // Hide stops an ampersand in the caption from being drawn or turned into an
                    // underline.
                    stringFormat.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Hide;
                    BaseChartGalleryPanel.ControlRendering.DrawString(e.Graphics, GetItemCaption(), _chartAreaTitleInfo.TitleFont,
                        BaseChartGalleryPanel.ControlRendering.Brushes.ActiveCaptionText, displayRectangle, stringFormat);
                }
            }

            protected abstract string GetItemCaption();
        }

        /// <summary>
        /// Caption is derived from the chart types the section was built with.
        /// </summary>
        internal sealed class AdvancedChartGalleryItemsHeader : BaseChartGalleryItemsHeader
        {
            private ChartType[] _assignedChartTypes;

            internal AdvancedChartGalleryItemsHeader(ChartTypePanel parent, ChartType[] assignedChartTypes)
                : base(parent)
            {
                this._assignedChartTypes = assignedChartTypes;
            }

            protected override string GetItemCaption()
            {
                // Requires at least one assigned chart type, and only the first one decides the
                // caption.
                return AdvancedChartGalleryButtonCaptionHelper.GetItemCaption(_assignedChartTypes[0]);
            }
        }

        internal sealed class SimpleChartGalleryItemsHeader : BaseChartGalleryItemsHeader
        {
            /// <summary>
            /// Selects which fixed title the simple header shows.
            /// </summary>
            internal enum ItemsEnum { Type, Subtype }
            private ItemsEnum _type;

            internal SimpleChartGalleryItemsHeader(ChartTypePanel parent, ItemsEnum type)
                : base(parent)
            {
                this._type = type;
            }

            /// <summary>
            /// Returns one of the two shared titles from ChartHomeSmartPanel. Values outside the
            /// two declared members give an empty caption.
            /// </summary>
            protected override string GetItemCaption()
            {
                switch (_type)
                {
                    case ItemsEnum.Type:
                        return ChartHomeSmartPanel.ChartPanelTypeTitle;
                    case ItemsEnum.Subtype:
                        return ChartHomeSmartPanel.ChartPanelSubtypeTitle;
                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// Flow-layout panel of gallery buttons. Subclasses supply the buttons, and this base
        /// positions them and turns the number of rows into the panel height.
        /// </summary>
        internal abstract class BaseChartGallerySubtypePanel : Panel, Services.UI.DesignerActionUI.Controls.IPanelEx
        {
            /// <summary>
            /// Owner-drawn button with an image above a caption. It tracks selected, hover and
            /// focus state only to decide how to paint.
            /// </summary>
            internal abstract class BaseChartGalleryButton : Control
            {
                protected readonly BaseChartGallerySubtypePanel _parent;
                /// <summary>
                /// Owned by the button and disposed with it, so one image instance must not be
                /// shared between buttons.
                /// </summary>
                private readonly Image _image;
                protected readonly ChartTypeSectionInfo _chartTypeSectionInfo;
                private bool _selected;
                /// <summary>
                /// Set on mouse enter or hover and cleared on mouse leave. While set, the hover
                /// fill and border are painted.
                /// </summary>
                bool _isMouseOver = false;

                internal BaseChartGalleryButton(BaseChartGallerySubtypePanel parent, Image image)
                {
                    this._parent = parent;
                    this._image = image;
                    _chartTypeSectionInfo = BaseChartGalleryPanel.ControlRendering.ChartGalleryInfo.ListBoxInfo.ChartTypeSectionInfo;
                    InitializeComponent();
                }

                /// <summary>
                /// Disposes the image only when called from Dispose, not from a finalizer, then
                /// lets the base release the control.
                /// </summary>
                protected override void Dispose(bool disposing)
                {
                    if (disposing && _image != null) _image.Dispose();
                    base.Dispose(disposing);
                }

                /// <summary>
                /// Width comes from GetMinWidth and height from the configured initial height.
                /// SimpleChartGalleryButton replaces the height afterwards.
                /// </summary>
                private void InitializeComponent()
                {
                    Size = new Size(GetMinWidth(), _chartTypeSectionInfo.ChartTypeButtonInfo.InitialHeight);
                }

                /// <summary>
                /// A caption containing a space keeps the initial width, since the paint code lets
                /// it wrap. A single-word caption is measured in the caption font, and the wider of
                /// that width and InitialWidth is used. For example, with InitialWidth 60, a
                /// measured 72.4 rounds to 72 and gives 72, while a measured 58 gives 60.
                /// </summary>
                private int GetMinWidth()
                {
                    using (Graphics graphics = CreateGraphics())
                    {
                        string text = GetCaption();
                        if (text.IndexOfAny(new char[] { ' ' }) > -1)
                        {
                            return _chartTypeSectionInfo.ChartTypeButtonInfo.InitialWidth;
                        }
                        SizeF stringSize = graphics.MeasureString(text, _chartTypeSectionInfo.ChartTypeFont);
                        return Convert.ToInt32(stringSize.Width) > _chartTypeSectionInfo.ChartTypeButtonInfo.InitialWidth - 1 ? Convert.ToInt32(stringSize.Width) : _chartTypeSectionInfo.ChartTypeButtonInfo.InitialWidth;
                    }
                }

                /// <summary>
                /// Pushes this button's values into the panel, which forwards them to the gallery.
                /// The Selected setter calls it only when the button becomes selected.
                /// </summary>
                protected abstract void SetSelectedChartType();

                /// <summary>
                /// Setting true writes the selection upward. Setting false only repaints; it does
                /// not clear the gallery's values.
                /// </summary>
                internal bool Selected
                {
                    get
                    {
                        return _selected;
                    }
                    set
                    {
                        _selected = value;
                        if (_selected)
                        {
                            SetSelectedChartType();
                        }
                        Invalidate();
                    }
                }

                internal abstract ChartType ChartType { get; }
                internal abstract ChartSubtype ChartSubtype { get; }

                protected abstract string GetCaption();

                /// <summary>
                /// A click selects this button and takes focus. Other buttons keep their Selected
                /// flag until UpdateSelectedItem recomputes it.
                /// </summary>
                protected override void OnClick(EventArgs e)
                {
                    base.OnClick(e);
                    Selected = true;
                    Focus();
                    Invalidate();
                }

                protected override void OnMouseHover(EventArgs e)
                {
                    base.OnMouseHover(e);
                    _isMouseOver = true;
                    Invalidate();
                }

                protected override void OnMouseEnter(EventArgs e)
                {
                    base.OnMouseEnter(e);
                    _isMouseOver = true;
                    Invalidate();
                }

                protected override void OnMouseLeave(EventArgs e)
                {
                    base.OnMouseLeave(e);
                    _isMouseOver = false;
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
                /// Enter is handled as a click, and returning true stops the key from going
                /// further. Every other key goes to the base.
                /// </summary>
                protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
                {
                    if (keyData == Keys.Return)
                    {
                        OnClick(EventArgs.Empty);
                        return true;
                    }
                    return base.ProcessCmdKey(ref msg, keyData);
                }

                /// <summary>
                /// Painting goes in layers: selected fill, then focus rectangle, then hover fill
                /// and border, then image and caption. A hover fill drawn over a selected button
                /// uses the highlight colour so the two states still look different.
                /// </summary>
                protected override void OnPaint(PaintEventArgs e)
                {
                    base.OnPaint(e);

                    Rectangle displayRectangle = new Rectangle(0, 0, Width - 1, Height - 1);
                    if (Selected)
                    {
                        using (var brush = new SolidBrush(BaseChartGalleryPanel.ControlRendering.Colors.Selected))
                        {
                            e.Graphics.FillRectangle(brush, displayRectangle);
                        }
                    }

                    // The focus rectangle appears only when the control has focus and Windows is
                    // showing focus cues, for example after keyboard navigation.
                    if (Focused && ShowFocusCues)
                    {
                        Rectangle focusRectangle = new Rectangle(1, 1, Width - 1, Height - 1);
                        ControlPaint.DrawFocusRectangle(e.Graphics, focusRectangle);
                    }

                    if (_isMouseOver)
                    {
                        Color rectColor;
                        if (Selected)
                        {
                            rectColor = BaseChartGalleryPanel.ControlRendering.Colors.SelectedHighlight;
                        }
                        else
                        {
                                rectColor = BaseChartGalleryPanel.ControlRendering.Colors.Selected;
                        }
                        using (var brush = new SolidBrush(rectColor))
                        {
                            e.Graphics.FillRectangle(brush, displayRectangle);
                        }
                        using (Pen pen = new Pen(BaseChartGalleryPanel.ControlRendering.Colors.ActiveCaptionStart, 1.0F))
                        {
                            // The border rectangle is one pixel smaller than the fill, so the
                            // pen's right and bottom edges stay inside the control.
                            Rectangle drawRect = new Rectangle(0, 0, displayRectangle.Width - 1, displayRectangle.Height - 1);
                            e.Graphics.DrawRectangle(pen, drawRect);
                        }
                    }

                    // Centres the image horizontally at the top. For example, Width 80 and an
                    // image 48 wide give x = 40 - 24 = 16.
                    e.Graphics.DrawImage(_image, Width / 2 - _image.Width / 2 /*position to centr*/, 0);
                    // The caption area starts TextSpacing below the image and fills the rest of
                    // the button. For example, an image 48 high, spacing 4 and Height 80 give a
                    // rectangle at y 52 that is 28 high.
                    int text1Y = _image.Height + _chartTypeSectionInfo.ChartTypeButtonInfo.TextSpacing;
                    Rectangle text1Rectangle = new Rectangle(0, text1Y, Width, Height - text1Y);
                    using (StringFormat stringFormat = new StringFormat())
                    {
                        // Center the text vertically relative to the image
                        stringFormat.LineAlignment = StringAlignment.Center;
                        // Centred horizontally. No NoWrap flag is set, so captions with spaces can
                        // wrap onto a second line here.
                        stringFormat.Alignment = StringAlignment.Center;
                        if (_parent.RightToLeft == RightToLeft.Yes)
                        {
                            stringFormat.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
                        }
                        stringFormat.Trimming = StringTrimming.EllipsisCharacter;
                        stringFormat.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Hide;
                        BaseChartGalleryPanel.ControlRendering.DrawString(e.Graphics, GetCaption(), _chartTypeSectionInfo.ChartTypeFont,
                            BaseChartGalleryPanel.ControlRendering.Brushes.WindowText, text1Rectangle, stringFormat);
                    }
                }       // OnPaint()

            }

            /// <summary>
            /// One button per chart type and subtype pair. Selecting it sets both values in the
            /// gallery.
            /// </summary>
            internal sealed class AdvancedChartGalleryButton : BaseChartGalleryButton
            {
                private readonly ChartSubtype _chartSubtype;
                private readonly ChartType _chartType;

                internal AdvancedChartGalleryButton(BaseChartGallerySubtypePanel parent, Image subTypeImage, ChartSubtype chartSubtype, ChartType chartType)
                    : base(parent, subTypeImage)
                {
                    _chartType = chartType;
                    _chartSubtype = chartSubtype;
                }

                protected override string GetCaption()
                {
                    return AdvancedChartGalleryButtonCaptionHelper.GetCaption(_chartType, _chartSubtype);
                }

                internal override ChartType ChartType
                {
                    get { return _chartType; }
                }

                internal override ChartSubtype ChartSubtype
                {
                    get { return _chartSubtype; }
                }

                /// <summary>
                /// Writes the type first, then the subtype, through the panel to the gallery.
                /// </summary>
                protected override void SetSelectedChartType()
                {
                    _parent.ChartType = _chartType;
                    _parent.ChartSubtype = _chartSubtype;
                }
            }

            /// <summary>
            /// One button per chart type. It carries no subtype of its own.
            /// </summary>
            internal sealed class SimpleChartGalleryButton : BaseChartGalleryButton
            {
                private readonly ChartType _chartType;

                internal SimpleChartGalleryButton(BaseChartGallerySubtypePanel parent, Image subTypeImage, ChartType chartType)
                    : base(parent, subTypeImage)
                {
                    _chartType = chartType;
                    // Replaces the height set by the base constructor with the shorter height used
                    // for simple buttons.
                    Height = _chartTypeSectionInfo.ChartTypeButtonInfo.InitialSimpleButtonHeight;
                }

                /// <summary>
                /// Captions exist only for the five listed types. Any other type gets an empty
                /// caption.
                /// </summary>
                protected override string GetCaption()
                {
                    switch (_chartType)
                    {
                        case ChartType.Bar:
                            return ChartTypesIcons.BarChartType;
                        case ChartType.Column:
                            return ChartTypesIcons.ColumnChartType;
                        case ChartType.Scatter:
                            return ChartTypesIcons.ScatterChartType;
                        case ChartType.Line:
                            return ChartTypesIcons.LineChartType;
                        case ChartType.DotPlot:
                            return ChartTypesIcons.DotPlotChartType;
                        default:
                            return string.Empty;
                    }
                }

                internal override ChartType ChartType
                {
                    get { return _chartType; }
                }

                /// <summary>
                /// Returns the gallery's current subtype. UpdateSelectedItem compares this against
                /// the value it is given, so when the caller passes the gallery's own subtype, only
                /// the chart type decides the match.
                /// </summary>
                internal override ChartSubtype ChartSubtype
                {
                    get { return _parent.ChartSubtype; }
                }

                /// <summary>
                /// Changes only the chart type and leaves the gallery's subtype as it was.
                /// </summary>
                protected override void SetSelectedChartType()
                {
                    _parent.ChartType = _chartType;
                }
            }

            /// <summary>
            /// The ChartTypePanel whose properties carry the selection up to the gallery.
            /// </summary>
            private readonly ChartTypePanel _parent;
            /// <summary>
            /// Chart types this panel makes buttons for. Subclasses iterate it in
            /// GetChartGalleryButtons.
            /// </summary>
            protected readonly ChartType[] _assignedChartTypes;
            /// <summary>
            /// Optional fixed subtype list. The advanced panel uses it for every type when it is
            /// non-null, and the simple panel ignores it.
            /// </summary>
            protected readonly ChartSubtype[] _selectedSubtypes;
            // submerge some awkward constant like sizes to a rendering class
            private readonly ChartTypeSectionInfo _chartTypeSectionInfo;

            /// <summary>
            /// Fields are set before any layout runs because layout calls the subclass's
            /// GetChartGalleryButtons, which reads them. Assigning Size already runs SetBoundsCore,
            /// so buttons exist before InitializeChartSubtypes lays them out again.
            /// </summary>
            protected BaseChartGallerySubtypePanel(ChartTypePanel parent, ChartType[] assignedChartTypes, ChartSubtype[] selectedSubtypes)
            {
                _parent = parent;
                _assignedChartTypes = assignedChartTypes;
                _selectedSubtypes = selectedSubtypes;
                _chartTypeSectionInfo = BaseChartGalleryPanel.ControlRendering.ChartGalleryInfo.ListBoxInfo.ChartTypeSectionInfo;
                Size = new Size(_parent.ClientSize.Width, _chartTypeSectionInfo.ChartTypeButtonInfo.InitialHeight);
                BackColor = BaseChartGalleryPanel.ControlRendering.Colors.Window;
                InitializeChartSubtypes();
            }

            /// <summary>
            /// Forwards to ChartTypePanel and so to the gallery, without keeping a copy here.
            /// </summary>
            public ChartSubtype ChartSubtype
            {
                get
                {
                    return _parent.ChartSubtype;
                }
                set
                {
                    _parent.ChartSubtype = value;
                }
            }

            /// <summary>
            /// Forwards to ChartTypePanel in the same way as ChartSubtype.
            /// </summary>
            public ChartType ChartType
            {
                get
                {
                    return _parent.ChartType;
                }
                set
                {
                    _parent.ChartType = value;
                }
            }

            /// <summary>
            /// The foreach casts every child to BaseChartGalleryButton, so only gallery buttons may
            /// be added to Controls. A button is touched only when its state changes, which avoids
            /// extra repaints. A newly matching button writes the same values back to the gallery
            /// through SetSelectedChartType.
            /// </summary>
            public void UpdateSelectedItem(ChartType selectedChartType, ChartSubtype selectedChartSubType)
            {
                foreach (BaseChartGalleryButton c in Controls)
                {
                    bool selected = c.ChartType == selectedChartType && c.ChartSubtype == selectedChartSubType;
                    if (selected != c.Selected)
                    {
                        c.Selected = selected;
                    }
                }
            }

            /// <summary>
            /// Sizes the panel to the rows needed at the current client width.
            /// </summary>
            private void InitializeChartSubtypes()
            {
                Height = CreateChartSubtypeButtons(ClientSize.Width);
            }

            /// <summary>
            /// Places buttons left to right and starts a new row when the next button would pass
            /// the given width. It returns rows multiplied by (last button height + top padding +
            /// bottom padding). For example, with width 200, left padding 5, top and bottom padding
            /// 4, and buttons 60 wide and 70 high, buttons go at x 5, 65 and 125. The fourth wraps
            /// to y 78, giving 2 rows × 78 = 156. With no buttons the result is 0.
            /// </summary>
            private int CreateChartSubtypeButtons(int width)
            {
                int panelHeight = 0;
                int rows = 1;
                int tabIndex = 0;
                int buttonX = _chartTypeSectionInfo.ChartTypeSectionPaddingLeft;
                int buttonY = _chartTypeSectionInfo.ChartTypeSectionPaddingTop;
                SuspendLayout();
                // The subclasses return buttons already in Controls when they exist, so repeated
                // layouts move the same buttons instead of adding duplicates.
                List<BaseChartGalleryButton> chartGalleryButtons = GetChartGalleryButtons();
                foreach (var button in chartGalleryButtons)
                {
                    // Only the horizontal position is checked; buttons in one row are assumed to
                    // share one height.
                    if (buttonX + button.Width > width)
                    {
                        buttonX = _chartTypeSectionInfo.ChartTypeSectionPaddingLeft;
                        buttonY += button.Height + _chartTypeSectionInfo.ChartTypeSectionPaddingTop;
                        rows++;
                    }
                    button.Location = new Point(buttonX, buttonY);
                    button.TabStop = true;
                    button.TabIndex = tabIndex;
                    buttonX += button.Width;
                    tabIndex++;
                    // Overwritten on every pass, so only the last button's height counts for every
                    // row.
                    panelHeight = button.Height + _chartTypeSectionInfo.ChartTypeSectionPaddingBottom + _chartTypeSectionInfo.ChartTypeSectionPaddingTop;
                }
                ResumeLayout(false);
                return rows * panelHeight;
            }

            protected abstract List<BaseChartGalleryButton> GetChartGalleryButtons();

            /// <summary>
            /// Height is always derived from the requested width, and the caller's height is
            /// ignored. Adding BoundsSpecified.Height makes the base apply the computed value, so
            /// any width change re-runs the button layout.
            /// </summary>
            protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
            {
                height = CreateChartSubtypeButtons(width);
                base.SetBoundsCore(x, y, width, height, specified | BoundsSpecified.Height);
            }
        }

        /// <summary>
        /// Simple panel with one button per assigned chart type, each showing that type's selector
        /// image.
        /// </summary>
        internal sealed class SimpleChartGallerySubtypePanel : BaseChartGallerySubtypePanel
        {
            internal SimpleChartGallerySubtypePanel(ChartTypePanel parent, ChartType[] assignedChartTypes, ChartSubtype[] selectedSubtypes)
                : base(parent, assignedChartTypes, selectedSubtypes)
            { }

            /// <summary>
            /// Returns buttons in the order of _assignedChartTypes. A button for a type is reused
            /// if one is already among the children; otherwise it is created and added to Controls.
            /// </summary>
            protected override List<BaseChartGalleryButton> GetChartGalleryButtons()
            {
                List<BaseChartGalleryButton> ret = new List<BaseChartGalleryButton>();
                foreach (ChartType type in _assignedChartTypes)
                {
                    bool buttonFound = false;
                    SimpleChartGalleryButton button = null;
                    // Linear search of the children by chart type. When nothing matches, button
                    // holds a leftover value that the switch below replaces.
                    foreach (System.Windows.Forms.Control control in Controls)
                    {
                        button = control as SimpleChartGalleryButton;
                        if (button != null && button.ChartType == type)
                        {
                            buttonFound = true;
                            break;
                        }
                    }
                    if (!buttonFound)
                    {
                        switch (type)
                        {
                            case ChartType.Bar:
                                button = new SimpleChartGalleryButton(this,
                                    DdrResources.MakeTransparent((Image)CommonResources.BarChartSelector), type);
                                break;
                            case ChartType.Column:
                                button = new SimpleChartGalleryButton(this,
                                    DdrResources.MakeTransparent((Image)CommonResources.ColumnChartSelector), type);
                                break;
                            case ChartType.Scatter:
                                button = new SimpleChartGalleryButton(this,
                                    DdrResources.MakeTransparent((Image)CommonResources.ScatterChartSelector), type);
                                break;
                            case ChartType.Line:
                                button = new SimpleChartGalleryButton(this,
                                    DdrResources.MakeTransparent((Image)CommonResources.LineChartSelector), type);
                                break;
                            case ChartType.DotPlot:
                                button = new SimpleChartGalleryButton(this,
                                    DdrResources.MakeTransparent((Image)CommonResources.DotPlotChartSelector), type);
                                break;
                            // Types without a selector image get a button with no image.
                            default:
                                button = new SimpleChartGalleryButton(this, null, type);
                                break;
                        }
                        Controls.Add(button);
                    }
                    ret.Add(button);
                }
                return ret;
            }
        }

        /// <summary>
        /// Advanced panel with one button for every pair of assigned chart type and subtype.
        /// </summary>
        internal sealed class AdvancedChartGallerySubtypePanel : BaseChartGallerySubtypePanel
        {
            internal AdvancedChartGallerySubtypePanel(ChartTypePanel parent, ChartType[] assignedChartTypes, ChartSubtype[] selectedSubtypes)
                : base(parent, assignedChartTypes, selectedSubtypes)
            { }

            /// <summary>
            /// Returns buttons ordered by type and then by subtype. Existing children are matched
            /// on both values and reused; missing pairs are created and added.
            /// </summary>
            protected override List<BaseChartGalleryButton> GetChartGalleryButtons()
            {
                List<BaseChartGalleryButton> ret = new List<BaseChartGalleryButton>();
                foreach (ChartType type in _assignedChartTypes)
                {
                    // A non-null _selectedSubtypes is applied to every type. Null falls back to
                    // the default subtype list for each type.
                    foreach (ChartSubtype subtype in _selectedSubtypes ?? GetChartSubtypes(type))
                    {
                        bool buttonFound = false;
                        AdvancedChartGalleryButton button = null;
                        foreach (System.Windows.Forms.Control control in Controls)
                        {
                            button = control as AdvancedChartGalleryButton;
                            if (button != null && button.ChartType == type && button.ChartSubtype == subtype)
                            {
                                buttonFound = true;
                                break;
                            }
                        }
                        if (!buttonFound)
                        {
                            Image subTypeImage = Get3DChartSubtypeImage(type, subtype);
                            button = new AdvancedChartGalleryButton(this, subTypeImage, subtype, type);
                            Controls.Add(button);
                        }
                        ret.Add(button);
                    }
                }
                return ret;
            }

            public Image Get3DChartSubtypeImage(ChartType chartType, ChartSubtype chartSubtype)
            {
                // The resource key joins the enum names, so Column with Stacked looks up
                // "ColumnStacked" in the icon resources for their culture.
                return DdrResources.MakeTransparent((Bitmap)ChartTypesIcons.ResourceManager.GetObject(string.Format("{0}{1}", chartType, chartSubtype), ChartTypesIcons.Culture));
            }

            /// <summary>
            /// Default subtypes per chart type, in button order. Types not listed, and the simpler
            /// ones listed, get only Plain.
            /// </summary>
            private static ChartSubtype[] GetChartSubtypes(ChartType chartType)
            {
                switch (chartType)
                {
                    case ChartType.Area:
                        return new ChartSubtype[] { ChartSubtype.Plain, ChartSubtype.Stacked, ChartSubtype.PercentStacked };
                    case ChartType.Bar:
                        return new ChartSubtype[] { ChartSubtype.Plain, ChartSubtype.Stacked, ChartSubtype.PercentStacked };
                    case ChartType.Bubble:
                        return new ChartSubtype[] { ChartSubtype.Plain };
                    case ChartType.Column:
                        return new ChartSubtype[] { ChartSubtype.Plain, ChartSubtype.Stacked, ChartSubtype.PercentStacked };
                    case ChartType.Doughnut:
                        return new ChartSubtype[] { ChartSubtype.Plain, ChartSubtype.Exploded };
                    case ChartType.Funnel:
                        return new ChartSubtype[] { ChartSubtype.Plain };
                    case ChartType.Gantt:
                        return new ChartSubtype[] { ChartSubtype.Plain };
                    case ChartType.Kagi:
                        return new ChartSubtype[] { ChartSubtype.Plain };
                    case ChartType.Line:
                        return new ChartSubtype[] { ChartSubtype.Plain, ChartSubtype.Smooth };
                    case ChartType.Pie:
                        return new ChartSubtype[] { ChartSubtype.Plain, ChartSubtype.Exploded };
                    case ChartType.PointAndFigure:
                        return new ChartSubtype[] { ChartSubtype.Plain };
                    case ChartType.Pyramid:
                        return new ChartSubtype[] { ChartSubtype.Plain };
                    case ChartType.Renko:
                        return new ChartSubtype[] { ChartSubtype.Plain };
                    case ChartType.Scatter:
                        return new ChartSubtype[] { ChartSubtype.Plain, ChartSubtype.Line, ChartSubtype.SmoothLine };
                    case ChartType.Stock:
                        return new ChartSubtype[] { ChartSubtype.HighLowClose, ChartSubtype.OpenHighLowClose, ChartSubtype.Candlestick };
                    case ChartType.ThreeLineBreak:
                        return new ChartSubtype[] { ChartSubtype.Plain };
                    case ChartType.DotPlot:
                        return new ChartSubtype[] { ChartSubtype.Plain };
                    default:
                        return new ChartSubtype[] { ChartSubtype.Plain };
                }
            }
        }
    }
}
