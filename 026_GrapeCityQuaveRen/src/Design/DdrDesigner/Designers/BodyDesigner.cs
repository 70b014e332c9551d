/*
 * Design-time support for a report's Body section. It exposes Size, Columns and ColumnSpacing as
 * shadow properties. When the column count or spacing changes, it reads ComponentWidth first and
 * writes it back after the change. The layout panel holds the first column, and ColumnsGlyph
 * paints every further column as a placeholder to its right. PanelWidth converts between the full
 * body width (panel plus glyph) and the single-panel width. BodyActionList builds the smart-panel
 * items and answers the properties, z-order and delete commands for the body.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Actions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources;
using static GrapeCity.QuaveRen.Design.Resources.Ddr.Resources;
using GrapeCity.QuaveRen.PageReportModel;
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using DesignerActionItemCollection = GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionItemCollection;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
    using DesignerActionHeaderItem = GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionHeaderItem;
    using DesignerActionPropertyItem = GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionPropertyItem;
    [ToolboxItem(false)]
    public sealed class BodyDesigner : SectionDesigner
    {
        #region nested types
        /// <summary>
        /// Behavior for the column placeholders: it does not track surface drags and sets every
        /// drag-over effect to None, so nothing can be dropped onto a painted copy of a column.
        /// </summary>
        private sealed class DummyColumnBehavior : SectionBehavior
        {
            public DummyColumnBehavior(SectionDesigner sectionDesigner) : base(sectionDesigner) { }
            protected override bool IsTrackingSurfaceDrag
            {
                get { return false; }
            }
            public override void OnDragOver(Glyph glyph, DragEventArgs e)
            {
                e.Effect = DragDropEffects.None;
            }
        }

        /// <summary>
        /// Adorner glyph that paints columns 2..Columns as gray strips beside the real panel, each
        /// preceded by a spacing strip, and labels each one with its number.
        /// </summary>
        private sealed class ColumnsGlyph : Glyph
        {
            private const string FontName = "Tahoma";
            private const int FontSize = 9;
            private readonly LayoutPanel _panel;
            private readonly BodyDesigner _section;
            private ConversionService ConversionService => _section.ConversionService;

            public ColumnsGlyph(BodyDesigner section, LayoutPanel panel)
                : base(new DummyColumnBehavior(section))
            {
                _section = section;
                _panel = panel;
                // The behavior is initialized with the root designer only when a host and root
                // component exist and the root designer is a ReportDefinitionDesigner; otherwise
                // the behavior stays uninitialized.
                IDesignerHost host = section.GetDesignerHost();
                if (host != null && host.RootComponent != null)
                {
                    IRootDesigner rootDesigner = host.GetDesigner(host.RootComponent) as IRootDesigner;
                    if (rootDesigner is ReportDefinitionDesigner)
                    {
                        ((DummyColumnBehavior)Behavior).Initilaize(rootDesigner as ReportDefinitionDesigner);
                    }
                }
            }

            public override Control ComponentDesigner
            {
                get { return _section; }
            }

            public override Rectangle Bounds
            {
                get
                {
                    // A detached section gets an empty rectangle, so hit testing and painting find
                    // nothing.
                    if (_section.Parent == null)
                    {
                        return new Rectangle();
                    }

                    // The glyph starts at the panel's right edge in adorner-window coordinates and
                    // spans (spacing + panel width) for each extra column; e.g. panel 200px,
                    // spacing 20px, 3 columns gives a width of 440 starting at the panel's right
                    // edge.
                    Rectangle bounds = _section.BehaviorService.ControlRectInAdornerWindow(_panel);

                    int columnSpacing = ConversionService.ToDisplayWidth(_section.ColumnSpacing);
                    int panelWidth = bounds.Width;

                    bounds.X = bounds.Right;
                    bounds.Width = (columnSpacing + panelWidth) * (_section.Columns - 1);
                    return bounds;
                }
            }

            public override IComponent Component
            {
                get
                {
                    if (_panel == null)
                    {
                        return null;
                    }

                    return _section.Component;
                }
            }

            public override Cursor GetHitTest(Point p)
            {
                // For sections other than the last, a 2-pixel strip on the glyph's bottom edge
                // acts as a vertical resize grip; elsewhere inside Bounds the behavior's cursor is
                // used, and outside it null is returned.
                if (!_section.IsLast)
                {
                    Rectangle resizeGripBounds = new Rectangle(Bounds.Left, Bounds.Bottom - 1, Bounds.Width, 2);
                    if (resizeGripBounds.Contains(p))
                    {
                        return Cursors.HSplit;
                    }
                }
                return Bounds.Contains(p) ? Behavior.Cursor : null;
            }

            public override Guid UIContext
            {
                get { return CommandConstants.DefaultUIContext; }
            }

            private static Color GetBorderColor()
            {
                return Color.FromKnownColor(KnownColor.ControlDark);
            }

            private static Color GetSpaceColor()
            {
                return Color.FromKnownColor(KnownColor.Gainsboro);
            }

            private static Color GetColumnColor()
            {
                return Color.FromArgb(245, 245, 245);
            }

            private static StringFormat GetTextFormat()
            {
                return new StringFormat(StringFormat.GenericDefault)
                {
                    Trimming = StringTrimming.EllipsisCharacter,
                    LineAlignment = StringAlignment.Center,
                    Alignment = StringAlignment.Center,
                };
            }

            /// <summary>
            /// Index counts extra columns from 1; each step draws the spacing strip first and then
            /// the column to its right.
            /// </summary>
            private void PaintColumn(Graphics graphics, int index)
            {
                Rectangle column = Bounds;

                int spaceWidth = ConversionService.ToDisplayWidth(_section.ColumnSpacing);
                int panelWidth = _panel.Width;

                // Shifts to the start of this column's spacing strip; e.g. panel 200, spacing 20,
                // index 2 gives an offset of 220 from Bounds.X.
                column.X = column.X + (panelWidth + spaceWidth) * (index - 1);
                // Width is one pixel less than the spacing so the border line drawn at Right - 1
                // stays inside the strip.
                column.Width = spaceWidth - 1;
                column.Height += 1;

                using (var brush = new SolidBrush(GetSpaceColor()))
                {
                    graphics.FillRectangle(brush, column);
                }

                using (var pen = new Pen(GetBorderColor()))
                {
                    graphics.DrawLine(pen, column.Right - 1, column.Top, column.Right - 1, column.Bottom - 1);
                    // The last column takes the remaining glyph width rather than the panel width.
                    // E.g. Bounds.Width 440, Columns 3, panel 200 and spacing 20 give 440 - 220 -
                    // 20 + 2 = 202.
                    if (index == _section.Columns - 1)
                    {
                        if (_section.Columns < 2)
                            panelWidth = Bounds.Width;
                        else
                            panelWidth = Bounds.Width - ((_section.Columns - 2) * (panelWidth + spaceWidth)) - spaceWidth + 2;
                    }
                    // Only the last section draws a bottom border, spanning both the spacing strip
                    // and the column.
                    if (_section.IsLast)
                    {
                        graphics.DrawLine(pen,
                        column.Left, column.Bottom, column.Right + panelWidth, column.Bottom);
                    }

                    //first draw the panel outline;
                    column.X = column.Right;
                    // From here on, column describes the column rectangle itself, which is filled
                    // and labelled below.
                    column.Width = panelWidth;
                    graphics.DrawLine(pen,
                        column.Right, column.Top, column.Right, column.Bottom - 1);
                }

                using (var brush = new SolidBrush(GetColumnColor()))
                {
                    graphics.FillRectangle(brush, column);
                }

                using (var font = new Font(FontName, FontSize))
                using (var brush = new SolidBrush(GetBorderColor()))
                {
                    // The label number is index + 1, so the first painted column reads as column
                    // 2, following the real panel as column 1.
                    var text = CommonResources.BodyColumnText + " " + (index + 1);
                    graphics.DrawString(text, font, brush, column, GetTextFormat());
                }
            }

            public override void Paint(PaintEventArgs pe)
            {
                if (_section.Parent == null)
                {
                    return;
                }
                if (pe == null || pe.Graphics == null)
                {
                    return;
                }

                // Starts at 1 because column 1 is the real layout panel; nothing is painted when
                // Columns is 1 or less.
                for (int i = 1; i < _section.Columns; i++)
                {
                    PaintColumn(pe.Graphics, i);
                }
            }
        }
        #endregion

        /// <summary>
        /// Style properties offered for the body, passed to the StyleDesigner and returned by
        /// StyleProperties.
        /// </summary>
        private static readonly Styles[] StylesArray = new[] { Styles.BackgroundColor, Styles.BackgroundImage, Styles.BorderColor, Styles.BorderStyle, Styles.BorderWidth };
        /// <summary>
        /// Upper limit of 160in on each side, returned by MaximalSize.
        /// </summary>
        private static readonly Length WidthMax = new Length("160in");
        private static readonly Length HeightMax = new Length("160in");
        private StyleDesigner _styleDesigner;

        public override void Initialize(IComponent component)
        {
            // The base designer must initialize first so that Component (the Body) is available to
            // the style designer and style registration.
            base.Initialize(component);
            InitializeShadowProperties();

            _styleDesigner = new StyleDesigner(Component.Style, Component, StyleProperties);
            RegisterStyles(Component);
            ActionLists.Add(new BodyActionList(this));
        }

        public override Length ComponentHeight
        {
            get { return Component.Height; }
        }

        public Body Component
        {
            get { return base.Component as Body; }
        }

        protected override string InternalName
        {
            get { return "Body"; }
        }

        protected override bool ShouldAddUndoUnit(ComponentChangedEventArgs e)
        {
            // For FPL reports, changes to ComponentSize do not add an undo unit.
            return base.ShouldAddUndoUnit(e) && (!Utils.IsFplReport(Component) || e.Member.Name != "ComponentSize");
        }

        public override Styles[] StyleProperties
        {
            get { return StylesArray; }
        }

        #region Layout

        protected internal override DesignSize MaximalSize
        {
            get
            {
                return new DesignSize(WidthMax, HeightMax);
            }
        }

        [ShadowPropertyAttribute(ResourceKey.PropertySize, ResourceKey.PropertySizeDescription), DisplayName("Size"), Category("Layout")]
        private DesignSize ComponentSize
        {
            get
            {
                return new DesignSize(ComponentWidth, Component.Height);
            }
            set
            {
                // Outside undo the size is clamped to minimum bounds and the width is validated
                // against the report; during undo the stored width is applied as is so the earlier
                // value comes back exactly. The height is assigned directly in both cases.
                if (!UndoService.UndoInProgress)
                {
                    value = Utils.ValidateMinBounds(this, value);
                    SetComponentWidth(ValidateReportWidth(value.Width));
                }
                else
                    SetComponentWidth(value.Width);
                Component.Height = value.Height;
            }
        }

        [ShadowPropertyAttribute(ResourceKey.PropertyColumns, ResourceKey.PropertyColumnsDescription), Category("Layout")]
        private int Columns
        {
            // Returns 0 when there is no component.
            get => Component?.Columns ?? 0; 
            set
            {
                // Protected items ignore the change silently, while a count of 0 or less throws.
                if (Utils.IsItemProtected(MasterContentService, Component))
                {
                    return;
                }

                if (value <= 0)
                {
                    throw new ArgumentOutOfRangeException(CommonResources.PropertyColumns);
                }

                if (Component == null || Component.Columns == value)
                {
                    return;
                }

                // ColumnsGlyph exists only when Columns > 1, so the glyphs are rebuilt only when
                // the count moves to or from 1; e.g. 1→3 or 2→1 rebuilds them, 2→3 does not.
                var countOneChanged = Component.Columns == 1 || value == 1;
                // The width read before the change is written back afterwards so that it is
                // applied under the new column count.
                var width = ComponentWidth;
                Component.Columns = value;
                if (countOneChanged)
                {
                    Panel.InitializeGlyphs();
                }
                SetComponentWidth(width);
            }
        }

        [Category("Layout"), ShadowPropertyAttribute(ResourceKey.PropertyColumnSpacing, ResourceKey.PropertyColumnSpacingDescription)]
        private Length ColumnSpacing
        {
            // An undefined spacing falls back to the culture default, so callers always get a
            // usable length.
            get => !Component.ColumnSpacing.IsUndefined ? Component.ColumnSpacing : DesignerCultureService.ColumnSpacingDefault; 
            set
            {
                if (Utils.IsItemProtected(MasterContentService, Component))
                {
                    return;
                }
                // Same capture and restore of the width as in Columns, so a spacing change is
                // applied with the width read beforehand.
                var width = ComponentWidth;
                Component.ColumnSpacing = value;
                SetComponentWidth(width);
            }
        }

        #endregion

        #region Rendering

        protected override GlyphCollection CreateLayoutPanelGlyphs(LayoutPanel panel)
        {
            // The base panel glyph is always present; ColumnsGlyph is added only for multi-column
            // bodies.
            var glyphCollection = new GlyphCollection { new LayoutPanel.LayoutPanelGlyph(panel) };
            if (Columns > 1)
            {
                glyphCollection.Add(new ColumnsGlyph(this, panel));
            }
            return glyphCollection;
        }

        protected override Rectangle GetMinimumDesignersBounds()
        {
            Rectangle bounds = base.GetMinimumDesignersBounds();
            if (Columns >= 2)
            {
                // Repeats the base bounds for every column, with spacing in between; e.g. Left 0,
                // Right 100, 3 columns and spacing 10 give 300 + 20 = 320.
                bounds.Width = bounds.Right * Columns + ConversionService.ToDisplayWidth(ColumnSpacing) * (Columns - 1) - bounds.Left;
            }

            return bounds;
        }

        #endregion

        internal DesignSize GetCompleteSize(DesignSize columnSize)
        {
            return Columns <= 1 ? columnSize : new DesignSize(GetCompleteWidth(columnSize.Width), columnSize.Height);
        }

        /// <summary>
        /// Works in twips and returns the original unit; e.g. 2in columns (2880), 3 columns, 0.5in
        /// spacing (720) gives 8640 + 1440 = 10080 twips, which is 7in.
        /// </summary>
        private Length GetCompleteWidth(Length columnWidth)
        {
            return Length.FromTwips(columnWidth.ToTwips() * Columns + ColumnSpacing.ToTwips() * (Columns - 1)
                , columnWidth.OriginalUnit);
        }

        protected override int PanelWidth
        {
            get
            {
                Adorner panelAdorner = Panel.PanelAdorner;
                // The full width adds the glyph at index 2, but only when it is a ColumnsGlyph;
                // single-column bodies report the panel width alone.
                int width = Panel.Width + (panelAdorner.Glyphs.Count >= 3 && panelAdorner.Glyphs[2] is ColumnsGlyph ? panelAdorner.Glyphs[2].Bounds.Width : 0);
                return width;
            }
            set
            {
                // Inverse of the getter, using integer division: e.g. 640 with spacing 20 and 3
                // columns gives (640 - 40) / 3 = 200.
                Panel.Width = (value - ConversionService.ToDisplayWidth(ColumnSpacing) * (Columns - 1)) / Columns;
            }
        }

        protected override BackgroundImage BackgroundImage
        {
            get
            {
                if (Component == null)
                {
                    return null;
                }
                BackgroundImage bgImage = Component.Style.BackgroundImage;
                // If any part of the image is inherited, a new BackgroundImage is built from the
                // computed style instead; without a style designer the result is null.
                if (bgImage.Source == ImageSource.Inherited || bgImage.Value.IsInheritedValue() || bgImage.MIMEType.IsInheritedValue() || bgImage.BackgroundRepeat.IsInheritedValue())
                {
                    if (StyleDesigner != null)
                    {
                        var source = StyleDesigner.ComputedStyle.BackgroundImage;
                        return new BackgroundImage()
                        {
                            Source = source.Source,
                            Value = source.Value,
                            MIMEType = source.MIMEType,
                            BackgroundRepeat = source.BackgroundRepeat
                        };
                    }
                    return null;
                }
                return bgImage;
            }
        }

        internal override StyleDesigner StyleDesigner
        {
            get { return _styleDesigner; }
        }

        public override SolidBrush BackgroundBrush
        {
            get
            {
                // FPL reports get no background brush.
                if (Utils.IsFplReport(Component)) return null;
                return base.BackgroundBrush;
            }
        }


        /// <summary>
        /// Smart-panel action list for the body, holding the designer it was created for.
        /// </summary>
        private sealed class BodyActionList : ContainerActionList
        {
            #region Private Fields
            private readonly BodyDesigner designer;
            #endregion
            #region C"Tor
            public BodyActionList(BodyDesigner designer)
                : base(designer)
            {
                if (designer == null)
                    throw new ArgumentException("designer");
                this.designer = designer;
            }
            #endregion
            #region Override Members
            public override DesignerActionItemCollection GetSortedActionItems()
            {
                DesignerActionItemCollection actionItems = new DesignerActionItemCollection();
                actionItems.Add(new DesignerActionHeaderItem("Appearance"));
                actionItems.Add(new DesignerActionHeaderItem("Layout"));

                // Only descriptors that IsDesignerProperty accepts for Body are added. Those
                // declared on BodyDesigner (shadow properties) target the designer, and all others
                // target the Body.
                foreach (PropertyDescriptor pd in designer.ShadowProperties.PropertyDescriptors)
                {
                    if (ReportComponentDesigner.IsDesignerProperty(pd, typeof(Body)))
                    {
                        actionItems.Add(new DesignerActionPropertyItem(pd, pd.ComponentType == typeof(BodyDesigner) ? (IComponent)designer : designer.Component));
                    }
                }

                InferCommandItems(this, actionItems);

                return actionItems;
            }
            #endregion
            #region Override Verb1/2 Methods
            [UICommand("5efc7975-14bc-11cf-9b2b-00aa00573819", 397, "UpdateGridItemsPropertiesStatus")]
            private CommandStatus OnProperties(System.Collections.ICollection paramsIn, out System.Collections.ICollection paramsOut)
            {
                // The execution context is cast to CommandID and cmd.ID is read without a null
                // check.
                CommandID cmd = this.PeekExecutionContext() as CommandID;
                paramsOut = null;
                // The smart panel opens only for command IDs 397 and 28; other IDs return NoError
                // without doing anything.
                if (cmd.ID == 397 || cmd.ID == 28)
                    this.designer.OpenSmartPanel();
                return CommandStatus.NoError;
            }
            [UICommand("5efc7975-14bc-11cf-9b2b-00aa00573819", 11, "UpdateChangeZindexStatus")]
            private CommandStatus OnBringToFront(System.Collections.ICollection paramsIn, out System.Collections.ICollection paramsOut)
            {
                base.OnBringToFront(paramsIn, out paramsOut);
                return CommandStatus.NoError;
            }
            [UICommand("5efc7975-14bc-11cf-9b2b-00aa00573819", 33, "UpdateChangeZindexStatus")]
            private CommandStatus OnSendToBack(System.Collections.ICollection paramsIn, out System.Collections.ICollection paramsOut)
            {
                base.OnSendToBack(paramsIn, out paramsOut);
                return CommandStatus.NoError;
            }

            [UICommand("5efc7975-14bc-11cf-9b2b-00aa00573819", 17, "UpdateOnDelete")]
            protected CommandStatus OnDelete(System.Collections.ICollection paramsIn, out System.Collections.ICollection paramsOut)
            {
                return base.OnDelete(paramsIn, out paramsOut);
            }
            /// <summary>
            /// The middle flag is true only when the primary selection is not the body itself, the
            /// report is not FPL, and the selection is not a protected content placeholder.
            /// </summary>
            private CommandState UpdateOnDelete(int cookie)
            {
                var masterContentService = GetService(typeof(IMasterContentService)) as IMasterContentService;

                var state = designer.SelectionService.PrimarySelection != designer.Component
                            && !Utils.IsFplReport(designer.Component)
                            && !Utils.IsProtectedContentPlaceHolder(masterContentService, designer.SelectionService.PrimarySelection as ReportItem);
                return new CommandState(true, state, false);
            }

            #endregion
        }

    }
}
