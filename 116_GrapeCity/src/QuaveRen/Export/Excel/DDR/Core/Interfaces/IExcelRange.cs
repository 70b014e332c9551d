using System.Collections.Generic;
using System.Drawing;
using GrapeCity.QuaveRen.Export.Excel.DDR.Common;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.ExcelWrappers;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.Rendering;
using GrapeCity.SharpCells;
using Color = System.Drawing.Color;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.Interfaces
{
    /// <summary>
    /// Excel Cells Range Interface.
    /// Defines methods and properties, which can be used in rendering process to manage
    /// resulting excel file contents.
    /// </summary>
    internal interface IExcelRange
    {
        /// <summary>
        /// The first row number of the current Excel Cells Range.
        /// </summary>
        int StartRowNumber { get; }
        
        /// <summary>
        /// The number of the rows of the current Excel Cells Range.
        /// </summary>
        int RowCount { get; }
        
        /// <summary>
        /// The first column number of the current Excel Cells Range.
        /// </summary>
        int StartColumnNumber { get; }
        
        /// <summary>
        /// The number of the columns of the current Excel Cells Range.
        /// </summary>
        int ColumnCount { get; }

        /// <summary>
        /// Gets the text of the first cell of the current range.
        /// </summary>
        string Text { get; }

        /// <summary>
        /// Gets the value of the first cell of the current range.
        /// </summary>
        object Value { get; }

        /// <summary>
        /// Merges the current range.
        /// </summary>
        void Merge();

        /// <summary>
        /// Applies the provided font settings to the current range.
        /// </summary>
        /// <param name="fontInfo">Excel font info.</param>
        void SetFont(ExcelFontInfo fontInfo);

        /// <summary>
        /// Returns the <see cref="IDelayedContext"/> object, which can be populated
        /// with data, which will be known only after rendering process end.
        /// </summary>
        /// <returns><see cref="IDelayedContext"/> object.</returns>
        IDelayedContext GetDelayedContext();

        /// <summary>
        /// Applies provided cell value to the cell of the current range.
        /// </summary>
        /// <param name="value">A cell value.</param>
        void SetValue(object value);

        /// <summary>
        /// Gets the size of the str value font inside the current range.
        /// </summary>
        double FontSize { get; }

        /// <summary>
        /// Assigns a background color to the cells of the current range.
        /// </summary>
        /// <param name="color">A color of the background.</param>
        void SetBackgroundColor(Color color);

        /// <summary>
        /// Assigns a picture to the current cell range.
        /// </summary>
        /// <param name="imageData">An image data.</param>
        /// <param name="bgColor">A background color of the picture.</param>
        /// <param name="autoSize"><see langword="True"/> if inserted picture size should be changed
        /// to fit the current range size; otherwise, no size change will happen.</param>
        /// <returns>An <see cref="OpenXmlLib.Drawings.Picture"/> instance, which contains information about
        /// inserted picture and currently managed by <see cref="OpenXmlLib"/>.</returns>
        object SetImage(byte[] imageData, Color bgColor, bool autoSize = true);

        /// <summary>
        /// Adds a hyperlink to the current range.
        /// </summary>
        /// <param name="address">The hyperlink address.</param>
        /// <param name="textToDisplay">The hyperlink text to display.</param>
        void AddHyperlink(string address, string textToDisplay);

        /// <summary>
        /// Sets properties of the current line range.
        /// </summary>
        /// <param name="color">The predefined line range color.</param>
        /// <param name="lineStyle">The predefined line range style.</param>
        /// <param name="lineCap">The predefined line range cap.</param>
        /// <param name="lineWidth">The line range width.</param>
        /// <param name="flip">The value indicating if the line range should be flipped.</param>
        /// <param name="compoundStyle">The predefined compound line style.</param>
        void SetLine(Color color, int lineStyle, int lineCap, float lineWidth, bool flip, int compoundStyle);

        /// <summary>
        /// Sets border settings of the current range.
        /// </summary>
        /// <param name="borders">The borders applied.</param>
        void SetBorders(IReadOnlyDictionary<BorderIndex, ExcelWrappers.Border> borders);

        /// <summary>
        /// Sets text orientation for the current range.
        /// </summary>
        /// <param name="angle">The text orientation (angle).</param>
        void SetOrientation(int angle);

        /// <summary>
        /// Gets the horizontal alignment type.
        /// </summary>
        HAlign HorizontalAlignment { get; }

        /// <summary>
        /// Gets the vertical alignment type.
        /// </summary>
        VAlign VerticalAlignment { get; }

        /// <summary>
        /// Sets the horizontal alignment type for the current range.
        /// </summary>
        /// <param name="align">The horizontal alignment type.</param>
        void SetHorizontalAlignment(CellHorizontalAlign align);

        /// <summary>
        /// Sets the vertical alignment type for the current range.
        /// </summary>
        /// <param name="align">The vertical alignment type.</param>
        void SetVerticalAlignment(CellVerticalAlign align);

        /// <summary>
        /// Gets the direction of the text flow (LeftToRight or RightToLeft).
        /// </summary>
        ReadingOrder Direction { get; }

        /// <summary>
        /// Sets the text direction.
        /// </summary>
        /// <param name="direction">The text direction (LeftToRight or RightToLeft).</param>
        void SetDirection(string direction);

        /// <summary>
        /// Sets the indentation level for the current range.
        /// </summary>
        /// <param name="indentLevel">Indentation level.</param>
        void SetIndentLevel(int indentLevel);

        /// <summary>
        /// Sets the number format for the current range.
        /// </summary>
        /// <param name="format"></param>
        void SetNumberFormat(string format);

        /// <summary>
        /// Sets the wrap text mode for the current range.
        /// </summary>
        /// <param name="wrap"><see langword="True"/> if text should be wrapped to 
        /// fit the current range; otherwise, value indicating if text extending to the
        /// next range.</param>
        void SetWrapText(bool wrap);

        /// <summary>
        /// Gets the number format.
        /// </summary>
        string NumberFormat { get; }

        /// <summary>
        /// Gets a value indicating if the text should be wrapped to 
        /// fit the current range.
        /// </summary>
        bool WrapText { get; }

        /// <summary>
        /// Gets the background color used to fill the range.
        /// </summary>
        Color BackGroundColor { get; }

        /// <summary>
        /// Gets the value <see cref="Color"/> of the cells
        /// contained in the range.
        /// </summary>
        Color Color { get; }

        /// <summary>
        /// Gets the value name of the cells contained in the range.
        /// </summary>
        string FontName { get; }

        /// <summary>
        /// Gets a value indicating whether font settings contain bold.
        /// </summary>
        bool Bold { get; }

        /// <summary>
        /// Gets or sets a value indication whether the font is single underlined.
        /// </summary>
        bool SingleUnderline { get; }

        /// <summary>
        /// Gets or sets a value indication whether the font is double underlined.
        /// </summary>
        bool DoubleUnderline { get; }

        /// <summary>
        /// Gets or sets a value indicating whether the font is line through.
        /// </summary>
        bool LineThrough { get; }

        /// <summary>
        /// Gets the value (angle) indicating text orientation.
        /// </summary>
        int Orientation { get; }

        /// <summary>
        /// Gets the border by index type.
        /// </summary>
        /// <param name="index">The BordersIndex.</param>
        ICellBorder GetBorder(BordersIndex index);
    }
}
