/*
 * Provides the design-time designer for a tablix report item, a grid made of a corner, a row
 * hierarchy, a column hierarchy and a body, whose cells each hold one report item shown as a child
 * designer control. Initialize wraps the model in a TxDesigner, whose properties become shadow
 * properties, and in a TxViewModel that computes the cell grid. Most other members read that grid,
 * so they need Initialize to have run and Dispose not to have run. Sizes flow from the view model
 * back to the model through FixDesignerBounds and SyncSizesWithViewModel, and edits are wrapped in
 * ComponentUpdate unless an undo is replaying them. The nested TablixActionList exposes smart-tag
 * properties and UI commands that run TablixOperations through the view model and compute each
 * command's state from its cookie.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.Actions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix.Operations;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Data;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.ReportData;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.QuaveRen.Design.ReportsLibrary;
using GrapeCity.QuaveRen.Design.Resources;
using static GrapeCity.QuaveRen.Design.Resources.Ddr.Resources;
using GrapeCity.QuaveRen.Design.Tools;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using DesignerActionItemCollection = GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionItemCollection;
using DesignerActionHeaderItem = GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionHeaderItem;
using DesignerActionPropertyItem = GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionPropertyItem;
using TextBox = GrapeCity.QuaveRen.PageReportModel.TextBox;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix
{
    /// <summary>
    /// Designer for a tablix: it keeps each cell's report item designer as a child control and also
    /// acts as the composite container that accepts, replaces and positions items dropped into
    /// cells.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [ToolboxItem(false)]
    internal sealed class TablixDesigner : ReportItemDesigner, IReportItemCompositeDesigner, IComponentUpdateProvider, IFixedSizeDesigner
    {
        /// <summary>
        /// Re-entrancy guard for ControlGlyph. While ViewModel.Glyph is being built, a nested read
        /// of ControlGlyph gets null instead of recursing into the view model again.
        /// </summary>
        private bool _isGlyphInitInProgress;
        /// <summary>
        /// Backing value returned by the explicit IComponentUpdateProvider.ComponentUpdate
        /// property.
        /// </summary>
        private ComponentUpdate _componentUpdate;
        /// <summary>
        /// Set at the end of the first Dispose(true or false) so later calls skip the cleanup and
        /// go straight to base.Dispose.
        /// </summary>
        private bool _isDisposed;

        /// <summary>
        /// Chooses a command context from the current selection, checked in a fixed priority order:
        /// whole columns, whole rows, then selected cells by area (body, column hierarchy, row
        /// hierarchy, and any other area counted as the corner). For example, if a body cell and a
        /// column-hierarchy cell are both selected but no whole column or row is, the body context
        /// wins because it is tested first.
        /// </summary>
        public Guid GetUIContext()
        {
            if (ViewModel.SelectedColumns.Any())
                return CommandConstants.TablixColumnHeaderUIContext;
            else if (ViewModel.SelectedRows.Any())
                return CommandConstants.TablixRowHeaderUIContext;
            else if (ViewModel.SelectedCells.Cells.Any(cell => cell.Area == Areas.Body))
                return CommandConstants.TablixBodyUIContext;
            else if (ViewModel.SelectedCells.Cells.Any(cell => cell.Area == Areas.ColumnHierarchy))
                return CommandConstants.TablixColumnHierarchyUIContext;
            else if (ViewModel.SelectedCells.Cells.Any(cell => cell.Area == Areas.RowHierarchy))
                return CommandConstants.TablixRowHierarchyUIContext;
            else if (ViewModel.SelectedCells.Cells.Any())
                return CommandConstants.TablixCornerUIContext;
            
            // With nothing selected, a tablix nested in another tablix takes over the outer tablix
            // glyph's context, so the outer grid's commands stay active. A top-level tablix falls
            // through to the generic context.
            var parentDesigner = Parent;
            if (parentDesigner != null && parentDesigner.ControlGlyph != null && (parentDesigner is TablixDesigner))
                return parentDesigner.ControlGlyph.UIContext;

            return CommandConstants.TablixUIContext;
        }

        /// <summary>
        /// Resolved on every access. It is null when the designer has no host, which
        /// DefaultReportItem and StyledReportItem check for.
        /// </summary>
        internal IDesignerHost Host => GetDesignerHost();
        /// <summary>
        /// Narrows the base report item with an `as` cast, so it yields null if the component is
        /// not a tablix. TablixActionList throws in that case.
        /// </summary>
        internal new GrapeCity.QuaveRen.PageReportModel.Tablix ReportItem => base.ReportItem as GrapeCity.QuaveRen.PageReportModel.Tablix;
        /// <summary>
        /// Null until Initialize creates it and again after Dispose. Most members dereference it
        /// without a check.
        /// </summary>
        internal TxViewModel ViewModel { get; private set; }
        /// <summary>
        /// Lets the fixed-size infrastructure reach the view model's glyph. It yields null before
        /// Initialize instead of throwing.
        /// </summary>
        FixedSizeGlyph IFixedSizeDesigner.FixedSizeGlyph
        {
            get
            {
                if (ViewModel == null)
                    return null;
                return ViewModel.FixedSizeGlyph;
            }
        }

        DesignPoint IFixedSizeDesigner.CurrentLocation => CurrentLocation;

        /// <summary>
        /// Returns null, with a trace entry, if the view model is not built yet. It also returns
        /// null on a re-entrant read while the glyph is being created.
        /// </summary>
        public override Glyph ControlGlyph
        {
            get
            {
                if (ViewModel == null)
                {
                    Trace.TraceError("Attempt to get ControlGlyph before view model has been initialized");
                    return null;
                }

                if (_isGlyphInitInProgress) return null;
                _isGlyphInitInProgress = true;
                try
                {
                    return ViewModel.Glyph;
                }
                finally
                {
                    _isGlyphInitInProgress = false;
                }
            }
        }

        /// <summary>
        /// Minimal size in twips. Cells are grouped by their start row, and each row contributes
        /// the largest minimal height of its cells. A row whose largest value is 0 contributes the
        /// grid's minimum cell height instead, and the widths are handled the same way per start
        /// column. Example: row 0 has cell minima 300 and 500 and row 1 has only zeros; with a grid
        /// minimum of 250 the height is 500 + 250 = 750. A cell spanning rows counts entirely
        /// against its start row.
        /// </summary>
        protected internal override DesignSize MinimalSize
        {
            get
            {
                var height = ViewModel.Cells
                    .GroupBy(cell => cell.StartRowIndex, cell => cell.ReportItemDesigner.MinimalSize.Height)
                    .Select(g => g.Max(x => x.ToTwips())).Sum(x => x == 0 ? DesignerCultureService.GridUIMinCellSize.Height.ToTwips() : x);
                var width = ViewModel.Cells
                    .GroupBy(cell => cell.StartColumnIndex, cell => cell.ReportItemDesigner.MinimalSize.Width)
                    .Select(g => g.Max(x => x.ToTwips())).Sum(x => x == 0 ? DesignerCultureService.GridUIMinCellSize.Width.ToTwips() : x);

                // Both lengths are expressed in the unit of the grid minimum height, so width and
                // height share one unit.
                var unit = DesignerCultureService.GridUIMinCellSize.Height.OriginalUnit;
                var minSize = new DesignSize(Length.FromTwips(width, unit), Length.FromTwips(height, unit));

                // A nested tablix is clamped to the largest size its parent allows. A top-level
                // one keeps the computed minimum.
                if (Parent == null)
                    return minSize;

                return Utils.RestrictAtMaxSize(minSize, Parent.MaximalSize);
            }
        }

        /// <summary>
        /// Runs once per type. It registers the tablix default width and height as the preferred
        /// size for new tablixes, but only if the global culture service is available.
        /// </summary>
        static TablixDesigner()
        {
            var service =
                GlobalServices.Instance.GetService(typeof(DesignerCultureService)) as DesignerCultureService;

            service?.AddPreferableComponentSize(typeof(TablixDesigner),
                new DesignSize(service.TablixDefaultWidth, service.TablixDefaultHeight));
        }

        /// <summary>
        /// Order matters here. base.Initialize sites the component so ReportItem and Site are
        /// usable. The corner is created if missing because the internal designer and view model
        /// read it. Shadow properties are set up before the view model is built, and the action
        /// list is added last because its constructor reads ViewModel.
        /// </summary>
        public override void Initialize(IComponent component)
        {
            base.Initialize(component);
            AccessibleName = component.Site.Name;
            if (ReportItem.TablixCorner == null)
                ReportItem.TablixCorner = new TablixCorner();
            InitializeProperties();
            ViewModel = new TxViewModel(this);
            ViewModel.Update(false, true);
            ActionLists.Add(new TablixActionList(this));
        }

        /// <summary>
        /// Wraps the tablix model. Its properties shadow the designer's own, and its corner,
        /// hierarchies and body collections are what InitializeComponentDefaults fills and the
        /// size-sync methods write to.
        /// </summary>
        internal TxDesigner InternalDesigner { get; private set; }

        /// <summary>
        /// Falls back to the base style designer until InitializeProperties has created the
        /// internal designer.
        /// </summary>
        internal override StyleDesigner StyleDesigner => InternalDesigner == null ? base.StyleDesigner : InternalDesigner.Style;

        /// <summary>
        /// Registers every property of the internal designer as a shadow property under the same
        /// name, so property-grid edits go to the TxDesigner instead of the raw model.
        /// </summary>
        private void InitializeProperties()
        {
            InternalDesigner = new TxDesigner(ReportItem, this);
            foreach (PropertyDescriptor o in InternalDesigner.GetProperties().OfType<PropertyDescriptor>())
                ShadowProperties[o.Name] = o;
        }

        /// <summary>
        /// Creates the placeholder text box used for empty or cleared cells. It is created through
        /// the host so it is sited and gets a designer, then placed at the origin, parented to the
        /// tablix and given its designer's defaults. It returns null without a host.
        /// </summary>
        internal ReportItem DefaultReportItem()
        {
            if (Host == null)
                return null;
            var reportItem = (TextBox)Host.CreateComponent(typeof(TextBox));
            InitializeNewItem(reportItem);
            var designer = Host.GetDesigner(reportItem) as ReportItemDesigner;
            designer?.InitializeComponentDefaults();

            return reportItem;
        }

        /// <summary>
        /// Builds a text box whose style is a clone of the given one, so the new cell never shares
        /// a Style instance with its source, and adds it to the host container to site it. Unlike
        /// DefaultReportItem it does not apply designer defaults.
        /// </summary>
        internal ReportItem StyledReportItem(Style style)
        {
            if (Host == null)
                return null;
            var reportItem = new TextBox {Style = (Style) ((ICloneable) style).Clone()};
            InitializeNewItem(reportItem);
            Host.Container.Add(reportItem);

            return reportItem;
        }

        /// <summary>
        /// Position is zeroed because the cell, not the item, decides where it appears. The layer
        /// is copied so the cell item is on the tablix's layer.
        /// </summary>
        private void InitializeNewItem(ReportItem reportItem)
        {
            reportItem.Top = reportItem.Left = DesignerCultureService.ZeroLength;
            reportItem.LayerName = LayerName;
            reportItem.Parent = ReportItem;
        }

        /// <summary>
        /// Each call builds a fresh 1×1 cell with its own new text box, so no two cells share a
        /// report item.
        /// </summary>
        private CellContents DefaultCell()
        {
            return new CellContents {ColSpan = 1, RowSpan = 1, ReportItem = DefaultReportItem()};
        }

        /// <summary>
        /// Builds the smallest complete tablix: one corner cell, one column group, one row group,
        /// and a 1×1 body. Every header and body track gets half of the component size. Example: a
        /// 4000×2000 twip component gets a 2000-wide row header plus a 2000-wide body column, and a
        /// 1000-high column header plus a 1000-high body row, which adds back up to 4000×2000.
        /// </summary>
        public override void InitializeComponentDefaults()
        {
            base.InitializeComponentDefaults();
            var defaultWidth = Length.FromTwips(ComponentSize.Width.ToTwips() / 2, ComponentSize.Width.OriginalUnit);
            var defaultHeight = Length.FromTwips(ComponentSize.Height.ToTwips() / 2, ComponentSize.Height.OriginalUnit);
            var cornerRow = new TxCornerRowDesigner(new TablixCornerRow());
            cornerRow.CornerCells.Add(new TxCornerCellDesigner(new TablixCornerCell {CellContents = DefaultCell()}));
            InternalDesigner.Corner.CornerRows.Add(cornerRow);

            // Group names are derived from the tablix name, such as "<name>_ColumnGroup1", and
            // start with a single empty-string group expression. AssignDataToCell later treats
            // that case as "no grouping yet".
            var columnMember = new TablixMember
            {
                Grouping = new Grouping {Name = ReportItem.Name + "_ColumnGroup1", GroupExpressions = {ExpressionInfo.EmptyString}},
                TablixHeader = new TablixHeader {CellContents = DefaultCell(), Size = defaultHeight}
            };
            // A column header occupies height, so its Size is the half height. The row header
            // below gets the half width for the same reason.
            InternalDesigner.ColumnHierarchy.Members.Add(new TxMemberDesigner(columnMember, false));

            var rowMember = new TablixMember
            {
                Grouping = new Grouping {Name = ReportItem.Name + "_RowGroup1", GroupExpressions = {ExpressionInfo.EmptyString}},
                TablixHeader = new TablixHeader {CellContents = DefaultCell(), Size = defaultWidth}
            };
            InternalDesigner.RowHierarchy.Members.Add(new TxMemberDesigner(rowMember, true));

            InternalDesigner.Body.BodyColumns.Add(new TxBodyColumnDesigner(new TablixColumn {Width = defaultWidth}));
            var bodyRow = new TxBodyRowDesigner(new TablixRow {Height = defaultHeight});
            bodyRow.Cells.Add(new TxBodyCellDesigner(new TablixCell { CellContents = DefaultCell() }));
            InternalDesigner.Body.BodyRows.Add(bodyRow);
            // Rebuilds the grid from the new model, then pushes the resulting cell bounds and
            // track sizes back to the designers and model.
            ViewModel.Update(false);
            FixDesignerBounds();

            // InitSize is raised only around this first resize, so the view model can tell initial
            // layout apart from a user resize. The Size is set in display units, and the view
            // model gets the design size.
            var size = ComponentSize;
            ViewModel.InitSize = true;
            Size = ConversionService.ToDisplaySize(size.Width, size.Height);
            ViewModel.Resize(size);
            ViewModel.InitSize = false;
        }

        /// <summary>
        /// Adds to the base offset the widths of all columns left of the child's start column and
        /// the heights of all rows above its start row. Example: a cell starting at column 2 with
        /// columns 1000 and 1500 twips wide gets x = base + 2500. Non-report-item children, an
        /// incomplete view model, an unknown cell, or an index past the track counts fall back to
        /// the base offset.
        /// </summary>
        internal override SizeF GetReportOffsetForChild(ReportComponent child)
        {
            var offset = base.GetReportOffsetForChild(child);
            var childItem = child as ReportItem;
            if (childItem == null) return offset;
            if (ViewModel == null ||
                ViewModel.Cells == null ||
                ViewModel.Columns == null ||
                ViewModel.Rows == null)
            {
                return offset;
            }

            var cell = ViewModel.Cells.FirstOrDefault(c => c.ReportItem == childItem);
            if (cell == null ||
                ViewModel.Rows.Count <= cell.StartRowIndex ||
                ViewModel.Columns.Count <= cell.StartColumnIndex)
                return offset;

            float x = offset.Width
                + ViewModel.Columns.Take(cell.StartColumnIndex).Aggregate(0f, (sum, column) => sum + column.Width.ToTwips());
            float y = offset.Height
                + ViewModel.Rows.Take(cell.StartRowIndex).Aggregate(0f, (sum, row) => sum + row.Height.ToTwips());

            return new SizeF(x, y);
        }

        /// <summary>
        /// Shadowed Size property shown in the property grid. The getter is the plain base size;
        /// the setter decides whether the grid must be resized.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Size")]
        [LocalizedCategory("Layout")]
        [ShadowProperty(ResourceKey.PropertySize, ResourceKey.PropertySizeDescription, true)]
        protected override DesignSize ComponentSize
        {
            get { return base.ComponentSize; }
            set
            {
                // During undo or while a tablix operation runs, those flows manage the grid
                // themselves. Only the stored size and fixed size are updated here, with no view
                // model resize.
                if (UndoService.UndoInProgress || ViewModel.IsTablixOperationInProgress)
                {
                    base.ComponentSize = value;
                    FixedSize = UpdateFixedSize(
                        new DesignSize(ReportItem.FixedWidth, ReportItem.FixedHeight),
                        ComponentSize);
                }
                else
                {
                    // In a user edit, the size, the fixed size, the grid resize and the write-back
                    // of track sizes are grouped in one component update, so they undo as one
                    // step.
                    using (new ComponentUpdate(Component))
                    {
                        base.ComponentSize = value;
                        FixedSize = UpdateFixedSize(
                            new DesignSize(ReportItem.FixedWidth, ReportItem.FixedHeight),
                            ComponentSize);
                        ViewModel.Resize(base.ComponentSize);
                        SyncSizesWithViewModel();
                    }
                }
            }
        }

        /// <summary>
        /// Writes the view model's track sizes back through the row, column and header designers'
        /// setters. Body columns are mapped by offset from the body range: if the body starts at
        /// view column 1 after one row-header column, view column 1 goes to BodyColumns[0]. A
        /// column-hierarchy header gets the height of the rows it spans; for example, a header at
        /// row 0 with RowSpan 2 gets GetRowIntervalLength(0, 1). A row-hierarchy header likewise
        /// gets the width of its columns.
        /// </summary>
        public void SyncSizesWithViewModel()
        {
            var designer = ViewModel.Designer.InternalDesigner;
            var area = ViewModel.BodyRange;

            for (var i = area.StartColumn; i <= area.EndColumn; i++)
                designer.Body.BodyColumns[i - area.StartColumn].SetWidth(ViewModel.Columns[i].Width);
            for (var i = area.StartRow; i <= area.EndRow; i++)
                designer.Body.BodyRows[i - area.StartRow].SetHeight(ViewModel.Rows[i].Height);
            foreach (var cell in ViewModel.Cells.Where(cell => cell.Member != null))
            {
                var header = cell.Member.Header;
                if (cell.Area == Areas.ColumnHierarchy)
                    header.SetSize(ViewModel.GetRowIntervalLength(cell.Row.Index, cell.Row.Index + cell.RowSpan - 1));
                else if (cell.Area == Areas.RowHierarchy)
                    header.SetSize(ViewModel.GetColumnIntervalLength(cell.Column.Index, cell.Column.Index + cell.ColSpan - 1));
                FixCellDesignerBounds(cell);
            }
        }

        /// <summary>
        /// Getter converts the model's fixed width and height into a design size. Setter clamps the
        /// value first and then writes both dimensions.
        /// </summary>
        internal DesignSize FixedSize
        {
            get { return GetComponentFixedSize(ReportItem.FixedWidth, ReportItem.FixedHeight); }
            set
            {
                value = RestrictFixedSize(value);

                // Outside undo the write is wrapped in a component update so it is recorded.
                // During undo it is written directly, so replaying it does not record a new step.
                if (!UndoService.UndoInProgress)
                {
                    using (new ComponentUpdate(Component))
                    {
                        ReportItem.FixedWidth = value.Width;
                        ReportItem.FixedHeight = value.Height;
                    }
                }
                else
                {
                    ReportItem.FixedWidth = value.Width;
                    ReportItem.FixedHeight = value.Height;
                }
            }
        }

        /// <summary>
        /// A tablix placed inside a grid parent has its size, location and fixed size dictated by
        /// the parent cell, so those properties are hidden there.
        /// </summary>
        protected override bool IsApplicable(string propertyName)
        {
            if (IsParentGrid)
            {
                switch (propertyName)
                {
                    case "ComponentSize":
                    case "ComponentLocation":
                    case "FixedSize":
                        return false;
                }
            }

            return base.IsApplicable(propertyName);
        }

        protected override void OnComponentChanged(object sender, ComponentChangedEventArgs e)
        {
            // The fixed-size area is invalidated for every change, before the base handler runs.
            InvalidateFixedSizeArea(e, InternalDesigner);

            // For a change to this tablix on a member that requires size synchronisation,
            // IsComponentChanging is raised around the base handling so the view model can react
            // to it as a model-driven change.
            if (e != null && e.Component == Component && Utils.GetSynchSize(e.Member))
            {
                ViewModel.IsComponentChanging = true;
                base.OnComponentChanged(sender, e);
                ViewModel.IsComponentChanging = false;
            }
            else
                base.OnComponentChanged(sender, e);
        }

        /// <summary>
        /// Refreshes from the model. The view model must be rebuilt before FixDesignerBounds reads
        /// its cells and tracks.
        /// </summary>
        public override void SynchronizeWithComponent()
        {
            base.SynchronizeWithComponent();
            ViewModel.Update(false);
            FixDesignerBounds();
        }

        /// <summary>
        /// Pushes the current view model layout to the designers and the model. Unlike
        /// SyncSizesWithViewModel it assigns Width, Height and Size on the model components
        /// directly instead of going through the designers' setters. It relies on the body range
        /// matching the BodyColumns and BodyRows counts.
        /// </summary>
        internal void FixDesignerBounds()
        {
            foreach (TxCell cell in ViewModel.Cells)
                FixCellDesignerBounds(cell);

            var designer = ViewModel.Designer.InternalDesigner;
            var area = ViewModel.BodyRange;

            for (var i = area.StartColumn; i <= area.EndColumn; i++)
                designer.Body.BodyColumns[i - area.StartColumn].Component.Width = ViewModel.Columns[i].Width;
            for (var i = area.StartRow; i <= area.EndRow; i++)
                designer.Body.BodyRows[i - area.StartRow].Component.Height = ViewModel.Rows[i].Height;
            foreach (var cell in ViewModel.Cells.Where(cell => cell.Member != null))
            {
                var header = cell.Member.Header;
                if (cell.Area == Areas.ColumnHierarchy)
                    header.Component.Size = ViewModel.GetRowIntervalLength(cell.Row.Index, cell.Row.Index + cell.RowSpan - 1);
                else if (cell.Area == Areas.RowHierarchy)
                    header.Component.Size = ViewModel.GetColumnIntervalLength(cell.Column.Index, cell.Column.Index + cell.ColSpan - 1);
            }
        }

        /// <summary>
        /// Places one cell's designer at the grid bounds of that cell. It then sizes the report
        /// item to the cell's size as reported by the designer and repairs nested children. A null
        /// cell, a cell without designer, or a designer whose component is not a report item stops
        /// early.
        /// </summary>
        internal void FixCellDesignerBounds(TxCell cell)
        {
            if (cell == null) return;
            var cellReportItem = cell.ReportItemDesigner;
            if (cellReportItem == null) return;

            cellReportItem.Bounds = ViewModel.GetCellBounds(cell);

            var item = cellReportItem.Component as ReportItem;
            if (item == null)
                return;

            Length width, height;
            cellReportItem.GetParentCellSize(out width, out height);
            item.Width = width;
            item.Height = height;
            EnsureChildrenSize(item);
        }

        /// <summary>
        /// Walks the child designer controls of a report item recursively. Any child whose designer
        /// has zero width or height while its model dimension is not zero is resynchronised from
        /// its component. It stops at unsited items or items whose designer is not a Control.
        /// </summary>
        private static void EnsureChildrenSize(ReportItem reportItem)
        {
            if (reportItem == null || reportItem.Site == null)
                return;

            var host = reportItem.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
            var designer = host?.GetDesigner(reportItem) as Control;

            if (designer == null)
                return;

            foreach (var control in designer.Controls)
            {
                var itemDesigner = control as ReportItemDesigner;

                if (itemDesigner?.ReportItem == null)
                    continue;

                // Length.Zero stands for "no size set" in this check, so children deliberately
                // sized zero in the model are left alone.
                var undefined = Length.Zero;

                if (itemDesigner.Width == 0 && itemDesigner.ReportItem.Width != undefined ||
                    itemDesigner.Height == 0 && itemDesigner.ReportItem.Height != undefined)
                {
                    itemDesigner.SynchronizeWithComponent();
                }

                EnsureChildrenSize(itemDesigner.ReportItem);
            }
        }

        /// <summary>
        /// After the tablix glyph exists, the most recently added child control's glyph is raised
        /// in front of it, so that child stays reachable for selection.
        /// </summary>
        internal override void OnControlGlyphInitialized()
        {
            if (Controls.Count > 0)
            {
                var reportItemDesigner = Controls[Controls.Count - 1] as ReportItemDesigner;

                if (reportItemDesigner != null)
                {
                    var itemDesigner = reportItemDesigner;
                    if (itemDesigner.ControlGlyph != null)
                        BehaviorService.BringGlyphToFront(ControlGlyph, itemDesigner.ControlGlyph);
                }
            }
        }

        /// <summary>
        /// Empty override: copying properties from another item has no effect on a tablix.
        /// </summary>
        public override void CopyReportItemProperties(ReportItem fromItem)
        {
        }

        /// <summary>
        /// The drop location is ignored. The item goes to the first selected cell, or the first
        /// cell when nothing is selected, and false is returned if there is no cell or the
        /// assignment is refused.
        /// </summary>
        bool IReportItemCompositeDesigner.Add(ReportItem reportItem, DesignPoint location)
        {
            var cell = GetCellForItemAdding();
            return cell != null && ViewModel.AssignReportItemToCell(reportItem, cell);
        }

        /// <summary>
        /// Creates an item of the requested type sized for the target cell and places it there. It
        /// returns null if there is no cell or if the view model could not create the item.
        /// </summary>
        public ReportItem Add(Type reportItemType)
        {
            var cell = GetCellForItemAdding();
            if (cell == null)
                return null;
            var reportItem = ViewModel.CreateCellItem(reportItemType, cell);
            if (reportItem == null)
                return null;
            ViewModel.AssignReportItemToCell(reportItem, cell);

            return reportItem;
        }

        /// <summary>
        /// Returns null when the grid is missing or empty. The context is created fresh so it
        /// reflects the current selection.
        /// </summary>
        private TxCell GetCellForItemAdding()
        {
            if (ViewModel == null || ViewModel.Cells.Count == 0)
                return null;
            var context = ViewModel.CreateContext();

            if (context.SelectedCells.Count == 0)
                return ViewModel.Cells.FirstOrDefault();
            return context.SelectedCells.FirstOrDefault();
        }

        /// <summary>
        /// Location and size are ignored because cell geometry fixes both.
        /// </summary>
        public ReportItem Add(Type reportItemType, DesignPoint location, DesignSize size)
        {
            return Add(reportItemType);
        }

        /// <summary>
        /// Returns false, so items cannot be removed from a tablix through the composite interface;
        /// cells are cleared with OnDelete instead.
        /// </summary>
        public bool Delete(ReportItem item)
        {
            return false;
        }

        /// <summary>
        /// Cell items are child controls of this designer, so membership is a control-collection
        /// lookup.
        /// </summary>
        public bool Contains(ReportItemDesigner itemDesigner)
        {
            return Controls.Contains(itemDesigner);
        }

        /// <summary>
        /// Point-aware check layered on CanAccept(data). Only a DataObjectNavigator payload can
        /// produce true here. A navigator that is not a glyph drag, or a drag of several glyphs, is
        /// accepted. A single dragged item is accepted only if the cell under the point is at least
        /// as wide and as high as that item's minimal size; otherwise the result is false.
        /// </summary>
        public CompositionCapabilities CanAccept(Point point, object data)
        {
            if ((bool)CanAccept(data))
            {
                var navigator = data as DataObjectNavigator;
                if (navigator != null)
                {
                    var glyphs = navigator.GetObject() as GlyphCollection;
                    if (glyphs == null)
                        return new CompositionCapabilities(true);

                    if (glyphs.Count > 1 || glyphs[0] == null || glyphs[0].Component == null)
                        return new CompositionCapabilities(true);

                    var reportItem = glyphs[0].Component as ReportItem;
                    var itemDesigner = Host.GetDesigner(reportItem) as ReportItemDesigner;
                    var cell = ViewModel.GetCellFromPoint(point);
                    if (itemDesigner != null && cell != null && cell.ReportItemDesigner != null)
                    {
                        var size = itemDesigner.MinimalSize;
                        return new CompositionCapabilities(cell.ReportItemDesigner.ComponentWidth >= size.Width && cell.ReportItemDesigner.ComponentHeight >= size.Height);
                    }
                }
            }

            return new CompositionCapabilities(false);
        }

        /// <summary>
        /// Dispatches on the kind of dragged data. Null data or data containing a content
        /// placeholder is refused; report items and types go through the type filter; library items
        /// go through the report check; report data fields are accepted; a navigator of a single
        /// glyph is judged by its component type.
        /// </summary>
        public CompositionCapabilities CanAccept(object data)
        {
            if (data == null || Utils.DataContainsContentPlaceHolder(Host, data))
                return new CompositionCapabilities(false);

            if (data is ReportItem)
                return new CompositionCapabilities(CanAccept(data.GetType()));
            if (data is Type)
                return new CompositionCapabilities(CanAccept(data as Type));
            if (data is PageReportItem)
                return new CompositionCapabilities(CanAccept(data as PageReportItem));

            var navigator = data as DataObjectNavigator;
            if (navigator != null)
            {
                if (navigator.ObjectCategory == DataObjectNavigator.Category.ReportsLibraryReportItem)
                {
                    var reportItem = (PageReportItem)navigator.SerializedData;
                    return new CompositionCapabilities(CanAccept(reportItem));
                }

                if (navigator.ObjectCategory == DataObjectNavigator.Category.ReportData)
                    return new CompositionCapabilities(true);

                if (navigator.ObjectCategory == DataObjectNavigator.Category.ReportItem)
                    return new CompositionCapabilities(CanAccept(navigator.ObjectType));

                var glyphs = navigator.GetObject() as GlyphCollection;
                if (glyphs == null)
                    return new CompositionCapabilities(false);

                // Several glyphs, or one without a component, are refused at this level.
                if (glyphs.Count > 1 || glyphs[0] == null || glyphs[0].Component == null)
                    return new CompositionCapabilities(false);

                return new CompositionCapabilities(CanAccept(glyphs[0].Component.GetType()));
            }

            return new CompositionCapabilities(false);
        }

        /// <summary>
        /// Returns false: items are never moved into a tablix as a group through this path.
        /// </summary>
        public bool TransferItems(ReportItemCollection reportItems, Point offset, bool move)
        {
            return false;
        }

        public void ValidateBounds()
        {
        }

        public void SetBounds(DesignPoint location, DesignSize size)
        {
        }

        /// <summary>
        /// Forwards the child's new bounds to SetBounds.
        /// </summary>
        public void NotifyChildBoundsUpdate(ReportItem childItem, DesignPoint location, DesignSize size)
        {
            SetBounds(location, size);
        }

        /// <summary>
        /// Returns the origin with an empty container offset. Cell placement comes from
        /// GetCellBounds and GetReportOffsetForChild instead. GetComponentPosition below does the
        /// same.
        /// </summary>
        public Point GetDesignerPosition(ReportItem item, out Point containerOffset)
        {
            containerOffset = Point.Empty;
            return Point.Empty;
        }

        public Point GetComponentPosition(ReportItem item, out Point containerOffset)
        {
            containerOffset = Point.Empty;
            return Point.Empty;
        }

        public void RePositionInContainer(ReportItem item, bool updateLocation, bool updateSize)
        {
        }

        /// <summary>
        /// Swaps the item in whichever cell holds oldInstance, then rebuilds the grid. A null
        /// oldInstance is traced and ignored, and an item that is not in any cell is ignored
        /// silently.
        /// </summary>
        public void ReplaceItem(ReportItem oldInstance, ReportItem newInstance)
        {
            if (oldInstance == null)
            {
                Trace.TraceError("ReplaceItem: Invalid report item to replace, ignoring");
                return;
            }

            var cell = ViewModel.Cells.FirstOrDefault(c => c.ReportItem == oldInstance);
            if (cell == null)
                return;
            AssignReportItemToCell(newInstance, cell);
            ViewModel.Update(false);

            // When the replacement keeps the old name, a change notification for the whole tablix,
            // with no member, is raised explicitly.
            if (oldInstance.Name == newInstance.Name)
            {
                var componentChange = Host.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
                componentChange?.OnComponentChanged(Component, null, null, null);
            }
        }

        /// <summary>
        /// Type filter for cell contents: null, Line and any Line subclass, and TableOfContents are
        /// refused; every other type is allowed.
        /// </summary>
        internal static bool CanAccept(Type type)
        {
            return type != null && !typeof(Line).IsAssignableFrom(type) && type != typeof(TableOfContents);
        }

        /// <summary>
        /// Library items: in a server report only remote items are accepted. Otherwise anything
        /// except a TableOfContents, matched by type name, is accepted. The CompositionCapabilities
        /// values are converted straight back to bool.
        /// </summary>
        private bool CanAccept(PageReportItem item)
        {
            var report = ((PageReport)Host.GetService(typeof(PageReport))).Report;
            if (!item.IsRemote && report.IsServerReport())
                return (bool)new CompositionCapabilities(false);
            return (bool)new CompositionCapabilities(item.Type != typeof(TableOfContents).Name);
        }

        /// <summary>
        /// Finds the cell currently holding oldReportItem. If none does, the cell is null and the
        /// overload below returns false.
        /// </summary>
        public bool AssignReportItemToCell(ReportItem newReportItem, ReportItem oldReportItem)
        {
            return AssignReportItemToCell(newReportItem, ViewModel.Cells.FirstOrDefault(x => x.ReportItem == oldReportItem));
        }

        /// <summary>
        /// Replaces a cell's report item. The new item is sited, attached, parented to the tablix
        /// and given a designer control, and the old item and its designer are destroyed and
        /// removed. On any refusal the old item is restored and the new one destroyed. Outside undo
        /// the whole exchange sits in one component update that commits only on success.
        /// </summary>
        public bool AssignReportItemToCell(ReportItem reportItem, TxCell cell)
        {
            if (reportItem == null || cell == null || cell.ReportItemDesigner == null)
                return false;

            if (cell.Contents == null)
                return false;

            var oldDesigner = cell.ReportItemDesigner;
            var oldReportItem = cell.ReportItem;
            // No update is opened during undo, because the undo service is already replaying
            // recorded changes.
            var update = UndoService.UndoInProgress ? null : new ComponentUpdate(ReportItem);
            var commit = false;

            try
            {
                // The cell is detached first so that neither item is attached to it while the old
                // one is torn down and the new one sited.
                cell.Contents.ReportItem = null;
                var oldInSync = false;
                // When both items carry the same name, the old one is destroyed before the new one
                // is sited under that name. oldInSync keeps it from being destroyed a second time
                // further down.
                if (oldReportItem.Name == reportItem.Name)
                {
                    var fullressurection = oldReportItem.GetType() != reportItem.GetType() ||
                                           oldReportItem.Name != reportItem.Name;
                    Utils.DestroyRecursively(Host, oldReportItem, null, fullressurection);
                    oldInSync = true;
                }
                Utils.SiteReportComponent(Host, reportItem);
                cell.Contents.ReportItem = reportItem;
                reportItem.Parent = ReportItem;
                var designer = Host.GetDesigner(reportItem) as ReportItemDesigner;

                // Without a designer the new item cannot be shown. The old item is put back, the
                // new one destroyed, and false is returned, so the update is rolled back.
                if (designer == null)
                {
                    cell.Contents.ReportItem = oldReportItem;
                    Utils.DestroyRecursively(Host, reportItem, null, true);
                    return false;
                }

                // A text box replacing another cell item keeps that cell's AutoMergeMode setting
                // by reusing the old designer's shadow descriptor.
                if (designer is TextBoxDesigner)
                {
                    var descriptor = oldDesigner.ShadowProperties["AutoMergeMode"];
                    if (descriptor != null)
                        designer.ShadowProperties["AutoMergeMode"] = descriptor;
                }
                Controls.Add(designer);

                // The minimal size is read after the designer joins the controls, then compared
                // with the cell's current size.
                var min = designer.MinimalSize;

                if (!UndoService.UndoInProgress)
                {
                    // A new item larger than its cell is rejected outside undo: it is removed and
                    // destroyed, the old item is restored, and the user is told the operation was
                    // rolled back. During undo the check is skipped so recorded states are
                    // restored as they were.
                    if (cell.Width < min.Width || cell.Height < min.Height)
                    {
                        Controls.Remove(designer);
                        cell.Contents.ReportItem = oldReportItem;
                        Utils.DestroyRecursively(Host, reportItem, null, true);

                        ((IUIService)Host.GetService(typeof(IUIService)))
                            .ShowMessage(TablixResources.TablixOperationRollbackMessage,
                                TablixResources.TablixOperationCaption, MessageBoxButtons.OK);
                        return false;
                    }
                }

                // Destroys the old item here only if the same-name branch above did not already do
                // so. It is fully resurrected when its type or name differs.
                if (!oldInSync)
                {
                    var fullressurection = oldReportItem.GetType() != reportItem.GetType() ||
                                           oldReportItem.Name != reportItem.Name;
                    Utils.DestroyRecursively(Host, oldReportItem, null, fullressurection);
                }
                Controls.Remove(oldDesigner);

                // Refreshes the cached type descriptor so the property grid shows the new item's
                // properties.
                TypeDescriptor.Refresh(reportItem);
                commit = true;
            }
            finally
            {
                // Commits on success and rolls back on every early return or exception. The update
                // is null during undo, and nothing happens then.
                if (update != null)
                {
                    if (commit)
                        update.Commit();
                    else
                        update.Rollback();
                }
            }
            return true;
        }

        /// <summary>
        /// Binds a data field dropped on a cell. It works only when the cell's designer can select
        /// fields and the payload is report data; otherwise it returns false without changes. All
        /// property changes share one component update.
        /// </summary>
        public bool AssignDataToCell(DataObjectNavigator dataNavigator, TxCell cell)
        {
            if (cell == null)
                return false;
            var itemDesigner = cell.ReportItemDesigner;
            var textDesigner = itemDesigner as TextItemDesigner;

            if (!(itemDesigner is IFieldSelectorDesigner) ||
                dataNavigator == null ||
                dataNavigator.ObjectCategory != DataObjectNavigator.Category.ReportData)
            {
                return false;
            }

            var designer = itemDesigner;
            var isBodyArea = cell.Area == Areas.Body;
            ExpressionInfo dataElementName;
            string dataSetName;
            // Body cells and header cells get the field value in different forms, which is why the
            // area flag is passed along. The call also returns the element and dataset names.
            var value = Utils.GetFieldValue(ReportItem, dataNavigator, isBodyArea, false, out dataElementName,
                out dataSetName);

            using (new ComponentUpdate(Component))
            {
                // The tablix takes the dropped field's dataset only when it has none yet; an
                // existing dataset is kept.
                if (string.IsNullOrEmpty(ReportItem.DataSetName))
                    SetShadowProperty("DataSetName", dataSetName);

                designer.SetShadowProperty("Value", value);
                designer.SetShadowProperty("DataElementName", dataElementName.Expression);

                // Nodes[0] is read without a count check, so the navigator is expected to hold at
                // least one node here.
                var node = dataNavigator.Nodes[0].GetObject() as ISchemaField;
                if (node != null && 
                    textDesigner != null && 
                    Utils.IsNumericOrDateField(node) &&
                    textDesigner.StyleDesigner.TextAlignProperty != null)
                {
                    // Numeric and date fields dropped into a text item are right-aligned, but only
                    // when its style exposes a text-align property.
                    textDesigner.StyleDesigner.TextAlignProperty.SetValue( textDesigner.StyleDesigner, ExpressionInfo.FromString("Right"));
                }

                if (designer is ImageDesigner)
                {
                    // An image bound to a field reads from the database when the field is unknown
                    // or its type is an array, and is embedded otherwise. The MIME type is set to
                    // bitmap in both cases.
                    var imageSource = node == null || node.DataType.IsArray ? ImageSource.Database : ImageSource.Embedded;
                    designer.SetShadowProperty("Source", imageSource);
                    designer.SetShadowProperty("MIMEType", ExpressionInfo.FromString("image/bmp"));
                }

                if (cell.Member != null && cell.Member.Group != null)
                {
                    var memberGroup = cell.Member.Group;
                    var exps = memberGroup.GroupExpressions;

                    // A header cell whose group has no expression, or only one empty expression
                    // (the state InitializeComponentDefaults creates), gets named after the field
                    // and grouped on the field value. Spaces are stripped first, so "Unit Price"
                    // becomes "UnitPrice" before GenerateGroupName. A group that already has an
                    // expression is left unchanged.
                    if (exps == null || exps.Count == 0 || (exps.Count == 1 && Utils.IsEmptyExpression(exps[0].Component)))
                    {
                        memberGroup.NameProperty.SetValue(memberGroup.Component,
                            ViewModel.GenerateGroupName(cell.Area == Areas.ColumnHierarchy, dataElementName.ToString().Replace(" ", string.Empty)));
                        if (exps != null)
                        {
                            exps.Clear();
                            exps.Add(new ExpressionDesigner(memberGroup.Component.GroupExpressions, value, 1));
                        }
                    }
                }
            }

            return true;
        }

        ComponentUpdate IComponentUpdateProvider.ComponentUpdate => _componentUpdate;

        /// <summary>
        /// Runs its cleanup once. While still sited it destroys cell items and track descriptors,
        /// and it disposes the view model. DisposeItems runs first because DisposeRowsAndColumns
        /// reads the view model's descriptors. base.Dispose runs even if that cleanup throws.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_isDisposed)
                return;

            try
            {
                if (disposing)
                {
                    if (ReportItem.Site != null)
                        DisposeItems();

                    if (ViewModel != null)
                    {
                        ViewModel.Dispose();
                        ViewModel = null;
                    }
                }

                _isDisposed = true;
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Destroys every cell's report item found in the model, including nested ones, passing the
        /// designer returned by GetFplDesigner to each destruction. It then destroys the row and
        /// column descriptors. An unsited tablix is only traced.
        /// </summary>
        private void DisposeItems()
        {
            if (ReportItem == null || ReportItem.Site == null)
            {
                Trace.TraceWarning("DisposeItems was called after tablix has been unsited");
                return;
            }

            var allCells = ReportItem.GetCells();

            var fpDesigner = Utils.GetFplDesigner(this);

            foreach (CellContents cell in allCells.Where(cell => cell != null && cell.ReportItem != null))
                Utils.DestroyRecursively(Host, cell.ReportItem, fpDesigner, true);

            DisposeRowsAndColumns();
        }

        /// <summary>
        /// Row and column descriptor components belong to the host, so they are destroyed through
        /// it rather than disposed directly.
        /// </summary>
        private void DisposeRowsAndColumns()
        {
            foreach (var row in ViewModel.RowDescriptors)
                Host.DestroyComponent(row);
            foreach (var column in ViewModel.ColumnDescriptors)
                Host.DestroyComponent(column);
        }

        /// <summary>
        /// Smart-tag and command surface for one tablix designer. Property items come from the
        /// designer's shadow properties. Commands are methods tagged with UICommand, each with a
        /// status method that decides whether the command is shown and whether it can run.
        /// </summary>
        internal sealed class TablixActionList : GrapeCity.QuaveRen.Design.DdrDesigner.Actions.FormatActionList
        {
            /// <summary>
            /// Command-set identifiers. Each UICommand attribute below pairs one of these with the
            /// numeric id that later reaches the status methods as the cookie.
            /// </summary>
            private const string TablixCommandSet = "5A7F6AA2-6474-4897-AB24-DEAA14C3926F";
            private const string StandardCommandSet97 = "5efc7975-14bc-11cf-9b2b-00aa00573819";

            /// <summary>
            /// Captured once at construction. viewModel therefore refers to the view model that
            /// existed when Initialize built this list.
            /// </summary>
            private readonly GrapeCity.QuaveRen.PageReportModel.Tablix tablix;
            private readonly TablixDesigner designer;
            private readonly TxViewModel viewModel;
            /// <summary>
            /// Resolved lazily by DataObjectService and cached after a successful lookup.
            /// </summary>
            private IDataObjectService dataObjectService;

            /// <summary>
            /// Must be created after the designer's ViewModel exists. It throws if the designer's
            /// report item is not a tablix.
            /// </summary>
            public TablixActionList(TablixDesigner tablixDesigner) : base(tablixDesigner.Component)
            {
                designer = tablixDesigner;
                viewModel = designer.ViewModel;
                tablix = designer.ReportItem;
                if (tablix == null)
                    throw new ArgumentException("tablixDesigner");
            }

            /// <summary>
            /// Starts with the Appearance and Data headers, then adds one property item for each
            /// shadow property that counts as a tablix designer property. A property declared on
            /// TablixDesigner itself, such as the shadowed Size, targets the designer; any other
            /// targets the report item. Command items are then inferred from the attributed
            /// methods.
            /// </summary>
            public override DesignerActionItemCollection GetSortedActionItems()
            {
                var items = new DesignerActionItemCollection
                {
                    new DesignerActionHeaderItem("Appearance"),
                    new DesignerActionHeaderItem("Data")
                };

                foreach (PropertyDescriptor p in designer.ShadowProperties.PropertyDescriptors)
                {
                    if (ReportComponentDesigner.IsDesignerProperty(p, typeof(GrapeCity.QuaveRen.PageReportModel.Tablix)))
                    {
                        items.Add(new DesignerActionPropertyItem(p,
                            p.ComponentType == typeof(TablixDesigner) ? (IComponent)designer : designer.ReportItem));
                    }
                }

                InferCommandItems(this, items);

                return items;
            }

            /// <summary>
            /// When the lookup returns null nothing is cached, so later reads try again.
            /// </summary>
            private IDataObjectService DataObjectService
            {
                get
                {
                    return dataObjectService ??
                           (dataObjectService = GetService(typeof(IDataObjectService)) as IDataObjectService);
                }
            }

            /// <summary>
            /// The context is created inside the action, so it reflects the selection at the moment
            /// PerformTablixOperation runs it. Whether merging is allowed is decided beforehand by
            /// the status method.
            /// </summary>
            [UICommand(TablixCommandSet, 4097, nameof(UpdateSelectedItemCommandStatus))]
            public CommandStatus OnMergeCells(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;

                void Action()
                {
                    TablixOperations.Merge(viewModel.CreateContext());
                }

                viewModel.PerformTablixOperation(Action);

                return CommandStatus.NoError;
            }

            [UICommand(TablixCommandSet, 4098, nameof(UpdateSelectedItemCommandStatus))]
            public CommandStatus OnSplitCells(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;

                void Action()
                {
                    TablixOperations.Split(viewModel.CreateContext());
                }

                viewModel.PerformTablixOperation(Action);

                return CommandStatus.NoError;
            }


            /// <summary>
            /// Tries the crosswise and then the adjacent insertion before the selection. Each runs
            /// as its own tablix operation when allowed, and the second check reuses the context
            /// object created before the first operation ran.
            /// </summary>
            [UICommand(TablixCommandSet, 4113, nameof(UpdateSelectedItemCommandStatus))]
            public CommandStatus OnColsInsertInsideGroupLeft(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;
                var context = viewModel.CreateContext();

                if (TablixOperations.CanAddColumn(context, TablixAddOperation.InsideCrosswiseBefore))
                {
                    void Action()
                    {
                        TablixOperations.AddColumn(context, TablixAddOperation.InsideCrosswiseBefore);
                    }

                    viewModel.PerformTablixOperation(Action);
                }

                if (TablixOperations.CanAddColumn(context, TablixAddOperation.InsideAdjacentBefore))
                {
                    void Action()
                    {
                        TablixOperations.AddColumn(context, TablixAddOperation.InsideAdjacentBefore);
                    }

                    viewModel.PerformTablixOperation(Action);
                }

                return CommandStatus.NoError;
            }

            /// <summary>
            /// Mirror of the previous handler for insertion after the selection: crosswise first,
            /// then adjacent.
            /// </summary>
            [UICommand(TablixCommandSet, 4114, nameof(UpdateSelectedItemCommandStatus))]
            public CommandStatus OnColsInsertInsideGroupRight(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;
                var context = viewModel.CreateContext();

                if (TablixOperations.CanAddColumn(context, TablixAddOperation.InsideCrosswiseAfter))
                {
                    void Action()
                    {
                        TablixOperations.AddColumn(context, TablixAddOperation.InsideCrosswiseAfter);
                    }

                    viewModel.PerformTablixOperation(Action);
                }

                if (TablixOperations.CanAddColumn(context, TablixAddOperation.InsideAdjacentAfter))
                {
                    void Action()
                    {
                        TablixOperations.AddColumn(context, TablixAddOperation.InsideAdjacentAfter);
                    }

                    viewModel.PerformTablixOperation(Action);
                }

                return CommandStatus.NoError;
            }

            /// <summary>
            /// Outside-group insertion before the selection, trying the crosswise and then the
            /// adjacent form.
            /// </summary>
            [UICommand(TablixCommandSet, 4115, nameof(UpdateSelectedItemCommandStatus))]
            public CommandStatus OnColsInsertOutsideGroupLeft(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;
                var context = viewModel.CreateContext();

                if (TablixOperations.CanAddColumn(context, TablixAddOperation.OutsideCrosswiseBefore))
                {
                    void Action()
                    {
                        TablixOperations.AddColumn(context, TablixAddOperation.OutsideCrosswiseBefore);
                    }

                    viewModel.PerformTablixOperation(Action);
                }

                if (TablixOperations.CanAddColumn(context, TablixAddOperation.OutsideAdjacentBefore))
                {
                    void Action()
                    {
                        TablixOperations.AddColumn(context, TablixAddOperation.OutsideAdjacentBefore);
                    }

                    viewModel.PerformTablixOperation(Action);
                }

                return CommandStatus.NoError;
            }

            /// <summary>
            /// Only the adjacent form is tried here; there is no crosswise attempt on this side.
            /// </summary>
            [UICommand(TablixCommandSet, 4116, nameof(UpdateSelectedItemCommandStatus))]
            public CommandStatus OnColsInsertOutsideGroupRight(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;
                var context = viewModel.CreateContext();

                if (TablixOperations.CanAddColumn(context, TablixAddOperation.OutsideAdjacentAfter))
                {
                    void Action()
                    {
                        TablixOperations.AddColumn(context, TablixAddOperation.OutsideAdjacentAfter);
                    }

                    viewModel.PerformTablixOperation(Action);
                }

                return CommandStatus.NoError;
            }

            /// <summary>
            /// Plain column insertion before the selection; nothing happens if TablixOperations
            /// reports it as not allowed.
            /// </summary>
            [UICommand(TablixCommandSet, 4117, nameof(UpdateSelectedItemCommandStatus))]
            public CommandStatus OnColsInsertLeft(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;
                var context = viewModel.CreateContext();

                if (TablixOperations.CanAddColumn(context, TablixAddOperation.Before))
                {
                    void Action()
                    {
                        TablixOperations.AddColumn(context, TablixAddOperation.Before);
                    }

                    viewModel.PerformTablixOperation(Action);
                }

                return CommandStatus.NoError;
            }

            /// <summary>
            /// Plain column insertion after the selection, gated the same way.
            /// </summary>
            [UICommand(TablixCommandSet, 4118, nameof(UpdateSelectedItemCommandStatus))]
            public CommandStatus OnColsInsertRight(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;
                var context = viewModel.CreateContext();

                if (TablixOperations.CanAddColumn(context, TablixAddOperation.After))
                {
                    void Action()
                    {
                        TablixOperations.AddColumn(context, TablixAddOperation.After);
                    }

                    viewModel.PerformTablixOperation(Action);
                }

                return CommandStatus.NoError;
            }


            /// <summary>
            /// Row counterpart of the inside-group column insertion: crosswise before, then
            /// adjacent before, each as its own operation.
            /// </summary>
            [UICommand(TablixCommandSet, 4099, nameof(UpdateSelectedItemCommandStatus))]
            public CommandStatus OnRowsInsertInsideGroupAbove(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;
                var context = viewModel.CreateContext();

                if (TablixOperations.CanAddRow(context, TablixAddOperation.InsideCrosswiseBefore))
                {
                    void Action()
                    {
                        TablixOperations.AddRow(context, TablixAddOperation.InsideCrosswiseBefore);
                    }

                    viewModel.PerformTablixOperation(Action);
                }

                if (TablixOperations.CanAddRow(context, TablixAddOperation.InsideAdjacentBefore))
                {
                    void Action()
                    {
                        TablixOperations.AddRow(context, TablixAddOperation.InsideAdjacentBefore);
                    }

                    viewModel.PerformTablixOperation(Action);
                }

                return CommandStatus.NoError;
            }

            /// <summary>
            /// Inside-group row insertion after the selection, crosswise and then adjacent.
            /// </summary>
            [UICommand(TablixCommandSet, 4100, nameof(UpdateSelectedItemCommandStatus))]
            public CommandStatus OnRowsInsertInsideGroupBelow(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;
                var context = viewModel.CreateContext();

                if (TablixOperations.CanAddRow(context, TablixAddOperation.InsideCrosswiseAfter))
                {
                    void Action()
                    {
                        TablixOperations.AddRow(context, TablixAddOperation.InsideCrosswiseAfter);
                    }

                    viewModel.PerformTablixOperation(Action);
                }

                if (TablixOperations.CanAddRow(context, TablixAddOperation.InsideAdjacentAfter))
                {
                    void Action()
                    {
                        TablixOperations.AddRow(context, TablixAddOperation.InsideAdjacentAfter);
                    }

                    viewModel.PerformTablixOperation(Action);
                }

                return CommandStatus.NoError;
            }

            /// <summary>
            /// Outside-group row insertion above, crosswise and then adjacent.
            /// </summary>
            [UICommand(TablixCommandSet, 4101, nameof(UpdateSelectedItemCommandStatus))]
            public CommandStatus OnRowsInsertOutsideGroupAbove(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;
                var context = viewModel.CreateContext();

                if (TablixOperations.CanAddRow(context, TablixAddOperation.OutsideCrosswiseBefore))
                {
                    void Action()
                    {
                        TablixOperations.AddRow(context, TablixAddOperation.OutsideCrosswiseBefore);
                    }

                    viewModel.PerformTablixOperation(Action);
                }

                if (TablixOperations.CanAddRow(context, TablixAddOperation.OutsideAdjacentBefore))
                {
                    void Action()
                    {
                        TablixOperations.AddRow(context, TablixAddOperation.OutsideAdjacentBefore);
                    }

                    viewModel.PerformTablixOperation(Action);
                }

                return CommandStatus.NoError;
            }

            /// <summary>
            /// Outside-group row insertion below, using only the adjacent form.
            /// </summary>
            [UICommand(TablixCommandSet, 4102, nameof(UpdateSelectedItemCommandStatus))]
            public CommandStatus OnRowsInsertOutsideGroupBelow(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;
                var context = viewModel.CreateContext();

                if (TablixOperations.CanAddRow(context, TablixAddOperation.OutsideAdjacentAfter))
                {
                    void Action()
                    {
                        TablixOperations.AddRow(context, TablixAddOperation.OutsideAdjacentAfter);
                    }

                    viewModel.PerformTablixOperation(Action);
                }

                return CommandStatus.NoError;
            }

            /// <summary>
            /// Plain row insertion above the selection, run only when allowed.
            /// </summary>
            [UICommand(TablixCommandSet, 4103, nameof(UpdateSelectedItemCommandStatus))]
            public CommandStatus OnRowsInsertAbove(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;
                var context = viewModel.CreateContext();

                if (TablixOperations.CanAddRow(context, TablixAddOperation.Before))
                {
                    void Action()
                    {
                        TablixOperations.AddRow(context, TablixAddOperation.Before);
                    }

                    viewModel.PerformTablixOperation(Action);
                }

                return CommandStatus.NoError;
            }

            /// <summary>
            /// Plain row insertion below the selection, run only when allowed.
            /// </summary>
            [UICommand(TablixCommandSet, 4104, nameof(UpdateSelectedItemCommandStatus))]
            public CommandStatus OnRowsInsertBelow(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;
                var context = viewModel.CreateContext();

                if (TablixOperations.CanAddRow(context, TablixAddOperation.After))
                {
                    void Action()
                    {
                        TablixOperations.AddRow(context, TablixAddOperation.After);
                    }

                    viewModel.PerformTablixOperation(Action);
                }

                return CommandStatus.NoError;
            }


            /// <summary>
            /// Removes the selected columns as one tablix operation when TablixOperations allows
            /// it.
            /// </summary>
            [UICommand(TablixCommandSet, 4119, nameof(UpdateSelectedItemCommandStatus))]
            public CommandStatus OnColsDelete(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;
                var context = viewModel.CreateContext();

                if (TablixOperations.CanRemoveColumns(context))
                {
                    void Action()
                    {
                        TablixOperations.RemoveColumns(context);
                    }

                    viewModel.PerformTablixOperation(Action);
                }

                return CommandStatus.NoError;
            }

            /// <summary>
            /// Removes the selected rows under the same kind of guard.
            /// </summary>
            [UICommand(TablixCommandSet, 4105, nameof(UpdateSelectedItemCommandStatus))]
            public CommandStatus OnRowsDelete(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;
                var context = viewModel.CreateContext();

                if (TablixOperations.CanRemoveRows(context))
                {
                    void Action()
                    {
                        TablixOperations.RemoveRows(context);
                    }

                    viewModel.PerformTablixOperation(Action);
                }

                return CommandStatus.NoError;
            }

            /// <summary>
            /// Evens out the heights of the selected rows.
            /// </summary>
            [UICommand(TablixCommandSet, 4112, nameof(UpdateSelectedItemCommandStatus))]
            public CommandStatus OnRowsDistributeEvenly(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;
                var context = viewModel.CreateContext();

                if (TablixOperations.CanDistributeRows(context))
                {
                    void Action()
                    {
                        TablixOperations.DistributeRowsEvenly(context);
                    }

                    viewModel.PerformTablixOperation(Action);
                }

                return CommandStatus.NoError;
            }

            /// <summary>
            /// Evens out the widths of the selected columns.
            /// </summary>
            [UICommand(TablixCommandSet, 4120, nameof(UpdateSelectedItemCommandStatus))]
            public CommandStatus OnColsDistributeEvenly(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;
                var context = viewModel.CreateContext();

                if (TablixOperations.CanDistributeColumns(context))
                {
                    void Action()
                    {
                        TablixOperations.DistributeColumnsEvenly(context);
                    }

                    viewModel.PerformTablixOperation(Action);
                }

                return CommandStatus.NoError;
            }


            /// <summary>
            /// The group handlers create their context inside the action and run it without a Can
            /// check of their own; the status method's TablixOperations check is what gates them.
            /// </summary>
            [UICommand(TablixCommandSet, 4133, nameof(UpdateSelectedItemCommandStatus))]
            public CommandStatus OnColGroupAddParent(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;

                void Action()
                {
                    TablixOperations.AddColumnGroup(viewModel.CreateContext(), TablixAddOperation.ParentGroup);
                }

                viewModel.PerformTablixOperation(Action);

                return CommandStatus.NoError;
            }

            /// <summary>
            /// Adds a child group below the selected column group.
            /// </summary>
            [UICommand(TablixCommandSet, 4134, nameof(UpdateSelectedItemCommandStatus))]
            public CommandStatus OnColGroupAddChild(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;

                void Action()
                {
                    TablixOperations.AddColumnGroup(viewModel.CreateContext(), TablixAddOperation.ChildGroup);
                }

                viewModel.PerformTablixOperation(Action);

                return CommandStatus.NoError;
            }

            /// <summary>
            /// Adds an adjacent column group before the current one.
            /// </summary>
            [UICommand(TablixCommandSet, 4135, nameof(UpdateSelectedItemCommandStatus))]
            public CommandStatus OnColGroupAddLeft(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;

                void Action()
                {
                    TablixOperations.AddColumnGroup(viewModel.CreateContext(), TablixAddOperation.AdjacentGroupBefore);
                }

                viewModel.PerformTablixOperation(Action);

                return CommandStatus.NoError;
            }

            /// <summary>
            /// Adds an adjacent column group after the current one.
            /// </summary>
            [UICommand(TablixCommandSet, 4136, nameof(UpdateSelectedItemCommandStatus))]
            public CommandStatus OnColGroupAddRight(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;

                void Action()
                {
                    TablixOperations.AddColumnGroup(viewModel.CreateContext(), TablixAddOperation.AdjacentGroupAfter);
                }

                viewModel.PerformTablixOperation(Action);

                return CommandStatus.NoError;
            }

            /// <summary>
            /// Row-group counterparts of the column-group handlers above, with the same parent,
            /// child and adjacent variants.
            /// </summary>
            [UICommand(TablixCommandSet, 4121, nameof(UpdateSelectedItemCommandStatus))]
            public CommandStatus OnRowGroupAddParent(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;

                void Action()
                {
                    TablixOperations.AddRowGroup(viewModel.CreateContext(), TablixAddOperation.ParentGroup);
                }

                viewModel.PerformTablixOperation(Action);

                return CommandStatus.NoError;
            }

            [UICommand(TablixCommandSet, 4128, nameof(UpdateSelectedItemCommandStatus))]
            public CommandStatus OnRowGroupAddChild(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;

                void Action()
                {
                    TablixOperations.AddRowGroup(viewModel.CreateContext(), TablixAddOperation.ChildGroup);
                }

                viewModel.PerformTablixOperation(Action);

                return CommandStatus.NoError;
            }

            [UICommand(TablixCommandSet, 4129, nameof(UpdateSelectedItemCommandStatus))]
            public CommandStatus OnRowGroupAddLeft(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;

                void Action()
                {
                    TablixOperations.AddRowGroup(viewModel.CreateContext(), TablixAddOperation.AdjacentGroupBefore);
                }

                viewModel.PerformTablixOperation(Action);

                return CommandStatus.NoError;
            }

            [UICommand(TablixCommandSet, 4130, nameof(UpdateSelectedItemCommandStatus))]
            public CommandStatus OnRowGroupAddRight(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;

                void Action()
                {
                    TablixOperations.AddRowGroup(viewModel.CreateContext(), TablixAddOperation.AdjacentGroupAfter);
                }

                viewModel.PerformTablixOperation(Action);

                return CommandStatus.NoError;
            }


            /// <summary>
            /// Shows a fixed message box and changes nothing. The status method keeps this command
            /// and its row counterpart disabled.
            /// </summary>
            [UICommand(TablixCommandSet, 4137, nameof(UpdateSelectedItemCommandStatus))]
            public CommandStatus OnColGroupEdit(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;

                MessageBox.Show(@"Show a SmartPanel here...", @"Edit Group", MessageBoxButtons.OK,
                    MessageBoxIcon.Asterisk);

                return CommandStatus.NoError;
            }

            /// <summary>
            /// Removes the active column group as one tablix operation.
            /// </summary>
            [UICommand(TablixCommandSet, 4144, nameof(UpdateSelectedItemCommandStatus))]
            public CommandStatus OnColGroupDelete(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;

                void Action()
                {
                    TablixOperations.RemoveColumnGroup(viewModel.CreateContext());
                }

                viewModel.PerformTablixOperation(Action);

                return CommandStatus.NoError;
            }

            /// <summary>
            /// Same fixed message box as the column-group edit handler.
            /// </summary>
            [UICommand(TablixCommandSet, 4131, nameof(UpdateSelectedItemCommandStatus))]
            public CommandStatus OnRowGroupEdit(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;

                MessageBox.Show(@"Show a SmartPanel here...", @"Edit Group", MessageBoxButtons.OK,
                    MessageBoxIcon.Asterisk);

                return CommandStatus.NoError;
            }

            /// <summary>
            /// Removes the active row group as one tablix operation.
            /// </summary>
            [UICommand(TablixCommandSet, 4132, nameof(UpdateSelectedItemCommandStatus))]
            public CommandStatus OnRowGroupDelete(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;

                void Action()
                {
                    TablixOperations.RemoveRowGroup(viewModel.CreateContext());
                }

                viewModel.PerformTablixOperation(Action);

                return CommandStatus.NoError;
            }


            /// <summary>
            /// Adds a total before the selection. Where it is placed is decided by TablixOperations
            /// from the context.
            /// </summary>
            [UICommand(TablixCommandSet, 4147, nameof(UpdateSelectedItemCommandStatus))]
            public CommandStatus OnTotalAddColumnBefore(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;

                void Action()
                {
                    TablixOperations.AddTotal(viewModel.CreateContext(), TablixAddOperation.Before);
                }

                viewModel.PerformTablixOperation(Action);

                return CommandStatus.NoError;
            }

            /// <summary>
            /// Adds a total after the selection.
            /// </summary>
            [UICommand(TablixCommandSet, 4148, nameof(UpdateSelectedItemCommandStatus))]
            public CommandStatus OnTotalAddColumnAfter(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;

                void Action()
                {
                    TablixOperations.AddTotal(viewModel.CreateContext(), TablixAddOperation.After);
                }

                viewModel.PerformTablixOperation(Action);

                return CommandStatus.NoError;
            }

            /// <summary>
            /// Passes AddTotal the same arguments as the Before column handler.
            /// </summary>
            [UICommand(TablixCommandSet, 4145, nameof(UpdateSelectedItemCommandStatus))]
            public CommandStatus OnTotalAddRowBefore(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;

                void Action()
                {
                    TablixOperations.AddTotal(viewModel.CreateContext(), TablixAddOperation.Before);
                }

                viewModel.PerformTablixOperation(Action);

                return CommandStatus.NoError;
            }

            /// <summary>
            /// Passes AddTotal the same arguments as the After column handler.
            /// </summary>
            [UICommand(TablixCommandSet, 4146, nameof(UpdateSelectedItemCommandStatus))]
            public CommandStatus OnTotalAddRowAfter(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;

                void Action()
                {
                    TablixOperations.AddTotal(viewModel.CreateContext(), TablixAddOperation.After);
                }

                viewModel.PerformTablixOperation(Action);

                return CommandStatus.NoError;
            }

            /// <summary>
            /// Computes the state of every command routed through this method. The cookie is the
            /// numeric id from the command's UICommand attribute. The first pass decides whether
            /// the command is enabled, and any enabled command also needs some selection of cells,
            /// members, columns or rows. The second pass asks TablixOperations whether it can run,
            /// and the result is (enabled, valid &amp;&amp; enabled). Example: cookie 4097 (merge)
            /// with three selected cells gives enabled true and valid = CanMerge. With one selected
            /// cell it gives (false, false). An unknown cookie gives (false, false).
            /// </summary>
            private CommandState UpdateSelectedItemCommandStatus(int cookie)
            {
                var enabled = false;
                var valid = false;
                var context = viewModel.CreateContext();

                switch (cookie)
                {
                    case 4112:
                    case 4120:
                        enabled = true;
                        break;
                    case 4097:
                        enabled = context.SelectedCells.Count > 1;
                        break;
                    case 4098:
                        enabled = context.SelectedCells.Count > 0;
                        break;
                    case 4113:
                    case 4114:
                    case 4115:
                    case 4116:
                        enabled = TablixOperations.CanAddColumn(context, TablixAddOperation.InsideCrosswiseBefore)
                                  || TablixOperations.CanAddColumn(context, TablixAddOperation.InsideAdjacentBefore);
                        break;
                    case 4117:
                    case 4118:
                        enabled = TablixOperations.CanAddColumn(context, TablixAddOperation.After);
                        break;
                    case 4119:
                        enabled = true;
                        break;
                    case 4099:
                    case 4100:
                    case 4101:
                    case 4102:
                        enabled = !TablixOperations.CanAddRow(context, TablixAddOperation.After);
                        break;
                    case 4103:
                    case 4104:
                        enabled = TablixOperations.CanAddRow(context, TablixAddOperation.After);
                        break;
                    case 4105:
                        enabled = true;
                        break;
                    case 4121:
                    case 4128:
                    case 4129:
                    case 4130:
                    case 4132:
                    case 4133:
                    case 4134:
                    case 4135:
                    case 4136:
                    case 4144:
                        enabled = true;
                        break;
                    case 4145:
                    case 4146:
                    case 4147:
                    case 4148:
                        enabled = true;
                        break;
                    case 4131:
                    case 4137:
                        enabled = false;
                        break;
                }

                // Applies to every cookie: with no selected cells, members, columns or rows, every
                // command reports disabled.
                enabled = enabled && (viewModel.SelectedCells.Cells.Count > 0 || viewModel.SelectedMembers.Count > 0 ||
                                      viewModel.SelectedColumns.Count > 0 || viewModel.SelectedRows.Count > 0);

                // Availability checks. These mostly repeat the predicates the matching handlers
                // test before running.
                switch (cookie)
                {
                    case 4120:
                        valid = TablixOperations.CanDistributeColumns(context);
                        break;
                    case 4112:
                        valid = TablixOperations.CanDistributeRows(context);
                        break;
                    case 4097:
                        valid = TablixOperations.CanMerge(context);
                        break;
                    case 4098:
                        valid = TablixOperations.CanSplit(context);
                        break;
                    case 4113:
                        valid = TablixOperations.CanAddColumn(context, TablixAddOperation.InsideCrosswiseBefore) ||
                                TablixOperations.CanAddColumn(context, TablixAddOperation.InsideAdjacentBefore);
                        break;
                    case 4114:
                        valid = TablixOperations.CanAddColumn(context, TablixAddOperation.InsideCrosswiseAfter) ||
                                TablixOperations.CanAddColumn(context, TablixAddOperation.InsideAdjacentAfter);
                        break;
                    case 4115:
                        valid = TablixOperations.CanAddColumn(context, TablixAddOperation.OutsideCrosswiseBefore) ||
                                TablixOperations.CanAddColumn(context, TablixAddOperation.OutsideAdjacentBefore);
                        break;
                    case 4116:
                        valid = TablixOperations.CanAddColumn(context, TablixAddOperation.OutsideAdjacentAfter);
                        break;
                    case 4117:
                        valid = TablixOperations.CanAddColumn(context, TablixAddOperation.Before);
                        break;
                    case 4118:
                        valid = TablixOperations.CanAddColumn(context, TablixAddOperation.After);
                        break;
                    case 4119:
                        valid = TablixOperations.CanRemoveColumns(context);
                        break;
                    case 4099:
                        valid = TablixOperations.CanAddRow(context, TablixAddOperation.InsideAdjacentBefore) ||
                                TablixOperations.CanAddRow(context, TablixAddOperation.InsideCrosswiseBefore);
                        break;
                    case 4100:
                        valid = TablixOperations.CanAddRow(context, TablixAddOperation.InsideAdjacentAfter) ||
                                TablixOperations.CanAddRow(context, TablixAddOperation.InsideCrosswiseAfter);
                        break;
                    case 4101:
                        valid = TablixOperations.CanAddRow(context, TablixAddOperation.OutsideAdjacentBefore) ||
                                TablixOperations.CanAddRow(context, TablixAddOperation.OutsideCrosswiseBefore);
                        break;
                    case 4102:
                        valid = TablixOperations.CanAddRow(context, TablixAddOperation.OutsideAdjacentAfter);
                        break;
                    case 4103:
                        valid = TablixOperations.CanAddRow(context, TablixAddOperation.Before);
                        break;
                    case 4104:
                        valid = TablixOperations.CanAddRow(context, TablixAddOperation.After);
                        break;
                    case 4105:
                        valid = TablixOperations.CanRemoveRows(context);
                        break;

                    case 4133:
                        valid = TablixOperations.CanAddColumnGroup(context, TablixAddOperation.ParentGroup);
                        break;
                    case 4134:
                        valid = TablixOperations.CanAddColumnGroup(context, TablixAddOperation.ChildGroup);
                        break;
                    case 4135:
                        valid = TablixOperations.CanAddColumnGroup(context, TablixAddOperation.AdjacentGroupBefore);
                        break;
                    case 4136:
                        valid = TablixOperations.CanAddColumnGroup(context, TablixAddOperation.AdjacentGroupAfter);
                        break;

                    case 4121:
                        valid = TablixOperations.CanAddRowGroup(context, TablixAddOperation.ParentGroup);
                        break;
                    case 4128:
                        valid = TablixOperations.CanAddRowGroup(context, TablixAddOperation.ChildGroup);
                        break;
                    case 4129:
                        valid = TablixOperations.CanAddRowGroup(context, TablixAddOperation.AdjacentGroupBefore);
                        break;
                    case 4130:
                        valid = TablixOperations.CanAddRowGroup(context, TablixAddOperation.AdjacentGroupAfter);
                        break;

                    case 4137:
                        valid = context.ActiveColumnGroup != null;
                        break;
                    case 4144:
                        valid = TablixOperations.CanRemoveColumnGroup(context);
                        break;

                    case 4131:
                        valid = context.ActiveRowGroup != null;
                        break;
                    case 4132:
                        valid = TablixOperations.CanRemoveRowGroup(context);
                        break;
                    case 4145:
                    case 4146:
                    case 4147:
                    case 4148:
                        valid = TablixOperations.CanAddTotal(context);
                        break;
                }

                // Valid is masked by enabled, so a disabled command is never reported as runnable.
                return new CommandState(enabled, valid && enabled);
            }

            /// <summary>
            /// Copies the selected report items to the clipboard without changing the tablix.
            /// </summary>
            [UICommand(StandardCommandSet97, 15, nameof(UpdateCopyCutStatus))]
            private CommandStatus OnCopy(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;
                SerializeSelected();
                return CommandStatus.NoError;
            }

            /// <summary>
            /// Cut is a copy that also resets each copied cell to a default text box. Both happen
            /// inside one component update, so they undo together. The grid is rebuilt only when
            /// something was actually serialized.
            /// </summary>
            [UICommand(StandardCommandSet97, 16, nameof(UpdateCopyCutStatus))]
            private CommandStatus OnCut(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;
                var selected = designer.SelectionService.GetSelectedComponents();
                if (selected == null || selected.Count == 0)
                    return CommandStatus.NoError;

                var serialized = false;
                using (new ComponentUpdate(designer.Component))
                    serialized = SerializeSelected(true);
                if (serialized)
                    designer.ViewModel.Update(false);
                return CommandStatus.NoError;
            }

            /// <summary>
            /// The command stays enabled. It can run only when the selection is not the tablix
            /// itself and is not empty.
            /// </summary>
            private CommandState UpdateCopyCutStatus(int cookie)
            {
                var enabled = false;
                if (designer.SelectionService.PrimarySelection != tablix)
                {
                    var selected = designer.SelectionService.GetSelectedComponents();
                    if (selected != null && selected.Count > 0)
                        enabled = true;
                }

                return new CommandState(true, enabled);
            }

            /// <summary>
            /// The first selected report item marks the target cell. If deserialization fails the
            /// update is rolled back. On success the grid is rebuilt and the pasted item becomes
            /// the selection.
            /// </summary>
            [UICommand(StandardCommandSet97, 26, nameof(UpdatePasteStatus))]
            private CommandStatus OnPaste(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;
                var selected = designer.SelectionService.GetSelectedComponents();
                if (selected == null || selected.Count == 0)
                    return CommandStatus.NoError;

                ReportItem deserialized;

                using (var componentUpdate = new ComponentUpdate(designer.Component))
                {
                    deserialized =
                        DeserializeClipboardToCell(selected.OfType<ReportItem>().FirstOrDefault());
                    if (deserialized == null)
                        componentUpdate.Rollback();
                }

                if (deserialized != null)
                {
                    designer.ViewModel.Update(false);
                    designer.SelectionService.SetSelectedComponents(new object[] { deserialized },
                        SelectionTypes.Replace);
                }

                return CommandStatus.NoError;
            }

            /// <summary>
            /// Paste can run only when the tablix itself is not the primary selection, the
            /// clipboard holds report-item data, and it holds exactly one serialized item, because
            /// a cell takes a single item.
            /// </summary>
            private CommandState UpdatePasteStatus(int cookie)
            {
                var enabled = false;
                if (designer.SelectionService.PrimarySelection != tablix &&
                    designer.SelectionService.GetSelectedComponents() != null &&
                    DataObjectService != null &&
                    DataObjectService.CheckDataObjectCategory(Clipboard.GetDataObject(),
                        DataObjectNavigator.Category.ReportItem))
                {
                    var tmp = Clipboard.GetDataObject().GetData(typeof(SerializedReportItemCollection)) as
                        SerializedReportItemCollection;
                    if (tmp != null && tmp.Count == 1)
                        enabled = true;
                }

                return new CommandState(true, enabled);
            }

            /// <summary>
            /// Clearing a cell replaces its item with a fresh default text box instead of leaving
            /// the cell empty. Selected cells from the context are used first. If the context
            /// selects no cells, selected components that are cell items are cleared instead.
            /// Everything sits in one update, so a multi-cell delete undoes as one step.
            /// </summary>
            [UICommand(StandardCommandSet97, 17, nameof(UpdateDeleteStatus))]
            public CommandStatus OnDelete(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;

                using (new ComponentUpdate(designer.Component))
                {
                    var context = viewModel.CreateContext();

                    foreach (var cell in context.SelectedCells)
                        designer.AssignReportItemToCell(designer.DefaultReportItem(), cell);

                    var selectionService = designer.GetService(typeof(ISelectionService)) as ISelectionService;
                    if (selectionService != null && context.SelectedCells.Count == 0)
                    {
                        foreach (var cell in selectionService.GetSelectedComponents().OfType<ReportItem>()
                            .Select(component => designer.ViewModel.Cells.FirstOrDefault(x => x.ReportItem == component))
                            .Where(cell => cell != null))
                        {
                            designer.AssignReportItemToCell(designer.DefaultReportItem(), cell);
                        }
                    }

                    designer.ViewModel.Update(false);
                }

                return CommandStatus.NoError;
            }

            /// <summary>
            /// Deleting is allowed whenever the primary selection is something other than the
            /// tablix itself.
            /// </summary>
            private CommandState UpdateDeleteStatus(int cookie)
            {
                var enabled = designer.SelectionService.PrimarySelection != tablix;
                return new CommandState(true, enabled);
            }

            /// <summary>
            /// Wraps every selected report item, marks the primary selection, and puts the
            /// collection on the clipboard; copy=false means it is not kept after the application
            /// exits. With the delete flag each item's cell is reset right after that item is
            /// wrapped. It returns false when nothing, or nothing that is a report item, is
            /// selected.
            /// </summary>
            private bool SerializeSelected(bool deleteAfterSerialization = false)
            {
                var selected = designer.SelectionService.GetSelectedComponents();
                if (selected == null || selected.Count == 0)
                    return false;
                var components = new SerializedReportItemCollection();
                foreach (var item in selected.OfType<ReportItem>())
                {
                    var itemToAdd = new SerializedReportItem(item, null);
                    components.Add(itemToAdd);

                    if (item == designer.SelectionService.PrimarySelection)
                        components.PrimarySelection = itemToAdd;

                    if (deleteAfterSerialization)
                        designer.AssignReportItemToCell(designer.DefaultReportItem(), item);
                }

                if (components.Count == 0)
                    return false;
                Clipboard.SetDataObject(components, false);
                return true;
            }

            /// <summary>
            /// Reads exactly one serialized item from the clipboard and places it in the cell that
            /// currently holds oldReportItem. The item is deserialized without siting because
            /// AssignReportItemToCell sites it. A refused type or a failed assignment shows the
            /// rollback message and returns null.
            /// </summary>
            private ReportItem DeserializeClipboardToCell(ReportItem oldReportItem)
            {
                if (oldReportItem == null)
                {
                    Trace.TraceError("Invalid cell to deserialize data");
                    return null;
                }

                var data = Clipboard.GetDataObject();
                SerializedReportItemCollection components;
                if (DataObjectService != null && DataObjectService.CheckDataObjectCategory(data, DataObjectNavigator.Category.ReportItem))
                {
                    var navigator = DataObjectService.GetDataObjectNavigator(data);
                    if (navigator == null ||
                        navigator.ObjectType != typeof(SerializedReportItemCollection) ||
                        !(navigator.SerializedData is SerializedReportItemCollection) ||
                        (components = (SerializedReportItemCollection)navigator.SerializedData).Count != 1)
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                }

                // The target must still be a cell item; a selection that is not in any cell yields
                // null before deserialization.
                var cell = designer.ViewModel.Cells.FirstOrDefault(c => c.ReportItem == oldReportItem);
                if (cell == null)
                    return null;

                var reportItem = components[0].DeserializeWithoutSiting(designer.Host);
                if (!TablixDesigner.CanAccept(reportItem.GetType()) || !designer.AssignReportItemToCell(reportItem, cell))
                {
                    ((IUIService)designer.GetDesignerHost().GetService(typeof(IUIService))).ShowMessage(CommonResources.TablixOperationRollbackMessage, CommonResources.TablixOperationCaption, MessageBoxButtons.OK);
                    return null;
                }

                return reportItem;
            }
        }
    }
}
