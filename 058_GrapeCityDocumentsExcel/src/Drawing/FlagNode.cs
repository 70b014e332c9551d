/*
 * Keeps a bit set of options of type T, converted to ulong, in a node of a parent/child tree.
 * Setting or clearing bits goes through Insert, which also clears the same bits in every child
 * unless the node is locked by Detach; queries can fall back to the parent chain. The constructor
 * and the Parent setter keep both sides of each link in step by calling AddChild and RemoveChild
 * on the parent.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.Drawing
{
    class FlagNode<T> : ChartObjectHolder, IHierarchyNode<T>
    {
        protected ulong flags;
        protected IHierarchyNode<T> parent;
        private int _locker;
        protected List<IHierarchyNode<T>> children = new List<IHierarchyNode<T>>();

        public FlagNode(IHierarchyNode<T> parent = null)
        {
            flags = 0;
            this.parent = parent;
            if (this.parent != null)
            {
                this.parent.AddChild(this);
            }
        }

        public virtual void Insert(T option, bool set)
        {
            // T must convert to UInt64, as enum values do; a multi-bit value sets or clears all
            // its bits together, e.g. flags 0101 with 0010 set gives 0111.
            var e = System.Convert.ToUInt64(option);
            flags = set ? flags | e : flags & ~e;
            // Setting bits here clears them in each child, so the parent's value wins; while
            // Detach calls outnumber Reset calls, children are left untouched.
            if (!this.IsRoot && children.Count > 0)
            {
                foreach (var dt in children)
                {
                    dt.Insert(option, false);
                }
            }
        }

        public virtual bool TryAdd(T option, bool includeParent = false)
        {
            var e = System.Convert.ToUInt64(option);
            // Matches only when every bit of the option is present; an option of zero always
            // matches.
            var matched = (e & flags) == e;
            if (!matched && includeParent && parent != null)
            {
                matched = parent.TryAdd(option, true);
            }
            return matched;
        }

        public virtual void OnFlagSet(T options)
        {
        }

        public void Dirty(T options)
        {
            Insert(options, true);
        }

        public void Remove(T options)
        {
            Insert(options, false);
        }

        public void Remove()
        {
            flags = 0;
        }

        public bool HasFlag(T option)
        {
            return TryAdd(option, false);
        }

        public bool Validate(T option, bool includeParent)
        {
            if (TryAdd(option, false))
                return true;
            return includeParent && parent != null && parent.Validate(option, true);
        }

        /// <summary>
        /// Whether this options has non-default value.
        /// </summary>
        public virtual bool Validate(bool clone = false)
        {
            // With clone true, any set flag on an ancestor also counts.
            if (flags > 0)
                return true;
            return clone && parent != null && this.parent.Validate(true);
        }

        public IHierarchyNode<T> Parent
        {
            get
            {
                return parent;
            }
            set
            {
                // Assigning the current parent is a no-op, so OnParentChanged runs only on a real
                // change.
                if (value != parent)
                {
                    if (parent != null)
                    {
                        parent.RemoveChild(this);
                    }
                    parent = value;
                    if (parent != null)
                    {
                        parent.AddChild(this);
                    }
                    OnParentChanged(value);
                }
            }
        }

        public IHierarchyNode<T>[] Children
        {
            get { return children.ToArray(); }
        }

        public void AddChild(IHierarchyNode<T> child)
        {
            if (!children.Contains(child))
            {
                children.Add(child);
            }
        }

        public void RemoveChild(IHierarchyNode<T> child)
        {
            children.Remove(child);
        }

        public void ReparentChildren(IHierarchyNode<T> newParent)
        {
            // Setting Parent removes the child from this list, so iterating the live list would
            // fail; a copy is walked instead.
            List<IHierarchyNode<T>> copy = new List<IHierarchyNode<T>>(children);
            foreach (var dt in copy)
            {
                dt.Parent = newParent;
            }
        }

        protected virtual void OnParentChanged(IHierarchyNode<T> newParent)
        {
        }

        /// <summary>
        /// Detach and Reset form a counter and must be paired; IsRoot is true while more Detach
        /// than Reset calls have been made.
        /// </summary>
        public void Detach()
        {
            _locker++;
        }

        public void Reset()
        {
            _locker--;
        }

        public bool IsRoot { get { return _locker > 0; } }
    }
}
