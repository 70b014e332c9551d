using System;
using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    // The types of GrapeCity.Documents.Excel_7.2.0_net461.cs that name the shape and cell style
    // classes, moved here so the other types of that file build without them.
    internal interface IHyperlinkData
    {
        string DisplayText { get; }

        CellRange4 TargetRange { get; set; }

        GrapeCity.Documents.Excel.Drawing.ShapeBase TargetShape { get; set; }

        string Address { get; set; }

        string SubAddress { get; set; }

        string ScreenTip { get; set; }

        string TextToDisplay { get; set; }

        string Target { get; set; }

        bool IsExternal { get; set; }

        string Frame { get; set; }

        bool IsVisited { get; set; }

        string Id { get; set; }
    }

    internal interface IHyperlinkCollection:IAutoFilterHost
    {
        Worksheet4 Worksheet { get; }

        System.Collections.Generic.IEnumerable<Hyperlink2> FindByRange(CellRange4 range);

        System.Collections.Generic.IList<Hyperlink2> Links { get; }

        /// <summary>
        /// Three Add overloads target a list of ranges, one range, or a shape. The fourth takes a
        /// ready-made Hyperlink2 and returns nothing.
        /// </summary>
        IHyperlinkData Add(System.Collections.Generic.IList<CellRange4> rects, string address, string subAddress, string screenTip, string textToDisplay);

        IHyperlinkData Add(CellRange4 rect, string address, string subAddress, string screenTip, string textToDisplay);

        IHyperlinkData Add(GrapeCity.Documents.Excel.Drawing.ShapeBase shape, string address, string subAddress, string screenTip, string textToDisplay);

        void Add(Hyperlink2 hyperLinkData);

        RunList<int> LinkIndexes { get; }

        void Remove(System.Collections.Generic.IEnumerable<CellRange4> ranges);

        void Remove(GrapeCity.Documents.Excel.Drawing.ShapeBase shape);

        void RemoveRange(System.Collections.Generic.IEnumerable<CellRange4> ranges);

        void InsertRows(int row, int count);

        void DeleteRows(int row, int count);

        void InsertColumns(int column, int count);

        void DeleteColumns(int column, int count);

        void CopyBlock(int row, int column, int rowCount, int columnCount, bool option);

        void MoveBlock(int row, int column, int rowCount, int columnCount, bool option);

        /// <summary>
        /// The destination collection is passed in, so a copy can go to another sheet's links. The
        /// same goes for Move.
        /// </summary>
        void Copy(CellRange4 source, CellRange4 target, IHyperlinkCollection destination);

        void Copy(CellRange4 source, int row, int column, IHyperlinkCollection destination);

        void Move(CellRange4 source, int row, int column, IHyperlinkCollection destination);

        void Clear();

        void ClearRange(CellRange4 range);

        /// <summary>
        /// ForSheet gives the collection for the sheet passed in. Use it so other sheets' links are
        /// left alone.
        /// </summary>
        IHyperlinkCollection ForSheet(Worksheet4 sheet);

        void Restore(System.Collections.Generic.IList<Hyperlink2> links);

        void Reset();
    }

    namespace AutoIo.Styles
    {
        internal interface IAlignmentData
        {
            CellStyleData2 Alignment { get; set; }

            string Text { get; set; }

            int? Indent { get; set; }
        }
    }

    namespace AutoIo
    {
        internal interface IAutoIoSerializer
        {
            string FormatName(string name);

            void WriteTo(GenerationContext context);

            void ReadFrom(GenerationContext context);

            System.Collections.Generic.IEnumerable<Newtonsoft.Json.JsonToken> ReadTokens();

            bool SupportsLanguage(ScriptLanguage language);
        }
    }

    namespace AutoIo.Styles
    {
        /// <summary>
        /// The value-type members are nullable, so an unset value (null) is kept apart from false
        /// or 0.
        /// </summary>
        internal interface IStyleData
        {
            string FontName { get; set; }

            string FontColor { get; set; }

            int? FontSize { get; set; }

            string FontFamily { get; set; }

            bool? IsBold { get; set; }

            bool? IsItalic { get; set; }

            string Pattern { get; set; }

            PointPair Fill { get; set; }

            string NumberFormat { get; set; }

            int? IndentLevel { get; set; }

            int? Rotation { get; set; }

            bool? WrapText { get; set; }

            int? BorderWeight { get; set; }

            double? Opacity { get; set; }
        }
    }

    namespace Core.Table
    {
        internal interface ISheetTables:IAutoFilterHost
        {
            TableCollection Tables { get; }

            Worksheet4 Worksheet { get; set; }

            TableModel GetTable(CellRange4 range);

            /// <summary>
            /// Has the exactMatch and includeTotals switches that the overload with only a range
            /// does not take.
            /// </summary>
            TableModel GetTable(CellRange4 range, bool exactMatch, bool includeTotals);

            System.Collections.Generic.IList<TableModel> FindTables(System.Collections.Generic.IEnumerable<CellRange4> ranges);

            /// <summary>
            /// notify defaults to true and force to false. Both defaults are compiled into callers.
            /// </summary>
            void ApplyTables(System.Collections.Generic.IEnumerable<CellRange4> ranges, bool notify = true, bool force = false);

            void ClearAll();

            bool TryAddTable(CellRange4 range, bool notify);

            bool TryRemoveTable(CellRange4 range, bool notify);

            bool IsRowInTable(int row, int column);

            bool ContainsCell(int row, int column);

            bool IsHeaderCell(int row, int column);

            bool IsTotalsCell(int row, int column);

            void InsertRows(int row, int count);

            void InsertColumns(int column, int count);

            void DeleteRows(int row, int count);

            void DeleteColumns(int column, int count);

            CellRange4 AddRange(int row, int column, int rowCount, int columnCount, bool option);

            void CopyBlock(int row, int column, int rowCount, int columnCount, bool option);

            void MoveBlock(int row, int column, int rowCount, int columnCount, bool option);

            void Copy(CellRange4 source, CellRange4 target, ISheetTables destination);

            void Copy(CellRange4 source, int row, int column, ISheetTables destination);

            void Move(CellRange4 source, int row, int column, ISheetTables destination);

            bool HasTableAt(int row, int column);

            void RefreshTable(int row, int column, int rowCount, int columnCount);

            CellFormat3 GetBuffer(int row, int column);

            /// <summary>
            /// These overloads differ in includeTotals. Pick the one with three parameters to
            /// choose whether the totals row counts.
            /// </summary>
            RangeMap3<CellFormat3> GetBuffer(IntervalList ranges, bool includeHeaders);

            RangeMap3<CellFormat3> GetBuffer(IntervalList ranges, bool includeHeaders, bool includeTotals);

            RangeMap3<BorderLine2> GetSpanItems(CellRange4 range);

            RangeMap3<BorderLine2> GetSpanInfo(CellRange4 range);

            string GetDisplayValue(int row, int column);

            void Recalculate();

            IntervalList GetSelection();

            RunList<string> GetTableNames(CellRange4 range);

            TableManager ForWorksheet(Worksheet4 sheet);

            System.Collections.Generic.Dictionary<int, int> Indexes { get; }

            void UpdateNames(System.Collections.Generic.Dictionary<string, string> names, TableModel table, Worksheet4 sheet);
        }
    }

    namespace Drawing
    {
        public interface IBackgroundPicture : IShape, IContainer
        {
            double Transparency { get; set; }

            ImageLayout BackgroundImageLayout { get; set; }

            int CornerRadius { get; set; }
        }
    }

    namespace Drawing
    {
        /// <summary>
        /// Pictures can be found by int position or by string name. The two indexers differ only in
        /// key type.
        /// </summary>
        public interface IBackgroundPictures : IEnumerable<IBackgroundPicture>, IEnumerable
        {
            IBackgroundPicture this[int index] { get; }

            IBackgroundPicture this[string name] { get; }

            int Count { get; }

            /// <summary>
            /// AddPicture and AddPictureInPixel take the same four doubles. Only the unit of left,
            /// top, width and height differs, as the names show.
            /// </summary>
            IBackgroundPicture AddPicture(string filename, double left, double top, double width, double height);

            /// <summary>
            /// The stream overloads take an ImageType, since a stream has no file name to give the
            /// format.
            /// </summary>
            IBackgroundPicture AddPicture(System.IO.Stream stream, ImageType type, double left, double top, double width, double height);

            IBackgroundPicture AddPictureInPixel(string filename, double left, double top, double width, double height);

            IBackgroundPicture AddPictureInPixel(System.IO.Stream stream, ImageType type, double left, double top, double width, double height);
        }
    }

    namespace Drawing
    {
        /// <summary>
        /// Both the generic and the non-generic IEnumerable are listed, so foreach works on IAxis
        /// and on object.
        /// </summary>
        public interface IAxes : IEnumerable<IAxis>, IEnumerable
        {
            IChart Parent { get; }

            int Count { get; }

            /// <summary>
            /// AxisGroup defaults to Primary, its first member (value 0), so a call with one
            /// argument looks up the primary axis.
            /// </summary>
            IAxis Item(AxisType Type, AxisGroup AxisGroup = default(AxisGroup));
        }
    }

    namespace Drawing
    {
        public interface IAxis
        {
            bool AxisBetweenCategories { get; set; }

            AxisGroup AxisGroup { get; }

            IAxisTitle AxisTitle { get; }

            TimeUnit BaseUnit { get; set; }

            bool BaseUnitIsAuto { get; set; }

            string[] CategoryNames { get; set; }

            CategoryType CategoryType { get; set; }

            /// <summary>
            /// Only a getter, while CategoryType can be set. This is the type actually in use,
            /// which can differ from CategoryType when that is AutomaticScale.
            /// </summary>
            CategoryType ActualCategoryType { get; }

            AxisCrosses Crosses { get; set; }

            /// <summary>
            /// CrossesAt is paired with Crosses. The Custom member of AxisCrosses is the one that
            /// names a crossing point of its own.
            /// </summary>
            double CrossesAt { get; set; }

            DisplayUnit DisplayUnit { get; set; }

            /// <summary>
            /// DisplayUnitCustom goes with DisplayUnit.Custom. The named units carry their own
            /// factor.
            /// </summary>
            double DisplayUnitCustom { get; set; }

            IDisplayUnitLabel DisplayUnitLabel { get; }

            IChartFormat Format { get; }

            bool HasDisplayUnitLabel { get; set; }

            bool HasMajorGridlines { get; set; }

            bool HasMinorGridlines { get; set; }

            bool HasTitle { get; set; }

            double LogBase { get; set; }

            IGridlines MajorGridlines { get; }

            TickMark MajorTickMark { get; set; }

            double MajorUnit { get; set; }

            /// <summary>
            /// Each scale value has a matching IsAuto flag, so a scale value and its flag are read
            /// together.
            /// </summary>
            bool MajorUnitIsAuto { get; set; }

            TimeUnit MajorUnitScale { get; set; }

            double MaximumScale { get; set; }

            bool MaximumScaleIsAuto { get; set; }

            double MinimumScale { get; set; }

            bool MinimumScaleIsAuto { get; set; }

            IGridlines MinorGridlines { get; }

            TickMark MinorTickMark { get; set; }

            double MinorUnit { get; set; }

            bool MinorUnitIsAuto { get; set; }

            TimeUnit MinorUnitScale { get; set; }

            IAxes Parent { get; }

            bool ReversePlotOrder { get; set; }

            ScaleType ScaleType { get; set; }

            TickLabelPosition TickLabelPosition { get; set; }

            ITickLabels TickLabels { get; }

            int TickLabelSpacing { get; set; }

            bool TickLabelSpacingIsAuto { get; set; }

            int TickMarkSpacing { get; set; }

            AxisType Type { get; }

            bool Visible { get; set; }
        }
    }

}
