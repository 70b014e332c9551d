/*
 * Writes and reads IList instances item by item. A null item, or an item of any class other than
 * string, is written as an empty item element; for a non-null item its ref attribute carries the
 * name from AssignObjectName, so the object is identified by name rather than written in place.
 * Strings and value types go inline through SerializeObject. On read, an item element's ref is
 * added at once when coxsData.g accepts the id. Otherwise a null placeholder is added and an
 * action registered with AddAction fills that slot later. ListReadState and ListItemBinder carry
 * the list and the id into that action.
 */
using System;
using System.Xml;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;

class ListSerializer:ObjectSerializer
{
    /// <summary>
    /// Local name of by-reference item elements; it is combined with NamePrefix on write and with
    /// the document prefix cep on read, so both sides must use this same constant.
    /// </summary>
    public const string ItemElementName = "item";
    protected override void WriteMembers(object o, XmlWriter xmlwriter, NameScope coxsData, TypeDescriptorInfo t, AttributeHolder serializationContext)
    {
        if (t == null)
            t = TypeDescriptorInfo.GetCached(o.GetType());
        Type t2 = t.ComponentType;
        // A read-only list falls out of this branch without writing any items.
        if (typeof(IList).IsAssignableFrom(t2))
        {
            IList list = o as IList;
            if (!list.IsReadOnly)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    // String is excluded because it is a class that must still be written as a
                    // value; for example a list of 5, "a" and a class instance writes 5 and "a"
                    // inline and the instance as an item with a ref.
                    if (list[i] == null || !(list[i] is string) && list[i].GetType().IsClass)
                    {
                        // A null item is written as an item with no ref attribute.
                        xmlwriter.WriteStartElement(coxsData.Context.a(coxsData.NamePrefix, ItemElementName));
                        if (list[i] != null)
                        {
                            xmlwriter.WriteStartAttribute(coxsData.Context.a(coxsData.NamePrefix, SerializationConstants.RefAttribute));
                            xmlwriter.WriteValue(coxsData.AssignObjectName(list[i]));
                            xmlwriter.WriteEndAttribute();
                        }
                        xmlwriter.WriteEndElement();
                    }
                    else
                        SerializeObject(list[i], xmlwriter, coxsData, null, null);
                }
                return;
            }
        }
        else
            base.WriteMembers(o, xmlwriter, coxsData, t, serializationContext);
    }
    protected override void ReadMembers(object o, XmlReader xmlreader, DeserializationContext coxsData, AttributeHolder serializationContext)
    {
        // State shared with any deferred actions created below, so they can still reach the list
        // and the context after this method returns.
        ListReadState context = new ListReadState();
        context.Context = coxsData;

        Type t = o.GetType();
        if (typeof(IList).IsAssignableFrom(t))
        {
            context.Items = o as IList;
            if (!xmlreader.IsEmptyElement)
            {
                string n = xmlreader.Name;
                context.Context.j.a(xmlreader);
                // The loop runs until the end tag whose name matches this list's element, so
                // nested elements with their own end tags do not stop it early.
                while (xmlreader.NodeType != XmlNodeType.EndElement || xmlreader.Name != n)
                {
                    // The inner loop also stops on this list's end tag, so whitespace or comments
                    // before the closing tag end the read instead of running past it.
                    while (xmlreader.NodeType != XmlNodeType.Element && !(xmlreader.NodeType == XmlNodeType.EndElement && xmlreader.Name == n))
                        context.Context.j.a(xmlreader);
                    if (xmlreader.NodeType == XmlNodeType.EndElement)
                        break;

                    // Only elements named with the item name are treated as references; any other
                    // element is an inline value deserialized by its type name.
                    if (xmlreader.Name == context.Context.j.a(context.Context.cep, ItemElementName))
                    {
                        // A fresh binder per item gives each deferred closure its own ReferenceId;
                        // one shared binder would make every pending action use the last id read.
                        ListItemBinder context2 = new ListItemBinder();
                        context2.State = context;
                        context2.ReferenceId = xmlreader.GetAttribute(context2.State.Context.j.a(context2.State.Context.cep, SerializationConstants.RefAttribute));
                        // An item element without a ref attribute is how a null item was written,
                        // so null is added to keep positions aligned.
                        if (context2.ReferenceId == null)
                            context2.State.Items.Add(null);
                        else if (context2.State.Context.g(context2.ReferenceId))
                            context2.State.Items.Add(context2.State.Context.h(context2.ReferenceId));
                        else
                        {
                            // The slot index is taken before the placeholder is added; for example
                            // with two items already present, index is 2, null goes into slot 2,
                            // and the action later assigns Items[2].
                            int index = context2.State.Items.Count;
                            context2.State.Items.Add(null);
                            context2.State.Context.AddAction(new Action<object>(delegate(object o2) { context2.State.Items[index] = context2.State.Context.h(context2.ReferenceId); }));
                        }
                        context2.State.Context.j.a(xmlreader);
                    }
                    else
                        context.Items.Add(this.DeserializeObject(xmlreader, context.Context, null));
                }
            }
        }
        else
            base.ReadMembers(o, xmlreader, context.Context, serializationContext);
    }
    /// <summary>
    /// Holds the target list and the deserialization context for one ReadMembers call.
    /// </summary>
    class ListReadState
    {
        public DeserializationContext Context;
        public IList Items;
    }
    /// <summary>
    /// Per-item holder of the ref id, captured by the deferred action for that item.
    /// </summary>
    class ListItemBinder
    {
        public string ReferenceId;
        public ListSerializer.ListReadState State;
    }
}
