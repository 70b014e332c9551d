/*
 * Writes and reads IDictionary instances as a flat run of child elements, one per DictionaryEntry,
 * and passes every other type to the ObjectSerializer base members. On write, each entry goes to
 * SerializeToWriter. On read, each child element goes through DeserializeObject, is cast to
 * DictionaryEntry and is added under its key.
 */
using System;
using System.Xml;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;

class DictionarySerializer:ObjectSerializer
{
    protected override void WriteMembers(object o, XmlWriter xmlwriter, NameScope coxsData, TypeDescriptorInfo t, AttributeHolder serializationContext)
    {
        // When the caller passes no descriptor it is looked up from the runtime type; the
        // dictionary test below uses that descriptor's ComponentType.
        if (t == null)
            t = TypeDescriptorInfo.GetCached(o.GetType());
        Type t2 = t.ComponentType;
        if (typeof(IDictionary).IsAssignableFrom(t2))
        {
            foreach (DictionaryEntry entry in o as IDictionary)
                this.SerializeToWriter(entry, xmlwriter);
        }
        else
            base.WriteMembers(o, xmlwriter, coxsData, t, serializationContext);
    }
    protected override void ReadMembers(object o, XmlReader xmlreader, DeserializationContext coxsData, AttributeHolder serializationContext)
    {
        Type t = o.GetType();
        if (!typeof(IDictionary).IsAssignableFrom(t))
        {
            base.ReadMembers(o, xmlreader, coxsData, serializationContext);
            return;
        }

        string n = xmlreader.Name;
        // A self-closing element stands for an empty dictionary, so nothing is added and the
        // reader is left on it.
        if (xmlreader.IsEmptyElement)
            return;
        coxsData.j.a(xmlreader);
        while (xmlreader.NodeType != XmlNodeType.EndElement || xmlreader.Name != n)
        {
            while (xmlreader.NodeType != XmlNodeType.Element)
                coxsData.j.a(xmlreader);

            // The cast throws if a child does not deserialize to a DictionaryEntry, and a repeated
            // key makes Add throw on the standard dictionary types.
            DictionaryEntry entry = (DictionaryEntry)this.DeserializeObject(xmlreader, coxsData, serializationContext);
            (o as IDictionary).Add(entry.Key, entry.Value);
        }
    }
}
