/*
 * Declares event delegates in two namespaces. The first pair covers document load completion and
 * state changes; the second covers table cells, columns and rows being added or removed. Each
 * added/removed pair shares one argument type.
 */
using System;

namespace GrapeCity.QuaveRen.Document
{
    public delegate void LoadCompletedEventHandler(object sender, EventArgs e);

    /// <summary>
    /// Section.StateChangedArgs resolves to the Section namespace nested under this one.
    /// </summary>
    public delegate void StateChangedHandler(object sender, Section.StateChangedArgs e);
}

namespace GrapeCity.QuaveRen.Document.Section
{
    internal delegate void CellAddedEventHandler(object sender, CellEventArgs e);

    internal delegate void CellRemovedEventHandler(object sender, CellEventArgs e);

    internal delegate void ColumnAddedEventHandler(object sender, ColumnEventArgs e);

    internal delegate void ColumnRemovedEventHandler(object sender, ColumnEventArgs e);

    internal delegate void RowAddedEventHandler(object sender, RowEventArgs e);

    internal delegate void RowRemovedEventHandler(object sender, RowEventArgs e);
}
