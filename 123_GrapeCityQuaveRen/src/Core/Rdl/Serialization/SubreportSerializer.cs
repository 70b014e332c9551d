/*
 * Reads and writes a subreport report item as XML. When reading, each attribute and child element
 * goes first to the shared item reader and then to the subreport's own element names. Parameters
 * are read through a nested collection callback that also takes each parameter's name from its
 * attribute. When writing, a Subreport element is emitted with its children in a fixed order, and
 * most values that are empty or equal to a default are left out. ReportName is always written, and
 * parameters are written through WriteParameters.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.Enterprise.Data.Expressions;
using System.Xml;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
	internal sealed class SubreportSerializer : ReportItemSerializer<PageReportModel.Subreport>
	{
		/// <summary>
		/// The base serializer receives the shared serialization context and the element name this
		/// serializer handles.
		/// </summary>
		public SubreportSerializer(SerializationContext manager) : base(manager, "Subreport")
		{
		}

		protected override void ReadItemContent2(NamespaceMappingXmlReader reader, PageReportModel.Subreport subreport)
		{
			// The first callback returns true when it consumed the current element and false to
			// leave it unhandled. The final lambda sets the item's name from its Name attribute.
			ReadAttributesAndChildren(reader, subreport, (item, itemReader, serializer) =>
			{
				// Attributes and elements common to all report items are tried before any
				// subreport-specific names.
				if (ReadItemAttribute(itemReader, item, serializer))
					return true;
				switch (itemReader.LocalName)
				{
					case "KeepTogether":
						item.KeepTogether = RdlReaderExtensions.Read(itemReader, item.KeepTogether);
						return true;
					case "InheritStyleSheet":
						item.InheritStyleSheet = RdlReaderExtensions.Read(itemReader, item.InheritStyleSheet);
						return true;
					case "MergeTransactions":
						item.MergeTransactions = RdlReaderExtensions.Read(itemReader, item.MergeTransactions);
						return true;
					case "SubstituteThemeOnSubreport":
						item.SubstituteThemeOnSubreport = RdlReaderExtensions.Read(itemReader, item.SubstituteThemeOnSubreport);
						return true;
					case "Action":
						item.Action = serializer.ReadSurrogate<PageReportModel.Action>(itemReader);
						return true;
					case "LinkToChild":
						item.LinkToChild = itemReader.ReadString();
						return true;
					case "NoRows":
						item.NoRows = ReadExpression(itemReader);
						return true;
					case "Parameters":
						// Parsed parameters are appended to the existing collection rather than
						// replacing it. Inside each Parameter, only Omit and Value are consumed,
						// any other child returns false, and the name comes from the Name
						// attribute.
						item.Parameters.AddRange(serializer.ReadCollection<PageReportModel.Parameter>(itemReader, new PageReportModel.ParameterCollection(), "Parameter", (param, paramReader, paramSerializer) =>
						{
							switch (paramReader.LocalName)
							{
								case "Omit":
									param.Omit = ReadBooleanExpression(paramReader);
									break;
								case "Value":
									param.Value = ReadExpression(paramReader);
									break;
								default:
									return false;
							}
							return true;
						}, (param, paramReader) => param.Name = paramReader.GetAttribute("Name"), false));
						return true;
					case "ReportName":
						item.ReportName = itemReader.ReadString();
						return true;
					case "LayerName":
						item.LayerName = itemReader.ReadString();
						return true;
					case "PageName":
						item.PageName = itemReader.ReadString();
						return true;
					case "OverflowName":
						item.OverflowName = itemReader.ReadString();
						return true;
				}
				return false;
			}, (item, itemReader) => item.Name = itemReader.GetAttribute("Name"));
		}

		protected override void WriteItemContent2(XmlWriter writer, PageReportModel.Subreport subreport)
		{
			// Child elements are written in this order regardless of how they were read.
			writer.WriteStartElement("Subreport");
			writer.WriteAttributeString("Name", subreport.Name);
			WriteItemAttributes(writer, subreport);
			WriteSurrogateNamed(subreport.Action, "Action", writer);
			WriteSurrogateNamed(subreport.Custom, "Custom", writer);
			// The element is written only when it is non-empty and differs from the item name. For
			// example, Name "Sub1" with DataElementName "Sub1" writes nothing.
			if (subreport.DataElementName.Length > 0 && subreport.DataElementName != subreport.Name)
			{
				writer.WriteElementString("DataElementName", subreport.DataElementName);
			}

			// DataElementOutput and KeepTogether are compared against the defaults held by the
			// shared context, so only non-default values appear.
			if (subreport.DataElementOutput != Manager2.Defaults.DataElementOutputDefault)
			{
				writer.WriteElementString("DataElementOutput", subreport.DataElementOutput.ToString());
			}

			if (subreport.KeepTogether != Manager2.Defaults.KeepTogetherDefault)
			{
				writer.WriteElementString("KeepTogether", XmlConvert.ToString(subreport.KeepTogether));
			}

			WriteValue(writer, "Label", subreport.Label, IsNotEmptyExpression);
			WriteValue(writer, "LinkToChild", subreport.LinkToChild, IsNotEmptyString);
			// MergeTransactions and SubstituteThemeOnSubreport are written only when true, while
			// InheritStyleSheet below is written only when false.
			if (subreport.MergeTransactions)
			{
				writer.WriteElementString("MergeTransactions", XmlConvert.ToString(subreport.MergeTransactions));
			}

			if (subreport.SubstituteThemeOnSubreport)
			{
				RdlWriterExtensions.WriteDDElementString(writer, "SubstituteThemeOnSubreport", XmlConvert.ToString(subreport.SubstituteThemeOnSubreport), Manager2);
			}

			if (!subreport.InheritStyleSheet)
			{
				RdlWriterExtensions.WriteDDElementString(writer, "InheritStyleSheet", XmlConvert.ToString(subreport.InheritStyleSheet), Manager2);
			}

			WriteValue(writer, "NoRows", subreport.NoRows, IsNotEmptyExpression);
			if (subreport.Parameters != null)
			{
				WriteParameters(subreport.Parameters, writer);
			}

			// ReportName is written unconditionally, even when it is empty.
			writer.WriteElementString("ReportName", subreport.ReportName);
			WriteValue(writer, "ToolTip", subreport.ToolTip, IsNotEmptyExpression);
			if (!string.IsNullOrEmpty(subreport.OverflowName))
			{
				RdlWriterExtensions.WriteDDElementString(writer, "OverflowName", subreport.OverflowName, Manager2);
			}

			WriteValue(writer, "PageName", subreport.PageName, IsNotEmptyExpression);
			writer.WriteEndElement();
		}
		private void WriteParameters(PageReportModel.ParameterCollection parameters, XmlWriter writer)
		{
			// A null or empty collection produces no Parameters element at all.
			if (parameters == null || parameters.Count == 0)
			{
				return;
			}

			// Only the first parameter's name is checked, and an empty name there suppresses every
			// parameter.
			if (parameters[0].Name.Length == 0)
			{
				return;
			}

			writer.WriteStartElement("Parameters");
			foreach (PageReportModel.Parameter parameter in parameters)
			{
				writer.WriteStartElement("Parameter");
				writer.WriteAttributeString("Name", parameter.Name);
				// Omit is written only when it is non-empty and its expression text is not exactly
				// "false". For example, "=true" is written, but "false" is dropped.
				if (((string)parameter.Omit).Length > 0 && parameter.Omit.Expression != "false")
				{
					writer.WriteElementString("Omit", parameter.Omit);
				}

				// Every Parameter gets a Value child, and an empty value becomes an empty element
				// rather than being left out.
				if (parameter.Value != ExpressionInfo.EmptyString)
				{
					writer.WriteElementString("Value", parameter.Value);
				}
				else
				{
					writer.WriteElementString("Value", "");
				}

				writer.WriteEndElement();
			}

			writer.WriteEndElement();
		}
	}
}
