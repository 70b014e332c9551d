using System;
using System.Collections;
using GrapeCity.QuaveRen.Core.Rdl;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	/// <summary>
	/// The <see cref="SurrogateRegistry"/> class is responsible for locating the correct surrogate object for
	/// the required types. This is the lookup registry for location surrogates to control the serialization of types.
	/// </summary>
	/// <remarks>
	/// The class is internal and used internally by the <see cref="RdlManager"/> and not exposed directly to users.
	/// </remarks>
	internal sealed class SurrogateRegistry
	{
		/// <summary>The collection of surrogates.</summary>
		private readonly Hashtable surrogates;

		/// <summary>Surrogates by returned object type.</summary>
		private readonly Hashtable objectTypeSurrogates = new Hashtable();

		/// <summary>The serialization owner.</summary>
		private readonly RdlManager owner;

		/// <summary>
		/// Initializes a new instance of the SurrogateRegistry class.
		/// </summary>
		/// <param name="owner">The serializer object that will use the surrogates to format the outputs.</param>
		public SurrogateRegistry(RdlManager owner)
		{
			if (owner == null)
			{
				throw new ArgumentNullException("owner");
			}

			this.owner = owner;

			// Make a new collection for the surrogates.
			surrogates = new Hashtable();
		}

		/// <summary>
		/// Get a surrogate for the XML element and namespace combination.
		/// </summary>
		/// <param name="xmlElementName">The XML element name to retrieve the surrogate for.</param>
		/// <param name="xmlNamespaceURI">The XML namespace URI to retrieve the surrogate for.</param>
		/// <returns>A surrogate object.</returns>
		/// <remarks>As surrogates are added to the system, the lookup order should only be the specific namespace followed
		/// by the default namespace (string.empty).</remarks>
		public ReportObjectSerializer GetSurrogate(string xmlElementName, string xmlNamespaceURI)
		{
			this.owner.RegisterVerbose("Finding " + xmlElementName + " Surrogate");

			// The exact namespace is tried first, then the empty default namespace, so an element
			// from an unregistered namespace still resolves through its plain name.
			string[] keys = { ComposeKey(xmlElementName, xmlNamespaceURI), ComposeKey(xmlElementName, "") };
			foreach (var key in keys)
			{
				if (surrogates[key] is ReportObjectSerializer result)
					return result;
			}

			// Couldn't get a hit with the default, so signal the error and NULL return objects.
			this.owner.RegisterError("No surrogate found for element [{0}:{1}].", xmlNamespaceURI, xmlElementName);

			return null;
		}

		/// <summary>
		/// Get a surrogate for the report item.
		/// </summary>
		/// <param name="reportItem"><see cref="GrapeCity.QuaveRen.PageReportModel.ReportItem"/></param>
		/// <returns>Surrogate for the report item</returns>
		public ReportObjectSerializer GetSurrogate(ReportItem reportItem)
		{
			if (reportItem == null)
			{
				this.owner.RegisterError("Invalid report item");
				return null;
			}
			return this.GetSurrogate(reportItem.GetType());
		}

		/// <summary>
		/// Get a surrogate for a certain type
		/// </summary>
		/// <param name="type">Type name</param>
		/// <returns>Surrogate instance</returns>
		public ReportObjectSerializer GetSurrogate(Type type)
		{
			this.owner.RegisterVerbose("Finding surrogate for the " + type.FullName);
			// Type lookup uses the exact runtime type, so a subclass without its own registration
			// finds nothing, even if its base type is registered.
			if (!(this.objectTypeSurrogates[type] is ReportObjectSerializer result))
			{
				this.owner.RegisterError("No surrogate found for [{0}].", type);
				return null;
			}
			return result;
		}

		/// <summary>
		/// Set a surrogate to handle a specific XML element/namespace combination.
		/// </summary>
		/// <param name="surrogate">The object to use as a surrogate for the named element/namespace.</param>
		public void SetSurrogate(ReportObjectSerializer surrogate)
		{
			this.SetSurrogate(surrogate, surrogate.ElementName, surrogate.NamespaceURI);
		}

		/// <summary>
		/// Set a surrogate to handle a specific XML element/namespace combination.
		/// </summary>
		/// <param name="surrogate">The object to use as a surrogate for the named element/namespace.</param>
		/// <param name="name">The XML element name to set the surrogate for.</param>
		/// <param name="ns">The XML namespace URI to set the surrogate for.</param>
		public void SetSurrogate(ReportObjectSerializer surrogate, string name, string ns)
		{
			// Each registration also writes the default-namespace key, so a later surrogate with
			// the same element name in any namespace replaces it as the fallback.
			surrogates[ComposeKey(name, ns)] = surrogate;
			surrogates[ComposeKey(name, "")] = surrogate;
			// Only the first surrogate registered for an object type is kept for type lookup;
			// later ones are still reachable by element name.
			if (this.objectTypeSurrogates.ContainsKey(surrogate.ObjectType)) return;
			this.objectTypeSurrogates.Add(surrogate.ObjectType, surrogate);
		}

		/// <summary>
		/// Returns a string representation for an XML element and NS combo.
		/// </summary>
		/// <param name="xmlElementName"></param>
		/// <param name="xmlNamespaceURI"></param>
		/// <returns></returns>
		private static string ComposeKey(string xmlElementName, string xmlNamespaceURI)
		{
			// The key is "namespace/element", so the default-namespace key for Style is "/Style".
			return xmlNamespaceURI + "/" + xmlElementName;
		}
	}

}
