/*
 * Maps XML element names and CLR types to the RdlSerializer that handles them. Each registration
 * is stored under its namespace-qualified key and under a bare key with an empty namespace, and
 * later registrations of a name replace earlier ones. Type lookup keeps the first serializer
 * registered for a type.
 */
using System.Collections;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    internal sealed class SurrogateRegistry
    {
        private readonly Hashtable surrogatesByName;
        private readonly SerializationContext          owner;
        private readonly Hashtable   surrogatesByType = new Hashtable();

        public SurrogateRegistry(SerializationContext owner)
        {
            if (owner == null)
            {
                throw new System.ArgumentNullException(nameof(owner));
            }

            this.owner = owner;
            surrogatesByName = new Hashtable();
        }

        public RdlSerializer GetSurrogate(string xmlElementName, string xmlNamespaceURI)
        {
            string key = MakeKey(
                xmlElementName,
                xmlNamespaceURI);
            // Example: element "Slider" in namespace "urn:x" tries "urn:x/Slider"; if absent,
            // "/Slider" returns whatever was last registered under that name in any namespace.
            RdlSerializer obj = surrogatesByName[key] as RdlSerializer;
            if (obj == null)
            {
                key = MakeKey(xmlElementName, "");
                obj = surrogatesByName[key] as RdlSerializer;
            }

            return obj;
        }

        public RdlSerializer GetSurrogate(ReportItem reportItem)
        {
            if (reportItem == null)
            {
                return null;
            }

            // The lookup uses the exact runtime type, so a subclass gets no serializer unless it
            // was registered itself.
            return GetSurrogate(reportItem.GetType());
        }

        public RdlSerializer GetSurrogate(System.Type type)
        {
            return surrogatesByType[type] as RdlSerializer;
        }

        public void SetSurrogate(RdlSerializer surrogate)
        {
            SetSurrogate(surrogate,
                surrogate.ElementName, surrogate.NamespaceURI);
        }

        public void SetSurrogate(RdlSerializer surrogate, string name, string ns)
        {
            surrogatesByName[MakeKey(name, ns)] = surrogate;
            surrogatesByName[MakeKey(name, "")] = surrogate;
            if (surrogatesByType.ContainsKey(surrogate.ObjectType))
            {
                return;
            }

            surrogatesByType.Add(surrogate.ObjectType,
                surrogate);
        }

        private static string MakeKey(string name, string ns)
        {
            // A null namespace concatenates as empty, giving the same key as "".
            return ns + "/" + name;
        }
    }
}
