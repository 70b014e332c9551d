/*
 * Reads and writes a Grouping element, mapping its Name attribute, child elements and two
 * extension-namespace flags onto a Grouping object. OnRead loops over child elements with
 * ReadNextElement and parses expressions, booleans and enum values inline. It delegates Custom,
 * Filters and PageBreak to other surrogates, and uses the private ReadGroupExpressions and
 * ReadVariables helpers for the nested lists. OnWrite mirrors the reader but depends on IsRdl2008,
 * which switches the element name to Group and Label to DocumentMapLabel, and trades
 * PageBreakAtEnd/Start for a PageBreak element.
 */
using GrapeCity.QuaveRen.ReportObjectModel.Rdl.Persistence;
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
using System;
using System.Collections.Generic;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;


namespace GrapeCity.QuaveRen.ReportObjectModel.Rdl.Surrogates
{
	/// <summary>
	/// Deserializes Grouping object.
	/// </summary>
	sealed internal class GroupingSurrogate : SurrogateBase
	{
		#region Private Fields
		/// <summary>
		/// Captured before ReadString or ReadBool moves the reader past the element, so a reported
		/// error points at the element's own position; both OnRead and ReadVariables set these
		/// fields.
		/// </summary>
		private int _lineNumber;

		private int _linePosition;

		#endregion

		#region Public Methods
		/// <summary>
		/// Initializes new instance of the <see cref="GroupingSurrogate"/> class.
		/// </summary>
		/// <param name="manager">Serialization manager instance.</param>
		public GroupingSurrogate(Manager manager) : base(manager) { }

		/// <summary>
		/// See <see cref="SurrogateBase.ElementName"/>
		/// </summary>
		public override string ElementName
		{
			get
			{
				return "Grouping";
			}
		}

		/// <summary>
		/// See <see cref="SurrogateBase.ObjectType"/>
		/// </summary>
		public override Type ObjectType
		{
			get
			{
				return typeof(GrapeCity.QuaveRen.PageReportModel.Grouping);
			}
		}

		/// <summary>
		/// See <see cref="SurrogateBase.OnRead"/>
		/// </summary>
		protected override object OnRead(ManagedXmlReader reader)
		{
			Manager.RegisterVerbose("Begin Grouping surrogate OnRead");
			GrapeCity.QuaveRen.PageReportModel.Grouping groupingObj = new GrapeCity.QuaveRen.PageReportModel.Grouping();
			if (reader.AttributeCount > 0)
			{
				groupingObj.Name = reader.GetAttribute("Name");
				reader.MoveToElement();
			}
			// The end tag is matched against the name actually read, so the loop ends correctly
			// both for "Grouping" and for the RDL 2008 "Group" element that OnWrite can produce.
			string elementName = reader.LocalName;
			while (ReadNextElement(reader, elementName))
			{
				// Extension-namespace children are handled here, and the trailing continue keeps
				// them out of the standard switch, so an extension element that shares a standard
				// element's name is never read as that element.
				if (Manager.IsDDRdlExtensionNamespace(reader.NamespaceURI))
				{
					string rdlName = reader.LocalName;
					switch (rdlName)
					{
						case "NewSection":
							object newSectionObject = reader.ReadBool();
							if (newSectionObject == null || !(newSectionObject is bool))
								continue;
							groupingObj.NewSection = (bool)newSectionObject;
							break;
						case "PrintFooterAtBottom":
							object printFooterAtBottomObject = reader.ReadBool();
							if(printFooterAtBottomObject == null || !(printFooterAtBottomObject is bool))
								continue;
							groupingObj.PrintFooterAtBottom = (bool)printFooterAtBottomObject;
							break;
						default:
							// Any other extension element only logs a warning.
							Manager.RegisterWarning("Expected element 'Properties'.");
							break;
					}
					continue;
				}
				_lineNumber = reader.LineNumber;
				_linePosition = reader.LinePosition;
				switch (reader.LocalName)
				{
					case "Custom":
						Manager.RegisterVerbose("Finding Custom Surrogate");
						// When the Custom or Filters surrogate is missing, the property is left
						// unset without a warning, and continue resumes the outer loop.
						SurrogateBase customSurrogate = Manager.Surrogates.GetSurrogate("Custom", Manager.NamespaceUri);
						if(customSurrogate == null)
							continue;
						groupingObj.Custom = customSurrogate.Read(reader) as Custom;

						break;
					case "Filters":
						Manager.RegisterVerbose("Finding FilterValues Surrogate");
						SurrogateBase filterSurrogate = Manager.Surrogates.GetSurrogate("Filters", Manager.NamespaceUri);
						if (filterSurrogate == null)
							continue;
						// Filters read from the document are appended to the existing list.
						groupingObj.Filters.AddRange(filterSurrogate.Read(reader) as IList<Filter>);

						break;
					case "GroupExpressions":
						groupingObj.GroupExpressions.AddRange(ReadGroupExpressions(reader));
						break;
					case "Label":
					// Both the Label name and the RDL 2008 DocumentMapLabel name feed the same
					// property, matching the two names OnWrite chooses between.
					case "DocumentMapLabel":
						groupingObj.Label = ExpressionInfo.Parse(reader.ReadString());
						break;
					case "PageBreakAtEnd":
						try
						{
							// If ReadBool throws FormatException, the error is reported at the
							// saved position and the property keeps its previous value.
							groupingObj.PageBreakAtEnd = reader.ReadBool();
						}
						catch (System.FormatException)
						{

							SurrogateCommon.ProcessInvalidDataTypeError("PageBreakAtEnd", _lineNumber, _linePosition);
						}
						break;
					case "PageBreakAtStart":

						try
						{
							groupingObj.PageBreakAtStart = reader.ReadBool();
						}
						catch (System.FormatException)
						{

							SurrogateCommon.ProcessInvalidDataTypeError("PageBreakAtStart", _lineNumber, _linePosition);
						}

						break;
					case "Parent":
						groupingObj.Parent = ExpressionInfo.Parse(reader.ReadString());
						break;
					case "DataElementName":
						groupingObj.DataElementName = reader.ReadString();
						break;
					case "DataCollectionName":
						groupingObj.DataCollectionName = reader.ReadString();
						break;
					case "DataElementOutput":
						try
						{
							// An unknown or wrongly cased enum name makes Enum.Parse throw
							// ArgumentException, which becomes a data-type error instead of
							// stopping the read.
							groupingObj.DataElementOutput = (DataElementOutput)
								System.Enum.Parse(typeof(DataElementOutput), reader.ReadString());
						}
						catch (System.ArgumentException)
						{
							SurrogateCommon.ProcessInvalidDataTypeError(reader.LocalName, _lineNumber, _linePosition);
						}

						break;
					case "DomainScope":
						groupingObj.DomainScope = reader.ReadString();
						break;
					case "PageName":
						groupingObj.PageName = ExpressionInfo.Parse(reader.ReadString());
						break;
					case "PageBreak":
						// PageBreak is read in any format, but OnWrite writes it only for RDL
						// 2008.
						groupingObj.PageBreak = ReadUsingSurrogate<PageBreak>("PageBreak", reader);
						break;
					case "Variables":
						// ReadVariables is an iterator, so nothing is read from the Variables
						// element until the returned sequence is enumerated; AddRange is what
						// moves the reader through it here.
						groupingObj.Variables.AddRange(ReadVariables(reader));
						break;
					default:
						Manager.RegisterWarning("Unexpected node for Grouping: {0},", reader.LocalName);
						// Unknown standard children are skipped as a whole, subtree included.
						reader.Skip();
						break;
				}
			}
			Manager.RegisterVerbose("End Grouping surrogate OnRead");
			return groupingObj;
		}

		/// <summary>
		/// Turns the text of every child element into one parsed expression, whatever the child is
		/// named, until the end tag of the element it started on. A self-closing element yields an
		/// empty collection.
		/// </summary>
		private ExpressionInfoCollection ReadGroupExpressions(ManagedXmlReader reader)
		{
			Manager.RegisterVerbose("Begin ReadGroupExpressions");
			string elementName = reader.LocalName;
			ExpressionInfoCollection groupExpressions = new ExpressionInfoCollection();
			if (!reader.IsEmptyElement)
				while (reader.Read())
				{
					XmlNodeType nodeType = reader.NodeType;
					// Text, whitespace and other end tags are passed over; only the closing tag
					// named like the start element stops the loop.
					if (nodeType != XmlNodeType.Element)
					{
						if (nodeType == XmlNodeType.EndElement &&
							reader.LocalName == elementName)
							break;
						else
							continue;
					}
					groupExpressions.Add(ExpressionInfo.Parse(reader.ReadString()));

				}
			Manager.RegisterVerbose("End ReadGroupExpressions");
			return groupExpressions;
		}

		/// <summary>
		/// Lazily reads a Variables element: each Variable child yields one Variable with its Name
		/// attribute, Value expression and Writable flag, and any other child is warned about and
		/// skipped.
		/// </summary>
		private IEnumerable<Variable> ReadVariables(ManagedXmlReader reader)
		{
			string variablesEndElem = reader.LocalName;
			while (ReadNextElement(reader,variablesEndElem))
			{
				if ("Variable" == reader.LocalName)
				{
					var vrb = new Variable();
					if (reader.AttributeCount > 0)
					{
						vrb.Name = reader.GetAttribute( "Name");
						reader.MoveToElement();
					}

					string variableEndElem = reader.LocalName;
					// The inner loop ends at this Variable's end tag, after which the finished
					// variable is yielded.
					while (ReadNextElement(reader, variableEndElem))
                    {
                        _lineNumber = reader.LineNumber;
                        _linePosition = reader.LinePosition;
                        switch (reader.LocalName)
                        {
                            case "Value":
								vrb.Value = ExpressionInfo.Parse(reader.ReadString());
								break;
							case "Writable":
                            try
                            {
                                vrb.Writable = reader.ReadBool();
                            }
                            catch (System.FormatException)
                            {
								SurrogateCommon.ProcessInvalidDataTypeError("Writable", _lineNumber, _linePosition);
							}
                            break;
                            default:
								Manager.RegisterWarning("Unexpected node for Variable: {0},", reader.LocalName);
								reader.Skip();
								break;
						}
					}

					yield return vrb;
				}
				else
				{
					Manager.RegisterWarning("Unexpected node for Variables: {0},", reader.LocalName);
					reader.Skip();
				}
			}
		}

		/// <summary>
		/// Serializes Grouping object.
		/// </summary>
		/// <param name="groupingObject">Grouping object</param>
		/// <param name="writer"><see cref="System.Xml.XmlWriter"/> instance used to serialize the Grouping object.</param>
		protected override void OnWrite(object groupingObject, System.Xml.XmlWriter writer)
		{
			Manager.RegisterVerbose("Grouping surrogate OnWrite begins");
			GrapeCity.QuaveRen.PageReportModel.Grouping grouping = groupingObject as GrapeCity.QuaveRen.PageReportModel.Grouping;
			// An unnamed grouping, or an argument that is not a Grouping, produces no output at
			// all.
			if (grouping == null || grouping.Name.Length == 0)
			{
				Manager.RegisterVerbose("Grouping object passed in is empty or null");
				return;
			}
			SurrogateBase surrogate;
			// Read once and used throughout to choose element names and which page-break form to
			// write.
			var isRdl2008 = IsRdl2008;
			writer.WriteStartElement(isRdl2008 ? "Group" : ElementName );
			writer.WriteAttributeString("Name", grouping.Name);
			if (grouping.Custom != null)
			{
				Manager.RegisterVerbose("Finding Custom Surrogate");
				surrogate = Manager.Surrogates.GetSurrogate("Custom", NamespaceURI);
				if (surrogate != null)
				{
					Manager.RegisterVerbose("Returned Custom Surrogate");
					surrogate.Write(grouping.Custom, writer);
				}
			}
			if (grouping.Filters != null && grouping.Filters.Count > 0)
			{
				Manager.RegisterVerbose("Finding Filters Surrogate");
				surrogate = Manager.Surrogates.GetSurrogate("Filters", NamespaceURI);
				if (surrogate != null)
				{
					Manager.RegisterVerbose("Returned Filters Surrogate");
					surrogate.Write(grouping.Filters, writer);
				}
			}
			// Written between Filters and Label; WriteGroupExpressions itself emits nothing for a
			// null or empty collection.
			WriteGroupExpressions(grouping.GroupExpressions, writer);
            if (grouping.Label != ExpressionInfo.EmptyString)
				writer.WriteElementString(isRdl2008 ? "DocumentMapLabel" : "Label", (string)grouping.Label);
			// The PageBreakAtEnd and PageBreakAtStart flags are written only outside RDL 2008 and
			// only when they differ from the manager's defaults; in RDL 2008 the PageBreak element
			// below is written instead.
			if (grouping.PageBreakAtEnd != Manager.Defaults.PageBreakAtEndDefault && !isRdl2008)
				writer.WriteElementString("PageBreakAtEnd", System.Xml.XmlConvert.ToString(grouping.PageBreakAtEnd));
			if (grouping.PageBreakAtStart != Manager.Defaults.PageBreakAtStartDefault && !isRdl2008)
				writer.WriteElementString("PageBreakAtStart", System.Xml.XmlConvert.ToString(grouping.PageBreakAtStart));
			if (grouping.Parent != ExpressionInfo.EmptyString)
				writer.WriteElementString("Parent", grouping.Parent.ToString());
			if (grouping.DataElementOutput != Manager.Defaults.GroupingDataElementOutputDefault)
				writer.WriteElementString("DataElementOutput", grouping.DataElementOutput.ToString());
			// DataElementName is left out when empty or equal to Name.
			if (grouping.DataElementName.Length > 0 && grouping.DataElementName != grouping.Name)
				writer.WriteElementString("DataElementName", grouping.DataElementName);
			if (grouping.DataCollectionName.Length > 0)
				writer.WriteElementString("DataCollectionName", grouping.DataCollectionName);
			if (!string.IsNullOrEmpty(grouping.DomainScope))
				writer.WriteElementString("DomainScope", grouping.DomainScope);
			if (null != grouping.PageName && ExpressionInfo.EmptyString != grouping.PageName)
				writer.WriteElementString("PageName", grouping.PageName.ToString());
			if (grouping.PageBreak != null)
			{
				if (isRdl2008)
					WriteUsingSurrogate(grouping.PageBreak, "PageBreak", writer);
			}
			if (grouping.Variables.Count > 0)
				WriteVariables(grouping.Variables, writer);
			// The two extension flags come last, with the dd prefix in the extension namespace,
			// and only when they differ from the defaults; OnRead picks them up from that
			// namespace.
			if (grouping.NewSection != Manager.Defaults.NewSectionDefault)
				writer.WriteElementString("dd", "NewSection", 
					Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), XmlConvert.ToString(grouping.NewSection));
			if (grouping.PrintFooterAtBottom != Manager.Defaults.PrintAtBottomDefault)
				writer.WriteElementString("dd", "PrintFooterAtBottom", 
					Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), XmlConvert.ToString(grouping.PrintFooterAtBottom));
			writer.WriteEndElement();
			Manager.RegisterVerbose("End Filter surrogate OnWrite");
		}

		private void WriteGroupExpressions(GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfoCollection groupExpressions, System.Xml.XmlWriter writer)
		{
			Manager.RegisterVerbose("Begin WriteGroupExpressions");
			if (groupExpressions == null || groupExpressions.Count == 0)
			{
				Manager.RegisterVerbose("GroupExpressions pass in is null");
				return;
			}
			writer.WriteStartElement("GroupExpressions");
			// Null expressions are dropped, while an empty expression still produces an empty
			// GroupExpression element, so a list holding one expression and one empty expression
			// writes two GroupExpression elements, the second with no text.
			foreach (ExpressionInfo groupExpr in groupExpressions)
				if (groupExpr != null)
					if (groupExpr != ExpressionInfo.EmptyString)
						writer.WriteElementString("GroupExpression", (string)groupExpr);
					else writer.WriteElementString("GroupExpression", "");
			writer.WriteEndElement();
			Manager.RegisterVerbose("End WriteGroupExpressions");
		}
		/// <summary>
		/// Writes one Variable element per non-null variable: Name only when non-empty, Value only
		/// when not empty, and Writable only when true, so a false Writable is left out.
		/// </summary>
		private void WriteVariables(IEnumerable<Variable> variables, XmlWriter writer)
		{
			writer.WriteStartElement("Variables");
			foreach (var variable in variables)
				if (variable != null)
				{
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

		#endregion
	}
}
