/*
 * Converts Word compatibility options and endnote numbering options between the document model and
 * Open XML elements, in both directions. On write, BuildCompatibility gathers elements from three
 * sources: entries kept from an earlier read, named compatSetting entries from
 * CreateCompatibilitySettings, and one empty marker element per true option. It then sorts them
 * all before appending. On read, ReadCompatibilitySetting maps known setting names onto typed
 * options and stores every other name as a cloned element in UnparsedXml, which is what lets
 * BuildCompatibility write those back. CreateEndnoteProperties builds endnote properties only when
 * some value differs from the defaults it tests, and the two Read…DocumentWideProperties methods
 * pass each child element to a per-element reader.
 */
namespace GrapeCity.Documents.Core
{
	internal partial class BuiltInEquationBuilder
	{
		/// <summary>
		/// Builds a new Compatibility element from the options object alone; the options are only
		/// read here, never modified.
		/// </summary>
		private DocumentFormat.OpenXml.Wordprocessing.Compatibility BuildCompatibility(GrapeCity.Documents.Word.CompatibilityOptions options)
		{
			DocumentFormat.OpenXml.Wordprocessing.Compatibility compatibility = new DocumentFormat.OpenXml.Wordprocessing.Compatibility();
			// Starts the list with one element per UnparsedXml entry, mapped by a delegate that is
			// created on first use and then reused from DelegateCache.EntryElement2; an empty
			// UnparsedXml simply yields an empty list.
			System.Collections.Generic.List<DocumentFormat.OpenXml.OpenXmlElement> elements = System.Linq.Enumerable.ToList<DocumentFormat.OpenXml.OpenXmlElement>(System.Linq.Enumerable.Select<System.Collections.Generic.KeyValuePair<string, AdjustValueCollection>, DocumentFormat.OpenXml.OpenXmlElement>(options.UnparsedXml, DelegateCache.EntryElement2 ?? (DelegateCache.EntryElement2 = new System.Func<System.Collections.Generic.KeyValuePair<string, AdjustValueCollection>, DocumentFormat.OpenXml.OpenXmlElement>(DelegateCache.Instance.GetSecondElement))));
			// Adds the named compatSetting entries; compatibilityMode is always among them, so the
			// Compatibility element is never empty, even when every flag below is false.
			elements.AddRange(CreateCompatibilitySettings(options));
			// Each true flag below adds one empty marker element and a false flag adds nothing, so
			// the element's presence alone encodes the option. The order of these checks does not
			// decide the output order, because the list is sorted afterwards.
			if (options.AdjustLineHeightInTable)
			{
				elements.Add(new DocumentFormat.OpenXml.Wordprocessing.AdjustLineHeightInTable());
			}
			if (options.AlignTablesRowByRow)
			{
				elements.Add(new DocumentFormat.OpenXml.Wordprocessing.AlignTablesRowByRow());
			}
			if (options.AllowSpaceOfSameStyleInTable)
			{
				elements.Add(new DocumentFormat.OpenXml.Wordprocessing.AllowSpaceOfSameStyleInTable());
			}
			if (options.ApplyBreakingRules)
			{
				elements.Add(new DocumentFormat.OpenXml.Wordprocessing.ApplyBreakingRules());
			}
			if (options.AutofitToFirstFixedWidthCell)
			{
				elements.Add(new DocumentFormat.OpenXml.Wordprocessing.AutofitToFirstFixedWidthCell());
			}
			if (options.AutoSpaceLikeWord95)
			{
				elements.Add(new DocumentFormat.OpenXml.Wordprocessing.AutoSpaceLikeWord95());
			}
			if (options.BalanceSingleByteDoubleByteWidth)
			{
				elements.Add(new DocumentFormat.OpenXml.Wordprocessing.BalanceSingleByteDoubleByteWidth());
			}
			if (options.CachedColumnBalance)
			{
				elements.Add(new DocumentFormat.OpenXml.Wordprocessing.CachedColumnBalance());
			}
			if (options.ConvertMailMergeEscape)
			{
				elements.Add(new DocumentFormat.OpenXml.Wordprocessing.ConvertMailMergeEscape());
			}
			if (options.DisplayHangulFixedWidth)
			{
				elements.Add(new DocumentFormat.OpenXml.Wordprocessing.DisplayHangulFixedWidth());
			}
			if (options.DoNotAutofitConstrainedTables)
			{
				elements.Add(new DocumentFormat.OpenXml.Wordprocessing.DoNotAutofitConstrainedTables());
			}
			if (options.DoNotBreakConstrainedForcedTable)
			{
				elements.Add(new DocumentFormat.OpenXml.Wordprocessing.DoNotBreakConstrainedForcedTable());
			}
			if (options.DoNotBreakWrappedTables)
			{
				elements.Add(new DocumentFormat.OpenXml.Wordprocessing.DoNotBreakWrappedTables());
			}
			if (options.DoNotExpandShiftReturn)
			{
				elements.Add(new DocumentFormat.OpenXml.Wordprocessing.DoNotExpandShiftReturn());
			}
			if (options.DoNotLeaveBackslashAlone)
			{
				elements.Add(new DocumentFormat.OpenXml.Wordprocessing.DoNotLeaveBackslashAlone());
			}
			if (options.DoNotSnapToGridInCell)
			{
				elements.Add(new DocumentFormat.OpenXml.Wordprocessing.DoNotSnapToGridInCell());
			}
			if (options.DoNotSuppressIndentation)
			{
				elements.Add(new DocumentFormat.OpenXml.Wordprocessing.DoNotSuppressIndentation());
			}
			if (options.DoNotSuppressParagraphBorders)
			{
				elements.Add(new DocumentFormat.OpenXml.Wordprocessing.DoNotSuppressParagraphBorders());
			}
			if (options.DoNotUseEastAsianBreakRules)
			{
				elements.Add(new DocumentFormat.OpenXml.Wordprocessing.DoNotUseEastAsianBreakRules());
			}
			if (options.DoNotUseHTMLParagraphAutoSpacing)
			{
				elements.Add(new DocumentFormat.OpenXml.Wordprocessing.DoNotUseHTMLParagraphAutoSpacing());
			}
			if (options.DoNotUseIndentAsNumberingTabStop)
			{
				elements.Add(new DocumentFormat.OpenXml.Wordprocessing.DoNotUseIndentAsNumberingTabStop());
			}
			if (options.DoNotVerticallyAlignCellWithShape)
			{
				elements.Add(new DocumentFormat.OpenXml.Wordprocessing.DoNotVerticallyAlignCellWithShape());
			}
			if (options.DoNotVerticallyAlignInTextBox)
			{
				elements.Add(new DocumentFormat.OpenXml.Wordprocessing.DoNotVerticallyAlignInTextBox());
			}
			if (options.DoNotWrapTextWithPunctuation)
			{
				elements.Add(new DocumentFormat.OpenXml.Wordprocessing.DoNotWrapTextWithPunctuation());
			}
			if (options.FootnoteLayoutLikeWord8)
			{
				elements.Add(new DocumentFormat.OpenXml.Wordprocessing.FootnoteLayoutLikeWord8());
			}
			if (options.ForgetLastTabAlignment)
			{
				elements.Add(new DocumentFormat.OpenXml.Wordprocessing.ForgetLastTabAlignment());
			}
			if (options.GrowAutofit)
			{
				elements.Add(new DocumentFormat.OpenXml.Wordprocessing.GrowAutofit());
			}
			if (options.LayoutRawTableWidth)
			{
				elements.Add(new DocumentFormat.OpenXml.Wordprocessing.LayoutRawTableWidth());
			}
			if (options.LayoutTableRowsApart)
			{
				elements.Add(new DocumentFormat.OpenXml.Wordprocessing.LayoutTableRowsApart());
			}
			if (options.LineWrapLikeWord6)
			{
				elements.Add(new DocumentFormat.OpenXml.Wordprocessing.LineWrapLikeWord6());
			}
			if (options.MacWordSmallCaps)
			{
				elements.Add(new DocumentFormat.OpenXml.Wordprocessing.MacWordSmallCaps());
			}
			if (options.NoColumnBalance)
			{
				elements.Add(new DocumentFormat.OpenXml.Wordprocessing.NoColumnBalance());
			}
			if (options.NoExtraLineSpacing)
			{
				elements.Add(new DocumentFormat.OpenXml.Wordprocessing.NoExtraLineSpacing());
			}
			if (options.NoLeading)
			{
				elements.Add(new DocumentFormat.OpenXml.Wordprocessing.NoLeading());
			}
			if (options.NoSpaceRaiseLower)
			{
				elements.Add(new DocumentFormat.OpenXml.Wordprocessing.NoSpaceRaiseLower());
			}
			if (options.NoTabHangIndent)
			{
				elements.Add(new DocumentFormat.OpenXml.Wordprocessing.NoTabHangIndent());
			}
			if (options.PrintBodyTextBeforeHeader)
			{
				elements.Add(new DocumentFormat.OpenXml.Wordprocessing.PrintBodyTextBeforeHeader());
			}
			if (options.PrintCololrBlackWhite)
			{
				elements.Add(new DocumentFormat.OpenXml.Wordprocessing.PrintColorBlackWhite());
			}
			if (options.SelectFieldWithFirstOrLastChar)
			{
				elements.Add(new DocumentFormat.OpenXml.Wordprocessing.SelectFieldWithFirstOrLastChar());
			}
			if (options.ShapeLayoutLikeWord8)
			{
				elements.Add(new DocumentFormat.OpenXml.Wordprocessing.ShapeLayoutLikeWord8());
			}
			if (options.ShowBreaksInFrames)
			{
				elements.Add(new DocumentFormat.OpenXml.Wordprocessing.ShowBreaksInFrames());
			}
			if (options.SpaceForUnderline)
			{
				elements.Add(new DocumentFormat.OpenXml.Wordprocessing.SpaceForUnderline());
			}
			if (options.SpacingInWholePoints)
			{
				elements.Add(new DocumentFormat.OpenXml.Wordprocessing.SpacingInWholePoints());
			}
			if (options.SplitPageBreakAndParagraphMark)
			{
				elements.Add(new DocumentFormat.OpenXml.Wordprocessing.SplitPageBreakAndParagraphMark());
			}
			if (options.SubFontBySize)
			{
				elements.Add(new DocumentFormat.OpenXml.Wordprocessing.SubFontBySize());
			}
			if (options.SuppressBottomSpacing)
			{
				elements.Add(new DocumentFormat.OpenXml.Wordprocessing.SuppressBottomSpacing());
			}
			if (options.SuppressSpacingAtTopOfPage)
			{
				elements.Add(new DocumentFormat.OpenXml.Wordprocessing.SuppressSpacingAtTopOfPage());
			}
			if (options.SuppressSpacingBeforeAfterPageBreak)
			{
				elements.Add(new DocumentFormat.OpenXml.Wordprocessing.SuppressSpacingBeforeAfterPageBreak());
			}
			if (options.SuppressTopSpacing)
			{
				elements.Add(new DocumentFormat.OpenXml.Wordprocessing.SuppressTopSpacing());
			}
			if (options.SuppressTopSpacingWordPerfect)
			{
				elements.Add(new DocumentFormat.OpenXml.Wordprocessing.SuppressTopSpacingWordPerfect());
			}
			if (options.SwapBordersFacingPages)
			{
				elements.Add(new DocumentFormat.OpenXml.Wordprocessing.SwapBordersFacingPages());
			}
			if (options.TruncateFontHeightsLikeWordPerfect)
			{
				elements.Add(new DocumentFormat.OpenXml.Wordprocessing.TruncateFontHeightsLikeWordPerfect());
			}
			if (options.UnderlineTabInNumberingList)
			{
				elements.Add(new DocumentFormat.OpenXml.Wordprocessing.UnderlineTabInNumberingList());
			}
			if (options.UnderlineTrailingSpaces)
			{
				elements.Add(new DocumentFormat.OpenXml.Wordprocessing.UnderlineTrailingSpaces());
			}
			if (options.UseAltKinsokuLineBreakRules)
			{
				elements.Add(new DocumentFormat.OpenXml.Wordprocessing.UseAltKinsokuLineBreakRules());
			}
			if (options.UseAnsiKerningPairs)
			{
				elements.Add(new DocumentFormat.OpenXml.Wordprocessing.UseAnsiKerningPairs());
			}
			if (options.UseFarEastLayout)
			{
				elements.Add(new DocumentFormat.OpenXml.Wordprocessing.UseFarEastLayout());
			}
			if (options.UseNormalStyleForList)
			{
				elements.Add(new DocumentFormat.OpenXml.Wordprocessing.UseNormalStyleForList());
			}
			if (options.UsePrinterMetrics)
			{
				elements.Add(new DocumentFormat.OpenXml.Wordprocessing.UsePrinterMetrics());
			}
			if (options.UseSingleBorderforContiguousCells)
			{
				elements.Add(new DocumentFormat.OpenXml.Wordprocessing.UseSingleBorderForContiguousCells());
			}
			if (options.UseWord2002TableStyleRules)
			{
				elements.Add(new DocumentFormat.OpenXml.Wordprocessing.UseWord2002TableStyleRules());
			}
			if (options.UseWord97LineBreakRules)
			{
				elements.Add(new DocumentFormat.OpenXml.Wordprocessing.UseWord97LineBreakRules());
			}
			if (options.WordPerfectJustification)
			{
				elements.Add(new DocumentFormat.OpenXml.Wordprocessing.WordPerfectJustification());
			}
			if (options.WordPerfectSpaceWidth)
			{
				elements.Add(new DocumentFormat.OpenXml.Wordprocessing.WordPerfectSpaceWidth());
			}
			if (options.WrapTrailSpaces)
			{
				elements.Add(new DocumentFormat.OpenXml.Wordprocessing.WrapTrailSpaces());
			}
			// Sorting with an ElementComparer over ElementOrderRule fixes the final child order,
			// so unparsed, setting and flag elements end up in the order that rule defines rather
			// than the order they were added in. List.Sort is not stable, so elements the rule
			// treats as equal keep no guaranteed relative order.
			elements.Sort(new ElementComparer(new ElementOrderRule()));
			((DocumentFormat.OpenXml.OpenXmlElement)compatibility).Append((System.Collections.Generic.IEnumerable<DocumentFormat.OpenXml.OpenXmlElement>)elements);
			return compatibility;
		}

		/// <summary>
		/// Applies one compatSetting element read from a document to options. Recognized names set
		/// a typed property and return. Any other name is deep-cloned into UnparsedXml under that
		/// name, and a later setting with the same name replaces the earlier entry.
		/// </summary>
		private void ReadCompatibilitySetting(DocumentFormat.OpenXml.Wordprocessing.CompatibilitySetting setting, GrapeCity.Documents.Word.CompatibilityOptions options)
		{
			if (setting == null)
			{
				return;
			}
			// A setting without a name can neither be matched nor used as an UnparsedXml key, so
			// it is skipped.
			if (setting.Name == null)
			{
				return;
			}
			// Switching on the raw name text lets the default branch key UnparsedXml by exactly
			// the same string that was matched.
			System.String text = ((DocumentFormat.OpenXml.OpenXmlSimpleType)setting.Name).InnerText;
			switch (text)
			{
			case "compatibilityMode":
			{
				int mode;
				// Parses with invariant culture and plain integer style, so "15" becomes 15 and is
				// then cast straight to WordVersion with no range check; text such as "abc" fails
				// here.
				if (!int.TryParse(((DocumentFormat.OpenXml.OpenXmlComparableSimpleReference<string>)setting.Val).Value, System.Globalization.NumberStyles.Integer, (System.IFormatProvider)System.Globalization.CultureInfo.InvariantCulture, out mode))
				{
					// A non-numeric mode leaves the switch, which ends the method without touching
					// options or storing the element in UnparsedXml, so that setting is dropped.
					break;
				}
				options.CompatibiltyMode = (GrapeCity.Documents.Word.WordVersion)mode;
				return;
			}
			case "differentiateMultirowTableHeaders":
				// Each on/off setting goes through ParseOnOff, so the Val text, for example the
				// "1" that CreateBoolSetting writes, becomes a bool.
				options.DifferentiateMultirowTableHeaders = ParseOnOff(((DocumentFormat.OpenXml.OpenXmlComparableSimpleReference<string>)setting.Val).Value);
				return;
			// The XML name doNotFlipMirrorIndents maps to SwapInsideAndOutsideForMirrorIndents,
			// and CreateCompatibilitySettings uses the same pairing, so reading and writing stay
			// consistent.
			case "doNotFlipMirrorIndents":
				options.SwapInsideAndOutsideForMirrorIndents = ParseOnOff(((DocumentFormat.OpenXml.OpenXmlComparableSimpleReference<string>)setting.Val).Value);
				return;
			case "overrideTableStyleFontSizeAndJustification":
				options.OverrideTableStyleFontSizeAndJustification = ParseOnOff(((DocumentFormat.OpenXml.OpenXmlComparableSimpleReference<string>)setting.Val).Value);
				return;
			case "enableOpenTypeFeatures":
				options.EnableOpenTypeFeatures = ParseOnOff(((DocumentFormat.OpenXml.OpenXmlComparableSimpleReference<string>)setting.Val).Value);
				return;
			case "allowTextAfterFloatingTableBreak":
				options.AllowTextAfterFloatingTableBreak = ParseOnOff(((DocumentFormat.OpenXml.OpenXmlComparableSimpleReference<string>)setting.Val).Value);
				return;
			case "allowHyphenationAtTrackBottom":
				options.AllowHyphenationAtTrackBottom = ParseOnOff(((DocumentFormat.OpenXml.OpenXmlComparableSimpleReference<string>)setting.Val).Value);
				return;
			case "useWord2013TrackBottomHyphenation":
				options.UseWord2013TrackBottomHyphenation = ParseOnOff(((DocumentFormat.OpenXml.OpenXmlComparableSimpleReference<string>)setting.Val).Value);
				return;
			default:
				// The clone is deep, so the stored copy does not depend on the source document's
				// tree after loading; BuildCompatibility emits it again through UnparsedXml.
				options.UnparsedXml[((DocumentFormat.OpenXml.OpenXmlSimpleType)setting.Name).InnerText] = new AdjustValueCollection(((DocumentFormat.OpenXml.OpenXmlElement)setting).CloneNode(true));
				break;
			}
		}

		/// <summary>
		/// Reuses the Open XML SDK's OnOffValue parsing by assigning the text and reading the bool
		/// back. The accepted spellings are therefore those OnOffValue understands, such as "1",
		/// "0", "true", "false", "on" and "off".
		/// </summary>
		private bool ParseOnOff(string value)
		{
			DocumentFormat.OpenXml.OnOffValue onOff = new DocumentFormat.OpenXml.OnOffValue();
			((DocumentFormat.OpenXml.OpenXmlSimpleType)onOff).InnerText = value;
			return ((DocumentFormat.OpenXml.OpenXmlSimpleValue<bool>)onOff).Value;
		}

		/// <summary>
		/// Builds the named settings for BuildCompatibility. compatibilityMode is written
		/// unconditionally. Each boolean setting is written only when true, and then always carries
		/// Val "1", so a false option produces no element at all. The insertion order here is later
		/// replaced by the sort in BuildCompatibility.
		/// </summary>
		private DocumentFormat.OpenXml.Wordprocessing.CompatibilitySetting[] CreateCompatibilitySettings(GrapeCity.Documents.Word.CompatibilityOptions options)
		{
			System.Collections.Generic.List<DocumentFormat.OpenXml.Wordprocessing.CompatibilitySetting> settings = new System.Collections.Generic.List<DocumentFormat.OpenXml.Wordprocessing.CompatibilitySetting>();
			// Example: a CompatibiltyMode whose numeric value is 15 yields a setting with Val
			// "15", and reading that back through ReadCompatibilitySetting restores the same enum
			// value.
			settings.Add(CreateIntSetting("compatibilityMode", (int)options.CompatibiltyMode));
			if (options.DifferentiateMultirowTableHeaders)
			{
				settings.Add(CreateBoolSetting("differentiateMultirowTableHeaders", options.DifferentiateMultirowTableHeaders));
			}
			if (options.SwapInsideAndOutsideForMirrorIndents)
			{
				settings.Add(CreateBoolSetting("doNotFlipMirrorIndents", options.SwapInsideAndOutsideForMirrorIndents));
			}
			if (options.OverrideTableStyleFontSizeAndJustification)
			{
				settings.Add(CreateBoolSetting("overrideTableStyleFontSizeAndJustification", options.OverrideTableStyleFontSizeAndJustification));
			}
			if (options.EnableOpenTypeFeatures)
			{
				settings.Add(CreateBoolSetting("enableOpenTypeFeatures", options.EnableOpenTypeFeatures));
			}
			if (options.AllowTextAfterFloatingTableBreak)
			{
				settings.Add(CreateBoolSetting("allowTextAfterFloatingTableBreak", options.AllowTextAfterFloatingTableBreak));
			}
			if (options.AllowHyphenationAtTrackBottom)
			{
				settings.Add(CreateBoolSetting("allowHyphenationAtTrackBottom", options.AllowHyphenationAtTrackBottom));
			}
			if (options.UseWord2013TrackBottomHyphenation)
			{
				settings.Add(CreateBoolSetting("useWord2013TrackBottomHyphenation", options.UseWord2013TrackBottomHyphenation));
			}
			return settings.ToArray();
		}

		/// <summary>
		/// Booleans are stored as integers, with true as "1" and false as "0"; ParseOnOff accepts
		/// both forms on read.
		/// </summary>
		private DocumentFormat.OpenXml.Wordprocessing.CompatibilitySetting CreateBoolSetting(string name, bool value)
		{
			return CreateIntSetting(name, value ? 1 : 0);
		}

		private DocumentFormat.OpenXml.Wordprocessing.CompatibilitySetting CreateIntSetting(string name, int value)
		{
			// Name starts as an empty EnumValue and is filled through InnerText on the next line,
			// which lets any string be used as the name. Val is formatted with invariant culture,
			// so the digits never depend on the current thread culture, matching the invariant
			// parse in ReadCompatibilitySetting. Every setting gets the same fixed Uri.
			DocumentFormat.OpenXml.Wordprocessing.CompatibilitySetting setting = new DocumentFormat.OpenXml.Wordprocessing.CompatibilitySetting(){Name = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Wordprocessing.CompatSettingNameValues>(), Val = (DocumentFormat.OpenXml.StringValue)value.ToString((System.IFormatProvider)System.Globalization.CultureInfo.InvariantCulture), Uri = (DocumentFormat.OpenXml.StringValue)"http://schemas.microsoft.com/office/word"};
			((DocumentFormat.OpenXml.OpenXmlSimpleType)setting.Name).InnerText = name;
			return setting;
		}

		/// <summary>
		/// Does nothing when the document has no endnote properties; otherwise it passes each
		/// direct child, in document order, to ReadEndnoteElement with the same options object.
		/// </summary>
		private void ReadEndnoteDocumentWideProperties(DocumentFormat.OpenXml.Wordprocessing.EndnoteDocumentWideProperties properties, GrapeCity.Documents.Word.EndnoteOptions options)
		{
			if (properties == null)
			{
				return;
			}
			// Elements() yields only direct element children, not text nodes or deeper
			// descendants.
			foreach (DocumentFormat.OpenXml.OpenXmlElement child in ((DocumentFormat.OpenXml.OpenXmlElement)properties).Elements())
			{
				ReadEndnoteElement(child, options);
			}
		}

		/// <summary>
		/// Returns null when every option matches the tested defaults: location at end of document,
		/// LowerRoman numbering with no custom format, start at 1, NumberingRule 0, and no
		/// separator or notice bodies. Each check below creates the EndnoteProperties only if no
		/// earlier check has done so, then adds its own child, so all parts share one instance.
		/// </summary>
		private DocumentFormat.OpenXml.Wordprocessing.EndnoteProperties CreateEndnoteProperties(GrapeCity.Documents.Word.EndnoteOptions options)
		{
			DocumentFormat.OpenXml.Wordprocessing.EndnoteProperties properties = null;
			// Location is converted to EndnotePositionValues by a direct cast, so the two enums
			// are expected to line up by value.
			if (options.Location != GrapeCity.Documents.Word.EndnoteLocation.EndOfDocument)
			{
				DocumentFormat.OpenXml.Wordprocessing.EndnoteProperties locationTarget = properties;
				if ((DocumentFormat.OpenXml.Wordprocessing.EndnoteProperties)properties == null)
				{
					locationTarget = new DocumentFormat.OpenXml.Wordprocessing.EndnoteProperties();
				}
				properties = locationTarget;
				properties.EndnotePosition = new DocumentFormat.OpenXml.Wordprocessing.EndnotePosition();
				properties.EndnotePosition.Val = (DocumentFormat.OpenXml.Wordprocessing.EndnotePositionValues)options.Location;
			}
			// A custom format string alone is enough to emit NumberingFormat, even while
			// NumberStyle is still LowerRoman; in that case Val is LowerRoman and Format carries
			// the custom text.
			if (options.NumberStyle != GrapeCity.Documents.Word.NumberStyle.LowerRoman || !string.IsNullOrEmpty(options.CustomNumberStyle))
			{
				DocumentFormat.OpenXml.Wordprocessing.EndnoteProperties formatTarget = properties;
				if ((DocumentFormat.OpenXml.Wordprocessing.EndnoteProperties)properties == null)
				{
					formatTarget = new DocumentFormat.OpenXml.Wordprocessing.EndnoteProperties();
				}
				properties = formatTarget;
				properties.NumberingFormat = new DocumentFormat.OpenXml.Wordprocessing.NumberingFormat();
				properties.NumberingFormat.Val = (DocumentFormat.OpenXml.Wordprocessing.NumberFormatValues)options.NumberStyle;
				// Format is set only for a non-empty custom style, so an empty string is treated
				// the same as having no custom style.
				if (!string.IsNullOrEmpty(options.CustomNumberStyle))
				{
					properties.NumberingFormat.Format = (DocumentFormat.OpenXml.StringValue)options.CustomNumberStyle;
				}
			}
			// Example: with only StartingNumber set to 5 and everything else at its default, the
			// result is an EndnoteProperties holding just NumberingStart with Val 5.
			if (options.StartingNumber != 1)
			{
				DocumentFormat.OpenXml.Wordprocessing.EndnoteProperties startTarget = properties;
				if ((DocumentFormat.OpenXml.Wordprocessing.EndnoteProperties)properties == null)
				{
					startTarget = new DocumentFormat.OpenXml.Wordprocessing.EndnoteProperties();
				}
				properties = startTarget;
				properties.NumberingStart = new DocumentFormat.OpenXml.Wordprocessing.NumberingStart();
				properties.NumberingStart.Val = (DocumentFormat.OpenXml.UInt16Value)options.StartingNumber;
			}
			// NumberingRule 0 is treated as the default and omitted; any other value is cast
			// directly to RestartNumberValues.
			if (options.NumberingRule != 0)
			{
				DocumentFormat.OpenXml.Wordprocessing.EndnoteProperties restartTarget = properties;
				if ((DocumentFormat.OpenXml.Wordprocessing.EndnoteProperties)properties == null)
				{
					restartTarget = new DocumentFormat.OpenXml.Wordprocessing.EndnoteProperties();
				}
				properties = restartTarget;
				properties.NumberingRestart = new DocumentFormat.OpenXml.Wordprocessing.NumberingRestart();
				properties.NumberingRestart.Val = (DocumentFormat.OpenXml.Wordprocessing.RestartNumberValues)options.NumberingRule;
			}
			// The three special references are appended in a fixed order: separator, continuation
			// separator, then continuation notice. Each carries the ID of its body in the
			// document's EndnoteStore. Unlike the typed properties above, AppendChild places each
			// one after whatever children already exist.
			if (options.Document.EndnoteStore.SeparatorBody != null)
			{
				DocumentFormat.OpenXml.Wordprocessing.EndnoteProperties firstTarget = properties;
				if ((DocumentFormat.OpenXml.Wordprocessing.EndnoteProperties)properties == null)
				{
					firstTarget = new DocumentFormat.OpenXml.Wordprocessing.EndnoteProperties();
				}
				properties = firstTarget;
				DocumentFormat.OpenXml.Wordprocessing.EndnoteProperties firstParent = properties;
				DocumentFormat.OpenXml.Wordprocessing.EndnoteSpecialReference firstReference = new DocumentFormat.OpenXml.Wordprocessing.EndnoteSpecialReference();
				((DocumentFormat.OpenXml.Wordprocessing.FootnoteEndnoteSeparatorReferenceType)firstReference).Id = (DocumentFormat.OpenXml.IntegerValue)options.Document.EndnoteStore.SeparatorBody.ID;
				((DocumentFormat.OpenXml.OpenXmlCompositeElement)firstParent).AppendChild<DocumentFormat.OpenXml.Wordprocessing.EndnoteSpecialReference>(firstReference);
			}
			if (options.Document.EndnoteStore.ContinuationSeparatorBody != null)
			{
				DocumentFormat.OpenXml.Wordprocessing.EndnoteProperties secondTarget = properties;
				if ((DocumentFormat.OpenXml.Wordprocessing.EndnoteProperties)properties == null)
				{
					secondTarget = new DocumentFormat.OpenXml.Wordprocessing.EndnoteProperties();
				}
				properties = secondTarget;
				DocumentFormat.OpenXml.Wordprocessing.EndnoteProperties secondParent = properties;
				DocumentFormat.OpenXml.Wordprocessing.EndnoteSpecialReference secondReference = new DocumentFormat.OpenXml.Wordprocessing.EndnoteSpecialReference();
				((DocumentFormat.OpenXml.Wordprocessing.FootnoteEndnoteSeparatorReferenceType)secondReference).Id = (DocumentFormat.OpenXml.IntegerValue)options.Document.EndnoteStore.ContinuationSeparatorBody.ID;
				((DocumentFormat.OpenXml.OpenXmlCompositeElement)secondParent).AppendChild<DocumentFormat.OpenXml.Wordprocessing.EndnoteSpecialReference>(secondReference);
			}
			if (options.Document.EndnoteStore.ContinuationNoticeBody != null)
			{
				DocumentFormat.OpenXml.Wordprocessing.EndnoteProperties thirdTarget = properties;
				if ((DocumentFormat.OpenXml.Wordprocessing.EndnoteProperties)properties == null)
				{
					thirdTarget = new DocumentFormat.OpenXml.Wordprocessing.EndnoteProperties();
				}
				properties = thirdTarget;
				DocumentFormat.OpenXml.Wordprocessing.EndnoteProperties thirdParent = properties;
				DocumentFormat.OpenXml.Wordprocessing.EndnoteSpecialReference thirdReference = new DocumentFormat.OpenXml.Wordprocessing.EndnoteSpecialReference();
				((DocumentFormat.OpenXml.Wordprocessing.FootnoteEndnoteSeparatorReferenceType)thirdReference).Id = (DocumentFormat.OpenXml.IntegerValue)options.Document.EndnoteStore.ContinuationNoticeBody.ID;
				((DocumentFormat.OpenXml.OpenXmlCompositeElement)thirdParent).AppendChild<DocumentFormat.OpenXml.Wordprocessing.EndnoteSpecialReference>(thirdReference);
			}
			// May be null, so callers must handle the case where no endnote properties need to be
			// written.
			return properties;
		}

		/// <summary>
		/// Mirrors ReadEndnoteDocumentWideProperties for footnotes: a null element is skipped, and
		/// each direct child is passed in document order to ReadFootnoteElement along with the same
		/// options object.
		/// </summary>
		private void ReadFootnoteDocumentWideProperties(DocumentFormat.OpenXml.Wordprocessing.FootnoteDocumentWideProperties properties, GrapeCity.Documents.Word.FootnoteOptions options)
		{
			if (properties == null)
			{
				return;
			}
			foreach (DocumentFormat.OpenXml.OpenXmlElement child in ((DocumentFormat.OpenXml.OpenXmlElement)properties).Elements())
			{
				ReadFootnoteElement(child, options);
			}
		}
	}
}
