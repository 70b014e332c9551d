using System;
using System.Drawing;

namespace FarPoint.Win.Spread.CellType
{
    // The contracts between the grid and the editor controls and cell types that plug into it,
    // written from the input cell types (094) that implement them.

    /// <summary>An editor control that reports input errors and its drop-downs (sub editors) to the grid.</summary>
    public interface IEditorSupport
    {
        /// <summary>Whether the mouse press that started editing at this point is sent again to the editor.</summary>
        bool ShouldResentMouseEvent(Point location);

        event SuperEdit.UserErrorEventHandler UserError;

        event EventHandler SubEditorClosed;

        event GeneralEditor.SubEditorCancelEventHandler SubEditorOpening;
    }

    /// <summary>A drop-down editor that an editor control opens over the grid.</summary>
    public interface ISubEditor
    {
    }

    /// <summary>Whether an editor control's changes have been made by the user since editing started.</summary>
    public interface IEditorModifiedStatusSupport
    {
        bool Modified { get; }
    }

    public interface IEditorModifiedStatusSupport2 : IEditorModifiedStatusSupport
    {
        void SetModified(bool value);
    }

    /// <summary>Turns a cell's value into text and text into a value.</summary>
    public interface IFormatter
    {
        string Format(object o);

        object Parse(string s);
    }

    /// <summary>How a cell type's text goes to the clipboard and to exports, and whether it may hold a formula.</summary>
    public interface IFormatter2
    {
        string FormatToClipboard(object o);

        bool CanEditFormula { get; }

        bool ContainsPassword { get; }

        bool ShouldExportFormattedValue { get; }

        bool SupportStandardFormatString { get; }
    }

    public interface IFormulaEditingSupport2
    {
        bool CanSupportFormulaEditing { get; }
    }

    public class DropDownEventArgs : EventArgs
    {
    }

    public delegate void DropDownEventHandler(object sender, DropDownEventArgs e);

    /// <summary>An editor control that tells the grid when its drop-down list has opened.</summary>
    public interface IDropDownEventSupport
    {
        event DropDownEventHandler DropDownOpened;
    }

    /// <summary>The events of an editor's sub editor (a drop-down or pop-up over the cell).</summary>
    public static class GeneralEditor
    {
        public class SubEditorCancelEventArgs : EventArgs
        {
        }

        /// <summary>Returns true to keep the sub editor from opening.</summary>
        public delegate bool SubEditorCancelEventHandler(object sender, SubEditorCancelEventArgs e);
    }
}
