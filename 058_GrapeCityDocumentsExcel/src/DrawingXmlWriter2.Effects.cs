/*
 * Serializes 3D scene, shape 3D, colour-transform, effect and fill models into DrawingML XML
 * through an XmlWriter, with one static method per element. Each method gets the writer plus the
 * prefix, local name and namespace of the element to open, so the caller picks the tag and the
 * method picks the attributes and children. Each method opens its element, writes attributes (many
 * only when the value differs from a fixed default), writes child elements for the model
 * properties that are not null in a fixed order, and then closes the element. The methods nest:
 * WriteScene3D calls WriteCamera, WriteLightRig and WriteBackdrop, WriteGradientFill calls the
 * gradient-stop writers, and WriteBlip calls the alpha and colour effect writers. The FormatEntry
 * argument is only passed down to the writers that need it, such as the extension-list writer and
 * the spid lookup in WriteCellRangeReference.
 */
using GrapeCity.Documents.Excel.Drawing;
using TextFormat2 = GrapeCity.Documents.Excel.Drawing.OOModels.TextFormat2; // two imported namespaces hold this name: the one this file means
using GrapeCity.Documents.Excel.Drawing.OOModels;
using System;
using System.Xml;
using OOXmlDrawing = GrapeCity.Documents.Excel.Drawing.OOModels;

namespace GrapeCity.Documents.Excel
{
	internal partial class DrawingXmlWriter2
	{
		/// <summary>
		/// Writes a camera element. prst is always written from the ToString text of ErrorBars,
		/// while fov and zoom are left out at their defaults, so a model left at defaults yields
		/// only prst and an optional rot child. Attributes come before the child because an
		/// XmlWriter cannot add attributes to an element once child content has been written.
		/// </summary>
		public static void WriteCamera(XmlWriter w, string prefix, string localName, string ns, ChartDisplayOptions model)
		{
			WriteStartElementWithNamespace(w, prefix, localName, ns);
			w.WriteAttributeString("prst", model.ErrorBars.ToString());
			// A Count of 0 counts as the default and writes no fov. Any other value, for example
			// 2700000, is written.
			if (model.Count != 0)
			{
				w.WriteAttributeString("fov", model.Count.ToString(InvariantFormats.e));
			}
			// A Limits.Value of exactly 100000 counts as the default zoom and is not written.
			// Every other value, including 0, is written.
			if (model.Limits.Value != 100000)
			{
				w.WriteAttributeString("zoom", model.Limits.Value.ToString(InvariantFormats.e));
			}
			// The rot child always uses prefix a and DrawingMlNamespace, whatever prefix was
			// passed for the camera element itself.
			if (model.LabelFormat != null)
			{
				WriteGeoPoint(w, "a", "rot", DrawingMlNamespace, model.LabelFormat);
			}
			w.WriteEndElement();
		}

		/// <summary>
		/// Writes a lightRig element. rig and dir are always written from the ToString text of
		/// Label and Marker. A rot child follows only when Format is not null.
		/// </summary>
		public static void WriteLightRig(XmlWriter w, string prefix, string localName, string ns, ChartLabelOptions model)
		{
			WriteStartElementWithNamespace(w, prefix, localName, ns);
			w.WriteAttributeString("rig", model.Label.ToString());
			w.WriteAttributeString("dir", model.Marker.ToString());
			if (model.Format != null)
			{
				WriteGeoPoint(w, "a", "rot", DrawingMlNamespace, model.Format);
			}
			w.WriteEndElement();
		}

		/// <summary>
		/// Writes a scene container whose children come out in the order camera, lightRig,
		/// backdrop, extLst, each skipped when its model property is null. entry is handed only to
		/// the backdrop and extension-list writers.
		/// </summary>
		public static void WriteScene3D(XmlWriter w, string prefix, string localName, string ns, ChartSeriesOptions2 model, FormatEntry entry)
		{
			WriteStartElementWithNamespace(w, prefix, localName, ns);
			// The order of these blocks fixes the order of the child elements in the output, so
			// moving a block changes the XML produced.
			if (model.Display != null)
			{
				WriteCamera(w, "a", "camera", DrawingMlNamespace, model.Display);
			}
			if (model.Labels != null)
			{
				WriteLightRig(w, "a", "lightRig", DrawingMlNamespace, model.Labels);
			}
			if (model.Trend != null)
			{
				WriteBackdrop(w, "a", "backdrop", DrawingMlNamespace, model.Trend, entry);
			}
			if (model.Color != null)
			{
				WriteExtensionList(w, "a", "extLst", DrawingMlNamespace, model.Color, entry);
			}
			w.WriteEndElement();
		}

		/// <summary>
		/// Writes a backdrop element with optional anchor, norm and up children. norm and up both
		/// go through WriteVector3D, from Marker and Secondary respectively, and the extension list
		/// is written last.
		/// </summary>
		public static void WriteBackdrop(XmlWriter w, string prefix, string localName, string ns, ChartTrendOptions model, FormatEntry entry)
		{
			WriteStartElementWithNamespace(w, prefix, localName, ns);
			if (model.Axis != null)
			{
				WritePoint3D(w, "a", "anchor", DrawingMlNamespace, model.Axis);
			}
			if (model.Marker != null)
			{
				WriteVector3D(w, "a", "norm", DrawingMlNamespace, model.Marker);
			}
			if (model.Secondary != null)
			{
				WriteVector3D(w, "a", "up", DrawingMlNamespace, model.Secondary);
			}
			if (model.Color != null)
			{
				WriteExtensionList(w, "a", "extLst", DrawingMlNamespace, model.Color, entry);
			}
			w.WriteEndElement();
		}

		/// <summary>
		/// Writes a bevel element. WriteShape3D uses it for both bevelT and bevelB. w and h are
		/// left out when they equal 76200, and prst is left out when it is BevelPreset.circle, so a
		/// bevel left at all defaults produces an empty element.
		/// </summary>
		public static void WriteBevel(XmlWriter w, string prefix, string localName, string ns, ShapeOffset model)
		{
			WriteStartElementWithNamespace(w, prefix, localName, ns);
			if (model.Horizontal != 76200L)
			{
				w.WriteAttributeString("w", model.Horizontal.ToString(InvariantFormats.e));
			}
			if (model.Vertical != 76200L)
			{
				w.WriteAttributeString("h", model.Vertical.ToString(InvariantFormats.e));
			}
			if (model.ShapeType != BevelPreset.circle)
			{
				w.WriteAttributeString("prst", model.ShapeType.ToString());
			}
			w.WriteEndElement();
		}

		/// <summary>
		/// Writes a shape 3D element with up to four attributes, each skipped at its default (0, 0,
		/// 0 and warmMatte). Optional bevelT, bevelB, extrusionClr, contourClr and extLst children
		/// follow in that order.
		/// </summary>
		public static void WriteShape3D(XmlWriter w, string prefix, string localName, string ns, ShapeEffectOptions model, FormatEntry entry)
		{
			WriteStartElementWithNamespace(w, prefix, localName, ns);
			// Property names do not match the attributes: BlurRadius feeds z, Distance feeds
			// extrusionH and Angle feeds contourW. For example, BlurRadius 0 with Distance 12700
			// writes only extrusionH.
			if (model.BlurRadius != 0L)
			{
				w.WriteAttributeString("z", model.BlurRadius.ToString(InvariantFormats.e));
			}
			if (model.Distance != 0L)
			{
				w.WriteAttributeString("extrusionH", model.Distance.ToString(InvariantFormats.e));
			}
			if (model.Angle != 0L)
			{
				w.WriteAttributeString("contourW", model.Angle.ToString(InvariantFormats.e));
			}
			// prstMaterial is left out only for MaterialPreset.warmMatte. Every other preset is
			// written as its ToString text.
			if (model.Matte != MaterialPreset.warmMatte)
			{
				w.WriteAttributeString("prstMaterial", model.Matte.ToString());
			}
			// Offset and SecondaryOffset share one writer and differ only in the element name. The
			// top bevel is written before the bottom one.
			if (model.Offset != null)
			{
				WriteBevel(w, "a", "bevelT", DrawingMlNamespace, model.Offset);
			}
			if (model.SecondaryOffset != null)
			{
				WriteBevel(w, "a", "bevelB", DrawingMlNamespace, model.SecondaryOffset);
			}
			// Start and End are colour choices, written through WriteColorChoice as extrusionClr
			// and contourClr.
			if (model.Start != null)
			{
				WriteColorChoice(w, "a", "extrusionClr", DrawingMlNamespace, model.Start);
			}
			if (model.End != null)
			{
				WriteColorChoice(w, "a", "contourClr", DrawingMlNamespace, model.End);
			}
			if (model.Color != null)
			{
				WriteExtensionList(w, "a", "extLst", DrawingMlNamespace, model.Color, entry);
			}
			w.WriteEndElement();
		}

		/// <summary>
		/// Writes an element whose only possible attribute is z, taken from Amount. A zero Amount
		/// yields an empty element.
		/// </summary>
		public static void WriteDepthOffset(XmlWriter w, string prefix, string localName, string ns, ShapeZOffset model)
		{
			WriteStartElementWithNamespace(w, prefix, localName, ns);
			if (model.Amount != 0L)
			{
				w.WriteAttributeString("z", model.Amount.ToString(InvariantFormats.e));
			}
			w.WriteEndElement();
		}

		/// <summary>
		/// Writes an element with an optional cellRange attribute from Name and an optional spid
		/// attribute. A null or empty string suppresses either attribute.
		/// </summary>
		public static void WriteCellRangeReference(XmlWriter w, string prefix, string localName, string ns, ShapeNameInfo model, FormatEntry entry)
		{
			WriteStartElementWithNamespace(w, prefix, localName, ns);
			if (!string.IsNullOrEmpty(model.Name))
			{
				w.WriteAttributeString("cellRange", model.Name);
			}
			if (!string.IsNullOrEmpty(model.Title))
			{
				// The spid value is not Title itself but what StyleIdResolver.ResolveName returns
				// for Title within entry, which is why this writer takes the FormatEntry.
				string spid = StyleIdResolver.ResolveName(entry, model.Title);
				w.WriteAttributeString("spid", spid);
			}
			w.WriteEndElement();
		}

		/// <summary>
		/// This is the only writer in this file that accepts a null model. In that case it writes
		/// nothing at all, not even an empty element. With a model, it writes id only when
		/// Description is non-empty.
		/// </summary>
		public static void WriteIdReference(XmlWriter w, string prefix, string localName, string ns, ShapeDescription model)
		{
			if (model == null)
			{
				return;
			}
			WriteStartElementWithNamespace(w, prefix, localName, ns);
			if (!string.IsNullOrEmpty(model.Description))
			{
				w.WriteAttributeString("id", model.Description);
			}
			w.WriteEndElement();
		}

		/// <summary>
		/// thresh is always written from Limits.Value with no default check, so a value of 0 still
		/// appears in the output.
		/// </summary>
		public static void WriteAlphaBiLevel(XmlWriter w, string prefix, string localName, string ns, ShapeSizeLimit model)
		{
			WriteStartElementWithNamespace(w, prefix, localName, ns);
			w.WriteAttributeString("thresh", model.Limits.Value.ToString(InvariantFormats.e));
			w.WriteEndElement();
		}

		/// <summary>
		/// Writes an empty element. The model is never read, so only the caller's non-null check
		/// decides whether the element appears.
		/// </summary>
		public static void WriteAlphaCeiling(XmlWriter w, string prefix, string localName, string ns, ShapeSnapshot model)
		{
			WriteStartElementWithNamespace(w, prefix, localName, ns);
			w.WriteEndElement();
		}

		/// <summary>
		/// Writes an empty element. As with WriteAlphaCeiling, the model is not read.
		/// </summary>
		public static void WriteAlphaFloor(XmlWriter w, string prefix, string localName, string ns, ShapeBookmark model)
		{
			WriteStartElementWithNamespace(w, prefix, localName, ns);
			w.WriteEndElement();
		}

		/// <summary>
		/// Writes optional colour children in the fixed order scrgbClr, srgbClr, hslClr, sysClr,
		/// schemeClr, prstClr. They are fed by Fill, Line, Shadow, Glow, Effect and Reflection in
		/// that order.
		/// </summary>
		public static void WriteAlphaInverse(XmlWriter w, string prefix, string localName, string ns, ShapeEffectSet model)
		{
			WriteStartElementWithNamespace(w, prefix, localName, ns);
			if (model.Fill != null)
			{
				WriteRgbColor(w, "a", "scrgbClr", DrawingMlNamespace, model.Fill);
			}
			if (model.Line != null)
			{
				WriteSrgbColor(w, "a", "srgbClr", DrawingMlNamespace, model.Line);
			}
			if (model.Shadow != null)
			{
				WriteHslColor(w, "a", "hslClr", DrawingMlNamespace, model.Shadow);
			}
			if (model.Glow != null)
			{
				WriteSystemColor(w, "a", "sysClr", DrawingMlNamespace, model.Glow);
			}
			if (model.Effect != null)
			{
				WriteSchemeColor(w, "a", "schemeClr", DrawingMlNamespace, model.Effect);
			}
			if (model.Reflection != null)
			{
				WritePresetColor(w, "a", "prstClr", DrawingMlNamespace, model.Reflection);
			}
			w.WriteEndElement();
		}

		/// <summary>
		/// amt is left out when Limits.Value is 100000 and written for every other value, so a
		/// value of 100000 and an absent attribute give the same output.
		/// </summary>
		public static void WriteAlphaModFix(XmlWriter w, string prefix, string localName, string ns, ShapeRenderOptions model)
		{
			WriteStartElementWithNamespace(w, prefix, localName, ns);
			if (model.Limits.Value != 100000)
			{
				w.WriteAttributeString("amt", model.Limits.Value.ToString(InvariantFormats.e));
			}
			w.WriteEndElement();
		}

		/// <summary>
		/// Writes rad from Duration and leaves it out when Duration is 0.
		/// </summary>
		public static void WriteRadiusEffect(XmlWriter w, string prefix, string localName, string ns, ShapeTimeOffset model)
		{
			WriteStartElementWithNamespace(w, prefix, localName, ns);
			if (model.Duration != 0L)
			{
				w.WriteAttributeString("rad", model.Duration.ToString(InvariantFormats.e));
			}
			w.WriteEndElement();
		}

		/// <summary>
		/// The attribute named a is always written from Index, even when Index is 0. It is
		/// unrelated to the element prefix a used elsewhere.
		/// </summary>
		public static void WriteAlphaReplace(XmlWriter w, string prefix, string localName, string ns, ShapeIndex model)
		{
			WriteStartElementWithNamespace(w, prefix, localName, ns);
			w.WriteAttributeString("a", model.Index.ToString(InvariantFormats.e));
			w.WriteEndElement();
		}

		/// <summary>
		/// Built like WriteAlphaBiLevel: thresh from Limits.Value is always written.
		/// </summary>
		public static void WriteBiLevel(XmlWriter w, string prefix, string localName, string ns, ShapeGroupData model)
		{
			WriteStartElementWithNamespace(w, prefix, localName, ns);
			w.WriteAttributeString("thresh", model.Limits.Value.ToString(InvariantFormats.e));
			w.WriteEndElement();
		}

		/// <summary>
		/// rad comes from Offset and is skipped at 0. grow is written only when Visible is false,
		/// so the value it carries is always "0", and a true Visible leaves grow out.
		/// </summary>
		public static void WriteBlur(XmlWriter w, string prefix, string localName, string ns, OOXmlDrawing.ScaleOptions2 model)
		{
			WriteStartElementWithNamespace(w, prefix, localName, ns);
			if (model.Offset != 0L)
			{
				w.WriteAttributeString("rad", model.Offset.ToString(InvariantFormats.e));
			}
			if (!model.Visible)
			{
				w.WriteAttributeString("grow", model.Visible ? "1" : "0");
			}
			w.WriteEndElement();
		}

		/// <summary>
		/// useA is written only when Enabled is false, so it always carries "0". Then clrFrom and
		/// clrTo follow as colour choices from Outline and Shadow, in that order.
		/// </summary>
		public static void WriteColorChange(XmlWriter w, string prefix, string localName, string ns, GrapeCity.Documents.Excel.Drawing.OOModels.BorderSet model)
		{
			WriteStartElementWithNamespace(w, prefix, localName, ns);
			if (!model.Enabled)
			{
				w.WriteAttributeString("useA", model.Enabled ? "1" : "0");
			}
			if (model.Outline != null)
			{
				WriteColorChoice(w, "a", "clrFrom", DrawingMlNamespace, model.Outline);
			}
			if (model.Shadow != null)
			{
				WriteColorChoice(w, "a", "clrTo", DrawingMlNamespace, model.Shadow);
			}
			w.WriteEndElement();
		}

		/// <summary>
		/// Writes the same six optional colour children in the same order as WriteAlphaInverse.
		/// Here, though, hslClr comes from Glow, sysClr from Shadow and schemeClr from Effects.
		/// </summary>
		public static void WriteColorReplace(XmlWriter w, string prefix, string localName, string ns, ChartAreaFormat model)
		{
			WriteStartElementWithNamespace(w, prefix, localName, ns);
			if (model.Fill != null)
			{
				WriteRgbColor(w, "a", "scrgbClr", DrawingMlNamespace, model.Fill);
			}
			if (model.Line != null)
			{
				WriteSrgbColor(w, "a", "srgbClr", DrawingMlNamespace, model.Line);
			}
			if (model.Glow != null)
			{
				WriteHslColor(w, "a", "hslClr", DrawingMlNamespace, model.Glow);
			}
			if (model.Shadow != null)
			{
				WriteSystemColor(w, "a", "sysClr", DrawingMlNamespace, model.Shadow);
			}
			if (model.Effects != null)
			{
				WriteSchemeColor(w, "a", "schemeClr", DrawingMlNamespace, model.Effects);
			}
			if (model.Reflection != null)
			{
				WritePresetColor(w, "a", "prstClr", DrawingMlNamespace, model.Reflection);
			}
			w.WriteEndElement();
		}

		/// <summary>
		/// Writes optional colour children from the model. The srgbClr child from Line is written
		/// last, after prstClr, so the output order here is scrgbClr, hslClr, sysClr, schemeClr,
		/// prstClr, srgbClr.
		/// </summary>
		public static void WriteDuotone(XmlWriter w, string prefix, string localName, string ns, OOXmlDrawing.ShapeFormat model)
		{
			WriteStartElementWithNamespace(w, prefix, localName, ns);
			if (model.Fill != null)
			{
				WriteRgbColor(w, "a", "scrgbClr", DrawingMlNamespace, model.Fill);
			}
			if (model.Glow != null)
			{
				WriteHslColor(w, "a", "hslClr", DrawingMlNamespace, model.Glow);
			}
			if (model.Shadow != null)
			{
				WriteSystemColor(w, "a", "sysClr", DrawingMlNamespace, model.Shadow);
			}
			if (model.Effects != null)
			{
				WriteSchemeColor(w, "a", "schemeClr", DrawingMlNamespace, model.Effects);
			}
			if (model.Reflection != null)
			{
				WritePresetColor(w, "a", "prstClr", DrawingMlNamespace, model.Reflection);
			}
			if (model.Line != null)
			{
				WriteSrgbColor(w, "a", "srgbClr", DrawingMlNamespace, model.Line);
			}
			w.WriteEndElement();
		}

		/// <summary>
		/// rad comes from Angle and is skipped at 0. The colour children follow in the order
		/// scrgbClr, srgbClr, hslClr, sysClr, schemeClr, prstClr, with Glow feeding hslClr and
		/// Shadow feeding sysClr.
		/// </summary>
		public static void WriteGlow(XmlWriter w, string prefix, string localName, string ns, TextFormat2 model)
		{
			WriteStartElementWithNamespace(w, prefix, localName, ns);
			if (model.Angle != 0L)
			{
				w.WriteAttributeString("rad", model.Angle.ToString(InvariantFormats.e));
			}
			if (model.Fill != null)
			{
				WriteRgbColor(w, "a", "scrgbClr", DrawingMlNamespace, model.Fill);
			}
			if (model.Line != null)
			{
				WriteSrgbColor(w, "a", "srgbClr", DrawingMlNamespace, model.Line);
			}
			if (model.Glow != null)
			{
				WriteHslColor(w, "a", "hslClr", DrawingMlNamespace, model.Glow);
			}
			if (model.Shadow != null)
			{
				WriteSystemColor(w, "a", "sysClr", DrawingMlNamespace, model.Shadow);
			}
			if (model.Effects != null)
			{
				WriteSchemeColor(w, "a", "schemeClr", DrawingMlNamespace, model.Effects);
			}
			if (model.Reflection != null)
			{
				WritePresetColor(w, "a", "prstClr", DrawingMlNamespace, model.Reflection);
			}
			w.WriteEndElement();
		}

		/// <summary>
		/// Writes an empty element. The model is not read.
		/// </summary>
		public static void WriteGrayscale(XmlWriter w, string prefix, string localName, string ns, PlaceholderOptions model)
		{
			WriteStartElementWithNamespace(w, prefix, localName, ns);
			w.WriteEndElement();
		}

		/// <summary>
		/// hue comes from Gap, sat from Left.Value and lum from Right.Value, and each is left out
		/// when 0. A model with all three at zero produces an empty element.
		/// </summary>
		public static void WriteHsl(XmlWriter w, string prefix, string localName, string ns, ErrorBarOptions2 model)
		{
			WriteStartElementWithNamespace(w, prefix, localName, ns);
			if (model.Gap != 0)
			{
				w.WriteAttributeString("hue", model.Gap.ToString(InvariantFormats.e));
			}
			if (model.Left.Value != 0)
			{
				w.WriteAttributeString("sat", model.Left.Value.ToString(InvariantFormats.e));
			}
			if (model.Right.Value != 0)
			{
				w.WriteAttributeString("lum", model.Right.Value.ToString(InvariantFormats.e));
			}
			w.WriteEndElement();
		}

		/// <summary>
		/// blurRad from Width, dist from Height and dir from Depth are each skipped at 0. The six
		/// optional colour children are then written in the same order and from the same properties
		/// as in WriteGlow.
		/// </summary>
		public static void WriteOuterShadow(XmlWriter w, string prefix, string localName, string ns, ChartSeriesFormat model)
		{
			WriteStartElementWithNamespace(w, prefix, localName, ns);
			if (model.Width != 0L)
			{
				w.WriteAttributeString("blurRad", model.Width.ToString(InvariantFormats.e));
			}
			if (model.Height != 0L)
			{
				w.WriteAttributeString("dist", model.Height.ToString(InvariantFormats.e));
			}
			if (model.Depth != 0)
			{
				w.WriteAttributeString("dir", model.Depth.ToString(InvariantFormats.e));
			}
			if (model.Fill != null)
			{
				WriteRgbColor(w, "a", "scrgbClr", DrawingMlNamespace, model.Fill);
			}
			if (model.Line != null)
			{
				WriteSrgbColor(w, "a", "srgbClr", DrawingMlNamespace, model.Line);
			}
			if (model.Glow != null)
			{
				WriteHslColor(w, "a", "hslClr", DrawingMlNamespace, model.Glow);
			}
			if (model.Shadow != null)
			{
				WriteSystemColor(w, "a", "sysClr", DrawingMlNamespace, model.Shadow);
			}
			if (model.Effects != null)
			{
				WriteSchemeColor(w, "a", "schemeClr", DrawingMlNamespace, model.Effects);
			}
			if (model.Reflection != null)
			{
				WritePresetColor(w, "a", "prstClr", DrawingMlNamespace, model.Reflection);
			}
			w.WriteEndElement();
		}

		/// <summary>
		/// bright comes from Top.Value and contrast from Bottom.Value, and each is left out when 0.
		/// </summary>
		public static void WriteLuminance(XmlWriter w, string prefix, string localName, string ns, GrapeCity.Documents.Excel.Drawing.OOModels.PaddingOptions model)
		{
			WriteStartElementWithNamespace(w, prefix, localName, ns);
			if (model.Top.Value != 0)
			{
				w.WriteAttributeString("bright", model.Top.Value.ToString(InvariantFormats.e));
			}
			if (model.Bottom.Value != 0)
			{
				w.WriteAttributeString("contrast", model.Bottom.Value.ToString(InvariantFormats.e));
			}
			w.WriteEndElement();
		}

		/// <summary>
		/// Writes up to nine attributes, each checked against its own default: blurRad, dist, dir,
		/// kx and ky at 0, sx and sy at 100000, algn at Alignment.b, and rotWithShape only when
		/// Visible is false. The six optional colour children come after them.
		/// </summary>
		public static void WriteReflection(XmlWriter w, string prefix, string localName, string ns, ChartPlotOptions model)
		{
			WriteStartElementWithNamespace(w, prefix, localName, ns);
			// Opacity feeds blurRad, Scale feeds dist and Rank feeds dir, so the property names do
			// not describe the attributes they fill.
			if (model.Opacity != 0L)
			{
				w.WriteAttributeString("blurRad", model.Opacity.ToString(InvariantFormats.e));
			}
			if (model.Scale != 0L)
			{
				w.WriteAttributeString("dist", model.Scale.ToString(InvariantFormats.e));
			}
			if (model.Rank != 0)
			{
				w.WriteAttributeString("dir", model.Rank.ToString(InvariantFormats.e));
			}
			// MinBound and MaxBound feed sx and sy. For example, MinBound 100000 with MaxBound
			// -100000 writes only sy="-100000".
			if (model.MinBound.Value != 100000)
			{
				w.WriteAttributeString("sx", model.MinBound.Value.ToString(InvariantFormats.e));
			}
			if (model.MaxBound.Value != 100000)
			{
				w.WriteAttributeString("sy", model.MaxBound.Value.ToString(InvariantFormats.e));
			}
			if (model.Spacing != 0)
			{
				w.WriteAttributeString("kx", model.Spacing.ToString(InvariantFormats.e));
			}
			if (model.Order != 0)
			{
				w.WriteAttributeString("ky", model.Order.ToString(InvariantFormats.e));
			}
			if (model.Kind != Alignment.b)
			{
				w.WriteAttributeString("algn", model.Kind.ToString());
			}
			// rotWithShape appears only when Visible is false, so it always carries "0" here.
			if (!model.Visible)
			{
				w.WriteAttributeString("rotWithShape", model.Visible ? "1" : "0");
			}
			if (model.Fill != null)
			{
				WriteRgbColor(w, "a", "scrgbClr", DrawingMlNamespace, model.Fill);
			}
			if (model.Line != null)
			{
				WriteSrgbColor(w, "a", "srgbClr", DrawingMlNamespace, model.Line);
			}
			if (model.Glow != null)
			{
				WriteHslColor(w, "a", "hslClr", DrawingMlNamespace, model.Glow);
			}
			if (model.Shadow != null)
			{
				WriteSystemColor(w, "a", "sysClr", DrawingMlNamespace, model.Shadow);
			}
			if (model.Effects != null)
			{
				WriteSchemeColor(w, "a", "schemeClr", DrawingMlNamespace, model.Effects);
			}
			if (model.Reflection != null)
			{
				WritePresetColor(w, "a", "prstClr", DrawingMlNamespace, model.Reflection);
			}
			w.WriteEndElement();
		}

		/// <summary>
		/// prst is always written from the ToString text of Layout. dist from Offset and dir from
		/// Position are skipped at 0, and then the colour children follow in the usual order.
		/// </summary>
		public static void WritePresetShadow(XmlWriter w, string prefix, string localName, string ns, ChartLegendOptions2 model)
		{
			WriteStartElementWithNamespace(w, prefix, localName, ns);
			w.WriteAttributeString("prst", model.Layout.ToString());
			if (model.Offset != 0L)
			{
				w.WriteAttributeString("dist", model.Offset.ToString(InvariantFormats.e));
			}
			if (model.Position != 0)
			{
				w.WriteAttributeString("dir", model.Position.ToString(InvariantFormats.e));
			}
			if (model.Fill != null)
			{
				WriteRgbColor(w, "a", "scrgbClr", DrawingMlNamespace, model.Fill);
			}
			if (model.Line != null)
			{
				WriteSrgbColor(w, "a", "srgbClr", DrawingMlNamespace, model.Line);
			}
			if (model.Glow != null)
			{
				WriteHslColor(w, "a", "hslClr", DrawingMlNamespace, model.Glow);
			}
			if (model.Shadow != null)
			{
				WriteSystemColor(w, "a", "sysClr", DrawingMlNamespace, model.Shadow);
			}
			if (model.Effects != null)
			{
				WriteSchemeColor(w, "a", "schemeClr", DrawingMlNamespace, model.Effects);
			}
			if (model.Reflection != null)
			{
				WritePresetColor(w, "a", "prstClr", DrawingMlNamespace, model.Reflection);
			}
			w.WriteEndElement();
		}

		/// <summary>
		/// Writes up to fourteen attributes and no child elements. Each attribute is left out at
		/// its own default, and the defaults differ between attributes.
		/// </summary>
		public static void WriteFade(XmlWriter w, string prefix, string localName, string ns, ChartTextOptions model)
		{
			WriteStartElementWithNamespace(w, prefix, localName, ns);
			if (model.Timeout != 0L)
			{
				w.WriteAttributeString("blurRad", model.Timeout.ToString(InvariantFormats.e));
			}
			// stA and endPos are skipped at 100000, while stPos and endA are skipped at 0. For
			// example, Start 100000, End 0, Step 0 and Range 100000 write none of these four.
			if (model.Start.Value != 100000)
			{
				w.WriteAttributeString("stA", model.Start.Value.ToString(InvariantFormats.e));
			}
			if (model.End.Value != 0)
			{
				w.WriteAttributeString("stPos", model.End.Value.ToString(InvariantFormats.e));
			}
			if (model.Step.Value != 0)
			{
				w.WriteAttributeString("endA", model.Step.Value.ToString(InvariantFormats.e));
			}
			if (model.Range.Value != 100000)
			{
				w.WriteAttributeString("endPos", model.Range.Value.ToString(InvariantFormats.e));
			}
			if (model.Delay != 0L)
			{
				w.WriteAttributeString("dist", model.Delay.ToString(InvariantFormats.e));
			}
			if (model.Repeat != 0)
			{
				w.WriteAttributeString("dir", model.Repeat.ToString(InvariantFormats.e));
			}
			// fadeDir is skipped only at 5400000, so an Interval of 0 is written explicitly.
			if (model.Interval != 5400000)
			{
				w.WriteAttributeString("fadeDir", model.Interval.ToString(InvariantFormats.e));
			}
			if (model.Left.Value != 100000)
			{
				w.WriteAttributeString("sx", model.Left.Value.ToString(InvariantFormats.e));
			}
			if (model.Right.Value != 100000)
			{
				w.WriteAttributeString("sy", model.Right.Value.ToString(InvariantFormats.e));
			}
			if (model.Top != 0)
			{
				w.WriteAttributeString("kx", model.Top.ToString(InvariantFormats.e));
			}
			if (model.Bottom != 0)
			{
				w.WriteAttributeString("ky", model.Bottom.ToString(InvariantFormats.e));
			}
			if (model.Mode != Alignment.b)
			{
				w.WriteAttributeString("algn", model.Mode.ToString());
			}
			// rotWithShape is written only when Enabled is false, so it always carries "0".
			if (!model.Enabled)
			{
				w.WriteAttributeString("rotWithShape", model.Enabled ? "1" : "0");
			}
			w.WriteEndElement();
		}

		/// <summary>
		/// tx comes from Start.Value and ty from End.Value, and each is left out at 0.
		/// </summary>
		public static void WriteTranslate(XmlWriter w, string prefix, string localName, string ns, RangeSpacing model)
		{
			WriteStartElementWithNamespace(w, prefix, localName, ns);
			if (model.Start.Value != 0)
			{
				w.WriteAttributeString("tx", model.Start.Value.ToString(InvariantFormats.e));
			}
			if (model.End.Value != 0)
			{
				w.WriteAttributeString("ty", model.End.Value.ToString(InvariantFormats.e));
			}
			w.WriteEndElement();
		}

		/// <summary>
		/// rad is always written from Value, with no default check.
		/// </summary>
		public static void WriteRoundedCorners(XmlWriter w, string prefix, string localName, string ns, PositionOffset model)
		{
			WriteStartElementWithNamespace(w, prefix, localName, ns);
			w.WriteAttributeString("rad", model.Value.ToString(InvariantFormats.e));
			w.WriteEndElement();
		}

		/// <summary>
		/// hue comes from Index and amt from Style.Value, and each is skipped at 0. WriteBlip uses
		/// this writer for its tint child.
		/// </summary>
		public static void WriteHue(XmlWriter w, string prefix, string localName, string ns, BorderSpacing model)
		{
			WriteStartElementWithNamespace(w, prefix, localName, ns);
			if (model.Index != 0)
			{
				w.WriteAttributeString("hue", model.Index.ToString(InvariantFormats.e));
			}
			if (model.Style.Value != 0)
			{
				w.WriteAttributeString("amt", model.Style.Value.ToString(InvariantFormats.e));
			}
			w.WriteEndElement();
		}

		/// <summary>
		/// sx and sy are skipped at 100000, and kx, ky, tx and ty at 0. For example, Start 100000,
		/// End 50000 and Min 10 write only sy and tx.
		/// </summary>
		public static void WriteMatrixTransform(XmlWriter w, string prefix, string localName, string ns, ChartGridOptions model)
		{
			WriteStartElementWithNamespace(w, prefix, localName, ns);
			if (model.Start.Value != 100000)
			{
				w.WriteAttributeString("sx", model.Start.Value.ToString(InvariantFormats.e));
			}
			if (model.End.Value != 100000)
			{
				w.WriteAttributeString("sy", model.End.Value.ToString(InvariantFormats.e));
			}
			if (model.Rows != 0)
			{
				w.WriteAttributeString("kx", model.Rows.ToString(InvariantFormats.e));
			}
			if (model.Columns != 0)
			{
				w.WriteAttributeString("ky", model.Columns.ToString(InvariantFormats.e));
			}
			if (model.Min != 0L)
			{
				w.WriteAttributeString("tx", model.Min.ToString(InvariantFormats.e));
			}
			if (model.Max != 0L)
			{
				w.WriteAttributeString("ty", model.Max.ToString(InvariantFormats.e));
			}
			w.WriteEndElement();
		}

		/// <summary>
		/// Writes an empty element. The model is not read.
		/// </summary>
		public static void WriteNoFill(XmlWriter w, string prefix, string localName, string ns, ChartPlotArea model)
		{
			WriteStartElementWithNamespace(w, prefix, localName, ns);
			w.WriteEndElement();
		}

		/// <summary>
		/// Writes the six optional colour children in the usual order. Here Shadow feeds hslClr,
		/// Glow feeds sysClr, SoftEdge feeds schemeClr and ThreeD feeds prstClr.
		/// </summary>
		public static void WriteFillColors(XmlWriter w, string prefix, string localName, string ns, ChartFloor model)
		{
			WriteStartElementWithNamespace(w, prefix, localName, ns);
			if (model.Fill != null)
			{
				WriteRgbColor(w, "a", "scrgbClr", DrawingMlNamespace, model.Fill);
			}
			if (model.Line != null)
			{
				WriteSrgbColor(w, "a", "srgbClr", DrawingMlNamespace, model.Line);
			}
			if (model.Shadow != null)
			{
				WriteHslColor(w, "a", "hslClr", DrawingMlNamespace, model.Shadow);
			}
			if (model.Glow != null)
			{
				WriteSystemColor(w, "a", "sysClr", DrawingMlNamespace, model.Glow);
			}
			if (model.SoftEdge != null)
			{
				WriteSchemeColor(w, "a", "schemeClr", DrawingMlNamespace, model.SoftEdge);
			}
			if (model.ThreeD != null)
			{
				WritePresetColor(w, "a", "prstClr", DrawingMlNamespace, model.ThreeD);
			}
			w.WriteEndElement();
		}

		/// <summary>
		/// ang and scaled are always written. scaled is "1" when Weight is true and "0" otherwise.
		/// </summary>
		public static void WriteLinearGradient(XmlWriter w, string prefix, string localName, string ns, LineFormatState model)
		{
			WriteStartElementWithNamespace(w, prefix, localName, ns);
			w.WriteAttributeString("ang", model.Size.ToString(InvariantFormats.e));
			w.WriteAttributeString("scaled", model.Weight ? "1" : "0");
			w.WriteEndElement();
		}

		/// <summary>
		/// path is always written from the ToString text of Outline. A fillToRect child from Brush
		/// follows only when Brush is set.
		/// </summary>
		public static void WritePathGradient(XmlWriter w, string prefix, string localName, string ns, OOXmlDrawing.DataLabelFormat model)
		{
			WriteStartElementWithNamespace(w, prefix, localName, ns);
			w.WriteAttributeString("path", model.Outline.ToString());
			if (model.Brush != null)
			{
				WriteRectangle(w, "a", "fillToRect", DrawingMlNamespace, model.Brush);
			}
			w.WriteEndElement();
		}

		/// <summary>
		/// pos is always written from Layout.Value, before any colour children. The colour mapping
		/// matches WriteFillColors.
		/// </summary>
		public static void WriteGradientStop(XmlWriter w, string prefix, string localName, string ns, ChartTrendline model)
		{
			WriteStartElementWithNamespace(w, prefix, localName, ns);
			w.WriteAttributeString("pos", model.Layout.Value.ToString(InvariantFormats.e));
			if (model.Fill != null)
			{
				WriteRgbColor(w, "a", "scrgbClr", DrawingMlNamespace, model.Fill);
			}
			if (model.Line != null)
			{
				WriteSrgbColor(w, "a", "srgbClr", DrawingMlNamespace, model.Line);
			}
			if (model.Shadow != null)
			{
				WriteHslColor(w, "a", "hslClr", DrawingMlNamespace, model.Shadow);
			}
			if (model.Glow != null)
			{
				WriteSystemColor(w, "a", "sysClr", DrawingMlNamespace, model.Glow);
			}
			if (model.SoftEdge != null)
			{
				WriteSchemeColor(w, "a", "schemeClr", DrawingMlNamespace, model.SoftEdge);
			}
			if (model.ThreeD != null)
			{
				WritePresetColor(w, "a", "prstClr", DrawingMlNamespace, model.ThreeD);
			}
			w.WriteEndElement();
		}

		/// <summary>
		/// Writes one gs child per non-null entry of Items, in list order. Null entries are skipped
		/// rather than written empty, so three items with one null yield two gs elements, and an
		/// empty list yields an empty element.
		/// </summary>
		public static void WriteGradientStopList(XmlWriter w, string prefix, string localName, string ns, TrendlineList model)
		{
			WriteStartElementWithNamespace(w, prefix, localName, ns);
			for (int i = 0; i < model.Items.Count; i++)
			{
				if (model.Items[i] != null)
				{
					WriteGradientStop(w, "a", "gs", DrawingMlNamespace, model.Items[i]);
				}
			}
			w.WriteEndElement();
		}

		/// <summary>
		/// flip is always written from the ToString text of Layout, and rotWithShape is written as
		/// "0" only when IsSmooth is false. The children gsLst, lin, path and tileRect follow in
		/// that order, each only when its property is set.
		/// </summary>
		public static void WriteGradientFill(XmlWriter w, string prefix, string localName, string ns, ChartDataSeries model)
		{
			WriteStartElementWithNamespace(w, prefix, localName, ns);
			w.WriteAttributeString("flip", model.Layout.ToString());
			if (!model.IsSmooth)
			{
				w.WriteAttributeString("rotWithShape", "0");
			}
			if (model.Trendlines != null)
			{
				WriteGradientStopList(w, "a", "gsLst", DrawingMlNamespace, model.Trendlines);
			}
			if (model.Markers != null)
			{
				WriteLinearGradient(w, "a", "lin", DrawingMlNamespace, model.Markers);
			}
			if (model.Labels != null)
			{
				WritePathGradient(w, "a", "path", DrawingMlNamespace, model.Labels);
			}
			if (model.Colors != null)
			{
				WriteRectangle(w, "a", "tileRect", DrawingMlNamespace, model.Colors);
			}
			w.WriteEndElement();
		}

		/// <summary>
		/// All six attributes are always written, with no default checks. tx and ty come from Width
		/// and Height, sx and sy from Margin.Value and Padding.Value, and flip and algn from the
		/// ToString text of Alignment and Anchor.
		/// </summary>
		public static void WriteTileFill(XmlWriter w, string prefix, string localName, string ns, ChartSeriesLayout model)
		{
			WriteStartElementWithNamespace(w, prefix, localName, ns);
			w.WriteAttributeString("tx", model.Width.ToString(InvariantFormats.e));
			w.WriteAttributeString("ty", model.Height.ToString(InvariantFormats.e));
			w.WriteAttributeString("sx", model.Margin.Value.ToString(InvariantFormats.e));
			w.WriteAttributeString("sy", model.Padding.Value.ToString(InvariantFormats.e));
			w.WriteAttributeString("flip", model.Alignment.ToString());
			w.WriteAttributeString("algn", model.Anchor.ToString());
			w.WriteEndElement();
		}

		/// <summary>
		/// Writes an optional fillRect child from Fill and nothing else.
		/// </summary>
		public static void WriteStretchFill(XmlWriter w, string prefix, string localName, string ns, OOXmlDrawing.PlotAreaOptions model)
		{
			WriteStartElementWithNamespace(w, prefix, localName, ns);
			if (model.Fill != null)
			{
				WriteRectangle(w, "a", "fillRect", DrawingMlNamespace, model.Fill);
			}
			w.WriteEndElement();
		}

		/// <summary>
		/// Writes a blip element. It declares the r prefix, then writes the optional embed, link
		/// and cstate attributes, then up to eighteen effect children in a fixed order. Each child
		/// comes from its own model property and is skipped when that property is null.
		/// </summary>
		public static void WriteBlip(XmlWriter w, string prefix, string localName, string ns, OOXmlDrawing.ChartFormatting model, FormatEntry entry)
		{
			WriteStartElementWithNamespace(w, prefix, localName, ns);
			// r:embed below is written with a null namespace, so it depends on this line binding
			// the r prefix to RelationshipNamespace on the element first.
			w.WriteAttributeString("xmlns", "r", null, RelationshipNamespace);
			// Text is compared only with the empty string, so an empty Text writes no embed
			// attribute and any other value is written.
			if (model.Text != "")
			{
				w.WriteAttributeString("r", "embed", null, model.Text);
			}
			// link is skipped when Caption is either null or empty.
			if (model.Caption != "" && model.Caption != null)
			{
				w.WriteAttributeString("link", model.Caption);
			}
			// cstate is left out when Kind is PrintQuality2.none, and otherwise written as its
			// ToString text.
			if (model.Kind != Drawing.OOModels.PrintQuality2.none)
			{
				w.WriteAttributeString("cstate", model.Kind.ToString());
			}
			if (model.Axis != null)
			{
				WriteAlphaBiLevel(w, "a", "alphaBiLevel", DrawingMlNamespace, model.Axis);
			}
			if (model.Title != null)
			{
				WriteAlphaCeiling(w, "a", "alphaCeiling", DrawingMlNamespace, model.Title);
			}
			if (model.Legend != null)
			{
				WriteAlphaFloor(w, "a", "alphaFloor", DrawingMlNamespace, model.Legend);
			}
			if (model.Grid != null)
			{
				WriteAlphaInverse(w, "a", "alphaInv", DrawingMlNamespace, model.Grid);
			}
			// alphaMod and fillOverlay go through writers that take entry, so entry is passed to
			// them as well as to the closing extLst.
			if (model.Units != null)
			{
				WriteContainerEffect(w, "a", "alphaMod", DrawingMlNamespace, model.Units, entry);
			}
			if (model.Marker != null)
			{
				WriteAlphaModFix(w, "a", "alphaModFix", DrawingMlNamespace, model.Marker);
			}
			if (model.Trendline != null)
			{
				WriteAlphaReplace(w, "a", "alphaRepl", DrawingMlNamespace, model.Trendline);
			}
			if (model.ErrorBar != null)
			{
				WriteBiLevel(w, "a", "biLevel", DrawingMlNamespace, model.ErrorBar);
			}
			if (model.Label != null)
			{
				WriteBlur(w, "a", "blur", DrawingMlNamespace, model.Label);
			}
			if (model.DataTable != null)
			{
				WriteColorChange(w, "a", "clrChange", DrawingMlNamespace, model.DataTable);
			}
			if (model.Format != null)
			{
				WriteColorReplace(w, "a", "clrRepl", DrawingMlNamespace, model.Format);
			}
			if (model.Border != null)
			{
				WriteDuotone(w, "a", "duotone", DrawingMlNamespace, model.Border);
			}
			if (model.Layout != null)
			{
				WriteFillOverlay(w, "a", "fillOverlay", DrawingMlNamespace, model.Layout, entry);
			}
			if (model.Options != null)
			{
				WriteGrayscale(w, "a", "grayscl", DrawingMlNamespace, model.Options);
			}
			if (model.Margin != null)
			{
				WriteHsl(w, "a", "hsl", DrawingMlNamespace, model.Margin);
			}
			if (model.Padding != null)
			{
				WriteLuminance(w, "a", "lum", DrawingMlNamespace, model.Padding);
			}
			if (model.Spacing != null)
			{
				WriteHue(w, "a", "tint", DrawingMlNamespace, model.Spacing);
			}
			if (model.Font != null)
			{
				WriteExtensionList(w, "a", "extLst", DrawingMlNamespace, model.Font, entry);
			}
			w.WriteEndElement();
		}

		/// <summary>
		/// Writes an element with an optional type attribute, left out when Format holds its type's
		/// default value. A blob child in DrawingMlNamespace follows, carrying the ToString text of
		/// Bytes, when Bytes is not null.
		/// </summary>
		public static void WriteBinaryBlob(XmlWriter w, string prefix, string localName, string ns, OOXmlDrawing.ImageData model)
		{
			WriteStartElementWithNamespace(w, prefix, localName, ns);
			if (model.Format != default)
			{
				w.WriteAttributeString("type", model.Format.ToString());
			}
			if (model.Bytes != null)
			{
				w.WriteElementString("blob", DrawingMlNamespace, model.Bytes.ToString());
			}
			w.WriteEndElement();
		}
	}
}
