/*
 * Gives the entry points for building surrogates. Class starts a builder for type T under the
 * type's name or a given element name. Collection makes a surrogate for a list, which writes one
 * wrapper element and inside it writes each item through the surrogate the base class picks for
 * it.
 */
using System.Collections.Generic;
using System.Xml;
using GrapeCity.QuaveRen.Rdl.Persistence;

namespace GrapeCity.QuaveRen.Rdl.Surrogates.Common
{
    internal static class SurrogateBuilder
    {
        public static SurrogateBuilder<T> Class<T>(NamespaceUriIdentifier namespaceUriIdentifier) where T : new()
        {
            return new SurrogateBuilder<T>(typeof(T).Name, namespaceUriIdentifier);
        }

        public static SurrogateBuilder<T> Class<T>(string itemName, NamespaceUriIdentifier namespaceUriIdentifier) where T : new()
        {
            return new SurrogateBuilder<T>(itemName, namespaceUriIdentifier);
        }

        public static SurrogateBase Collection<T, TI>(Manager manager, string elementName, NamespaceUriIdentifier namespaceUriIdentifier) where T : class, IList<TI>, new() where TI : class
        {
            return new CollectionSurrogate<T, TI>(manager, elementName, namespaceUriIdentifier);
        }

        class CollectionSurrogate<T, TI> : CollectionSurrogateBase<T, TI> where T : class, IList<TI>, new() where TI : class
        {
            private readonly string _elementNamespace;

            public CollectionSurrogate(Manager manager, string elementName, NamespaceUriIdentifier namespaceUriIdentifier)
                : base(manager)
            {
                ElementName = elementName;
                // The namespace identifier is resolved to a URI once, when the surrogate is
                // created.
                _elementNamespace = manager.GetNamespaceUri(namespaceUriIdentifier);
            }

            public override string ElementName { get; }

            protected override void OnWrite(object itemsObject, XmlWriter writer)
            {
                var list = (T)itemsObject;
                // An empty list writes no wrapper element at all, not even an empty one.
                if (list.Count == 0)
                    return;

                // Uses the prefix already bound to the namespace in the writer's scope; if none is
                // bound, "dd" is used and declared with it.
                var prefix = writer.LookupPrefix(_elementNamespace) ?? "dd";
                writer.WriteStartElement(prefix, ElementName, _elementNamespace);
                // Items are written in list order.
                foreach (var element in list)
                {
                    object o = element;
                    WriteUsingSurrogate(o, writer);
                }
                writer.WriteEndElement();
            }
        }
    }
}
