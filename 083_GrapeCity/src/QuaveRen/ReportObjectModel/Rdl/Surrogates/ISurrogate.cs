/*
 * Reads an object's state from XML or writes it out, on an object passed in.
 */
using System.Xml;

namespace GrapeCity.QuaveRen.ReportObjectModel.Rdl.Surrogates
{
    internal interface ISurrogate
    {
        void Read(XmlReader reader, object obj);
        void Write(XmlWriter writer, object obj);
    }
}
