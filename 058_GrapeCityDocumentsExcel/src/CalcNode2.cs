/*
 * Builds and maintains a tree of calculation nodes, each holding a formula, its computed value, a
 * position and a CalcFlags state. AddChild links nodes into the tree. SetState changes one node
 * and then walks up through its ancestors, recomputing each parent's flags from its own pending
 * bits and its children's states. The walk stops at the root or at the first parent whose state
 * does not change. RefreshTree recomputes flags for a whole subtree. Clone copies a subtree
 * deeply, and CalcSnapshot deep-copies arrays of values and dependencies.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    // Node of calc chain
    internal class CalcNode2
    {
        private CalcFlags flag;

        public CalculationTarget Engine { get; private set; }

        public CalcFlags State
        {
            get { return flag; }
            // StateChanged fires only on a real change, and both SetState and UpdateFlag assign
            // through here.
            private set
            {
                if (flag != value)
                {
                    flag = value;
                    if (StateChanged != null)
                        StateChanged();
                }
            }
        }

        public bool IsValid { get { return State == CalcFlags.Valid; } }

        /// <summary>
        /// Only Dirty, ArrayDirty or both with no other bit count as dirty, so Dirty|WaitChild is
        /// not dirty.
        /// </summary>
        public bool IsDirty { get { return State == CalcFlags.Dirty || State == CalcFlags.ArrayDirty || State == (CalcFlags.Dirty | CalcFlags.ArrayDirty); } }

        public bool IsWaiting { get { return (State & (CalcFlags.WaitChild | CalcFlags.ChildReady | CalcFlags.WaitFunction)) != 0; } }

        public bool IsChildReady
        {
            get
            {
                return ((State & CalcFlags.ChildReady) == CalcFlags.ChildReady);
            }
        }

        public CalcNode2 Parent { get; set; }

        private readonly List<CalcNode2> children = new List<CalcNode2>();
        public List<CalcNode2> Children { get { return children; } }

        public Argument Formula { get; set; }
        public CalcReferenceBase Value { get; set; }
        public object Tag { get; set; }

        public ArgumentList Settings { get; set; }

        public int Row { get; set; }
        public int Column { get; set; }
        public int Priority { get; set; }
        public int Depth { get; set; }

        public CalcError Error { get; set; }
        public Action StateChanged { get; set; }

        public CalcNode2(CalculationTarget engine)
        {
            this.Engine = engine;
        }

        public CalcNode2 FindChild(Argument impl)
        {
            foreach (CalcNode2 item in Children)
            {
                if (item.Formula == impl)
                    return item;
            }
            return null;
        }

        /// <summary>
        /// Children must have distinct formulas under the == comparison, which keeps FindChild's
        /// first match the only one; a duplicate throws ArgumentException and is not added.
        /// </summary>
        public void AddChild(CalcNode2 child)
        {
            foreach (CalcNode2 node in Children)
            {
                if (node.Formula == child.Formula)
                    throw new ArgumentException("child");
            }
            child.Parent = this;
            Children.Add(child);
        }

        /// <summary>
        /// The state is applied first so ancestors see it when they recompute their flags.
        /// </summary>
        public void SetState(CalcFlags flag)
        {
            if (this.flag != flag)
            {
                State = flag;
                SetParentFlag(this);
            }
        }

        public void RefreshTree()
        {
            // children should be done first
            foreach (var item in this.Children)
            {
                if (item != null)
                    item.RefreshTree();
            }
            UpdateFlag();
        }

        // return true if flag is updated
        private bool UpdateFlag()
        {
            var fg = this.State & (CalcFlags.WaitFunction | CalcFlags.Dirty | CalcFlags.ArrayDirty);
            // IsWaiting reads the old state, so a node that previously had WaitChild or ChildReady
            // also gains Dirty.
            if (IsWaiting)
                fg |= CalcFlags.Dirty;

            foreach (var child in Children)
            {
                if (child != null)
                {
                    if ((child.State & CalcFlags.WaitChild) == CalcFlags.WaitChild
                        || (child.State & CalcFlags.WaitFunction) == CalcFlags.WaitFunction)
                    {
                        fg |= CalcFlags.WaitChild;
                    }

                    if (child.IsDirty || (child.State & CalcFlags.ChildReady) == CalcFlags.ChildReady)
                    {
                        fg |= CalcFlags.ChildReady;
                    }
                }
            }
            if (State == fg)
                return false;
            State = fg;
            return true;
        }

        /// <summary>
        /// Recursion climbs one level per call and stops when a parent's recomputed state is
        /// unchanged.
        /// </summary>
        private static void SetParentFlag(CalcNode2 node)
        {
            if (node != null && node.Parent != null)
            {
                if (node.Parent.UpdateFlag())
                {
                    SetParentFlag(node.Parent);
                }
            }
        }

        /// <summary>
        /// Only state, formula, value, error and children are copied; Tag, Settings, position,
        /// priority, depth and StateChanged are left at defaults. The returned root has no Parent.
        /// </summary>
        public CalcNode2 Clone()
        {
            CalcNode2 node = new CalcNode2(Engine);
            // StateChanged is unset on the new node, so this assignment raises no event.
            node.State = State;
            node.Formula = this.Formula;
            node.Value = this.Value;
            node.Error = Error;
            if (Children != null && Children.Count > 0)
            {
                foreach (CalcNode2 child in this.Children)
                {
                    CalcNode2 newChild = child.Clone();
                    newChild.Parent = node;
                    node.Children.Add(newChild);
                }
            }

            return node;
        }
    }

    internal class CalcSnapshot
    {
        public CalcReferenceBase[] Values;
        public FormulaRef[] Dependencies;

        /// <summary>
        /// Null entries in Values stay null in the copy, and arrays that are null stay null.
        /// </summary>
        public CalcSnapshot Clone()
        {
            var clone = new CalcSnapshot();
            if (Values != null)
            {
                clone.Values = new CalcReferenceBase[Values.Length];
                for (int i = 0; i < Values.Length; i++)
                {
                    if (Values[i] != null)
                        clone.Values[i] = Values[i].Clone();
                }
            }

            if (this.Dependencies != null)
            {
                clone.Dependencies = new FormulaRef[Dependencies.Length];
                for (int i = 0; i < Dependencies.Length; i++)
                {
                    // Unlike Values, entries here are cloned without a null check.
                    clone.Dependencies[i] = Dependencies[i].Clone();
                }
            }


            return clone;
        }
    }
}
