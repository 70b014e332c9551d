/*
 * Converts Word content-control settings between Open XML SDK elements and the ContentControl
 * model in both directions. Each Read method walks the children of one sdtPr sub-element by local
 * name and sets only the ContentControl properties it finds. Each Create method builds that
 * element back, writing only properties that are set or non-blank. The class also holds the
 * builder's shared lookup state, a set of unit-conversion helpers between OOXML units and points,
 * and the entry points that load the built-in formatting resource and read the main document part.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Office2013.Word;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using GrapeCity.Documents.Word;
using W14 = DocumentFormat.OpenXml.Office2010.Word;

namespace GrapeCity.Documents.Core
{
	internal partial class BuiltInEquationBuilder
	{
		Dictionary<uint, GrapeCity.Documents.Word.Comment> commentsById = new Dictionary<uint, GrapeCity.Documents.Word.Comment>();
		Dictionary<GrapeCity.Documents.Word.Comment, uint> commentIds = new Dictionary<GrapeCity.Documents.Word.Comment, uint>();
		Stack<ComplexField> complexFieldStack = new Stack<ComplexField>();
		/// <summary>
		/// Starts at int.MaxValue, the largest int, so any id is less than or equal to it.
		/// </summary>
		int lowestIdSeen = int.MaxValue;
		EmbeddedFontRegistry fontRegistry = new EmbeddedFontRegistry();
		Dictionary<string, GrapeCity.Documents.Word.HeaderFooter.HeaderFooterStory> headerParts = new Dictionary<string, GrapeCity.Documents.Word.HeaderFooter.HeaderFooterStory>();
		Dictionary<string, GrapeCity.Documents.Word.HeaderFooter.HeaderFooterStory> footerParts = new Dictionary<string, GrapeCity.Documents.Word.HeaderFooter.HeaderFooterStory>();
		Dictionary<string, string> relationshipIdMap = new Dictionary<string, string>();
		HashSet<GrapeCity.Documents.Word.Body> bodies = new HashSet<GrapeCity.Documents.Word.Body>(ReferenceComparer.Instance);
		/// <summary>
		/// ApplyMainDocument removes the main document part from this set when it starts reading
		/// that part.
		/// </summary>
		HashSet<OpenXmlPart> pendingParts = new HashSet<OpenXmlPart>(ReferenceComparer.Instance);
		HashSet<ExternalRelationship> externalRelationships = new HashSet<ExternalRelationship>(ReferenceComparer.Instance);
		HashSet<HyperlinkRelationship> hyperlinkRelationships = new HashSet<HyperlinkRelationship>(ReferenceComparer.Instance);

		/// <summary>
		/// The null-conditional access yields null if fontRegistry has been set to null, since the
		/// field is not readonly.
		/// </summary>
		internal Dictionary<string, HashSet<EmbeddedFontType>> EmbeddedFontTypesPrimary => fontRegistry?.DocumentFontMap;

		internal Dictionary<string, HashSet<EmbeddedFontType>> EmbeddedFontTypesSecondary => fontRegistry?.AllFontMap;

		void ReadRepeatingSection(SdtRepeatedSection a, ContentControl b)
		{
			// The control type is set before the null check, so even a missing element marks the
			// control as a repeating section.
			b.ControlType = ContentControlType.RepeatingSection;
			if (a == null)
				return;
			foreach (var x in a)
			{
				switch (x.LocalName)
				{
					case "doNotAllowInsertDeleteSection":
						var doNotAllowInsertDeleteSection = (DoNotAllowInsertDeleteSection)x;
						if (doNotAllowInsertDeleteSection.Val != null)
							b.AllowInsertDeleteSection = !doNotAllowInsertDeleteSection.Val.Value;
						break;
					case "sectionTitle":
						var sectionTitle = (SectionTitle)x;
						if (sectionTitle.Val != null)
							b.RepeatingSectionItemTitle = sectionTitle.Val.Value;
						break;
				}
			}
		}

		SdtRepeatedSection CreateRepeatingSection(ContentControl a)
		{
			var wr = new SdtRepeatedSection();
			// Written only when a value was set explicitly, and negated back to match
			// ReadRepeatingSection; a whitespace-only title is dropped.
			if (a.HasAllowInsertDeleteValue)
				wr.DoNotAllowInsertDeleteSection = new DoNotAllowInsertDeleteSection { Val = !a.AllowInsertDeleteSection };
			if (!string.IsNullOrWhiteSpace(a.RepeatingSectionItemTitle))
				wr.SectionTitle = new SectionTitle { Val = a.RepeatingSectionItemTitle };
			return wr;
		}

		void ReadDate(SdtContentDate a, ContentControl b)
		{
			b.ControlType = ContentControlType.Date;
			if (a == null)
				return;
			if (a.FullDate != null)
				b.DateString = a.FullDate.InnerText;
			foreach (var x in a.Elements())
			{
				switch (x.LocalName)
				{
					case "dateFormat":
						var dateFormat = (DocumentFormat.OpenXml.Wordprocessing.DateFormat)x;
						b.DateFormat = dateFormat.Val?.Value;
						break;
					case "lid":
						var lid = (LanguageId)x;
						b.DateLocale = lid.Val?.Value;
						break;
					case "calendar":
						var calendar = (DocumentFormat.OpenXml.Wordprocessing.Calendar)x;
						if (calendar.Val != null)
							b.DateCalendar = (GrapeCity.Documents.Word.CalendarType)(calendar.Val.Value);
						break;
					case "storeMappedDataAs":
						var storeMappedDataAs = (SdtDateMappingType)x;
						if (storeMappedDataAs.Val != null)
							b.DateStorageFormat = (GrapeCity.Documents.Word.DateStorageFormat)(storeMappedDataAs.Val.Value);
						break;
				}
			}
		}

		SdtContentDate CreateDate(ContentControl a)
		{
			var wr = new SdtContentDate();
			if (a.Date != null)
			{
				wr.FullDate = a.Date.Value;
				// The fullDate text is replaced with DateString, so the text written is the stored
				// string, not the DateTime's own formatting.
				wr.FullDate.InnerText = a.DateString;
			}
			if (!string.IsNullOrWhiteSpace(a.DateFormat))
				wr.DateFormat = new DocumentFormat.OpenXml.Wordprocessing.DateFormat { Val = a.DateFormat };
			if (!string.IsNullOrWhiteSpace(a.DateLocale))
				wr.LanguageId = new LanguageId { Val = a.DateLocale };
			if (a.HasDateCalendarValue)
				wr.Calendar = new DocumentFormat.OpenXml.Wordprocessing.Calendar { Val = (DocumentFormat.OpenXml.Wordprocessing.CalendarValues)(a.DateCalendar) };
			if (a.HasDateStorageValue)
				wr.SdtDateMappingType = new SdtDateMappingType { Val = (DocumentFormat.OpenXml.Wordprocessing.DateFormatValues)(a.DateStorageFormat) };
			return wr;
		}

		void ReadCheckBox(W14.SdtContentCheckBox a, ContentControl b)
		{
			b.ControlType = ContentControlType.CheckBox;
			if (a == null)
				return;
			foreach (var x in a.Elements())
			{
				switch (x.LocalName)
				{
					case "checked":
						var checkedX = (W14.Checked)x;
						// Only "true" or "1" sets Checked; any other value leaves Checked as it
						// was instead of clearing it.
						if (checkedX.Val != null && (checkedX.Val.Value == W14.OnOffValues.True || checkedX.Val.Value == W14.OnOffValues.One))
							b.Checked = true;
						break;
					case "checkedState":
						var checkedState = (W14.CheckedState)x;
						if (checkedState.Val != null)
							b.CheckedState.Character = (char)int.Parse(checkedState.Val.Value, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
						if (checkedState.Font != null)
							b.CheckedState.FontName = checkedState.Font.Value;
						break;
					case "uncheckedState":
						var uncheckedState = (W14.UncheckedState)x;
						if (uncheckedState.Val != null)
							b.UncheckedState.Character = (char)int.Parse(uncheckedState.Val.Value, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
						if (uncheckedState.Font != null)
							b.UncheckedState.FontName = uncheckedState.Font.Value;
						break;
				}
			}
		}

		W14.SdtContentCheckBox CreateCheckBox(ContentControl a)
		{
			var wr = new W14.SdtContentCheckBox();
			if (a.HasCheckedValue)
				wr.Checked = new W14.Checked { Val = a.Checked ? W14.OnOffValues.One : W14.OnOffValues.Zero};
			if (a.HasCheckedSymbolOverride)
			{
				wr.CheckedState = new W14.CheckedState();
				if (a.CheckedState.HasCharacter)
					wr.CheckedState.Val = Convert.ToInt32(a.CheckedState.Character).ToString("X4", CultureInfo.InvariantCulture);
				if (a.CheckedState.HasFontName)
					wr.CheckedState.Font = a.CheckedState.FontName;
			}
			if (a.HasUncheckedSymbolOverride)
			{
				wr.UncheckedState = new W14.UncheckedState();
				if (a.UncheckedState.HasCharacter)
					wr.UncheckedState.Val = Convert.ToInt32(a.UncheckedState.Character).ToString("X4", CultureInfo.InvariantCulture);
				if (a.UncheckedState.HasFontName)
					wr.UncheckedState.Font = a.UncheckedState.FontName;
			}
			return wr;
		}

		void ReadDocPart(SdtDocPartType a, ContentControl b)
		{
			// This method does not set ControlType, unlike the other Read methods.
			if (a == null)
				return;
			foreach (var x in a.Elements())
			{
				switch (x.LocalName)
				{
					case "docPartGallery":
						var docPartGallery = x as DocPartGallery;
						// No null check follows the as cast here, unlike docPartCategory.
						b.BuildingBlockGallery = docPartGallery.Val?.Value;
						break;
					case "docPartCategory":
						var docPartCategory = x as DocPartCategory;
						b.BuildingBlockCategory = docPartCategory?.Val?.Value;
						break;
					case "docPartUnique":
						var docPartUnique = x as DocPartUnique;
						// A docPartUnique element without Val counts as true, so the element's
						// presence alone turns the flag on.
						b.BuiltInBuildingBlock = docPartUnique.Val == null || docPartUnique.Val.Value;
						break;
				}
			}
		}

		SdtDocPartType CreateDocPart(ContentControl a)
		{
			SdtDocPartType wr = null;
			// The building-block gallery type maps to docPartList; every other control type maps
			// to docPartObject.
			if (a.ControlType == ContentControlType.BuildingBlockGallery)
				wr = new SdtContentDocPartList();
			else
				wr = new SdtContentDocPartObject();
			if (!string.IsNullOrWhiteSpace(a.BuildingBlockGallery))
				wr.DocPartGallery = new DocPartGallery { Val = a.BuildingBlockGallery };
			if (!string.IsNullOrWhiteSpace(a.BuildingBlockCategory))
				wr.DocPartCategory = new DocPartCategory { Val = a.BuildingBlockCategory };
			if (a.BuiltInBuildingBlock)
				wr.DocPartUnique = new DocPartUnique();
			return wr;
		}

		void ReadLock(Lock a, ContentControl b)
		{
			if (a == null)
				return;
			if (a.Val == null)
				return;

			switch (a.Val.Value)
			{
				// Only these three values change the control; any other value leaves both lock
				// flags untouched.
				case LockingValues.SdtLocked:
					b.LockControl = true;
					break;
				case LockingValues.ContentLocked:
					b.LockContentsValue = new bool?(true);
					break;
				case LockingValues.SdtContentLocked:
					b.LockControl = true;
					b.LockContentsValue = new bool?(true);
					break;
			}
		}

		Lock CreateLock(ContentControl a)
		{
			// Returns null when neither lock is on, so there is no element to write.
			if (a.LockControl && a.LockContents)
				return new Lock { Val = LockingValues.SdtContentLocked };
			else if (a.LockControl)
				return new Lock { Val = LockingValues.SdtLocked };
			else if (a.LockContents)
				return new Lock { Val = LockingValues.ContentLocked };
			return null;
		}

		void ReadDataBinding(OpenXmlElement a, ContentControl b)
		{
			var dataBinding1 = a as DocumentFormat.OpenXml.Wordprocessing.DataBinding;
			if (dataBinding1 != null)
			{
				// The last argument is false for the w:dataBinding element and true for the Office
				// 2013 variant below; any other element type is ignored.
				b.XmlMapping.ApplyMapping(dataBinding1.XPath?.Value, dataBinding1.PrefixMappings?.Value, dataBinding1.StoreItemId?.Value, false);
				return;
			}

			var dataBinding2 = a as DocumentFormat.OpenXml.Office2013.Word.DataBinding;
			if (dataBinding2 != null)
			{
				b.XmlMapping.ApplyMapping(dataBinding2.XPath?.Value, dataBinding2.PrefixMappings?.Value, dataBinding2.StoreItemId?.Value, true);
			}
		}

		OpenXmlElement CreateDataBinding(XmlMapping a)
		{
			// The inverse of ReadDataBinding: without rich-text support the plain w:dataBinding is
			// built, otherwise the Office 2013 element is built.
			if (a.SupportRichTextControl == false)
			{
				var wr = new DocumentFormat.OpenXml.Wordprocessing.DataBinding();
				// XPath is always written, as an empty string when null, while the prefix mappings
				// and store item id are written only when they are non-empty.
				wr.XPath = a.XPath ?? string.Empty;
				if (!string.IsNullOrEmpty(a.PrefixMappings))
					wr.PrefixMappings = a.PrefixMappings;
				if (!string.IsNullOrEmpty(a.CustomXmlPartId))
					wr.StoreItemId = a.CustomXmlPartId;

				return wr;
			}
			else
			{
				var wr = new DocumentFormat.OpenXml.Office2013.Word.DataBinding();
				wr.XPath = a.XPath ?? string.Empty;
				if (!string.IsNullOrEmpty(a.PrefixMappings))
					wr.PrefixMappings = a.PrefixMappings;
				if (!string.IsNullOrEmpty(a.CustomXmlPartId))
					wr.StoreItemId = a.CustomXmlPartId;

				return wr;
			}
		}

		#region Helpers

		/// <summary>
		/// Each pair divides by or multiplies by a units-per-point or scale factor, and the integer
		/// direction rounds through RoundToInt. For example, PointsToTwips(10.5f) = 210 and
		/// PointsToEmu(1f) = 12700.
		/// </summary>
		static float HalfPointsToPoints(float v) => v / 2f;
		static int PointsToHalfPoints(float v) => RoundToInt(v * 2f);
		static float TwipsToPoints(float v) => v / 20f;
		static int PointsToTwips(float v) => RoundToInt(v * 20f);
		static float HundredthsToUnits(float v) => v / 100f;
		static int UnitsToHundredths(float v) => RoundToInt(v * 100f);
		static float EmuToPoints(float v) => v / 12700f;
		static int PointsToEmu(float v) => RoundToInt(v * 12700f);
		static float FixedPointToUnits(float v) => v / 4096f;
		static int UnitsToFixedPoint(float v) => RoundToInt(v * 4096f);
		static float ThousandthsToUnits(float v) => v / 1000;
		static int UnitsToThousandths(float v) => RoundToInt(v * 1000f);
		static float FiftiethsToPoints(float v) => v / 50f;
		static int PointsToFiftieths(float v) => RoundToInt(v * 50f);
		static float SixtyThousandthsToUnits(float v) => v / 60000f;
		static int UnitsToSixtyThousandths(float v) => RoundToInt(v * 60000f);
		static string BoolToOnOffString(bool v) => v ? "1" : "0";
		/// <summary>
		/// Converts a percentage in thousandths to 0–255: 50000 → 50 → 127.5 → 128. The reverse of
		/// 128 gives 50196, so a round trip is not exact.
		/// </summary>
		static int ThousandthsToByte(int v) => RoundToInt((255f * ThousandthsToUnits(v)) / 100f);
		static int ByteToThousandths(int v) => UnitsToThousandths(v / 255f * 100);
		static float ThousandthsToFraction(int v) => ThousandthsToUnits(v) / 100f;
		/// <summary>
		/// 0.5 → 500 thousandths → 50000, a fraction expressed as a percentage in thousandths.
		/// </summary>
		static int UnitsToPercentThousandths(float v) => RoundToInt(UnitsToThousandths(v) * 100);
		/// <summary>
		/// 25000 thousandths is 25 percent, so the result is 1 − 0.25 = 0.75;
		/// InverseFractionToThousandths(0.75f) maps it back to 25000.
		/// </summary>
		static float ThousandthsToInverseFraction(int v) => 1f - ThousandthsToUnits(v) / 100f;
		static int InverseFractionToThousandths(float v) => RoundToInt(UnitsToThousandths((1f - v) * 100f));

		static int RoundToInt(float v)
		{
			// Rounds half away from zero: 2.5 → 3 and −2.5 → −3. The sign split is needed because
			// the int cast truncates toward zero.
			return v < 0 ? (int)(v - 0.5f) : (int)(v + 0.5f);
		}

		#endregion

		#region Write

		internal void LoadBuiltInFormatting(BrabeVelDocument document)
		{
			// If the named resource is absent, GetManifestResourceStream returns null and the
			// StreamReader constructor throws ArgumentNullException.
			using (var sr = new StreamReader(typeof(BuiltInEquationBuilder).GetTypeInfo().Assembly.GetManifestResourceStream("GrapeCity.Documents.Word.Formatting.BuiltIn.xml"), Encoding.UTF8))
			using (var wd = WordprocessingDocument.FromFlatOpcString(sr.ReadToEnd()))
			{
				var mainPart = wd.MainDocumentPart;

				// The package's main part is passed through this fixed sequence of calls into the
				// target document.
				ReadMainTheme(mainPart, document, true);
				WriteMainSettings(mainPart, document);
				this.CollectMainNumberingParts(mainPart, document, true);
				WriteMainDocumentStyles(mainPart, document, true);
				WriteMainNumbering(mainPart, document, true);
				this.SaveCustomXmlParts(mainPart, document);
				ReadMainFontTable(mainPart, document);
			}
		}

		void ApplyMainDocument(MainDocumentPart a, BrabeVelDocument b)
		{
			// currentPart is set first, and the part is removed from pendingParts before the null
			// check, so both happen even when the part has no Document.
			this.currentPart = a;
			this.pendingParts.Remove(a);

			var doc = a.Document;
			if (doc == null)
				return;

			if (doc.DocumentBackground != null)
				b.ExtensionList = new AdjustValueCollection(doc.DocumentBackground.CloneNode(true));
			if (doc.Body != null)
				this.ReadBodyElements(doc.Body, b.Body);
		}
		#endregion
	}
}
