/*
 * Reads and writes a DefaultValue element that holds a DataSetReference, a list of value
 * expressions, or both. OnRead sends a DataSetReference child to the surrogate that the Manager's
 * registry returns for that name and namespace. It sends a Values child to ReadDefaultValues,
 * which parses each entry as a Variant expression. OnWrite mirrors this: it skips the element when
 * nothing meaningful is set and again delegates the reference to the registered surrogate.
 */
using System;
using System.Xml;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.ReportObjectModel.Rdl.Persistence;

namespace GrapeCity.QuaveRen.ReportObjectModel.Rdl.Surrogates
{
	internal sealed class DefaultValueSurrogate : SurrogateBase
	{
		int _linePosition;
		int _lineNumber;

		public DefaultValueSurrogate(Manager manager)
			: base(manager)
		{
		}

		public override string ElementName
		{
			get { return "DefaultValue"; }
		}

		public override Type ObjectType
		{
			get { return typeof(DefaultValue); }
		}

		protected override object OnRead(ManagedXmlReader reader)
		{
			Manager.RegisterVerbose("Begin DefaultValue surrogate OnRead");
			var defaultValue = new DefaultValue();
			if (reader.IsEmptyElement)
			{
				return defaultValue;
			}
			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					SurrogateBase surrogate;
					// Here the cases end with break rather than continue, so the warning sits in
					// default. Either way, control goes back to the next Read.
					switch (reader.LocalName)
					{
						case "DataSetReference":
							Manager.RegisterVerbose("Finding DataSetReference Surrogate");
							surrogate = Manager.Surrogates.GetSurrogate("DataSetReference", Manager.NamespaceUri);
							defaultValue.DataSetReference = surrogate.Read(reader) as DataSetReference;
							break;
						case "Values":
							// The parsed expressions are appended with AddRange to the Values
							// collection that the new DefaultValue already holds.
							defaultValue.Values.AddRange(ReadDefaultValues(reader));
							break;
						default:
							Manager.RegisterWarning("Unexpected node for DefaultValue: {0},", reader.LocalName);
							break;
					}
				}
				else if (reader.NodeType == XmlNodeType.EndElement)
				{
					// The loop ends only at a DefaultValue end tag; the Values end tag is consumed
					// inside ReadDefaultValues.
					if (ElementName == reader.LocalName)
						break;
				}
			}
			Manager.RegisterVerbose("End DefaultValue surrogate OnRead");
			return defaultValue;
		}

		ExpressionInfoCollection ReadDefaultValues(ManagedXmlReader reader)
		{
			Manager.RegisterVerbose("Begin ReadDefaultValues");
			var elementName = reader.LocalName;
			var expressionInfos = new ExpressionInfoCollection();
			if (reader.IsEmptyElement)
			{
				return expressionInfos;
			}
			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					// Every child element, whatever its name, is read as text and parsed with
					// ExpressionResultType.Variant.
					expressionInfos.Add(ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Variant));
				}
				else if (reader.NodeType == XmlNodeType.EndElement)
				{
					if (reader.LocalName == elementName)
						break;
				}
			}
			Manager.RegisterVerbose("End ReadDefaultValues");
			return expressionInfos;
		}

		protected override void OnWrite(object defaultValueObject, XmlWriter writer)
		{
			Manager.RegisterVerbose("Begin DefaultValue Surrogate OnWrite");
			var defaultValue = defaultValueObject as DefaultValue;
			// The element is skipped when Values is null, or when Values is empty and the
			// DataSetReference is either null or has an empty DataSetName, LabelField and
			// ValueField. For example, no values plus a reference with only DataSetName set still
			// writes the element.
			if (defaultValue.Values == null
				|| (defaultValue.Values.Count == 0 &&
					(defaultValue.DataSetReference == null ||
					defaultValue.DataSetReference.DataSetName.Length == 0 &&
					defaultValue.DataSetReference.LabelField.Length == 0 &&
					defaultValue.DataSetReference.ValueField.Length == 0)))
			{
				Manager.RegisterVerbose("DefaultValues object passed in is either null or empty");
				return;
			}
			writer.WriteStartElement("DefaultValue");
			// Once the check above lets the element through, the reference is written whenever it
			// is non-null, even if all its fields are empty.
			if (defaultValue.DataSetReference != null)
			{
				Manager.RegisterVerbose("Finding DataSetReference Surrogate");
				SurrogateBase surrogate = Manager.Surrogates.GetSurrogate("DataSetReference", NamespaceURI);
				Manager.RegisterVerbose("Returned DataSetReference Surrogate");
				surrogate.Write(defaultValue.DataSetReference, writer);
			}
			if (defaultValue.Values != null && defaultValue.Values.Count > 0)
				WriteValues(defaultValue.Values, writer);
			writer.WriteEndElement();
			Manager.RegisterVerbose("End DefaultValue Surrogate OnWrite");
		}

		void WriteValues(ExpressionInfoCollection values, XmlWriter writer)
		{
			Manager.RegisterVerbose("Begin WriteValues");
			// An empty list writes no Values wrapper at all, rather than an empty one.
			if (values == null || values.Count == 0)
			{
				Manager.RegisterVerbose("Values passed in is either null or empty");
				return;
			}
			writer.WriteStartElement("Values");
			foreach (ExpressionInfo expressionInfo in values)
				writer.WriteElementString("Value", expressionInfo);
			writer.WriteEndElement();
			Manager.RegisterVerbose("End WriteValues");
		}
	}
}
