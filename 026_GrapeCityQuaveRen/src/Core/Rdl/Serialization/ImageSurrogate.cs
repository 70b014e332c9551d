/*
 * Reads and writes a report image item between RDL XML and the Image model. The child callback
 * first tries the children every report item has, through ReadReportItemChild, and only then the
 * image-specific ones, split by whether the element is in the DD RDL extension namespace. Writing
 * emits the standard children in alphabetical order of element name. It drops position and size
 * inside a data region and leaves out most values that equal their defaults. Alignment and layer
 * settings are appended as dd-prefixed extension elements.
 */
using System;
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	internal sealed class ImageSurrogate : ElementSerializer<global::GrapeCity.QuaveRen.PageReportModel.Image>
	{
		public ImageSurrogate(RdlManager manager) : base(manager, "Image")
		{
		}

		protected override void ReadContent(ReportXmlReader reader, global::GrapeCity.QuaveRen.PageReportModel.Image image)
		{
			this.ReadElement(reader, image, ReadImageChild, delegate (global::GrapeCity.QuaveRen.PageReportModel.Image i, ReportXmlReader r)
			{
				i.Name = r.GetAttribute("Name");
			});
		}

		/// <summary>
		/// Returns true when the current child was consumed. Common report-item children take
		/// precedence because they are tried first.
		/// </summary>
		private static bool ReadImageChild(global::GrapeCity.QuaveRen.PageReportModel.Image image, ReportXmlReader reader, ElementSurrogate<global::GrapeCity.QuaveRen.PageReportModel.Image> surrogate)
		{
			var isCommon = ReadReportItemChild(reader, image, surrogate);
			if (isCommon == true)
			{
				return true;
			}
			else
			{
				// Only VerticalAlignment, HorizontalAlignment and LayerName are read from the
				// extension namespace, matching the dd-prefixed elements WriteContent writes at
				// the end.
				var isExtension = surrogate.Manager.IsDDRdlExtensionNamespace(reader.NamespaceURI);
				if (isExtension == true)
				{
					var localName = reader.LocalName;
					switch (localName)
					{
					case "VerticalAlignment":
					{
						var verticalAlignment = ExpressionInfo.Parse(reader.ReadString());
						image.VerticalAlignment = verticalAlignment;
						return true;
					}
					case "HorizontalAlignment":
					{
						var horizontalAlignment = ExpressionInfo.Parse(reader.ReadString());
						image.HorizontalAlignment = horizontalAlignment;
						return true;
					}
					case "LayerName":
						var layerName = reader.ReadString();
						image.LayerName = layerName;
						return true;
					default:
						return false;
					}
				}
				else
				{
					var localName = reader.LocalName;
					if (localName != null)
					{
						switch (localName)
						{
						case "Action":
						{
							var action = surrogate.ReadSurrogateByType<global::GrapeCity.QuaveRen.PageReportModel.Action>(reader);
							image.Action = action;
							return true;
						}
						case "LinkToChild":
						{
							var linkToChild = reader.ReadString();
							image.LinkToChild = linkToChild;
							return true;
						}
						case "MIMEType":
						{
							var mimeType = ExpressionInfo.Parse(reader.ReadString());
							image.MIMEType = mimeType;
							return true;
						}
						case "Source":
							var source = ReaderExtensions.ReadEnum<ImageSource>(reader, image.Source, false);
							image.Source = source;
							return true;
						case "Sizing":
							var sizing = ReaderExtensions.ReadEnum<ImageSizing>(reader, image.Sizing, false);
							image.Sizing = sizing;
							return true;
						case "Value":
						{
							var value = ExpressionInfo.Parse(reader.ReadString());
							image.Value = value;
							return true;
						}
						default:
							return false;
						}
					}
					else
					{
						return false;
					}
				}
			}
		}

		protected override void WriteContent(XmlWriter writer, global::GrapeCity.QuaveRen.PageReportModel.Image image)
		{
			writer.WriteStartElement("Image");
			{
				writer.WriteAttributeString("Name", image.Name);

				this.WriteSurrogate(image.Action, "Action", writer);

				if ((image.Bookmark) != (null) && (image.Bookmark) != (ExpressionInfo.EmptyString))
				{
					writer.WriteElementString("Bookmark", (string)image.Bookmark);
				}

				{
					var custom = image.Custom;
					// Custom must be non-null here, because its InnerXML is read directly; it is
					// written only when that XML is non-empty.
					if (custom.InnerXML.Length > 0)
					{
						this.WriteSurrogate(custom, "Custom", writer);
					}
				}

				WriteCommonElement<string>(writer, "DataElementName", image.DataElementName, new Predicate<string>[] { IsNonEmptyString });

				if ((image.DataElementOutput) != (this.Manager.Defaults.DataElementOutputDefault))
				{
					writer.WriteElementString("DataElementOutput", image.DataElementOutput.ToString());
				}

				// Height, Left, Top and Width are written only for images outside a data region,
				// and only when they are defined and valid.
				if (ReportObjectSerializer.IsWithinDataRegion(image) == false)
				{
					if (!image.Height.IsUndefined)
					{
						if (image.Height.IsValid)
						{
							writer.WriteElementString("Height", (string)image.Height);
						}
					}
				}

				if ((image.Label) != (null) && (image.Label) != (ExpressionInfo.EmptyString))
				{
					writer.WriteElementString("Label", (string)image.Label);
				}

				if (ReportObjectSerializer.IsWithinDataRegion(image) == false)
				{
					if (!image.Left.IsUndefined)
					{
						if (image.Left.IsValid)
						{
							// Left and Top are also left out when zero, whereas Height and Width
							// are written even at zero.
							if (!image.Left.IsZero)
							{
								writer.WriteElementString("Left", (string)image.Left);
							}
						}
					}
				}

				WriteCommonElement<string>(writer, "LinkToChild", image.LinkToChild, new Predicate<string>[] { IsNonEmptyString });
				WriteCommonElement<ExpressionInfo>(writer, "MIMEType", image.MIMEType, new Predicate<ExpressionInfo>[] { IsNonEmptyExpression });

				// Sizing and Source are always written, even when they hold their default values.
				writer.WriteElementString("Sizing", image.Sizing.ToString());
				writer.WriteElementString("Source", image.Source.ToString());
				this.WriteSurrogate(image.Style, "Style", writer);

				WriteCommonElement<ExpressionInfo>(writer, "ToolTip", image.ToolTip, new Predicate<ExpressionInfo>[] { IsNonEmptyExpression });

				if (ReportObjectSerializer.IsWithinDataRegion(image) == false)
				{
					if (!image.Top.IsUndefined)
					{
						if (image.Top.IsValid)
						{
							if (!image.Top.IsZero)
							{
								writer.WriteElementString("Top", (string)image.Top);
							}
						}
					}
				}

				// Value is always written; an empty expression produces an empty Value element
				// rather than none.
				if ((image.Value) != (ExpressionInfo.EmptyString))
				{
					writer.WriteElementString("Value", (string)image.Value);
				}
				else
				{
					writer.WriteElementString("Value", "");
				}

				this.WriteSurrogate(image.Visibility, "Visibility", writer);

				if (ReportObjectSerializer.IsWithinDataRegion(image) == false)
				{
					if (!image.Width.IsUndefined)
					{
						if (image.Width.IsValid)
						{
							writer.WriteElementString("Width", (string)image.Width);
						}
					}
				}

				if ((image.ZIndex) != (this.Manager.Defaults.ZIndexDefault))
				{
					writer.WriteElementString("ZIndex", XmlConvert.ToString(image.ZIndex));
				}

				// The alignments are compared as text: a VerticalAlignment of "Top" and a
				// HorizontalAlignment of "Left" are left out, and any other text, including an
				// expression, is written in the extension namespace.
				if (image.VerticalAlignment.ToString() != "Top")
				{
					writer.WriteElementString("dd", "VerticalAlignment", this.Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), (string)image.VerticalAlignment);
				}

				if (image.HorizontalAlignment.ToString() != "Left")
				{
					writer.WriteElementString("dd", "HorizontalAlignment", this.Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), (string)image.HorizontalAlignment);
				}

				// LayerName is left out when it is empty or equals "default" in any casing, so
				// "Default" and "DEFAULT" are both omitted.
				if (!string.IsNullOrEmpty(image.LayerName) && !string.Equals(image.LayerName, "default", StringComparison.InvariantCultureIgnoreCase))
				{
					writer.WriteElementString("dd", "LayerName", this.Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), image.LayerName);
				}
			}

			writer.WriteEndElement();
		}
	}
}
