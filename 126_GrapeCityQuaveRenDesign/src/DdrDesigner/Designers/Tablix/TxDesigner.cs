/*
 * Wraps a report-model Tablix in a designer object that feeds the property grid. The constructor
 * builds sub-designers for the corner, the column and row hierarchies and the body, and wraps
 * filters, sorting and dataset parameters in collection objects. It then registers a fixed list of
 * style properties and selected Tablix properties, each with a category, converter, editor,
 * description or default value. The sub-designers and collections are created once, exposed
 * through properties with private setters, and the four structural ones are hidden from browsing.
 * FixedSize is not stored here but passed through to the TablixDesigner given to the constructor,
 * so both objects read and write one value.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.Resources.Ddr;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Viewer.Common;
using Report = GrapeCity.QuaveRen.PageReportModel;
using Size = System.Drawing.Size;
using Point = System.Drawing.Point;
using Rectangle = System.Drawing.Rectangle;
using Gdi = GrapeCity.QuaveRen.Design.Win.Internal.Gdi;
using Gc = GrapeCity.QuaveRen.Design.Win.Internal.Gc;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix
{
    internal sealed class TxDesigner : ItemDesignerBase<Report.Tablix>
    {
        private readonly TablixDesigner _designer;
        /// <summary>
        /// Both arguments must be non-null, otherwise ArgumentNullException is thrown; the Site is
        /// copied from the tablix before any sub-designer or property is set up.
        /// </summary>
        public TxDesigner(Report.Tablix tablix, TablixDesigner designer)
            : base(tablix)
        {
            if (tablix == null) 
                throw new ArgumentNullException("tablix");
            if (designer == null)
                throw new ArgumentNullException("designer");
            _designer = designer;
            Site = tablix.Site;

            Corner = new TxCornerDesigner(tablix.TablixCorner);
            // One designer type serves both hierarchies; the second argument is false for the
            // column hierarchy and true for the row hierarchy.
            ColumnHierarchy = new TxHierarchyDesigner(tablix.TablixColumnHierarchy, false);
            RowHierarchy = new TxHierarchyDesigner(tablix.TablixRowHierarchy, true);
            Body = new TxBodyDesigner(tablix.TablixBody);

            Filters = new FilterCollection(tablix.Filters);
            SortExpressions = new SortingCollection(tablix.Sorting);
            DataSetParameters = new DatasetParameterCollection(tablix.DataSetParameters);

            // The same array goes to the StyleDesigner and to RegisterStyles, so the styles that
            // the designer handles and the ones registered on this object stay identical; adding
            // an entry here affects both.
            var styles = new[]
                         {
                             Styles.BackgroundColor,
                             Styles.BackgroundImage,
                             Styles.BorderColor,
                             Styles.BorderStyle,
                             Styles.BorderWidth,
                             Styles.Font,
                             Styles.Padding,
                             Styles.Format,
                             Styles.TextDecoration,
                             Styles.TextAlign,
                             Styles.VerticalAlign,
                             Styles.Color,
                             Styles.Direction,
                             Styles.WritingMode,
                             Styles.Language,
                             Styles.UnicodeBiDi,
                             Styles.Calendar,
                             Styles.NumeralLanguage,
                             Styles.NumeralVariant,
                             Styles.StyleName
                         };
            Style = new StyleDesigner(tablix.Style, tablix, styles);
            // SetRdl2008 is applied to the style designer before its styles are registered on this
            // object.
            Style.SetRdl2008();
            RegisterStyles(this, Style, styles);

            AddProperty(tablix, x => x.DataSetName, Categories.Data,
                        Attributes.Get<TypeConverterAttribute>(typeof(DataSetNameConverter)));
            AddProperty(tablix, x => x.NoRows, Categories.Data,
                        Attributes.Get<TypeConverterAttribute>(typeof(StringExpressionInfoConverter)));
            // Filters, SortExpressions, DataSetParameters and FixedSize are registered from this
            // designer rather than the tablix, so the grid edits the wrapper collections and the
            // forwarded size. SortExpressions also gets its own collection editor.
            AddProperty(this, x => x.Filters, Categories.Data);
            AddProperty(this, x => x.SortExpressions, Categories.Data,
                        new EditorAttribute(typeof (SortExpressionsCollectionEditor), typeof (System.Drawing.Design.UITypeEditor)));

            AddProperty(tablix, x => x.LayoutDirection, Categories.Layout,
                        Attributes.Get<object, DefaultValueAttribute>(DesignerDefaults.LayoutDirection));
            AddProperty(tablix, x => x.RepeatColumnHeaders, Categories.Layout,
                        Attributes.Get<object, DefaultValueAttribute>(DesignerDefaults.RepeatColumnHeaders));
            AddProperty(tablix, x => x.RepeatRowHeaders, Categories.Layout,
                        Attributes.Get<object, DefaultValueAttribute>(DesignerDefaults.RepeatRowHeaders));
            AddProperty(tablix, x => x.GroupsBeforeRowHeaders, Categories.Layout,
                        Attributes.Get<object, DefaultValueAttribute>(DesignerDefaults.GroupsBeforeRowHeaders));
            AddProperty(tablix, x => x.KeepTogether, Categories.Layout,
                        Attributes.Get<object, DefaultValueAttribute>(DesignerDefaults.KeepTogether));
            // The two page-break properties are only offered when the tablix is not in a dashboard
            // report; NewPage below is registered in every case.
            if (!Win.Internal.DesignerHelpers.IsDashboardReport(tablix))
            {
                AddProperty(tablix, x => x.PageBreakAtStart,
                            new DescriptionAttribute(Resources.Ddr.Resources.PropertyPageBreakAtTablixStartDescription),
                            Categories.Layout,
                            Attributes.Get<object, DefaultValueAttribute>(DesignerDefaults.PageBreakAtStart));
                AddProperty(tablix, x => x.PageBreakAtEnd,
                            new DescriptionAttribute(Resources.Ddr.Resources.PropertyPageBreakAtTablixEndDescription),
                            Categories.Layout,
                            Attributes.Get<object, DefaultValueAttribute>(DesignerDefaults.PageBreakAtEnd));
            }
            AddProperty(tablix, x => x.NewPage,
                        new DisplayNameAttribute(Resources.Ddr.Resources.PropertyNewPage),
                        new DescriptionAttribute(Resources.Ddr.Resources.PropertyNewPageDescription), Categories.Layout,
                        Attributes.Get<object, DefaultValueAttribute>(DesignerDefaults.NewPage));
            // OverflowName, FixedSize and RepeatToFill carry FplOnlyAttribute, while FrozenRows
            // and FrozenColumns carry CplOnlyAttribute; these markers travel with the property
            // registration.
            AddProperty(tablix, x => x.OverflowName, Categories.Data, Attributes.Get<Type, TypeConverterAttribute>(typeof(OverflowNameConverter)), new FplOnlyAttribute());
            AddProperty(tablix, x => x.NewSection, Categories.Data );
            AddProperty(this, x => x.FixedSize, Categories.Layout, Attributes.Get<TypeConverterAttribute>(typeof(SizeRootConverter)), new FplOnlyAttribute());
            AddProperty(tablix, x => x.FrozenRows, Categories.Appearance, Attributes.Get<object, DefaultValueAttribute>(DesignerDefaults.FrozenRows), new CplOnlyAttribute());
            AddProperty(tablix, x => x.FrozenColumns, Categories.Appearance, Attributes.Get<object, DefaultValueAttribute>(DesignerDefaults.FrozenColumns), new CplOnlyAttribute());
            AddProperty(this, x => x.DataSetParameters, Categories.Data);
            AddProperty(tablix, x => x.RepeatToFill, Categories.Layout,  Attributes.Get<object, DefaultValueAttribute>(DesignerDefaults.RepeatToFill), new FplOnlyAttribute(), new DescriptionAttribute(Resources.CommonResources.PropertyRepeatToFillTablixDescription));
            // The structural sub-designers are registered with BrowsableAttribute.No, so they are
            // reachable as properties without appearing in the grid.
            AddProperty(this, x => x.Corner, BrowsableAttribute.No);
            AddProperty(this, x => x.ColumnHierarchy, BrowsableAttribute.No);
            AddProperty(this, x => x.RowHierarchy, BrowsableAttribute.No);
            AddProperty(this, x => x.Body, BrowsableAttribute.No);
            AddProperty(tablix, x => x.PageName, Categories.Misc, Attributes.Get<TypeConverterAttribute>(typeof(StringExpressionInfoConverter)));
        }

        /// <summary>
        /// Returns true unconditionally.
        /// </summary>
        public override bool SkipComponentChanged
        {
            get { return true; }
        }

        public TxCornerDesigner Corner { get; private set; }
        public TxHierarchyDesigner ColumnHierarchy { get; private set; }
        public TxHierarchyDesigner RowHierarchy { get; private set; }
        public TxBodyDesigner Body { get; private set; }

        public FilterCollection Filters { get; private set; }
        public SortingCollection SortExpressions { get; private set; }
        public DatasetParameterCollection DataSetParameters { get; private set; }
        public StyleDesigner Style { get; private set; }

        /// <summary>
        /// Not stored here: reads and writes go straight to the owning TablixDesigner's FixedSize.
        /// </summary>
        public DesignSize FixedSize
        {
            get { return _designer.FixedSize; }
            set { _designer.FixedSize = value; }
        }
    }
}
