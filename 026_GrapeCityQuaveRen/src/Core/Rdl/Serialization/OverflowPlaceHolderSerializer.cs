/*
 * Reads and writes an OverflowPlaceHolder element: a named region with Height, Left, Top, Width,
 * an OverflowName and an optional LayerName in the RDL extension namespace under the dd prefix.
 * Reading checks for the extension namespace before the main switch, and the Name attribute is set
 * in a second lambda passed to alqa. Writing leaves out sizes that are undefined or invalid, Left
 * and Top offsets of zero, and the default layer, so only values that are set appear.
 */
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.PageReportModel;
using System;
using System.Xml;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	/// <summary>
	/// XML serialization extensions for OverflowPlaceHolder
	/// </summary>
	internal sealed class OverflowPlaceHolderSerializer : ElementSurrogate<GrapeCity.QuaveRen.PageReportModel.OverflowPlaceHolder>
	{

		public OverflowPlaceHolderSerializer(RdlManager manager) : base(manager, "OverflowPlaceHolder") { }

		protected override void ReadContent(ReportXmlReader reader, GrapeCity.QuaveRen.PageReportModel.OverflowPlaceHolder element)
		{
			alqa(reader, element,
				(OverflowPlaceHolder region, ReportXmlReader r, ElementSurrogate<OverflowPlaceHolder> surr) =>
				{
					// Extension-namespace elements never reach the switch below. An extension
					// element that happens to be named Height or Width is therefore not read as a
					// size, and every extension element other than LayerName returns false.
					if (surr.Manager.IsDDRdlExtensionNamespace(r.NamespaceURI))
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
							region.Height = alpy(r, 0, 160);
							break;
						case "Left":
							region.Left = alpy(r, 0, 160);
							break;
						case "Top":
							region.Top = alpy(r, 0, 160);
							break;
						case "Width":
							region.Width = alpy(r, 0, 160);
							break;
						case "OverflowName":
							region.OverflowName = r.ReadString();
							break;
						default:
							return false;
					}

					return true;
				},
				(region, r) =>
				{
					// Name is an attribute rather than a child element, so it is read in this
					// separate lambda instead of the switch.
					region.Name = r.GetAttribute("Name");
				});
		}

		protected override void __n1add800a5124b47273590edf(XmlWriter writer, GrapeCity.QuaveRen.PageReportModel.OverflowPlaceHolder region)
		{
			writer.WriteStartElement(ElementName);
			writer.WriteAttributeString("Name", region.Name);

			if (!region.Height.IsUndefined && region.Height.IsValid) writer.WriteElementString("Height", region.Height);
			// Left and Top are skipped when they convert to zero twips, so a placeholder at the
			// origin writes no offsets. Height and Width have no zero check and are written
			// whenever they are defined and valid.
			if (!region.Left.IsUndefined && region.Left.IsValid && !region.Left.ToTwips().Equals(0)) writer.WriteElementString("Left", region.Left);
			if (!region.Top.IsUndefined && region.Top.IsValid && !region.Top.ToTwips().Equals(0)) writer.WriteElementString("Top", region.Top);
			if (!region.Width.IsUndefined && region.Width.IsValid) writer.WriteElementString("Width", region.Width);
			if (!string.IsNullOrEmpty(region.OverflowName)) writer.WriteElementString("OverflowName", region.OverflowName);

			// LayerName is left out when it is empty or equals "default" in any letter case, such
			// as "Default" or "DEFAULT". Any other layer is written as dd:LayerName in the
			// extension namespace, which is the only place the reader accepts it.
			if (!string.IsNullOrEmpty(region.LayerName) &&
				!string.Equals(region.LayerName, "default", StringComparison.InvariantCultureIgnoreCase))
			{
				writer.WriteElementString("dd", "LayerName", Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), region.LayerName);
			}

			writer.WriteEndElement();
		}
	}
}
