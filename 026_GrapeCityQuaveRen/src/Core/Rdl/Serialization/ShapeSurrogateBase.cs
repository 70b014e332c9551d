/*
 * Shared RDL reading and writing for shape-like report items. TryReadRectangleElement handles one
 * child element at a time: first the common report-item properties, then the extension-namespace
 * RoundingRadius and LayerName, then Action and LinkToChild. It returns false so a subclass can
 * try its own elements next. OnWrite emits the element with its Name attribute and writes each
 * optional child only when it holds a non-default or non-empty value. It calls the
 * WriteExtendedAttributes hook before LayerName and the closing tag, so subclass elements land
 * after ZIndex.
 */
using System;
using System.Xml;
using GrapeCity.QuaveRen;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	#region Rectangle 

	internal abstract class ShapeSurrogateBase<T> : ElementSerializer<T>
		where T : ShapeBase, new()
	{
		protected ShapeSurrogateBase(RdlManager manager, string elementName) 
			: base(manager, elementName)
		{
		}

		protected static bool TryReadRectangleElement(T rectangle, ReportXmlReader reader, ElementSurrogate<T> surr)
		{
			// Common report-item properties take precedence, and an element consumed here is not
			// examined again.
			if (ElementSerializer<T>.ReadReportItemProp(reader, rectangle, surr))
				return true;

			// A name in the extension namespace that is neither RoundingRadius nor LayerName
			// returns false here, without being checked against Action or LinkToChild.
			if (surr.Manager.IsDDRdlExtensionNamespace(reader.NamespaceURI))
			{
				switch (reader.LocalName)
				{
					case "RoundingRadius":
						ReadRoundingRadius(reader, rectangle.RoundingRadius, surr);
						return true;
					case "LayerName":
						rectangle.LayerName = reader.ReadString();
						return true;
				}
				return false;
			}

			switch (reader.LocalName)
			{
				case "Action":
					rectangle.Action = surr.ReadSurrogateByType<GrapeCity.QuaveRen.PageReportModel.Action>(reader);
					return true;
				case "LinkToChild":
					rectangle.LinkToChild = reader.ReadString();
					return true;
			}
			return false;
		}
		static void ReadRoundingRadius(ReportXmlReader reader, RoundingRadius parent, ElementSurrogate<T> surr)
		{
			// Each recognised corner child is parsed as an expression into the existing
			// RoundingRadius object. Unrecognised children make the callback return false, and no
			// fallback handler is passed.
			surr.ReadPropertyElement<RoundingRadius>(reader, parent, (radius, r, s) =>
			{
				switch (reader.LocalName)
				{
					case "Default":
						parent.Default = ReadExpression(r);
						break;
					case "TopLeft":
						parent.TopLeft = ReadExpression(r);
						break;
					case "TopRight":
						parent.TopRight = ReadExpression(r);
						break;
					case "BottomLeft":
						parent.BottomLeft = ReadExpression(r);
						break;
					case "BottomRight":
						parent.BottomRight = ReadExpression(r);
						break;

					default:
						return false;
				}
				return true;
			}, null);
		}
		protected override void OnWrite(XmlWriter writer, T rectangle)
		{
			// A missing name is logged as an error, but writing continues and the Name attribute
			// is written anyway.
			if (string.IsNullOrEmpty(rectangle.Name))
			{
				Manager.RegisterError("Rectangle has no name.");
			}

			writer.WriteStartElement(ElementName);
			writer.WriteAttributeString("Name", rectangle.Name);

			WriteSurrogate(rectangle.Action, "Action", writer);
			WriteElementString(writer, "Bookmark", rectangle.Bookmark, IsEmptyExpression);

			// Custom is written only when it holds inner XML.
			if (rectangle.Custom.InnerXML.Length > 0)
			{
				WriteSurrogate(rectangle.Custom, "Custom", writer);
			}

			// DataElementName is left out when it is empty or the same as Name.
			if (rectangle.DataElementName.Length>0 && rectangle.DataElementName != rectangle.Name)
			{
				writer.WriteElementString("DataElementName", rectangle.DataElementName);
			}

			if (rectangle.DataElementOutput != Manager.Defaults.DataElementOutputDefault)
			{
				writer.WriteElementString("DataElementOutput", rectangle.DataElementOutput.ToString());
			}

			// Height is written only outside a data region and only when it is defined and valid.
			if (!IsWithinDataRegion(rectangle)) {  //for special treat of Container
				if (!rectangle.Height.IsUndefined && rectangle.Height.IsValid)
				writer.WriteElementString("Height", rectangle.Height);
            }

			// Label is left out when it is null or an empty expression.
			if (rectangle.Label != null && rectangle.Label != ExpressionInfo.EmptyString)
			{
				writer.WriteElementString("Label", rectangle.Label);
			}
			if (!IsWithinDataRegion(rectangle)) {  //for special treat of Container
				// Left, like Top below, is also skipped when it is zero twips.
				if (!rectangle.Left.IsUndefined && rectangle.Left.IsValid && rectangle.Left.ToTwips() != 0)
				writer.WriteElementString("Left", rectangle.Left);
			}

			if (rectangle.LinkToChild.Length > 0)
			{
				writer.WriteElementString("LinkToChild", rectangle.LinkToChild);
			}

			// The RoundingRadius element appears if any one of the five values is set. If only
			// TopLeft is set, the output is a dd:RoundingRadius holding a single TopLeft child.
			if (rectangle.RoundingRadius.Default != ExpressionInfo.EmptyString
				|| rectangle.RoundingRadius.TopLeft != ExpressionInfo.EmptyString
				|| rectangle.RoundingRadius.TopRight != ExpressionInfo.EmptyString
				|| rectangle.RoundingRadius.BottomLeft != ExpressionInfo.EmptyString
				|| rectangle.RoundingRadius.BottomRight != ExpressionInfo.EmptyString)
			{
				WriteRoundingRadius(rectangle.RoundingRadius, writer);
			}

			WriteSurrogate(rectangle.Style, "Style", writer);
			WriteElementString(writer, "ToolTip", rectangle.ToolTip, IsEmptyExpression);

			if (!IsWithinDataRegion(rectangle)) {  //for special treat of Container
				if (!rectangle.Top.IsUndefined && rectangle.Top.IsValid && rectangle.Top.ToTwips() != 0)//top default value is 0
				writer.WriteElementString("Top", rectangle.Top);
			}
            WriteSurrogate(rectangle.Visibility, "Visibility", writer);
			if (!IsWithinDataRegion(rectangle)) {  //for special treat of Container
				if (!rectangle.Width.IsUndefined && rectangle.Width.IsValid)
					writer.WriteElementString("Width", rectangle.Width);
            }

			// XmlConvert formats the number culture-invariantly.
			if (rectangle.ZIndex != Manager.Defaults.ZIndexDefault)
			{
				writer.WriteElementString("ZIndex", XmlConvert.ToString(rectangle.ZIndex));
			}

            // Subclass elements, such as a rectangle's KeepTogether and ReportItems, are placed
            // here, after ZIndex and before LayerName.
            WriteExtendedAttributes(writer, rectangle);

			// LayerName is left out when it is empty or equals default in any letter case, so a
			// value of Default is not written.
			if (!string.IsNullOrEmpty(rectangle.LayerName) && !string.Equals(rectangle.LayerName, "default", StringComparison.InvariantCultureIgnoreCase))
			{
				writer.WriteElementString("dd", "LayerName", Manager.GetNamespaceUri(GrapeCity.QuaveRen.Rdl.NamespaceUriIdentifier.RdlExtension), rectangle.LayerName);
			}

			writer.WriteEndElement();
			Manager.RegisterVerbose("End Rectangle Surrogate OnWrite");
		}

		protected virtual void WriteExtendedAttributes(XmlWriter writer, T shape)
		{
		}

		private void WriteRoundingRadius(RoundingRadius roundingRadius, XmlWriter writer)
		{
			Manager.RegisterVerbose("Begin WriteRoundingRadius");

			// The wrapper goes into the dd-prefixed extension namespace, matching where the reader
			// looks for RoundingRadius.
			writer.WriteStartElement("dd", "RoundingRadius", Manager.GetNamespaceUri(GrapeCity.QuaveRen.Rdl.NamespaceUriIdentifier.RdlExtension));

			// Only the corners that are set get a child element.
			if (roundingRadius.Default != ExpressionInfo.EmptyString)
			{
				writer.WriteElementString("Default", roundingRadius.Default);
			}
			if (roundingRadius.TopLeft != ExpressionInfo.EmptyString)
			{
				writer.WriteElementString("TopLeft", roundingRadius.TopLeft);
			}
			if (roundingRadius.TopRight != ExpressionInfo.EmptyString)
			{
				writer.WriteElementString("TopRight", roundingRadius.TopRight);
			}
			if (roundingRadius.BottomLeft != ExpressionInfo.EmptyString)
			{
				writer.WriteElementString("BottomLeft", roundingRadius.BottomLeft);
			}
			if (roundingRadius.BottomRight != ExpressionInfo.EmptyString)
			{
				writer.WriteElementString("BottomRight", roundingRadius.BottomRight);
			}

			writer.WriteEndElement();
			Manager.RegisterVerbose("End WriteRoundingRadius");
		}

		#endregion
	}
}
