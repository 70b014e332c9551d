/*
 * A registry that maps XML element names and report item types to the surrogate objects that read
 * and write them. Surrogates are registered through SetSurrogate and looked up either by element
 * name plus namespace or by report item type. A failed lookup registers an error with the owning
 * Manager and returns null.
 */
using System;
using System.Collections;

using GrapeCity.QuaveRen.ReportObjectModel.Rdl.Persistence;
using ARPageReportModel = GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.ReportObjectModel.Rdl.Surrogates
{
    internal sealed class SurrogateFactory
    {
        /// <summary>
        /// Keyed by namespace + "/" + element name. Each surrogate appears twice, once under its
        /// own namespace and once under an empty namespace.
        /// </summary>
        private readonly Hashtable _elementToSurrogateMap;
        /// <summary>
        /// Keyed by exact Type, so looking up a report item's runtime type does not find a
        /// surrogate registered for a base type.
        /// </summary>
        private readonly Hashtable _reportItemToSurrogateMap = new Hashtable();
        private readonly Manager _owner;

        public SurrogateFactory(Manager owner)
        {
            if (owner == null)
                throw new ArgumentNullException("owner");

            _owner = owner;
            _elementToSurrogateMap = new Hashtable();
        }

        public SurrogateBase GetSurrogate(string xmlElementName, string xmlNamespaceURI)
        {
            // For example, element Subreport in namespace ns gives the key "ns/Subreport". If that
            // is absent, the fallback key "/Subreport" matches whichever surrogate last registered
            // that name under any namespace.
            string key = CreateSurrogateXmlKey(xmlElementName, xmlNamespaceURI);
            SurrogateBase surrogate = _elementToSurrogateMap[key] as SurrogateBase;
            if (surrogate == null)
            {
                key = CreateSurrogateXmlKey(xmlElementName, "");
                surrogate = _elementToSurrogateMap[key] as SurrogateBase;
                if (surrogate == null)
                {
                    _owner.RegisterError("No surrogate found for element [{0}:{1}].", xmlNamespaceURI, xmlElementName);
                }
            }
            return surrogate;
        }

        private string GenericKey(string xmlNameSpaceURI)
        {
            return CreateSurrogateXmlKey("", xmlNameSpaceURI);
        }

        public SurrogateBase GetSurrogate(ARPageReportModel.ReportItem reportItem)
        {
            if (reportItem == null)
            {
                _owner.RegisterError("Invalid report item");
                return null;
            }
            return GetSurrogate(reportItem.GetType());
        }

        public SurrogateBase GetSurrogate(Type type)
        {
            SurrogateBase surrogate = _reportItemToSurrogateMap[type] as SurrogateBase;

            if (surrogate == null)
            {
                _owner.RegisterError("No surrogate found for [{0}].", type);
            }
            return surrogate;
        }

        public void SetSurrogate(SurrogateBase surrogate)
        {
            SetSurrogate(surrogate, surrogate.ElementName, surrogate.NamespaceURI);
        }

        public void SetSurrogate(SurrogateBase surrogate, string name, string ns)
        {
            // Later registrations overwrite earlier ones under both keys, while the type map below
            // keeps the first surrogate registered for each type.
            _elementToSurrogateMap[CreateSurrogateXmlKey(name, ns)] = surrogate;

            _elementToSurrogateMap[CreateSurrogateXmlKey(name, "")] = surrogate;

            if (!_reportItemToSurrogateMap.ContainsKey(surrogate.ObjectType))
            {
                _reportItemToSurrogateMap.Add(surrogate.ObjectType, surrogate);
            }
        }



        private static string CreateSurrogateXmlKey(string xmlElementName, string xmlNamespaceURI)
        {
            return xmlNamespaceURI + "/" + xmlElementName;
        }
    }
}
