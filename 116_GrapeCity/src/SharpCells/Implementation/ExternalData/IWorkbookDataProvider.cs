/*
 * Exposes a workbook's sheet names and raises SheetNameChanged and NameNameChanged with
 * NameChangedEventArgs.
 */
using System;

namespace GrapeCity.SharpCells.Implementation.ExternalData
{
    internal interface IWorkbookDataProvider
    {
        string[] SheetNames { get; }

        event EventHandler<NameChangedEventArgs>  SheetNameChanged;
        event EventHandler<NameChangedEventArgs>  NameNameChanged;
    }
}
