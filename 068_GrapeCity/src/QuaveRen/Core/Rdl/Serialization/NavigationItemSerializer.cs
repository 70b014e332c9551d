using System.Xml;
using GrapeCity.QuaveRen;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	/// <summary>
	/// Holds methods and properties to support serializing and
	/// deserializing objects of type <see cref="GrapeCity.QuaveRen.PageReportModel.NavigationItem"/>
	/// </summary>
	internal sealed class NavigationItemSerializer : ReportElementSerializer<NavigationItem>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="NavigationItemSerializer"/> class.
		/// </summary>
		/// <param name="manager">
		/// The <see cref="SerializationContext"/> object that manages serialization and deserialization.
		/// </param>
		public NavigationItemSerializer(SerializationContext manager)
			: base(manager, "NavigationItem")
		{
		}

		/// <summary>
		/// Reads and deserializes an object of type <see cref="NavigationItem"/>.
		/// </summary>
		/// <param name="reader">
		/// The <see cref="NamespaceMappingXmlReader"/> object that contains the RDL definition.
		/// </param>
		/// <param name="navigationItem">
		/// An instance of <see cref="NavigationItem"/>
		/// to hold the deserialized state.
		/// </param>
		protected override void ReadItemContent2(NamespaceMappingXmlReader reader, NavigationItem navigationItem)
		{
			// Each child element is handed to this callback. Returning false for a name means this
			// method does not handle it, and the base reader deals with it.
			ReadAttributesAndChildren(reader, navigationItem, (item, r, surr) =>
			{
				switch (r.LocalName)
				{
					case "ReportItem":
						ReportItem ri = surr.ReadSurrogateNamed<ReportItem>(r.LocalName, r);

						// A null result means the nested report item could not be read. The error
						// is recorded and any item already assigned is left as it is, so reading
						// goes on after a bad child.
						if (ri == null)
						{
							surr.Manager2.RegisterError("ReportItem deserialization failed for element: [{0}].", surr.NamespaceURI + ":" + r.LocalName);
						}
						else
						{
							item.ReportItem = ri;
						}

						break;
					case "ReportItemReference":
						// The reference is kept as raw text and is not resolved against other
						// items while reading.
						item.ReportItemReference = r.ReadString();
						break;
					default:
						return false;
				}

				return true;
			});
		}

		/// <summary>
		/// Serializes an instance of <see cref="NavigationItem"/>.
		/// </summary>
		/// <param name="writer">
		/// The <see cref="XmlWriter"/> used to write the RDL file.
		/// </param>
		/// <param name="navigationItem">
		/// The <see cref="NavigationItem"/> object to be serialized.
		/// </param>
		protected override void WriteItemContent2(XmlWriter writer, NavigationItem navigationItem)
		{
			WriteNode<NavigationItem>(writer, "NavigationItem", navigationItem, (w, item, surr) =>
			{
				if (null != item.ReportItem)
				{
					// If no surrogate is registered for the runtime type of the item, nothing is
					// written for it, so that item does not survive a save.
					var si = surr.Manager2.Surrogates.GetSurrogate(item.ReportItem);

					if (null != si)
					{
						si.Write(item.ReportItem, w);
					}
				}

				// This element is always written, even when the reference is null or empty.
				w.WriteElementString("ReportItemReference", item.ReportItemReference);
			});
		}
	}
}
