/*
 * Reads and writes two report-definition XML fragments: a list of name/value expression pairs, and
 * a parameter default value made of an optional dataset reference plus a list of value
 * expressions. Both readers move the reader forward from the start tag, turning each child element
 * into an item until the end tag matching the name they started on. For a self-closing element,
 * both readers return an empty collection. DefaultValue reading goes through ReadChildElements
 * with ReadDefaultValueElement as the per-child callback. Both writers emit nothing when there is
 * no content.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;
using System;
using System.Xml;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	internal sealed class DataValuesSerializer : ElementSerializerBase
	{
		public DataValuesSerializer(
			SerializationContext manager
		)
			: base(manager)
		{
		}

		public override string ElementName { get { return "DataValues"; } }
		public override Type ObjectType { get { return typeof(DataValue); } }

		protected override object ReadDataValues(XmlElementReader reader)
		{
			Context.RegisterVerbose("Begin ReadDataValues");
			var elementName = reader.LocalName;
			var dataValues = new DataValueCollection();

			// A self-closing tag has no children and no end tag, so reading further would run into
			// sibling content.
			if (reader.IsEmptyElement) return dataValues;

			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					// Any child element of the outer element starts a new DataValue, whatever its
					// name.
					var dataValue = new DataValue();

					// Reads the fields of one DataValue until its own end tag. Unknown field names
					// only log a warning and are skipped.
					while (reader.Read())
					{
						if (reader.NodeType == XmlNodeType.Element)
						{
							switch (reader.LocalName)
							{
								case "Value":
									dataValue.Value = ExpressionInfo.Parse(reader.ReadString());
									break;
								case "Name":
									dataValue.Name = ExpressionInfo.Parse(reader.ReadString());
									break;
								default:
									Context.RegisterWarning("Unexpected node for DataValue: {0},", reader.LocalName);
									break;
							}
						}
						else if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == "DataValue")
						{
							break;
						}
					}

					// Added even when neither Name nor Value appeared, leaving those properties at
					// their defaults.
					dataValues.Add(dataValue);
				}
				else if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == elementName)
				{
					// Matching the name captured on entry stops at this element's own end tag, not
					// at an inner one.
					break;
				}
			}

			Context.RegisterVerbose("End ReadDataValue");
			return dataValues;
		}

		protected override void WriteDataValues(object reportObject, XmlWriter writer)
		{
			Context.RegisterVerbose("Begin WriteDataValues");

			Context.RegisterVerbose("Begin Chart Surrogate OnWrite");
			var dataValues = reportObject as DataValueCollection;

			if (dataValues == null || dataValues.Count == 0)
			{
				Context.RegisterVerbose("DataValues object passed in is either null or empty");
				return;
			}

			writer.WriteStartElement("DataValues");

			foreach (DataValue dataValue in dataValues)
			{
				writer.WriteStartElement("DataValue");
				// Name is omitted when it equals EmptyString, but Value is always written, as an
				// empty element if needed, so every DataValue element has a Value child.
				if (dataValue.Name != ExpressionInfo.EmptyString) { writer.WriteElementString("Name", (string)dataValue.Name); }
				if (dataValue.Value != ExpressionInfo.EmptyString) { writer.WriteElementString("Value", (string)dataValue.Value); }
				else { writer.WriteElementString("Value", ""); }
				writer.WriteEndElement();
			}
			writer.WriteEndElement();

			Context.RegisterVerbose("End WriteDataValues");
		}
	}

	internal sealed class DefaultValueSerializer :
		ElementSerializer<DefaultValue>
	{
		public DefaultValueSerializer(SerializationContext manager)
			: base(manager, "DefaultValue") { }

		protected override void PopulateDefaultValue(XmlElementReader reader, DefaultValue defaultValue)
		{
			ReadChildElements(
				reader,
				defaultValue,
				ReadDefaultValueElement,
				null);
		}

		/// <summary>
		/// Returns true when the child element was consumed here and false for any other name,
		/// leaving that element to ReadChildElements.
		/// </summary>
		private static bool ReadDefaultValueElement(DefaultValue defaultValue, XmlElementReader reader, ElementSerializer<DefaultValue> serializer)
		{
			switch (reader.LocalName)
			{
				case "DataSetReference":
					defaultValue.DataSetReference = serializer.ReadObject<DataSetReference>("DataSetReference", reader);
					break;
				case "Values":
					// The cast assumes the serializer handed to this callback is a
					// DefaultValueSerializer, which gives access to the private values reader.
					var values = ((DefaultValueSerializer)serializer).ReadDefaultValues(reader);
					defaultValue.Values.AddRange(values);
					break;
				default:
					return false;
			}
			return true;
		}

		/// <summary>
		/// Reads DefaultValues and stores in ExpressionInfoCollection
		/// </summary>
		/// <param name="reader">XmlReader</param>
		/// <returns>ExpressionInfoColelction</returns>
		private ExpressionInfoCollection ReadDefaultValues(XmlElementReader reader)
		{
			Context.RegisterVerbose("Begin ReadDefaultValues");
			var elementName = reader.LocalName;
			var values = new ExpressionInfoCollection();

			if (reader.IsEmptyElement) return values;

			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					// Each child element of Values becomes one value parsed as Variant, whatever
					// the child's name.
					values.Add(ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Variant));
				}
				else if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == elementName)
				{
					break;
				}
			}

			Context.RegisterVerbose("End ReadDefaultValues");
			return values;
		}

		protected override void WriteDefaultValue(XmlWriter writer, DefaultValue defaultValue)
		{
			// A missing DataSetReference counts as empty whenever Values is non-null
			// and empty.
			if (defaultValue.Values == null
				|| (defaultValue.Values.Count == 0
					&& (defaultValue.DataSetReference == null
					|| (defaultValue.DataSetReference.DataSetName.Length == 0
					&& defaultValue.DataSetReference.LabelField.Length == 0
					&& defaultValue.DataSetReference.ValueField.Length == 0))))
			{
				Context.RegisterVerbose("DefaultValues object passed in is either null or empty");
				return;
			}

			writer.WriteStartElement("DefaultValue");

			// A non-null DataSetReference is written even if its fields are empty, as long as
			// Values has items. For example, with zero values and DataSetName "Ds", only
			// DataSetReference is emitted.
			if (defaultValue.DataSetReference != null)
			{
				WriteObject(defaultValue.DataSetReference, "DataSetReference", writer);
			}

			if (defaultValue.Values != null
					&& defaultValue.Values.Count > 0)
			{
				WriteValues(defaultValue.Values, writer);
			}

			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes DefaultValues contianed in ExpresionInfoCollection
		/// </summary>
		/// <param name="values">ExpresionInfoCollection containing DefaultValues</param>
		/// <param name="writer">XmlWriter</param>
		private void WriteValues(ExpressionInfoCollection values, XmlWriter writer)
		{
			Context.RegisterVerbose("Begin WriteValues");

			// A null or empty collection writes no Values element at all.
			if (values == null || values.Count == 0)
			{
				Context.RegisterVerbose("Values passed in is either null or empty");
				return;
			}

			writer.WriteStartElement("Values");

			foreach (ExpressionInfo value in values)
			{
				// The string cast supplies the expression text, and each value becomes its own
				// Value element.
				writer.WriteElementString("Value", (string)value);
			}

			writer.WriteEndElement();

			Context.RegisterVerbose("End WriteValues");
		}
	}
}
