/*
 * Sorts option buttons into mutually exclusive groups. Each button joins the group of the
 * registered group box whose rectangle fully contains it. A shared placeholder key collects
 * buttons that fit in no box. The host collection reports additions and removals, and these calls
 * route to placement, box registration or box removal. The only state is the dictionary from box
 * to OptionButtonGroup. A key may map to null until a button lands in it. The bulk helpers pass
 * selection and linked-cell refreshes through to every non-null group.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using GrapeCity.Documents.Excel;
using GrapeCity.Documents.Excel.Drawing;
using GrapeCity.Documents.Excel.Forms;

namespace GrapeCity.Documents.Excel.Forms
{
    internal class FormGroupManager
    {
        /// <summary>
        /// Keys are the registered group boxes plus NullGroupBox.Placeholder. AddGroupBox stores
        /// null until a button is placed, so every reader checks the value for null.
        /// </summary>
        private readonly Dictionary<IGroupBox, OptionButtonGroup> groups = new Dictionary<IGroupBox, OptionButtonGroup>();
        /// <summary>
        /// Host collection whose IndexOf order decides where buttons go when placement resets a
        /// group.
        /// </summary>
        private readonly FormControlCollection controls;
        public const int MaxGroupCount = 100;

        /// <summary>
        /// Counts only groups holding at least one button. GroupCount counts every key, including
        /// the placeholder and boxes still mapped to null.
        /// </summary>
        public int NonEmptyGroupCount
        {
            get
            {
                return groups.Values.Where(group => group != null && group.ButtonCount > 0).Count();
            }
        }

        public int GroupCount
        {
            get
            {
                return groups.Count;
            }
        }

        public FormControlCollection Host
        {
            get
            {
                return controls;
            }
        }

        public FormGroupManager(FormControlCollection controls)
        {
            this.controls = controls;
        }

        /// <summary>
        /// Re-derives each group's SelectedIndex from its buttons' checked state without touching
        /// linked cells.
        /// </summary>
        public void RefreshAllSelections()
        {
            foreach (var group in groups.Values)
            {
                group?.UpdateSelectionFromButtons();
            }
        }

        /// <summary>
        /// A new option button is appended, with cell binding enabled, to the group of the first
        /// box that contains it, or else to the placeholder group. A new group box may pull in
        /// unboxed buttons. Other control types are ignored.
        /// </summary>
        public void OnControlAdded(BaseFormControl control)
        {
            if (control.FormControlType == FormControlType.OptionButton)
            {
                PlaceButton((OptionButtonControl)control, true, false);
            }
            else if (control.FormControlType == FormControlType.GroupBox)
            {
                AddGroupBox((GroupBoxControl)control, true);
            }
        }

        public void OnControlRemoved(BaseFormControl control)
        {
            if (control.FormControlType == FormControlType.OptionButton)
            {
                RemoveButton((OptionButtonControl)control);
            }
            else if (control.FormControlType == FormControlType.GroupBox)
            {
                RemoveGroupBox((GroupBoxControl)control);
            }
        }

        /// <summary>
        /// Trimming starts only when there are at least 100 keys and more than 100 of them hold an
        /// empty group. All empty groups are then dropped, including the placeholder's, which
        /// GetOrCreateGroup recreates on demand. Keys mapped to null are kept. A dropped box key is
        /// no longer a candidate in PlaceButton.
        /// </summary>
        private void TrimEmptyGroups()
        {
            if (groups.Count < 100)
            {
                return;
            }
            int emptyCount = 0;
            foreach (var group in groups.Values)
            {
                if (group != null && group.ButtonCount == 0)
                {
                    emptyCount++;
                }
            }
            if (emptyCount <= 100)
            {
                return;
            }
            foreach (var groupBox in groups.Keys.ToArray())
            {
                var group = groups[groupBox];
                if (group != null && group.ButtonCount == 0)
                {
                    groups.Remove(groupBox);
                }
            }
        }

        /// <summary>
        /// Registers the box with a null group; Dictionary.Add throws if the box is already
        /// registered. Each button of the placeholder group is then offered to the box.
        /// resetGroupBox serves as both the selection flag and the reset flag.
        /// </summary>
        public void AddGroupBox(GroupBoxControl groupBox, bool resetGroupBox)
        {
            groups.Add(groupBox, null);
            // ToArray snapshots the placeholder list, because reset-mode placement removes moved
            // buttons from it during the loop.
            foreach (var button in GetOrCreateGroup(null).Buttons.ToArray())
            {
                if (button.GroupBox == null)
                {
                    TryPlaceInGroupBox(button, groupBox, resetGroupBox);
                }
            }
        }

        /// <summary>
        /// Unregisters the box and re-places each of its buttons in reset mode. They land in
        /// another containing box, or in the placeholder group at their host-collection position.
        /// An unknown box causes no trimming.
        /// </summary>
        public void RemoveGroupBox(GroupBoxControl groupBox)
        {
            if (groupBox == null)
            {
                throw new ArgumentNullException("groupBox");
            }
            bool found = groups.TryGetValue(groupBox, out var group);
            groups.Remove(groupBox);
            if (found)
            {
                if (group != null)
                {
                    foreach (var button in group.Buttons)
                    {
                        // Clearing GroupBox first makes TryAddToGroupBox's GetOrCreateGroup look
                        // up the placeholder group instead of recreating an entry for the removed
                        // box. As a result, the list being enumerated is not modified.
                        button.GroupBox = null;
                        PlaceButton(button, true, true);
                    }
                }
                TrimEmptyGroups();
            }
        }

        /// <summary>
        /// The placeholder is skipped because its geometry getters throw. The button goes to the
        /// first box in dictionary enumeration order that wholly contains it. If no box does, it
        /// goes to the placeholder group: inserted at its host-order position when resetGroupBox is
        /// set, otherwise appended, with selectFirstButton passed on as Add's cell-binding flag.
        /// </summary>
        public void PlaceButton(OptionButtonControl button, bool selectFirstButton, bool resetGroupBox)
        {
            double width = button.Width;
            double height = button.Height;
            double left = button.Left;
            double top = button.Top;
            double right = left + width;
            double bottom = top + height;
            bool placed = false;
            foreach (var groupBox in groups.Keys)
            {
                if (groupBox != NullGroupBox.Placeholder)
                {
                    placed = TryAddToGroupBox(button, left, top, right, bottom, groupBox, selectFirstButton, resetGroupBox);
                    if (placed)
                    {
                        break;
                    }
                }
            }
            if (!placed)
            {
                // new location doesn't belong to any of available group boxes - so, make it a child to null group
                button.GroupBox = null;
                var nullGroup = GetOrCreateGroup(null);
                if (resetGroupBox)
                {
                    int controlIndex = Host.IndexOf(button);
                    int insertIndex = FindInsertIndex(controlIndex, nullGroup.Buttons, (item) => Host.IndexOf(item));
                    nullGroup.InsertAt(insertIndex, button, (item) => Host.IndexOf(item), controlIndex);
                }
                else
                {
                    nullGroup.Add(button, selectFirstButton);
                }
            }
        }

        /// <summary>
        /// Tries one box only and ignores whether the button fit; used when a new box claims
        /// unboxed buttons.
        /// </summary>
        private void TryPlaceInGroupBox(OptionButtonControl button, IGroupBox groupBox, bool resetGroupBox)
        {
            double width = button.Width;
            double height = button.Height;
            double left = button.Left;
            double top = button.Top;
            double right = left + width;
            double bottom = top + height;
            TryAddToGroupBox(button, left, top, right, bottom, groupBox, resetGroupBox, resetGroupBox);
        }

        /// <summary>
        /// Containment is inclusive on all edges. A box at left 10 with width 100 spans 10 to 110,
        /// so a button from 20 to 50 fits and one from 100 to 120 does not. On success the box's
        /// group is created if still null, and the button's GroupBox is set.
        /// </summary>
        private bool TryAddToGroupBox(OptionButtonControl button, double left, double top, double right, double bottom, IGroupBox groupBox, bool selectFirstButton, bool resetGroupBox)
        {
            double groupWidth = groupBox.Width;
            double groupHeight = groupBox.Height;
            double groupLeft = groupBox.Left;
            double groupTop = groupBox.Top;
            double groupRight = groupLeft + groupWidth;
            double groupBottom = groupTop + groupHeight;
            if (left >= groupLeft && right <= groupRight && top >= groupTop && bottom <= groupBottom)
            {
                // new location is within range of this box
                var buttonGroup = groups[groupBox];
                if (buttonGroup == null)
                {
                    buttonGroup = new OptionButtonGroup();
                    groups[groupBox] = buttonGroup;
                }
                // Read before GroupBox is reassigned, so this is the button's current group. Only
                // the reset path removes the button from that group.
                var previousGroup = GetOrCreateGroup(button);
                button.GroupBox = groupBox;
                if (resetGroupBox)
                {
                    int controlIndex = controls.IndexOf(button);
                    previousGroup?.Remove(button);
                    int insertIndex = FindInsertIndex(controlIndex, buttonGroup.Buttons, (item) => controls.IndexOf(item));
                    buttonGroup.InsertAt(insertIndex, button, (item) => controls.IndexOf(item), controlIndex);
                }
                else
                {
                    buttonGroup.Add(button, selectFirstButton);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Binary search over items sorted ascending by getIndex. It returns the position of an
        /// item whose index equals controlIndex, or else the first position whose index is greater.
        /// That is items.Count when all are smaller, and 0 for an empty list.
        /// </summary>
        public static int FindInsertIndex<T>(int controlIndex, IReadOnlyList<T> items, Func<T, int> getIndex)
        {
            if (items.Count == 0)
            {
                return 0;
            }
            int min = 0;
            int max = items.Count - 1;
            while (min <= max)
            {
                int middle = min + ((max - min) >> 1);
                int diff = getIndex(items[middle]) - controlIndex;
                if (diff == 0)
                {
                    return middle;
                }
                if (diff < 0)
                {
                    min = middle + 1;
                }
                else
                {
                    max = middle - 1;
                }
            }
            // After a miss, stepping max back and walking forward finds the first item not below
            // controlIndex. For indices [2, 5, 9] and controlIndex 6: the search ends with max 1,
            // the clamp gives 0, and the walk passes 2 and 5 to return 2. For controlIndex 10 the
            // walk runs off the end and returns 3.
            max = Math.Min(items.Count - 1, Math.Max(0, max - 1));
            while (getIndex(items[max]) < controlIndex)
            {
                max++;
                if (max >= items.Count)
                {
                    break;
                }
            }
            return max;
        }

        public void RemoveButton(OptionButtonControl button)
        {
            GetOrCreateGroup(button).Remove(button);
            TrimEmptyGroups();
        }

        /// <summary>
        /// Gets group for the specified button.
        /// </summary>
        public OptionButtonGroup GetOrCreateGroup(IOptionButton button)
        {
            // A null button, or one without a GroupBox, maps to the placeholder key. A key holding
            // null is filled like a missing one, so the result is never null.
            var groupBox = button?.GroupBox ?? NullGroupBox.Placeholder;
            if (!groups.TryGetValue(groupBox, out OptionButtonGroup group) || group == null)
            {
                group = new OptionButtonGroup();
                groups[groupBox] = group;
            }
            return group;
        }

        /// <summary>
        /// Re-applies each leader's own linked range: the leader keeps it and every other button's
        /// link is cleared. Groups without a leader are skipped.
        /// </summary>
        public void SyncSelectedCells()
        {
            foreach (var group in groups.Values)
            {
                var leader = group?.GetLeaderButton();
                if (leader != null)
                {
                    group.ApplyLinkedCell(leader, FormCellLinkHelper.GetLinkedRange(leader.Context, ((BaseFormControl)leader).Collection));
                }
            }
        }

        public void RefreshAllFromCells()
        {
            foreach (var group in groups.Values)
            {
                group?.RefreshFromCell();
            }
        }

        /// <summary>
        /// Forgets groups and boxes only. The buttons' GroupBox values and checked states stay as
        /// they are.
        /// </summary>
        public void Clear()
        {
            groups.Clear();
        }

        /// <summary>
        /// Singleton key meaning "no group box". Every interface member throws
        /// NotImplementedException, so code must not read its geometry; only the debugger display
        /// works.
        /// </summary>
        [DebuggerDisplay("{GetDebuggerDisplay(),nq}")]
        private sealed class NullGroupBox : IGroupBox
        {
            private NullGroupBox()
            {
            }

            public static IGroupBox Placeholder
            {
                get
                {
                    return instance;
                }
            }

            public bool Display3DShading
            {
                get
                {
                    throw new NotImplementedException();
                }

                set
                {
                    throw new NotImplementedException();
                }
            }

            public bool LockedText
            {
                get
                {
                    throw new NotImplementedException();
                }

                set
                {
                    throw new NotImplementedException();
                }
            }

            public string Text
            {
                get
                {
                    throw new NotImplementedException();
                }

                set
                {
                    throw new NotImplementedException();
                }
            }

            public object Parent
            {
                get
                {
                    throw new NotImplementedException();
                }
            }

            public FormControlType FormControlType
            {
                get
                {
                    throw new NotImplementedException();
                }
            }

            public bool Enabled
            {
                get
                {
                    throw new NotImplementedException();
                }

                set
                {
                    throw new NotImplementedException();
                }
            }

            public double Height
            {
                get
                {
                    throw new NotImplementedException();
                }

                set
                {
                    throw new NotImplementedException();
                }
            }

            public double Left
            {
                get
                {
                    throw new NotImplementedException();
                }

                set
                {
                    throw new NotImplementedException();
                }
            }

            public bool Locked
            {
                get
                {
                    throw new NotImplementedException();
                }

                set
                {
                    throw new NotImplementedException();
                }
            }

            public Placement Placement
            {
                get
                {
                    throw new NotImplementedException();
                }

                set
                {
                    throw new NotImplementedException();
                }
            }

            public bool PrintObject
            {
                get
                {
                    throw new NotImplementedException();
                }

                set
                {
                    throw new NotImplementedException();
                }
            }

            public double Top
            {
                get
                {
                    throw new NotImplementedException();
                }

                set
                {
                    throw new NotImplementedException();
                }
            }

            public bool Visible
            {
                get
                {
                    throw new NotImplementedException();
                }

                set
                {
                    throw new NotImplementedException();
                }
            }

            public double Width
            {
                get
                {
                    throw new NotImplementedException();
                }

                set
                {
                    throw new NotImplementedException();
                }
            }

            public int ZOrder
            {
                get
                {
                    throw new NotImplementedException();
                }
            }

            public IShapeRange ShapeRange
            {
                get
                {
                    throw new NotImplementedException();
                }
            }

            public IRange BottomRightCell
            {
                get
                {
                    throw new NotImplementedException();
                }
            }

            public string Name
            {
                get
                {
                    throw new NotImplementedException();
                }

                set
                {
                    throw new NotImplementedException();
                }
            }

            public IRange TopLeftCell
            {
                get
                {
                    throw new NotImplementedException();
                }
            }

            public bool BringToFront()
            {
                throw new NotImplementedException();
            }

            public IGroupBox Copy(double left, double top)
            {
                throw new NotImplementedException();
            }

            public IGroupBox Cut(double left, double top)
            {
                throw new NotImplementedException();
            }

            public void Delete()
            {
                throw new NotImplementedException();
            }

            public IGroupBox Duplicate()
            {
                throw new NotImplementedException();
            }

            public bool SendToBack()
            {
                throw new NotImplementedException();
            }

            private string GetDebuggerDisplay()
            {
                return "Default Group";
            }
            private static readonly IGroupBox instance = new NullGroupBox();
        }
    }
}
