/*
 * Converts report Style objects to and from their XML form. ReadObject walks the children of a
 * Style element and sends elements in the extension namespace to one switch and standard ones to
 * another. Nested border, background image and border-side groups go to helper readers that each
 * stop at their own end tag. WriteObject first builds lists of non-inherited values through three
 * static collectors and skips the element entirely when nothing differs from inherited values.
 * Otherwise it writes standard entries, prefixed extension entries, the background image, and
 * either per-side Border elements or BorderColor/Style/Width groups, depending on IsRdl2008.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	internal sealed class StyleSurrogate : ElementSerializerBase
	{
		/// <summary>
		/// Target that ReadObject fills when it is supplied through the second constructor; with
		/// the first constructor it stays null, so each read creates a new Style.
		/// </summary>
		readonly Style style;
		/// <summary>
		/// Position of the most recent child element, recorded before its value is read so that
		/// validation of NumeralVariant and of a BackgroundImage Source can report where the bad
		/// value sits.
		/// </summary>
		private int line, column;
		/// <summary>
		/// Starts true and is set back to true at the start of each read; only a Default child
		/// inside BorderColor clears it.
		/// </summary>
		private bool __default_border_color_missing = true;

		public StyleSurrogate(SerializationContext manager) : base(manager)
		{
		}

		public StyleSurrogate(SerializationContext manager, Style instance) : base(manager)
		{
			style = instance;
		}

		/// <summary>
		/// Also the end tag name that stops ReadObject's loop.
		/// </summary>
		public override string ElementName
		{
			get { return "Style"; }
		}

		public override Type ObjectType
		{
			get { return typeof(Style); }
		}

		/// <summary>
		/// Read by the caller after ReadObject; a BorderColor with only side colors and no Default
		/// child still leaves it true.
		/// </summary>
		public bool DefaultBorderColorMissing
		{
			get { return __default_border_color_missing; }
		}

		protected override object ReadObject(XmlElementReader reader)
		{
			NamespaceHelper.RegisterVerbose("Begin {0} Surrogate OnRead", ElementName);
			// Reusing the constructor's instance makes a read add values onto an existing Style,
			// so properties absent from the XML keep whatever that instance already held.
			var newStyle = style ?? new Style();
			// Reset for each read so that a flag cleared by an earlier Style element does not
			// carry into this one.
			__default_border_color_missing = true;
			// An empty <Style/> yields no end tag node, so the loop below would never see the end
			// it waits for; the style is returned unchanged.
			if (reader.IsEmptyElement)
				return newStyle;
			// The loop ends at the end tag named Style; Style children nested inside border
			// elements are read inside ReadBorder, so their end tags never reach this loop.
			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					// Recorded for every child element before ReadString moves the reader, so
					// later validation points at the element's start.
					line = reader.LineNumber;
					column = reader.LinePosition;
					// Extension elements get their own switch; a name that matches none of its
					// cases draws no warning and is not skipped, unlike the default branch of the
					// standard switch below.
					if (NamespaceHelper.IsDDRdlExtensionNamespace(reader.NamespaceURI))
					{
						switch (reader.LocalName)
						{
							case "Name":
								newStyle.Name = reader.ReadString();
								break;
							case "Parent":
								newStyle.ParentName = reader.ReadString();
								break;
							case "Type":
								// Enum.Parse here is case-sensitive and throws ArgumentException
								// on an unknown name, and this method does not catch it.
								newStyle.Type =
									(StyleType)(Enum.Parse(typeof(StyleType), reader.ReadString()));
								break;
							case "LineSpacing":
								// Unlike FontSize and the paddings, the bounds come from
								// Validator2 and are converted with ToPoints before validation.
								newStyle.LineSpacing =
									ValueValidator.ValidateLengthExpression(reader.ReadString(), "LineSpacing",
										Validator2.lengthMin.ToPoints(), Validator2.lengthMax.ToPoints());
								break;
							case "CharacterSpacing":
								newStyle.CharacterSpacing =
									ValueValidator.ValidateLengthExpression(reader.ReadString(),
										"CharacterSpacing", Validator2.lengthMin.ToPoints(), Validator2.lengthMax.ToPoints());
								break;
							case "TextJustify":
								newStyle.TextJustify = ExpressionInfo.Parse(reader.ReadString());
								break;
							case "WrapMode":
								newStyle.WrapMode = ExpressionInfo.Parse(reader.ReadString());
								break;
							case "StyleName":
								newStyle.StyleName = ExpressionInfo.Parse(reader.ReadString());
								break;
							case "HeadingLevel":
								newStyle.HeadingLevel = ExpressionInfo.Parse(reader.ReadString());
								break;
							case "ShrinkToFit":
								newStyle.ShrinkToFit = ExpressionInfo.Parse(reader.ReadString());
								break;
							case "MinCondenseRate":
								// Parsed with an integer result type, as NumeralVariant is, but no
								// range check is applied.
								newStyle.MinCondenseRate = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Integer);
								break;
							case "Angle":
								newStyle.Angle = ExpressionInfo.Parse(reader.ReadString());
								break;
							case "NumberingStyle":
								newStyle.NumberingStyle = ExpressionInfo.Parse(reader.ReadString());
								break;
							case "MaxLevel":
								newStyle.MaxLevel = ExpressionInfo.Parse(reader.ReadString());
								break;
							case "LabelExpression":
								newStyle.LabelExpression = ExpressionInfo.Parse(reader.ReadString());
								break;
							case "LeadingChar":
								newStyle.LeadingChar = ExpressionInfo.Parse(reader.ReadString());
								break;
							case "TextIndent":
								newStyle.TextIndent = ExpressionInfo.Parse(reader.ReadString());
								break;
						}

						// skip processing the rest of the loop
						continue;
					}

					switch (reader.LocalName)
					{
						case "BorderColor":
							// The three border groups are filled in place on objects the Style
							// already owns rather than assigned; each helper reads until the end
							// tag of its group element.
							ReadBorderColor(reader, newStyle.BorderColor);
							break;
						case "BorderStyle":
							ReadBorderStyle(reader, newStyle.BorderStyle);
							break;
						case "BorderWidth":
							ReadBorderWidth(reader, newStyle.BorderWidth);
							break;
						case "BackgroundColor":
							newStyle.BackgroundColor = ExpressionInfo.Parse(reader.ReadString());
							break;
						case "BackgroundGradientType":
							newStyle.BackgroundGradientType = ExpressionInfo.Parse(reader.ReadString());
							break;
						case "BackgroundGradientEndColor":
							newStyle.BackgroundGradientEndColor = ExpressionInfo.Parse(reader.ReadString());
							break;
						case "BackgroundImage":
							ReadBackgroundImage(reader, newStyle.BackgroundImage);
							break;
						case "BackgroundHatchType":
							newStyle.BackgroundHatchType = ExpressionInfo.Parse(reader.ReadString());
							break;
						case "FontStyle":
							newStyle.FontStyle = ExpressionInfo.Parse(reader.ReadString());
							break;
						case "FontFamily":
							newStyle.FontFamily = ExpressionInfo.Parse(reader.ReadString());
							break;
						case "FontSize":
							// FontSize accepts 1 to 200, the paddings 0 to 1000 and LineHeight 1
							// to 1000, in whatever unit ValueValidator compares against.
							newStyle.FontSize = ValueValidator.ValidateLengthExpression(reader.ReadString(), "FontSize", 1f, 200f);
							break;
						case "FontWeight":
							newStyle.FontWeight = ExpressionInfo.Parse(reader.ReadString());
							break;
						case "Format":
							newStyle.Format = ExpressionInfo.Parse(reader.ReadString());
							break;
						case "ShadowOffset":
							newStyle.ShadowOffset = ExpressionInfo.Parse(reader.ReadString());
							break;
						case "TextDecoration":
							newStyle.TextDecoration = ExpressionInfo.Parse(reader.ReadString());
							break;
						case "TextAlign":
							newStyle.TextAlign = ExpressionInfo.Parse(reader.ReadString());
							break;
						case "VerticalAlign":
							newStyle.VerticalAlign = ExpressionInfo.Parse(reader.ReadString());
							break;
						case "Color":
							newStyle.Color = ExpressionInfo.Parse(reader.ReadString());
							break;
						case "PaddingLeft":
							newStyle.PaddingLeft = ValueValidator.ValidateLengthExpression(reader.ReadString(), "PaddingLeft", 0f, 1000f);
							break;
						case "PaddingRight":
							newStyle.PaddingRight = ValueValidator.ValidateLengthExpression(reader.ReadString(), "PaddingRight", 0f, 1000f);
							break;
						case "PaddingTop":
							newStyle.PaddingTop = ValueValidator.ValidateLengthExpression(reader.ReadString(), "PaddingTop", 0f, 1000f);
							break;
						case "PaddingBottom":
							newStyle.PaddingBottom = ValueValidator.ValidateLengthExpression(reader.ReadString(), "PaddingBottom", 0f, 1000f);
							break;
						case "LineHeight":
							newStyle.LineHeight = ValueValidator.ValidateLengthExpression(reader.ReadString(), "LineHeight", 1f, 1000f);
							break;
						case "Direction":
							newStyle.Direction = ExpressionInfo.Parse(reader.ReadString());
							break;
						case "WritingMode":
							newStyle.WritingMode = ExpressionInfo.Parse(reader.ReadString());
							break;
						case "Language":
							newStyle.Language = ExpressionInfo.Parse(reader.ReadString());
							break;
						case "UnicodeBiDi":
							newStyle.UnicodeBiDi = ExpressionInfo.Parse(reader.ReadString());
							break;
						case "Calendar":
							newStyle.Calendar = ExpressionInfo.Parse(reader.ReadString());
							break;
						case "NumeralLanguage":
							newStyle.NumeralLanguage = ExpressionInfo.Parse(reader.ReadString());
							break;
						case "NumeralVariant":
							// Only a constant expression is range-checked. For example, a literal
							// 9 evaluates to 9, lies outside 1 to 7, and is reported by
							// ValidateInteger with the recorded line and column, while a
							// non-constant expression passes unchecked. The assignment below does
							// not depend on the check's result.
							var expInfo = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Integer);
							if (expInfo.IsConstant)
								ValueValidator.ValidateInteger(expInfo.EvalConst(false).ToString(), "NumeralVariant",
									1, 7, line, column);
							newStyle.NumeralVariant = expInfo;
							break;

						case "Border":
							// Each of the five border elements gets a fresh Border from
							// ReadBorder, which replaces any Border read earlier for the same
							// property.
							newStyle.Border = ReadBorder(reader);
							break;
						case "TopBorder":
							newStyle.TopBorder = ReadBorder(reader);
							break;
						case "LeftBorder":
							newStyle.LeftBorder = ReadBorder(reader);
							break;
						case "RightBorder":
							newStyle.RightBorder = ReadBorder(reader);
							break;
						case "BottomBorder":
							newStyle.BottomBorder = ReadBorder(reader);
							break;

						default:
							// Unknown standard elements are logged and skipped together with their
							// whole subtree, so their children never reach this switch.
							NamespaceHelper.RegisterWarning("Unexpected node for Style: {0},", reader.LocalName);
							reader.Skip();
							break;
					}
				}
				else if (reader.NodeType == XmlNodeType.EndElement && ElementName == reader.LocalName)
					break;
			}

			NamespaceHelper.RegisterVerbose("End {0} Surrogate OnRead", ElementName);
			return newStyle;
		}

		/// <summary>
		/// Reads one Border-type element, such as Border, TopBorder or another side, into a new
		/// Border. The element name is captured first because the loop stops only at the end tag
		/// with that same name. An empty element returns a Border with nothing set.
		/// </summary>
		private Border ReadBorder(XmlElementReader reader)
		{
			NamespaceHelper.RegisterVerbose("Begin ReadBorder");
			string elementName = reader.LocalName;
			var borderObject = new Border();
			if (!reader.IsEmptyElement)
				for (; reader.Read(); )
				{
					if (reader.NodeType == XmlNodeType.Element)
					{
						line = reader.LineNumber;
						column = reader.LinePosition;
						switch (reader.LocalName)
						{
							case "Style":
								borderObject.Style = ExpressionInfo.Parse(reader.ReadString());
								break;
							case "Color":
								borderObject.Color = ExpressionInfo.Parse(reader.ReadString());
								break;
							case "Width":
								borderObject.Width = ExpressionInfo.Parse(reader.ReadString());
								break;
							default:
								NamespaceHelper.RegisterWarning("Unexpected node for ReadBorder: {0},",
									reader.LocalName);
								reader.Skip();
								break;
						}
					}
					else if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == elementName)
						break;
				}

			NamespaceHelper.RegisterVerbose("End ReadBorder");
			return borderObject;
		}

		/// <summary>
		/// Reads a BorderWidth element into the Style's existing BorderWidth, with every part
		/// checked against 0.25 to 20. The side values go through ParseLengthExpression, so an
		/// empty side becomes EmptyString, while Default is always handed to the validator.
		/// </summary>
		private void ReadBorderWidth(XmlElementReader reader, BorderWidth parent)
		{
			NamespaceHelper.RegisterVerbose("Begin ReadBorderColorStyleWidth for {0}", reader.LocalName);

			// elementName is taken before the first Read, while the reader is still positioned on
			// the group element itself.
			for (string elementName = reader.LocalName; reader.Read();)
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					switch (reader.LocalName)
					{
						case "Bottom":
							// Example: <Bottom></Bottom> gives ReadString an empty string and so
							// stores EmptyString without validation, whereas <Default></Default>
							// passes its empty text to ValidateLengthExpression.
							parent.Bottom = ParseLengthExpression(reader.ReadString(), "Bottom", 0.25f, 20f);
							break;
						case "Top":
							parent.Top = ParseLengthExpression(reader.ReadString(), "Top", 0.25f, 20f);
							break;
						case "Right":
							parent.Right = ParseLengthExpression(reader.ReadString(), "Right", 0.25f, 20f);
							break;
						case "Left":
							parent.Left = ParseLengthExpression(reader.ReadString(), "Left", 0.25f, 20f);
							break;
						case "Default":
							parent.Default = ValueValidator.ValidateLengthExpression(reader.ReadString(),
								"Default", 0.25f, 20f);
							break;
						default:
							NamespaceHelper.RegisterWarning(
								"Unexpected node for BorderColorStyleWidth: {0},", reader.LocalName);
							reader.Skip();
							break;
					}
				}
				else if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == elementName)
					break;
			}

			NamespaceHelper.RegisterVerbose("End ReadBorderColorStyleWidth");
		}

		/// <summary>
		/// Lets a blank side width through as EmptyString and validates only non-blank text against
		/// minValue and maxValue. FromString is used only to test for emptiness; the validator
		/// parses the raw text again.
		/// </summary>
		private static ExpressionInfo ParseLengthExpression(string xmlValue, string localName, float minValue, float maxValue)
		{
			var expInfo = ExpressionInfo.FromString(xmlValue);
			return expInfo.IsEmptyString
				? ExpressionInfo.EmptyString
				: ValueValidator.ValidateLengthExpression(xmlValue, localName, minValue, maxValue);
		}

		/// <summary>
		/// Reads the BorderStyle sides as unvalidated expressions into the Style's existing
		/// BorderStyle; a repeated side overwrites the value read before it.
		/// </summary>
		private void ReadBorderStyle(XmlElementReader reader, BorderStyle parent)
		{
			NamespaceHelper.RegisterVerbose("Begin ReadBorderColorStyleWidth for {0}", reader.LocalName);

			for (string elementName = reader.LocalName; reader.Read();)
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					switch (reader.LocalName)
					{
						case "Bottom":
							parent.Bottom = ExpressionInfo.Parse(reader.ReadString());
							break;
						case "Top":
							parent.Top = ExpressionInfo.Parse(reader.ReadString());
							break;
						case "Right":
							parent.Right = ExpressionInfo.Parse(reader.ReadString());
							break;
						case "Left":
							parent.Left = ExpressionInfo.Parse(reader.ReadString());
							break;
						case "Default":
							parent.Default = ExpressionInfo.Parse(reader.ReadString());
							break;
						default:
							NamespaceHelper.RegisterWarning("Unexpected node for BorderColorStyleWidth: {0},", reader.LocalName);
							reader.Skip();
							break;
					}
				}
				else if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == elementName)
					break;
			}

			NamespaceHelper.RegisterVerbose("End ReadBorderColorStyleWidth");
		}

		/// <summary>
		/// Follows the same walk as ReadBorderStyle for BorderColor, with one extra effect: reading
		/// a Default child clears the flag that DefaultBorderColorMissing exposes.
		/// </summary>
		private void ReadBorderColor(XmlElementReader reader, BorderColor parent)
		{
			NamespaceHelper.RegisterVerbose("Begin ReadBorderColorStyleWidth for {0}", reader.LocalName);

			for (string elementName = reader.LocalName; reader.Read();)
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					switch (reader.LocalName)
					{
						case "Bottom":
							parent.Bottom = ExpressionInfo.Parse(reader.ReadString());
							break;
						case "Top":
							parent.Top = ExpressionInfo.Parse(reader.ReadString());
							break;
						case "Right":
							parent.Right = ExpressionInfo.Parse(reader.ReadString());
							break;
						case "Left":
							parent.Left = ExpressionInfo.Parse(reader.ReadString());
							break;
						case "Default":
							parent.Default = ExpressionInfo.Parse(reader.ReadString());
							// turn off the missing flag
							__default_border_color_missing = false;
							break;
						default:
							NamespaceHelper.RegisterWarning("Unexpected node for BorderColorStyleWidth: {0},", reader.LocalName);
							reader.Skip();
							break;
					}
				}
				else if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == elementName)
					break;
			}

			NamespaceHelper.RegisterVerbose("End ReadBorderColorStyleWidth");
		}

		/// <summary>
		/// Fills the Style's existing BackgroundImage from its children and records the position of
		/// each child so that a bad Source can be reported.
		/// </summary>
		private void ReadBackgroundImage(XmlElementReader reader, BackgroundImage parent)
		{
			NamespaceHelper.RegisterVerbose("Begin ReadBackgroundImage");

			for (string elementName = reader.LocalName; reader.Read();)
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					line = reader.LineNumber;
					column = reader.LinePosition;
					switch (reader.LocalName)
					{
						case "BackgroundRepeat":
							parent.BackgroundRepeat = ExpressionInfo.Parse(reader.ReadString());
							break;
						case "MIMEType":
							parent.MIMEType = ExpressionInfo.Parse(reader.ReadString());
							break;
						case "Source":
							// An unknown Source name is reported through
							// ProcessInvalidDataTypeError with the recorded line and column
							// instead of propagating, and Source keeps its previous value.
							try
							{
								parent.Source =
									(ImageSource)
									(Enum.Parse(typeof(ImageSource), reader.ReadString()));
							}
							catch (ArgumentException)
							{
								ValueValidator.ProcessInvalidDataTypeError(reader.LocalName, line, column);
							}

							break;
						case "Value":
							parent.Value = ExpressionInfo.Parse(reader.ReadString());
							break;
						default:
							NamespaceHelper.RegisterWarning("Unexpected node for BackgroundImage: {0},", reader.LocalName);
							reader.Skip();
							break;
					}
				}
				else if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == elementName)
					break;
			}

			NamespaceHelper.RegisterVerbose("End ReadBackgroundImage");
		}

		/// <summary>
		/// Collects the standard style values that are not inherited as name/text pairs, in a fixed
		/// order that becomes the element order in the output. A null style yields an empty list.
		/// Each ExpressionInfo is converted to its string form as it is added.
		/// </summary>
		private static List<KeyValuePair<string, string>> WriteStyleContent(Style style)
		{
			var list = new List<KeyValuePair<string, string>>();
			if (style == null)
			{
				return list;
			}

			if (!style.BackgroundColor.IsInheritedValue())
			{
				list.Add(new KeyValuePair<string, string>("BackgroundColor", style.BackgroundColor));
			}

			if (!style.BackgroundGradientEndColor.IsInheritedValue())
			{
				list.Add(new KeyValuePair<string, string>("BackgroundGradientEndColor", style.BackgroundGradientEndColor));
			}

			if (!style.BackgroundGradientType.IsInheritedValue())
			{
				list.Add(new KeyValuePair<string, string>("BackgroundGradientType", style.BackgroundGradientType));
			}

			if (!style.BackgroundHatchType.IsInheritedValue())
			{
				list.Add(new KeyValuePair<string, string>("BackgroundHatchType", style.BackgroundHatchType));
			}

			if (!style.ShadowOffset.IsInheritedValue())
			{
				list.Add(new KeyValuePair<string, string>("ShadowOffset", style.ShadowOffset));
			}

			if (!style.Calendar.IsInheritedValue())
			{
				list.Add(new KeyValuePair<string, string>("Calendar", style.Calendar));
			}

			if (!style.Color.IsInheritedValue())
			{
				list.Add(new KeyValuePair<string, string>("Color", style.Color));
			}

			if (!style.Direction.IsInheritedValue())
			{
				list.Add(new KeyValuePair<string, string>("Direction", style.Direction));
			}

			if (!style.FontFamily.IsInheritedValue())
			{
				list.Add(new KeyValuePair<string, string>("FontFamily", style.FontFamily));
			}

			if (!style.FontSize.IsInheritedValue())
			{
				list.Add(new KeyValuePair<string, string>("FontSize", style.FontSize));
			}

			if (!style.FontStyle.IsInheritedValue())
			{
				list.Add(new KeyValuePair<string, string>("FontStyle", style.FontStyle));
			}

			if (!style.FontWeight.IsInheritedValue())
			{
				// A constant FontWeight given as a name is matched case-insensitively against the
				// FontWeight enum and written as its integer value; a name whose value is 700,
				// say, becomes "700". When the integer text is empty, "0" or "1000", the original
				// text is kept instead. A non-constant expression is written unchanged.
				if (style.FontWeight.IsConstant)
				{
					// A constant that names no FontWeight member makes Enum.Parse throw, and the
					// empty catch then leaves FontWeight out of the list.
					try
					{
						const string defaultWeight = "0";
						const string originalWeight = "1000";
						var fontWeightString = Convert.ToString((int) Enum.Parse(typeof (FontWeight), style.FontWeight, true), CultureInfo.InvariantCulture);
						if ((fontWeightString.Length == 0) || (fontWeightString == defaultWeight) ||
							(fontWeightString == originalWeight))
						{
							list.Add(new KeyValuePair<string, string>("FontWeight", style.FontWeight));
						}
						else
						{
							list.Add(new KeyValuePair<string, string>("FontWeight", fontWeightString));
						}
					}
					catch (ArgumentException)
					{
					}
				}
				else
				{
					list.Add(new KeyValuePair<string, string>("FontWeight", style.FontWeight));
				}
			}

			if (!style.Format.IsInheritedValue())
			{
				list.Add(new KeyValuePair<string, string>("Format", style.Format));
			}

			if (!style.Language.IsInheritedValue())
			{
				list.Add(new KeyValuePair<string, string>("Language", style.Language));
			}

			if (!style.LineHeight.IsInheritedValue())
			{
				list.Add(new KeyValuePair<string, string>("LineHeight", style.LineHeight));
			}

			if (!style.NumeralLanguage.IsInheritedValue())
			{
				list.Add(new KeyValuePair<string, string>("NumeralLanguage", style.NumeralLanguage));
			}

			if (!style.NumeralVariant.IsInheritedValue())
			{
				list.Add(new KeyValuePair<string, string>("NumeralVariant", style.NumeralVariant));
			}

			if (!style.PaddingBottom.IsInheritedValue())
			{
				list.Add(new KeyValuePair<string, string>("PaddingBottom", style.PaddingBottom));
			}

			if (!style.PaddingLeft.IsInheritedValue())
			{
				list.Add(new KeyValuePair<string, string>("PaddingLeft", style.PaddingLeft));
			}

			if (!style.PaddingRight.IsInheritedValue())
			{
				list.Add(new KeyValuePair<string, string>("PaddingRight", style.PaddingRight));
			}

			if (!style.PaddingTop.IsInheritedValue())
			{
				list.Add(new KeyValuePair<string, string>("PaddingTop", style.PaddingTop));
			}

			if (!style.TextAlign.IsInheritedValue())
			{
				list.Add(new KeyValuePair<string, string>("TextAlign", style.TextAlign));
			}

			if (!style.TextDecoration.IsInheritedValue())
			{
				list.Add(new KeyValuePair<string, string>("TextDecoration", style.TextDecoration));
			}

			if (!style.UnicodeBiDi.IsInheritedValue())
			{
				list.Add(new KeyValuePair<string, string>("UnicodeBiDi", style.UnicodeBiDi));
			}

			if (!style.VerticalAlign.IsInheritedValue())
			{
				list.Add(new KeyValuePair<string, string>("VerticalAlign", style.VerticalAlign));
			}

			if (!style.WritingMode.IsInheritedValue())
			{
				list.Add(new KeyValuePair<string, string>("WritingMode", style.WritingMode));
			}

			return list;
		}

		/// <summary>
		/// Collects the values that are written in the extension namespace, in output order. Name,
		/// Parent and Type each have their own test, and most other values use IsInheritedValue.
		/// StyleName is left out when its text is "normal" or when it equals EmptyString.
		/// </summary>
		private static List<KeyValuePair<string, string>> WriteStyleExtensionContent(Style style)
		{
			var list = new List<KeyValuePair<string, string>>();

			if (style == null)
				return list;

			if (style.Name != String.Empty)
			{
				list.Add(new KeyValuePair<string, string>("Name", style.Name));
			}

			// A linked ParentStyle takes precedence over the stored ParentName, so the name
			// currently on the parent object is what gets written.
			string parentName = style.ParentStyle != null ? style.ParentStyle.Name : style.ParentName;

			if (!String.IsNullOrEmpty(parentName))
			{
				list.Add(new KeyValuePair<string, string>("Parent", parentName));
			}

			// Type is omitted when it holds the enum's default value, so reading back a Style
			// without a Type element into a new Style gives that same default.
			if (style.Type != default(StyleType))
			{
				list.Add(new KeyValuePair<string, string>("Type", style.Type.ToString()));
			}

			if (!style.LineSpacing.IsInheritedValue())
			{
				list.Add(new KeyValuePair<string, string>("LineSpacing", style.LineSpacing));
			}

			if (!style.CharacterSpacing.IsInheritedValue())
			{
				list.Add(new KeyValuePair<string, string>("CharacterSpacing", style.CharacterSpacing));
			}

			if (!style.TextJustify.IsInheritedValue())
			{
				list.Add(new KeyValuePair<string, string>("TextJustify", style.TextJustify));
			}

			if (!style.WrapMode.IsInheritedValue())
			{
				list.Add(new KeyValuePair<string, string>("WrapMode", style.WrapMode));
			}

			if (!style.HeadingLevel.IsInheritedValue())
			{
				list.Add(new KeyValuePair<string, string>("HeadingLevel", style.HeadingLevel));
			}

			if (!style.ShrinkToFit.IsInheritedValue())
			{
				list.Add(new KeyValuePair<string, string>("ShrinkToFit", style.ShrinkToFit));
			}

			if (!style.MinCondenseRate.IsInheritedValue())
			{
				list.Add(new KeyValuePair<string, string>("MinCondenseRate", style.MinCondenseRate));
			}

			if (!style.Angle.IsInheritedValue())
			{
				list.Add(new KeyValuePair<string, string>("Angle", style.Angle));
			}

			if (!style.NumberingStyle.IsInheritedValue())
			{
				list.Add(new KeyValuePair<string, string>("NumberingStyle", style.NumberingStyle));
			}

			if (!style.MaxLevel.IsInheritedValue())
			{
				list.Add(new KeyValuePair<string, string>("MaxLevel", style.MaxLevel));
			}

			if (!style.LabelExpression.IsInheritedValue())
			{
				list.Add(new KeyValuePair<string, string>("LabelExpression", style.LabelExpression));
			}

			if (!style.LeadingChar.IsInheritedValue())
			{
				list.Add(new KeyValuePair<string, string>("LeadingChar", style.LeadingChar));
			}

			if (!style.TextIndent.IsInheritedValue())
			{
				list.Add(new KeyValuePair<string, string>("TextIndent", style.TextIndent));
			}

			if ((style.StyleName.ToString() != "normal") && (style.StyleName != ExpressionInfo.EmptyString))
			{
				list.Add(new KeyValuePair<string, string>("StyleName", style.StyleName));
			}

			return list;
		}

		/// <summary>
		/// Decides which border groups need writing and returns them as keys with empty values;
		/// WriteObject uses only the keys. BorderColor counts as changed when the text of its
		/// Default differs from defaultBorderColor or when any side is not inherited. BorderStyle
		/// and BorderWidth use IsInheritedValue for every part.
		/// </summary>
		private static List<KeyValuePair<string, string>> WriteStyleBorderContent(Style style, string defaultBorderColor)
		{
			var list=new List<KeyValuePair<string, string>>();
			if (style == null)
			{
				return list;
			}

			if ((style.BorderColor.Default.ToString() != defaultBorderColor) ||
				(!style.BorderColor.Top.IsInheritedValue()) || (!style.BorderColor.Right.IsInheritedValue()) ||
				(!style.BorderColor.Left.IsInheritedValue()) || (!style.BorderColor.Bottom.IsInheritedValue()))
			{
				list.Add(new KeyValuePair<string, string>("BorderColor", ""));
			}

			if ((!style.BorderStyle.Default.IsInheritedValue()) || (!style.BorderStyle.Top.IsInheritedValue()) ||
				(!style.BorderStyle.Right.IsInheritedValue()) || (!style.BorderStyle.Left.IsInheritedValue()) ||
				(!style.BorderStyle.Bottom.IsInheritedValue()))
			{
				list.Add(new KeyValuePair<string, string>("BorderStyle", ""));
			}

			if ((!style.BorderWidth.Default.IsInheritedValue()) || (!style.BorderWidth.Top.IsInheritedValue()) ||
				(!style.BorderWidth.Right.IsInheritedValue()) || (!style.BorderWidth.Left.IsInheritedValue()) ||
				(!style.BorderWidth.Bottom.IsInheritedValue()))
			{
				list.Add(new KeyValuePair<string, string>("BorderWidth", ""));
			}

			return list;
		}

		/// <summary>
		/// Returns true only when every part of the background image is inherited: MIME type,
		/// value, repeat, and a Source of Inherited. WriteObject treats true as meaning the image
		/// needs no output.
		/// </summary>
		private bool BackgroundImageHasValue(Style style)
		{
			return (style.BackgroundImage.MIMEType.IsInheritedValue() &&
				style.BackgroundImage.Value.IsInheritedValue() &&
				(style.BackgroundImage.Source == ImageSource.Inherited) &&
				style.BackgroundImage.BackgroundRepeat.IsInheritedValue());
		}

		/// <summary>
		/// A DataPoint argument is unwrapped to its Style and compared against an empty default
		/// border color, while any other object is cast to Style and compared against "Inherit". A
		/// null or non-Style object writes nothing.
		/// </summary>
		protected override void WriteObject(object styleObject, XmlWriter writer)
		{
			NamespaceHelper.RegisterVerbose("Begin {0} Surrogate OnWrite", ElementName);
			var dp = styleObject as DataPoint;
			Style style;
			string normalBorderColor;
			if (dp != null)
			{
				style = dp.Style;
				normalBorderColor = ExpressionInfo.EmptyString;
			}
			else
			{
				style = styleObject as Style;
				normalBorderColor = "Inherit";
			}

			if (style == null)
			{
				NamespaceHelper.RegisterVerbose("Style object passed in was null");
				return;
			}

			// All four checks run before anything is written, so the decision to omit the element
			// takes every group into account.
			var contentList = WriteStyleContent(style);
			var listOfExpressions = WriteStyleExtensionContent(style);
			var hasValue = BackgroundImageHasValue(style);
			var borderList = WriteStyleBorderContent(style, normalBorderColor);
			// Do not write <Style> if there is no difference from default style
			if (((contentList.Count == 0) && (listOfExpressions.Count == 0) && (borderList.Count == 0)) && hasValue)
			{
				NamespaceHelper.RegisterVerbose("Style object passed in was either null or set to default values");
				return;
			}

			// Children are written in this order: standard values, extension values, background
			// image, then borders.
			writer.WriteStartElement("Style");
			foreach (var pair in contentList)
			{
				writer.WriteElementString(pair.Key, pair.Value);
			}
			foreach (var pair in listOfExpressions)
			{
				// Extension entries are written with the "dd" prefix and the RdlExtension
				// namespace URI; on reading, ReadObject sends elements whose namespace passes
				// IsDDRdlExtensionNamespace to its extension switch.
				writer.WriteElementString("dd", pair.Key, NamespaceHelper.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), pair.Value);
			}
			if (!hasValue)
			{
				WriteBackgroundImage(style.BackgroundImage, writer);
			}

			// The IsRdl2008 form writes the five Border elements and ignores borderList; the other
			// form writes only the groups that borderList names. The two kinds are therefore never
			// emitted together.
			if (IsRdl2008)
			{
				WriteBorderElement(writer, style.Border, "Border");
				WriteBorderElement(writer, style.TopBorder, "TopBorder");
				WriteBorderElement(writer, style.LeftBorder, "LeftBorder");
				WriteBorderElement(writer, style.RightBorder, "RightBorder");
				WriteBorderElement(writer, style.BottomBorder, "BottomBorder");
			}
			else
			{
				foreach (var pair in borderList)
				{
					switch (pair.Key)
					{
						case "BorderColor":
							WriteBorderColor(style.BorderColor, writer, normalBorderColor);
							break;
						case "BorderStyle":
							WriteBorderStyle(style.BorderStyle, writer);
							break;
						case "BorderWidth":
							WriteBorderWidth(style.BorderWidth, writer);
							break;
					}
				}
			}

			writer.WriteEndElement();
			NamespaceHelper.RegisterVerbose("End {0} Surrogate OnWrite", ElementName);
		}

		/// <summary>
		/// Writes one Border-type element containing only the parts that are neither EmptyString
		/// nor inherited. Nothing is written when the border is null or when all three parts are
		/// empty or inherited. The test for Style is kept in a local because it is needed twice.
		/// </summary>
		private void WriteBorderElement(XmlWriter writer, Border border, string elementName)
		{
			NamespaceHelper.RegisterVerbose("Begin WriteBorder");
			if (border == null)
			{
				return;
			}

			var styleIsEmptyOrInherited = IsEmptyOrInherited(border.Style);
			if (IsEmptyOrInherited(border.Color) && IsEmptyOrInherited(border.Width) && styleIsEmptyOrInherited)
			{
				return;
			}

			writer.WriteStartElement(elementName);
			if (!styleIsEmptyOrInherited)
			{
				writer.WriteElementString("Style", border.Style.ToString());
			}

			if (!IsEmptyOrInherited(border.Color))
			{
				writer.WriteElementString("Color", border.Color.ToString());
			}

			if (!IsEmptyOrInherited(border.Width))
			{
				writer.WriteElementString("Width", border.Width.ToString());
			}

			writer.WriteEndElement();

			NamespaceHelper.RegisterVerbose("End WriteBorder");
		}

		/// <summary>
		/// True for an expression equal to ExpressionInfo.EmptyString or one that IsInheritedValue
		/// reports as inherited.
		/// </summary>
		private static bool IsEmptyOrInherited(ExpressionInfo expr)
		{
			return ExpressionInfo.EmptyString.Equals(expr) || expr.IsInheritedValue();
		}

		/// <summary>
		/// Applies the same all-inherited test as BackgroundImageHasValue, so it writes nothing for
		/// a fully inherited image even when called directly. Otherwise it writes the non-inherited
		/// parts in the order BackgroundRepeat, MIMEType, Source, Value.
		/// </summary>
		private void WriteBackgroundImage(BackgroundImage backgroundImage, XmlWriter writer)
		{
			NamespaceHelper.RegisterVerbose("Begin WriteBackgroundImage");
			if ((backgroundImage.BackgroundRepeat.IsInheritedValue()) &&
				(backgroundImage.MIMEType.IsInheritedValue()) &&
				((backgroundImage.Source == ImageSource.Inherited) && (backgroundImage.Value.IsInheritedValue())))
			{
				return;
			}

			writer.WriteStartElement("BackgroundImage");
			if (!backgroundImage.BackgroundRepeat.IsInheritedValue())
			{
				writer.WriteElementString("BackgroundRepeat", backgroundImage.BackgroundRepeat);
			}

			if (!backgroundImage.MIMEType.IsInheritedValue())
			{
				writer.WriteElementString("MIMEType", backgroundImage.MIMEType);
			}

			if (backgroundImage.Source != ImageSource.Inherited)
			{
				writer.WriteElementString("Source", backgroundImage.Source.ToString());
			}
			
			// Value is written whenever the element exists; for example, an image with only Source
			// set produces a Value element with empty text.
			if (!backgroundImage.Value.IsInheritedValue())
			{
				writer.WriteElementString("Value", backgroundImage.Value);
			}
			else
			{
				writer.WriteElementString("Value", "");
			}
			
			writer.WriteEndElement();
			NamespaceHelper.RegisterVerbose("End WriteBackgroundImage");
		}

		/// <summary>
		/// Writes a BorderStyle element even when every part is inherited, so it relies on
		/// WriteStyleBorderContent having listed the group. Parts are written in the order Default,
		/// Bottom, Left, Right, Top.
		/// </summary>
		private void WriteBorderStyle(BorderStyle borderItem, XmlWriter writer)
		{
			NamespaceHelper.RegisterVerbose("Begin WriteBorderStyle");
			writer.WriteStartElement("BorderStyle");
			if (!borderItem.Default.IsInheritedValue())
			{
				writer.WriteElementString("Default", borderItem.Default);
			}

			if (!borderItem.Bottom.IsInheritedValue())
			{
				writer.WriteElementString("Bottom", borderItem.Bottom);
			}

			if (!borderItem.Left.IsInheritedValue())
			{
				writer.WriteElementString("Left", borderItem.Left);
			}

			if (!borderItem.Right.IsInheritedValue())
			{
				writer.WriteElementString("Right", borderItem.Right);
			}

			if (!borderItem.Top.IsInheritedValue())
			{
				writer.WriteElementString("Top", borderItem.Top);
			}

			writer.WriteEndElement();
			NamespaceHelper.RegisterVerbose("End WriteBorderStyle");
		}

		/// <summary>
		/// Writes the BorderColor parts that IsInheritedValue does not flag, in the same order as
		/// WriteBorderStyle. Here Default is judged by IsInheritedValue, not by the text comparison
		/// that decided whether the group is written.
		/// </summary>
		private void WriteBorderColor(BorderColor borderItem, XmlWriter writer, string defaultBorderColor)
		{
			NamespaceHelper.RegisterVerbose("Begin WriteBorderColor");
			writer.WriteStartElement("BorderColor");
			if (!borderItem.Default.IsInheritedValue())
			{
				writer.WriteElementString("Default", borderItem.Default);
			}

			if (!borderItem.Bottom.IsInheritedValue())
			{
				writer.WriteElementString("Bottom", borderItem.Bottom);
			}

			if (!borderItem.Left.IsInheritedValue())
			{
				writer.WriteElementString("Left", borderItem.Left);
			}

			if (!borderItem.Right.IsInheritedValue())
			{
				writer.WriteElementString("Right", borderItem.Right);
			}

			if (!borderItem.Top.IsInheritedValue())
			{
				writer.WriteElementString("Top", borderItem.Top);
			}

			writer.WriteEndElement();
			NamespaceHelper.RegisterVerbose("End WriteBorderColor");
		}

		/// <summary>
		/// Writes the non-inherited BorderWidth parts in the same order; the ranges checked on
		/// reading are not checked again here.
		/// </summary>
		private void WriteBorderWidth(BorderWidth borderItem, XmlWriter writer)
		{
			NamespaceHelper.RegisterVerbose("Begin WriteBorderWidth");
			writer.WriteStartElement("BorderWidth");
			if (!borderItem.Default.IsInheritedValue())
			{
				writer.WriteElementString("Default", borderItem.Default);
			}

			if (!borderItem.Bottom.IsInheritedValue())
			{
				writer.WriteElementString("Bottom", borderItem.Bottom);
			}

			if (!borderItem.Left.IsInheritedValue())
			{
				writer.WriteElementString("Left", borderItem.Left);
			}

			if (!borderItem.Right.IsInheritedValue())
			{
				writer.WriteElementString("Right", borderItem.Right);
			}

			if (!borderItem.Top.IsInheritedValue())
			{
				writer.WriteElementString("Top", borderItem.Top);
			}

			writer.WriteEndElement();
			NamespaceHelper.RegisterVerbose("End WriteBorderWidth");
		}
	}
}
