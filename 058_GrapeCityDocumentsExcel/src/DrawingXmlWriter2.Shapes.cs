/*
 * Writes drawing shapes, pictures, connectors, graphic frames, groups, anchors and
 * alternate-content wrappers as DrawingML XML through an XmlWriter. Each writer opens its element,
 * adds attributes only for non-default values, calls a child writer for each non-null part and
 * then closes the element, so the order of the calls fixes the order of the child elements. Many
 * methods come in variants that differ only in which prefix and namespace they pass down: the
 * caller's, xdr, cdr or a. WriteTwoCellAnchor writes one anchored object and passes its content to
 * the shape, group, frame, connector and picture writers. Groups recurse through WriteGroup, and
 * alternate content sends slicers to a hand-built raw string and other objects to the Choice and
 * Fallback writers.
 */
using System;
using System.Text;
using GrapeCity.Documents.Excel.Drawing;
using GrapeCity.Documents.Excel.Drawing.OOModels;
using System.Xml;
using System.Security;
using System.ComponentModel;
using TwoCellAnchor = GrapeCity.Documents.Excel.Drawing.OOModels.TwoCellAnchor; // two imported namespaces hold this name: the one this file means


namespace GrapeCity.Documents.Excel
{
	internal partial class DrawingXmlWriter2
	{
		/// <summary>
		/// Serializes <see cref="T:GrapeCity.Documents.Excel.Drawing.OOModels.ShapeTextStyle" /> object to Xml.
		/// </summary>
		/// <param name="writer">The <see cref="T:System.Xml.XmlWriter" /> for writing Xml to.</param>
		public static void WriteStyleColorReference(XmlWriter writer, string prefix, string localName, string ns, ShapeTextStyle model)
		{
			// The idx attribute must follow before any child is written, because XmlWriter accepts
			// attributes only while the start tag is still open.
			WriteStartElementWithNamespace(writer, prefix, localName, ns);
			// idx takes the ToString text of BodyProperties as it is.
			writer.WriteAttributeString("idx", model.BodyProperties.ToString());
			// All color children come from the LineFormat of the model's TextContent; a null
			// LineFormat yields an element that carries only idx.
			ChartFloor colors = model.TextContent.LineFormat;
			if (colors != null)
			{
				// Each non-null member adds one color child in the fixed order scrgbClr, srgbClr,
				// hslClr, sysClr, schemeClr, prstClr, all with prefix a in the DrawingML
				// namespace; if several members are set, several children are written.
				if (colors.Fill != null)
				{
					WriteRgbColor(writer, "a", "scrgbClr", DrawingMlNamespace, colors.Fill);
				}
				if (colors.Line != null)
				{
					WriteSrgbColor(writer, "a", "srgbClr", DrawingMlNamespace, colors.Line);
				}
				if (colors.Shadow != null)
				{
					WriteHslColor(writer, "a", "hslClr", DrawingMlNamespace, colors.Shadow);
				}
				if (colors.Glow != null)
				{
					WriteSystemColor(writer, "a", "sysClr", DrawingMlNamespace, colors.Glow);
				}
				if (colors.SoftEdge != null)
				{
					WriteSchemeColor(writer, "a", "schemeClr", DrawingMlNamespace, colors.SoftEdge);
				}
				if (colors.ThreeD != null)
				{
					WritePresetColor(writer, "a", "prstClr", DrawingMlNamespace, colors.ThreeD);
				}
			}
			// Closes the element opened at the top; every writer here pairs one WriteEndElement
			// with its start call, so an exception thrown by a child writer leaves the XmlWriter
			// inside an open element.
			writer.WriteEndElement();
		}

		/// <summary>
		/// Serializes <see cref="T:GrapeCity.Documents.Excel.Drawing.OOModels.ShapeLayout" /> object to Xml.
		/// </summary>
		/// <param name="writer">The <see cref="T:System.Xml.XmlWriter" /> for writing Xml to.</param>
		public static void WriteShapeStyle(XmlWriter writer, string prefix, string localName, string ns, ShapeLayout model)
		{
			// The four style references are written in the order lnRef, fillRef, effectRef,
			// fontRef, each only when present, and always in the DrawingML a namespace whatever
			// prefix the style element itself uses.
			WriteStartElementWithNamespace(writer, prefix, localName, ns);
			if (model.Origin != null)
			{
				WriteColorStyle(writer, "a", "lnRef", DrawingMlNamespace, model.Origin);
			}
			if (model.ExtentBox != null)
			{
				WriteColorStyle(writer, "a", "fillRef", DrawingMlNamespace, model.ExtentBox);
			}
			if (model.Margin != null)
			{
				WriteColorStyle(writer, "a", "effectRef", DrawingMlNamespace, model.Margin);
			}
			if (model.Metrics != null)
			{
				// fontRef goes through WriteStyleColorReference rather than WriteColorStyle, so
				// its idx comes from the Metrics model and its colors from that model's
				// LineFormat.
				WriteStyleColorReference(writer, "a", "fontRef", DrawingMlNamespace, model.Metrics);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Serializes <see cref="T:GrapeCity.Documents.Excel.Drawing.OOModels.ShapeVisibility" /> object to Xml.
		/// </summary>
		/// <param name="writer">The <see cref="T:System.Xml.XmlWriter" /> for writing Xml to.</param>
		public static void WriteClientData(XmlWriter writer, string prefix, string localName, string ns, ShapeVisibility model)
		{
			// Each attribute is written only when its flag is false, so its written value is
			// always "0" and a true flag is expressed by leaving the attribute out; for example
			// Visible false and Printable true give an element carrying only fLocksWithSheet="0".
			WriteStartElementWithNamespace(writer, prefix, localName, ns);
			if (!model.Visible)
			{
				writer.WriteAttributeString("fLocksWithSheet", model.Visible ? "1" : "0");
			}
			if (!model.Printable)
			{
				writer.WriteAttributeString("fPrintsWithSheet", model.Printable ? "1" : "0");
			}
			// When both flags are true, the element is written empty.
			writer.WriteEndElement();
		}

		/// <summary>
		/// Serializes <see cref="T:GrapeCity.Documents.Excel.Drawing.OOModels.ShapeTextBox" /> object to Xml.
		/// </summary>
		/// <param name="writer">The <see cref="T:System.Xml.XmlWriter" /> for writing Xml to.</param>
		public static void WriteNonVisualShapeProps(XmlWriter writer, string prefix, string localName, string ns, ShapeTextBox model, FormatEntry context)
		{
			// Keeps the caller's prefix and namespace for both children, so this version follows
			// whatever drawing part the caller is writing.
			WriteStartElementWithNamespace(writer, prefix, localName, ns);
			if (model.TextBox != null)
			{
				WriteNonVisualDrawingProps(writer, prefix, "cNvPr", ns, model.TextBox, context, null);
			}
			// The cNvSpPr call resolves to the WriteNonVisualShapeProps overload that matches the
			// static type of TextBoxBody.
			if (model.TextBoxBody != null)
			{
				WriteNonVisualShapeProps(writer, prefix, "cNvSpPr", ns, model.TextBoxBody, context);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Serializes <see cref="T:GrapeCity.Documents.Excel.Drawing.OOModels.ShapeTextBox" /> object to Xml.
		/// </summary>
		/// <param name="writer">The <see cref="T:System.Xml.XmlWriter" /> for writing Xml to.</param>
		public static void WriteChartDrawingNonVisualShapeProps(XmlWriter writer, string prefix, string localName, string ns, ShapeTextBox model, FormatEntry context)
		{
			// Same output as the general version, except that both children are forced into the
			// chart drawing namespace with prefix cdr, whatever prefix the outer element uses.
			WriteStartElementWithNamespace(writer, prefix, localName, ns);
			if (model.TextBox != null)
			{
				WriteNonVisualDrawingProps(writer, "cdr", "cNvPr", ChartDrawingNamespace, model.TextBox, context, null);
			}
			if (model.TextBoxBody != null)
			{
				WriteNonVisualShapeProps(writer, "cdr", "cNvSpPr", ChartDrawingNamespace, model.TextBoxBody, context);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Serializes <see cref="T:GrapeCity.Documents.Excel.Drawing.OOModels.ShapeTextBox" /> object to Xml.
		/// </summary>
		/// <param name="writer">The <see cref="T:System.Xml.XmlWriter" /> for writing Xml to.</param>
		public static void WriteSpreadsheetNonVisualShapeProps(XmlWriter writer, string prefix, string localName, string ns, ShapeTextBox model, FormatEntry context)
		{
			// Same pattern, with both children forced into the spreadsheet drawing namespace with
			// prefix xdr.
			WriteStartElementWithNamespace(writer, prefix, localName, ns);
			if (model.TextBox != null)
			{
				WriteNonVisualDrawingProps(writer, "xdr", "cNvPr", SpreadsheetDrawingNamespace, model.TextBox, context, null);
			}
			if (model.TextBoxBody != null)
			{
				WriteNonVisualShapeProps(writer, "xdr", "cNvSpPr", SpreadsheetDrawingNamespace, model.TextBoxBody, context);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Serializes <see cref="T:GrapeCity.Documents.Excel.Drawing.OOModels.ShapeDefinition" /> object to Xml.
		/// </summary>
		/// <param name="writer">The <see cref="T:System.Xml.XmlWriter" /> for writing Xml to.</param>
		public static void WriteShape(XmlWriter writer, string prefix, string localName, string ns, ShapeDefinition model, FormatEntry context, bool isGrouped = false)
		{
			// Attributes come first. macro and textlink are copied whenever they are non-null, so
			// an empty string still writes an empty attribute. fLocksText is written only when
			// Printable is false, so its value is always "0", and fPublished only when AutoFit is
			// true, so its value is always "1".
			WriteStartElementWithNamespace(writer, prefix, localName, ns);
			if (model.Name != null)
			{
				writer.WriteAttributeString("macro", model.Name);
			}
			if (model.AltText != null)
			{
				writer.WriteAttributeString("textlink", model.AltText);
			}
			if (!model.Printable)
			{
				writer.WriteAttributeString("fLocksText", model.Printable ? "1" : "0");
			}
			if (model.AutoFit)
			{
				writer.WriteAttributeString("fPublished", model.AutoFit ? "1" : "0");
			}
			// Children follow in the order nvSpPr, spPr, style, txBody, each skipped when null,
			// all under the caller's prefix and namespace; the final false passed to
			// WriteShapeProperties is the flag that only WriteSpreadsheetPictureWithEffects
			// computes from a scan.
			if (model.TextBoxInfo != null)
			{
				WriteNonVisualShapeProps(writer, prefix, "nvSpPr", ns, model.TextBoxInfo, context);
			}
			if (model.LayoutInfo != null)
			{
				WriteShapeProperties(writer, prefix, "spPr", ns, model.LayoutInfo, context, false);
			}
			if (model.Layout != null)
			{
				WriteShapeStyle(writer, prefix, "style", ns, model.Layout);
			}
			if (model.ExtraData != null)
			{
				WriteTextBody(writer, prefix, "txBody", ns, model.ExtraData, context);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Serializes <see cref="T:GrapeCity.Documents.Excel.Drawing.OOModels.ShapeDefinition" /> object to Xml.
		/// </summary>
		/// <param name="writer">The <see cref="T:System.Xml.XmlWriter" /> for writing Xml to.</param>
		public static void WriteChartDrawingShape(XmlWriter writer, string prefix, string localName, string ns, ShapeDefinition model, FormatEntry context)
		{
			// Same attributes and child order as WriteShape, but every child is written with
			// prefix cdr in the chart drawing namespace, and the non-visual part goes through the
			// chart drawing variant.
			WriteStartElementWithNamespace(writer, prefix, localName, ns);
			if (model.Name != null)
			{
				writer.WriteAttributeString("macro", model.Name);
			}
			if (model.AltText != null)
			{
				writer.WriteAttributeString("textlink", model.AltText);
			}
			if (!model.Printable)
			{
				writer.WriteAttributeString("fLocksText", model.Printable ? "1" : "0");
			}
			if (model.AutoFit)
			{
				writer.WriteAttributeString("fPublished", model.AutoFit ? "1" : "0");
			}
			if (model.TextBoxInfo != null)
			{
				WriteChartDrawingNonVisualShapeProps(writer, "cdr", "nvSpPr", ChartDrawingNamespace, model.TextBoxInfo, context);
			}
			if (model.LayoutInfo != null)
			{
				WriteShapeProperties(writer, "cdr", "spPr", ChartDrawingNamespace, model.LayoutInfo, context, false);
			}
			if (model.Layout != null)
			{
				WriteShapeStyle(writer, "cdr", "style", ChartDrawingNamespace, model.Layout);
			}
			if (model.ExtraData != null)
			{
				WriteTextBody(writer, "cdr", "txBody", ChartDrawingNamespace, model.ExtraData, context);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Serializes <see cref="T:GrapeCity.Documents.Excel.Drawing.OOModels.ShapeDefinition" /> object to Xml.
		/// </summary>
		/// <param name="writer">The <see cref="T:System.Xml.XmlWriter" /> for writing Xml to.</param>
		public static void WriteSpreadsheetShape(XmlWriter writer, string prefix, string localName, string ns, ShapeDefinition model, FormatEntry context)
		{
			// Same as WriteShape, with every child in the xdr spreadsheet drawing namespace;
			// WriteTwoCellAnchor uses this form for a shape placed directly in an anchor.
			WriteStartElementWithNamespace(writer, prefix, localName, ns);
			if (model.Name != null)
			{
				writer.WriteAttributeString("macro", model.Name);
			}
			if (model.AltText != null)
			{
				writer.WriteAttributeString("textlink", model.AltText);
			}
			if (!model.Printable)
			{
				writer.WriteAttributeString("fLocksText", model.Printable ? "1" : "0");
			}
			if (model.AutoFit)
			{
				writer.WriteAttributeString("fPublished", model.AutoFit ? "1" : "0");
			}
			if (model.TextBoxInfo != null)
			{
				WriteSpreadsheetNonVisualShapeProps(writer, "xdr", "nvSpPr", SpreadsheetDrawingNamespace, model.TextBoxInfo, context);
			}
			if (model.LayoutInfo != null)
			{
				WriteShapeProperties(writer, "xdr", "spPr", SpreadsheetDrawingNamespace, model.LayoutInfo, context, false);
			}
			if (model.Layout != null)
			{
				WriteShapeStyle(writer, "xdr", "style", SpreadsheetDrawingNamespace, model.Layout);
			}
			if (model.ExtraData != null)
			{
				WriteTextBody(writer, "xdr", "txBody", SpreadsheetDrawingNamespace, model.ExtraData, context);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Serializes <see cref="T:GrapeCity.Documents.Excel.Drawing.OOModels.ShapeLine" /> object to Xml.
		/// </summary>
		/// <param name="writer">The <see cref="T:System.Xml.XmlWriter" /> for writing Xml to.</param>
		public static void WriteSpreadsheetConnectorNonVisualProps(XmlWriter writer, string prefix, string localName, string ns, ShapeLine model, FormatEntry context)
		{
			// Writes cNvPr and cNvCxnSpPr as xdr children from the ShapeLine's two parts, each
			// only when present.
			WriteStartElementWithNamespace(writer, prefix, localName, ns);
			if (model.Line != null)
			{
				WriteNonVisualDrawingProps(writer, "xdr", "cNvPr", SpreadsheetDrawingNamespace, model.Line, context, null);
			}
			if (model.LineBody != null)
			{
				WriteConnectorProps(writer, "xdr", "cNvCxnSpPr", SpreadsheetDrawingNamespace, model.LineBody, context);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Serializes <see cref="T:GrapeCity.Documents.Excel.Drawing.OOModels.ShapeLine" /> object to Xml.
		/// </summary>
		/// <param name="writer">The <see cref="T:System.Xml.XmlWriter" /> for writing Xml to.</param>
		public static void WriteChartDrawingConnectorNonVisualProps(XmlWriter writer, string prefix, string localName, string ns, ShapeLine model, FormatEntry context)
		{
			// Counterpart of the spreadsheet connector version, with cdr children in the chart
			// drawing namespace.
			WriteStartElementWithNamespace(writer, prefix, localName, ns);
			if (model.Line != null)
			{
				WriteNonVisualDrawingProps(writer, "cdr", "cNvPr", ChartDrawingNamespace, model.Line, context, null);
			}
			if (model.LineBody != null)
			{
				WriteConnectorProps(writer, "cdr", "cNvCxnSpPr", ChartDrawingNamespace, model.LineBody, context);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Serializes <see cref="T:GrapeCity.Documents.Excel.Drawing.OOModels.ShapeConnector" /> object to Xml.
		/// </summary>
		/// <param name="writer">The <see cref="T:System.Xml.XmlWriter" /> for writing Xml to.</param>
		public static void WriteSpreadsheetConnector(XmlWriter writer, string prefix, string localName, string ns, ShapeConnector model, FormatEntry context)
		{
			// A connector carries no textlink and no text body; fPublished is written only when
			// IsLocked is true, so its value is always "1".
			WriteStartElementWithNamespace(writer, prefix, localName, ns);
			if (model.Name != null)
			{
				writer.WriteAttributeString("macro", model.Name);
			}
			if (model.IsLocked)
			{
				writer.WriteAttributeString("fPublished", model.IsLocked ? "1" : "0");
			}
			// Children follow in the order nvCxnSpPr, spPr, style, each only when present, all as
			// xdr.
			if (model.Line != null)
			{
				WriteSpreadsheetConnectorNonVisualProps(writer, "xdr", "nvCxnSpPr", SpreadsheetDrawingNamespace, model.Line, context);
			}
			if (model.LayoutInfo != null)
			{
				WriteShapeProperties(writer, "xdr", "spPr", SpreadsheetDrawingNamespace, model.LayoutInfo, context, false);
			}
			if (model.Layout != null)
			{
				WriteShapeStyle(writer, "xdr", "style", SpreadsheetDrawingNamespace, model.Layout);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Serializes <see cref="T:GrapeCity.Documents.Excel.Drawing.OOModels.ShapeConnector" /> object to Xml.
		/// </summary>
		/// <param name="writer">The <see cref="T:System.Xml.XmlWriter" /> for writing Xml to.</param>
		public static void WriteChartDrawingConnector(XmlWriter writer, string prefix, string localName, string ns, ShapeConnector model, FormatEntry context)
		{
			// Same as WriteSpreadsheetConnector, but with cdr children in the chart drawing
			// namespace.
			WriteStartElementWithNamespace(writer, prefix, localName, ns);
			if (model.Name != null)
			{
				writer.WriteAttributeString("macro", model.Name);
			}
			if (model.IsLocked)
			{
				writer.WriteAttributeString("fPublished", model.IsLocked ? "1" : "0");
			}
			if (model.Line != null)
			{
				WriteChartDrawingConnectorNonVisualProps(writer, "cdr", "nvCxnSpPr", ChartDrawingNamespace, model.Line, context);
			}
			if (model.LayoutInfo != null)
			{
				WriteShapeProperties(writer, "cdr", "spPr", ChartDrawingNamespace, model.LayoutInfo, context, false);
			}
			if (model.Layout != null)
			{
				WriteShapeStyle(writer, "cdr", "style", ChartDrawingNamespace, model.Layout);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Serializes <see cref="T:GrapeCity.Documents.Excel.Drawing.OOModels.ShapeEffect" /> object to Xml.
		/// </summary>
		/// <param name="writer">The <see cref="T:System.Xml.XmlWriter" /> for writing Xml to.</param>
		public static void WritePictureNonVisualProps(XmlWriter writer, string prefix, string localName, string ns, ShapeEffect model, FormatEntry context)
		{
			// cNvPr and cNvPicPr keep the caller's prefix and namespace; null is passed as the
			// last argument of WriteNonVisualDrawingProps.
			WriteStartElementWithNamespace(writer, prefix, localName, ns);
			if (model.EffectBase != null)
			{
				WriteNonVisualDrawingProps(writer, prefix, "cNvPr", ns, model.EffectBase, context, null);
			}
			if (model.EffectBody != null)
			{
				WritePictureProps(writer, prefix, "cNvPicPr", ns, model.EffectBody, context);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Serializes <see cref="T:GrapeCity.Documents.Excel.Drawing.OOModels.ShapeEffect" /> object to Xml.
		/// </summary>
		/// <param name="writer">The <see cref="T:System.Xml.XmlWriter" /> for writing Xml to.</param>
		public static void WriteDrawingMlPictureNonVisualProps(XmlWriter writer, string prefix, string localName, string ns, ShapeEffect model, FormatEntry context)
		{
			// Places cNvPr and cNvPicPr in the DrawingML a namespace even when the enclosing
			// nvPicPr uses another prefix, as it does when WriteSpreadsheetPicture opens it as
			// xdr.
			WriteStartElementWithNamespace(writer, prefix, localName, ns);
			if (model.EffectBase != null)
			{
				WriteNonVisualDrawingProps(writer, "a", "cNvPr", DrawingMlNamespace, model.EffectBase, context, null);
			}
			if (model.EffectBody != null)
			{
				WritePictureProps(writer, "a", "cNvPicPr", DrawingMlNamespace, model.EffectBody, context);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Serializes <see cref="T:GrapeCity.Documents.Excel.Drawing.OOModels.ShapeEffect" /> object to Xml.
		/// </summary>
		/// <param name="writer">The <see cref="T:System.Xml.XmlWriter" /> for writing Xml to.</param>
		public static void WriteChartDrawingPictureNonVisualProps(XmlWriter writer, string prefix, string localName, string ns, ShapeEffect model, FormatEntry context)
		{
			// Chart drawing variant: both children are written with prefix cdr.
			WriteStartElementWithNamespace(writer, prefix, localName, ns);
			if (model.EffectBase != null)
			{
				WriteNonVisualDrawingProps(writer, "cdr", "cNvPr", ChartDrawingNamespace, model.EffectBase, context, null);
			}
			if (model.EffectBody != null)
			{
				WritePictureProps(writer, "cdr", "cNvPicPr", ChartDrawingNamespace, model.EffectBody, context);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Serializes <see cref="T:GrapeCity.Documents.Excel.Drawing.OOModels.ShapeEffect" /> object to Xml.
		/// </summary>
		/// <param name="writer">The <see cref="T:System.Xml.XmlWriter" /> for writing Xml to.</param>
		public static void WriteSpreadsheetPictureNonVisualProps(XmlWriter writer, string prefix, string localName, string ns, ShapeEffect model, FormatEntry context)
		{
			// Spreadsheet drawing variant: both children are written with prefix xdr, and null is
			// passed as the last argument of WriteNonVisualDrawingProps.
			WriteStartElementWithNamespace(writer, prefix, localName, ns);
			if (model.EffectBase != null)
			{
				WriteNonVisualDrawingProps(writer, "xdr", "cNvPr", SpreadsheetDrawingNamespace, model.EffectBase, context, null);
			}
			if (model.EffectBody != null)
			{
				WritePictureProps(writer, "xdr", "cNvPicPr", SpreadsheetDrawingNamespace, model.EffectBody, context);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Serializes <see cref="T:GrapeCity.Documents.Excel.Drawing.OOModels.ShapeEffect" /> object to Xml.
		/// </summary>
		/// <param name="writer">The <see cref="T:System.Xml.XmlWriter" /> for writing Xml to.</param>
		public static void WriteSpreadsheetPictureNonVisualPropsWithShape(XmlWriter writer, string prefix, string localName, string ns, ShapeEffect model, FormatEntry context)
		{
			// Differs from WriteSpreadsheetPictureNonVisualProps only by passing the ShapeEffect
			// itself, instead of null, as the last argument of WriteNonVisualDrawingProps.
			WriteStartElementWithNamespace(writer, prefix, localName, ns);
			if (model.EffectBase != null)
			{
				WriteNonVisualDrawingProps(writer, "xdr", "cNvPr", SpreadsheetDrawingNamespace, model.EffectBase, context, model);
			}
			if (model.EffectBody != null)
			{
				WritePictureProps(writer, "xdr", "cNvPicPr", SpreadsheetDrawingNamespace, model.EffectBody, context);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Serializes <see cref="T:GrapeCity.Documents.Excel.Drawing.OOModels.ShapeChart" /> object to Xml.
		/// </summary>
		/// <param name="writer">The <see cref="T:System.Xml.XmlWriter" /> for writing Xml to.</param>
		public static void WritePicture(XmlWriter writer, string prefix, string localName, string ns, ShapeChart model, FormatEntry context)
		{
			// macro is written only for a Title that is neither null nor empty, unlike the shape
			// writers, which also write an empty name; fPublished is written only when Enabled is
			// true, so its value is always "1".
			WriteStartElementWithNamespace(writer, prefix, localName, ns);
			if (model.Title != "" && model.Title != null)
			{
				writer.WriteAttributeString("macro", model.Title);
			}
			if (model.Enabled)
			{
				writer.WriteAttributeString("fPublished", model.Enabled ? "1" : "0");
			}
			// nvPicPr, blipFill and spPr use the caller's prefix and namespace, while style is
			// always written in the DrawingML a namespace.
			if (model.Effect != null)
			{
				WritePictureNonVisualProps(writer, prefix, "nvPicPr", ns, model.Effect, context);
			}
			if (model.Effects != null)
			{
				WriteBlipFill(writer, prefix, "blipFill", ns, model.Effects, context);
			}
			if (model.LayoutInfo != null)
			{
				WriteShapeProperties(writer, prefix, "spPr", ns, model.LayoutInfo, context, false);
			}
			if (model.Layout != null)
			{
				WriteShapeStyle(writer, "a", "style", DrawingMlNamespace, model.Layout);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Serializes <see cref="T:GrapeCity.Documents.Excel.Drawing.OOModels.ShapeChart" /> object to Xml.
		/// </summary>
		/// <param name="writer">The <see cref="T:System.Xml.XmlWriter" /> for writing Xml to.</param>
		public static void WriteChartDrawingPicture(XmlWriter writer, string prefix, string localName, string ns, ShapeChart model, FormatEntry context)
		{
			// Same attribute rules as WritePicture, with all four children written as cdr in the
			// chart drawing namespace.
			WriteStartElementWithNamespace(writer, prefix, localName, ns);
			if (model.Title != "" && model.Title != null)
			{
				writer.WriteAttributeString("macro", model.Title);
			}
			if (model.Enabled)
			{
				writer.WriteAttributeString("fPublished", model.Enabled ? "1" : "0");
			}
			if (model.Effect != null)
			{
				WriteChartDrawingPictureNonVisualProps(writer, "cdr", "nvPicPr", ChartDrawingNamespace, model.Effect, context);
			}
			if (model.Effects != null)
			{
				WriteBlipFill(writer, "cdr", "blipFill", ChartDrawingNamespace, model.Effects, context);
			}
			if (model.LayoutInfo != null)
			{
				WriteShapeProperties(writer, "cdr", "spPr", ChartDrawingNamespace, model.LayoutInfo, context, false);
			}
			if (model.Layout != null)
			{
				WriteShapeStyle(writer, "cdr", "style", ChartDrawingNamespace, model.Layout);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Serializes <see cref="T:GrapeCity.Documents.Excel.Drawing.OOModels.ShapeChart" /> object to Xml.
		/// </summary>
		/// <param name="writer">The <see cref="T:System.Xml.XmlWriter" /> for writing Xml to.</param>
		public static void WriteSpreadsheetPicture(XmlWriter writer, string prefix, string localName, string ns, ShapeChart model, FormatEntry context)
		{
			// The nvPicPr wrapper is xdr, but its children, together with blipFill, spPr and
			// style, are all written in the DrawingML a namespace.
			WriteStartElementWithNamespace(writer, prefix, localName, ns);
			if (model.Title != "" && model.Title != null)
			{
				writer.WriteAttributeString("macro", model.Title);
			}
			if (model.Enabled)
			{
				writer.WriteAttributeString("fPublished", model.Enabled ? "1" : "0");
			}
			if (model.Effect != null)
			{
				WriteDrawingMlPictureNonVisualProps(writer, "xdr", "nvPicPr", SpreadsheetDrawingNamespace, model.Effect, context);
			}
			if (model.Effects != null)
			{
				WriteBlipFill(writer, "a", "blipFill", DrawingMlNamespace, model.Effects, context);
			}
			if (model.LayoutInfo != null)
			{
				WriteShapeProperties(writer, "a", "spPr", DrawingMlNamespace, model.LayoutInfo, context, false);
			}
			if (model.Layout != null)
			{
				WriteShapeStyle(writer, "a", "style", DrawingMlNamespace, model.Layout);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Serializes <see cref="T:GrapeCity.Documents.Excel.Drawing.OOModels.ShapeChart" /> object to Xml.
		/// </summary>
		/// <param name="writer">The <see cref="T:System.Xml.XmlWriter" /> for writing Xml to.</param>
		public static void WriteSpreadsheetPictureWithDrawingMlStyle(XmlWriter writer, string prefix, string localName, string ns, ShapeChart model, FormatEntry context)
		{
			// nvPicPr, blipFill and spPr are written as xdr, while style alone goes into the
			// DrawingML a namespace.
			WriteStartElementWithNamespace(writer, prefix, localName, ns);
			if (model.Title != "" && model.Title != null)
			{
				writer.WriteAttributeString("macro", model.Title);
			}
			if (model.Enabled)
			{
				writer.WriteAttributeString("fPublished", model.Enabled ? "1" : "0");
			}
			if (model.Effect != null)
			{
				WriteSpreadsheetPictureNonVisualProps(writer, "xdr", "nvPicPr", SpreadsheetDrawingNamespace, model.Effect, context);
			}
			if (model.Effects != null)
			{
				WriteBlipFill(writer, "xdr", "blipFill", SpreadsheetDrawingNamespace, model.Effects, context);
			}
			if (model.LayoutInfo != null)
			{
				WriteShapeProperties(writer, "xdr", "spPr", SpreadsheetDrawingNamespace, model.LayoutInfo, context, false);
			}
			if (model.Layout != null)
			{
				WriteShapeStyle(writer, "a", "style", DrawingMlNamespace, model.Layout);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Serializes <see cref="T:GrapeCity.Documents.Excel.Drawing.OOModels.ShapeChart" /> object to Xml.
		/// </summary>
		/// <param name="writer">The <see cref="T:System.Xml.XmlWriter" /> for writing Xml to.</param>
		public static void WriteSpreadsheetPictureWithEffects(XmlWriter writer, string prefix, string localName, string ns, ShapeChart model, FormatEntry context)
		{
			// Scans before any output is written. The flag becomes true at the first item of type
			// OoStyledModel in Effects.Details.Font.Items, and the loop stops there; a null link
			// anywhere in that chain leaves it false. When Font is set, its Items must be
			// non-null, since foreach over null throws.
			bool hasStyledExtension = false;
			if (model.Effects != null && model.Effects.Details != null && model.Effects.Details.Font != null)
			{
				foreach (OoModelBase extension in model.Effects.Details.Font.Items)
				{
					if (extension is OoStyledModel)
					{
						hasStyledExtension = true;
						break;
					}
				}
			}
			// Otherwise matches the other xdr picture writers, with three differences. Non-visual
			// properties go through the WithShape variant, style stays in xdr, and the scan result
			// is passed to WriteShapeProperties; a Font list holding one OoStyledModel passes
			// true.
			WriteStartElementWithNamespace(writer, prefix, localName, ns);
			if (model.Title != "" && model.Title != null)
			{
				writer.WriteAttributeString("macro", model.Title);
			}
			if (model.Enabled)
			{
				writer.WriteAttributeString("fPublished", model.Enabled ? "1" : "0");
			}
			if (model.Effect != null)
			{
				WriteSpreadsheetPictureNonVisualPropsWithShape(writer, "xdr", "nvPicPr", SpreadsheetDrawingNamespace, model.Effect, context);
			}
			if (model.Effects != null)
			{
				WriteBlipFill(writer, "xdr", "blipFill", SpreadsheetDrawingNamespace, model.Effects, context);
			}
			if (model.LayoutInfo != null)
			{
				WriteShapeProperties(writer, "xdr", "spPr", SpreadsheetDrawingNamespace, model.LayoutInfo, context, hasStyledExtension);
			}
			if (model.Layout != null)
			{
				WriteShapeStyle(writer, "xdr", "style", SpreadsheetDrawingNamespace, model.Layout);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Serializes <see cref="T:GrapeCity.Documents.Excel.Drawing.OOModels.ShapeTransform" /> object to Xml.
		/// </summary>
		/// <param name="writer">The <see cref="T:System.Xml.XmlWriter" /> for writing Xml to.</param>
		public static void WriteSpreadsheetGraphicFrameNonVisualProps(XmlWriter writer, string prefix, string localName, string ns, ShapeTransform model, FormatEntry context)
		{
			// Non-visual part of a graphic frame: cNvPr followed by cNvGraphicFramePr, both as
			// xdr.
			WriteStartElementWithNamespace(writer, prefix, localName, ns);
			if (model.Transform != null)
			{
				WriteNonVisualDrawingProps(writer, "xdr", "cNvPr", SpreadsheetDrawingNamespace, model.Transform, context, null);
			}
			if (model.TransformData != null)
			{
				WriteGraphicFrameProps(writer, "xdr", "cNvGraphicFramePr", SpreadsheetDrawingNamespace, model.TransformData, context);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Serializes <see cref="T:GrapeCity.Documents.Excel.Drawing.OOModels.ShapeTransform" /> object to Xml.
		/// </summary>
		/// <param name="writer">The <see cref="T:System.Xml.XmlWriter" /> for writing Xml to.</param>
		public static void WriteChartDrawingGraphicFrameNonVisualProps(XmlWriter writer, string prefix, string localName, string ns, ShapeTransform model, FormatEntry context)
		{
			// Chart drawing counterpart, with both children written as cdr.
			WriteStartElementWithNamespace(writer, prefix, localName, ns);
			if (model.Transform != null)
			{
				WriteNonVisualDrawingProps(writer, "cdr", "cNvPr", ChartDrawingNamespace, model.Transform, context, null);
			}
			if (model.TransformData != null)
			{
				WriteGraphicFrameProps(writer, "cdr", "cNvGraphicFramePr", ChartDrawingNamespace, model.TransformData, context);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Serializes <see cref="T:GrapeCity.Documents.Excel.Drawing.OOModels.ShapeGeometry" /> object to Xml.
		/// </summary>
		/// <param name="writer">The <see cref="T:System.Xml.XmlWriter" /> for writing Xml to.</param>
		public static void WriteSpreadsheetGraphicFrame(XmlWriter writer, string prefix, string localName, string ns, ShapeGeometry model, FormatEntry context, bool isExtendedChart = false)
		{
			// For an extended chart, the start element is opened with a null namespace instead of
			// ns, and the same flag is passed on to WriteGraphicElement. The flag arrives true
			// from WriteAlternateChoice, which declares the cx1 or cx2 prefix on the enclosing
			// Choice.
			if (isExtendedChart)
			{
				WriteStartElementWithNamespace(writer, prefix, localName, null);
			}
			else
			{
				WriteStartElementWithNamespace(writer, prefix, localName, ns);
			}
			if (model.Name != null)
			{
				writer.WriteAttributeString("macro", model.Name);
			}
			// fPublished is written only when Flagged is true, so its value is always "1".
			if (model.Flagged)
			{
				writer.WriteAttributeString("fPublished", model.Flagged ? "1" : "0");
			}
			// nvGraphicFramePr and xfrm are xdr children, while the graphic content is always
			// written in the DrawingML a namespace.
			if (model.Transform != null)
			{
				WriteSpreadsheetGraphicFrameNonVisualProps(writer, "xdr", "nvGraphicFramePr", SpreadsheetDrawingNamespace, model.Transform, context);
			}
			if (model.DataSource != null)
			{
				WriteTransform2D(writer, "xdr", "xfrm", SpreadsheetDrawingNamespace, model.DataSource);
			}
			if (model.Content != null)
			{
				WriteGraphicElement(writer, "a", "graphic", DrawingMlNamespace, model.Content, isExtendedChart);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Serializes <see cref="T:GrapeCity.Documents.Excel.Drawing.OOModels.ShapeGeometry" /> object to Xml.
		/// </summary>
		/// <param name="writer">The <see cref="T:System.Xml.XmlWriter" /> for writing Xml to.</param>
		public static void WriteChartDrawingGraphicFrame(XmlWriter writer, string prefix, string localName, string ns, ShapeGeometry model, FormatEntry context)
		{
			// The chart drawing frame is never treated as an extended chart, so it always opens
			// with ns and passes false to WriteGraphicElement.
			WriteStartElementWithNamespace(writer, prefix, localName, ns);
			if (model.Name != null)
			{
				writer.WriteAttributeString("macro", model.Name);
			}
			if (model.Flagged)
			{
				writer.WriteAttributeString("fPublished", model.Flagged ? "1" : "0");
			}
			if (model.Transform != null)
			{
				WriteChartDrawingGraphicFrameNonVisualProps(writer, "cdr", "nvGraphicFramePr", ChartDrawingNamespace, model.Transform, context);
			}
			if (model.DataSource != null)
			{
				WriteTransform2D(writer, "cdr", "xfrm", ChartDrawingNamespace, model.DataSource);
			}
			if (model.Content != null)
			{
				WriteGraphicElement(writer, "a", "graphic", DrawingMlNamespace, model.Content, false);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Serializes <see cref="T:GrapeCity.Documents.Excel.Drawing.OOModels.ShapeMargin" /> object to Xml.
		/// </summary>
		/// <param name="writer">The <see cref="T:System.Xml.XmlWriter" /> for writing Xml to.</param>
		public static void WriteGroupNonVisualProps(XmlWriter writer, string prefix, string localName, string ns, ShapeMargin model, FormatEntry context)
		{
			// cNvPr and cNvGrpSpPr are both written under the caller's prefix and namespace.
			WriteStartElementWithNamespace(writer, prefix, localName, ns);
			if (model.Margin != null)
			{
				WriteNonVisualDrawingProps(writer, prefix, "cNvPr", ns, model.Margin, context, null);
			}
			if (model.MarginData != null)
			{
				WriteGroupShapeProps(writer, prefix, "cNvGrpSpPr", ns, model.MarginData, context);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Serializes <see cref="T:GrapeCity.Documents.Excel.Drawing.OOModels.GroupedShape" /> object to Xml.
		/// </summary>
		/// <param name="writer">The <see cref="T:System.Xml.XmlWriter" /> for writing Xml to.</param>
		public static void WriteGroup(XmlWriter writer, string prefix, string localName, string ns, GroupedShape model, FormatEntry context)
		{
			// Writes the group header first, nvGrpSpPr and then grpSpPr under the caller's prefix,
			// and after it the children in list order.
			WriteStartElementWithNamespace(writer, prefix, localName, ns);
			if (model.Margin != null)
			{
				WriteGroupNonVisualProps(writer, prefix, "nvGrpSpPr", ns, model.Margin, context);
			}
			if (model.ShapeData != null)
			{
				WriteBackgroundProperties(writer, prefix, "grpSpPr", ns, model.ShapeData, context);
			}
			if (model.Children.Count > 0)
			{
				// Each child is dispatched by its runtime type to the writer for its element: sp,
				// grpSp, graphicFrame, cxnSp, pic or mc:AlternateContent. Nested groups recurse
				// back here, so nesting depth is limited only by the model and the call stack.
				foreach (ShapeBase3 child in model.Children)
				{
					if (child is ShapeDefinition)
					{
						WriteShape(writer, prefix, "sp", ns, child as ShapeDefinition, context, false);
					}
					else if (child is GroupedShape)
					{
						WriteGroup(writer, prefix, "grpSp", ns, child as GroupedShape, context);
					}
					else if (child is ShapeGeometry)
					{
						// Grouped frames and connectors use the spreadsheet variants, which force
						// xdr children whatever prefix the group itself uses.
						WriteSpreadsheetGraphicFrame(writer, prefix, "graphicFrame", ns, child as ShapeGeometry, context, false);
					}
					else if (child is ShapeConnector)
					{
						WriteSpreadsheetConnector(writer, prefix, "cxnSp", ns, child as ShapeConnector, context);
					}
					else if (child is ShapeChart)
					{
						// Grouped pictures use WritePicture, which keeps the group's prefix and
						// namespace for everything except style.
						WritePicture(writer, prefix, "pic", ns, child as ShapeChart, context);
					}
					else if (child is ShapeGroup2)
					{
						// This branch also catches the ShapeGroupInfo subtype, which
						// WriteAlternateContent then sends to the raw slicer path.
						WriteAlternateContent(writer, "mc", "AlternateContent", MarkupCompatibilityNamespace, child as ShapeGroup2, context, false);
					}
					else
					{
						// Any other child type stops the write with NotSupportedException after
						// the group element and the earlier children have already been written.
						throw new NotSupportedException();
					}
				}
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Builds a complete mc:AlternateContent block for a slicer as a string and emits it with
		/// WriteRaw, so the XmlWriter does no escaping or namespace tracking for it. The string
		/// declares mc, a14 or sle15, and sle itself, but uses the xdr and a prefixes without
		/// declaring them, so those must already be in scope from enclosing elements. Nothing is
		/// written when the Name flag is false.
		/// </summary>
		private static void WriteSlicerAlternateContent(XmlWriter writer, string prefix, string localName, string ns, ShapeGroupInfo model, FormatEntry context)
		{
			if (!model.Name)
			{
				return;
			}
			// Views the same object as its ShapeGroup2 base to reach Reference.
			ShapeGroup2 group = model;
			StringBuilder builder = new StringBuilder();
			builder.Append("<mc:AlternateContent xmlns:mc=\"http://schemas.openxmlformats.org/markup-compatibility/2006\">");
			string fallbackText = string.Empty;
			// FlagTwo picks the Choice: false requires a14 and pairs it with the general slicer
			// fallback text, true requires sle15 and pairs it with the table slicer text.
			if (!model.FlagTwo)
			{
				builder.Append("<mc:Choice xmlns:a14=\"http://schemas.microsoft.com/office/drawing/2010/main\" Requires=\"a14\">");
				fallbackText = "This shape represents a slicer. Slicers are supported in Excel 2010 or later. If the shape was modified in an earlier version of Excel, or if the workbook was saved in Excel 2003 or earlier, the slicer cannot be used.";
			}
			else
			{
				builder.Append("<mc:Choice xmlns:sle15=\"http://schemas.microsoft.com/office/drawing/2012/slicer\" Requires=\"sle15\">");
				fallbackText = "This shape represents a table slicer. Table slicers are supported in Excel 2013 or later. If the shape was modified in an earlier version of Excel, or if the workbook was saved in Excel 2007 or earlier, the slicer can't be used.";
			}
			// The cNvPr id is taken from the counter held in context, called with the owner's
			// Slots, rather than from the model.
			int shapeId = context.Counters.NextIndex(context.Owner.Slots);
			builder.Append(string.Format("<xdr:graphicFrame macro=\"\"><xdr:nvGraphicFramePr><xdr:cNvPr id=\"{0}\" name=\"", shapeId));
			// XML markup characters and newlines are escaped in the name before it is placed
			// inside the quoted attribute.
			builder.Append(NewlineEscaper.EscapeNewlines(SecurityElement.Escape(model.Reference)));
			// Closes the name attribute value that the format string above left open.
			builder.Append("\"");
			// hidden="1" is added only when every link down to the frame's cNvPr model exists and
			// that model's IsLinked is true; a null link anywhere leaves the attribute out.
			if (model != null && group.Reference != null && group.Reference.Geometry != null && group.Reference.Geometry.Transform != null && group.Reference.Geometry.Transform.Transform != null && group.Reference.Geometry.Transform.Transform.IsLinked)
			{
				builder.Append(" hidden=\"1\"");
			}
			builder.Append("/>");
			builder.Append("<xdr:cNvGraphicFramePr>");
			// graphicFrameLocks appears only when at least one lock flag is set: Ligatures adds
			// noMove and Numbered adds noResize. For example, Ligatures true and Numbered false
			// give graphicFrameLocks with noMove="1" only.
			if (model != null && group.Reference != null && group.Reference.Geometry != null && group.Reference.Geometry.Transform != null && group.Reference.Geometry.Transform.TransformData != null && group.Reference.Geometry.Transform.TransformData.Flags != null
				&& (group.Reference.Geometry.Transform.TransformData.Flags.Ligatures || group.Reference.Geometry.Transform.TransformData.Flags.Numbered))
			{
				builder.Append("<a:graphicFrameLocks");
				if (group.Reference.Geometry.Transform.TransformData.Flags.Ligatures)
				{
					builder.Append(" noMove=\"1\"");
				}
				if (group.Reference.Geometry.Transform.TransformData.Flags.Numbered)
				{
					builder.Append(" noResize=\"1\"");
				}
				builder.Append("/>");
			}
			builder.Append("</xdr:cNvGraphicFramePr>");
			// The frame's transform is written with zero offset and zero extent, and the slicer
			// element inside graphicData takes the escaped Container text as its name.
			builder.Append("</xdr:nvGraphicFramePr><xdr:xfrm><a:off x=\"0\" y=\"0\"/><a:ext cx=\"0\" cy=\"0\"/></xdr:xfrm><a:graphic><a:graphicData uri=\"http://schemas.microsoft.com/office/drawing/2010/slicer\"><sle:slicer xmlns:sle=\"http://schemas.microsoft.com/office/drawing/2010/slicer\" name=\"");
			builder.Append(NewlineEscaper.EscapeNewlines(SecurityElement.Escape(model.Container)));
			// The Fallback is a fixed rectangle shape with cNvPr id 0, a literal position and
			// size, a white fill, a line and one text run holding fallbackText. That text goes in
			// unescaped, and fallbackText only ever holds one of the two constants set above.
			builder.Append("\"/></a:graphicData></a:graphic></xdr:graphicFrame></mc:Choice><mc:Fallback><xdr:sp macro=\"\" textlink=\"\"><xdr:nvSpPr><xdr:cNvPr id=\"0\" name=\"\"/><xdr:cNvSpPr><a:spLocks noTextEdit=\"1\"/></xdr:cNvSpPr></xdr:nvSpPr><xdr:spPr><a:xfrm><a:off x=\"5076825\" y=\"2162175\"/><a:ext cx=\"1828800\" cy=\"2524125\"/></a:xfrm><a:prstGeom prst=\"rect\"><a:avLst/></a:prstGeom><a:solidFill><a:prstClr val=\"white\"/></a:solidFill><a:ln w=\"1\"><a:solidFill><a:prstClr val=\"green\"/></a:solidFill></a:ln></xdr:spPr><xdr:txBody><a:bodyPr vertOverflow=\"clip\" horzOverflow=\"clip\"/><a:lstStyle/><a:p><a:r><a:rPr lang=\"en-US\" sz=\"1100\"/><a:t>" + fallbackText + "</a:t></a:r></a:p></xdr:txBody></xdr:sp></mc:Fallback></mc:AlternateContent>");
			// The whole block goes out in one raw call, so it lands between whatever elements the
			// caller wrote before and after it.
			writer.WriteRaw(builder.ToString());
		}

		/// <summary>
		/// Serializes <see cref="T:GrapeCity.Documents.Excel.Drawing.OOModels.AnchorMarker" /> object to Xml.
		/// </summary>
		/// <param name="writer">The <see cref="T:System.Xml.XmlWriter" /> for writing Xml to.</param>
		public static void WriteAnchorMarker(XmlWriter writer, string prefix, string localName, string ns, AnchorMarker model)
		{
			// The four children always use SpreadsheetDrawingNamespace, whatever ns the marker
			// element uses, in the order col, colOff, row, rowOff, each formatted with
			// InvariantFormats.e.
			WriteStartElementWithNamespace(writer, prefix, localName, ns);
			writer.WriteElementString("col", SpreadsheetDrawingNamespace, model.ColIndex.ToString(InvariantFormats.e));
			writer.WriteElementString("colOff", SpreadsheetDrawingNamespace, model.ColOffset.ToString(InvariantFormats.e));
			writer.WriteElementString("row", SpreadsheetDrawingNamespace, model.RowIndex.ToString(InvariantFormats.e));
			writer.WriteElementString("rowOff", SpreadsheetDrawingNamespace, model.RowOffset.ToString(InvariantFormats.e));
			writer.WriteEndElement();
		}

		/// <summary>
		/// Serializes <see cref="T:GrapeCity.Documents.Excel.Drawing.OOModels.TwoCellAnchor" /> object to Xml.
		/// </summary>
		/// <param name="writer">The <see cref="T:System.Xml.XmlWriter" /> for writing Xml to.</param>
		public static void WriteTwoCellAnchor(XmlWriter writer, TwoCellAnchor anchor, FormatEntry context)
		{
			// Always written as xdr:twoCellAnchor; editAs is left out for the zero AnchorType
			// value and otherwise carries the enum member's name as given by ToString.
			WriteStartElementWithNamespace(writer, "xdr", "twoCellAnchor", SpreadsheetDrawingNamespace);
			if (anchor.AnchorType != 0)
			{
				writer.WriteAttributeString("editAs", anchor.AnchorType.ToString());
			}
			// from and to come from the anchor's own Geometry and Chart markers, which are
			// AnchorMarker values and differ from the AnchoredShape members of the same names read
			// through casts below.
			if (anchor.Geometry != null)
			{
				WriteAnchorMarker(writer, "xdr", "from", SpreadsheetDrawingNamespace, anchor.Geometry);
			}
			if (anchor.Chart != null)
			{
				WriteAnchorMarker(writer, "xdr", "to", SpreadsheetDrawingNamespace, anchor.Chart);
			}
			bool hasSeriesData = ChartTypeHelper.HasSeriesData(anchor);
			// Content children are written in the order AlternateContent, sp, grpSp, graphicFrame,
			// cxnSp, pic, each only when present, and clientData closes the anchor.
			if (anchor.Grouping != null)
			{
				WriteAlternateContent(writer, "mc", "AlternateContent", MarkupCompatibilityNamespace, anchor.Grouping, context, hasSeriesData);
			}
			if (anchor.Definition != null)
			{
				WriteSpreadsheetShape(writer, "xdr", "sp", SpreadsheetDrawingNamespace, anchor.Definition, context);
			}
			if (anchor.Group != null)
			{
				WriteGroup(writer, "xdr", "grpSp", SpreadsheetDrawingNamespace, anchor.Group, context);
			}
			// The cast selects the AnchoredShape member named Geometry, a ShapeGeometry, rather
			// than the AnchorMarker that anchor.Geometry returns for the from element.
			if (((AnchoredShape)anchor).Geometry != null)
			{
				WriteSpreadsheetGraphicFrame(writer, "xdr", "graphicFrame", SpreadsheetDrawingNamespace, ((AnchoredShape)anchor).Geometry, context, false);
			}
			if (anchor.Connector != null)
			{
				WriteSpreadsheetConnector(writer, "xdr", "cxnSp", SpreadsheetDrawingNamespace, anchor.Connector, context);
			}
			// Likewise, this cast gives the ShapeChart picture rather than the to marker, and
			// anchored pictures go through WriteSpreadsheetPictureWithEffects.
			if (((AnchoredShape)anchor).Chart != null)
			{
				WriteSpreadsheetPictureWithEffects(writer, "xdr", "pic", SpreadsheetDrawingNamespace, ((AnchoredShape)anchor).Chart, context);
			}
			if (anchor.Visibility != null)
			{
				WriteClientData(writer, "xdr", "clientData", SpreadsheetDrawingNamespace, anchor.Visibility);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Serializes <see cref="T:GrapeCity.Documents.Excel.Drawing.OOModels.TwoCellAnchor" /> object to Xml.
		/// </summary>
		/// <param name="writer">The <see cref="T:System.Xml.XmlWriter" /> for writing Xml to.</param>
		public static void WriteTwoCellAnchorAlternateContent(XmlWriter writer, string prefix, string localName, string ns, TwoCellAnchor model, FormatEntry context)
		{
			// Wraps a full twoCellAnchor in AlternateContent with one Choice requiring a14 and an
			// empty Fallback; a14 is declared on the Choice itself so that its Requires value
			// names a prefix that is in scope.
			WriteStartElementWithNamespace(writer, "mc", "AlternateContent", MarkupCompatibilityNamespace);
			WriteStartElementWithNamespace(writer, "mc", "Choice", MarkupCompatibilityNamespace);
			writer.WriteAttributeString("xmlns", "a14", null, Drawing2010MainUri);
			writer.WriteAttributeString("Requires", "a14");
			WriteTwoCellAnchor(writer, model, context);
			// The three end calls close Choice, then Fallback, then AlternateContent; Fallback is
			// opened only after Choice is closed, so the two are siblings.
			writer.WriteEndElement();
			WriteStartElementWithNamespace(writer, "mc", "Fallback", MarkupCompatibilityNamespace);
			writer.WriteEndElement();
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes mc:AlternateContent for a ShapeGroup2 met inside a group or an anchor, choosing
		/// between the raw slicer path and the Choice and Fallback writers.
		/// </summary>
		private static void WriteAlternateContent(XmlWriter writer, string prefix, string localName, string ns, ShapeGroup2 model, FormatEntry context, bool isExtendedChart = false)
		{
			// The flag is true only when the referenced graphic frame's content has a series
			// binding; WriteAlternateChoice uses it to declare a chart namespace and to open the
			// frame without ns.
			isExtendedChart = ((model != null && model.Reference != null && model.Reference.Geometry != null && model.Reference.Geometry.Content != null
				&& model.Reference.Geometry.Content.Series != null && model.Reference.Geometry.Content.Series.Binding != null));
			// Slicer groups leave here before any element is opened, since the raw path writes its
			// own AlternateContent.
			if (model is ShapeGroupInfo)
			{
				WriteSlicerAlternateContent(writer, "mc", "AlternateContent", MarkupCompatibilityNamespace, model as ShapeGroupInfo, context);
				return;
			}
			// Other groups open the element in the caller's ns and declare a14; the Choice is
			// written from Reference and the Fallback from Container, each only when present.
			WriteStartElementWithNamespace(writer, "mc", "AlternateContent", ns);
			writer.WriteAttributeString("xmlns", "a14", null, Drawing2010MainUri);
			if (model.Reference != null)
			{
				WriteAlternateChoice(writer, "mc", "Choice", ns, model.Reference, isExtendedChart, context);
			}
			if (model.Container != null)
			{
				WriteAlternateFallback(writer, "mc", "Fallback", ns, model.Container);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Opens the Choice element with no namespace argument, inside the AlternateContent that
		/// WriteAlternateContent has just opened.
		/// </summary>
		private static void WriteAlternateChoice(XmlWriter writer, string prefix, string localName, string ns, ShapeReference3 model, bool isExtendedChart, FormatEntry context)
		{
			WriteStartElementWithNamespace(writer, "mc", localName, null);
			// For an extended chart with a non-empty Identifier, the bound value is cast to
			// ChartPartModel, and a value of another type throws InvalidCastException. Its chart
			// kind then decides the prefix: funnel declares cx2, and every other kind, including a
			// null kind, declares cx1.
			if (isExtendedChart && !string.IsNullOrEmpty(model.Identifier))
			{
				ChartPartModel chartPart = (ChartPartModel)model.Geometry.Content.Series.Binding.Value;
				ExtendedChartType? chartKind = ChartTypeHelper.GetExtendedChartKind(chartPart.Background.Container);
				if (chartKind == ExtendedChartType.funnel)
				{
					writer.WriteAttributeString("xmlns", "cx2", null, ChartEx2015v10Uri);
				}
				else
				{
					writer.WriteAttributeString("xmlns", "cx1", null, ChartEx2015Uri);
				}
			}
			// Requires carries Identifier verbatim.
			writer.WriteAttributeString("Requires", model.Identifier);
			// A Choice can hold a graphic frame, a two-cell anchor and a one-cell anchor, and each
			// one present is written in that order.
			if (model.Geometry != null)
			{
				WriteSpreadsheetGraphicFrame(writer, "xdr", "graphicFrame", SpreadsheetDrawingNamespace, model.Geometry, context, isExtendedChart);
			}
			if (model.TwoCellAnchor != null)
			{
				WriteTwoCellAnchor(writer, model.TwoCellAnchor, context);
			}
			if (model.OneCellAnchor != null)
			{
				WriteOneCellAnchor(writer, model.OneCellAnchor, context);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// The Fallback element is always written empty, whatever the ShapeWrapper holds.
		/// </summary>
		private static void WriteAlternateFallback(XmlWriter writer, string prefix, string localName, string ns, ShapeWrapper model)
		{
			WriteStartElementWithNamespace(writer, "mc", localName, null);
			writer.WriteEndElement();
		}
	}
}
