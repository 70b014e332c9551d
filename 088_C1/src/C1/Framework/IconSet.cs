using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;

namespace C1.Framework
{
    /// <summary>
    /// Represents collection of icons with the same key that differ in size.
    /// </summary>
    [Editor("C1.Win.Design.IconCollectionEditor", typeof(UITypeEditor))]
    public class IconSet : KeyedCollection<Size, C1Icon>, INotifyCollectionChanged, ICloneable
    {
        /// <summary>
        /// Orders by height first, then width, e.g. 16x32 sorts before 24x16.
        /// </summary>
        internal class SizeComparer : IComparer<Size>
        {
            public int Compare(Size x, Size y)
            {
                int c = x.Height.CompareTo(y.Height);
                if (c == 0)
                {
                    c = x.Width.CompareTo(y.Width);
                }

                return c;
            }
        }

        /// <summary>
        /// Returns icon of the given or close to given size.
        /// </summary>
        /// <returns>Icon of the required size.</returns>
        public C1Icon GetNextAvailableIcon(Size size)
        {
            // An empty set returns null rather than throwing.
            if (Count == 0)
            {
                return null;
            }

            if (Contains(size))
            {
                return this[size];
            }

            // Copies the keys out so sorting leaves the collection untouched.
            List<Size> sizes = new List<Size>(Dictionary.Keys);
            sizes.Sort(new IconSet.SizeComparer());
            // Starts from the largest size and walks down, keeping the last size taller than the
            // request, giving the smallest taller size. With sizes 16, 24, 32 and a request for
            // 20, the result is 24. If nothing is taller, the largest is returned.
            var resultSize = sizes[Count - 1];
            for (int i = Count - 2; i >= 0; i--)
            {
                var s = sizes[i];
                // Only height is compared; width does not affect the choice.
                if (s.Height > size.Height)
                {
                    resultSize = s;
                }
            }

            return this[resultSize];
        }

        /// <summary>
        /// The key is the icon's own Size. Changing Size after adding the icon does not re-key it
        /// in the dictionary.
        /// </summary>
        protected override Size GetKeyForItem(C1Icon item)
        {
            return item.Size;
        }

        protected override void InsertItem(int index, C1Icon item)
        {
            // Empty sizes are rejected because the size is the lookup key.
            if (item.Size.IsEmpty)
            {
                throw new System.ArgumentException("Icon size should be set before adding to collection.", "C1Icon.Size");
            }

            // Duplicate sizes throw here with a clear message, before the base class would reject
            // the duplicate key.
            if (this.Contains(GetKeyForItem(item)))
            {
                throw new System.ArgumentException("Icon of this size already exists in collection.", "C1Icon.Size");
            }
            
            base.InsertItem(index, item);
            // Raised after insertion so handlers see the new item already in place.
            this.OnCollectionChanged(NotifyCollectionChangedAction.Add, index, item);
        }

        protected override void RemoveItem(int index)
        {
            // The item is captured before removal so the Remove event can report it.
            var item = this.Items[index];
            base.RemoveItem(index);
            this.OnCollectionChanged(NotifyCollectionChangedAction.Remove, index, item);
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            // Clear reports a Reset with no items, as the Reset constructor requires.
            this.OnCollectionChanged(NotifyCollectionChangedAction.Reset, -1, null);
        }

        /// <summary>
        /// Occurs when icon collection is modified.
        /// </summary>
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        protected virtual void OnCollectionChanged(NotifyCollectionChangedAction action, int index, C1Icon item)
        {
            if (CollectionChanged != null)
            {
                NotifyCollectionChangedEventArgs args = null;
                if (action == NotifyCollectionChangedAction.Add || action == NotifyCollectionChangedAction.Remove)
                {
                    args = new NotifyCollectionChangedEventArgs(action, item, index);
                }
                else
                {
                    args = new NotifyCollectionChangedEventArgs(action);
                }

                // Handlers run synchronously on the calling thread.
                CollectionChanged(this, args);
            }
        }

        /// <summary>
        /// Writes the icon set as an XML object.
        /// </summary>
        /// <param name="writer">The System.Xml.XmlWriter to write to.</param>
        public void WriteXml(System.Xml.XmlWriter writer, string postfix = "")
        {
            // An empty set writes nothing at all, not even an empty element.
            if (Count == 0)
            {
                return;
            }

            // The postfix lets one writer hold several sets under distinct element names; ReadXml
            // does not check the element name.
            writer.WriteStartElement("iconSet" + postfix);
            foreach (C1Icon icon in this)
            {
                icon.WriteXml(writer);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Read the icon set from XML node.
        /// </summary>
        /// <param name="node">The System.Xml.XmlNode that represents icon set to read from.</param>
        public void ReadXml(System.Xml.XmlNode node)
        {
            foreach (System.Xml.XmlNode iconNode in node.ChildNodes)
            {
                // Skips whitespace, comments and other non-element nodes.
                if (iconNode.NodeType != System.Xml.XmlNodeType.Element)
                {
                    continue;
                }

                C1Icon icon = null;
                switch (iconNode.Name)
                {
                    case "bitmapIcon":
                        icon = new C1BitmapIcon();
                        break;
                    case "fontIcon":
                        icon = new C1FontIcon();
                        break;
                    case "pathIcon":
                        icon = new C1PathIcon();
                        break;
                    case "polygonIcon":
                        icon = new C1PolygonIcon();
                        break;
                    case "compositeIcon":
                        icon = new C1CompositeIcon();
                        break;
                }
                if (icon != null)
                {
                    icon.ReadXml(iconNode);
                    // An icon of the same size already present is replaced, so the last one read
                    // for a size wins and Add does not throw.
                    if (this.Contains(icon.Size))
                    {
                        this.Remove(icon.Size);
                    }

                    this.Add(icon);
                }
            }
        }

        /// <summary>
        /// Replicates the current icon set object.
        /// </summary>
        /// <returns>A new icon set object that is a copy of this instance.</returns>
        public object Clone()
        {
            IconSet set = new IconSet();
            foreach (var icon in this.Items)
            {
                // Icons are deep-cloned and added through Add, so the size checks run again and
                // events fire on the new set.
                set.Add(icon.Clone() as C1Icon);
            }

            return set;
        }

        /// <overload>
        /// Determines whether two instances are equal.
        /// </overload>
        /// <summary>
        /// Determines whether the specified <see cref="object"/> is equal to the current instance.
        /// </summary>
        /// <param name="obj">The <see cref="object"/> to compare with the current instance.</param>
        /// <returns><b>true</b> if the specified <see cref="object"/> is equal to the current instance; otherwise, <b>false</b>.</returns>
        public override bool Equals(object obj)
        {
            IconSet o = obj as IconSet;
            int icons = this.Items.Count;
            // Compares icons by position, so sets holding equal icons in a different order are not
            // equal.
            bool result = (o != null && icons == o.Items.Count);
            if (result)
            {
                for (int i = 0; i < icons; i++)
                {
                    if (!this.Items[i].Equals(o.Items[i]))
                    {
                        return false;
                    }
                }
            }

            return result;
        }
        
        /// <summary>
        /// Gets a hash code for the current instance.
        /// </summary>
        /// <returns>A hash code for the current <see cref="IconSet"/>.</returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
