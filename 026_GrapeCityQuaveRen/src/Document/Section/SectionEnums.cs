using System;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Document.Section
{
    /// <summary>
    /// Alignment of content in a table cell.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public enum CellAlignmentTypes
    {
        /// <summary>
        /// Values match AlignmentTypes, so an alignment can be cast between the two enums.
        /// </summary>
        Near = 0,
        Center = 1,
        Far = 2,
        // The table cells' initial alignment, before one is set; it reads as Near.
        NotSet = Near
    }

    /// <summary>
    /// Kind of a control placed on a page.
    /// </summary>
    public enum ControlType : byte
    {
        /// <summary>
        /// Stored as a byte; each value must stay below 256 and keep its number, because the
        /// numbers are saved.
        /// </summary>
        None = 0,
        Label = 1,
        Textbox = 2,
        Checkbox = 3,
        Custom = 4,
        Picture = 5,
        Line = 6,
        Shape = 7,
        RichText = 8,
        SubReport = 9,
        PageBreak = 10,
        Barcode = 11,
        OleObject = 12,
        Table = 13,
        Chart = 14,
        ReportInfo = 15,
        CrossSectionBox = 16,
        CrossSectionLine = 17
    }

    /// <summary>
    /// Result of a text search in the document pages.
    /// </summary>
    public enum FindResult
    {
        Found,
        BeginningOfPages,
        EndOfPages
    }

    /// <summary>
    /// Page orientation.
    /// </summary>
    public enum PageOrientation
    {
        /// <summary>
        /// Default is -1 so that Portrait and Landscape can keep the values 1 and 2.
        /// </summary>
        Default = -1,
        Portrait = 1,
        Landscape = 2
    }

    internal enum PagesAction
    {
        Add,
        Insert,
        Remove,
        Clear
    }

    /// <summary>
    /// Pen styles used to draw lines and borders.
    /// </summary>
    public enum PenStyles : byte
    {
        /// <summary>
        /// The byte values are fixed numbers; Transparent is 0, so a zeroed field reads as draws
        /// nothing.
        /// </summary>
        Transparent = 0,
        Solid = 1,
        Dash = 2,
        Dot = 3,
        DashDot = 4,
        DashDotDot = 5
    }

    /// <summary>
    /// Format of a saved document file.
    /// </summary>
    public enum RdfFormat
    {
        AR20,
        ARNet
    }

    /// <summary>
    /// Options for saving a document.
    /// </summary>
    public enum SaveOptions
    {
        Normal,
        Compressed
    }

    /// <summary>
    /// Processing state of a document.
    /// </summary>
    public enum State
    {
        InProgress,
        Finished
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public enum TableLayoutType
    {
        AutoLayout,
        FixedLayout
    }

    /// <summary>
    /// Text rendering hints.
    /// </summary>
    [Flags]
    public enum TextRenderHint
    {
        /// <summary>
        /// Bit flags; new hints need values that are powers of two.
        /// </summary>
        None = 0,
        Autoshrink = 1
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public enum UnitType
    {
        Auto,
        Pixel,
        Percentage,
        Inches,
        Twips
    }

    /// <summary>
    /// Measurement units.
    /// </summary>
    public enum Units
    {
        /// <summary>
        /// Document is a unit of its own, apart from the physical units listed before it.
        /// </summary>
        Centimeters,
        Inches,
        Pixels,
        Document
    }
}
