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

}
