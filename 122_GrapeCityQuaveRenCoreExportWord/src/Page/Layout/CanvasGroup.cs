/*
 * Gathers layout items into one container that can put them in top-to-bottom order and makes
 * itself the parent of each. Its own undefined width or height is taken from its parent in turn,
 * so children that read their parent's size can resolve through the group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using Length = GrapeCity.QuaveRen.PageReportModel.Length;

namespace GrapeCity.QuaveRen.Core.Export.Word.Page.Layout
{
    internal sealed class CanvasGroup : LayoutItem2
    {
        private readonly List<LayoutItem2> items;
        private Length widthField;
        private Length heightField;
        private Length leftField;
        private Length topField;
        private LayoutItem2 parentField;

        public CanvasGroup(IEnumerable<LayoutItem2> items, bool sort = true)
        {
            this.items = items.ToList();
            if (sort)
            {
                // Sorts the children by ascending Top. List.Sort is unstable, so items with equal
                // Top may not keep their input order.
                this.items.Sort((i, j) => i.Top > j.Top ? 1 : i.Top < j.Top ? -1 : 0);
            }

            // Makes this group the parent of every child, so a child that reads Parent.Width or
            // Parent.Height gets this group's values.
            this.items.ForEach(i => i.Parent = this);
        }

        public IEnumerable<LayoutItem2> Items => items;

        public Length Left
        {
            get => leftField;
            set => leftField = value;
        }

        public Length Top
        {
            get => topField;
            set => topField = value;
        }

        public Length Width
        {
            get
            {
                // An undefined width defers to the parent's width. With no parent, the undefined
                // value is returned as is.
                if (!widthField.IsUndefined || Parent == null)
                {
                    return widthField;
                }
                return Parent.Width;
            }
            set => widthField = value;
        }

        public Length Height
        {
            get
            {
                if (!heightField.IsUndefined || Parent == null)
                {
                    return heightField;
                }
                return Parent.Height;
            }
            set => heightField = value;
        }

        /// <summary>
        /// Returns zero for an empty group, because Max throws on an empty sequence; otherwise the
        /// largest LayoutGeometry.Right over the children.
        /// </summary>
        public Length ContentWidth => items.Count > 0 ? items.Max(i => LayoutGeometry.Right(i)) : Length.Zero;

        public LayoutItem2 Parent
        {
            get => parentField;
            set => parentField = value;
        }
    }
}
