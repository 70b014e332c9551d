/*
 * A binding with a spec, a dependent sheet and index bounds; it raises Changed, Resized and Reset
 * events and can clone for another sheet pair.
 */
using System;

namespace GrapeCity.Documents.Excel
{
    internal interface ITableBinding
    {
        ITableSpec Spec { get; }
        IWorksheet3 DependentSheet { get; set; }
        int FirstIndex { get; set; }
        int LastIndex { get; set; }

        bool HasValue { get; }

        event EventHandler Changed;
        event EventHandler Resized;
        event EventHandler Reset;

        ITableBinding CloneFor(IWorksheet3 source, IWorksheet3 target);
    }
}
