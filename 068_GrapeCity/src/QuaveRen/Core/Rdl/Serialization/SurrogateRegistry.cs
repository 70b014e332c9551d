/*
 * Maps XML element names and CLR object types to the serializers that handle them, for the
 * SerializationContext that owns the registry. SetSurrogate adds each serializer to two
 * Hashtables: one keyed by a "namespace/name" string and one keyed by the serializer's ObjectType.
 * Lookups by element name fall back to the empty-namespace key. A failed lookup records an error
 * on the owner and returns null, and does not throw.
 */
namespace GrapeCity.QuaveRen.Core.Rdl.Serialization {
    using System;
    using System.Collections;
    
    
    internal sealed class SurrogateRegistry {
        
        /// <summary>
        /// String keys built by GetKey, and each registration writes two of them.
        /// </summary>
        private readonly Hashtable elementSurrogates;
        
        private readonly SerializationContext owner;
        
        /// <summary>
        /// For each type, the first serializer registered for it stays, and a later one with the
        /// same ObjectType never replaces it.
        /// </summary>
        private readonly Hashtable typeSurrogates = new Hashtable();
        
        public SurrogateRegistry(SerializationContext owner) {
            if ((owner == null)) {
                throw new ArgumentNullException("owner");
            }
            this.owner = owner;
            this.elementSurrogates = new Hashtable();
        }
        
        private static string GetKey(string xmlElementName, string xmlNamespaceURI) {
            // For example, namespace "ns" and name "Line" give "ns/Line", and an empty namespace
            // gives "/Line".
            return (xmlNamespaceURI + ("/" + xmlElementName));
        }
        
        public ElementSerializerBase GetSurrogate(string xmlElementName, string xmlNamespaceURI) {
            this.owner.RegisterVerbose((("Finding " + xmlElementName) + " Surrogate"));
            string key = SurrogateRegistry.GetKey(xmlElementName, xmlNamespaceURI);
            // A Hashtable indexer returns null for a missing key, so both a missing entry and a
            // non-serializer value end up as null here.
            ElementSerializerBase result = this.elementSurrogates[key] as ElementSerializerBase;
            if ((result == null)) {
                // Every registration also fills the empty-namespace key, so this fallback finds
                // the serializer registered last under that name in any namespace.
                key = SurrogateRegistry.GetKey(xmlElementName, "");
                result = this.elementSurrogates[key] as ElementSerializerBase;
            }
            if ((result == null)) {
                // The error goes to the owner, but null is still returned, so callers must check
                // the result.
                this.owner.RegisterError("No surrogate found for element [{0}:{1}].", xmlNamespaceURI, xmlElementName);
            }
            return result;
        }
        
        public ElementSerializerBase GetSurrogate(GrapeCity.QuaveRen.PageReportModel.ReportItem reportItem) {
            GrapeCity.QuaveRen.PageReportModel.ReportItem item = reportItem;
            if ((item == null)) {
                this.owner.RegisterError("Invalid report item");
                return null;
            }
            // The lookup uses the exact runtime type, so a subclass of a registered type is not
            // found unless it was registered itself.
            return this.GetSurrogate(reportItem.GetType());
        }
        
        public ElementSerializerBase GetSurrogate(Type type) {
            this.owner.RegisterVerbose(("Finding surrogate for the " + type.FullName));
            ElementSerializerBase result = this.typeSurrogates[type] as ElementSerializerBase;
            if ((result == null)) {
                this.owner.RegisterError("No surrogate found for [{0}].", type);
            }
            return result;
        }
        
        public void SetSurrogate(ElementSerializerBase surrogate) {
            this.SetSurrogate(surrogate, surrogate.ElementName, surrogate.NamespaceURI);
        }
        
        public void SetSurrogate(ElementSerializerBase surrogate, string name, string ns) {
            this.elementSurrogates[SurrogateRegistry.GetKey(name, ns)] = surrogate;
            // Both keys are overwritten, so the latest registration wins for name lookups.
            this.elementSurrogates[SurrogateRegistry.GetKey(name, "")] = surrogate;
            // Hashtable.Add throws on a duplicate key, and this check avoids that.
            if (!this.typeSurrogates.ContainsKey(surrogate.ObjectType)) {
                this.typeSurrogates.Add(surrogate.ObjectType, surrogate);
            }
        }
    }
}
