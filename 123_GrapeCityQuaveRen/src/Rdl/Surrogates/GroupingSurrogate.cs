/*
 * Reads and writes a report Grouping as an XML element, moving values between the element's
 * children and the Grouping's properties. On reading, ReadNode takes the Name attribute and hands
 * each child element to ReadGroupingProp, whose switch fills one property or returns false for a
 * name it does not know. Some children are read through other registered surrogates. On writing,
 * the element is named Group or Grouping depending on IsRdl2008, and each child is written only
 * when its value is not empty or differs from the Manager's defaults. The two page-break flag
 * readers both update PageBreak.BreakLocation, so their results combine in the order the children
 * appear.
 */
using System.Collections.Generic;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Persistence;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.Enterprise.Data.Expressions;
using System.Xml;

namespace GrapeCity.QuaveRen.Rdl.Surrogates
{
	internal class GroupingSurrogate : SurrogateBase<Grouping>
	{

		/// <summary>
		/// The element name can be passed in and defaults to "Grouping".
		/// </summary>
		public GroupingSurrogate(Manager manager, string name = "Grouping") : base(manager, name)
		{
		}

		protected override void ReadElement(ManagedXmlReader reader, Grouping grouping) =>
			ReadNode(reader, grouping, ReadGroupingProp, (g, r) => { g.Name = r.GetAttribute("Name"); });

		bool ReadGroupingProp(Grouping grouping, ManagedXmlReader reader, SurrogateBase<Grouping> surr)
		{
			switch (reader.LocalName)
			{
				case "NewSection":
					grouping.NewSection = reader.Read(grouping.NewSection);
					return true;
				case "PrintFooterAtBottom":
					grouping.PrintFooterAtBottom = reader.Read(grouping.PrintFooterAtBottom);
					return true;
				case "Custom":
					grouping.Custom = surr.ReadUsingSurrogate<Custom>(reader);
					return true;
				case "Filters":
					grouping.Filters.AddRange(surr.ReadUsingSurrogate<IList<Filter>>("Filters", reader));
					return true;
				case "GroupExpressions":
					// The cast reaches this class's private reader; an InvalidCastException is
					// thrown if surr is some other SurrogateBase<Grouping>.
					grouping.GroupExpressions.AddRange(((GroupingSurrogate)surr).ReadGroupExpressions(reader));
					return true;
				// Both names fill the same Label property, and the writer picks the name from
				// IsRdl2008, so either dialect round-trips.
				case "Label":
				case "DocumentMapLabel":
					grouping.Label = ReadStringExpr(reader);
					return true;
				// The boolean break flags are not stored as separate properties; they are folded
				// into PageBreak.BreakLocation.
				case "PageBreakAtEnd":
					ReadPageBreakAtEnd(grouping, reader);
					return true;
				case "PageBreakAtStart":
					ReadPageBreakAtStart(grouping, reader);
					return true;
				case "Parent":
					grouping.Parent = ReadStringExpr(reader);
					return true;
				case "DataElementName":
					grouping.DataElementName = reader.ReadString();
					return true;
				case "DataCollectionName":
					grouping.DataCollectionName = reader.ReadString();
					return true;
				case "DataElementOutput":
					grouping.DataElementOutput = reader.ReadEnum(grouping.DataElementOutput);
					return true;
				case "DomainScope":
					grouping.DomainScope = reader.ReadString();
					return true;
				case "PageName":
					grouping.PageName = ExpressionInfo.Parse(reader.ReadString());
					return true;
				case "PageBreak":
					grouping.PageBreak = surr.ReadUsingSurrogate<PageBreak>("PageBreak", reader);
					return true;
				case "Variables":
					// ReadVariables is a lazy iterator, so the reader only moves through the
					// Variables children while AddRange enumerates it here.
					grouping.Variables.AddRange(((GroupingSurrogate)surr).ReadVariables(reader));
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// True adds an end break: Start becomes StartAndEnd, and any other value becomes End.
		/// False removes it: StartAndEnd becomes Start, End becomes None, and other values stay.
		/// For example, PageBreakAtStart true followed by PageBreakAtEnd true gives None, then
		/// Start, then StartAndEnd.
		/// </summary>
		protected virtual void ReadPageBreakAtEnd(Grouping grouping, ManagedXmlReader reader)
		{
			if (reader.Read(false))
				grouping.PageBreak.BreakLocation = grouping.PageBreak.BreakLocation == BreakLocation.Start
					? BreakLocation.StartAndEnd
					: BreakLocation.End;
			else
				grouping.PageBreak.BreakLocation = grouping.PageBreak.BreakLocation == BreakLocation.StartAndEnd
					? BreakLocation.Start
					: grouping.PageBreak.BreakLocation == BreakLocation.End ? BreakLocation.None : grouping.PageBreak.BreakLocation;
		}

		/// <summary>
		/// Mirror of ReadPageBreakAtEnd for the start side. True turns End into StartAndEnd and any
		/// other value into Start. False turns StartAndEnd into End, Start into None, and leaves
		/// other values unchanged.
		/// </summary>
		protected virtual void ReadPageBreakAtStart(Grouping grouping, ManagedXmlReader reader)
		{
			if (reader.Read(false))
				grouping.PageBreak.BreakLocation = grouping.PageBreak.BreakLocation == BreakLocation.End
					? BreakLocation.StartAndEnd
					: BreakLocation.Start;
			else
				grouping.PageBreak.BreakLocation = grouping.PageBreak.BreakLocation == BreakLocation.StartAndEnd
					? BreakLocation.End
					: grouping.PageBreak.BreakLocation == BreakLocation.Start ? BreakLocation.None : grouping.PageBreak.BreakLocation;
		}
		/// <summary>
		/// Remembers the wrapper's name so that reading stops at its matching end element. The text
		/// of every child element is parsed into an expression, whatever that child's name.
		/// </summary>
		private ExpressionInfoCollection ReadGroupExpressions(ManagedXmlReader reader)
		{
			string entryElemenName = reader.LocalName;
			ExpressionInfoCollection expressions = new ExpressionInfoCollection();
			// A self-closing wrapper has no end element, so without this check the loop would run
			// on into the sibling nodes.
			if (!reader.IsEmptyElement)
			{
				while (reader.Read())
				{
					if (reader.NodeType == XmlNodeType.Element)
						expressions.Add(ExpressionInfo.Parse(reader.ReadString()));
					else if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == entryElemenName)
						break;
				}
			}
			return expressions;
		}

		/// <summary>
		/// Walks the wrapper's child elements and builds one Variable per Variable element, taking
		/// its Name attribute, its Value as a string expression and its Writable flag. Any other
		/// child is skipped.
		/// </summary>
		private IEnumerable<Variable> ReadVariables(ManagedXmlReader reader)
		{
			string entryElemenName = reader.LocalName;
			while (ReadNextElement(reader, entryElemenName))
			{
				if ("Variable" == reader.LocalName)
					yield return ReadNode(reader, new Variable(), (v, r, s) => {
						switch (r.LocalName)
						{
							case "Value":
								v.Value = ReadStringExpr(r);
								return true;
							case "Writable":
								v.Writable = reader.Read(v.Writable);
								return true;
						}
						return false;
					}, (v, r) => { v.Name = r.GetAttribute("Name"); });
				else
					reader.Skip();
			}
		}

		protected override void WriteElement(XmlWriter writer, Grouping grouping)
		{
			// A grouping with a null or empty Name is left out of the output entirely.
			if (string.IsNullOrEmpty(grouping.Name))
				return;
			var isRdl2008 = this.IsRdl2008;
			writer.WriteStartElement(isRdl2008 ? "Group" : "Grouping");
			writer.WriteAttributeString("Name", grouping.Name);
			if (grouping.Custom != null)
			{
				SurrogateBase surr = Manager.Surrogates.GetSurrogate("Custom", NamespaceURI);
				if (surr != null)
					surr.Write(grouping.Custom, writer);
			}
			if (grouping.Filters != null && grouping.Filters.Count > 0)
			{
				SurrogateBase surr = Manager.Surrogates.GetSurrogate("Filters", NamespaceURI);
				if (surr != null)
					surr.Write(grouping.Filters, writer);
			}
			WriteGroupExpressions(grouping.GroupExpressions, writer);
			if (grouping.Label != ExpressionInfo.EmptyString)
				writer.WriteElementString(isRdl2008 ? "DocumentMapLabel" : "Label", grouping.Label);
			if (grouping.Parent != ExpressionInfo.EmptyString)
				writer.WriteElementString("Parent", grouping.Parent.ToString());
			if (grouping.DataElementOutput != Manager.Defaults.GroupingDataElementOutputDefault)
				writer.WriteElementString("DataElementOutput", grouping.DataElementOutput.ToString());
			// DataElementName is omitted when it repeats the grouping's Name.
			if (grouping.DataElementName.Length > 0 && grouping.DataElementName != grouping.Name)
				writer.WriteElementString("DataElementName", grouping.DataElementName);
			if (grouping.DataCollectionName.Length > 0)
				writer.WriteElementString("DataCollectionName", grouping.DataCollectionName);
			if (!string.IsNullOrEmpty(grouping.DomainScope))
				writer.WriteElementString("DomainScope", grouping.DomainScope);
			if (null != grouping.PageName && ExpressionInfo.EmptyString != grouping.PageName)
				writer.WriteElementString("PageName", grouping.PageName.ToString());
			// The whole PageBreak is written here, including any BreakLocation that came from the
			// PageBreakAtStart/AtEnd flags.
			if (grouping.PageBreak != null)
				WriteUsingSurrogate(grouping.PageBreak, "PageBreak", writer);
			if (grouping.Variables.Count > 0)
				WriteVariables(grouping.Variables, writer);
			// These flags are written only when they differ from the Manager's defaults.
			// XmlConvert renders them as "true" or "false".
			if (grouping.NewSection != Manager.Defaults.NewSectionDefault)
				writer.WriteDDElementString("NewSection", System.Xml.XmlConvert.ToString(grouping.NewSection), Manager);
			if (grouping.PrintFooterAtBottom != Manager.Defaults.PrintAtBottomDefault)
				writer.WriteDDElementString("PrintFooterAtBottom", System.Xml.XmlConvert.ToString(grouping.PrintFooterAtBottom), Manager);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes nothing for a null or empty collection. Null entries are dropped, and EmptyString
		/// entries become empty GroupExpression elements, so the other expressions keep their
		/// relative order.
		/// </summary>
		private void WriteGroupExpressions(ExpressionInfoCollection groupExpressions, XmlWriter writer)
		{
			if (groupExpressions == null || groupExpressions.Count == 0)
				return;
			writer.WriteStartElement("GroupExpressions");
			foreach (ExpressionInfo exp in groupExpressions)
			{
				if (exp == null)
					continue;
				if (exp != ExpressionInfo.EmptyString)
					writer.WriteElementString("GroupExpression", exp);
				else
					writer.WriteElementString("GroupExpression", "");
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// The caller invokes this only when there is at least one variable. A Name attribute is
		/// added only when the name is not empty, Value only when it is set and not EmptyString,
		/// and Writable only when it is true.
		/// </summary>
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
				if (variable.Writable)
					writer.WriteElementString("Writable", System.Xml.XmlConvert.ToString(variable.Writable));
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

	}
}
