using System;
using System.Collections.Generic;
using DataDynamics.JaldaFen.Ttf;

namespace GrapeCity.QuaveRen.Export.Pdf.Section.PDFRender
{
    /// <summary>Reads the tables of a TrueType font (from a GDI font or a font file).</summary>
    internal interface ITtfReader : IDisposable
    {
        /// <summary>The whole table, or null when the font has no such table.</summary>
        byte[] ReadTable(TtfTableId tableId);

        /// <summary><paramref name="len"/> bytes of the table from <paramref name="offset"/>.</summary>
        byte[] ReadTable(TtfTableId tableId, int offset, int len);

        /// <summary>The font's table directory.</summary>
        IList<TableEntry> Tables { get; }
    }
}
