/*
 * Converts a TabStrip between its RDL XML element and the object model, passing the Slider and
 * NavigationItem child elements to their own surrogates. OnRead consumes reader nodes until the
 * closing TabStrip tag. OnWrite emits a TabStrip element containing whichever children are set.
 */
using System;
using System.Linq;
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.ReportObjectModel.Rdl.Persistence;
using GrapeCity.QuaveRen.ReportObjectModel.Rdl.Surrogates;

namespace GrapeCity.QuaveRen.ReportsCore.ReportObjectModel.Rdl.Surrogates
{
	internal sealed class TabStripSurrogate : SurrogateBase
	{
		public TabStripSurrogate(Manager manager)
			: base(manager)
		{
		}

		public override string ElementName => "TabStrip";

		public override Type ObjectType => typeof(TabStrip);

		protected override object OnRead(ManagedXmlReader reader)
		{
			Manager.RegisterVerbose("Begin TabStrip surrogate OnRead");
			var tabStrip = new TabStrip();
			var done = false;
			var skipped = false;

			// After Skip() the reader already sits on the following node, so the skipped flag
			// bypasses Read() once to avoid losing that node.
			while (!done && (skipped || reader.Read()))
			{
				skipped = false;
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						switch(reader.LocalName)
						{
							case "Slider":
								tabStrip.Slider = ReadUsingSurrogate<Slider>(reader.LocalName, reader);
								break;
							case "NavigationItem":
								tabStrip.NavigationItem = ReadUsingSurrogate<NavigationItem>(reader.LocalName, reader);
								break;
							default:
								Manager.RegisterWarning("Unexpected node for TabStrip: {0},", reader.LocalName);
								reader.Skip();
								skipped = true;
								break;
						}
						break;
					case XmlNodeType.EndElement:
						// Only the TabStrip end tag stops the loop; any other end tag falls
						// through.
						if (reader.LocalName == ElementName)
						{
							done = true;
						}
						break;
				}
			}

			Manager.RegisterVerbose("End TabStrip surrogate OnRead");
			return tabStrip;
		}

		protected override void OnWrite(object tabStripObject, XmlWriter writer)
		{
			Manager.RegisterVerbose("Begin TabStrip surrogate OnWrite");
			var tabStrip = tabStripObject as TabStrip;
			// A null or non-TabStrip argument writes nothing, not even an empty element.
			if (tabStrip == null)
			{
				Manager.RegisterVerbose("TabStrip object passing in is null.");
				return;
			}

			writer.WriteStartElement("TabStrip");

			// Unset children are omitted, so reading this output back leaves those properties
			// unset.
			if (tabStrip.NavigationItem != null)
				WriteUsingSurrogate(tabStrip.NavigationItem, "NavigationItem", writer);
			if (tabStrip.Slider != null)
				WriteUsingSurrogate(tabStrip.Slider, "Slider", writer);

			writer.WriteEndElement();
			Manager.RegisterVerbose("End TabStrip surrogate OnWrite");
		}	
	}
}
