using System;
using System.Xml;
using GrapeCity.QuaveRen;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	/// <summary>
	/// Holds methods and properties to support the serialization and deserialization
	/// of objects of type <see cref="OverflowPlaceHolder"/>.
	/// </summary>
	internal sealed class OverflowPlaceHolderSerializer : ReportElementSerializer<OverflowPlaceHolder>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="OverflowPlaceHolderSerializer"/> class.
		/// </summary>
		/// <param name="manager">
		/// The <see cref="SerializationContext"/> object that manages serialization and
		/// deserialization.
		/// </param>
		public OverflowPlaceHolderSerializer(SerializationContext manager)
			: base(manager, "OverflowPlaceHolder")
		{
		}

		/// <summary>
		/// Reads and deserializes an object of type <see cref="OverflowPlaceHolder"/>.
		/// </summary>
		/// <param name="reader">
		/// The <see cref="NamespaceMappingXmlReader"/> object that contains the RDL definition.
		/// </param>
		/// <param name="element">
		/// An instance of <see cref="OverflowPlaceHolder"/>
		/// to hold the deserialized state.
		/// </param>
		protected override void ReadItemContent2(NamespaceMappingXmlReader reader, OverflowPlaceHolder element)
		{
			ReadAttributesAndChildren(reader, element, (region, r, surr) =>
			{
				// Elements in the extension namespace are matched only by their own names. A
				// "Height" in that namespace therefore falls through to the default handling
				// instead of setting the size.
				if (surr.Manager2.IsDDRdlExtensionNamespace(r.NamespaceURI))
				{
					if (r.LocalName == "LayerName")
					{
						region.LayerName = r.ReadString();
						return true;
					}

					return false;
				}

				switch (r.LocalName)
				{
					case "Height":
						// All four size and position values are read through the same wvi call
						// with the same 0 and 160 arguments. Keep them in step if any one of them
						// changes.
						region.Height = ReadLength(r, 0, 160);
						return true;

					case "Left":
						region.Left = ReadLength(r, 0, 160);
						return true;

					case "Top":
						region.Top = ReadLength(r, 0, 160);
						return true;

					case "Width":
						region.Width = ReadLength(r, 0, 160);
						return true;

					case "OverflowName":
						region.OverflowName = r.ReadString();
						return true;

					default:
						return false;
				}
			}, (o, r) => o.Name = r.GetAttribute("Name"));
		}

		/// <summary>
		/// Serializes an object of type <see cref="OverflowPlaceHolder"/>.
		/// </summary>
		/// <param name="writer">
		/// The <see cref="XmlWriter"/> used to output the RDL file.
		/// </param>
		/// <param name="region">
		/// The placeholder to be serialized.
		/// </param>
		protected override void WriteItemContent2(XmlWriter writer, OverflowPlaceHolder region)
		{
			writer.WriteStartElement(ElementName);
			writer.WriteAttributeString("Name", region.Name);

			if (!region.Height.IsUndefined && region.Height.IsValid)
			{
				writer.WriteElementString("Height", (string)region.Height);
			}

			// A zero Left offset is left out when writing. Height and Width have no such check, so
			// a zero size is still written.
			if ((!region.Left.IsUndefined) && (region.Left.IsValid) && region.Left.ToTwips() != 0)
			{
				writer.WriteElementString("Left", (string)region.Left);
			}

			if ((!region.Top.IsUndefined) && (region.Top.IsValid) && region.Top.ToTwips() != 0)
			{
				writer.WriteElementString("Top", (string)region.Top);
			}

			if (!region.Width.IsUndefined && region.Width.IsValid)
			{
				writer.WriteElementString("Width", (string)region.Width);
			}

			if (!string.IsNullOrEmpty(region.OverflowName))
			{
				writer.WriteElementString("OverflowName", region.OverflowName);
			}

			// Layer names are compared without regard to case, so "Default" or "DEFAULT" is
			// treated as the implicit layer and not written. This keeps the extension element out
			// of layouts that never set a layer.
			if (!string.IsNullOrEmpty(region.LayerName) && !string.Equals(region.LayerName, "default", StringComparison.InvariantCultureIgnoreCase))
			{
				writer.WriteElementString("dd", "LayerName", Manager2.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), region.LayerName);
			}

			writer.WriteEndElement();
		}
	}
}
