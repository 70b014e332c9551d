/*
 * Reads and writes a SortByCollection as a SortExpressions element holding one SortExpression
 * child per entry, each with Direction and Value. OnRead collects the entries, ReadSortExpression
 * fills one entry from its children, and OnWrite writes nothing for a missing or empty collection.
 */
using System;
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Persistence;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Rdl.Surrogates
{
	internal class SortExpressionsSurrogate : SurrogateBase
	{
		public SortExpressionsSurrogate(Manager manager) : base(manager)
		{
		}

		public override string ElementName => "SortExpressions";

		public override System.Type ObjectType => typeof(SortByCollection);

		protected override object OnRead(ManagedXmlReader reader)
		{
			var sortByCollection = new SortByCollection();
			// Elements not named SortExpression add nothing to the collection.
			while (ReadNextElement(reader))
			{
				if (reader.LocalName == "SortExpression")
				{
					var sortBy = ReadSortExpression(reader);
					sortByCollection.Add(sortBy);
				}
			}
			return sortByCollection;
		}

		/// <summary>
		/// Position of the child being read, recorded before its content is consumed so that an
		/// error points at where the element started.
		/// </summary>
		private int _lineNumber;
		private int _linePosition;

		private SortBy ReadSortExpression(ManagedXmlReader reader)
		{
			var sortBy = new SortBy();
			while (ReadNextElement(reader, "SortExpression"))
			{
				_lineNumber = reader.LineNumber;
				_linePosition = reader.LinePosition;
				switch (reader.LocalName)
				{
					case "Direction":
						try
						{
							// Enum.Parse here is case-sensitive. A name it cannot match throws
							// ArgumentException, which is reported as an invalid data type at the
							// recorded position, and Direction is left unchanged.
							sortBy.Direction = (SortByDirection) Enum.Parse(typeof(SortByDirection), reader.ReadString());
						}
						catch (ArgumentException)
						{
							SurrogateCommon.ProcessInvalidDataTypeError(reader.LocalName, _lineNumber, _linePosition);
						}
						break;
					case "Value":
						sortBy.SortExpression = ExpressionInfo.Parse(reader.ReadString());
						break;
					default:
						reader.Skip();
						break;
				}
			}

			return sortBy;
		}

		protected override void OnWrite(object sortingObject, XmlWriter writer)
		{
			var sortingCollection = sortingObject as SortByCollection;
			if (sortingCollection == null || sortingCollection.Count == 0)
				return;
			writer.WriteStartElement("SortExpressions");
			foreach (var sortBy in sortingCollection)
			{
				writer.WriteStartElement("SortExpression");
				// Direction is written by its enum name, the same form Enum.Parse reads back.
				writer.WriteElementString("Direction", sortBy.Direction.ToString());
				writer.WriteElementString("Value", sortBy.SortExpression);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}
	}
}
