/*
 * Reads and writes the DataGroupings element, turning its DataGrouping children into a
 * DataGroupingCollection and back again. OnRead walks the reader node by node and hands each
 * DataGrouping to ReadDataGrouping. ReadDataGrouping passes the Grouping, Sorting,
 * CustomProperties, ReportItems and nested DataGroupings elements to surrogates looked up from the
 * Manager's registry, so nested groupings recurse back through this class. Writing mirrors this:
 * OnWrite wraps the output of WriteDataGrouping for each item, and WriteDataGrouping emits the
 * children in a fixed order and recurses for subgroupings.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Collections;
using GrapeCity.QuaveRen.ReportObjectModel.Rdl.Persistence;

using ArConsts = GrapeCity.QuaveRen.Document.Section.ConstraintConsts;
using GrapeCity.QuaveRen.Editor.ComponentModel;
using GrapeCity.QuaveRen.Diagnostics;
using GrapeCity.QuaveRen.ReportObjectModel.Rdl;

namespace GrapeCity.QuaveRen.ReportObjectModel.Rdl.Surrogates
{
	internal class DataGroupingsSurrogate : SurrogateBase
	{
		public DataGroupingsSurrogate(GrapeCity.QuaveRen.ReportObjectModel.Rdl.Persistence.Manager manager) : base(manager) { }

		public override Type ObjectType { get { return typeof(GrapeCity.QuaveRen.PageReportModel.DataGroupingCollection); } }

		public override string ElementName { get { return "DataGroupings"; } }

protected override object OnRead(ManagedXmlReader reader)
		{
			GrapeCity.QuaveRen.PageReportModel.DataGroupingCollection dataGroupings = new GrapeCity.QuaveRen.PageReportModel.DataGroupingCollection();

			// The loop ends at the matching DataGroupings end tag. Whitespace, comments and other
			// non-element nodes are passed over, and unknown elements are skipped together with
			// their content.
			while (reader.Read())
			{
				if (reader.NodeType != XmlNodeType.Element)
				{
					if (reader.NodeType == XmlNodeType.EndElement && ElementName == reader.LocalName)
					{
						break;
					}
					continue;
				}

		    	switch (reader.LocalName)
				{
					case "DataGrouping":
					{
						// ReadDataGrouping stops on the DataGrouping end tag, so the next Read
						// here moves on to the following sibling.
						GrapeCity.QuaveRen.PageReportModel.DataGrouping group = ReadDataGrouping(reader);
						if (group != null)
							dataGroupings.Add(group);
						break;
					}
					default:
						reader.Skip();
						break;
				}
			}

			return dataGroupings;
		}

		private GrapeCity.QuaveRen.PageReportModel.DataGrouping ReadDataGrouping(ManagedXmlReader reader)
		{
			GrapeCity.QuaveRen.PageReportModel.DataGrouping dataGrouping = new GrapeCity.QuaveRen.PageReportModel.DataGrouping();

			// A self-closing DataGrouping has no children and no end tag, so reading on would run
			// into the parent's content; a grouping with default values is returned instead.
			if (reader.IsEmptyElement)
				return dataGrouping;

			// reader.Skip already leaves the reader on the node after the skipped element, and a
			// further Read would pass over that node; the flag makes the loop examine it first.
			bool skipped = false;
			while (skipped || reader.Read())
			{
				skipped = false;
				if (reader.NodeType != XmlNodeType.Element)
				{
					if (reader.NodeType == XmlNodeType.EndElement && "DataGrouping" == reader.LocalName)
					{
						break;
					}
					continue;
				}

				switch(reader.LocalName)
				{
					case "Grouping":
					case "Group":
                    {
                        // Both Grouping and Group go to the surrogate registered under that name.
                        // Only a named grouping sets Scope; for an unnamed one, Scope keeps its
                        // previous value.
                        GrapeCity.QuaveRen.PageReportModel.Grouping grouping = Manager.Surrogates.GetSurrogate(reader.LocalName, Manager.NamespaceUri).Read(reader) as GrapeCity.QuaveRen.PageReportModel.Grouping;
                        if (grouping != null)
                        {
                            dataGrouping.Grouping = grouping;
                            if (grouping != null && grouping.Name != null && grouping.Name.Length > 0)
                                dataGrouping.Scope = grouping.Name;
                        }

                        break;
                    }

                    case "Sorting":
					{
						object o = Manager.Surrogates.GetSurrogate(reader.LocalName, Manager.NamespaceUri).Read(reader);

						// Sort entries are appended to the existing Sorting collection rather than
						// replacing it, so two Sorting elements would combine their entries.
						if (o != null && o is GrapeCity.QuaveRen.PageReportModel.SortByCollection)
						{
							GrapeCity.QuaveRen.PageReportModel.SortByCollection sorting = (GrapeCity.QuaveRen.PageReportModel.SortByCollection)o;
							foreach (GrapeCity.QuaveRen.PageReportModel.SortBy sort in sorting)
								dataGrouping.Sorting.Add(sort);
						}

						break;
					}

					case "CustomProperties":
					{
						SurrogateBase surrogate = Manager.Surrogates.GetSurrogate(reader.LocalName, Manager.NamespaceUri);
						if (surrogate != null)
						{
							int count = Manager.Context.Count;
							// The CustomProperties surrogate finds its target on the Manager's
							// context stack, so the collection pushed here is the one it fills.
							Manager.Context.Push(dataGrouping.CustomProperties);
							surrogate.Read(reader);
						}

						break;
					}

				    case "DataGroupings":
				    {
				        GrapeCity.QuaveRen.PageReportModel.DataGroupingCollection groupings = Manager.Surrogates.GetSurrogate(reader.LocalName, Manager.NamespaceUri).Read(reader) as GrapeCity.QuaveRen.PageReportModel.DataGroupingCollection;

				        // Only the first nested grouping is kept. With three subgroupings, an
				        // error is registered, the first is added, and the other two are dropped.
				        if (groupings != null && groupings.Count > 0)
				        {
				            if (groupings.Count != 1)
				                Manager.RegisterError("Unexpected number of subgroupings.");
				            dataGrouping.DataGroupings.Add(groupings[0]);
				        }
				        break;
				    }

				    case "Container":
				    {
				        // The reader moves down to the ReportItems child before that surrogate
				        // reads, and each item it returns is added to this grouping's ReportItems.
				        reader.ReadToDescendant("ReportItems");
				        SurrogateBase reportItems = Manager.Surrogates.GetSurrogate("ReportItems", Manager.NamespaceUri);
				        ICollection reportItemsArray = reportItems.Read(reader) as ICollection;

				        if (reportItemsArray != null)
				{
					foreach (System.Object item in reportItemsArray)
					{
						// Report Item must be placeable in section.  This is a rdl1 abstraction that equates to
                        // being an expression container as well as a report item
                        DiagContext.ReportObjectModel.Assert(item is GrapeCity.QuaveRen.PageReportModel.ReportItem && item is GrapeCity.QuaveRen.PageReportModel.IExpressionContainer, "Expected ReportItem+IExpressionContainer");
				        dataGrouping.ReportItems.Add((GrapeCity.QuaveRen.PageReportModel.ReportItem)item);
					}
				}
				        break;
				    }  

                    case "Static":
				    {
				        try
				        {
				            // An invalid boolean text raises FormatException, which is reported
				            // with the line and position, and the property keeps its prior value;
				            // Subtotal below follows the same pattern.
				            dataGrouping.Static = reader.ReadBool();
                        }
                        catch (FormatException)
                        {
                            SurrogateCommon.ProcessInvalidDataTypeError("Static", reader.LineNumber, reader.LinePosition);
                        }

						break;
					}

					case "Subtotal":
					{
                        try
				        {
				            dataGrouping.Subtotal = reader.ReadBool();
                        }
                        catch (FormatException) 
                        {
                            SurrogateCommon.ProcessInvalidDataTypeError("Subtotal", reader.LineNumber, reader.LinePosition);
                        }
						break;
					}
                    default:
                        reader.Skip();
                        skipped = true;
                        break;
				}
            }

			return dataGrouping;
		}

		protected override void OnWrite(object reportObject, XmlWriter writer)
		{
			// A null or empty collection writes nothing, so a missing DataGroupings element reads
			// back as absent.
			System.Collections.ICollection groups = reportObject as System.Collections.ICollection;
			if (groups == null || groups.Count == 0)
				return;

			writer.WriteStartElement("DataGroupings", NamespaceURI);
            // The foreach casts every item to DataGrouping, so the collection must hold only
            // DataGrouping objects.
            foreach (GrapeCity.QuaveRen.PageReportModel.DataGrouping group in groups)
				WriteDataGrouping(group, writer);
			writer.WriteEndElement();
		}

		private void WriteDataGrouping(GrapeCity.QuaveRen.PageReportModel.DataGrouping dataGrouping, XmlWriter writer)
		{
			if (dataGrouping == null)
				return;

			writer.WriteStartElement("DataGrouping", NamespaceURI);
			// Static and Subtotal are written only when true. When read back, a missing element
			// leaves the property at whatever a new DataGrouping holds.
			if(dataGrouping.Static)
				writer.WriteElementString("Static", XmlConvert.ToString(dataGrouping.Static));
			if(dataGrouping.Subtotal)
				writer.WriteElementString("Subtotal", XmlConvert.ToString(dataGrouping.Subtotal));

			if (dataGrouping.Grouping != null )
				Manager.Surrogates.GetSurrogate("Grouping", NamespaceURI).Write(dataGrouping.Grouping, writer);
			if (dataGrouping.Sorting != null)
				Manager.Surrogates.GetSurrogate("Sorting", NamespaceURI).Write(dataGrouping.Sorting, writer);
			if (dataGrouping.CustomProperties.Count > 0)
				Manager.Surrogates.GetSurrogate("CustomProperties", Manager.NamespaceUri).Write(dataGrouping.CustomProperties, writer);
			if (dataGrouping.ReportItems != null && dataGrouping.ReportItems.Count > 0)
			{
			    // Report items are wrapped in a Container element in the RDL extension namespace
			    // with prefix dd, with a ReportItems element inside. Each item is written by the
			    // surrogate chosen for its runtime type. An item with no surrogate is reported as
			    // an error and left out.
			    writer.WriteStartElement("dd", "Container", Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension));
			    writer.WriteStartElement("ReportItems");
                foreach (GrapeCity.QuaveRen.PageReportModel.ReportItem ri in dataGrouping.ReportItems)
                {
                    SurrogateBase surro = Manager.Surrogates.GetSurrogate(ri);
                    if (surro != null)
                        surro.Write(ri, writer);
                    else
                        Manager.RegisterError("Surrogate not available for Container ReportItem '{0}'.", ri.GetType().FullName);
                }
                writer.WriteEndElement();
                writer.WriteEndElement();
			}
			// Nested groupings are written last, through the DataGroupings surrogate, which leads
			// back into this class.
			if (dataGrouping.DataGroupings != null && dataGrouping.DataGroupings.Count > 0)
				Manager.Surrogates.GetSurrogate("DataGroupings", NamespaceURI).Write(dataGrouping.DataGroupings, writer);
			writer.WriteEndElement();
		}
		
	}
}
