using System.Collections.Generic;
using System.Linq;
using System.Xml;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Tools;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	/// <summary>
	/// Grouping parsing and serialization. The element is named "Group" in the 2008 dialect and
	/// "Grouping" otherwise; both spellings are registered for reading. It reads and writes the
	/// same elements as the persistence surrogate of the same name (Rdl.Surrogates).
	/// </summary>
	internal class GroupingSurrogate : ReportElementSerializer<Grouping>
	{
		public GroupingSurrogate(SerializationContext manager, string name = "Grouping") : base(manager, name)
		{
		}

		protected override void ReadItemContent2(NamespaceMappingXmlReader reader, Grouping grouping) =>
			ReadAttributesAndChildren(reader, grouping, ReadGroupingElement, (g, r) => g.Name = r.GetAttribute("Name"));

		private bool ReadGroupingElement(Grouping grouping, NamespaceMappingXmlReader reader, ReportElementSerializer<Grouping> serializer)
		{
			switch (reader.LocalName)
			{
				case "NewSection":
					grouping.NewSection = RdlReaderExtensions.Read(reader, grouping.NewSection);
					return true;
				case "PrintFooterAtBottom":
					grouping.PrintFooterAtBottom = RdlReaderExtensions.Read(reader, grouping.PrintFooterAtBottom);
					return true;
				case "Custom":
					grouping.Custom = serializer.ReadSurrogate<Custom>(reader);
					return true;
				case "Filters":
					grouping.Filters.AddRange(serializer.ReadSurrogateNamed<List<Filter>>("Filters", reader) ?? Enumerable.Empty<Filter>());
					return true;
				case "GroupExpressions":
					grouping.GroupExpressions.AddRange(ReadGroupExpressions(reader));
					return true;
				case "Label":
				case "DocumentMapLabel":
					// "Label" and the 2008-dialect "DocumentMapLabel" fill the same property.
					grouping.Label = ReadExpression(reader);
					return true;
				case "PageBreakAtEnd":
					__n8b9794607bbcacfe485db95b(grouping, reader);
					return true;
				case "PageBreakAtStart":
					__n54f6c2c8befae0d0c8ac7725(grouping, reader);
					return true;
				case "Parent":
					grouping.Parent = ReadExpression(reader);
					return true;
				case "DataElementName":
					grouping.DataElementName = reader.ReadString();
					return true;
				case "DataCollectionName":
					grouping.DataCollectionName = reader.ReadString();
					return true;
				case "DataElementOutput":
					grouping.DataElementOutput = RdlReaderExtensions.ReadEnum(reader, grouping.DataElementOutput, false);
					return true;
				case "DomainScope":
					grouping.DomainScope = reader.ReadString();
					return true;
				case "PageName":
					grouping.PageName = ExpressionInfo.Parse(reader.ReadString());
					return true;
				case "PageBreak":
					grouping.PageBreak = serializer.ReadSurrogateNamed<PageBreak>("PageBreak", reader);
					return true;
				case "Variables":
					grouping.Variables.AddRange(ReadVariables(reader));
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Reads the legacy PageBreakAtEnd flag. It is folded into PageBreak.BreakLocation so that
		/// it combines with PageBreakAtStart in either order: true with Start already set gives
		/// StartAndEnd, false with StartAndEnd gives Start.
		/// </summary>
		protected virtual void __n8b9794607bbcacfe485db95b(Grouping grouping, NamespaceMappingXmlReader reader)
		{
			if (RdlReaderExtensions.Read(reader, false))
				grouping.PageBreak.BreakLocation = grouping.PageBreak.BreakLocation == BreakLocation.Start
					? BreakLocation.StartAndEnd
					: BreakLocation.End;
			else
				grouping.PageBreak.BreakLocation = grouping.PageBreak.BreakLocation == BreakLocation.StartAndEnd
					? BreakLocation.Start
					: grouping.PageBreak.BreakLocation == BreakLocation.End ? BreakLocation.None : grouping.PageBreak.BreakLocation;
		}

		/// <summary>
		/// Reads the legacy PageBreakAtStart flag, the mirror of the end flag: true with End
		/// already set gives StartAndEnd, false clears only the start side.
		/// </summary>
		protected virtual void __n54f6c2c8befae0d0c8ac7725(Grouping grouping, NamespaceMappingXmlReader reader)
		{
			if (RdlReaderExtensions.Read(reader, false))
				grouping.PageBreak.BreakLocation = grouping.PageBreak.BreakLocation == BreakLocation.End
					? BreakLocation.StartAndEnd
					: BreakLocation.Start;
			else
				grouping.PageBreak.BreakLocation = grouping.PageBreak.BreakLocation == BreakLocation.StartAndEnd
					? BreakLocation.End
					: grouping.PageBreak.BreakLocation == BreakLocation.Start ? BreakLocation.None : grouping.PageBreak.BreakLocation;
		}

		/// <summary>Every child element becomes one expression, whatever its name.</summary>
		private static ExpressionInfoCollection ReadGroupExpressions(NamespaceMappingXmlReader reader)
		{
			string elementName = reader.LocalName;
			var expressions = new ExpressionInfoCollection();
			if (reader.IsEmptyElement)
				return expressions;
			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.Element)
					expressions.Add(ExpressionInfo.Parse(reader.ReadString()));
				else if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == elementName)
					break;
			}
			return expressions;
		}

		private IEnumerable<Variable> ReadVariables(NamespaceMappingXmlReader reader)
		{
			var variables = new List<Variable>();
			ReadCollection<Variable>(reader, variables, "Variable", (v, r, s) =>
			{
				switch (r.LocalName)
				{
					case "Value":
						v.Value = ReadExpression(r);
						return true;
					case "Writable":
						v.Writable = RdlReaderExtensions.Read(r, v.Writable);
						return true;
				}
				return false;
			}, (v, r) => v.Name = r.GetAttribute("Name"));
			return variables;
		}

		protected override void WriteItemContent2(XmlWriter writer, Grouping grouping)
		{
			// A grouping without a name is written as nothing at all.
			if (string.IsNullOrEmpty(grouping.Name))
				return;
			var isRdl2008 = IsRdl2008;
			writer.WriteStartElement(isRdl2008 ? "Group" : "Grouping");
			writer.WriteAttributeString("Name", grouping.Name);
			if (grouping.Custom != null)
				WriteSurrogateNamed(grouping.Custom, "Custom", writer);
			if (grouping.Filters != null && grouping.Filters.Count > 0)
				WriteSurrogateNamed(grouping.Filters.ToList(), "Filters", writer);
			WriteGroupExpressions(grouping.GroupExpressions, writer);
			if (grouping.Label != ExpressionInfo.EmptyString)
				writer.WriteElementString(isRdl2008 ? "DocumentMapLabel" : "Label", (string)grouping.Label);
			if (grouping.Parent != ExpressionInfo.EmptyString)
				writer.WriteElementString("Parent", grouping.Parent.ToString());
			if (grouping.DataElementOutput != Manager2.Defaults.GroupingDataElementOutputDefault)
				writer.WriteElementString("DataElementOutput", grouping.DataElementOutput.ToString());
			// DataElementName is written only when it differs from the grouping name.
			if (grouping.DataElementName.Length > 0 && grouping.DataElementName != grouping.Name)
				writer.WriteElementString("DataElementName", grouping.DataElementName);
			if (grouping.DataCollectionName.Length > 0)
				writer.WriteElementString("DataCollectionName", grouping.DataCollectionName);
			if (!string.IsNullOrEmpty(grouping.DomainScope))
				writer.WriteElementString("DomainScope", grouping.DomainScope);
			if (null != grouping.PageName && ExpressionInfo.EmptyString != grouping.PageName)
				writer.WriteElementString("PageName", grouping.PageName.ToString());
			// The legacy PageBreakAtStart and PageBreakAtEnd elements are read but never written.
			if (grouping.PageBreak != null)
				WriteSurrogateNamed(grouping.PageBreak, "PageBreak", writer);
			if (grouping.Variables.Count > 0)
				WriteVariables(grouping.Variables, writer);
			if (grouping.NewSection != Manager2.Defaults.NewSectionDefault)
				writer.WriteDDElementString("NewSection", XmlConvert.ToString(grouping.NewSection), Manager2);
			if (grouping.PrintFooterAtBottom != Manager2.Defaults.PrintAtBottomDefault)
				writer.WriteDDElementString("PrintFooterAtBottom", XmlConvert.ToString(grouping.PrintFooterAtBottom), Manager2);
			writer.WriteEndElement();
		}

		private static void WriteGroupExpressions(ExpressionInfoCollection groupExpressions, XmlWriter writer)
		{
			if (groupExpressions == null || groupExpressions.Count == 0)
				return;
			writer.WriteStartElement("GroupExpressions");
			foreach (ExpressionInfo exp in groupExpressions)
			{
				// Null entries are skipped; empty ones still give an empty element.
				if (exp == null)
					continue;
				writer.WriteElementString("GroupExpression", exp != ExpressionInfo.EmptyString ? (string)exp : "");
			}
			writer.WriteEndElement();
		}

		private static void WriteVariables(IEnumerable<Variable> variables, XmlWriter writer)
		{
			writer.WriteStartElement("Variables");
			foreach (Variable variable in variables)
			{
				if (variable == null)
					continue;
				writer.WriteStartElement("Variable");
				if (!string.IsNullOrEmpty(variable.Name))
					writer.WriteAttributeString("Name", variable.Name);
				if (null != variable.Value && ExpressionInfo.EmptyString != variable.Value)
					writer.WriteElementString("Value", variable.Value.ToString());
				// Writable is written only when true, the value assumed when absent.
				if (variable.Writable)
					writer.WriteElementString("Writable", XmlConvert.ToString(variable.Writable));
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}
	}
}
