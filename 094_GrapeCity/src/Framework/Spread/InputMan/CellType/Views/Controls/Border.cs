/*
 * Base class for border controls. A subclass reports the thickness of its frame through
 * BorderSize. This class turns that into a reduced ClientRectangle, stretches every child over the
 * area left after Padding is also removed, and sizes itself from its children when AutoSize is on.
 * Layout runs in OnLayout and again whenever an element is added. Each layout pass fixes the
 * control's own size first and only then places the children, so the children see the final client
 * area.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;

using GrapeCity.Framework.Spread.InputMan.CellType.Views.Layout;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls
{
    internal abstract class Border : Control
    {
        #region Properties

        public abstract Padding BorderSize
        {
            get;
        }

        public override Rectangle ClientRectangle
        {
            get
            {
                // Client area computed by Alignmentor.DeflateRectangle from the base rectangle and
                // BorderSize; subclasses paint their backgrounds and shadows relative to this
                // inner area.
                return Alignmentor.DeflateRectangle(base.ClientRectangle, BorderSize);
            }
        }

        #endregion

        #region Methods

        protected override void OnLayout(EventArgs e)
        {
            base.OnLayout(e);

            // The control is resized before OnLayoutChildren runs below, so child bounds are
            // computed from the new size.
            if (AutoSize)
            {
                SetSize(PreferredSize);
            }

            OnLayoutChildren(e);
        }

        /// <summary>
        /// Every child gets the same bounds, so children overlap rather than stack. A child
        /// exposing IArrangedElement is placed through its Bounds. Otherwise a child exposing
        /// IVisual gets its location and size set. A child exposing neither is left where it is.
        /// </summary>
        protected virtual void OnLayoutChildren(EventArgs e)
        {
            Rectangle bounds = Alignmentor.DeflateRectangle(ClientRectangle, Padding);

            for (int i = 0; i < this.Children.Count; i++)
            {
                IArrangedElement arrangedElement = this.Children[i].Query<IArrangedElement>();

                if (arrangedElement != null)
                {
                    arrangedElement.Bounds = bounds;
                }
                else
                {
                    IVisual visual = this.Children[i].Query<IVisual>();

                    if (visual != null)
                    {
                        visual.Location = bounds.Location;
                        visual.Size = bounds.Size;
                    }
                }
            }
        }

        /// <summary>
        /// Width and height are maxima taken separately: children of 80x20 and 60x30 give 80x30.
        /// Padding and BorderSize on both sides are then added. proposedSize is not consulted.
        /// </summary>
        protected override Size GetPreferredSize(Size proposedSize)
        {
            Size maxSize = Size.Empty;

            int childCount = 0;

            for (int i = 0; i < this.Children.Count; i++)
            {
                Size currentSize = Size.Empty;

                IArrangedElement arrangedElement = this.Children[i].Query<IArrangedElement>();

                if (arrangedElement != null)
                {
                    childCount++;
                    // Each child is measured with an empty proposed size, so it reports its
                    // unconstrained preference.
                    currentSize = arrangedElement.GetPreferredSize(Size.Empty);
                }
                else
                {
                    // A child that exposes neither interface makes visual null here, and it is
                    // then skipped.
                    IVisual visual = this.Children[i].Query<IVisual>();

                    if (visual != null)
                    {
                        childCount++;
                        currentSize = visual.Size;
                    }
                }

                if (maxSize.Width < currentSize.Width)
                {
                    maxSize.Width = currentSize.Width;
                }

                if (maxSize.Height < currentSize.Height)
                {
                    maxSize.Height = currentSize.Height;
                }
            }

            // With no measurable children the current size is returned, so AutoSize leaves the
            // control as it is.
            if (childCount == 0)
            {
                return Size;
            }

            return new Size(maxSize.Width + Padding.Horizontal + BorderSize.Horizontal, maxSize.Height + Padding.Vertical + BorderSize.Vertical);
        }

        protected override void OnElementAdded(ElementEventArgs e)
        {
            base.OnElementAdded(e);

            // Layout runs again so the new child receives bounds and an auto-sized border grows to
            // fit it.
            PerformLayout();
        }

        #endregion

        #region Constructors

        protected Border()
        {
            // The frame control itself is excluded from selection.
            SetStyle(ControlStyles.Selectable, false);
        }

        #endregion
    }
}
