/*
 * Public cell contract with attributes, a tag name, bounds, visibility, cloning and change
 * notification; the cell is disposable.
 */
using System;
using System.ComponentModel;
using System.Drawing;

namespace GrapeCity.QuaveRen.Core.Document.JaldaFen.Table {
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface ITableCell : IDisposable {
        TableCellAttributes Attributes { get; set; }
        string TagName { get; }

        /// <summary>
        /// Browsable(false) keeps this event off the property grid.
        /// </summary>
        [Browsable(false)]
        event PropertyChangedEventHandler PropertyChanged;

        RectangleF Bounds { get; }
        bool Visible { get; set; }
        ITableCell Clone();
    }
}
