/*
 * Puts a 16×16 developer icon over a tablix designer at a chosen column and row, and opens a
 * context menu of tablix editing commands when the icon is clicked. The TxDeveloperAdorner
 * constructor builds a Behavior.Adorner on the designer's BehaviorService and adds one
 * TxDeveloperGlyph, which is created with a TxDeveloperBehavior. The glyph works out where it sits
 * from the adorner's Column and Row each time its Bounds are read. On a mouse press the behavior
 * first builds a fresh operation context from the view model and sets each menu item's Enabled
 * state from it, then shows the menu.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using QuaveRen = GrapeCity.QuaveRen;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix.Operations;
using GrapeCity.QuaveRen.Design.Resources;


namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix.Adorners
{
    internal class TxDeveloperAdorner
    {
        /// <summary>
        /// Mouse behavior for the developer glyph that keeps the command menu's enabled states in
        /// step with what TablixOperations allows for the current context.
        /// </summary>
        private class TxDeveloperBehavior : DefaultControlBehavior
        {
            #region Fields

            /// <summary>
            /// The leaf menu items below are grouped under parent items (rowsItem, colsItem,
            /// rowGroupItem, colGroupItem, totalItem), and each parent's Enabled state is derived
            /// from its children in UpdateMenu.
            /// </summary>
            private TxViewModel _viewModel;
            private TxDeveloperAdorner _adorner;
            private ContextMenu _menu;
            private MenuItem rowsItem;
            private MenuItem insertRowItem;
            private MenuItem insertRowItemInsideBeforeForColumnHierarchy;
            private MenuItem insertRowItemInsideAfterForColumnHierarchy;
            private MenuItem insertRowItemOutsideBeforeForColumnHierarchy;
            private MenuItem insertRowItemInsideBeforeForRowHierarchy;
            private MenuItem insertRowItemInsideAfterForRowHierarchy;
            private MenuItem insertRowItemOutsideBeforeForRowHierarchy;
            private MenuItem insertRowItemOutsideAfterForRowHierarchy;
            private MenuItem insertRowItemAbove;
            private MenuItem insertRowItemBelow;
            private MenuItem rowsDeleteItem;
            private MenuItem colsItem;
            private MenuItem insertColItem;
            private MenuItem insertColItemInsideLeftForColumnHierarchy;
            private MenuItem insertColItemInsideRightForColumnHierarchy;
            private MenuItem insertColItemOutsideLeftForColumnHierarchy;
            private MenuItem insertColItemOutsideRightForColumnHierarchy;
            private MenuItem insertColItemInsideLeftForRowHierarchy;
            private MenuItem insertColItemInsideRightForRowHierarchy;
            private MenuItem insertColItemOutsideLeftForRowHierarchy;
            private MenuItem insertColItemLeft;
            private MenuItem insertColItemRight;
            private MenuItem colsDeleteItem;
            private MenuItem rowGroupItem;
            private MenuItem insertRowGroupItem;
            private MenuItem insertRowGroupItemParent;
            private MenuItem insertRowGroupItemChild;
            private MenuItem insertRowGroupItemBefore;
            private MenuItem insertRowGroupItemAfter;
            private MenuItem deleteRowGroupItem;
            private MenuItem colGroupItem;
            private MenuItem insertColGroupItem;
            private MenuItem insertColGroupItemParent;
            private MenuItem insertColGroupItemChild;
            private MenuItem insertColGroupItemLeft;
            private MenuItem insertColGroupItemRight;
            private MenuItem deleteColGroupItem;
            private MenuItem cellStatItem;
            private MenuItem mergeItem;
            private MenuItem splitItem;
            private MenuItem totalItem;
            private MenuItem totalAfterItem;
            private MenuItem totalBeforeItem;
            /// <summary>
            /// Holds the context built by the latest UpdateMenu call, so the menu states always
            /// match the view model as it was when the menu was last opened.
            /// </summary>
            private TablixOperationContext context;

            #endregion

            #region Properties

            /// <summary>
            /// Always true for this behavior, whatever the glyph or mouse state.
            /// </summary>
            public override bool DisableAllCommands => true;

            #endregion

            public TxDeveloperBehavior(TxDeveloperAdorner adorner)
            {
            }

            /// <summary>
            /// Recomputes every item's Enabled flag from one new context. Leaf items must be set
            /// before their parents, because each parent is the OR of its children. For example, if
            /// only CanAddRow(context, After) is true, insertRowItemBelow, insertRowItem and
            /// rowsItem become enabled and the other insert-row items are disabled.
            /// </summary>
            private void UpdateMenu()
            {
                this.context = _viewModel.CreateContext();

                // Row items labelled "ForRowHierarchy" use the Adjacent operations and those
                // labelled "ForColumnHierarchy" use the Crosswise ones. The column items further
                // down use the opposite pairing.
                insertRowItemInsideBeforeForRowHierarchy.Enabled = TablixOperations.CanAddRow(context, TablixAddOperation.InsideAdjacentBefore);
                insertRowItemInsideAfterForRowHierarchy.Enabled = TablixOperations.CanAddRow(context, TablixAddOperation.InsideAdjacentAfter);
                insertRowItemOutsideBeforeForRowHierarchy.Enabled = TablixOperations.CanAddRow(context, TablixAddOperation.OutsideAdjacentBefore);
                insertRowItemOutsideAfterForRowHierarchy.Enabled = TablixOperations.CanAddRow(context, TablixAddOperation.OutsideAdjacentAfter);
                insertRowItemInsideBeforeForColumnHierarchy.Enabled = TablixOperations.CanAddRow(context, TablixAddOperation.InsideCrosswiseBefore);
                insertRowItemInsideAfterForColumnHierarchy.Enabled = TablixOperations.CanAddRow(context, TablixAddOperation.InsideCrosswiseAfter);
                insertRowItemOutsideBeforeForColumnHierarchy.Enabled = TablixOperations.CanAddRow(context, TablixAddOperation.OutsideCrosswiseBefore);
                insertRowItemAbove.Enabled = TablixOperations.CanAddRow(context, TablixAddOperation.Before);
                insertRowItemBelow.Enabled = TablixOperations.CanAddRow(context, TablixAddOperation.After);

                insertRowItem.Enabled = insertRowItemInsideBeforeForRowHierarchy.Enabled || insertRowItemInsideAfterForRowHierarchy.Enabled || insertRowItemOutsideBeforeForRowHierarchy.Enabled || insertRowItemOutsideAfterForRowHierarchy.Enabled
                    || insertRowItemInsideBeforeForColumnHierarchy.Enabled || insertRowItemInsideAfterForColumnHierarchy.Enabled || insertRowItemOutsideBeforeForColumnHierarchy.Enabled || insertRowItemAbove.Enabled || insertRowItemBelow.Enabled;

                // The rows parent item stays enabled when delete alone is possible, even if every
                // insert option is off.
                rowsDeleteItem.Enabled = TablixOperations.CanRemoveRows(context);
                rowsItem.Enabled = insertRowItem.Enabled || rowsDeleteItem.Enabled;

                insertRowGroupItemParent.Enabled = TablixOperations.CanAddRowGroup(context, TablixAddOperation.ParentGroup);
                insertRowGroupItemChild.Enabled = TablixOperations.CanAddRowGroup(context, TablixAddOperation.ChildGroup);
                insertRowGroupItemBefore.Enabled = TablixOperations.CanAddRowGroup(context, TablixAddOperation.AdjacentGroupBefore);
                insertRowGroupItemAfter.Enabled = TablixOperations.CanAddRowGroup(context, TablixAddOperation.AdjacentGroupAfter);
                insertRowGroupItem.Enabled = insertRowGroupItemParent.Enabled || insertRowGroupItemChild.Enabled || insertRowGroupItemBefore.Enabled || insertRowGroupItemAfter.Enabled;

                deleteRowGroupItem.Enabled = TablixOperations.CanRemoveRowGroup(context);
                rowGroupItem.Enabled = insertRowGroupItem.Enabled || deleteRowGroupItem.Enabled;

                insertColItemInsideLeftForRowHierarchy.Enabled = TablixOperations.CanAddColumn(context, TablixAddOperation.InsideCrosswiseBefore);
                insertColItemInsideRightForRowHierarchy.Enabled = TablixOperations.CanAddColumn(context, TablixAddOperation.InsideCrosswiseAfter);
                insertColItemOutsideLeftForRowHierarchy.Enabled = TablixOperations.CanAddColumn(context, TablixAddOperation.OutsideCrosswiseBefore);
                insertColItemInsideLeftForColumnHierarchy.Enabled = TablixOperations.CanAddColumn(context, TablixAddOperation.InsideAdjacentBefore);
                insertColItemInsideRightForColumnHierarchy.Enabled = TablixOperations.CanAddColumn(context, TablixAddOperation.InsideAdjacentAfter);
                insertColItemOutsideLeftForColumnHierarchy.Enabled = TablixOperations.CanAddColumn(context, TablixAddOperation.OutsideAdjacentBefore);
                insertColItemOutsideRightForColumnHierarchy.Enabled = TablixOperations.CanAddColumn(context, TablixAddOperation.OutsideAdjacentAfter);
                insertColItemLeft.Enabled = TablixOperations.CanAddColumn(context, TablixAddOperation.Before);
                insertColItemRight.Enabled = TablixOperations.CanAddColumn(context, TablixAddOperation.After);

                insertColItem.Enabled = insertColItemInsideRightForRowHierarchy.Enabled || insertColItemInsideLeftForRowHierarchy.Enabled || insertColItemOutsideLeftForRowHierarchy.Enabled
                    || insertColItemInsideRightForColumnHierarchy.Enabled || insertColItemInsideLeftForColumnHierarchy.Enabled || insertColItemOutsideRightForColumnHierarchy.Enabled || insertColItemOutsideLeftForColumnHierarchy.Enabled || insertColItemLeft.Enabled || insertColItemRight.Enabled;

                colsDeleteItem.Enabled = TablixOperations.CanRemoveColumns(context);
                colsItem.Enabled = insertColItem.Enabled || colsDeleteItem.Enabled;

                insertColGroupItemParent.Enabled = TablixOperations.CanAddColumnGroup(context, TablixAddOperation.ParentGroup);
                insertColGroupItemChild.Enabled = TablixOperations.CanAddColumnGroup(context, TablixAddOperation.ChildGroup);
                insertColGroupItemLeft.Enabled = TablixOperations.CanAddColumnGroup(context, TablixAddOperation.AdjacentGroupBefore);
                insertColGroupItemRight.Enabled = TablixOperations.CanAddColumnGroup(context, TablixAddOperation.AdjacentGroupAfter);
                insertColGroupItem.Enabled = insertColGroupItemParent.Enabled || insertColGroupItemChild.Enabled || insertColGroupItemLeft.Enabled || insertColGroupItemRight.Enabled;

                deleteColGroupItem.Enabled = TablixOperations.CanRemoveColumnGroup(context);
                colGroupItem.Enabled = insertColGroupItem.Enabled || deleteColGroupItem.Enabled;

                mergeItem.Enabled = TablixOperations.CanMerge(context);
                splitItem.Enabled = TablixOperations.CanSplit(context);

                // Both total items ask CanAddTotal with the same context and no position, so they
                // are always enabled or disabled together.
                totalBeforeItem.Enabled = TablixOperations.CanAddTotal(context);
                totalAfterItem.Enabled = TablixOperations.CanAddTotal(context);
                totalItem.Enabled = totalBeforeItem.Enabled || totalAfterItem.Enabled;

                // Looks for the cell whose column and row indexes match the adorner's position. If
                // no cell matches, the status item keeps whatever text it had before.
                var currentCell = _viewModel.Cells.FirstOrDefault(c => c.Column.Index == _adorner.Column && c.Row.Index == _adorner.Row);
                if (currentCell != null)
                {
                    // Gives text such as "Col: 2 | Row: 1 | CSpan: 1 | RSpan: 1" for the cell at
                    // that position.
                    cellStatItem.Text = string.Format("Col: {0} | Row: {1} | CSpan: {2} | RSpan: {3}",
                        currentCell.Column.Index, currentCell.Row.Index, currentCell.ColSpan, currentCell.RowSpan);
                }
            }

            /// <summary>
            /// Reacts to any mouse button in the same way. It refreshes the menu, shows it at the
            /// top-left corner of the designer control rather than at mouseLoc, and returns true to
            /// report the press as handled.
            /// </summary>
            public override bool OnMouseDown(Glyph glyph, MouseButtons button, Point mouseLoc)
            {
                var bounds = _adorner.Glyph.Bounds;

                UpdateMenu();

                _menu.Show(_viewModel.Designer, new Point(0, 0));
                return true;
            }
        }
        /// <summary>
        /// The visible icon. Position, hit testing and painting all read the owning adorner's
        /// Column, Row, Width and Height on each call, so changing those properties moves the icon
        /// the next time it is painted or hit-tested.
        /// </summary>
        public class TxDeveloperGlyph : Glyph
        {
            private TxDeveloperAdorner Adorner { get; set; }
            /// <summary>
            /// Resolved through the adorner's view model on every access, not cached.
            /// </summary>
            private TablixDesigner Designer => Adorner.ViewModel.Designer;
            private TxViewModel ViewModel => Adorner.ViewModel;

            public TxDeveloperGlyph(TxDeveloperAdorner adorner) : base(new TxDeveloperBehavior(adorner))
            {
                Adorner = adorner;
            }

            /// <summary>
            /// Converts the designer's origin to adorner-window coordinates, then shifts right by
            /// the column interval width and down by the row interval height, plus a 4-pixel inset
            /// on each axis. For example, with Column = 2 the X offset is GetColumnIntervalWidth(0,
            /// 1) + 4.
            /// </summary>
            public override Rectangle Bounds
            {
                get
                {
                    if (Designer != null)
                    {
                        var bounds = new Rectangle(0, 0, Adorner.Width, Adorner.Height);
                        bounds.Location = Designer.BehaviorService.ControlToAdornerWindow(Designer);
                        bounds.X += ViewModel.GetColumnIntervalWidth(0, Adorner.Column - 1) + 4;
                        bounds.Y += ViewModel.GetRowIntervalHeight(0, Adorner.Row - 1) + 4;

                        return bounds;
                    }

                    // With no designer the result is an empty rectangle, so GetHitTest's Contains
                    // check fails and nothing is hit.
                    return new Rectangle();
                }
            }

            public override System.ComponentModel.IComponent Component => Designer.Component;
            public override Control ComponentDesigner => Designer;

            /// <summary>
            /// Returns a new TxIgnoreSelection for any point, in place of the tablix component.
            /// </summary>
            internal override object GetObjectAtPoint(Point p)
            {
                return new TxIgnoreSelection();
            }

            /// <summary>
            /// Shows the hand cursor only inside the current Bounds. Returning null lets other
            /// glyphs or the default handling decide the cursor.
            /// </summary>
            public override Cursor GetHitTest(Point p)
            {
                var bounds = Bounds;

                if (bounds.Contains(p))
                    return System.Windows.Forms.Cursors.Hand;

                return null;
            }

            /// <summary>
            /// Scales the dev image resource into the current Bounds, which are 16×16 when a
            /// designer is present.
            /// </summary>
            public override void Paint(PaintEventArgs e)
            {
                e.Graphics.DrawImage(TablixResources.dev, Bounds);
            }
        }
        /// <summary>
        /// The adorner registered with the designer's BehaviorService. Its first glyph is the
        /// TxDeveloperGlyph added in the constructor.
        /// </summary>
        public Behavior.Adorner Adorner { get; private set; }
        public TxViewModel ViewModel { get; private set; }

        /// <summary>
        /// Fixed icon size in pixels, used by the glyph to size its Bounds.
        /// </summary>
        public int Width => 16;

        public int Height => 16;

        /// <summary>
        /// Cell position the icon is placed at. UpdateMenu also uses it to pick the cell described
        /// in the status item.
        /// </summary>
        public int Column { get; set; }
        public int Row { get; set; }
        /// <summary>
        /// Depends on the constructor having added the developer glyph first. The as cast gives
        /// null if Glyphs[0] is some other kind of glyph.
        /// </summary>
        public TxDeveloperGlyph Glyph => Adorner.Glyphs[0] as TxDeveloperGlyph;

        /// <summary>
        /// ViewModel must be assigned before the glyph is created, because the glyph's properties
        /// reach the designer through it.
        /// </summary>
        public TxDeveloperAdorner(TxViewModel viewModel)
        {
            ViewModel = viewModel;
            Adorner = new Behavior.Adorner(viewModel.Designer.BehaviorService);
            Adorner.Glyphs.Add(new TxDeveloperGlyph(this));
        }
    }
}
