/*
 * Mouse actions, clearing, caret navigation and text replacement each live in their own
 * ICharMaskCommand, and each acts on a CharMaskEditor through Execute. The mouse commands turn a
 * click, drag or multi-click into a pair of selection positions and pass them to
 * MouseNavigateCommand. MouseNavigateCommand moves each end to a selectable character box and
 * applies the selection only when it changes. NavigateCommand and UpdateTextCommand convert
 * selection positions into input positions and back with two static helpers, so that caret
 * placement follows the inputable boxes. UpdateTextCommand trims replacement text to
 * InputCapacity, raises text-changing, invalid-input, changed and value-changed notifications,
 * records undo data and then repositions the caret. int.MinValue and int.MaxValue are handled
 * throughout as the start and end of the content.
 */
using GrapeCity.Win.Spread.InputMan.CellType;
using System;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using GrapeCity.Win.Views;

namespace GrapeCity.Win.Views
{
    using TextChangingEventArgs = GrapeCity.Win.Spread.InputMan.CellType.TextChangingEventArgs;
    partial class CharMaskEditor
    {
        internal partial class DoubleClickCommand : ICharMaskCommand
        {
            /// <summary>
            /// Picks a caret from the stored `_mousePoint` and selects the single box after it,
            /// moving to a nearby selectable box when the clicked one is not selectable. Returns
            /// true only when that one-box selection is applied.
            /// </summary>
            public virtual bool Execute(CharMaskEditor editor)
            {
                // The loop breaks at the first selectable box, so count is 0 or 1. With no
                // selectable box there is nothing to place a caret on.
                int count = 0;
                foreach (CharBox cb in editor.CharBoxes)
                {
                    if (cb.Selectable)
                    {
                        count++;
                        break;
                    }
                }
                if (count <= 0) return false;
                int index = editor.PointToCharBoxIndex(this._mousePoint);
                // Right mapping for left-to-right input and Left mapping for right-to-left input.
                // The same choice decides which side of a box a selection position refers to in
                // the steps below.
                var option = editor.InputDirection == CharMaskInputDirection.LeftToRight ? MappingOption.Right : MappingOption.Left;
                int caret = editor.CharBoxIndexToSelectionPosition(index, option);
                // The clicked box is selectable and the editor accepts input. The caret is limited
                // to just past the entered text.
                if (editor.InputCapacity > 0 && editor.CharBoxes[index].Selectable)
                {
                    // The end of the entered text is input position CharacterCount for
                    // left-to-right input and 0 for right-to-left input.
                    int lastCaretPosition = (editor.InputDirection == CharMaskInputDirection.LeftToRight) ? editor.CharacterCount : 0;
                    var lastCaretSelectPosition = NavigateCommand.InputPositionToSelectionPosition(editor, lastCaretPosition, option);
                    if (option == MappingOption.Right)
                    {
                        // The value is not full and the click falls past the end of the entered
                        // text, so the caret is pulled back to that end. Example: left-to-right
                        // input with 3 characters entered into capacity 8 and a click on box 6
                        // gives the selection position of input position 3.
                        if ((lastCaretSelectPosition < caret) && !editor.ValueIsFull)
                        {
                            caret = lastCaretSelectPosition;
                        }
                    }
                    else
                    {
                        if ((lastCaretSelectPosition > caret) && !editor.ValueIsFull)
                        {
                            caret = lastCaretSelectPosition;
                        }
                    }
                    // For left-to-right input, stepping back one makes the one-box selection built
                    // below (caret to caret + 1) end at the mapped position instead of starting
                    // there.
                    caret = editor.InputDirection == CharMaskInputDirection.LeftToRight ? (caret - 1) : caret;
                }
                else if (!editor.CharBoxes[index].Selectable)
                {
                    // The clicked box is not selectable. The scan first moves right for Left
                    // mapping and left for Right mapping.
                    int direction = option == MappingOption.Left ? 1 : -1;
                    bool hasLeft = false;
                    bool hasRight = false;
                    // The scan bounces off either end of the box list and reverses. The check at
                    // the top guarantees that at least one selectable box exists, so every box is
                    // visited before both ends are hit.
                    while (!(hasLeft & hasRight))
                    {
                        index += direction;
                        if (index >= editor.CharBoxes.Count)
                        {
                            hasRight = true;
                            direction = -direction;
                            index = editor.CharBoxes.Count - 1;
                        }

                        if (index < 0)
                        {
                            hasLeft = true;
                            direction = -direction;
                            index = 0;
                        }

                        if (editor.CharBoxes[index].Selectable)
                        {
                            // The mapping side is flipped unless the scan has already bounced off
                            // the end of the list.
                            if (!hasRight)
                                option = option == MappingOption.Right ? MappingOption.Left : MappingOption.Right;

                            // Without input capacity, the caret simply goes to the found box and
                            // the search ends.
                            if (editor.InputCapacity == 0)
                            {
                                caret = editor.CharBoxIndexToSelectionPosition(index, option);
                                break;
                            }

                            // caret here is still the position computed from the clicked box. The
                            // round trip through an input position gives mouseInputpos, the
                            // selection position of the nearest input slot.
                            var inputOption = (editor.InputDirection == CharMaskInputDirection.LeftToRight) ? MappingOption.Right : MappingOption.Left;
                            int inputpos = NavigateCommand.SelectionPositionToInputPosition(editor, caret, inputOption);
                            int mouseInputpos = NavigateCommand.InputPositionToSelectionPosition(editor, inputpos, inputOption);

                            int caret_old = caret;

                            if (!editor.ValueIsFull)
                            {
                                // When the value is not full and that slot lies before the click
                                // (left-to-right) or after it (right-to-left), the caret goes to
                                // the slot, one lower for left-to-right as in the selectable case.
                                if (((editor.InputDirection == CharMaskInputDirection.LeftToRight) && mouseInputpos < caret_old) || ((editor.InputDirection == CharMaskInputDirection.RightToLeft) && mouseInputpos > caret_old))
                                {
                                    caret = (editor.InputDirection == CharMaskInputDirection.LeftToRight) ? (mouseInputpos - 1) : mouseInputpos;
                                    break;
                                }
                            }

                            // Otherwise the code walks from the clicked position toward
                            // mouseInputpos, one step at a time, with the mapping side matching
                            // the walk direction.
                            int directionc = caret_old > mouseInputpos ? -1 : 1;
                            bool caidan = true;
                            inputOption = caret_old > mouseInputpos ? MappingOption.Left : MappingOption.Right;

                            int range_caret = caret_old;
                            while (caidan)
                            {
                                CharBox charBox = editor.CharBoxes[editor.SelectionPositionToCharBoxIndex(range_caret, inputOption)];
                                // Reaching mouseInputpos or an inputable box sets the caret to
                                // mouseInputpos and ends the walk. If the same box is also
                                // selectable, the branch below overrides this value.
                                if (range_caret == mouseInputpos || charBox.Inputable)
                                {
                                    caret = mouseInputpos;
                                    caidan = false;
                                }

                                if (charBox.Selectable)
                                {
                                    // For either input direction, a selectable box puts the caret
                                    // at range_caret, or one lower when range_caret is the last
                                    // caret position.
                                    caret = ((editor.InputDirection == CharMaskInputDirection.LeftToRight) &&
                                             (range_caret != NavigateCommand.GetLastCaretPosition(editor)) ||
                                            (editor.InputDirection == CharMaskInputDirection.RightToLeft) &&
                                            (range_caret != NavigateCommand.GetLastCaretPosition(editor)))
                                        ? range_caret
                                        : range_caret - 1;
                                    break;
                                }
                                range_caret = range_caret + directionc;
                            }
                            // Only the first selectable box found by the outer scan is handled.
                            break;
                        }
                    }
                }
                else
                {
                    // The clicked box is selectable but the editor has no input capacity. The
                    // caret only gets the left-to-right adjustment.
                    caret = (editor.InputDirection == CharMaskInputDirection.LeftToRight) ? (caret - 1) : caret;
                }

                // A caret from 0 to CharBoxes.Count selects one box and scrolls it into view. Any
                // other value collapses the selection there and reports failure.
                if (caret > -1 && caret <= editor.CharBoxes.Count)
                {
                    NavigateCommand ncommand = new MouseNavigateCommand(caret, caret + 1);
                    ncommand.Execute(editor);
                    editor.ScrollToCaret();
                    editor.RefreshCaret();
                    return true;
                }
                else
                {
                    NavigateCommand ncommand = new MouseNavigateCommand(caret, caret);
                    ncommand.Execute(editor);
                    return false;
                }

            }
        }

        /// <summary>
        /// Selects everything through MouseNavigateCommand, which clamps both ends to selectable
        /// boxes.
        /// </summary>
        internal class TripleClickCommand : ICharMaskCommand
        {
            public virtual bool Execute(CharMaskEditor editor)
            {
                // int.MinValue lets MouseNavigateCommand force the start onto the first caret
                // position when the value is full. int.MaxValue becomes CharBoxes.Count during
                // adjustment.
                NavigateCommand ncommand = new MouseNavigateCommand(editor.ValueIsFull ? int.MinValue : 0, int.MaxValue);
                return ncommand.Execute(editor);
            }
        }

        internal class MouseDownCommand : ICharMaskCommand
        {
            /// <summary>
            /// Client-area point of the press, turned into a selection position when the command
            /// runs.
            /// </summary>
            private Point _mousePoint = Point.Empty;
            public MouseDownCommand(Point mousePoint)
            {
                _mousePoint = mousePoint;
            }
            public virtual bool Execute(CharMaskEditor editor)
            {
                // Holding Control selects all content and gives the editor focus, whatever the
                // click point.
                if (((Keys)editor.Container.Keyboard.Modifiers & Keys.Control) != 0)
                {
                    editor.SelectAll();
                    editor.Focus();
                    editor.Refresh();
                    return true;
                }
                else
                {
                    int _mouseSelectionPosition = editor.PointToSelectionPosition(_mousePoint);
                    NavigateCommand ncommand;
                    // Holding Shift extends the current selection from SelectionStart to the click
                    // point. A plain click collapses the selection at the click point.
                    if (((Keys)editor.Container.Keyboard.Modifiers & Keys.Shift) != 0)
                    {
                        ncommand = new MouseNavigateCommand(editor.SelectionStart, _mouseSelectionPosition);
                    }
                    else
                    {
                        ncommand = new MouseNavigateCommand(_mouseSelectionPosition, _mouseSelectionPosition);
                    }
                    var ret = ncommand.Execute(editor);
                    // Focus is requested after the navigation, and the navigation result is
                    // returned unchanged.
                    editor.Focus();
                    return ret;
                }
            }
        }

        internal class MouseDragCommand : ICharMaskCommand
        {
            private int _mouseStartIndex;
            private int _mouseEndIndex;

            /// <summary>
            /// With this constructor both drag ends stay 0.
            /// </summary>
            public MouseDragCommand()
            {

            }

            public MouseDragCommand(int mouseStartIndex, int mouseEndIndex)
            {
                _mouseStartIndex = mouseStartIndex;
                _mouseEndIndex = mouseEndIndex;
            }
            /// <summary>
            /// The navigation result is discarded, so a drag always reports success.
            /// </summary>
            public virtual bool Execute(CharMaskEditor editor)
            {
                NavigateCommand ncommand = new MouseNavigateCommand(_mouseStartIndex, _mouseEndIndex);
                ncommand.Execute(editor);
                return true;
            }
        }

        internal class ClearCommand : ICharMaskCommand
        {
            public ClearCommand()
            {
            }
            public virtual bool Execute(CharMaskEditor editor)
            {
                // Replaces the whole range, from int.MinValue to int.MaxValue, with empty text and
                // flags the change as caused by code.
                UpdateTextCommand updateCommand = new UpdateTextCommand(int.MinValue, int.MaxValue, string.Empty, true);
                return updateCommand.Execute(editor);
            }

        }

        /// <summary>
        /// Base navigation that snaps the requested selection to positions the input model can
        /// reach before applying it. MouseNavigateCommand overrides Execute, and the static members
        /// are shared conversion helpers.
        /// </summary>
        internal class NavigateCommand : ICharMaskCommand
        {
            /// <summary>
            /// Raw requested selection positions. Execute adjusts copies and never writes these
            /// back.
            /// </summary>
            private int _selectionStart;
            private int _selectionEnd;

            internal int SelectionStart
            {
                get { return _selectionStart; }
            }
            internal int SelectionEnd
            {
                get { return _selectionEnd; }
            }
            public NavigateCommand(int selectionStart, int selectionEnd)
            {
                _selectionStart = selectionStart;
                _selectionEnd = selectionEnd;
            }
            /// <summary>
            /// Returns false when the editor has no input capacity. Otherwise it always applies a
            /// selection, scrolls and refreshes.
            /// </summary>
            public virtual bool Execute(CharMaskEditor editor)
            {
                if (editor.InputCapacity == 0) return false;

                MappingOption option = editor.InputDirection == CharMaskInputDirection.LeftToRight ? MappingOption.Right : MappingOption.Left;

                // In right-to-left overwrite mode, the mapping side depends on whether the
                // requested end is at or past the position just after the entered text.
                if (editor.InputDirection == CharMaskInputDirection.RightToLeft && editor.InsertMode == false)
                {
                    if (this.SelectionEnd >= InputPositionToSelectionPosition(editor, editor.CharacterCount, MappingOption.Right))
                    {
                        option = MappingOption.Left;
                    }
                    else
                    {
                        option = MappingOption.Right;
                    }
                }

                // Converting each end to an input position and back moves it onto a selection
                // position that corresponds to an input slot.
                int ss = InputPositionToSelectionPosition(editor, SelectionPositionToInputPosition(editor, this.SelectionStart, option), option);
                int se = InputPositionToSelectionPosition(editor, SelectionPositionToInputPosition(editor, this.SelectionEnd, option), option);

                // Right-to-left overwrite mode needs further adjustment based on where the current
                // selection ends.
                if (editor.InputDirection == CharMaskInputDirection.RightToLeft && editor.InsertMode == false)
                {
                    // Taking the larger of the current start and end makes the comparison
                    // independent of selection direction.
                    int selectionEnd = editor.SelectionEnd;

                    if (selectionEnd < editor.SelectionStart)
                        selectionEnd = editor.SelectionStart;

                    int InputPositionToSelectionLeftPosition = InputPositionToSelectionPosition(editor, editor.CharacterCount, MappingOption.Left);
                    // When the current selection is not at the end of the entered text, any end
                    // before that point is pushed right past non-inputable boxes, onto the left
                    // side of the next inputable box.
                    if (selectionEnd != InputPositionToSelectionLeftPosition)
                    {


                        if (ss < InputPositionToSelectionPosition(editor, editor.CharacterCount, MappingOption.Left))
                        {
                            int index1 = editor.SelectionPositionToCharBoxIndex(ss, MappingOption.Right);
                            while (!editor.CharBoxes[index1].Inputable && (index1 < editor.CharBoxes.Count))
                            {
                                index1++;
                            }

                            ss = editor.CharBoxIndexToSelectionPosition(index1, MappingOption.Left);
                        }

                        if (se < InputPositionToSelectionPosition(editor, editor.CharacterCount, MappingOption.Left))
                        {
                            int index1 = editor.SelectionPositionToCharBoxIndex(se, MappingOption.Right);
                            while (!editor.CharBoxes[index1].Inputable && index1 < editor.CharBoxes.Count)
                            {
                                index1++;
                            }
                            se = editor.CharBoxIndexToSelectionPosition(index1, MappingOption.Left);
                        }

                    }
                    else
                    {
                        // The current selection is at the end of the entered text. A request for
                        // the same end collapses both ends there.
                        if (SelectionEnd == selectionEnd)
                        {
                            se = ss = selectionEnd;
                        }
                        else
                        {
                            // Otherwise the code searches from the requested box for an inputable
                            // box, moving right and then left after hitting the end of the list. A
                            // requested box outside the list collapses to the current end instead.
                            var index =
                                editor.SelectionPositionToCharBoxIndex(SelectionEnd, MappingOption.Right);
                            bool isLeft = true;
                            if (index >= editor.CharBoxes.Count || index < 0)
                            {
                                se = ss = selectionEnd;

                            }
                            else
                            {
                                while (editor.CharBoxes[index].Inputable == false)
                                {
                                    index = isLeft ? index +=1 : index += (-1);
                                    if (index >= editor.CharBoxes.Count) { isLeft = false; index = editor.CharBoxes.Count - 1; }
                                    if (index < 0) { isLeft = true; index = 0; }
                                }
                                // Both ends collapse onto the left side of the inputable box that
                                // was found.
                                se = ss = editor.CharBoxIndexToSelectionPosition(index, MappingOption.Left);
                            }
                        }
                    }
                }

                // The adjusted range is applied even when it equals the current selection.
                editor.SelectWithStartEnd(ss, se);
                editor.ScrollToCaret();
                editor.RefreshCaret();
                return true;
            }

            /// <summary>
            /// Returns the caret position just after the last selectable box, or -1 when no box is
            /// selectable. Example: boxes 0 to 4 selectable and boxes 5 and 6 not selectable gives
            /// 5.
            /// </summary>
            internal static int GetLastCaretPosition(CharMaskEditor editor)
            {
                for (int i = editor.CharBoxes.Count - 1; i >= 0; i--)
                {
                    if (editor.CharBoxes[i].Selectable)
                        return i + 1;
                }
                return -1;
            }

            /// <summary>
            /// Same as GetLastCaretPosition but looks for the last inputable box.
            /// </summary>
            internal static int GetLastInputableCaretPosition(CharMaskEditor editor)
            {
                for (int i = editor.CharBoxes.Count - 1; i >= 0; i--)
                {
                    if (editor.CharBoxes[i].Inputable)
                        return i + 1;
                }
                return -1;
            }

            /// <summary>
            /// Index of the first selectable box, which is also the caret position in front of it,
            /// or -1 when none is selectable.
            /// </summary>
            internal static int GetFirstCaretPosition(CharMaskEditor editor)
            {
                for (int i = 0; i < editor.CharBoxes.Count; i++)
                {
                    if (editor.CharBoxes[i].Selectable)
                        return i;
                }
                return -1;
            }

            /// <summary>
            /// Maps a selection position to a box, the box to a character index, and that index to
            /// an input position. A character index of int.MinValue gives 0 and int.MaxValue gives
            /// CharacterCount.
            /// </summary>
            public static int SelectionPositionToInputPosition(CharMaskEditor editor, int selectionPosition, MappingOption option)
            {
                int boxIndex = editor.SelectionPositionToCharBoxIndex(selectionPosition, option);
                int index = boxIndex;
                int charIndex = editor.CharBoxIndexToCharIndex(boxIndex);
                if (charIndex == int.MinValue)
                {
                    return 0;
                }
                if (charIndex == int.MaxValue)
                {
                    return editor.CharacterCount;
                }
                // A box that holds no character (InvalidCharIndex) starts a walk toward the
                // mapping side until a box maps to a character index or to one of the two end
                // values.
                if (charIndex == CharMaskEditor.InvalidCharIndex)
                {
                    var tmpOption = option;
                    while (index >= 0 && index <= editor.CharBoxes.Count)
                    {
                        if (charIndex == int.MinValue)
                        {
                            return 0;
                        }
                        if (charIndex == int.MaxValue)
                        {
                            return editor.CharacterCount;
                        }
                        if (charIndex != CharMaskEditor.InvalidCharIndex)
                        {
                            break;
                        }
                        if (tmpOption == MappingOption.Right)
                        {
                            index++;
                        }
                        else
                        {
                            index--;
                        }
                        charIndex = editor.CharBoxIndexToCharIndex(index);
                    }
                }

                // The mapping option is passed on so the input position is taken on the same side
                // of the character.
                return editor.CharIndexToInputPosition(charIndex, option);
            }

            /// <summary>
            /// Inverse of SelectionPositionToInputPosition. The input position is normalised,
            /// mapped to a character and then to a box, and a box index of int.MinValue or
            /// int.MaxValue is clamped to the first or last box.
            /// </summary>
            public static int InputPositionToSelectionPosition(CharMaskEditor editor, int inputPosition, MappingOption option)
            {
                int toInput = inputPosition;
                if (toInput == int.MaxValue)
                {
                    toInput = editor.CharacterCount;
                }
                if (toInput == int.MinValue)
                {
                    toInput = 0;
                }
                int boxIndex = editor.CharIndexToCharBoxIndex(editor.InputPositionToCharIndex(toInput, option));
                int inCount = 0;
                int index = boxIndex;
                if (index == int.MinValue)
                {
                    index = 0;
                }
                else if (index == int.MaxValue)
                {
                    index = editor.CharBoxes.Count - 1;
                }
                // With input capacity, the walk moves away from the mapping side over
                // non-inputable boxes, counting them in inCount, until it reaches an inputable
                // box. If none is found, the original box index is kept.
                if (editor.InputCapacity > 0)
                {
                    while (index >= 0 && index < editor.CharBoxes.Count)
                    {
                        if (!editor.CharBoxes[index].Inputable)
                        {
                            inCount++;
                            if (option == MappingOption.Right)
                            {
                                index--;
                            }
                            else
                            {
                                index++;
                            }
                        }
                        else
                        {
                            boxIndex = index;
                            break;
                        }
                    }
                    //FIX BUG 262451
                    if (option == MappingOption.Left && (index != 0 || editor.ValueIsFull == false || inputPosition != 0))
                    {
                        // Left mapping is kept only when the walk ended on box 0, the value is
                        // full and position 0 was requested. In every other Left case the mapping
                        // switches to Right.
                        option = MappingOption.Right;
                    }
                    else
                    {
                        // Right mapping is kept only at or past the input capacity. Example: with
                        // capacity 5, input position 2 maps to the left side of its box and
                        // position 5 to the right side.
                        option = (toInput >= editor.InputCapacity) ? option : MappingOption.Left;
                    }
                }
                int ret = editor.CharBoxIndexToSelectionPosition(boxIndex, option);

                // In right-to-left mode, position 0 of a full value returns the smaller of the
                // mapped position and the index of the first inputable box.
                if (editor.InputDirection != CharMaskInputDirection.LeftToRight)
                {
                    if (editor.ValueIsFull && inputPosition == 0)
                    {
                        int firstCaretPosition =0;

                        while (firstCaretPosition < editor.CharBoxes.Count &&
                               editor.CharBoxes[firstCaretPosition].Inputable == false)
                        {
                            firstCaretPosition++;
                        }
                        {
                            if (ret <= firstCaretPosition)
                                return ret;
                            else
                                return firstCaretPosition;
                        }
                    }
                    return ret;
                }
                else
                {
                    // In left-to-right mode, the non-inputable boxes skipped by the walk are
                    // subtracted. Example: a mapped position of 7 with two boxes skipped gives 5.
                    return ret - (inCount);
                }
            }
        }

        /// <summary>
        /// Navigation for pointer gestures. Both ends are moved onto selectable boxes by
        /// AdjustSelectionPosition, and the selection is applied only when it changes.
        /// </summary>
        internal class MouseNavigateCommand : NavigateCommand
        {
            public MouseNavigateCommand(int selectionStart, int selectionEnd)
                : base(selectionStart, selectionEnd)
            {
            }

            /// <summary>
            /// Returns false when no box is selectable, when the adjusted range is inverted, or
            /// when the range equals the current selection.
            /// </summary>
            public override bool Execute(CharMaskEditor editor)
            {
                int count = 0;
                foreach (CharBox cb in editor.CharBoxes)
                {
                    if (cb.Selectable)
                    {
                        count++;
                        break;
                    }
                }
                if (count <= 0) return false;

                // The ends are ordered for adjustment, and leftToRightSelect records whether the
                // request ran backwards.
                int oriStart = this.SelectionStart;
                int oriEnd = this.SelectionEnd;
                bool leftToRightSelect = true;
                if (oriStart > oriEnd)
                {
                    leftToRightSelect = false;
                    int temp = oriEnd;
                    oriEnd = oriStart;
                    oriStart = temp;
                }
                // Without a detected selection, the end is not adjusted separately and simply
                // takes the adjusted start.
                bool hasSelection = this.DetectedSelection(editor, oriStart, oriEnd);
                int ss = this.AdjustSelectionPosition(editor, oriStart, leftToRightSelect, hasSelection, true);

                #region FIX BUG 260651
                int firstCaretPosition = GetFirstCaretPosition(editor);
                // For a full value the start is forced onto the first caret position when it falls
                // before it, or when the raw start is at, before or equal to int.MinValue.
                if (editor.ValueIsFull)
                {
                    if (ss < firstCaretPosition || ((oriStart <= firstCaretPosition) || (oriStart == int.MinValue)))
                    {
                        ss = firstCaretPosition;
                    }
                }
                #endregion
                int se = hasSelection ? this.AdjustSelectionPosition(editor, oriEnd, leftToRightSelect, hasSelection, false) : ss;
                int lastCaretPosition = GetLastCaretPosition(editor);
                // An end past the last caret position is clamped for right-to-left input, and for
                // left-to-right input only when the value is full.
                if (se > lastCaretPosition || oriEnd > lastCaretPosition)
                {
                    if (editor.InputDirection == CharMaskInputDirection.RightToLeft ||
                        (editor.InputDirection == CharMaskInputDirection.LeftToRight &&
                         editor.ValueIsFull))
                    {
                        se = lastCaretPosition;
                    }
                }
                // Rejects an inverted range. It also rejects the case where no selection was
                // detected but the clamp above moved se away from ss.
                if ((ss > se) || (!hasSelection && ss != se))
                {
                    return false;
                }

                // The raw properties are compared so a backwards request gets its direction back
                // after adjustment.
                if (SelectionStart > SelectionEnd)
                {
                    int v = se;
                    se = ss;
                    ss = v;
                }

                if (editor.SelectionEnd != se ||
                    editor.SelectionStart != ss)
                {
                    editor.SelectWithStartEnd(ss, se);
                    editor.ScrollToCaret();
                    editor.RefreshCaret();
                    return true;
                }
                return false;
            }

            /// <summary>
            /// True when the range contains a selectable box whose DisplayText is not empty. The
            /// start is mapped with Right and the end with Left, so a range inside a single gap
            /// comes out inverted and gives false.
            /// </summary>
            private bool DetectedSelection(CharMaskEditor editor, int start, int end)
            {
                int startBoxIndex = editor.SelectionPositionToCharBoxIndex(start, MappingOption.Right);
                int endBoxIndex = editor.SelectionPositionToCharBoxIndex(end, MappingOption.Left);

                if (startBoxIndex > endBoxIndex)
                {
                    return false;
                }

                // Both box indexes are clamped into the list before scanning.
                if (startBoxIndex >= editor.CharBoxes.Count)
                {
                    startBoxIndex = editor.CharBoxes.Count - 1;
                }
                else if (startBoxIndex < 0)
                {
                    startBoxIndex = 0;
                }

                if (endBoxIndex < 0)
                {
                    endBoxIndex = 0;
                }
                else
                {
                    if (endBoxIndex >= editor.CharBoxes.Count)
                    {
                        endBoxIndex = editor.CharBoxes.Count - 1;
                    }
                }
                for (; startBoxIndex <= endBoxIndex; startBoxIndex++)
                {
                    if (editor.CharBoxes[startBoxIndex].Selectable &&
                        editor.CharBoxes[startBoxIndex].DisplayText != string.Empty)
                    {
                        return true;
                    }
                }
                return false;
            }

            /// <summary>
            /// Moves one end of a requested selection onto a selectable position. The rules vary
            /// with input direction, insert mode, whether the end is the start, selection direction
            /// and whether anything is selected.
            /// </summary>
            private int AdjustSelectionPosition(CharMaskEditor editor, int selectionPosition, bool leftToRightSelect,
                bool hasSelection, bool isStart)
            {
                // int.MaxValue becomes CharBoxes.Count and int.MinValue becomes 0, so later
                // arithmetic stays in range.
                int finalret = selectionPosition;
                if (finalret == System.Int32.MaxValue)
                {
                    finalret = editor.CharBoxes.Count;
                }
                else if (finalret == System.Int32.MinValue)
                {
                    finalret = 0;
                }
                int ret = finalret;

                // Without input capacity, a bouncing scan from finalret looks for any selectable
                // box, starting rightward for left-to-right input and leftward for right-to-left
                // input.
                if (editor.InputCapacity <= 0)
                {
                    bool hasLeft = false;
                    bool hasRight = false;
                    MappingOption hasOption = editor.InputDirection == CharMaskInputDirection.RightToLeft
                        ? MappingOption.Left
                        : MappingOption.Right;
                    int direction = hasOption == MappingOption.Left ? -1 : 1;
                    while (!(hasLeft & hasRight))
                    {
                        int index = editor.SelectionPositionToCharBoxIndex(finalret, hasOption);
                        if (index < 0)
                        {
                            index = 0;
                            hasRight = true;
                            direction = -direction;
                        }
                        if (index >= editor.CharBoxes.Count)
                        {
                            index = editor.CharBoxes.Count - 1;
                            hasLeft = true;
                            direction = -direction;
                        }

                        // The Left side is used when the raw position equals the first caret
                        // position. Otherwise the side flips unless hasLeft has been set.
                        if (editor.CharBoxes[index].Selectable)
                        {
                            if (selectionPosition == GetFirstCaretPosition(editor))
                                hasOption = MappingOption.Left;
                            else
                            {
                                if (hasLeft == false)
                                    hasOption = hasOption == MappingOption.Left
                                        ? MappingOption.Right
                                        : MappingOption.Left;
                            }

                            return editor.CharBoxIndexToSelectionPosition(index, hasOption);
                        }
                        finalret += direction;
                    }
                    // If no selectable box is found before both edges are hit, an end value is
                    // returned according to the final mapping side.
                    if (hasOption == MappingOption.Right)
                        return int.MaxValue;
                    else
                        return int.MinValue;
                }

                // With input capacity, ret is the position reached by the round trip through an
                // input position, and finalret is the normalised request.
                ret = NavigateCommand.InputPositionToSelectionPosition(
                    editor, NavigateCommand.SelectionPositionToInputPosition(editor, finalret, MappingOption.Right),
                    editor.InputDirection == CharMaskInputDirection.LeftToRight
                        ? MappingOption.Right
                        : MappingOption.Left);
                // bug fix 283709
                bool instep = true;
                // Each case listed here makes the later edge scan start by stepping backward (-1)
                // instead of forward.
                if ((isStart && !hasSelection && editor.InputDirection == CharMaskInputDirection.RightToLeft && editor.InsertMode)
                    || (!isStart && !leftToRightSelect && editor.InputDirection == CharMaskInputDirection.LeftToRight)
                    || (!isStart && hasSelection && editor.InputDirection == CharMaskInputDirection.LeftToRight)
                    || (!isStart && hasSelection && editor.InputDirection == CharMaskInputDirection.RightToLeft && editor.InsertMode)
                    || (!isStart && SelectionStart == SelectionEnd && !hasSelection && editor.InputDirection == CharMaskInputDirection.RightToLeft && editor.InsertMode)
                    || (!isStart && hasSelection && editor.InputDirection == CharMaskInputDirection.RightToLeft && editor.InsertMode == false))
                {
                    instep = false;
                }
                // Left mapping is used for right-to-left insert mode. Every other combination uses
                // Right.
                MappingOption option = (editor.InputDirection == CharMaskInputDirection.RightToLeft && editor.InsertMode) ? MappingOption.Left : MappingOption.Right;
                // Walks the positions from ret toward finalret, excluding finalret itself. ret is
                // skipped when the snap moved forward in left-to-right mode or backward in
                // right-to-left mode.
                for (int i = ret; i != finalret; i = ret > finalret ? (i - 1) : (i + 1))
                {
                    if (i == ret &&
                        ((editor.InputDirection == CharMaskInputDirection.LeftToRight && ret > finalret) ||
                         (editor.InputDirection == CharMaskInputDirection.RightToLeft && ret < finalret)))
                    {
                        continue;
                    }
                    int charbx = editor.SelectionPositionToCharBoxIndex(i, option);
                    // A box index equal to one of the end values means the walk left the boxes, so
                    // the round-trip result is used.
                    if (charbx == Int32.MaxValue || charbx == Int32.MinValue)
                    {
                        return ret;
                    }

                    // The first inputable box on the way decides the result. Unless it is empty
                    // and either a selection exists or the mode is right-to-left overwrite, ret is
                    // returned.
                    if (editor.CharBoxes[charbx].Inputable)
                    {
                        if (editor.CharBoxes[charbx].DisplayText == string.Empty)
                        {
                            // With a selection, an empty inputable box steps back (left-to-right)
                            // or forward (right-to-left) to the nearest selectable box. The loop
                            // stops at box 0 or the end of the list.
                            if (hasSelection)
                            {
                                int step = editor.InputDirection == CharMaskInputDirection.LeftToRight ? -1 : 1;
                                charbx += step;
                                while (charbx > 0 && charbx < editor.CharBoxes.Count && !editor.CharBoxes[charbx].Selectable)
                                {
                                    charbx += step;
                                }
                                return editor.CharBoxIndexToSelectionPosition(charbx, editor.InsertMode == false && editor.InputDirection == CharMaskInputDirection.RightToLeft ? MappingOption.Left : option);
                            }
                            else if (editor.InputDirection == CharMaskInputDirection.RightToLeft && editor.InsertMode == false)
                            {
                                // In right-to-left overwrite mode without a selection, the
                                // position becomes the left side of the next selectable box to the
                                // right.
                                ++charbx;
                                while (charbx < editor.CharBoxes.Count && !editor.CharBoxes[charbx].Selectable)
                                {
                                    ++charbx;
                                }

                                return editor.CharBoxIndexToSelectionPosition(charbx, MappingOption.Left);

                            }

                        }
                        return ret;
                    }
                }

                // The mapping side flips for the end of a backwards drag in left-to-right mode,
                // and for the start of a selection in right-to-left insert mode.
                if (((!leftToRightSelect && !isStart && editor.InputDirection == CharMaskInputDirection.LeftToRight) ||
                    (isStart && hasSelection && editor.InputDirection == CharMaskInputDirection.RightToLeft && editor.InsertMode)))
                {
                    option = (option == MappingOption.Right) ? MappingOption.Left : MappingOption.Right;
                }
                bool hasTop = false;
                bool hasDown = false;
                int _step = instep ? 1 : -1;
                // Unlike the scan above, this loop exits after the first edge is hit, so the
                // clamped edge box is checked once before ret is returned.
                while (hasTop == false && hasDown == false)
                {
                    // At CharBoxes.Count the box to the left is used, and at 0 the box to the
                    // right. The condition below overrides both with Left in its listed cases.
                    MappingOption tmpMappingOption = (finalret == editor.CharBoxes.Count) ? MappingOption.Left : MappingOption.Right;
                    tmpMappingOption = finalret == 0 ? MappingOption.Right : tmpMappingOption;
                    if ((!isStart & hasSelection && editor.InputDirection == CharMaskInputDirection.RightToLeft && editor.InsertMode == false) ||
                        (((!isStart & hasSelection) || (isStart && hasSelection == false)) &&
                         (editor.InputDirection == CharMaskInputDirection.RightToLeft && editor.InsertMode) || (editor.InputDirection == CharMaskInputDirection.LeftToRight && isStart == false)))
                    {
                        tmpMappingOption = MappingOption.Left;
                    }
                    int sumB = editor.SelectionPositionToCharBoxIndex(finalret, tmpMappingOption);
                    if (sumB < 0)
                    {
                        sumB = 0;
                        hasTop = true;
                        _step = -_step;
                    }
                    if (sumB >= editor.CharBoxes.Count)
                    {
                        sumB = editor.CharBoxes.Count - 1;
                        hasDown = true;
                        _step = -_step;
                    }
                    if (editor.CharBoxes[sumB].Selectable)
                    {
                        // In right-to-left overwrite mode, an empty inputable box sends the
                        // position to the left side of the next selectable box to the right.
                        if (editor.InputDirection == CharMaskInputDirection.RightToLeft && editor.InsertMode == false && editor.CharBoxes[sumB].Inputable && editor.CharBoxes[sumB].DisplayText == string.Empty)
                        {
                            ++sumB;
                            while (sumB < editor.CharBoxes.Count && !editor.CharBoxes[sumB].Selectable)
                            {
                                ++sumB;
                            }

                            return editor.CharBoxIndexToSelectionPosition(sumB, MappingOption.Left);
                        }
                        // Each of these combinations places the result on the right side of the
                        // found box.
                        if (((!hasSelection && selectionPosition == editor.CharBoxes.Count && editor.InputDirection == CharMaskInputDirection.LeftToRight) ||
                            (!isStart && hasSelection && editor.InputDirection == CharMaskInputDirection.LeftToRight) ||
                             (!hasSelection && selectionPosition > GetFirstCaretPosition(editor) && editor.InputDirection == CharMaskInputDirection.RightToLeft && editor.InsertMode) ||
                             (selectionPosition == editor.CharBoxes.Count && editor.InputDirection == CharMaskInputDirection.RightToLeft && editor.InsertMode == false) ||
                            (!isStart && hasSelection && editor.InsertMode == false && editor.InputDirection == CharMaskInputDirection.RightToLeft))
                            )
                        {
                            option = MappingOption.Right;
                        }
                        else if ((isStart && hasSelection && editor.InputDirection == CharMaskInputDirection.RightToLeft) || (!isStart && SelectionStart != SelectionEnd && !hasSelection && editor.InputDirection == CharMaskInputDirection.RightToLeft && editor.InsertMode))
                        {
                            option = MappingOption.Left;
                        }
                        else
                        {
                            // When no listed case applies, the Left side is used at the first
                            // caret position. Otherwise the side flips unless the scan hit the
                            // bottom edge.
                            if (finalret == GetFirstCaretPosition(editor))
                                option = MappingOption.Left;

                            else if (!hasDown)
                                option = option == MappingOption.Right ? MappingOption.Left : MappingOption.Right;
                        }
                        return editor.CharBoxIndexToSelectionPosition(sumB, option);
                    }
                    finalret += _step;
                }
                // Reached when the scan hits an edge without finding a selectable box.
                return ret;
            }
        }

        internal partial class UpdateTextCommand : ICharMaskCommand
        {
            /// <summary>
            /// Replaces the text between two selection positions. The requested ends are stored
            /// here and converted to input positions in Execute.
            /// </summary>
            private int _start;
            private int _end;
            /// <summary>
            /// Replacement text. A null argument is stored as empty, and Execute may shorten it to
            /// fit InputCapacity.
            /// </summary>
            private string _text = string.Empty;
            private bool _causeByCode;
            /// <summary>
            /// When false, a cancel requested by a text-changing handler is ignored and the change
            /// goes ahead.
            /// </summary>
            public bool CanCancelTextChanging = true;

            /// <summary>
            /// The parameter caseByCode is stored in _causeByCode.
            /// </summary>
            public UpdateTextCommand(int selectionStart, int selectionEnd, string text, bool caseByCode)
            {
                _start = selectionStart;
                _end = selectionEnd;
                _causeByCode = caseByCode;
                if (text == null) text = string.Empty;
                _text = text;
            }
            /// <summary>
            /// Defaults to a change not caused by code.
            /// </summary>
            public UpdateTextCommand(int selectionStart, int selectionEnd, string text)
                : this(selectionStart, selectionEnd, text, false)
            {
            }

            /// <summary>
            /// Returns false when there is no capacity, when the change is cancelled, or when
            /// truncated text could not be set. Every other path returns true after refreshing.
            /// </summary>
            public virtual bool Execute(CharMaskEditor editor)
            {
                InternalInvalidInputEventArgs iiie = new InternalInvalidInputEventArgs();
                if (editor.InputCapacity == 0)
                {
                    iiie.InvalidStatus |= InvalidStatus.LengthLimit;
                    this.OnInvalidInput(editor, iiie);
                    return false;
                }

                MappingOption option = (editor.InputDirection == CharMaskInputDirection.RightToLeft)
                    ? MappingOption.Left
                    : MappingOption.Right;

                // In right-to-left overwrite mode, the mapping side depends on whether the current
                // selection end is past the end of the entered text, matching NavigateCommand.
                if (editor.InputDirection == CharMaskInputDirection.RightToLeft && editor.InsertMode == false)
                {
                    if (editor.SelectionEnd >= NavigateCommand.InputPositionToSelectionPosition(editor, editor.CharacterCount, MappingOption.Right))
                        option = MappingOption.Left;
                    else
                        option = MappingOption.Right;
                }

                int insertInputStart = NavigateCommand.SelectionPositionToInputPosition(editor, this._start, option);

                // In right-to-left mode, a start at or before the first caret position always
                // means the first input position.
                if (editor.InputDirection == CharMaskInputDirection.RightToLeft && (this._start <= NavigateCommand.GetFirstCaretPosition(editor)))
                {
                    insertInputStart = 0;
                }

                int insertInputEnd = NavigateCommand.SelectionPositionToInputPosition(editor, this._end, option);

                // The ends are ordered, and any remaining int.MaxValue or int.MinValue becomes
                // CharacterCount or 0.
                int realStart = insertInputStart > insertInputEnd ? insertInputEnd : insertInputStart;
                int realEnd = insertInputStart > insertInputEnd ? insertInputStart : insertInputEnd;
                if (realStart == System.Int32.MaxValue)
                {
                    realStart = editor.CharacterCount;
                }
                else if (realStart == System.Int32.MinValue)
                {
                    realStart = 0;
                }
                if (realEnd == System.Int32.MaxValue)
                {
                    realEnd = editor.CharacterCount;
                }
                else if (realEnd == System.Int32.MinValue)
                {
                    realEnd = 0;
                }
                // The old value is used for change detection, and the replaced slice for undo data
                // and the capacity check.
                string oldAllText = editor.Value;
                string oldPartialText = editor.GetChars(realStart, realEnd);

                int newSelectionEnd = Int32.MaxValue;
                bool exceedsCapacity = false;
                
                // The resulting length is CharacterCount minus the replaced length plus the new
                // length. Example: capacity 8, 6 characters and 1 replaced by "abcd" gives 9, so
                // only 8 - 6 + 1 = 3 characters are kept and the caret target becomes realStart +
                // 3.
                if (editor.CharacterCount - oldPartialText.Length + _text.Length > editor.InputCapacity)
                {
                    newSelectionEnd = realStart + editor.InputCapacity - editor.CharacterCount + oldPartialText.Length;
                    _text = _text.Substring(0, editor.InputCapacity - editor.CharacterCount + oldPartialText.Length);
                    exceedsCapacity = true;
                }
                else
                {
                    // Without overflow, the caret target is just after the inserted text.
                    newSelectionEnd = realStart + _text.Length;
                }

                // The event is raised only when a preview of the change succeeds and produces a
                // value that differs from the current one.
                if (editor.NeedRaiseTextChanging)
                {
                    string newText;
                    bool success = editor.PreviewSetCharsResult(realStart, realEnd, _text, out newText);
                    if (success && oldAllText != newText)
                    {
                        TextChangingEventArgs e = new TextChangingEventArgs(false, newText);
                        OnTextChanging(editor, e);
                        if (e.Cancel && this.CanCancelTextChanging)
                        {
                            return false;
                        }
                    }
                }
                
                // okay reports whether the editor accepted the characters.
                bool okay = editor.SetChars(realStart, realEnd, _text);

                // Truncated text that still could not be set counts as a length violation and
                // aborts the command.
                if (exceedsCapacity && !okay)
                {
                    iiie.InvalidStatus |= InvalidStatus.LengthLimit;
                    this.OnInvalidInput(editor, iiie);
                    return false;
                }

                // The mapping side is recomputed after the change. In right-to-left overwrite mode
                // with empty Text, Left is used.
                option = editor.InputDirection == CharMaskInputDirection.RightToLeft ? MappingOption.Left : MappingOption.Right;
                if (editor.InputDirection == CharMaskInputDirection.RightToLeft && editor.InsertMode == false)
                {
                    if (editor.SelectionEnd >= NavigateCommand.InputPositionToSelectionPosition(editor,editor.CharacterCount, MappingOption.Right))
                        option = MappingOption.Left;
                    else if (editor.Text.Length != 0)
                        option = MappingOption.Right;
                    else
                        option = MappingOption.Left;
                }

                int newSelectionCaret = NavigateCommand.InputPositionToSelectionPosition(editor, newSelectionEnd, option);
                // A left-to-right change that fills the capacity exactly puts the caret after the
                // last selectable box. Other cases are snapped through NavigateCommand.
                if (editor.InputCapacity == newSelectionEnd && editor.InputDirection == CharMaskInputDirection.LeftToRight)
                {
                    if (!exceedsCapacity || okay)
                    {
                        int lastCaretPosition = NavigateCommand.GetLastCaretPosition(editor);
                        editor.SelectWithStartEnd(lastCaretPosition, lastCaretPosition);
                    }
                }
                else
                {
                    NavigateCommand command = new NavigateCommand(newSelectionCaret, newSelectionCaret);
                    command.Execute(editor);
                }
                // Undo data, the Modified flag and change notifications are produced only when the
                // value really changed. Invalid input is reported before TextChanged and
                // ValueChanged.
                if (oldAllText != editor.Value)
                {
                    BackupUndoInfo(realStart, oldPartialText, editor.UndoInfo);
                   
                    editor.Modified = true;

                    if (exceedsCapacity)
                    {
                        iiie.InvalidStatus |= InvalidStatus.LengthLimit;
                        this.OnInvalidInput(editor, iiie);
                    }
                    OnTextChanged(editor);
                    OnValueChanged(editor);
                }
                else if (exceedsCapacity)
                {
                    iiie.InvalidStatus |= InvalidStatus.LengthLimit;
                    this.OnInvalidInput(editor, iiie);
                }
                editor.ScrollToCaret();
                editor.RefreshCaret();
                editor.Refresh();

                return true;
            }

            /// <summary>
            /// Wraps the accumulated InvalidStatus flags into public event arguments and raises
            /// them on the editor.
            /// </summary>
            protected virtual void OnInvalidInput(CharMaskEditor editor, InternalInvalidInputEventArgs iiie)
            {
                editor.RaiseInvalidInput(new InvalidInputEventArgs(iiie.InvalidStatus));
            }
        }
    }
}
