/*
 * Shows a composite icon by building one child element per layer through
 * IconElement.CreateElement. The whole child list is rebuilt whenever the icon's layer collection
 * raises CollectionChanged. When the composite's Size changes, every layer's size is rewritten.
 * Layout either forces every child to the composite's own size or, under AutoSize, lets each
 * visible child lay itself out at its own size.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;

namespace C1.Framework
{
    internal class CompositeIconElement : IconElement
    {
        public CompositeIconElement()
        {
            children = new ElementList(this);
        }

        public CompositeIconElement(C1CompositeIcon icon)
            : this(icon, new Style())
        {
        }

        public CompositeIconElement(C1CompositeIcon icon, Style style)
            : base(icon, style)
        {
            // The list must exist before CreateElementTree fills it. The base constructor has
            // already run OnIconChanged, which does not touch the children.
            children = new ElementList(this);
            icon.Icons.CollectionChanged += OnIcons_CollectionChanged;
            CreateElementTree(icon.Icons);
        }

        private ElementList children;

        public override ElementList Children
        {
            get { return children; }
            // The setter rejects null and rejects a list whose owner is another element.
            set
            {
                if (value != Children)
                {
                    if (value == null)
                    {
                        throw new System.ArgumentException("ElementList cannot be null.");
                    }
                    if (value.Owner != this)
                    {
                        throw new System.ArgumentException("ElementList has invalid owner Element.");
                    }
                    children = value;
                    SetDirty();
                }
            }
        }

        protected override void InitializeUI()
        {
        }

        protected override void OnIconChanged(C1Icon icon, PropertyChangedEventArgs e)
        {
            base.OnIconChanged(icon, e);
            var compositeIcon = icon as C1CompositeIcon;
            // The initial call from the base constructor passes a null e, so layers are only
            // resized on a later Size change.
            if (e != null && e.PropertyName == "Size")
            {
                foreach (var ico in compositeIcon.Icons)
                {
                    // Each layer's size times composite/layer gives the composite's size. For
                    // example, a 16-wide layer in a 32-wide composite gets factor 2 and becomes 32
                    // wide. ToSize truncates any fractional part.
                    float scaleX = (float)compositeIcon.Size.Width / ico.Size.Width;
                    float scaleY = (float)compositeIcon.Size.Height / ico.Size.Height;
                    SizeF sz = new SizeF(ico.Size.Width * scaleX, ico.Size.Height * scaleY);
                    ico.Size = sz.ToSize();
                }
            }
        }

        public override void Layout(Graphics g)
        {
            // Without AutoSize every child, hidden ones included, is stretched to this element's
            // size before it is laid out.
            if (!AutoSize)
            {
                foreach (Element current in Children)
                {
                    current.SetSize(Size);
                    current.Layout(g);
                }
            }
            else
            {
                LayoutDesiredView(g);
            }
            SetDirty(false);
        }

        private void OnIcons_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            IEnumerable<C1Icon> icons = sender as IEnumerable<C1Icon>;
            CreateElementTree(icons);
        }
        private void CreateElementTree(IEnumerable<C1Icon> icons)
        {
            // Existing children are discarded rather than patched, so the list always mirrors the
            // current layer order.
            Children.Clear();
            foreach (C1Icon i in icons)
            {
                IconElement child = IconElement.CreateElement(i);
                // Layers of unsupported types come back null and are not added to the list.
                if (child != null)
                    Children.Add(child);
            }
        }
        private void LayoutDesiredView(Graphics g)
        {
            foreach (Element current in Children)
            {
                // Hidden children are not laid out under AutoSize.
                if (current.Visible)
                {
                    current.Layout(g);
                }
            }
        }
    }
}
