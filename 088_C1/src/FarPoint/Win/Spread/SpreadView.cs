using System;
using System.Collections.Generic;

namespace FarPoint.Win.Spread
{
    /// <summary>A grid command that acts on a view of the grid (moving the active cell, for one).</summary>
    public abstract class Action
    {
        public abstract void PerformAction(object sender);
    }

    /// <summary>The names of the grid's commands.</summary>
    public static class SpreadActions
    {
        /// <summary>No action: a key mapped to it does nothing in the grid.</summary>
        public static readonly object None = "None";
        public static readonly object MoveToNextColumnWrap = "MoveToNextColumnWrap";
        public static readonly object MoveToPreviousColumnWrap = "MoveToPreviousColumnWrap";
        /// <summary>Ends what is in process: an open cell editor is closed without keeping its text.</summary>
        public static readonly object CancelProcessing = "CancelProcessing";
        public static readonly object DeleteCells = "DeleteCells";
        public static readonly object DataValidationShowList = "DataValidationShowList";
        public static readonly object ClipboardPaste = "ClipboardPaste";
        public static readonly object ClipboardPasteAll = "ClipboardPasteAll";
        public static readonly object ClipboardPasteValues = "ClipboardPasteValues";
        public static readonly object ClipboardPasteFormatting = "ClipboardPasteFormatting";
        public static readonly object ClipboardPasteFormulas = "ClipboardPasteFormulas";
        public static readonly object ClipboardPasteAsLink = "ClipboardPasteAsLink";
        public static readonly object ClipboardPasteAsString = "ClipboardPasteAsString";
        public static readonly object ClipboardPasteShape = "ClipboardPasteShape";
    }

    /// <summary>The grid's commands by name.</summary>
    public class ActionMap
    {
        private readonly Dictionary<object, Action> actions = new Dictionary<object, Action>();

        public Action Get(object key)
        {
            Action action;
            return key != null && actions.TryGetValue(key, out action) ? action : null;
        }

        public void Put(object key, Action action)
        {
            actions[key] = action;
        }
    }

    /// <summary>A grid as its commands see it: the grid and its active sheet.</summary>
    public partial class SpreadView
    {
        private readonly ActionMap actionMap = new ActionMap();

        internal SpreadView(RalraNo owner)
        {
            Owner = owner;
            actionMap.Put(SpreadActions.MoveToNextColumnWrap, new MoveActiveCellAction(1));
            actionMap.Put(SpreadActions.MoveToPreviousColumnWrap, new MoveActiveCellAction(-1));
            actionMap.Put(SpreadActions.CancelProcessing, new CancelProcessingAction());
        }

        public RalraNo Owner { get; }

        /// <summary>The cells of the selected chart's data the view marks (kept; the grid paints no charts), or null.</summary>
        public Chart.IIndicator ChartIndicator { get; private set; }

        public void ShowChartIndicator(Chart.SpreadChart chart)
        {
            ChartIndicator = chart == null ? null : new Chart.ChartIndicatorAdapter(chart).CreateIndicator();
            Owner.Invalidate();
        }

        public void HideChartIndicator()
        {
            ChartIndicator = null;
            Owner.Invalidate();
        }

        /// <summary>Which level of a map chain a built-in map is asked for.</summary>
        public enum SetInputMapOption { UpperLevel }

        private UndoRedo.UndoManager undoManager;

        public UndoRedo.UndoManager UndoManager => undoManager ?? (undoManager = new UndoRedo.UndoManager(this));

        public SheetView Sheet => Owner.ActiveSheet;

        public ActionMap GetActionMap()
        {
            return actionMap;
        }

        /// <summary>Runs the action the grid's key maps give the keystroke (the focused map first), as the key would.</summary>
        public void Execute(Keystroke keystroke)
        {
            System.Windows.Forms.Keys keyData = keystroke.KeyCode | keystroke.Modifiers;
            if (!Owner.PerformMappedAction(InputMapMode.WhenFocused, keyData))
                Owner.PerformMappedAction(InputMapMode.WhenAncestorOfFocused, keyData);
        }

        /// <summary>Closes an open cell editor without keeping its text.</summary>
        private sealed class CancelProcessingAction : Action
        {
            public override void PerformAction(object sender)
            {
                (sender as SpreadView)?.Owner.CancelCellEditing();
            }
        }

        /// <summary>
        /// Moves the active cell one column forward or back, going on to the next or previous row at
        /// the end of a row and round from the last cell to the first; an open editor is closed first.
        /// </summary>
        private sealed class MoveActiveCellAction : Action
        {
            private readonly int step;

            public MoveActiveCellAction(int step)
            {
                this.step = step;
            }

            public override void PerformAction(object sender)
            {
                SpreadView view = sender as SpreadView;
                SheetView sheet = view?.Sheet;
                if (sheet == null || sheet.RowCount == 0 || sheet.ColumnCount == 0)
                    return;
                if (view.Owner.EditMode && !view.Owner.StopCellEditing())
                    return;
                int count = sheet.RowCount * sheet.ColumnCount;
                int index = sheet.ActiveRowIndex * sheet.ColumnCount + sheet.ActiveColumnIndex;
                index = ((index + step) % count + count) % count;
                sheet.SetActiveCell(index / sheet.ColumnCount, index % sheet.ColumnCount);
                view.Owner.Invalidate();
            }
        }
    }
}
