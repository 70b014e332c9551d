/*
 * Registry that finds the surrogate for an XML element when reading and for a model object's type
 * when writing. SetSurrogate fills both maps at once, and a lookup returns null when nothing
 * matches.
 */
using System;
using System.Collections;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Persistence;

namespace GrapeCity.QuaveRen.Rdl.Surrogates
{
    internal sealed class SurrogateFactory
    {
        #region Fields

        /// <summary>
        /// Keyed by namespace + "/" + element name; each surrogate is stored twice, once with its
        /// namespace and once with an empty one, so a lookup can fall back to the bare name.
        /// </summary>
        private readonly Hashtable _elementToSurrogateMap;

        private readonly Manager _owner;

        /// <summary>
        /// Keyed by exact type; only the first surrogate registered for a type is kept.
        /// </summary>
        private readonly Hashtable _reportItemToSurrogateMap = new Hashtable();

        #endregion

        #region Constructors

        public SurrogateFactory(Manager owner)
        {
            if (owner == null)
            {
                throw new ArgumentNullException(nameof(owner));
            }
            _owner = owner;
            _elementToSurrogateMap = new Hashtable();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Tries the exact namespace first and then the empty one: for "Slider" in namespace
        /// "urn:a" the keys are "urn:a/Slider" and then "/Slider", so an element from an
        /// unregistered namespace still matches by its name.
        /// </summary>
        public SurrogateBase GetSurrogate(string xmlElementName, string xmlNamespaceURI)
        {
            var key = CreateSurrogateXmlKey(xmlElementName, xmlNamespaceURI);
            var surrogate = _elementToSurrogateMap[key] as SurrogateBase;
            if (surrogate == null)
            {
                key = CreateSurrogateXmlKey(xmlElementName, "");
                surrogate = _elementToSurrogateMap[key] as SurrogateBase;
            }
            return surrogate;
        }

        public SurrogateBase GetSurrogate(ReportItem reportItem)
        {
            if (reportItem == null)
            {
                return null;
            }
            
            // Matching uses the exact runtime type, so a subclass with no registration of its own
            // gets null rather than its base class's surrogate.
            return GetSurrogate(reportItem.GetType());
        }

        public SurrogateBase GetSurrogate(Type type)
        {
            return _reportItemToSurrogateMap[type] as SurrogateBase;
        }

        public void SetSurrogate(SurrogateBase surrogate)
        {
            SetSurrogate(surrogate, surrogate.ElementName, surrogate.NamespaceURI);
        }

        public void SetSurrogate(SurrogateBase surrogate, string name, string ns)
        {
            // Later registrations overwrite element keys, so the last surrogate for a name wins,
            // while the type map keeps the first.
            _elementToSurrogateMap[CreateSurrogateXmlKey(name, ns)] = surrogate;
            _elementToSurrogateMap[CreateSurrogateXmlKey(name, "")] = surrogate;

            if (_reportItemToSurrogateMap.ContainsKey(surrogate.ObjectType))
            {
                return;
            }
            _reportItemToSurrogateMap.Add(surrogate.ObjectType, surrogate);
        }

        #endregion

        #region Private Methods

        private static string CreateSurrogateXmlKey(string xmlElementName, string xmlNamespaceURI)
        {
            return xmlNamespaceURI + "/" + xmlElementName;
        }

        #endregion
    }
}
