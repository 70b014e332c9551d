/*
 * Holds the tools of a GroupListbar in a list typed to Tool, built on CollectionBase so every add,
 * insert, remove and clear passes through its hooks. Inserts stamp the owning control onto each
 * tool, and completed changes make that control lay out and repaint. A collection made with the
 * parameterless constructor has no owner, so its tools get a null ParentControl and no layout
 * follows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.Toolbox
{
    [Serializable(), Editor(typeof(ToolsTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
    internal class ToolCollection : CollectionBase
    {
        private GroupListbar parentControl;

        public ToolCollection(GroupListbar control)
        {
            this.parentControl = control;
        }
        public ToolCollection()
        {

        }

        public Tool this[int index]
        {
            get
            {
                // An empty collection yields null for any index; otherwise an index outside the
                // list throws from the underlying list.
                if (List.Count < 1)
                    return null;
                return (Tool)List[index];
            }
        }

        public Tool this[string name]
        {
            get
            {
                int count = List.Count;
                if (count < 1)
                    return null;
                Tool tool;
                // Linear scan that returns the first tool whose Text compares equal to name under
                // String.CompareTo, which is culture-sensitive; it returns null when no tool
                // matches.
                for (int i = 0; i < count; i++)
                {
                    tool = List[i] as Tool;
                    if (tool.Text.CompareTo(name) == 0)
                    {
                        return tool;
                    }
                }
                return null;
            }
        }
        public void CopyTo(Tool[] groups, int index)
        {
            this.List.CopyTo(groups, index);
        }
        public bool Contains(Tool value)
        {
            return List.Contains(value);
        }
        public int IndexOf(Tool value)
        {
            return List.IndexOf(value);
        }
        public int Add(Tool value)
        {
            return List.Add(value);
        }

        /// <summary>
        /// Each tool goes through List.Add, so OnInsert and OnInsertComplete run once per tool, and
        /// the owner lays out again after every item rather than once for the whole batch.
        /// </summary>
        public void AddRange(Tool[] values)
        {
            if (values == null)
            {
                throw new ArgumentNullException();
            }
            foreach (Tool t in values)
            {
                List.Add(t);
            }
        }


        public void Insert(int index, Tool value)
        {
            this.List.Insert(index, value);
        }
        public void Remove(Tool value)
        {
            this.List.Remove(value);
        }
        /// <summary>
        /// Runs before the item enters the list, so the tool already points at its owner when
        /// OnInsertComplete triggers layout.
        /// </summary>
        protected override void OnInsert(int index, object value)
        {
            ((Tool)value).ParentControl = this.parentControl;
        }
        protected override void OnInsertComplete(int index, object value)
        {
            if (this.parentControl != null)
            {
                this.parentControl.PerformLayout();
                this.parentControl.Invalidate();
            }
        }

        protected override void OnRemoveComplete(int index, object value)
        {
            if (this.parentControl != null)
            {
                this.parentControl.PerformLayout();
                this.parentControl.Invalidate();
            }
        }

        protected override void OnClearComplete()
        {
            if (this.parentControl != null)
            {
                this.parentControl.PerformLayout();
                this.parentControl.Invalidate();
            }
        }
    }
}
