/*
 * Reads and writes the Filters element as a list of Filter objects, each with an expression, an
 * operator and a list of values. OnRead runs an inner loop for each Filter element: it parses
 * FilterExpression, parses Operator as a FilterOperator name, and hands FilterValues to the
 * surrogate registered under that name. Unknown children are warned about and skipped whole, which
 * is why the inner loop tracks a skipped flag. OnWrite writes each filter in list order and
 * delegates non-empty value lists to the same registered surrogate.
 */
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.ReportObjectModel.Rdl.Persistence;
using System;
using System.Collections.Generic;
using System.Xml;

namespace GrapeCity.QuaveRen.ReportObjectModel.Rdl.Surrogates
{
	internal sealed class FiltersSurrogate : SurrogateBase
	{
		/// <summary>
		/// Position of the latest child start tag. It is passed to ProcessInvalidDataTypeError when
		/// an Operator name cannot be parsed.
		/// </summary>
		int _lineNumber;
		int _linePosition;

		public FiltersSurrogate(Manager manager)
			: base(manager)
		{
		}

		public override string ElementName
		{
			get { return "Filters"; }
		}

		public override Type ObjectType
		{
			get { return typeof(Filter); }
		}

		protected override object OnRead(ManagedXmlReader reader)
		{
			Manager.RegisterVerbose("Begin Filter surrogate OnRead");
			var filters = new List<Filter>();
			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					var filter = new Filter();
					var skipped = false;
					// Skip leaves the reader already on the node after the unknown element. So
					// when skipped is set, the next pass examines that current node instead of
					// calling Read, which would step over it.
					while (skipped || reader.Read())
					{
						skipped = false;
						if (reader.NodeType == XmlNodeType.Element)
						{
							_lineNumber = reader.LineNumber;
							_linePosition = reader.LinePosition;
							switch (reader.LocalName)
							{
								case "FilterExpression":
									{
										filter.FilterExpression = ExpressionInfo.Parse(reader.ReadString());
										continue;
									}
								case "FilterValues":
									{
										SurrogateBase surrogate;
										Manager.RegisterVerbose("Retrieve FilterValues Surrogate");
										surrogate = Manager.Surrogates.GetSurrogate("FilterValues", Manager.NamespaceUri);
										// When no surrogate is registered for FilterValues, the
										// filter's values stay empty and reading goes on from the
										// FilterValues element.
										if (surrogate != null)
											filter.FilterValues.AddRange(surrogate.Read(reader) as ExpressionInfoCollection);
										continue;
									}
								case "Operator":
									{
										try
										{
											// Enum.Parse without an ignore-case flag is
											// case-sensitive, so a name that differs only in case
											// fails. Any ArgumentException is handed to
											// ProcessInvalidDataTypeError, and Operator keeps the
											// value it had.
											filter.Operator = (FilterOperator)Enum.Parse(typeof(FilterOperator), reader.ReadString());
										}
										catch (ArgumentException)
										{
											SurrogateCommon.ProcessInvalidDataTypeError(reader.LocalName, _lineNumber, _linePosition);
										}
										continue;
									}
							}
							Manager.RegisterWarning("Unexpected node for Filter: {0},", reader.LocalName);
							reader.Skip();
							skipped = true;
						}
						else if (reader.NodeType == XmlNodeType.EndElement)
						{
							if (reader.LocalName == "Filter")
								break;
						}
					}
					filters.Add(filter);
				}
				else if (reader.NodeType == XmlNodeType.EndElement)
				{
					// Only the Filters end tag ends the outer loop; Filter end tags are consumed
					// by the inner loop.
					if (reader.LocalName == ElementName)
						break;
				}
			}
			Manager.RegisterVerbose("End Filter surrogate OnRead");
			return filters;
		}

		protected override void OnWrite(object filtersObject, XmlWriter writer)
		{
			Manager.RegisterVerbose("Begin Filter surrogate OnWrite");
			var filters = filtersObject as IList<Filter>;
			if (filters == null
				|| filters.Count == 0)
			{
				Manager.RegisterVerbose("Filters object passing in is null.");
				return;
			}
			writer.WriteStartElement("Filters");
			foreach (Filter filter in filters)
			{
				writer.WriteStartElement("Filter");
				// FilterExpression and Operator are written for every filter. FilterValues appears
				// only when the list has items and a surrogate is registered.
				writer.WriteElementString("FilterExpression", filter.FilterExpression);
				if (filter.FilterValues != null && filter.FilterValues.Count > 0)
				{
					Manager.RegisterVerbose("Finding FilterValues Surrogate");
					SurrogateBase surrogate = Manager.Surrogates.GetSurrogate("FilterValues", NamespaceURI);
					if (surrogate != null)
					{
						Manager.RegisterVerbose("Returned FilterValues Surrogate");
						surrogate.Write(filter.FilterValues, writer);
					}
				}
				writer.WriteElementString("Operator", filter.Operator.ToString());
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
			Manager.RegisterVerbose("End Filter surrogate OnWrite");
		}
	}
}
