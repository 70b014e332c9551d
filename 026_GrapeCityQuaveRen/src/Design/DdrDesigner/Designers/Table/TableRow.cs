/*
 * Represents one table row in the grid designer as a component with editable properties.
 * Initialize binds it to the table designer, the model row, its section and grouping, a one-based
 * group number and the row's global grid index. Most properties read and write the model row or
 * its parent header, footer or details object. Height changes run through the grid adapter inside
 * a table transaction. AddShadowProxies publishes only the properties that fit the row's parent
 * kind.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Table
{
    using GrapeCity.QuaveRen.PageReportModel;

    using System.ComponentModel;

    internal sealed class TableRow: Tools.GridRowColumn
    {
        private Table table;
        private TableDesigner _designer;
        private int _globalIndex;

        /// <summary>
        /// Returns component's report items
        /// </summary>
        /// <returns>Report items collection</returns>
        public override ReportItemCollection GetReportItems()
        {
            // Collects the items of cells anchored on this row's global index; cells spanning down
            // from rows above are not included. Returns an empty collection when the designer is
            // not a grid adapter.
            var items = new ReportItemCollection();
            var adapter = Designer as Behavior.IGridUIAdapter;
            if(adapter == null) return items;

            foreach(var cell in adapter.Cells)
            {
                if(cell.FirstRow != _globalIndex)
                    continue;

                if(cell.Designer == null || cell.Designer.ReportItem == null) continue;
                items.Add(cell.Designer.ReportItem);
            }

            return items;
        }

        /// <summary>
        /// Returns minimal row's height
        /// </summary>
        /// <returns>Row's minimal height</returns>
        public Length GetMinHeight()
        {
            var adapter = (Designer as Behavior.IGridUIAdapter);
            if(adapter == null) return Length.Zero;

            Length minHeight = (this.Designer as TableDesigner).DesignerCultureService.GridUIMinCellSize.Height;

            foreach(var cell in adapter.Cells)
            {
                if(cell.FirstRow != _globalIndex)
                    continue;
                if(cell.Designer == null) continue;
                var height = cell.Designer.MinimalSize.Height;
                if(height > minHeight)
                    minHeight = height;
            }
            return minHeight;
        }

        public override System.Windows.Forms.Control Designer => _designer;

        public Grouping Grouping { get; private set; }

        /// <summary>
        /// GroupNumber is one-based into table.TableGroups; for example, group 2 maps to
        /// TableGroups[1]. Zero or an out-of-range number reads as null, and the setter then does
        /// nothing. Valid writes go through the designer's SetTableGroup.
        /// </summary>
        private TableGroup TableGroup
        {
            get
            {
                if(GroupNumber < 1 || GroupNumber - 1 >= table.TableGroups.Count)
                    return null;
                return table.TableGroups[GroupNumber - 1];
            }
            set
            {
                if(GroupNumber < 1 || GroupNumber - 1 >= table.TableGroups.Count)
                    return;

                _designer.SetTableGroup(GroupNumber - 1, value);
            }
        }

        /// <summary>
        /// Applies only when the row's parent is a HeaderFooter. Any other row reads false and
        /// ignores writes.
        /// </summary>
        private bool RepeatOnNewPage
        {
            get
            {
                if(Row != null)
                {
                    if(Row.Parent is HeaderFooter headerFooter)
                    {
                        return headerFooter.RepeatOnNewPage;
                    }
                }
                return false;
            }
            set
            {
                if(Row != null)
                {
                    if(Row.Parent is HeaderFooter headerFooter)
                    {
                        headerFooter.RepeatOnNewPage = value;
                    }
                }
            }
        }

        /// <summary>
        /// Applies only to rows whose parent is Details. Other rows read false and ignore writes.
        /// </summary>
        private bool KeepTogether
        {
            get
            {
                if(Row != null)
                {
                    if(Row.Parent is Details details)
                    {
                        return details.KeepTogether;
                    }
                }
                return false;
            }
            set
            {
                if(Row != null)
                {
                    if(Row.Parent is Details details)
                    {
                        details.KeepTogether = value;
                    }
                }
            }
        }

        /// <summary>
        /// Applies only to rows whose parent is a Footer. Other rows read false and ignore writes.
        /// </summary>
        private bool PrintAtBottom
        {
            get
            {
                if(Row != null)
                {
                    if(Row.Parent is Footer footer)
                    {
                        return footer.PrintAtBottom;
                    }
                }
                return false;
            }
            set
            {
                if(Row != null)
                {
                    if(Row.Parent is Footer footer)
                    {
                        footer.PrintAtBottom = value;
                    }
                }
            }
        }

        [Tools.ShadowPropertyAttribute(Resources.Ddr.Resources.ResourceKey.PropertyRowHeight, Resources.Ddr.Resources.ResourceKey.PropertyRowHeightDescription)]
        [Category("Layout")]
        public Length Height
        {
            // Returns a default Length when no model row is bound.
            get => Row != null ? Row.Height : new Length();
            set
            {
                // Does nothing for an unbound row, an unchanged value or a non-grid designer.
                // Otherwise it passes the difference, new minus current, to the adapter together
                // with this row's minimal height. Example: going from 0.5in to 0.75in passes
                // +0.25in. The component size shadow property is then set to the designer width
                // and the grid's original height. The finally block ends the transaction even if a
                // step throws.
                if(Row == null || Row.Height == value) return;
                var adapter = Designer as Behavior.IGridUIAdapter;
                if(adapter == null) return;
                _designer.StartTableTransaction();

                try
                {
                    adapter.IncreaseRowsHeight(new[] { _globalIndex }, value - Row.Height, GetMinHeight());

                    Behavior.GridUI.AdjustGridSizeForRows(_designer);
                    _designer.SetShadowProperty(
                        "ComponentSize",
                        new Tools.DesignSize(this._designer.ComponentWidth, adapter.GridUI.OriginalHeight));
                }
                finally
                {
                    _designer.EndTransaction();
                }
            }
        }

        [Category("Appearance")]
        [Tools.ShadowPropertyAttribute(Resources.Ddr.Resources.ResourceKey.PropertyVisibility, Resources.Ddr.Resources.ResourceKey.PropertyVisibilityDescription)]
        [DisplayName("Visibility")]
        public Tools.DesignVisibility ComponentVisibility
        {
            get
            {
                // Reads Row directly, so it needs a bound row.
                return new Tools.DesignVisibility(Row.Visibility.Hidden, Row.Visibility.ToggleItem);
            }
            set
            {
                // Hidden and ToggleItem are changed inside one table transaction.
                _designer.StartTableTransaction();
                Row.Visibility.Hidden = value.Hidden;
                Row.Visibility.ToggleItem = value.ToggleItem;
                _designer.EndTransaction();
            }
        }

        #region ShadowProperties

        /// <summary>
        /// Grouping is published for every grouped row. The detail grouping gets the Grouping
        /// label. Other groupings get the Grouping/Sorting label plus a hidden TableGroup property.
        /// The flag properties appear only for matching parents: RepeatOnNewPage for header and
        /// footer rows, KeepTogether for details rows outside fixed-page reports, and PrintAtBottom
        /// for footer rows of a table group whose report item passes Utils.IsFplReport.
        /// </summary>
        protected override void AddShadowProxies()
        {
            if(Grouping != null)
            {
                Resources.Ddr.Resources.ResourceKey nameAndCategoryResKey;
                Resources.Ddr.Resources.ResourceKey descResKey;
                if(table.Details != null && Grouping == table.Details.Grouping)
                {
                    nameAndCategoryResKey = Resources.Ddr.Resources.ResourceKey.PropertyGrouping;
                    descResKey = Resources.Ddr.Resources.ResourceKey.PropertyGroupingDescription;
                }
                else
                {
                    nameAndCategoryResKey = Resources.Ddr.Resources.ResourceKey.PropertyGroupingSorting;
                    descResKey = Resources.Ddr.Resources.ResourceKey.PropertyGroupingSortingDescription;
                    ShadowProperties["TableGroup"] = new Tools.ShadowProperty(TypeDescriptor.CreateProperty(typeof(TableRow), "TableGroup", typeof(TableGroup),
                        new System.Attribute[]{ Categories.Data,
                            new BrowsableAttribute(false),
                            new System.ComponentModel.DescriptionAttribute(Resources.CommonResources.PropertyTableGroup)}),
                        Resources.CommonResources.PropertyTableGroupDescription, false);
                }
                ShadowProperties["Grouping"] = new Tools.ShadowProperty(TypeDescriptor.CreateProperty(typeof(TableRow), "Grouping", typeof(Grouping),
                    new System.Attribute[] { Categories.Data,
                            new BrowsableAttribute(false),
                            new System.ComponentModel.DescriptionAttribute(Resources.Ddr.Resources.GetString(descResKey))}),
                    Resources.Ddr.Resources.GetString(nameAndCategoryResKey), false);
            }

            if(Row != null && Row.Parent is HeaderFooter)
                ShadowProperties["RepeatOnNewPage"] = new Tools.ShadowProperty(TypeDescriptor.CreateProperty(typeof(TableRow), "RepeatOnNewPage", typeof(bool),
                    new System.Attribute[]{ Categories.Layout,
                        new System.ComponentModel.DescriptionAttribute(Resources.CommonResources.PropertyRepeatOnNewPageDescription)}),
                    Resources.CommonResources.PropertyRepeatOnNewPage, false);

            // Requires the host to supply a PageReport service; its report's IsFixedPageReport
            // flag hides KeepTogether.
            if(Row != null && Row.Parent is Details && !((PageReport)_designer.Host.GetService(typeof(PageReport))).Report.IsFixedPageReport)
                ShadowProperties["KeepTogether"] = new Tools.ShadowProperty(TypeDescriptor.CreateProperty(typeof(TableRow), "KeepTogether", typeof(bool),
                    new System.Attribute[]{ Categories.Layout,
                        new System.ComponentModel.DescriptionAttribute(Resources.CommonResources.PropertyKeepTogetherDescription)}),
                    Resources.CommonResources.PropertyKeepTogether, false);

            // A group footer's parent is the TableGroup, and that group's parent is the report
            // item checked by Utils.IsFplReport.
            if(Row != null && Row.Parent is Footer && (Row.Parent.Parent as TableGroup != null &&
                Utils.IsFplReport((Row.Parent.Parent.Parent as ReportItem))))
                ShadowProperties["PrintAtBottom"] = new Tools.ShadowProperty(TypeDescriptor.CreateProperty(typeof(TableRow), "PrintAtBottom", typeof(bool),
                    new System.Attribute[]{ Categories.Layout,
                        new System.ComponentModel.DescriptionAttribute(Resources.CommonResources.PropertyPrintAtBottomDescription)}),
                    Resources.CommonResources.PropertyPrintAtBottom, false);

        }
        #endregion

        public override ReportItem Parent => table;

        /// <summary>
        /// The name is one-based: global index 0 gives "TableRow1".
        /// </summary>
        public override string GetComponentName()
        {
            return "TableRow" + (_globalIndex + 1).ToString();
        }

        public override string GetClassName()
        {
            return string.Empty;
        }

        /// <summary>
        /// The Visibility descriptor is owned by the model row; every other property is owned by
        /// this wrapper.
        /// </summary>
        public override object GetPropertyOwner(PropertyDescriptor pd)
        {
            if(pd != null && pd.Name == "Visibility")
            {
                return Row;
            }
            return this;
        }

        public TableSection TableSection { get; private set; }

        public int GroupNumber { get; private set; }

        public PageReportModel.TableRow Row { get; private set; }

        /// <summary>
        /// Returns without changes when the designer or the row is null. Each call adds another
        /// ColumnsRowsActionList. The base Initialize runs last, after every field has been set.
        /// </summary>
        public void Initialize(TableDesigner designer, PageReportModel.TableRow row, TableSection section, Grouping grouping, int groupNumber, int globalIndex)
        {
            if(designer == null || row == null) return;
            _designer = designer;
            table = designer.ReportItem;
            Row = row;
            TableSection = section;
            _globalIndex = globalIndex;
            Grouping = grouping;
            GroupNumber = groupNumber;
            ActionLists.Add(new Actions.ColumnsRowsActionList(this));
            this.Initialize();
        }

        /// <summary>
        /// Writes the model height directly, skipping the grid adjustment and the transaction that
        /// the Height property uses.
        /// </summary>
        public void SetHeight(Length value)
        {
            if(Row == null) return;
            Row.Height = value;
        }
    }
}
