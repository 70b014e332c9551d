/*
 * Writes a control to an XML node and reads it back, each method returning a bool.
 */
using System.Xml;

namespace GrapeCity.QuaveRen.Controls.Design {
    public interface IPersistControl {
        bool WriteXml(XmlElement controlNode);
        bool ReadXml(XmlNode controlNode);
    }
}
