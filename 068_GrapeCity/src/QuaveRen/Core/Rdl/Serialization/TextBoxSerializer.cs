/*
 * Reads and writes a report text box element in the report definition XML. ReadProperties walks
 * the element's children and stores simple properties directly. It buffers the text box Style and
 * the paragraph and run Style elements, merges them into one Style element and parses that with a
 * StyleSurrogate. Extension-namespace Angle, ShrinkToFit and HeadingLevel are applied only after
 * that merge, so they override it. Paragraph text runs collapse into one Value expression, and
 * WriteProperties emits a Textbox element, skipping most properties that equal their defaults.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
using System.Xml.Linq;
using GrapeCity.Enterprise.Data.Expressions;
using Action = GrapeCity.QuaveRen.PageReportModel.Action;
using NamespaceUriIdentifier = GrapeCity.QuaveRen.Rdl.NamespaceUriIdentifier;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	internal sealed class TextBoxSerializer : ReportItemSurrogate<TextBox>
	{
		/// <summary>
		/// The base receives the "Textbox" element name together with the serialization context.
		/// </summary>
		public TextBoxSerializer(SerializationContext manager)
			: base(manager, "Textbox")
		{ }

		protected override void ReadProperties(XmlElementReader reader, TextBox textbox)
		{
			// These stay null when the extension element is absent, so the merged style keeps its
			// own value for that property.
			float? angle = null;
			bool? shrinkToFit = null;
			string headingLevel = null;

			XElement txtBoxStyle = null;
			var paraStyles = Enumerable.Empty<XElement>();

			// For schema versions after 2005, KeepTogether defaults to false. It is set before the
			// loop so that an explicit KeepTogether element still overrides it.
			if (RdlSchema.RdlVersion(reader) > 2005)
			{
				textbox.KeepTogether = false;
				textbox.KeepTogetherDefault = false;
			}

			if (reader.AttributeCount > 0)
			{
				// DataElementName is seeded from Name, which lets WriteProperties omit it when the
				// two still match.
				textbox.Name = reader.GetAttribute("Name");
				textbox.DataElementName = textbox.Name;
				// Returns the reader to the element node so the Read in the loop advances into the
				// children.
				reader.MoveToElement();
			}

			while (reader.Read() && !(reader.NodeType == XmlNodeType.EndElement && ElementName == reader.LocalName))
			{
				if (reader.NodeType != XmlNodeType.Element)
					continue;

				// Extension-namespace children end with continue, so they never reach
				// TryReadReportItemElement.
				if (reader.NamespaceURI.IsDDRdlExtensionNamespace())
				{
					switch (reader.LocalName)
					{
						case "Angle":
							// An unparsable angle is dropped silently, and the style keeps its
							// merged value.
							if (float.TryParse(reader.ReadString(), out float result))
							{
								angle = result;
							}
							break;
						case "ShrinkToFit":
							// The position is captured before ReadBool consumes the element, so
							// the error points at where ShrinkToFit began.
							int line = reader.LineNumber, pos = reader.LinePosition;
							try
							{
								shrinkToFit = reader.ReadBool();
							}
							catch (FormatException)
							{
								ValueValidator.ProcessInvalidDataTypeError("ShrinkToFit", line, pos);
							}
							break;
						case StyleNames.HeadingLevel:
							headingLevel = reader.ReadString();
							break;
						case "LayerName":
							textbox.LayerName = reader.ReadString();
							break;
					}
					continue;
				}


				switch (reader.LocalName)
				{
					case "Action":
						{
							var surr = _mgr.Surrogates.GetSurrogate("Action", _mgr.NamespaceUri);
							if (surr == null)
								continue;
							textbox.Action = surr.Read(reader) as Action;
						}
						break;
					case "CanGrow":
						{
							textbox.CanGrow = EnumReader.Read(reader, textbox.CanGrow);
						}
						break;
					case "CanShrink":
						{
							textbox.CanShrink = EnumReader.Read(reader, textbox.CanShrink);
						}
						break;
					case "DataElementStyle":
						{
							var line = reader.LineNumber;
							var pos = reader.LinePosition;
							try
							{
								var s = reader.ReadString();
                                DataElementStyle val;
                                // The bare names "Element" and "Attribute" map to the Normal
                                // members. Any other text must match an enum name exactly, and
                                // Enum.Parse throws ArgumentException otherwise, which becomes a
                                // data type error at the saved position.
                                switch(s)
                                {
                                   case "Element":
                                       val = DataElementStyle.ElementNormal;
                                       break;
                                    case "Attribute":
                                       val = DataElementStyle.AttributeNormal;
                                       break;
                                    default:
                                       val = (DataElementStyle)Enum.Parse(typeof(DataElementStyle), s);
                                       break;
                                }
                                textbox.DataElementStyle = val;
                            }
							catch (ArgumentException)
							{
								ValueValidator.ProcessInvalidDataTypeError(reader.LocalName, line, pos);
							}
						}
						break;
					case "HideDuplicates":
						{
							textbox.HideDuplicates = reader.ReadString();
						}
						break;
					case "KeepTogether":
						{
							textbox.KeepTogether = EnumReader.Read(reader, textbox.KeepTogether);
						}
						break;
					case "LinkToChild":
						{
							textbox.LinkToChild = reader.ReadString();
						}
						break;
					case "Style":
						{
							_mgr.RegisterVerbose("Reading textbox style as a basis style.");
							// The Style is only buffered here so paragraph and run styles can
							// later be merged over it. The continue keeps this element away from
							// TryReadReportItemElement.
							txtBoxStyle = XDocument.Load(reader.ReadSubtree()).Root;
						}
						continue;
					case "ToggleImage":
						{
							textbox.ToggleImage = ProcessToggleImageElement(reader);
						}
						break;
					case "Value":
						{
							textbox.Value = ExpressionInfo.Parse(reader.ReadString());
						}
						break;
					case "UserSort":
						{
							textbox.UserSort = ProcessUserSortElement(reader);
						}
						break;
					case "Paragraphs":
						{
							_mgr.RegisterVerbose("Read textbox paragraphs and subsequent styles.");
							// Besides returning the paragraph styles, this overwrites
							// textbox.Value with text built from the paragraphs.
							paraStyles = ProcessParagraphs(reader, textbox);
						}
						break;
					default:
						_mgr.RegisterWarning("Unexpected node for TextBox: {0},", reader.LocalName);
						break;
				}
				// Every non-extension element that reaches here, including unrecognized ones, is
				// also offered to TryReadReportItemElement.
				TryReadReportItemElement(reader, textbox, this);
			}

			// The order is text box style, then paragraph styles, then run styles, and later ones
			// win in MergeStyles. SkipWhile only drops a missing leading text box style, because
			// the paragraph and run entries are never null.
			var styles = (new[] { txtBoxStyle }).Concat(paraStyles).SkipWhile(x => x == null);
			MergeStyles(styles, textbox);

			if (angle != null)
			{
				// XmlConvert gives culture-invariant text, for example 90.5f becomes "90.5" and
				// true becomes "true".
				textbox.Style.Angle = (ExpressionInfo)XmlConvert.ToString(angle.Value);
			}

			if (shrinkToFit != null)
			{
				textbox.Style.ShrinkToFit = (ExpressionInfo)XmlConvert.ToString(shrinkToFit.Value);
			}

			if (headingLevel != null)
			{
				textbox.Style.HeadingLevel = (ExpressionInfo)headingLevel;
			}
		}

		/// <summary>
		/// Leaves textbox.Style untouched when there are no styles at all.
		/// </summary>
		private void MergeStyles(IEnumerable<XElement> styles, TextItem textbox)
		{
			var styleArr = styles as XElement[] ?? styles.ToArray();
			if (styleArr.Length == 0)
			{
				_mgr.RegisterWarning("No styles specified anywhere, terminating.");
				return;
			}
			_mgr.RegisterVerbose("Merging styles ({0} total).", styleArr.Length);
			var baseStyle = styleArr.First();
			// Each fold step unions child elements and keeps the last element for each name. For
			// example, a base with Color=Red and FontSize=10 followed by a paragraph style with
			// Color=Blue gives Color=Blue and FontSize=10.
			var mergedStyle = styleArr.Skip(1).Aggregate(baseStyle, (e1, e2) =>
				new XElement("Style", e1.Elements().Union(e2.Elements()).GroupBy(e => e.Name)
					.Select(g => g.Last())));
			var surrogate = new StyleSurrogate(_mgr, textbox.Style);
			using (var xmlReader = mergedStyle.CreateReader())
			using (var reader = new XmlElementReader(xmlReader, _mgr))
			{
				// Positions the reader on the merged Style element before the surrogate reads it.
				reader.Read();
				textbox.Style = surrogate.Read(reader) as Style;
			}
		}

		/// <summary>
		/// Matches Paragraph and TextRun by local name at any depth. Paragraph styles come first
		/// and run styles last, so run settings win the merge.
		/// </summary>
		private static IEnumerable<XElement> GetParagraphAndRunStyles(XDocument doc)
		{
			var runStyles = from e in (from d in doc.Descendants() where d.Name.LocalName == "TextRun" select d)
					.SelectMany(d => d.Elements(), (d, s) => new { d, s })
				where e.s.Name.LocalName == "Style"
				select e.s;

			return (from e in (from d in doc.Descendants() where d.Name.LocalName == "Paragraph" select d)
					.SelectMany(d => d.Elements(), (d, s) => new { d, s })
				where e.s.Name.LocalName == "Style"
				select e.s).Concat(runStyles);
		}

		private IEnumerable<XElement> ProcessParagraphs(XmlReader reader, TextItem textbox)
		{
			var doc = XDocument.Load(reader.ReadSubtree());
			// Child lookups use the root's default namespace, so Paragraph elements in another
			// namespace are ignored.
			var ns = doc.Root.GetDefaultNamespace();

			// A paragraph without TextRuns is skipped entirely, and runs without a Value are
			// dropped. A paragraph whose runs all lack Value still yields an empty array and
			// therefore an empty line.
			var paraWithValues = from p in (from para in doc.Root.Elements(ns + "Paragraph")
			                                select new {paragraph = para, runs = para.Element(ns + "TextRuns")})
			                     where p.runs != null
			                     let values = from r in (from run in p.runs.Elements(ns + "TextRun")
			                                             select new
			                                                    {
			                                                    	tr = run,
			                                                    	value = run.Element(ns + "Value")
			                                                    })
			                                  where r.value != null
			                                  select r.value.Value
			                     select values.ToArray();

			string[][] paraValues = paraWithValues.ToArray();
			if (paraValues.Length == 0)
			{
				textbox.Value = (ExpressionInfo)string.Empty;
			}
			else if (paraValues.Any(p => p.Any(s => s.StartsWith("="))))
			{
				textbox.Value = (ExpressionInfo)("=" + string.Join(" & \"\n\" & ",
				                                  paraValues.Select(p => String.Join(" & ", Array.ConvertAll(p, input => input.StartsWith("=") ? input.TrimStart(new[] { '=' }) : "\"" + input.Replace("\"", "\"\"") + "\""))).ToArray()));
			}
			else
			{
				// Plain text concatenates the runs and joins paragraphs with CRLF, so ["a","b"]
				// and ["c"] give "ab\r\nc".
				textbox.Value = (ExpressionInfo)string.Join("\r\n", paraValues.Select(p => String.Join("", p)).ToArray());
			}

			return GetParagraphAndRunStyles(doc);
		}

		private ToggleImage ProcessToggleImageElement(XmlElementReader reader)
		{
			// The callback handles only InitialState and returns false for other children, leaving
			// them to ReadUntilEndElement.
			var imageState = ReadUntilEndElement(reader, new ToggleImage(), (toggleImage, r, surr) =>
				{
					if (r.LocalName == "InitialState")
					{
						toggleImage.InitialState = ReadBooleanExpression(r);
						return true;
					}

					return false;
				}, null);
			return imageState;
		}

		private UserSort ProcessUserSortElement(XmlElementReader reader)
		{
			// Returns true for the three sort children it reads and false for anything else.
			var userSort = ReadUntilEndElement(reader, new UserSort(), (user, r, surr) =>
				{
					switch (r.LocalName)
					{
						case "SortExpression":
							{
								user.SortExpression = ReadExpression(r);
							}
							break;
						case "SortExpressionScope":
							{
								user.SortExpressionScope = r.ReadString();
							}
							break;
						case "SortTarget":
							{
								user.SortTarget = r.ReadString();
							}
							break;
						default:
							return false;
					}
					return true;
				}, null);
			return userSort;
		}

		protected override void WriteProperties(XmlWriter writer, TextBox textbox)
		{
			writer.WriteStartElement("Textbox");

			// Name and Value are written unconditionally. Value is written as an empty element
			// when the expression is null or empty.
			writer.WriteAttributeString("Name", textbox.Name);


			WriteItemIfChanged(textbox.Action, "Action", writer);
			WriteElementIfNotDefault(writer, "Bookmark", textbox.Bookmark, x => x.IsNullOrEmpty());

			if (textbox.CanGrow != _mgr.Defaults.CanGrowDefault)
			{
				writer.WriteElementString("CanGrow", XmlConvert.ToString(textbox.CanGrow));
			}
			if (textbox.CanShrink != _mgr.Defaults.CanShrinkDefault)
			{
				writer.WriteElementString("CanShrink", XmlConvert.ToString(textbox.CanShrink));
			}
			if (textbox.Custom.InnerXML.Length > 0)
			{
				WriteItemIfChanged(textbox.Custom, "Custom", writer);
			}
			// Omitted when it equals Name, which mirrors the reader seeding it from the Name
			// attribute.
			if (textbox.DataElementName.Length > 0 && textbox.DataElementName != textbox.Name)
			{
				writer.WriteElementString("DataElementName", textbox.DataElementName);
			}
			if (textbox.DataElementOutput != _mgr.Defaults.DataElementOutputDefault)
			{
				writer.WriteElementString("DataElementOutput", textbox.DataElementOutput.ToString());
			}
			if (textbox.DataElementStyle != _mgr.Defaults.DataElementStyleDefault)
			{
				var style = textbox.DataElementStyle.ToString();
				// Only for the 2008 or default namespace are the enum names "Element" and
				// "Attribute" written as ElementNormal and AttributeNormal. Other names and other
				// namespaces pass through unchanged.
				if (NamespaceURI == RdlNamespaces.GetRdlNamespaceUri(NamespaceUriIdentifier.Rdl2008) || NamespaceURI == RdlNamespaces.GetRdlNamespaceUri(NamespaceUriIdentifier.Default)) {
				   switch(style) {
				      case "Element": 
				         style = "ElementNormal";
				      break;
				      case "Attribute":
				         style = "AttributeNormal";
				      break;
				   }
				}
				
				writer.WriteElementString("DataElementStyle", style);
			}

			// Height and Width need a defined, valid size when layout isn't suppressed. Left and
			// Top are additionally omitted when they equal zero twips.
			if (!ElementSerializerBase.IsLayoutSuppressed(textbox) && !textbox.Height.IsUndefined && textbox.Height.IsValid)
			{
				writer.WriteElementString("Height", (string)textbox.Height);
			}

			if (textbox.HideDuplicates.Length > 0)
			{
				writer.WriteElementString("HideDuplicates", textbox.HideDuplicates);
			}
			// Compared against the text box's own default, which the reader lowers to false for
			// versions after 2005.
			if (textbox.KeepTogether != textbox.KeepTogetherDefault)
			{
				writer.WriteElementString("KeepTogether", XmlConvert.ToString(textbox.KeepTogether));
			}
			if (textbox.Label != null && textbox.Label != ExpressionInfo.EmptyString)
			{
				writer.WriteElementString("Label", (string)textbox.Label);
			}


			if (!ElementSerializerBase.IsLayoutSuppressed(textbox) && !textbox.Left.IsUndefined && textbox.Left.IsValid && textbox.Left.ToTwips() != 0f)
			{
				writer.WriteElementString("Left", (string)textbox.Left);
			}
			if (textbox.LinkToChild.Length > 0)
			{
				writer.WriteElementString("LinkToChild", textbox.LinkToChild);
			}

			writer.WriteElementString("Value", textbox.Value.IsNullOrEmpty() ? string.Empty : (string)textbox.Value);

			WriteItemIfChanged(textbox.Style, "Style", writer);

			// WriteToggleImage further suppresses the element when the state is exactly "false".
			if (textbox.ToggleImage.InitialState != null)
			{
				WriteToggleImage(textbox.ToggleImage, writer);
			}
			if (textbox.ToolTip != null && textbox.ToolTip != ExpressionInfo.EmptyString)
			{
				writer.WriteElementString("ToolTip", (string)textbox.ToolTip);
			}


			if (!ElementSerializerBase.IsLayoutSuppressed(textbox) && !textbox.Top.IsUndefined && textbox.Top.IsValid && textbox.Top.ToTwips() != 0f)
			{
				writer.WriteElementString("Top", (string)textbox.Top);
			}

			WriteItemIfChanged(textbox.Visibility, "Visibility", writer);

			if (!ElementSerializerBase.IsLayoutSuppressed(textbox) && !textbox.Width.IsUndefined && textbox.Width.IsValid)
			{
				writer.WriteElementString("Width", (string)textbox.Width);
			}
			if (textbox.ZIndex != _mgr.Defaults.ZIndexDefault)
			{
				writer.WriteElementString("ZIndex", XmlConvert.ToString(textbox.ZIndex));
			}

			// UserSort precedes LayerName, and LayerName goes into the extension namespace with
			// the "dd" prefix. It is omitted when empty or equal to "default" in any letter case.
			const string prefix = "dd";
			var uri = _mgr.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension);
			if (textbox.UserSort != null)
				WriteUserSort(textbox.UserSort, writer);
			if (!string.IsNullOrEmpty(textbox.LayerName) && !string.Equals(textbox.LayerName, "default", StringComparison.InvariantCultureIgnoreCase)) {
			   writer.WriteElementString(prefix, "LayerName", uri, textbox.LayerName);
			}
			writer.WriteEndElement();
		}


		private void WriteToggleImage(ToggleImage toggleImage, XmlWriter writer)
		{
			_mgr.RegisterVerbose("Begin WriteToggleImage");
			// An exact, case-sensitive "false" expression writes no ToggleImage element at all.
			if (toggleImage.InitialState.Expression== "false")
			{
				return;
			}

			writer.WriteStartElement("ToggleImage");
			if (((string)toggleImage.InitialState).Length > 0)
			{
				writer.WriteElementString("InitialState", (string)toggleImage.InitialState);
			}
			writer.WriteEndElement();
			_mgr.RegisterVerbose("End WriteToggleImage");
		}

		private void WriteUserSort(UserSort userSort, XmlWriter writer)
		{
			_mgr.RegisterVerbose("Begin WriteUserSort");
			if (userSort == null)
				return;
			// Writes nothing when all three values are null or empty. Otherwise each child element
			// appears only when its own value is non-empty.
			if ((userSort.SortExpression == null || userSort.SortExpression.IsEmptyString) &&
			    (userSort.SortExpressionScope == null || userSort.SortExpressionScope.Length == 0) &&
			    (userSort.SortTarget == null || userSort.SortTarget.Length == 0))
				return;

			writer.WriteStartElement("UserSort");

			if (userSort.SortExpression != null && !userSort.SortExpression.IsEmptyString)
				writer.WriteElementString("SortExpression", (string)userSort.SortExpression);
			if (userSort.SortExpressionScope != null && userSort.SortExpressionScope.Length > 0)
				writer.WriteElementString("SortExpressionScope", userSort.SortExpressionScope);
			if (userSort.SortTarget != null && userSort.SortTarget.Length > 0)
				writer.WriteElementString("SortTarget", userSort.SortTarget);

			writer.WriteEndElement();
			_mgr.RegisterVerbose("End WriteUserSort");
		}

		private static class StyleNames
		{
			/// <summary>
			/// Used as a switch case label for the extension HeadingLevel element, so it must stay
			/// a constant.
			/// </summary>
			public const string HeadingLevel = "HeadingLevel";
		}
	}
}
