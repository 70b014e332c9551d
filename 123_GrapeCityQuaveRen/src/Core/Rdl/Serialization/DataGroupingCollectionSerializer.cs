/*
 * Reads and writes a DataGroupings element, a recursive tree of DataGrouping entries. Each entry
 * can hold a grouping, sorting, custom properties, Static and Subtotal flags, container report
 * items and a nested DataGroupings. The nested DataGroupings is read and written by calling back
 * into the surrogate registered for DataGroupings, so this class handles each level of the tree.
 * Child structures go to surrogates looked up by element name through Manager2.
 */
using GrapeCity.QuaveRen.PageReportModel;
using System.Xml;
using System.Collections.Generic;
using System.Collections;
namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	internal class DataGroupingCollectionSerializer : ReportElementSerializer<DataGroupingCollection>
	{
		public DataGroupingCollectionSerializer(SerializationContext manager) : base(manager, "DataGroupings")
		{
		}
		/// <summary>
		/// IsAtOwnElement drives the loop over child nodes; only DataGrouping children become
		/// entries, and any other element is skipped with its subtree.
		/// </summary>
		protected override void ReadItemContent2(NamespaceMappingXmlReader reader, DataGroupingCollection instance)
		{
			while (IsAtOwnElement(reader))
			{
				if (reader.LocalName == "DataGrouping")
				{
					DataGrouping added = ReadDataGrouping(reader);
					if (added != null)
					{
						instance.Add(added);
					}
				}
				else
				{
					reader.Skip();
				}
			}
		}

		/// <summary>
		/// Returns a new DataGrouping for the element the reader is on and consumes it up to its
		/// end tag; an empty element gives a grouping with default values.
		/// </summary>
		private DataGrouping ReadDataGrouping(NamespaceMappingXmlReader reader)
		{
			DataGrouping nDG = new DataGrouping();

			if (reader.IsEmptyElement)
			{
				return nDG;
			}
			
			// skipped is set after Skip, which already leaves the reader on the following node, so
			// the loop handles that node without calling Read again.
			bool skipped = false;
			while (skipped || reader.Read())
			{
				skipped = false;
				string localName = reader.LocalName;
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						{
							switch (localName)
							{
								// Both spellings are read by the surrogate registered under the
								// element's own name. A non-empty grouping name also becomes the
								// Scope; for example, a grouping named G1 sets Scope to G1.
								case "Grouping": //RDL
								case "Group": //SL
									Grouping grouping = Manager2.Surrogates.GetSurrogate(reader.LocalName, Manager2.NamespaceUri).Read(reader) as Grouping;
									if (grouping != null)
									{
										nDG.Grouping = grouping;
										if (grouping != null && grouping.Name != null && grouping.Name.Length > 0)
										{
											nDG.Scope = grouping.Name;
										}
									}
									break;
								case "Sorting":
									var theSortList = Manager2.Surrogates.GetSurrogate(reader.LocalName, Manager2.NamespaceUri).Read(reader);
									// Only a SortByCollection result is used, and its items are
									// appended to the existing Sorting list.
									if (theSortList != null && theSortList is SortByCollection)
									{
										foreach (SortBy i in (GrapeCity.QuaveRen.PageReportModel.SortByCollection)(theSortList))
											nDG.Sorting.Add(i);
									}
									break;
								case "CustomProperties":
									RdlSerializer surrogate = Manager2.Surrogates.GetSurrogate(reader.LocalName, Manager2.NamespaceUri);

									if (surrogate != null)
									{
										// The return value of Read is ignored, so the collection
										// pushed onto Manager2.Context is how the read properties
										// reach nDG.
										Manager2.Context.Push(nDG.CustomProperties);
										surrogate.Read(reader);
									}
									break;
								case "DataGroupings":
									//inner recursion, read the DataGroupings inside this DataGrouping
									DataGroupingCollection dsCollection = Manager2.Surrogates.GetSurrogate(reader.LocalName, Manager2.NamespaceUri).Read(reader) as DataGroupingCollection;
									// Every grouping of the inner DataGroupings is kept.
									if (dsCollection != null && dsCollection.Count > 0)
									{
										nDG.DataGroupings.AddRange(dsCollection);
									}
									break;
								case "Container":
									//container, read into ReportItems
									reader.ReadToDescendant("ReportItems");
									// Nothing is pushed here; each item returned by the
									// ReportItems surrogate is cast to ReportItem and added.
									ICollection ric = Manager2.Surrogates.GetSurrogate("ReportItems", Manager2.NamespaceUri).Read(reader) as ICollection;
									if (ric != null)
									{
										foreach (object o in ric)
										{
											nDG.ReportItems.Add((ReportItem)o);
										}
									}
									break;
								case "Static":
									// Static and Subtotal are parsed by RdlReaderExtensions.Read,
									// which is given the current value.
									nDG.Static = RdlReaderExtensions.Read(reader, nDG.Static);
									break;
								case "Subtotal":
									nDG.Subtotal = RdlReaderExtensions.Read(reader, nDG.Subtotal);
									break;
								default:
									reader.Skip();
									skipped = true;
									break;
							}
						}
						break;
					//end of node, return the DataGrouping
					case XmlNodeType.EndElement:
						if ("DataGrouping" == localName)
						{
							//Exit condition
							return nDG;
						}
						break;
				}
			}
			return nDG;
		}

		/// <summary>
		/// A null or empty collection produces no element, so DataGroupings appears only when there
		/// is at least one grouping.
		/// </summary>
		protected override void WriteItemContent2(System.Xml.XmlWriter writer, DataGroupingCollection instance)
		{
			if (instance == null || instance.Count == 0) return;

			writer.WriteStartElement("DataGroupings", NamespaceURI);

			foreach (DataGrouping i in instance)
			{
				WriteDataGrouping(i, writer);
			}

			writer.WriteEndElement();

		}

		/// <summary>
		/// Element order: Static, Subtotal, Grouping, Sorting, CustomProperties, Container with
		/// ReportItems, nested DataGroupings. Static and Subtotal are written only when true, and
		/// the grouping is always written under the name Grouping, even if it was read from Group.
		/// </summary>
		private void WriteDataGrouping(DataGrouping scope, System.Xml.XmlWriter writer)
		{
			if (scope == null) return;
			writer.WriteStartElement("DataGrouping", NamespaceURI);

			if (scope.Static)
				writer.WriteElementString("Static", System.Xml.XmlConvert.ToString(scope.Static));

			if (scope.Subtotal)
				writer.WriteElementString("Subtotal", System.Xml.XmlConvert.ToString(scope.Subtotal));

			if (scope.Grouping != null)
				Manager2.Surrogates.GetSurrogate("Grouping", NamespaceURI).Write(scope.Grouping, writer);

			// Sorting goes to its surrogate whenever it is non-null, including when it is empty.
			if (scope.Sorting != null)
				Manager2.Surrogates.GetSurrogate("Sorting", NamespaceURI).Write(scope.Sorting, writer);

			if (scope.CustomProperties.Count > 0)
				Manager2.Surrogates.GetSurrogate("CustomProperties", Manager2.NamespaceUri).Write(scope.CustomProperties, writer);

			if (scope.ReportItems != null && scope.ReportItems.Count > 0)
			{
				RdlWriterExtensions.WriteDDStartElement (writer, "Container",Manager2);
				writer.WriteStartElement("ReportItems");
				foreach (ReportItem ri in scope.ReportItems)
				{
					RdlSerializer s2 = Manager2.Surrogates.GetSurrogate(ri);
					if (s2 != null)
					{
						s2.Write(ri, writer);
					}
				}
				writer.WriteEndElement();
				writer.WriteEndElement();
			}
			if (scope.DataGroupings != null && scope.DataGroupings.Count > 0)
			{
				// Nested groupings recurse through the DataGroupings surrogate, which writes its
				// own wrapper element.
				Manager2.Surrogates.GetSurrogate("DataGroupings", NamespaceURI).Write(scope.DataGroupings, writer);
			}
			writer.WriteEndElement();
		}
	}
}
