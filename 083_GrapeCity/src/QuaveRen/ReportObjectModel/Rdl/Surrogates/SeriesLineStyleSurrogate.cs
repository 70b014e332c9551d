using Newtonsoft.Json;
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.ReportObjectModel.Rdl.Persistence;
using GrapeCity.QuaveRen.ReportsCore.ReportObjectModel.Rdl.Surrogates;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.ReportObjectModel.Rdl.Surrogates
{
	/// <summary>
	///  Represents the SeriesLineStyle surrogate used while reading xml definition.
	/// </summary>
	internal sealed class SeriesLineStyleSurrogate : SurrogateBase<Style>
	{
		/// <summary>
		/// Initializes a new instance of <see cref="SeriesLineStyleSurrogate"/> class.
		/// </summary>
		/// <param name="manager"><see cref="Manager"/> instance.</param>
		public SeriesLineStyleSurrogate(Manager manager) : base(manager, "SeriesLineStyle") { }

		/// <summary>
		/// Reads one BorderWidth element up to its own end tag; only the Default child is
		/// understood and every other child is logged and skipped.
		/// </summary>
		private void ReadBorderWidth(ManagedXmlReader reader, BorderWidth parent)
		{
			Manager.RegisterVerbose("Begin ReadBorderColorStyleWidth for {0}", reader.LocalName);
			// The name is captured before reading on, because the loop stops at the end tag
			// carrying this same name.
			string elementName = reader.LocalName;
			if (reader.IsEmptyElement)
				return;
			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					switch (reader.LocalName)
					{
						case nameof(BorderWidth.Default):
							// The width is validated as a length expression within the range 0.25
							// to 20 before it is stored.
							parent.Default = SurrogateCommon.ValidateLengthExpression(reader.ReadString(), nameof(BorderWidth.Default), .25f, 20f);
							break;
						default:
							Manager.RegisterWarning("Unexpected node for BorderColorStyleWidth: {0},", reader.LocalName);
							reader.Skip();
							break;
					}
				}
				else if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == elementName)
				{
					break;
				}
			}
			Manager.RegisterVerbose("End ReadBorderColorStyleWidth");
		}

		/// <summary>
		/// Reads one BorderStyle element; only Default is kept and is parsed as an expression.
		/// </summary>
		private void ReadBorderStyle(ManagedXmlReader reader, BorderStyle parent)
		{
			Manager.RegisterVerbose("Begin ReadBorderColorStyleWidth for {0}", reader.LocalName);
			string elementName = reader.LocalName;
			if (reader.IsEmptyElement)
				return;
			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					switch (reader.LocalName)
					{
						case nameof(BorderStyle.Default): 
							parent.Default = ExpressionInfo.Parse(reader.ReadString());
							break;  
						default:
							Manager.RegisterWarning("Unexpected node for BorderColorStyleWidth: {0},", reader.LocalName);
							reader.Skip();
							break;
					}
				}
				else if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == elementName)
				{
					break;
				}
			}
			Manager.RegisterVerbose("End ReadBorderColorStyleWidth");
		}

		/// <summary>
		/// Reads one BorderColor element; only Default is kept and is parsed as an expression.
		/// </summary>
		private void ReadBorderColor(ManagedXmlReader reader, BorderColor parent)
		{
			Manager.RegisterVerbose("Begin ReadBorderColorStyleWidth for {0}", reader.LocalName);
			string elementName = reader.LocalName;
			if (reader.IsEmptyElement)
				return;
			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					switch (reader.LocalName)
					{
						case nameof(BorderColor.Default):
							parent.Default = ExpressionInfo.Parse(reader.ReadString());
							break;
						default:
							Manager.RegisterWarning("Unexpected node for BorderColorStyleWidth: {0},", reader.LocalName);
							reader.Skip();
							break;
					}
				}
				else if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == elementName)
				{
					break;
				}
			}
			Manager.RegisterVerbose("End ReadBorderColorStyleWidth");
		}

		#region SurrogateBase implementation

		/// <summary>
		/// Overrides the ReadElement method of the SurrogateBase class.  This method
		/// is called from the Read method.  Starting at this method XmlNode element must
		/// be at the correct notation type or else Manager.RegisterWarning will be called
		/// to create an entry into the log and then skip it.  This method does not expect 
		/// a return value as opposed to Read().
		/// </summary>
		/// <param name="reader">Each definition's manage representation</param>
		/// <param name="element"><see cref="Style"/> instance.</param>
		protected override void ReadElement(ManagedXmlReader reader, Style element)
		{
			// A self-closing element has no end tag, so reading on would run past it into the
			// parent's content.
			if (reader.IsEmptyElement)
				return;

			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					switch (reader.LocalName)
					{
						// A nested Style wrapper carries no value of its own; the loop simply goes
						// on to read its children.
						case nameof(Style):
							break;
						case nameof(Style.BorderColor):
							ReadBorderColor(reader, element.BorderColor);
							break;
						case nameof(Style.BorderStyle):
							ReadBorderStyle(reader, element.BorderStyle);
							break;
						case nameof(Style.BorderWidth):
							ReadBorderWidth(reader, element.BorderWidth);
							break;
						default:
							Manager.RegisterWarning("Unexpected node for Series line {0}: {1},", nameof(Style), reader.LocalName);
							reader.Skip();
							break;
					}
				}
				else if (reader.NodeType == XmlNodeType.EndElement && ElementName == reader.LocalName)
				{
					break;
				}
			}
		}

		/// <summary>
		/// Overrides the WriteElement method of the SurrogateBase class.  This method
		/// is called from the Write method.  Starting at this method.  This method 
		/// does not return a value as opposed to Write();
		/// </summary>
		/// <param name="writer">XML writer</param>
		/// <param name="element"><see cref="Style"/> behavior.</param>
		protected override void WriteElement(XmlWriter writer, Style element)
		{
			// All three parts are needed by IsDefaultStyle, which reads each Default directly.
			if (element.BorderColor == null || element.BorderStyle == null || element.BorderWidth == null)
			{
				Manager.RegisterVerbose("Series line style object passed in is either null or empty");
				return;
			}

			// When every part is inherited nothing is written, so a default line style leaves no
			// element behind.
			if (!IsDefaultStyle(element))
			{
				writer.WriteStartElement("dd", "SeriesLineStyle", Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension));

				// The element body is written by the general Style surrogate, so its layout
				// follows that surrogate and not the readers above.
				SurrogateBase surrogate = Manager.Surrogates.GetSurrogate("Style", NamespaceURI);
				surrogate.Write(element, writer);

				writer.WriteEndElement();
			}
		}

		private bool IsDefaultStyle(Style style)
		{
			if (style == null)
				return true;

			// Returns true only when all three Default values are inherited; a single explicit
			// value causes the element to be written.
			return style.BorderColor.Default.IsInheritedValue() && style.BorderStyle.Default.IsInheritedValue() && style.BorderWidth.Default.IsInheritedValue();
		}

		#endregion
	}
}
