/*
 * Reads and writes a single ReportParameter element together with its nested ValidValues block.
 * ReadCore takes the Name attribute, then walks the descendants until the closing ReportParameter
 * tag, parsing flags, enums and expressions. It hands DefaultValue to a surrogate and ValidValues
 * to ReadValidValues, which in turn uses ReadParameterValues and ReadOrderBy. Bad boolean or enum
 * text is reported to ValueValidator with the position stored in lineNumber and linePosition.
 * WriteCore always writes Name and DataType, writes most other values only when they differ from
 * the context defaults, and then writes ValidValues and DefaultValue.
 */
using GrapeCity.QuaveRen.PageReportModel;
using System;
using System.Linq;
using System.Xml;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	internal sealed class ReportParameterSerializer : GrapeCity.QuaveRen.Core.Rdl.Serialization.RdlSerializer
	{
		/// <summary>
		/// Position of the last element start seen by ReadCore, used in error reports. The nested
		/// readers never update it, so an error inside OrderBy points at the enclosing ValidValues
		/// element.
		/// </summary>
		private int lineNumber;

		private int linePosition;

		public ReportParameterSerializer(GrapeCity.QuaveRen.Core.Rdl.Serialization.SerializationContext manager) : base(manager)
		{
		}

		public override System.Type ObjectType
		{
			get
			{
				return typeof(GrapeCity.QuaveRen.PageReportModel.ReportParameter);
			}
		}

		public override string ElementName
		{
			get
			{
				return "ReportParameter";
			}
		}

		protected override object ReadCore(GrapeCity.QuaveRen.Core.Rdl.Serialization.NamespaceMappingXmlReader a)
		{
			GrapeCity.QuaveRen.PageReportModel.ReportParameter parameter = new GrapeCity.QuaveRen.PageReportModel.ReportParameter();

			// Only the Name attribute is read, and any other attributes are ignored.
			if (a.AttributeCount > 0)
			{
				parameter.Name = a.GetAttribute("Name");

				a.MoveToElement();
			}

			// The loop visits every node below the parameter that is not consumed elsewhere, so
			// children of an unlisted element pass through the same switch. It stops at the
			// ReportParameter end tag.
			while (a.Read())
			{
				if (a.NodeType == XmlNodeType.Element)
				{
					// Saved before ReadBool or ReadString advance the reader, so errors report
					// where the element started.
					this.lineNumber = a.LineNumber;

					this.linePosition = a.LinePosition;

					switch (a.LocalName)
					{
						case "Multiline":
							{
								parameter.Multiline = a.ReadBool();

								break;
							}
						case "SelectAllValue":
							{
								// SelectAllValue is parsed with a String result type, whereas
								// Prompt below uses StringEvaluation.
								parameter.SelectAllValue = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.Parse(a.ReadString(), GrapeCity.Enterprise.Data.Expressions.ExpressionResultType.String);

								break;
							}
						case "DateOnly":
							{
								parameter.DateOnly = a.ReadBool();

								break;
							}
						case "DisplayFormat":
							{
								parameter.DisplayFormat = a.ReadString();

								break;
							}
						case "AllowBlank":
							{
								try
								{
									parameter.AllowBlank = a.ReadBool();
								}
								catch (System.FormatException)
								{
									// When the text cannot be parsed, the error is reported with
									// the saved position and the assignment is skipped.
									GrapeCity.QuaveRen.Core.Rdl.Serialization.ValueValidator.ProcessInvalidDataTypeError("AllowBlank", this.lineNumber, this.linePosition);
								}

								break;
							}
						case "DataType":
							{
								try
								{
									// Enum.Parse matches member names case-sensitively and throws
									// ArgumentException for unknown text, which is caught and
									// reported.
									parameter.DataType = (GrapeCity.QuaveRen.PageReportModel.ReportParameterDataType)System.Enum.Parse(typeof(GrapeCity.QuaveRen.PageReportModel.ReportParameterDataType), a.ReadString());
								}
								catch (System.ArgumentException)
								{
									GrapeCity.QuaveRen.Core.Rdl.Serialization.ValueValidator.ProcessInvalidDataTypeError(a.LocalName, this.lineNumber, this.linePosition);
								}

								break;
							}
						case "DefaultValue":
							{
								GrapeCity.QuaveRen.Core.Rdl.Serialization.RdlSerializer surrogate = this.Manager2.Surrogates.GetSurrogate(typeof(GrapeCity.QuaveRen.PageReportModel.DefaultValue));

								// The cast yields null when the surrogate returns something other
								// than a DefaultValue.
								parameter.DefaultValue = surrogate.Read(a) as GrapeCity.QuaveRen.PageReportModel.DefaultValue;

								break;
							}
						case "MultiValue":
							{
								try
								{
									parameter.MultiValue = a.ReadBool();

									// MultiValue and Nullable exclude each other, and a true
									// MultiValue clears Nullable. The same check after reading
									// Nullable makes the result independent of element order.
									// Nullable=true followed by MultiValue=true ends with Nullable
									// false, and so does the reverse.
									if (parameter.MultiValue)
									{
										parameter.Nullable = false;
									}
								}
								catch (System.FormatException)
								{
									GrapeCity.QuaveRen.Core.Rdl.Serialization.ValueValidator.ProcessInvalidDataTypeError("MultiValue", this.lineNumber, this.linePosition);
								}

								break;
							}
						case "Nullable":
							{
								try
								{
									parameter.Nullable = a.ReadBool();

									// Repeats the rule for the case where Nullable comes after
									// MultiValue.
									if (parameter.MultiValue)
									{
										parameter.Nullable = false;
									}
								}
								catch (System.FormatException)
								{
									GrapeCity.QuaveRen.Core.Rdl.Serialization.ValueValidator.ProcessInvalidDataTypeError("Nullable", this.lineNumber, this.linePosition);
								}

								break;
							}
						case "Hidden":
							{
								try
								{
									parameter.Hidden = a.ReadBool();
								}
								catch (System.FormatException)
								{
									GrapeCity.QuaveRen.Core.Rdl.Serialization.ValueValidator.ProcessInvalidDataTypeError("Hidden", this.lineNumber, this.linePosition);
								}

								break;
							}
						case "Prompt":
							{
								parameter.Prompt = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.Parse(a.ReadString(), GrapeCity.Enterprise.Data.Expressions.ExpressionResultType.StringEvaluation);

								break;
							}
						case "UsedInQuery":
							{
								try
								{
									parameter.UsedInQuery = (GrapeCity.QuaveRen.PageReportModel.ReportParameterUsedInQuery)System.Enum.Parse(typeof(GrapeCity.QuaveRen.PageReportModel.ReportParameterUsedInQuery), a.ReadString());
								}
								catch (System.ArgumentException)
								{
									GrapeCity.QuaveRen.Core.Rdl.Serialization.ValueValidator.ProcessInvalidDataTypeError(a.LocalName, this.lineNumber, this.linePosition);
								}

								break;
							}
						case "ValidValues":
							{
								// Replaces any previous ValidValues object with a freshly read
								// one.
								parameter.ValidValues = this.ReadValidValues(a);

								break;
							}
					}
				}
				else if (a.NodeType == XmlNodeType.EndElement && a.LocalName == "ReportParameter")
				{
					// Reaching the parameter's end tag ends the read, with the reader left on that
					// tag.
					break;
				}
			}

			return parameter;
		}

		/// <summary>
		/// Element order is fixed. It runs AllowBlank, DataType, Nullable, Prompt, then the DD
		/// extension elements Multiline, SelectAllValue, DateOnly and DisplayFormat. UsedInQuery,
		/// MultiValue, Hidden, ValidValues and DefaultValue follow.
		/// </summary>
		protected override void WriteCore(object a, System.Xml.XmlWriter b)
		{
			GrapeCity.QuaveRen.PageReportModel.ReportParameter parameter = a as GrapeCity.QuaveRen.PageReportModel.ReportParameter;

			b.WriteStartElement("ReportParameter");

			b.WriteAttributeString("Name", parameter.Name);

			if (parameter.AllowBlank != this.Manager2.Defaults.AllowBlanksDefault)
			{
				b.WriteElementString("AllowBlank", System.Xml.XmlConvert.ToString(parameter.AllowBlank));
			}

			// DataType is always written, even when it holds its default.
			b.WriteElementString("DataType", parameter.DataType.ToString());

			if (parameter.Nullable != this.Manager2.Defaults.ReportParameterNullableDefault)
			{
				b.WriteElementString("Nullable", System.Xml.XmlConvert.ToString(parameter.Nullable));
			}

			// Prompt is omitted when null or empty.
			if (!GrapeCity.Enterprise.Data.Expressions.ExpressionExtensions.IsNullOrEmpty(parameter.Prompt))
			{
				b.WriteElementString("Prompt", (string)parameter.Prompt);
			}

			if (parameter.Multiline != this.Manager2.Defaults.ReportParameterMultilineDefault)
			{
				// Extension values go through the DD element writer with the context, while
				// standard RDL values use plain WriteElementString.
				GrapeCity.QuaveRen.Core.Rdl.Serialization.RdlWriterExtensions.WriteDDElementString(b, "Multiline", System.Xml.XmlConvert.ToString(parameter.Multiline), this.Manager2);
			}

			if (!parameter.SelectAllValue.IsEmptyString)
			{
				GrapeCity.QuaveRen.Core.Rdl.Serialization.RdlWriterExtensions.WriteDDElementString(b, "SelectAllValue", (string)parameter.SelectAllValue, this.Manager2);
			}

			if (parameter.DateOnly != this.Manager2.Defaults.ReportParameterDateOnlyDefault)
			{
				GrapeCity.QuaveRen.Core.Rdl.Serialization.RdlWriterExtensions.WriteDDElementString(b, "DateOnly", System.Xml.XmlConvert.ToString(parameter.DateOnly), this.Manager2);
			}

			// A DisplayFormat made only of whitespace is treated as absent.
			if (!string.IsNullOrWhiteSpace(parameter.DisplayFormat))
			{
				GrapeCity.QuaveRen.Core.Rdl.Serialization.RdlWriterExtensions.WriteDDElementString(b, "DisplayFormat", parameter.DisplayFormat, this.Manager2);
			}

			if (parameter.UsedInQuery != this.Manager2.Defaults.UsedInQueryDefault)
			{
				b.WriteElementString("UsedInQuery", parameter.UsedInQuery.ToString());
			}

			if (parameter.MultiValue != this.Manager2.Defaults.MultiValueDefault)
			{
				b.WriteElementString("MultiValue", System.Xml.XmlConvert.ToString(parameter.MultiValue));
			}

			if (parameter.Hidden != this.Manager2.Defaults.ReportParameterHiddenDefault)
			{
				b.WriteElementString("Hidden", System.Xml.XmlConvert.ToString(parameter.Hidden));
			}

			this.WriteValidValues(parameter.ValidValues, b);

			// DefaultValue is always handed to its surrogate, which then decides how an empty
			// value is handled.
			GrapeCity.QuaveRen.Core.Rdl.Serialization.RdlSerializer defaultValueSrg = this.Manager2.Surrogates.GetSurrogate(typeof(GrapeCity.QuaveRen.PageReportModel.DefaultValue));

			defaultValueSrg.Write(parameter.DefaultValue, b);

			b.WriteEndElement();
		}

		private void WriteValidValues(GrapeCity.QuaveRen.PageReportModel.ValidValues a, System.Xml.XmlWriter b)
		{
			// Nothing is written for a null or empty ValidValues, so no empty ValidValues element
			// appears.
			if (a == null || IsValidValuesEmpty(a))
			{
				return;
			}

			b.WriteStartElement("ValidValues");

			if (a.DataSetReference != null)
			{
				// The DataSetReference serializer is looked up by element name and this
				// serializer's namespace. If none is registered, the reference is left out without
				// notice.
				GrapeCity.QuaveRen.Core.Rdl.Serialization.RdlSerializer surrogate = this.Manager2.Surrogates.GetSurrogate("DataSetReference", this.NamespaceURI);

				if (surrogate != null)
				{
					surrogate.Write(a.DataSetReference, b);
				}
			}

			if (a.ParameterValues != null)
			{
				this.WriteParameterValues(a.ParameterValues, b);
			}

			if (a.OrderBy != null)
			{
				this.WriteOrderBy(a.OrderBy, b);
			}

			b.WriteEndElement();
		}

		/// <summary>
		/// Empty means no parameter values and no DataSetReference field with text. For example,
		/// zero values with a DataSetReference whose only set field is ValueField "id" counts as
		/// not empty and is written.
		/// </summary>
		private static bool IsValidValuesEmpty(GrapeCity.QuaveRen.PageReportModel.ValidValues a)
		{
			if (a.ParameterValues.Count > 0)
			{
				return false;
			}

			if (a.DataSetReference == null)
			{
				return true;
			}

			if (a.DataSetReference.DataSetName.Length > 0)
			{
				return false;
			}

			if (a.DataSetReference.LabelField.Length > 0)
			{
				return false;
			}

			if (a.DataSetReference.ValueField.Length > 0)
			{
				return false;
			}

			return true;
		}

		private void WriteParameterValues(GrapeCity.QuaveRen.PageReportModel.ParameterValueCollection a, System.Xml.XmlWriter b)
		{
			if (a == null || a.Count == 0)
			{
				return;
			}

			b.WriteStartElement("ParameterValues");

			foreach (GrapeCity.QuaveRen.PageReportModel.ParameterValue pm in a)
			{
				b.WriteStartElement("ParameterValue");

				// Label is written only when it is not EmptyString. Value always appears, as an
				// empty string when unset.
				if (pm.Label != GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.EmptyString)
				{
					b.WriteElementString("Label", pm.Label.ToString());
				}

				b.WriteElementString("Value", pm.Value != GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.EmptyString ? pm.Value.ToString() : "");

				b.WriteEndElement();
			}

			b.WriteEndElement();
		}

		private void WriteOrderBy(GrapeCity.QuaveRen.PageReportModel.OrderBy a, System.Xml.XmlWriter b)
		{
			if (a == null)
			{
				return;
			}

			// An OrderBy with condition None writes nothing, even if Direction was changed.
			// Otherwise both Condition and Direction are written as enum names.
			if (a.Condition == GrapeCity.QuaveRen.PageReportModel.OrderByCondition.None)
			{
				return;
			}

			GrapeCity.QuaveRen.Core.Rdl.Serialization.RdlWriterExtensions.WriteDDStartElement(b, "OrderBy", this.Manager2);

			b.WriteElementString("Condition", a.Condition.ToString());

			b.WriteElementString("Direction", a.Direction.ToString());

			b.WriteEndElement();
		}

		private GrapeCity.QuaveRen.PageReportModel.ValidValues ReadValidValues(GrapeCity.QuaveRen.Core.Rdl.Serialization.NamespaceMappingXmlReader a)
		{
			// The starting element name is remembered so the loop stops at its own end tag.
			string rootName = a.LocalName;

			GrapeCity.QuaveRen.PageReportModel.ValidValues validValues = new GrapeCity.QuaveRen.PageReportModel.ValidValues();

			// A self-closing element has no end tag, so this returns at once. Otherwise the loop
			// would read past it into sibling elements.
			if (a.IsEmptyElement)
			{
				return validValues;
			}

			while (a.Read())
			{
				if (a.NodeType == XmlNodeType.Element)
				{
					switch (a.LocalName)
					{
						case "DataSetReference":
							{
								GrapeCity.QuaveRen.Core.Rdl.Serialization.RdlSerializer surrogate = this.Manager2.Surrogates.GetSurrogate("DataSetReference", this.Manager2.NamespaceUri);

								if (surrogate == null)
								{
									// Without a registered DataSetReference serializer the element
									// is skipped and DataSetReference stays unset.
									break;
								}

								validValues.DataSetReference = surrogate.Read(a) as GrapeCity.QuaveRen.PageReportModel.DataSetReference;

								break;
							}
						case "ParameterValues":
							{
								// Read values are appended to the collection that the new
								// ValidValues already holds.
								GrapeCity.QuaveRen.Rdl.Tools.CollectionExtensions.AddRange<GrapeCity.QuaveRen.PageReportModel.ParameterValueCollection, GrapeCity.QuaveRen.PageReportModel.ParameterValue>(validValues.ParameterValues, this.ReadParameterValues(a));

								break;
							}
						case "OrderBy":
							{
								GrapeCity.QuaveRen.PageReportModel.OrderBy itemsOrderBy = this.ReadOrderBy(a);

								// Condition and Direction are copied into the existing OrderBy
								// object rather than replacing it.
								validValues.OrderBy.Condition = itemsOrderBy.Condition;

								validValues.OrderBy.Direction = itemsOrderBy.Direction;

								break;
							}
					}
				}
				else if (a.NodeType == XmlNodeType.EndElement && a.LocalName == rootName)
				{
					break;
				}
			}

			return validValues;
		}

		/// <summary>
		/// Every element directly under the collection starts a new ParameterValue, whatever its
		/// name. An inner loop fills Label and Value until a ParameterValue end tag, and the value
		/// is then added.
		/// </summary>
		private GrapeCity.QuaveRen.PageReportModel.ParameterValueCollection ReadParameterValues(GrapeCity.QuaveRen.Core.Rdl.Serialization.NamespaceMappingXmlReader a)
		{
			string rootName = a.LocalName;

			GrapeCity.QuaveRen.PageReportModel.ParameterValueCollection values = new GrapeCity.QuaveRen.PageReportModel.ParameterValueCollection();

			if (a.IsEmptyElement)
			{
				return values;
			}

			while (a.Read())
			{
				if (a.NodeType == XmlNodeType.Element)
				{
					GrapeCity.QuaveRen.PageReportModel.ParameterValue pmvalues = new GrapeCity.QuaveRen.PageReportModel.ParameterValue();

					while (a.Read())
					{
						if (a.NodeType == XmlNodeType.Element)
						{
							switch (a.LocalName)
							{
								case "Label":
									{
										pmvalues.Label = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.Parse(a.ReadString());

										break;
									}
								case "Value":
									{
										// Value is parsed with a String result type, and Label
										// with the parser's default.
										pmvalues.Value = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.Parse(a.ReadString(), GrapeCity.Enterprise.Data.Expressions.ExpressionResultType.String);

										break;
									}
							}
						}
						else if (a.NodeType == XmlNodeType.EndElement && a.LocalName == "ParameterValue")
						{
							break;
						}
					}

					values.Add(pmvalues);
				}
				else if (a.NodeType == XmlNodeType.EndElement && a.LocalName == rootName)
				{
					break;
				}
			}

			return values;
		}

		private GrapeCity.QuaveRen.PageReportModel.OrderBy ReadOrderBy(GrapeCity.QuaveRen.Core.Rdl.Serialization.NamespaceMappingXmlReader a)
		{
			// Reads Condition and Direction until the end tag of the starting element. Parse
			// errors are reported with the position saved by ReadCore.
			string rootName = a.LocalName;

			GrapeCity.QuaveRen.PageReportModel.OrderBy order = new GrapeCity.QuaveRen.PageReportModel.OrderBy();

			while (a.Read())
			{
				if (a.NodeType == System.Xml.XmlNodeType.Element)
				{
					switch (a.LocalName)
					{
						case "Condition":
							{
								try
								{
									order.Condition = (GrapeCity.QuaveRen.PageReportModel.OrderByCondition)System.Enum.Parse(typeof(GrapeCity.QuaveRen.PageReportModel.OrderByCondition), a.ReadString());
								}
								catch (System.ArgumentException)
								{
									GrapeCity.QuaveRen.Core.Rdl.Serialization.ValueValidator.ProcessInvalidDataTypeError(a.LocalName, this.lineNumber, this.linePosition);
								}

								break;
							}
						case "Direction":
							{
								try
								{
									order.Direction = (GrapeCity.QuaveRen.PageReportModel.OrderByDirection)System.Enum.Parse(typeof(GrapeCity.QuaveRen.PageReportModel.OrderByDirection), a.ReadString());
								}
								catch (System.ArgumentException)
								{
									GrapeCity.QuaveRen.Core.Rdl.Serialization.ValueValidator.ProcessInvalidDataTypeError(a.LocalName, this.lineNumber, this.linePosition);
								}

								break;
							}
					}
				}
				else if (a.NodeType == System.Xml.XmlNodeType.EndElement && a.LocalName == rootName)
				{
					break;
				}
			}

			return order;
		}
	}
}
