/*
 * Reads and writes a DataValues element as a DataValueCollection of name/value expression pairs.
 * OnRead treats each child element as one DataValue and runs an inner loop over its Name and Value
 * children until a DataValue end tag, then adds the item. The outer loop stops at the end tag that
 * matches the element it started on. OnWrite does the inverse and writes nothing for a null or
 * empty collection.
 */
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.ReportObjectModel.Rdl.Persistence;
using System;
using System.Xml;

namespace GrapeCity.QuaveRen.ReportObjectModel.Rdl.Surrogates
{
	internal sealed class DataValuesSurrogate : SurrogateBase
	{
		public DataValuesSurrogate(Manager manager)
			: base(manager)
		{
		}

		public override string ElementName
		{
			get { return "DataValues"; }
		}

		public override Type ObjectType
		{
			get { return typeof(DataValue); }
		}

		protected override object OnRead(ManagedXmlReader reader)
		{
			Manager.RegisterVerbose("Begin ReadDataValues");
			string elementName = reader.LocalName;
			DataValueCollection dataValues = new DataValueCollection();
			// A self-closing DataValues element yields an empty collection without reading
			// further.
			if (reader.IsEmptyElement)
			{
				return dataValues;
			}
			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					DataValue dv = new DataValue();
					// The inner loop reads past the child's start tag without checking its name,
					// so any element at this level is collected as a DataValue.
					while (reader.Read())
					{
						if (reader.NodeType == XmlNodeType.Element)
						{
							switch (reader.LocalName)
							{
								case "Value":
									{
										// Name and Value are both parsed as expressions.
										dv.Value = ExpressionInfo.Parse(reader.ReadString());
										continue;
									}
								case "Name":
									{
										dv.Name = ExpressionInfo.Parse(reader.ReadString());
										continue;
									}
							}
							Manager.RegisterWarning("Unexpected node for DataValue: {0},", reader.LocalName);
						}
						else if (reader.NodeType == XmlNodeType.EndElement)
						{
							if (reader.LocalName == "DataValue")
								break;
						}
					}
					dataValues.Add(dv);
				}
				else if (reader.NodeType == XmlNodeType.EndElement)
				{
					if (reader.LocalName == elementName)
						break;
				}
			}
			Manager.RegisterVerbose("End ReadDataValue");
			return dataValues;
		}

		protected override void OnWrite(object reportObject, XmlWriter writer)
		{
			Manager.RegisterVerbose("Begin WriteDataValues");
			Manager.RegisterVerbose("Begin Chart Surrogate OnWrite");
			var dataValues = reportObject as DataValueCollection;
			if (dataValues == null || dataValues.Count == 0)
			{
				Manager.RegisterVerbose("DataValues object passed in is either null or empty");
				return;
			}
			writer.WriteStartElement("DataValues");
			foreach (DataValue dv in dataValues)
			{
				writer.WriteStartElement("DataValue");
				if (dv.Name != ExpressionInfo.EmptyString)
					writer.WriteElementString("Name", dv.Name);
				// Value is always emitted, as an empty element when it equals
				// ExpressionInfo.EmptyString, whereas Name is left out in that case.
				if (dv.Value != ExpressionInfo.EmptyString)
					writer.WriteElementString("Value", dv.Value);
				else
					writer.WriteElementString("Value", "");
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
			Manager.RegisterVerbose("End WriteDataValues");
		}
	}
}
