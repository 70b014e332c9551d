/*
 * Declares the query designer dialog's operations: read the schema and view model, save, execute
 * or validate the query, cancel or clear to a view model, and ask the dialog to close with a
 * result.
 */
using System;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.QueryDesignerImpl.ViewModels;
using GrapeCity.QuaveRen.Design.QueryDesignerImpl.ViewModels.Design;
using GrapeCity.QuaveRen.Extensibility.Data;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser;

namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl
{
    internal interface IQueryDesignerService
    {
        object GetSchema();

        QueryViewModel GetViewModel();

        int SaveQuery();

        DataTable Execute();

        string Validate();

        QueryViewModel Cancel();

        QueryViewModel Clear();

        event Action<DialogResult> CloseDialogRequested;
    }
}
