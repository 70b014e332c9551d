/*
 * Maps the string names of the built-in segment actions to their action types, so the executor can
 * turn a name given to ExecuteAction or EndExecuteAction into an instance. The public static
 * strings serve as the keys, and the constructor registers one type under each key. The executor
 * looks a name up here first and only then tries to resolve it as a type name. Keys use the
 * default string comparer, so lookups are ordinal and case-sensitive.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Win.Text
{
    /// <summary>
    /// Inheriting Dictionary lets callers add or replace entries after construction; Add throws
    /// ArgumentException for a key that is already present, so registering again under an existing
    /// name needs the indexer.
    /// </summary>
    internal class SegmentActionDirectory : Dictionary<string, Type>
    {
        #region Field
        /// <summary>
        /// Each key string matches the simple name of the type registered under it, so the constant
        /// and the literal name can be used interchangeably for lookup.
        /// </summary>
        public static readonly string ShowLiteralsAction = "ShowLiteralsAction";

        public static readonly string InsertAction = "InsertAction";
        public static readonly string RemoveAction = "RemoveAction";
        public static readonly string ReplaceAction = "ReplaceAction";
        public static readonly string SetTextAction = "SetTextAction";
        public static readonly string ClearAction = "ClearAction";

        public static readonly string DeleteLeftAction = "DeleteLeftAction";
        public static readonly string DeleteLeftWordAction = "DeleteLeftWordAction";
        public static readonly string DeleteRightAction = "DeleteRightAction";
        public static readonly string DeleteRightWordAction = "DeleteRightWordAction";

        public static readonly string SelectAction = "SelectAction";

        /// <summary>
        /// The Shift-prefixed names pair with the plain ones, and each one is registered as its own
        /// type rather than as an option on a shared action.
        /// </summary>
        public static readonly string CaretLeftAction = "CaretLeftAction";
        public static readonly string ShiftCaretLeftAction = "ShiftCaretLeftAction";
        public static readonly string WordLeftAction = "WordLeftAction";
        public static readonly string ShiftWordLeftAction = "ShiftWordLeftAction";

        public static readonly string CaretRightAction = "CaretRightAction";
        public static readonly string ShiftCaretRightAction = "ShiftCaretRightAction";
        public static readonly string WordRightAction = "WordRightAction";
        public static readonly string ShiftWordRightAction = "ShiftWordRightAction";

        public static readonly string MoveToStartAction = "MoveToStartAction";
        public static readonly string SelectToStartAction = "SelectToStartAction";
        public static readonly string MoveToFirstAction = "MoveToFirstAction";
        public static readonly string SelectToFirstAction = "SelectToFirstAction";

        public static readonly string MoveToEndAction = "MoveToEndAction";
        public static readonly string SelectToEndAction = "SelectToEndAction";
        public static readonly string MoveToLastAction = "MoveToLastAction";
        public static readonly string SelectToLastAction = "SelectToLastAction";

        public static readonly string SelectWordAction = "SelectWordAction";
        public static readonly string SelectAllAction = "SelectAllAction";
        #endregion Field

        #region Constructor
        /// <summary>
        /// Registers each constant against its type once. Every key is distinct, so these Add calls
        /// cannot collide, but adding any key twice here would make construction throw
        /// ArgumentException. Inside typeof the name resolves to the type, not to the static field
        /// of the same name.
        /// </summary>
        public SegmentActionDirectory()
            : base()
        {
            #region Editor
            // Like every entry, this type is instantiated later through Activator with whatever
            // arguments the caller passes to ExecuteAction or EndExecuteAction.
            this.Add(SegmentActionDirectory.ShowLiteralsAction, typeof(ShowLiteralsAction));

            // These are text-changing actions; when the caller asks for them, the executor runs
            // them inside its transaction and TextChanging handling.
            this.Add(SegmentActionDirectory.InsertAction, typeof(InsertAction));
            this.Add(SegmentActionDirectory.RemoveAction, typeof(RemoveAction));
            this.Add(SegmentActionDirectory.ReplaceAction, typeof(ReplaceAction));
            this.Add(SegmentActionDirectory.SetTextAction, typeof(SetTextAction));
            this.Add(SegmentActionDirectory.ClearAction, typeof(ClearAction));

            this.Add(SegmentActionDirectory.DeleteLeftAction, typeof(DeleteLeftAction));
            this.Add(SegmentActionDirectory.DeleteLeftWordAction, typeof(DeleteLeftWordAction));
            this.Add(SegmentActionDirectory.DeleteRightAction, typeof(DeleteRightAction));
            this.Add(SegmentActionDirectory.DeleteRightWordAction, typeof(DeleteRightWordAction));
            #endregion Editor

            #region Selection
            this.Add(SegmentActionDirectory.SelectAction, typeof(SelectAction));
            #endregion Selection

            #region CaretMove            
            // Caret moves come in plain and Shift-prefixed pairs for single steps and word steps
            // to the left and right, giving eight keys.
            this.Add(SegmentActionDirectory.CaretLeftAction, typeof(CaretLeftAction));
            this.Add(SegmentActionDirectory.ShiftCaretLeftAction, typeof(ShiftCaretLeftAction));
            this.Add(SegmentActionDirectory.WordLeftAction, typeof(WordLeftAction));
            this.Add(SegmentActionDirectory.ShiftWordLeftAction, typeof(ShiftWordLeftAction));
            this.Add(SegmentActionDirectory.CaretRightAction, typeof(CaretRightAction));
            this.Add(SegmentActionDirectory.ShiftCaretRightAction, typeof(ShiftCaretRightAction));
            this.Add(SegmentActionDirectory.WordRightAction, typeof(WordRightAction));
            this.Add(SegmentActionDirectory.ShiftWordRightAction, typeof(ShiftWordRightAction));
            #endregion CaretMove            

            #region SelectionMove
            // Start/First and End/Last each have a Move form and a Select form, giving another
            // eight keys.
            this.Add(SegmentActionDirectory.MoveToStartAction, typeof(MoveToStartAction));
            this.Add(SegmentActionDirectory.SelectToStartAction, typeof(SelectToStartAction));
            this.Add(SegmentActionDirectory.MoveToFirstAction, typeof(MoveToFirstAction));
            this.Add(SegmentActionDirectory.SelectToFirstAction, typeof(SelectToFirstAction));
            this.Add(SegmentActionDirectory.MoveToEndAction, typeof(MoveToEndAction));
            this.Add(SegmentActionDirectory.SelectToEndAction, typeof(SelectToEndAction));
            this.Add(SegmentActionDirectory.MoveToLastAction, typeof(MoveToLastAction));
            this.Add(SegmentActionDirectory.SelectToLastAction, typeof(SelectToLastAction));
            #endregion SelectionMove

            // Whole-word and whole-text selection complete the table, which holds 29 entries.
            this.Add(SegmentActionDirectory.SelectWordAction, typeof(SelectWordAction));
            this.Add(SegmentActionDirectory.SelectAllAction, typeof(SelectAllAction));
        }
        #endregion Constructor
    }
}
