/*
 * Converts custom document property values between the model's DocumentProperty objects and Open
 * XML variant-type elements in both directions, reparses elements into typed Open XML classes by
 * rewriting their namespaces, and loads a settings part into a document's Settings.
 * AppendPropertyValue, WriteVector and WriteArray call one another recursively to emit nested
 * values, while ReadVectorProperty and ReadArrayProperty rebuild them. ConvertToUnknownElement
 * creates elements through the shared currentPart field, which WriteSettings assigns, so that
 * field must point at the right part before any ParseElement call. WriteSettings also removes the
 * finished part from pendingParts.
 */
#pragma warning disable 1591
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.VariantTypes;
using DocumentFormat.OpenXml.Wordprocessing;
using GrapeCity.Documents.Word;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

namespace GrapeCity.Documents.Core
{
    internal partial class BuiltInEquationBuilder
    {
        /// <summary>
        /// Appends the property under parent and returns the appended element, or null for an
        /// undefined property or an unhandled format. Most formats pass InnerText unchanged to the
        /// matching VT constructor.
        /// </summary>
        private OpenXmlElement AppendPropertyValue(OpenXmlElement parent, DocumentProperty property, bool allowVariant = true)
        {
			if (property.IsUndefined)
			{
				return null;
			}
			if (allowVariant)
			{
				// A variant-typed value is wrapped in a Variant, and the recursive call passes
				// false so the inner value is not wrapped again; without that flag the method
				// would recurse forever.
				if (property.IsTypePropOfVariant)
				{
					Variant variant = parent.AppendChild(new Variant());
					AppendPropertyValue(variant, property, false);
					return variant;
				}
			}
			switch (property.Format)
			{
			// Array and Vector go to helpers that return null without appending anything when
			// property.Array is null.
			case PropertyFormat.Array:
				return WriteArray(parent, property);
			case PropertyFormat.Blob:
				return parent.AppendChild(new VTBlob(property.InnerText));
			case PropertyFormat.Bool:
				return parent.AppendChild(new VTBool(property.InnerText));
			case PropertyFormat.BString:
				return parent.AppendChild(new VTBString(property.InnerText));
			case PropertyFormat.Byte:
				return parent.AppendChild(new VTByte(property.InnerText));
			case PropertyFormat.ClassId:
				return parent.AppendChild(new VTClassId(property.InnerText));
			case PropertyFormat.ClipboardData:
				return parent.AppendChild(new VTClipboardData(property.InnerText));
			case PropertyFormat.Currency:
				return parent.AppendChild(new VTCurrency(property.InnerText));
			case PropertyFormat.Date:
				return parent.AppendChild(new VTDate(property.InnerText));
			case PropertyFormat.Decimal:
				return parent.AppendChild(new VTDecimal(property.InnerText));
			case PropertyFormat.Double:
				return parent.AppendChild(new VTDouble(property.InnerText));
			case PropertyFormat.Empty:
				return parent.AppendChild(new VTEmpty());
			case PropertyFormat.Error:
				return parent.AppendChild(new VTError(property.InnerText));
			case PropertyFormat.FileTime:
				return parent.AppendChild(new VTFileTime(property.InnerText));
			case PropertyFormat.Float:
				return parent.AppendChild(new VTFloat(property.InnerText));
			case PropertyFormat.Int32:
				return parent.AppendChild(new VTInt32(property.InnerText));
			case PropertyFormat.Int64:
				return parent.AppendChild(new VTInt64(property.InnerText));
			case PropertyFormat.Integer:
				return parent.AppendChild(new VTInteger(property.InnerText));
			case PropertyFormat.Lpstr:
				return parent.AppendChild(new VTLPSTR(property.InnerText));
			case PropertyFormat.Lpwstr:
				return parent.AppendChild(new VTLPWSTR(property.InnerText));
			case PropertyFormat.Null:
				return parent.AppendChild(new VTNull());
			case PropertyFormat.OBlob:
				return parent.AppendChild(new VTOBlob(property.InnerText));
			case PropertyFormat.Ostorage:
				return parent.AppendChild(new VTOStorage(property.InnerText));
			case PropertyFormat.OStream:
				return parent.AppendChild(new VTOStreamData(property.InnerText));
			case PropertyFormat.Short:
				return parent.AppendChild(new VTShort(property.InnerText));
			case PropertyFormat.Storage:
				return parent.AppendChild(new VTStorage(property.InnerText));
			case PropertyFormat.Stream:
				return parent.AppendChild(new VTStreamData(property.InnerText));
			case PropertyFormat.UByte:
				return parent.AppendChild(new VTUnsignedByte(property.InnerText));
			case PropertyFormat.UInt32:
				return parent.AppendChild(new VTUnsignedInt32(property.InnerText));
			case PropertyFormat.UInt64:
				return parent.AppendChild(new VTUnsignedInt64(property.InnerText));
			case PropertyFormat.UInteger:
				return parent.AppendChild(new VTUnsignedInteger(property.InnerText));
			case PropertyFormat.UShort:
				return parent.AppendChild(new VTUnsignedShort(property.InnerText));
			case PropertyFormat.Vector:
				return WriteVector(parent, property);
			case PropertyFormat.VStream:
				VTVStreamData vTVStreamData = parent.AppendChild(new VTVStreamData(property.InnerText));
				// Version is set only when present, so a null leaves the attribute absent.
				if (property.VersionOfVStream != null)
				{
					vTVStreamData.Version = property.VersionOfVStream;
				}
				return vTVStreamData;
			default:
				return null;
			}
        }

        /// <summary>
        /// Builds a Vector property from a VTVector. A "variant" base type sets the variant flag
        /// and uses PropertyFormat.Null as the element format. Element count comes from the child
        /// elements, not from the Size attribute, and each child is read with false as the second
        /// argument.
        /// </summary>
        private DocumentProperty ReadVectorProperty(VTVector vector, bool isTyped)
        {
			bool flag = vector.BaseType.InnerText == "variant";
			PropertyFormat format = (flag ? PropertyFormat.Null : DocumentProperty.LocalName2Format(vector.BaseType.InnerText));
			DocumentProperty documentProperty = new DocumentProperty(PropertyFormat.Vector, isTyped, format, flag);
			List<DocumentProperty> list = new List<DocumentProperty>();
			foreach (OpenXmlElement item in (OpenXmlElement)vector)
			{
				list.Add(CreateDocumentProperty(item, false));
			}
			documentProperty.Array = list.ToArray();
			return documentProperty;
        }

        /// <summary>
        /// A vector is one-dimensional, so arrays of rank 2 or more are written through WriteArray
        /// instead.
        /// </summary>
        private OpenXmlElement WriteVector(OpenXmlElement parent, DocumentProperty property)
        {
			Array array = property.Array;
			if (array == null)
			{
				return null;
			}
			if (array.Rank > 1)
			{
				return WriteArray(parent, property);
			}
			VTVector vTVector = parent.AppendChild(new VTVector());
			vTVector.Size = (uint)array.Length;
			// Assigning Variant creates the base-type attribute, whose text is then replaced by
			// the element format's local name unless the property is variant-typed.
			vTVector.BaseType = VectorBaseValues.Variant;
			if (!property.IsTypeOfVariant)
			{
				vTVector.BaseType.InnerText = DocumentProperty.GetLocalName(property.TypeFormat);
			}
			// Each element must be a DocumentProperty, or the cast throws InvalidCastException.
			// Elements use the default allowVariant, so in a variant vector each one is wrapped in
			// its own Variant.
			foreach (DocumentProperty element in property.Array)
			{
				AppendPropertyValue(vTVector, element);
			}
			return vTVector;
        }

        /// <summary>
        /// Rebuilds an Array property from a VTArray. The reader starts at the first child and
        /// advances each time DocumentProperty.ToArray asks for the next index's value, so children
        /// are consumed in document order.
        /// </summary>
        private DocumentProperty ReadArrayProperty(VTArray vtArray, bool isTyped)
        {
			Func<int[], DocumentProperty> func = new ArrayElementReader
			{
				owner = this,
				currentElement = vtArray.FirstChild
			}.NextProperty;
			bool flag = vtArray.BaseType.InnerText == "variant";
			PropertyFormat format = DocumentProperty.LocalName2Format(vtArray.BaseType.InnerText);
			DocumentProperty documentProperty = new DocumentProperty(PropertyFormat.Array, isTyped, format, flag);
			// Bounds are comma-separated per dimension; for example, "0,0" and "1,2" describe a 2
			// by 3 array.
			int[] lowerBounds = vtArray.LowerBounds.InnerText.Split(new char[1]
			{
				','
			}).Select<string, int>(DelegateCache.Instance.ParseIntValue).ToArray();
			int[] upperBounds = vtArray.UpperBounds.InnerText.Split(new char[1]
			{
				','
			}).Select<string, int>(DelegateCache.Instance.ParseIntText).ToArray();
			documentProperty.Array = DocumentProperty.ToArray(lowerBounds, upperBounds, func);
			return documentProperty;
        }

        /// <summary>
        /// Returns null before appending anything when the property has no array. Otherwise it
        /// records each dimension's bounds, so a zero-based 2 by 3 array is written as "0,0" and
        /// "1,2", then sets the base type the same way WriteVector does.
        /// </summary>
        private VTArray WriteArray(OpenXmlElement parent, DocumentProperty property)
        {
			ArrayWriteState state = new ArrayWriteState();
			state.owner = this;
			state.values = property.Array;
			if (state.values == null)
			{
				return null;
			}
			state.vtArray = parent.AppendChild(new VTArray());
			int[] array2 = new int[state.values.Rank];
			int[] array3 = new int[state.values.Rank];
			for (int i = 0; i < state.values.Rank; i++)
			{
				array2[i] = state.values.GetLowerBound(i);
				array3[i] = state.values.GetUpperBound(i);
			}
			state.vtArray.LowerBounds.InnerText = string.Join(",", array2);
			state.vtArray.UpperBounds.InnerText = string.Join(",", array3);
			state.vtArray.BaseType = ArrayBaseValues.Variant;
			if (!property.IsTypeOfVariant)
			{
				state.vtArray.BaseType.InnerText = DocumentProperty.GetLocalName(property.TypeFormat);
			}
			// ToArray walks every index and calls NextVariant, which appends the element for that
			// index to state.vtArray. The array it returns is discarded; only the appended
			// elements matter.
			DocumentProperty.ToArray(array2, array3, new Func<int[], OpenXmlElement>(state.NextVariant));
			return state.vtArray;
        }

        /// <summary>
        /// Converts through ConvertUnknownElement.
        /// </summary>
        private f ParseElementWithFallback<f>(OpenXmlElement element) where f : OpenXmlElement, new()
        {
			return ParseElementCore<f>(element, ConvertUnknownElement<f>);
        }

        /// <summary>
        /// Converts by letting the cached factory set the inner XML of the new element.
        /// </summary>
        private f ParseElementWithDefaultFallback<f>(OpenXmlElement element) where f : OpenXmlElement, new()
        {
			return ParseElementCore<f>(element, ElementFactoryCache<f>.Instance.SetInnerXml);
        }

        /// <summary>
        /// A fresh instance of f supplies the target prefix and namespace. The source XML is
        /// rewritten from its own namespace into that one, the callback turns the resulting unknown
        /// element into an f, and the redundant declaration of the target prefix is then stripped.
        /// </summary>
        private f ParseElementCore<f>(OpenXmlElement element, Func<f, OpenXmlUnknownElement, f> convert) where f : OpenXmlElement, new()
        {
			f arg = new f();
			NamespaceRemapping remapping = new NamespaceRemapping(new NamespacePair(element.Prefix, element.NamespaceUri), new NamespacePair(arg.Prefix, arg.NamespaceUri));
			OpenXmlUnknownElement openXmlUnknownElement = ConvertToUnknownElement(element, remapping);
			arg = convert(arg, openXmlUnknownElement);
			RemoveNamespaceDeclarations(arg, remapping.Target.Prefix);
			return arg;
        }

        /// <summary>
        /// Only the element and its direct children are cleaned; deeper descendants keep any
        /// declaration of the prefix.
        /// </summary>
        private void RemoveNamespaceDeclarations(OpenXmlElement element, string prefix)
        {
			element.RemoveNamespaceDeclaration(prefix);
			foreach (OpenXmlElement item in (OpenXmlElement)element)
			{
				item.RemoveNamespaceDeclaration(prefix);
			}
        }

        /// <summary>
        /// Round-trips OuterXml through a reader and a namespace-rewriting writer into a fragment
        /// string with no XML declaration; defattr true also copies default attributes.
        /// </summary>
        private OpenXmlUnknownElement ConvertToUnknownElement(OpenXmlElement element, NamespaceRemapping remapping)
        {
			StringBuilder stringBuilder = new StringBuilder();
			XmlWriterSettings xmlWriterSettings = new XmlWriterSettings();
			xmlWriterSettings.OmitXmlDeclaration = true;
			xmlWriterSettings.ConformanceLevel = ConformanceLevel.Fragment;
			using (XmlWriter output = XmlWriter.Create(stringBuilder, xmlWriterSettings))
			{
				using (NamespaceRewritingWriter writer = new NamespaceRewritingWriter(output, remapping))
				{
					using (StringReader input = new StringReader(element.OuterXml))
					{
						using (XmlReader reader = XmlReader.Create(input))
						{
							writer.WriteNode(reader, defattr: true);
							// Flushes before the writers are disposed, so everything they wrote is
							// in the StringBuilder when it is read.
							writer.Flush();
						}
					}
				}
			}
			// The result depends on currentPart, which here is whatever part WriteSettings last
			// assigned.
			return ((OpenXmlPartContainer)currentPart).CreateUnknownElement(stringBuilder.ToString());
        }

        /// <summary>
        /// Does nothing when the main part has no settings part; otherwise passes that part's
        /// relationship id along.
        /// </summary>
        private void WriteMainSettings(MainDocumentPart part, BrabeVelDocument document)
        {
			if (part.DocumentSettingsPart == null)
			{
				return;
			}
			WriteSettings(part.DocumentSettingsPart, part.GetIdOfPart(part.DocumentSettingsPart), document);
        }

        /// <summary>
        /// Same as WriteMainSettings, but for the glossary part.
        /// </summary>
        private void WriteGlossarySettings(GlossaryDocumentPart part, GrapeCity.Documents.Word.GlossaryDocument document)
        {
			if (part.DocumentSettingsPart == null)
			{
				return;
			}
			WriteSettings(part.DocumentSettingsPart, part.GetIdOfPart(part.DocumentSettingsPart), document);
        }

        /// <summary>
        /// Sets currentPart first so that elements parsed while applying settings are created
        /// against this part.
        /// </summary>
        private void WriteSettings(DocumentSettingsPart part, string partId, DocumentBase document)
        {
			currentPart = part;
			GrapeCity.Documents.Word.Settings settings = document.Settings;
			// The part id is stored even when the part has no Settings element.
			settings.LocaleNameStore = partId;
			DocumentFormat.OpenXml.Wordprocessing.Settings settings2 = part.Settings;
			if (settings2 == null)
			{
				// This early return skips clearing the formatting and leaves the part in
				// pendingParts.
				return;
			}
			// Direct formatting in ViewOptions is cleared before the child elements are applied in
			// document order, so the applied values are not mixed with earlier state.
			settings.ViewOptions.RemoveAllDirectFormatting();
			foreach (OpenXmlElement item in (OpenXmlElement)settings2)
			{
				ApplySettingElement(item, settings, document.Styles);
			}
			// The part is removed from pendingParts only after all of its elements have been
			// applied.
			pendingParts.Remove(part);
        }
    }
}
#pragma warning restore 1591
