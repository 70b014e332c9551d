/*
 * Reads and writes a DefaultValue element made of an optional dataset reference and a list of
 * literal values. Reading routes child elements through a static handler that delegates
 * DataSetReference to its surrogate and Values to a local loop. Writing skips the element entirely
 * when it would carry nothing.
 */
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Persistence;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Rdl.Surrogates
{
	internal sealed class DefaultValueSurrogate : SurrogateBase<DefaultValue>
	{
		public DefaultValueSurrogate(Manager manager) : base(manager, "DefaultValue")
		{
		}

		protected override void ReadElement(ManagedXmlReader reader, DefaultValue defaultValue)
		{
			ReadNode(reader, defaultValue, ReadDefaultValueProp);
		}

		/// <summary>
		/// Returns true for the two child names it handles, and casts the surrogate argument to
		/// reach the private values reader.
		/// </summary>
		private static bool ReadDefaultValueProp(DefaultValue defaultValue, ManagedXmlReader reader,
			SurrogateBase<DefaultValue> surr)
		{
			switch (reader.LocalName)
			{
				case "DataSetReference":
					defaultValue.DataSetReference =
						surr.ReadUsingSurrogate<DataSetReference>("DataSetReference", reader);
					return true;
				case "Values":
					// AddRange appends, so values already in the collection stay ahead of those
					// just read.
					defaultValue.Values.AddRange(((DefaultValueSurrogate) surr).ReadDefaultValues(reader));
					return true;
			}

			return false;
		}

		private ExpressionInfoCollection ReadDefaultValues(ManagedXmlReader reader)
		{
			string localName = reader.LocalName;
			var ret = new ExpressionInfoCollection();
			if (!reader.IsEmptyElement)
			{
				while (reader.Read())
				{
					switch (reader.NodeType)
					{
						case XmlNodeType.EndElement:
							if (reader.LocalName == localName)
							{
								return ret;
							}

							continue;
						case XmlNodeType.Element:

							// Every child element is taken as a value whatever its name, and its
							// text is parsed as a string-typed expression.
							ret.Add(ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.String));
							break;
					}
				}
			}

			return ret;
		}

		protected override void WriteElement(XmlWriter writer, DefaultValue defaultValue)
		{
			// Nothing is written when there are no values and the dataset reference has empty
			// name, label and value fields, or no dataset reference at all.
			if (defaultValue.Values == null ||
			    (defaultValue.Values.Count == 0 &&
			     (defaultValue.DataSetReference == null ||
			      defaultValue.DataSetReference.DataSetName.Length == 0 &&
			      defaultValue.DataSetReference.LabelField.Length == 0 &&
			      defaultValue.DataSetReference.ValueField.Length == 0)))
				return;
			writer.WriteStartElement(ElementName);
			// Once past the check, a non-null reference is always handed to its surrogate, for
			// example when two values sit alongside a reference whose fields are all empty.
			if (defaultValue.DataSetReference != null)
			{
				WriteUsingSurrogate(defaultValue.DataSetReference, "DataSetReference", writer);
			}

			if (defaultValue.Values != null && defaultValue.Values.Count > 0)
			{
				WriteValues(defaultValue.Values, writer);
			}

			writer.WriteEndElement();
		}

		private void WriteValues(ExpressionInfoCollection values, XmlWriter writer)
		{
			if (values == null || values.Count == 0)
				return;
			writer.WriteStartElement("Values");
			foreach (ExpressionInfo expressionInfo in values)
				writer.WriteElementString("Value", (string) expressionInfo);
			writer.WriteEndElement();
		}
	}
}
