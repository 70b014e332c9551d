using System;
using System.Xml;
using System.Xml.Serialization;

using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	/// <summary>
	///  Surrogate class that handles the serialization and deserialization of
	/// <see cref="SortByCollection"/> object see <see cref="SortByCollection"/> type.
	/// </summary>
	internal class SortExpressionsSurrogate : ReportObjectSerializer
	{
		/// <summary>
		/// Position of the current child, kept so a Direction parse error can report where it
		/// occurred.
		/// </summary>
		private int _lineNumber;
		private int _linePos;

		/// <summary>
		/// Initializes a new instance of the <see cref="SortExpressionsSurrogate"/> class.
		/// </summary>
		/// <param name="manager">
		/// A <see cref="RdlManager" /> instance that is used to serialize and deserialize QuaveRen objects's xml.
		/// </param>
		public SortExpressionsSurrogate(RdlManager manager)
			: base(manager)
		{
		}

		/// <summary>
		/// Gets the name of the element this surrogate instance is handling.
		/// </summary>
		/// <value> 
		/// The name of the element this surrogate instance is handling.
		/// </value>
		public override string ElementName
		{
			get { return "SortExpressions"; }
		}

		/// <summary>Gets the type of objects this surrogate is handling.</summary>
		/// <value>The type of objects this surrogate is handling.</value>
		public override Type ObjectType
		{
			get { return typeof(SortByCollection); }
		}

		/// <summary>The deserialization function specific for this surrogate.</summary>
		/// <param name="reader">
		/// A <see cref="ReportXmlReader"/> instance that is used to deserialize QuaveRen objects.
		/// </param>
		protected override object OnRead(ReportXmlReader reader)
		{
			Manager.RegisterVerbose("Begin SortExpressions surrogate OnRead");
			SortByCollection sortingCollection = new SortByCollection();
			// reading forward until </SortExpressions>
			while (HasChildElement(reader))
			{
				// Children other than SortExpression get no read here.
				if (reader.LocalName == "SortExpression")
				{
					SortBy sortBy = ReadSortExpression(reader);
					sortingCollection.Add(sortBy);
				}
			}
			Manager.RegisterVerbose("End SortExpression surrogate OnRead");

			return sortingCollection;
		}

		/// <summary>
		/// Read SortExpression xml return a SortExpression instance.
		/// </summary>
		/// <param name="reader">
		/// A <see cref="ReportXmlReader"/> instance that is used to deserialize QuaveRen objects.
		/// </param>
		/// <returns>An instance of <see cref="SortBy" />.</returns>
		private SortBy ReadSortExpression(ReportXmlReader reader)
		{
			var sortBy = new SortBy();
			// reading forward until </SortExpression>
			while (HasChildElementBefore(reader, "SortExpression"))
			{
				_lineNumber = reader.LineNumber;
				_linePos = reader.LinePosition;
				switch (reader.LocalName)
				{
					case "Direction":
						{
							// read element value like <Direction>Ascending</Direction>
							try
							{
								// Enum.Parse is case-sensitive and also accepts numeric text; an
								// unknown name is reported as a data type error and the default
								// direction is kept.
								sortBy.Direction = (SortByDirection)Enum.Parse(typeof(SortByDirection), reader.ReadString());
							}
							catch (ArgumentException)
							{
								ValueValidator.ProcessInvalidDataTypeError(reader.LocalName, _lineNumber, _linePos);
							}
							break;
						}
					case "Value":
						{
							// read element value like <Value>Fields!Item.Value</Value>
							sortBy.SortExpression = ExpressionInfo.Parse(reader.ReadString());
							break;
						}
					default:
						Manager.RegisterWarning("Unexpected node for SortExpression: {0},", reader.LocalName);
						reader.Skip();
						break;
				}
			}
			return sortBy;
		}

		/// <summary>The serialization function specific for this surrogate.</summary>
		/// <param name="writer">
		/// A <see cref="XmlWriter"/> instance that is used to serialize QuaveRen objects.
		/// </param>
		protected override void WriteObject(object sortingObject, XmlWriter writer)
		{
			Manager.RegisterVerbose("Begin SortExpression surrogate OnWrite");

			var sorting = sortingObject as SortByCollection;
			// An empty collection writes nothing, so no empty SortExpressions element is emitted.
			if (sorting == null || sorting.Count == 0)
			{
				Manager.RegisterVerbose("SortByCollection object passing in is null.");
				return;
			}

			writer.WriteStartElement("SortExpressions");
			foreach (SortBy sortBy in sorting)
			{
				writer.WriteStartElement("SortExpression");
				// Direction is written by enum name, which OnRead parses back with Enum.Parse.
				writer.WriteElementString("Direction", sortBy.Direction.ToString());
				writer.WriteElementString("Value", sortBy.SortExpression);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();

			Manager.RegisterVerbose("End SortExpressions surrogate OnWrite");
		}
	}
}
