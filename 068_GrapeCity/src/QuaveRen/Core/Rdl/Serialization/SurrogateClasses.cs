/*
 * Serializes an RDL list to XML by wrapping its items in one named element and handing each item
 * to the serializer registered for its runtime type. ReportItemsSurrogate fixes that wrapper name
 * as ReportItems for lists of report items, and the generic base does the writing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    internal sealed class ReportItemsSurrogate : CollectionSurrogate<ReportItemCollection, ReportItem>
    {
        public ReportItemsSurrogate(SerializationContext manager)
            : base(manager)
        {
        }

        public override string ElementName
        {
            get { return "ReportItems"; }
        }
    }

    /// <summary>
    /// A surrogate class for the rdl collection.
    /// </summary>
    abstract class CollectionSurrogate<T0, T1> : ElementSerializerBase
        where T0 : class, IList<T1>, new()
        where T1 : class
    {
        // Public Constructors 
        protected CollectionSurrogate(SerializationContext manager)
            : base(manager)
        {
        }

        // Public Properties 
        /// <summary>
        /// Gets the type of object this surrogate serializes
        /// </summary>
        /// <value>type of object this surrogate serializes.</value>
        public override Type ObjectType
        {
            get { return typeof(T0); }
        }

        protected override void WriteCollectionItems(object itemsObject, XmlWriter writer)
        {
            SurrogateCore.RegisterVerbose("Begin Collection Surrogate OnWrite");

            T0 collection = (T0)itemsObject;
            // An empty list writes nothing at all, not even an empty wrapper element, so readers
            // see the element only when it has children.
            if (collection.Count == 0) return;

            writer.WriteStartElement(this.ElementName);

            foreach (object item in collection)
            {
                // serialize any abstract objects in the list
                Type itemType = item.GetType();
                // Lookup uses the item's runtime type, so a list typed as ReportItem still reaches
                // the serializer for each concrete subclass.
                ElementSerializerBase surrogate = SurrogateCore.Surrogates.GetSurrogate(itemType);

                if (surrogate == null)
                {
                    // A missing serializer only logs a warning. The item is dropped from the
                    // output and the remaining items are still written.
                    SurrogateCore.RegisterWarning("Surrogate not found for the item Type '{0}'.", itemType);
                    continue;
                }

                surrogate.Write(item, writer);
            }

            writer.WriteEndElement();

            SurrogateCore.RegisterVerbose("End Collection Surrogate OnWrite");
        }
    }
}
