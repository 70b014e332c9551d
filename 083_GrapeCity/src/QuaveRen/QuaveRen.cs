/*
 * Gathers shared types of the reporting core. It declares event delegates for cells, columns and
 * rows, and contracts for cell content, cell sites, table cells, table rendering and evaluation
 * contexts. It adds component and style-evaluator factories, and enums for alignment, layout
 * actions, persistence, processing errors, table layout and units. A static class holds
 * assembly-qualified type names for designers and add-in types. Cell content is hosted through a
 * site that links it to its TableCell and Table. CalculateHeight takes a width, so a width has to
 * be settled before a height can be computed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Xml;

namespace GrapeCity.QuaveRen
{
    /// <summary>
    /// Both Before handlers carry plain EventArgs, so subscribers get no cell data from the
    /// arguments and must work from sender.
    /// </summary>
    internal delegate void BeforeCellCalculateWidthEventHandler(object sender, EventArgs e);

    internal delegate void BeforeCellSetBoundsEventHandler(object sender, EventArgs e);

    /// <summary>
    /// Added and removed handlers take a dedicated CellEventArgs, unlike the two Before handlers.
    /// </summary>
    internal delegate void CellAddedEventHandler(object sender, CellEventArgs e);

    /// <summary>
    /// Values are explicit and Near is 0, so a default-initialized alignment is Near.
    /// </summary>
    public enum CellAlignmentTypes
    {
        /// <summary>
        /// Aligned to the near edge
        /// </summary>
        Near = 0,
        /// <summary>
        /// Centered
        /// </summary>
        Center = 1,
        /// <summary>
        /// Aligned to the far edge
        /// </summary>
        Far = 2
    }

    /// <summary>
    /// CellRemoved uses the same CellEventArgs as CellAdded, so one handler method can serve both
    /// events.
    /// </summary>
    internal delegate void CellRemovedEventHandler(object sender, CellEventArgs e);

    /// <summary>
    /// Column events follow the same added and removed pairing as cells, with ColumnEventArgs.
    /// </summary>
    internal delegate void ColumnAddedEventHandler(object sender, ColumnEventArgs e);

    internal delegate void ColumnRemovedEventHandler(object sender, ColumnEventArgs e);

    /// <summary>
    /// CalculateHeight takes a width as input, so a width must be settled first, for example from
    /// the CalculateMinWidth and CalculateMaxWidth results, before the height is asked for;
    /// ActualWidth and ActualHeight are settable to hold what was chosen. Save and Load both take a
    /// short fileVersion, so content written for one version has to be read back with that same
    /// version's layout.
    /// </summary>
    internal interface ICellContent
    {
        /// <summary>
        /// ActualWidth is the width this item is actually setting its width to 
        /// </summary>
        float ActualWidth { get; set; }

        /// <summary>
        /// ActualHeight is the height this item is actually setting its height to 
        /// </summary>
        float ActualHeight { get; set; }

        /// <summary>
        /// Returns the site that this CellContent has been set
        /// </summary>
        ICellSite Site { get; set; }

        /// <summary>
        /// To be used internally.
        /// Used to associate the rendertime generated user object to the table.
        /// </summary>
        object Tag { get; set; }

        /// <summary>
        /// Calculates and returns the minimum width of this CellContent
        /// </summary>
        float CalculateMinWidth(Graphics graphics, bool nowrap);

        /// <summary>
        /// Calculates and returns the maximum width of this CellContent
        /// </summary>
        float CalculateMaxWidth(Graphics graphics, bool nowrap);

        /// <summary>
        /// Calculates and returns the height of this CellContent
        /// </summary>
        float CalculateHeight(Graphics graphics, float width);

        /// <summary>
        /// Renders this CellContent
        /// </summary>
        void Render(IRenderContext context);

        /// <summary>
        /// Reads the CellContent
        /// </summary>
        void Load(BinaryReader reader, short fileVersion);

        /// <summary>
        /// Saves the CellContent
        /// </summary>
        void Save(BinaryWriter writer, short fileVersion);

        /// <summary>
        /// Loads the cell content from the XmlNode
        /// </summary>
        bool ReadXml(XmlNode node);

        /// <summary>
        /// Writes the cell content as xml
        /// </summary>
        bool WriteXml(XmlElement element);
    }

    /// <summary>
    /// Links content back to its host: TableCell is the hosting cell and Table is the BaseTable
    /// that holds it, both read-only through this interface.
    /// </summary>
    internal interface ICellSite
    {
        /// <summary>
        /// Returns a reference to the TableCell that is hosting the CellContent
        /// </summary>
        ITableCell TableCell { get;}

        /// <summary>
        /// Returns a reference to the Table that is hosting the TableCell, and indirectly the CellContent
        /// </summary>
        BaseTable Table { get; }
    }

    /// <summary>
    /// This is used to expose some internal objects to the end user.
    /// </summary>
    public interface IStyleSheetProvider
    {
        /// <summary>
        /// Read-only, so callers can reach the style sheet but cannot replace it through this
        /// interface.
        /// </summary>
        MivoVia.StyleSheet StyleSheet
        {
            get;
        }
    }

    /// <summary>
    /// Represents the interface for the TableCell component.  This class is for internal use.
    /// </summary>
    [TypeConverter("DataDynamics.QuaveRen.TableCellConverter, QuaveRen.Design")]
    internal interface ITableCell : IDisposable
    {
        /// <summary>
        /// Of the cell's state only Attributes and Visible are settable here; TagName and Bounds
        /// are read-only.
        /// </summary>
        TableCellAttributes Attributes
        {
            get;
            set;
        }

        string TagName
        {
            get;
        }

        /// <summary>
        /// Hidden from property browsers. It uses the standard PropertyChangedEventHandler, so
        /// subscribers read the changed property's name from the event args.
        /// </summary>
        [Browsable(false)]
        event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Read-only here, while IInternalTableCell exposes Bounds with a setter.
        /// </summary>
        RectangleF Bounds
        {
            get;
        }

        bool Visible
        {
            get;
            set;
        }

        /// <summary>
        /// The copy is again an ITableCell and therefore IDisposable, like the cell it came from.
        /// </summary>
        ITableCell Clone();
    }

    /// <summary>
    /// Three render hooks for the whole table, each row and each cell, each receiving the
    /// IRenderContext and returning a bool.
    /// </summary>
    internal interface ITableRender
    {
        bool TableRender(BaseTable table, IRenderContext context);
        bool RowRender(Row row, IRenderContext context);
        bool CellRender(ITableCell cell, IRenderContext context);
    }

    /// <summary>
    /// Combines the data engine's expression-context and dynamic-object interfaces. Fork returns a
    /// separate IEvaluationContext built for the given RenderingContext.
    /// </summary>
    internal interface IEvaluationContext : GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation.IExpressionContext, GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation.IDynamicObject
    {
        /// <summary>
        /// Forks the current evaluation context
        /// </summary>
        /// <returns>Cloned instance</returns>
        IEvaluationContext Fork(RenderingContext renderingContext);
    }

    /// <summary>
    /// IComparable lets a List of these cells be sorted with its parameterless Sort, in whatever
    /// order CompareTo defines.
    /// </summary>
    internal interface IInternalTableCell : IComparable
    {
        ICellSite Site { get; set; }
        /// <summary>
        /// StartingColumn and StartingRow are int indexes that place the cell in the table grid.
        /// </summary>
        int StartingColumn { get; set; }
        int StartingRow { get; set; }
        /// <summary>
        /// ActualWidth, ActualHeight, MinWidth and MaxWidth are settable so layout results can be
        /// stored on the cell, while Height is read-only.
        /// </summary>
        float ActualWidth { get; set; }
        float ActualHeight { get; set; }
        float MinWidth { get; set; }
        float MaxWidth { get; set; }
        float Height { get; }
        /// <summary>
        /// CellSpacing is a SizeF, so horizontal and vertical spacing are held as separate values.
        /// </summary>
        SizeF CellSpacing { get; set; }
        RectangleF Bounds { get; set; }

        void ResetLayoutData();
        float CalculateMinWidth(Graphics graphics, bool noWrap);
        float CalculateMaxWidth(Graphics graphics, bool noWrap);
        float CalculateHeight(Graphics graphics, float width);
        void Render(IRenderContext context);
        void Save(BinaryWriter writer, short fileVersion);
        void Load(BinaryReader reader, short fileVersion);
        bool ReadXml(XmlNode controlNode);
        bool WriteXml(XmlElement controlNode);
        IInternalTableCell ShallowClone();
    }

    /// <summary>
    /// Binary data holds no names, so QuickLoad must consume exactly the values, in the order and
    /// types, that QuickSave produced.
    /// </summary>
    internal interface IQuickSaveAndLoad
    {
        void QuickSave(BinaryWriter writer);
        void QuickLoad(BinaryReader reader);
    }

    /// <summary>
    /// Takes the concrete Type and returns it as IComponent, so type-specific members need a cast.
    /// </summary>
    internal interface IReportComponentFactory
    {
        IComponent CreateComponent(Type componentType);
    }

    /// <summary>
    /// Takes a report-model Style and an expression evaluator service and returns an IStyle, so
    /// style values can be evaluated through that service.
    /// </summary>
    internal interface IStyleEvaluatorFactory
    {
        /// <summary>
        /// Creates style evaluator for specific report item.
        /// </summary>
        Extensibility.Rendering.Components.IStyle CreateStyleEvaluator(PageReportModel.Style style, Expressions.IExpressionEvaluatorService expressionEvaluatorService);
    }

    /// <summary>
    /// Defines the layout actions.
    /// </summary>
    [Flags]
    public enum LayoutAction
    {
        /// <summary>
        /// Print Section
        /// </summary>
        PrintSection = 0x01,

        /// <summary>
        /// Move Layout
        /// </summary>
        MoveLayout = 0x02,

        /// <summary>
        /// Next Record
        /// </summary>
        NextRecord = 0x04
    }

    /// <summary>
    /// Represents the method that handles events that involves Credential lookup.
    /// </summary>
    public delegate void LocateCredentialsEventHandler( object sender, LocateCredentialsEventArgs args );

    /// <summary>
    /// Represents the method that handles events that involves Datasource lookup.
    /// </summary>
    public delegate void LocateDataSourceEventHandler( object sender, LocateDataSourceEventArgs args );

    /// <summary>
    /// Flags enum. Interactive is implicitly 1 and Binary 2, so they are distinct bits: Interactive
    /// | Binary is 3, and None (0) means no option is set.
    /// </summary>
    [Flags]
    public enum PersistOptions
    {
        None = 0,
        Interactive,
        Binary
    }

    /// <summary>
    /// Codes are explicit and grouped by tens with gaps: 1–6 report-level problems, 11–15
    /// parameters, 21–27 permission, data source, data, query, JSON, path and connection string,
    /// 31–32 scripts, and 41–45 data sets, connections and command text. Because each value is
    /// fixed, adding a member does not shift existing numbers.
    /// </summary>
    public enum ReportProcessingError
    {
        InternalError = 1,

        InvalidReport = 2,

        InvalidTheme = 3,

        InfinitePages = 4,

        NoMasterReport = 5,

        SubreportNotFound = 6,

        CyclicParameter = 11,

        /// <summary>
        /// Names here repeat ParameterValidationError but with other numbers (12–15 against 4, 1,
        /// 2, 3), so a cast between the two enums does not map names.
        /// </summary>
        ParameterValueIsNotValid = 12,

        NullValueAssignedToNonNullableParameter = 13,

        BlankValueAssignedToNonBlankParameter = 14,

        InvalidDataTypeForParameter = 15,

        NoPermission = 21,

        InvalidSharedDataSource = 22,

        InvalidData = 23,

        InvalidQueryParameters = 24,

        JsonSchemaNotAvailableOrInvalid = 25,

        UnexpectedCharacterWhileParsingPath = 26,

        InvalidKeyInConnectionString = 27,

        ScriptCompilationFailed = 31,

        ScriptError = 32,

        DataSetNotSpecified = 41,

        NoDataSets = 42,

        DataSetNotFound = 43,

        UnableToCreateConnection = 44,

        CommandTextNotBeenSet = 45
    }

    /// <summary>
    /// Row added and removed handlers share RowEventArgs, matching the cell and column pairs above.
    /// </summary>
    internal delegate void RowAddedEventHandler(object sender, RowEventArgs e);

    internal delegate void RowRemovedEventHandler(object sender, RowEventArgs e);

    /// <summary>
    /// Represents the method that handles <see cref="SectionReport"/> event.
    /// </summary>
    public delegate void SectionEventHandler(object sender, SectionEventArgs e);

    /// <summary>
    /// AutoLayout is 0, so a default-initialized value means automatic layout.
    /// </summary>
    internal enum TableLayoutType
    {
        AutoLayout = 0,
        FixedLayout = 1
    }

    /// <summary>
    /// Static holder of identity strings: a public key, its token, and assembly-qualified type
    /// names of the form "Full.Type.Name, assembly display name", the form Type.GetType accepts.
    /// </summary>
    internal static class InternalConstants
    {
        /// <summary>
        /// Kept as one long hex string; it is not parsed anywhere in this file.
        /// </summary>
        internal const string PublicKey = "0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5";
        /// <summary>
        /// Each assembly-qualified name below writes the token text out itself and does not refer
        /// to this constant, so a change of token must be made in every string.
        /// </summary>
        internal const string PublicKeyToken = "cc4967777c49a3ff";

        /// <summary>
        /// DesignAssembly is the same display name that ends every designer entry in this block.
        /// </summary>
        internal const string DesignAssembly = "GrapeCity.QuaveRen.Design.Win.v12, Version=12.5.18851.1, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";

        /// <summary>
        /// Each designer entry is a full type name followed by the DesignAssembly text, so renaming
        /// the design assembly means editing every entry.
        /// </summary>
        internal const string ReportDefinitionDesigner = "GrapeCity.QuaveRen.Design.DdrDesigner.Designers.ReportDefinitionDesigner, GrapeCity.QuaveRen.Design.Win.v12, Version=12.5.18851.1, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";
        internal const string ReportDesigner = "GrapeCity.QuaveRen.Design.DdrDesigner.Designers.ReportDesigner, GrapeCity.QuaveRen.Design.Win.v12, Version=12.5.18851.1, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";
        internal const string BodyDesigner = "GrapeCity.QuaveRen.Design.DdrDesigner.Designers.BodyDesigner, GrapeCity.QuaveRen.Design.Win.v12, Version=12.5.18851.1, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";
        internal const string HeaderFooterDesigner = "GrapeCity.QuaveRen.Design.DdrDesigner.Designers.HeaderFooterDesigner, GrapeCity.QuaveRen.Design.Win.v12, Version=12.5.18851.1, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";
        internal const string DefaultReportItemDesigner = "GrapeCity.QuaveRen.Design.DdrDesigner.Designers.ReportItemDesigner, GrapeCity.QuaveRen.Design.Win.v12, Version=12.5.18851.1, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";
        internal const string TextBoxDesigner = "GrapeCity.QuaveRen.Design.DdrDesigner.Designers.TextBoxDesigner, GrapeCity.QuaveRen.Design.Win.v12, Version=12.5.18851.1, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";
        internal const string CheckBoxDesigner = "GrapeCity.QuaveRen.Design.DdrDesigner.Designers.CheckBoxDesigner, GrapeCity.QuaveRen.Design.Win.v12, Version=12.5.18851.1, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";
        internal const string StubDesigner = "GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Stub.StubDesigner, GrapeCity.QuaveRen.Design.Win.v12, Version=12.5.18851.1, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";
        internal const string MapDesigner = "GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.MapDesigner, GrapeCity.QuaveRen.Design.Win.v12, Version=12.5.18851.1, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";
        internal const string TablixDesigner = "GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix.TablixDesigner, GrapeCity.QuaveRen.Design.Win.v12, Version=12.5.18851.1, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";
        internal const string TableDesigner = "GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Table.TableDesigner, GrapeCity.QuaveRen.Design.Win.v12, Version=12.5.18851.1, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";
        internal const string MatrixDesigner = "GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Matrix.MatrixDesigner, GrapeCity.QuaveRen.Design.Win.v12, Version=12.5.18851.1, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";
        internal const string ListDesigner = "GrapeCity.QuaveRen.Design.DdrDesigner.Designers.ListDesigner, GrapeCity.QuaveRen.Design.Win.v12, Version=12.5.18851.1, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";
        internal const string LineDesigner = "GrapeCity.QuaveRen.Design.DdrDesigner.Designers.LineDesigner, GrapeCity.QuaveRen.Design.Win.v12, Version=12.5.18851.1, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";
        internal const string RectangleDesigner = "GrapeCity.QuaveRen.Design.DdrDesigner.Designers.RectangleDesigner, GrapeCity.QuaveRen.Design.Win.v12, Version=12.5.18851.1, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";
        internal const string ShapeDesigner = "GrapeCity.QuaveRen.Design.DdrDesigner.Designers.ShapeDesigner, GrapeCity.QuaveRen.Design.Win.v12, Version=12.5.18851.1, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";
        internal const string SubreportDesigner = "GrapeCity.QuaveRen.Design.DdrDesigner.Designers.SubreportDesigner, GrapeCity.QuaveRen.Design.Win.v12, Version=12.5.18851.1, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";
        internal const string ChartDesigner = "GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart.ChartDesigner, GrapeCity.QuaveRen.Design.Win.v12, Version=12.5.18851.1, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";
        internal const string ImageDesigner = "GrapeCity.QuaveRen.Design.DdrDesigner.Designers.ImageDesigner, GrapeCity.QuaveRen.Design.Win.v12, Version=12.5.18851.1, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";
        internal const string CustomReportItemDesigner = "GrapeCity.QuaveRen.Design.DdrDesigner.Designers.CustomReportItemDesigner, GrapeCity.QuaveRen.Design.Win.v12, Version=12.5.18851.1, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";
        internal const string FormattedTextDesigner = "GrapeCity.QuaveRen.Design.DdrDesigner.Designers.FormattedText.FormattedTextDesigner, GrapeCity.QuaveRen.Design.Win.v12, Version=12.5.18851.1, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";
        internal const string ContentPlaceHolderDesigner = "GrapeCity.QuaveRen.Design.DdrDesigner.Designers.ContentPlaceHolderDesigner, GrapeCity.QuaveRen.Design.Win.v12, Version=12.5.18851.1, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";
        internal const string BandedListDesigner = "GrapeCity.QuaveRen.Design.DdrDesigner.Designers.BandedList.BandedListDesigner, GrapeCity.QuaveRen.Design.Win.v12, Version=12.5.18851.1, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";
        internal const string BarcodeDesigner = "GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Barcode.BarcodeDesigner, GrapeCity.QuaveRen.Design.Win.v12, Version=12.5.18851.1, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";
        internal const string FixedPageDesigner = "GrapeCity.QuaveRen.Design.DdrDesigner.Designers.FixedPage.FixedPageDesigner, GrapeCity.QuaveRen.Design.Win.v12, Version=12.5.18851.1, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";
        internal const string OverflowPlaceHolderDesigner = "GrapeCity.QuaveRen.Design.DdrDesigner.Designers.FixedPage.OverflowPlaceHolderDesigner, GrapeCity.QuaveRen.Design.Win.v12, Version=12.5.18851.1, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";
        internal const string TocDesigner = "GrapeCity.QuaveRen.Design.DdrDesigner.Designers.ToC.TocDesigner, GrapeCity.QuaveRen.Design.Win.v12, Version=12.5.18851.1, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";

        #region Calendar Constants
        /// <summary>
        /// The calendar item and its designer both live in the CalendarAssembly, unlike the
        /// designers above, which live in the design assembly.
        /// </summary>
        internal const string CalendarAssembly = "GrapeCity.QuaveRen.Calendar.v12, Version=12.5.18851.1, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";

        internal const string CalendarReportItem = "GrapeCity.QuaveRen.Calendar.Components.Calendar.CalendarDataRegion, GrapeCity.QuaveRen.Calendar.v12, Version=12.5.18851.1, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";
        internal const string CalendarDesigner = "GrapeCity.QuaveRen.Calendar.Design.CalendarDesigner, GrapeCity.QuaveRen.Calendar.v12, Version=12.5.18851.1, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";
        #endregion

        #region Dashboard Constants
        /// <summary>
        /// Dashboard entries follow the same pattern: one assembly name, then the report item type
        /// and designer type for each chart kind inside it.
        /// </summary>
        internal const string DashboardAssembly = "GrapeCity.QuaveRen.Dashboard.v12, Version=12.5.18851.1, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";

        internal const string BulletChartReportItem = "GrapeCity.QuaveRen.Dashboard.Components.Bullet.BulletChart, GrapeCity.QuaveRen.Dashboard.v12, Version=12.5.18851.1, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";
        internal const string BulletChartDesigner = "GrapeCity.QuaveRen.Dashboard.Design.BulletChartDesigner, GrapeCity.QuaveRen.Dashboard.v12, Version=12.5.18851.1, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";

        internal const string SparklineChartReportItem = "GrapeCity.QuaveRen.Dashboard.Components.Sparkline.SparklineChart, GrapeCity.QuaveRen.Dashboard.v12, Version=12.5.18851.1, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";
        internal const string SparklineChartDesigner = "GrapeCity.QuaveRen.Dashboard.Design.SparklineChartDesigner, GrapeCity.QuaveRen.Dashboard.v12, Version=12.5.18851.1, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";
        #endregion

        #region OracleClient Constants
        internal const string OracleClientAssembly = "GrapeCity.QuaveRen.OracleClient.v12, Version=12.5.18851.1, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";

        /// <summary>
        /// This is a namespace-qualified type name with no assembly part, so resolving it also
        /// needs the assembly named by OracleClientAssembly.
        /// </summary>
        internal const string OracleClientDataProviderFactoryTypeName = "GrapeCity.BI.Data.DataProviders.OracleClientDataProviderFactory";
        #endregion
    }

    /// <summary>
    /// Auto is 0, so a default UnitType is Auto; unlike the barcode Unit enum, numbering here
    /// starts at 0.
    /// </summary>
    public enum UnitType
    {
        Auto = 0,
        Pixel = 1,
        Percentage = 2,
        Inches = 3,
        Twips = 4
    }
}

namespace GrapeCity.QuaveRen.Data
{
    /// <summary>
    /// Rijndael is 0, so default(CryptoMode) selects it; TripleDes is 1.
    /// </summary>
    [SmartAssembly.Attributes.DoNotObfuscateType]
    enum CryptoMode
    {
        Rijndael,
        TripleDes
    }
}

namespace GrapeCity.QuaveRen.Document
{
    /// <summary>
    /// Values are explicit and None is 0, so an unset ActionKind means no action.
    /// </summary>
    [SmartAssembly.Attributes.DoNotObfuscateType]
    enum ActionKind
    {
        None = 0,
        Toggle = 1,
        Sort = 2
    }
}
