/*
 * Reads and writes a report grouping between RDL XML and the Grouping model object. On read,
 * ReadContent passes ReadElement two callbacks: one takes the Name attribute, the other dispatches
 * each child on its namespace and local name. That child callback fills the grouping field by
 * field and hands nested parts such as Custom, Filters and PageBreak to other surrogates. On
 * write, WriteContent emits only values that differ from the manager's defaults, and IsRdl2008
 * decides the element names and which page-break form is written.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	/// <summary>
	/// The base receives "Grouping", but WriteContent writes the element as "Group" when IsRdl2008
	/// is set.
	/// </summary>
	internal sealed class GroupingSurrogate : ElementSurrogate<global::GrapeCity.QuaveRen.PageReportModel.Grouping>
	{
		public GroupingSurrogate(RdlManager manager) : base(manager, "Grouping")
		{
		}

		protected override void ReadContent(ReportXmlReader reader, global::GrapeCity.QuaveRen.PageReportModel.Grouping grouping)
		{
			this.ReadElement(reader, grouping, ReadGroupingChild, delegate (global::GrapeCity.QuaveRen.PageReportModel.Grouping g, ReportXmlReader r)
			{
				g.Name = r.GetAttribute("Name");
			});
		}

		/// <summary>
		/// Static child callback: returns true when it consumed and stored the current child
		/// element, and false for names it does not recognise. Children in the DD RDL extension
		/// namespace are matched only against NewSection and PrintFooterAtBottom, so an extension
		/// element that shares a standard element's name is not mapped.
		/// </summary>
		private static bool ReadGroupingChild(global::GrapeCity.QuaveRen.PageReportModel.Grouping grouping, ReportXmlReader reader, ElementSurrogate<global::GrapeCity.QuaveRen.PageReportModel.Grouping> surr)
		{
			var isExtension = surr.Manager.IsDDRdlExtensionNamespace(reader.NamespaceURI);
			if (isExtension == true)
			{
				var localName = reader.LocalName;
				switch (localName)
				{
				case "NewSection":
					var newSection = ReaderExtensions.Read(reader, grouping.NewSection);
					grouping.NewSection = newSection;
					return true;
				case "PrintFooterAtBottom":
					var printFooterAtBottom = ReaderExtensions.Read(reader, grouping.PrintFooterAtBottom);
					grouping.PrintFooterAtBottom = printFooterAtBottom;
					return true;
				default:
					return false;
				}
			}
			else
			{
				var localName = reader.LocalName;
				if (localName != null)
				{
					switch (localName)
					{
					case "Custom":
					{
						var custom = surr.ReadSurrogateByType<global::GrapeCity.QuaveRen.PageReportModel.Custom>(reader);
						grouping.Custom = custom;
						return true;
					}
					case "Filters":
					{
						var filters = surr.ReadSurrogate<IList<global::GrapeCity.QuaveRen.PageReportModel.Filter>>("Filters", reader);
						// The read filters are added into the grouping's existing Filters
						// collection rather than assigned over it.
						global::GrapeCity.QuaveRen.Rdl.Tools.CollectionExtensions.AddRange<IList<global::GrapeCity.QuaveRen.PageReportModel.Filter>, global::GrapeCity.QuaveRen.PageReportModel.Filter>(grouping.Filters, filters);
						return true;
					}
					case "GroupExpressions":
					{
						// The callback is static, so it reaches the instance helper by casting the
						// surrogate; the cast throws InvalidCastException if the callback is used
						// with any other surrogate type.
						var groupExpressions = ((GroupingSurrogate)surr).ReadGroupExpressions(reader);
						grouping.GroupExpressions.AddRange(groupExpressions);
						return true;
					}
					// Both spellings land in Label. WriteContent writes it back as
					// DocumentMapLabel for RDL 2008 and as Label otherwise, so either input form
					// comes out in the format being written.
					case "Label":
					case "DocumentMapLabel":
					{
						var label = ReadExpression(reader);
						grouping.Label = label;
						return true;
					}
					case "PageBreakAtEnd":
						var pageBreakAtEnd = ReaderExtensions.Read(reader, grouping.PageBreakAtEnd);
						grouping.PageBreakAtEnd = pageBreakAtEnd;
						return true;
					case "PageBreakAtStart":
						var pageBreakAtStart = ReaderExtensions.Read(reader, grouping.PageBreakAtStart);
						grouping.PageBreakAtStart = pageBreakAtStart;
						return true;
					case "Parent":
						var parent = ReadExpression(reader);
						grouping.Parent = parent;
						return true;
					case "DataElementName":
						grouping.DataElementName = reader.ReadString();
						return true;
					case "DataCollectionName":
						grouping.DataCollectionName = reader.ReadString();
						return true;
					case "DataElementOutput":
						grouping.DataElementOutput = ReaderExtensions.ReadEnum<global::GrapeCity.QuaveRen.PageReportModel.DataElementOutput>(reader, grouping.DataElementOutput, false);
						return true;
					case "DomainScope":
						grouping.DomainScope = reader.ReadString();
						return true;
					case "PageName":
						grouping.PageName = ExpressionInfo.Parse(reader.ReadString());
						return true;
					case "PageBreak":
						grouping.PageBreak = surr.ReadSurrogate<global::GrapeCity.QuaveRen.PageReportModel.PageBreak>("PageBreak", reader);
						return true;
					case "Variables":
						// ReadVariables is a lazy iterator, so the reader only moves while
						// AddRange enumerates it. The variables must be consumed here, before
						// returning true, or the Variables element would be left unread.
						grouping.Variables.AddRange(((GroupingSurrogate)surr).ReadVariables(reader));
						return true;
					default:
						return false;
					}
				}
				else
				{
					return false;
				}
			}
		}

		/// <summary>
		/// Parses each child element's text as an expression until the end tag whose local name
		/// matches the opening element. An empty element produces no EndElement node, so the
		/// IsEmptyElement check stops the loop from reading past it and an empty collection is
		/// returned.
		/// </summary>
		private ExpressionInfoCollection ReadGroupExpressions(ReportXmlReader reader)
		{
			this.Manager.RegisterVerbose("Begin ReadGroupExpressions");

			var groupExpressionsName = reader.LocalName;
			var list = new ExpressionInfoCollection();
			if (!reader.IsEmptyElement)
			{
				while (reader.Read())
				{
					if (reader.NodeType == XmlNodeType.Element)
					{
						list.Add(ExpressionInfo.Parse(reader.ReadString()));
					}
					else if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == groupExpressionsName)
					{
						break;
					}
				}
			}

			this.Manager.RegisterVerbose("End ReadGroupExpressions");
			return list;
		}

		/// <summary>
		/// Yields one Variable for each Variable child, reading its Name attribute and its Value
		/// and Writable children through ReadElement. Any other child is logged as a warning and
		/// skipped, so the loop continues with the next sibling.
		/// </summary>
		private IEnumerable<Variable> ReadVariables(ReportXmlReader reader)
		{
			var variablesName = reader.LocalName;
			while (this.HasChildElementBefore(reader, variablesName))
			{
				if ("Variable" == reader.LocalName)
				{
					Variable variable = this.ReadElement(reader, new Variable(), delegate (Variable v, ReportXmlReader r, ElementSurrogate<global::GrapeCity.QuaveRen.PageReportModel.Grouping> s)
					{
						var childName = r.LocalName;
						switch (childName)
						{
						case "Value":
						{
							var value = ReadExpression(r);
							v.Value = value;
							return true;
						}
						case "Writable":
							var writable = ReaderExtensions.Read(reader, v.Writable);
							v.Writable = writable;
							return true;
						default:
							return false;
						}
					}, delegate (Variable v, ReportXmlReader r)
					{
						v.Name = r.GetAttribute("Name");
					});
					yield return variable;
				}
				else
				{
					this.Manager.RegisterWarning("Unexpected node for Variables: {0},", reader.LocalName);
					reader.Skip();
				}
			}
		}

		protected override void WriteContent(XmlWriter writer, global::GrapeCity.QuaveRen.PageReportModel.Grouping grouping)
		{
			// A grouping without a name produces no element at all, so none of its expressions,
			// filters or extension settings are written.
			if (String.IsNullOrEmpty(grouping.Name))
			{
				return;
			}

			// RDL 2008 changes the output in three ways: the element is named Group, the label is
			// written as DocumentMapLabel, and page breaks go out as a PageBreak element instead
			// of PageBreakAtStart/PageBreakAtEnd.
			bool isRdl2008 = this.IsRdl2008;
			writer.WriteStartElement(isRdl2008 == true ? "Group" : "Grouping");
			{
				writer.WriteAttributeString("Name", grouping.Name);

				{
					global::GrapeCity.QuaveRen.PageReportModel.Custom custom = grouping.Custom;
					if ((custom) != (null))
					{
						// Nested parts are written by the surrogate the manager holds for that
						// name in this surrogate's namespace; if none is found, the part is left
						// out without a warning.
						var surr = this.Manager.Surrogates.GetSurrogate("Custom", this.NamespaceURI);
						if (surr != null)
						{
							surr.Write(custom, writer);
						}
					}
				}

				if (grouping.Filters != null && grouping.Filters.Count > 0)
				{
					var surr = this.Manager.Surrogates.GetSurrogate("Filters", this.NamespaceURI);
					if (surr != null)
					{
						surr.Write(grouping.Filters, writer);
					}
				}

				this.WriteGroupExpressions(grouping.GroupExpressions, writer);

				if ((grouping.Label) != (ExpressionInfo.EmptyString))
				{
					writer.WriteElementString(isRdl2008 == true ? "DocumentMapLabel" : "Label", (string)grouping.Label);
				}

				if ((grouping.PageBreakAtEnd) != (this.Manager.Defaults.PageBreakAtEndDefault) && (isRdl2008) == (false))
				{
					writer.WriteElementString("PageBreakAtEnd", XmlConvert.ToString(grouping.PageBreakAtEnd));
				}

				if ((grouping.PageBreakAtStart) != (this.Manager.Defaults.PageBreakAtStartDefault) && (isRdl2008) == (false))
				{
					writer.WriteElementString("PageBreakAtStart", XmlConvert.ToString(grouping.PageBreakAtStart));
				}

				if ((grouping.Parent) != (ExpressionInfo.EmptyString))
				{
					writer.WriteElementString("Parent", grouping.Parent.ToString());
				}

				if ((grouping.DataElementOutput) != (this.Manager.Defaults.GroupingDataElementOutputDefault))
				{
					writer.WriteElementString("DataElementOutput", grouping.DataElementOutput.ToString());
				}

				// DataElementName is left out when it equals the group name. For example, Name
				// "Region" with DataElementName "Region" writes nothing, while DataElementName
				// "RegionData" is written.
				if (grouping.DataElementName.Length > 0 && grouping.DataElementName != grouping.Name)
				{
					writer.WriteElementString("DataElementName", grouping.DataElementName);
				}

				if (grouping.DataCollectionName.Length > 0)
				{
					writer.WriteElementString("DataCollectionName", grouping.DataCollectionName);
				}

				if (!string.IsNullOrEmpty(grouping.DomainScope))
				{
					writer.WriteElementString("DomainScope", grouping.DomainScope);
				}

				if ((null != grouping.PageName) && (ExpressionInfo.EmptyString != grouping.PageName))
				{
					writer.WriteElementString("PageName", grouping.PageName.ToString());
				}

				if (grouping.PageBreak != null && isRdl2008)
				{
					this.WriteSurrogate(grouping.PageBreak, "PageBreak", writer);
				}

				if (grouping.Variables.Count > 0)
				{
					WriteVariables(grouping.Variables, writer);
				}

				// Extension settings come last, in the RDL extension namespace with the "dd"
				// prefix, and only when they differ from the manager's defaults.
				if (grouping.NewSection != this.Manager.Defaults.NewSectionDefault)
				{
					writer.WriteElementString("dd", "NewSection", this.Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), XmlConvert.ToString(grouping.NewSection));
				}

				if (grouping.PrintFooterAtBottom != this.Manager.Defaults.PrintAtBottomDefault)
				{
					writer.WriteElementString("dd", "PrintFooterAtBottom", this.Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), XmlConvert.ToString(grouping.PrintFooterAtBottom));
				}
			}

			writer.WriteEndElement();
		}

		/// <summary>
		/// A null collection and an empty one give the same result: no GroupExpressions element is
		/// written.
		/// </summary>
		private void WriteGroupExpressions(ExpressionInfoCollection groupExpressions, XmlWriter writer)
		{
			this.Manager.RegisterVerbose("Begin WriteGroupExpressions");
			if (groupExpressions == null || groupExpressions.Count == 0)
			{
				this.Manager.RegisterVerbose("GroupExpressions pass in is null");
				return;
			}

			writer.WriteStartElement("GroupExpressions");
			foreach (ExpressionInfo groupExpression in groupExpressions)
			{
				// Null entries are dropped, but empty expressions still get an empty
				// GroupExpression element. For example, a collection holding one non-empty
				// expression, one empty expression and a null writes two GroupExpression elements,
				// the second with no text.
				if (groupExpression != null)
				{
					if (groupExpression != ExpressionInfo.EmptyString)
					{
						writer.WriteElementString("GroupExpression", (string)groupExpression);
					}
					else
					{
						writer.WriteElementString("GroupExpression", "");
					}
				}
			}

			writer.WriteEndElement();
			this.Manager.RegisterVerbose("End WriteGroupExpressions");
		}

		/// <summary>
		/// Writes a Variables wrapper with one Variable element per non-null entry. WriteContent
		/// calls it only when the collection is non-empty, so no empty wrapper comes from there.
		/// </summary>
		private static void WriteVariables(IEnumerable<Variable> variables, XmlWriter writer)
		{
			writer.WriteStartElement("Variables");
			foreach (Variable variable in variables)
			{
				if (variable == null)
				{
					continue;
				}

				writer.WriteStartElement("Variable");
				{
					if (!string.IsNullOrEmpty(variable.Name))
					{
						writer.WriteAttributeString("Name", variable.Name);
					}

					if ((null != variable.Value) && (ExpressionInfo.EmptyString != variable.Value))
					{
						writer.WriteElementString("Value", variable.Value.ToString());
					}

					// Writable is written only when true; false is expressed by leaving the
					// element out.
					if (variable.Writable)
					{
						writer.WriteElementString("Writable", XmlConvert.ToString(variable.Writable));
					}
				}

				writer.WriteEndElement();
			}

			writer.WriteEndElement();
		}
	}
}
