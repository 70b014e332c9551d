/*
 * Serves as a generic base for surrogates that read and write a list of items as one wrapper
 * element. Reading reuses a list the caller left on top of the manager's context stack when it has
 * type T, and otherwise creates a new one. It then hands each child element to the surrogate
 * registered for that element's name and namespace, and keeps the results that come back as TI.
 * Writing emits the wrapper only for a non-empty list and hands each item to the surrogate
 * registered for its runtime type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using GrapeCity.QuaveRen.Rdl.Persistence;

namespace GrapeCity.QuaveRen.Rdl.Surrogates
{
    internal abstract class CollectionSurrogateBase<T, TI> : SurrogateBase
        where T : class, IList<TI>, new()
        where TI : class
    {
        /// <summary>
        /// Set only through the two-argument constructor; when true, the wrapper start tag is
        /// written with WriteDDStartElement instead of WriteStartElement.
        /// </summary>
        bool _isArNamespaceElement;

        protected CollectionSurrogateBase(Manager manager, bool isArNamespace) : this(manager)
        {
            this._isArNamespaceElement = isArNamespace;
        }

        protected CollectionSurrogateBase(Manager manager) : base(manager)
        {
        }

        public override Type ObjectType
        {
            get { return typeof(T); }
        }

        protected override object OnRead(ManagedXmlReader reader)
        {
            T collection;

            // Popping consumes the list the caller supplied, so items are appended to that
            // existing instance. The list must be pushed right before this read, or a new list is
            // created instead.
            if (Manager.Context.Count > 0 && Manager.Context.Peek() is T)
                collection = (T)Manager.Context.Pop();
            else
            {
                collection = new T();
            }

            // For an empty element such as <X/>, the list comes back unchanged, which is either
            // the popped list or a new empty one.
            if (reader.IsEmptyElement)
                return collection;

            while (reader.Read())
            {
                var localName = reader.LocalName;
                var ns = reader.NamespaceURI;
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        // A child element with no surrogate for its name and namespace is skipped
                        // together with its whole subtree.
                        var surrogate = Manager.Surrogates.GetSurrogate(localName, ns);
                        if (surrogate == null)
                        {
                            reader.Skip();
                            continue;
                        }

                        TI item;
                        // An item whose surrogate yields null, or an object that is not TI, is
                        // skipped rather than added.
                        if (!TryReadItem(reader, surrogate, out item))
                        {
                            reader.Skip();
                            continue;
                        }

                        collection.Add(item);
                        continue;
                    case XmlNodeType.EndElement:
                        // Only an end tag whose local name equals ElementName ends the read. End
                        // tags with other names, for example from item content, are passed over.
                        if (ElementName == localName)
                            return collection;
                        break;
                }
            }
            return collection;
        }

        protected virtual bool TryReadItem<TItem>(ManagedXmlReader reader, SurrogateBase surrogate, out TItem item)
            where TItem : class
        {
            item = surrogate.Read(reader) as TItem;
            if (item == null)
                return false;
            return true;
        }

        protected override void OnWrite(object itemsObject, XmlWriter writer)
        {
            T list = (T)itemsObject;
            // An empty list writes nothing, not even the wrapper, so a later read sees no element
            // for it.
            if (list.Count == 0)
                return;

            if (_isArNamespaceElement)
                writer.WriteDDStartElement(ElementName, Manager);
            else
                writer.WriteStartElement(ElementName);

            foreach (var item in list)
            {
                object obj = item;
                Type type = obj.GetType();
                SurrogateBase surrogate = Manager.Surrogates.GetSurrogate(type);
                // An item whose exact runtime type has no registered surrogate is left out of the
                // output.
                if (surrogate != null)
                    surrogate.Write(obj, writer);
            }
            writer.WriteEndElement();
        }
    }
}
