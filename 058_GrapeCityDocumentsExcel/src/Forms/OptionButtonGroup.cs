/*
 * Holds one ordered set of mutually exclusive option buttons. It tracks the zero-based index of
 * the selected button (-1 for none) and a cell link carried only by a leader button. Selection
 * lives in three places: each button's CheckedValue, SelectedIndex, and the linked cell, which
 * holds SelectedIndex + 1. Adding, inserting and removing keep one leader where possible and move
 * the link when the leader changes. The Refresh and Update methods each copy state in one
 * direction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Documents.Excel;
using GrapeCity.Documents.Excel.Forms;

namespace GrapeCity.Documents.Excel.Forms
{
    internal class OptionButtonGroup
    {
        /// <summary>
        /// Positions in this list are the selection indices. buttonSet mirrors it for duplicate
        /// checks, and ButtonCount reads the set.
        /// </summary>
        private readonly List<OptionButtonControl> buttons = new List<OptionButtonControl>();
        private readonly HashSet<OptionButtonControl> buttonSet = new HashSet<OptionButtonControl>();
        private int selectedIndex = -1;

        public int SelectedIndex
        {
            get
            {
                return selectedIndex;
            }
            private set
            {
                selectedIndex = value;
            }
        }

        /// <summary>
        /// Reads and writes go through the leader. Setting on an empty group throws
        /// InvalidOperationException.
        /// </summary>
        public IRange LinkedCell
        {
            get
            {
                var firstButton = GetLeaderButton();
                if (firstButton == null)
                {
                    return null;
                }
                return FormCellLinkHelper.GetLinkedRange(firstButton.Context, ((BaseFormControl)firstButton).Collection);
            }
            set
            {
                var firstButton = GetLeaderButton();
                if (firstButton == null)
                {
                    throw new InvalidOperationException("Internal Error: Unable to set LinkedCell property when there's no first button.");
                }
                FormCellLinkHelper.SetLinkedRange(firstButton.Context, value, ((BaseFormControl)firstButton).Collection.Worksheet);
            }
        }

        public int ButtonCount
        {
            get
            {
                return buttonSet.Count;
            }
        }

        public IReadOnlyList<OptionButtonControl> Buttons
        {
            get
            {
                return buttons;
            }
        }

        /// <summary>
        /// Returns index of button, or -1 if the button isn't present in the group.
        /// </summary>
        public int IndexOfButton(OptionButtonControl button)
        {
            return buttons.IndexOf(button);
        }

        /// <summary>
        /// Checking a button unchecks all others and selects its position. Unchecking leaves the
        /// others alone and selects the first still checked, or -1: with A, B, C and C checked,
        /// unchecking A gives 2. The linked cell is not written.
        /// </summary>
        public void SetChecked(OptionButtonControl button, bool isChecked)
        {
            SelectedIndex = -1;
            for (int i = 0; i < buttons.Count; i++)
            {
                var curButton = buttons[i];
                bool selected;
                if (curButton == button)
                {
                    selected = isChecked;
                    curButton.CheckedValue = isChecked;
                }
                else
                {
                    selected = curButton.CheckedValue;
                    if (isChecked)
                    {
                        selected = false;
                        curButton.CheckedValue = false;
                    }
                }
                if (selected)
                {
                    SelectedIndex = i;
                    // Returns early only when unchecking. When isChecked is true the loop goes on
                    // so buttons after the selected one are unchecked too.
                    if (!isChecked)
                    {
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// The earliest checked button wins; if none is checked the result is -1.
        /// </summary>
        public void UpdateSelectionFromButtons()
        {
            for (int i = 0; i < buttons.Count; i++)
            {
                if (buttons[i].CheckedValue)
                {
                    SelectedIndex = i;
                    return;
                }
            }
            SelectedIndex = -1;
        }

        /// <summary>
        /// A linked value n selects position n - 1, so 2 selects the second button and 0 selects
        /// none. An absent value keeps the current index. Buttons are then checked to match, and an
        /// index past the end leaves all of them unchecked.
        /// </summary>
        public void RefreshFromCell()
        {
            var firstButton = GetLeaderButton();
            if (firstButton == null)
            {
                return;
            }
            var newValue = FormCellLinkHelper.GetLinkedInteger(firstButton.Context, ((BaseFormControl)firstButton).Collection);
            if (newValue != null)
            {
                SelectedIndex = newValue.Value - 1;
            }
            ApplySelectionToButtons();
        }

        private void ApplySelectionToButtons()
        {
            for (int i = 0; i < buttons.Count; i++)
            {
                buttons[i].CheckedValue = SelectedIndex == i;
            }
        }

        /// <summary>
        /// Duplicates are ignored. Passing false skips leader marking and checked-state
        /// reconciliation.
        /// </summary>
        public void Add(OptionButtonControl optionButton, bool updateCellBindingProperties)
        {
            if (!buttonSet.Add(optionButton))
            {
                return;
            }
            buttons.Add(optionButton);
            if (updateCellBindingProperties)
            {
                UpdateLinkedCellBinding(optionButton, null, -1, null);
            }
        }

        public void InsertAt(int index, OptionButtonControl button, Func<OptionButtonControl, int> getControlIndex, int controlIndex)
        {
            if (!buttonSet.Add(button))
            {
                return;
            }
            // Captured before insertion so the newcomer is compared with the leader it may
            // replace.
            var cur_first_button = GetLeaderButton();
            buttons.Insert(index, button);
            UpdateLinkedCellBinding(button, getControlIndex, controlIndex, cur_first_button);
        }

        /// <summary>
        /// A sole button becomes leader. With a host-order function, a button placed before the
        /// current leader takes over the link; it keeps its own range if it was already marked
        /// leader and has one, and the old leader is cleared. A marked button placed after the
        /// leader loses its mark and link. curFirstButton is non-null here, because a count above 1
        /// means the group already had a button.
        /// </summary>
        private void UpdateLinkedCellBinding(OptionButtonControl button, Func<OptionButtonControl, int> getControlIndex, int controlIndex, OptionButtonControl curFirstButton)
        {
            if (ButtonCount == 1)
            {
                button.Collection = true;
            }
            else if (getControlIndex != null)
            {
                var cur_first_button_linked_cell_range = FormCellLinkHelper.GetLinkedRange(curFirstButton.Context, ((BaseFormControl)curFirstButton).Collection);

                var cur_first_button_index = getControlIndex(curFirstButton);
                bool button_is_before_cur_first_button = controlIndex < cur_first_button_index;
                bool button_is_first_button = button.Collection;
                IRange linked_cell_to_apply;
                if (button_is_first_button && button_is_before_cur_first_button)
                {
                    linked_cell_to_apply = FormCellLinkHelper.GetLinkedRange(button.Context, ((BaseFormControl)button).Collection) ?? cur_first_button_linked_cell_range;
                }
                else
                {
                    linked_cell_to_apply = cur_first_button_linked_cell_range;
                }

                if (button_is_before_cur_first_button)
                {
                    if (button_is_first_button)
                    {
                        curFirstButton.Collection = false;
                        FormCellLinkHelper.SetLinkedRange(curFirstButton.Context, null, null);
                        FormCellLinkHelper.SetLinkedRange(button.Context, linked_cell_to_apply, ((BaseFormControl)button).Collection.Worksheet);
                    }
                    else
                    {
                        button.Collection = true;
                        FormCellLinkHelper.SetLinkedRange(button.Context, linked_cell_to_apply, ((BaseFormControl)button).Collection.Worksheet);
                    }
                }
                else if (button_is_first_button)
                {
                    button.Collection = false;
                    FormCellLinkHelper.SetLinkedRange(button.Context, null, null);
                }
            }
            // A checked newcomer is unchecked if the group already has a selection, so the
            // existing choice wins. Otherwise it becomes the selection and is written to the cell.
            if (button.CheckedValue)
            {
                if (SelectedIndex >= 0)
                {
                    button.CheckedValue = false;
                }
                else
                {
                    UpdateSelectionFromButtons();
                    WriteSelectedIndexToCell();
                }
            }
        }

        /// <summary>
        /// Writes the one-based position, so no selection writes 0.
        /// </summary>
        public void WriteSelectedIndexToCell()
        {
            FormCellLinkHelper.SetCellValue(LinkedCell, SelectedIndex + 1);
        }

        /// <summary>
        /// If the leader is removed, the first remaining button inherits its linked range. The
        /// selection is then rebuilt from checked states and written to the cell, except when the
        /// group is now empty.
        /// </summary>
        public void Remove(OptionButtonControl button)
        {
            if (buttonSet.Remove(button))
            {
                buttons.Remove(button);
                if (button.Collection)
                {
                    if (buttons.Count > 0)
                    {
                        ApplyLinkedCell(buttons[0], FormCellLinkHelper.GetLinkedRange(button.Context, ((BaseFormControl)button).Collection));
                    }
                }
                if (buttons.Count > 0)
                {
                    UpdateSelectionFromButtons();
                    WriteSelectedIndexToCell();
                }
            }
        }

        /// <summary>
        /// Marks exactly the given button as leader holding the range and clears every other link.
        /// A leader not in the list leaves all buttons unmarked.
        /// </summary>
        public void ApplyLinkedCell(OptionButtonControl leader, IRange linkedCell)
        {
            for (int i = 0; i < buttons.Count; i++)
            {
                var curButton = buttons[i];
                curButton.Collection = leader == curButton;
                if (curButton.Collection)
                {
                    FormCellLinkHelper.SetLinkedRange(curButton.Context, linkedCell, ((BaseFormControl)curButton).Collection.Worksheet);
                }
                else
                {
                    FormCellLinkHelper.SetLinkedRange(curButton.Context, null, ((BaseFormControl)curButton).Collection.Worksheet);
                }
            }
        }

        /// <summary>
        /// Prefers a marked leader, then the first button with a linked range, then the first
        /// button. Returns null only for an empty group.
        /// </summary>
        public OptionButtonControl GetLeaderButton()
        {
            if (buttons.Count == 0)
            {
                return null;
            }
            var selected = buttons.FirstOrDefault(button => button.Collection);
            if (selected == null)
            {
                selected = buttons.FirstOrDefault(button => FormCellLinkHelper.GetLinkedRange(button.Context, ((BaseFormControl)button).Collection) != null);
                if (selected == null)
                {
                    selected = buttons.FirstOrDefault();
                }
            }
            return selected;
        }
    }
}
