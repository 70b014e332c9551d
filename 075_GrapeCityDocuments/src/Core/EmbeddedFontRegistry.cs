/*
 * Records which font family names and styles a document uses, in two maps from name to a set of
 * EmbeddedFontType: one for the main document and one for its glossary. RegisterFontUsage and
 * RegisterDocumentFonts fill the maps from a font's direct names, the default style font and the
 * theme's major and minor fonts. ApplyFontSaveOptions reads the maps afterwards to append matching
 * fonts to DocumentBase.Fonts and, for SaveAll, to prune unused entries. The constructor and Reset
 * seed "Times New Roman" as Regular, so after either call the main map holds that one entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Documents.Word;
using GrapeCity.Documents.Text;

namespace GrapeCity.Documents.Core
{
	internal class EmbeddedFontRegistry
	{
		/// <summary>
		/// Main-document usage; entries are only added through Add, which skips blank names and
		/// names starting with "+".
		/// </summary>
		Dictionary<string, HashSet<EmbeddedFontType>> _wordFontDictionary;
		Dictionary<string, HashSet<EmbeddedFontType>> _glossaryFontDictionary;

		#region constructor

		/// <summary>
		/// EmbeddedFontRegistryクラスの新しいインスタンスを初期化します。
		/// </summary>
		public EmbeddedFontRegistry()
		{
			_wordFontDictionary = new Dictionary<string, HashSet<EmbeddedFontType>>();
			_glossaryFontDictionary = new Dictionary<string, HashSet<EmbeddedFontType>>();

			_wordFontDictionary.Add("Times New Roman", new HashSet<EmbeddedFontType>() { EmbeddedFontType.Regular });
		}

		#endregion constructor

		public void RegisterFontUsage(FontBase font)
		{
			var rStyle = EmbeddedFontType.Regular;
			bool hasSetting = false;
			// The style is computed on the first call and cached in rStyle, so a font with none of
			// the four direct names never calls GetEmbeddedFontType, and every name of one font is
			// stored with that same style.
			Func<FontBase, EmbeddedFontType> getFontType = new Func<GrapeCity.Documents.Word.FontBase, GrapeCity.Documents.Word.EmbeddedFontType>(fb =>
			{
				if (!hasSetting)
				{
					rStyle = FontInfo.GetEmbeddedFontType(fb);
					hasSetting = true;
				}
				return rStyle;
			});

			var doc = ((FormattingBag)font).Store.Document;
			// A font whose store document is its own root document counts as main text; fonts from
			// any other document go to the glossary map.
			var dic = (doc == doc.Document) ? _wordFontDictionary : _glossaryFontDictionary;
			if (font.HasDirectNameAscii)
			{
				this.Add(font.DirectNameAscii, getFontType(font), dic);
			}
			if (font.HasDirectNameBi)
			{
				this.Add(font.DirectNameBi, getFontType(font), dic);
			}
			if (font.HasDirectNameFarEast)
			{
				this.Add(font.DirectNameFarEast, getFontType(font), dic);
			}
			if (font.HasDirectNameOther)
			{
				this.Add(font.DirectNameOther, getFontType(font), dic);
			}
		}

		/// <summary>
		/// The main document is always registered; the glossary is registered only when building
		/// blocks exist, and into its own map.
		/// </summary>
		public void RegisterDocumentFonts(BrabeVelDocument brabeVelDocument)
		{
			SaveWordDocument(brabeVelDocument, this._wordFontDictionary);

			if (brabeVelDocument.HasBuildingBlocks)
			{
				SaveWordDocument(brabeVelDocument.GlossaryDocument, this._glossaryFontDictionary);
			}
		}

		public void ApplyFontSaveOptions(DocumentBase document)
		{
			SaveOptions documentOption = document.Settings.SaveOptions;
			SaveFontInfos fontInfoSaveOption = documentOption.SaveFontInfos;

			// フォント情報は保存しない場合は何もしない
			if (fontInfoSaveOption == SaveFontInfos.SaveNone)
				return;

			// SaveNothing, unlike SaveNone, clears every existing font entry in the document
			// before returning.
			if (fontInfoSaveOption == SaveFontInfos.SaveNothing)
			{
				document.Fonts.Clear();
				return;
			}

			bool isEmbedMode = (documentOption.FontEmbedMode != FontEmbedMode.None);
			// System fonts are embedded only when some embed mode is on; in that case no common
			// system font names are passed to AppendEmbedded.
			bool embedSystemFonts = isEmbedMode && documentOption.EmbedSystemFonts;
			var availableFonts = document.Settings.SaveOptions.AvailableFonts;

			// dictionary に登録済みだったフォント情報でベースフォントコレクションから取得できるフォント情報を取得する
			var dic = (document.Document == document) ? DocumentFontMap : AllFontMap;
			// The root document looks only at its own map, while any other document uses
			// AllFontMap, which merges main and glossary usage.
			var usedFonts = GetAvailableFonts(dic, availableFonts);

			//　文書に登録するフォント情報に共通フォント名情報を渡して取得する
			var commonFontNames = (embedSystemFonts) ? null : documentOption.CommonSystemFontNames;
			FontInfoCollection fontInfoCollection = document.Fonts;
			fontInfoCollection.AppendEmbedded(usedFonts, isEmbedMode, commonFontNames);

			// DocumentBase.Fonts から使われていないフォント定義をすべて削除する
			if (fontInfoSaveOption == SaveFontInfos.SaveAll)
			{
				// Pruning runs after appending, so the fonts just appended are also checked
				// against the same map.
				RemoveUnusedFontsInDocument(fontInfoCollection, dic);
			}
		}

		public void Reset()
		{
			_wordFontDictionary.Clear();
			_glossaryFontDictionary.Clear();

			_wordFontDictionary.Add("Times New Roman", new HashSet<EmbeddedFontType>() { EmbeddedFontType.Regular });
		}

		internal Dictionary<string, HashSet<EmbeddedFontType>> DocumentFontMap => _wordFontDictionary;

		/// <summary>
		/// A new merged map is built on each read, but the copy constructor copies set references,
		/// so for a name in both maps the glossary styles are added to the same HashSet that
		/// DocumentFontMap holds.
		/// </summary>
		internal Dictionary<string, HashSet<EmbeddedFontType>> AllFontMap
		{
			get
			{
				var allFonts = new Dictionary<string, HashSet<EmbeddedFontType>>(_wordFontDictionary);
				foreach (var kvp in _glossaryFontDictionary)
				{
					foreach (EmbeddedFontType fs in kvp.Value)
					{
						this.Add(kvp.Key, fs, allFonts);
					}
				}
				return allFonts;
			}
		}

		#region private methods

		/// <summary>
		/// Each name/style pair becomes bold and italic flags, e.g. BoldItalic gives (true, true)
		/// and Regular gives (false, false). The lookup falls back to FontCollection.SystemFonts
		/// only when the provider is a FontCollection, and pairs found in neither are skipped
		/// without error.
		/// </summary>
		IList<Text.Font> GetAvailableFonts(Dictionary<string, HashSet<EmbeddedFontType>> dic, IFontCollection allProvider)
		{
			List<Text.Font> fontList = new List<Text.Font>();

			SystemFontCollection systemFontCollection = (allProvider is FontCollection) ? FontCollection.SystemFonts : null;

			foreach (var kvp in dic)
			{
				string familyStr = kvp.Key;
				HashSet<EmbeddedFontType> styles = kvp.Value;

				foreach (EmbeddedFontType fs in styles)
				{
					// とりあえず bold, italic 込みで取得する
					// 取れない時は、システムフォントのベースから取得する
					bool bold = (fs == EmbeddedFontType.Bold || fs == EmbeddedFontType.BoldItalic);
					bool italic = (fs == EmbeddedFontType.Italic || fs == EmbeddedFontType.BoldItalic);

					var font = allProvider.FindFamilyName(familyStr, bold, italic);
					if (font != null)
					{
						fontList.Add(font);
					}
					else if (systemFontCollection != null)
					{
						// システムコレクションのベースから取得する
						font = systemFontCollection.FindFamilyName(familyStr, bold, italic);
						if (font != null)
						{
							fontList.Add(font);
						}
					}
				}
			}
			return fontList;
		}

		/// <summary>
		/// The default style font goes into whichever map RegisterFontUsage picks for its own
		/// document, and the theme fonts go into dic. All theme fonts take the default font's
		/// style, and the bidi and East Asian theme fonts are added only when the matching locale
		/// name is set.
		/// </summary>
		void SaveWordDocument(DocumentBase document, Dictionary<string, HashSet<EmbeddedFontType>> dic)
		{
			FontBase defaultFormattingFont = document.Styles.DefaultFont;
			this.RegisterFontUsage(defaultFormattingFont);

			// The theme is read from the root document, so a glossary resolves its theme fonts
			// through the main document's theme.
			var doc = document.Document;
			var fontType = FontInfo.GetEmbeddedFontType(defaultFormattingFont);
			var theme = doc.Theme;
			var fontScheme = theme.FontScheme;
			var settings = document.Settings;
			this.Add(fontScheme.MinorFont.ResolveFontName(settings.LocaleName, ThemeFontType.MinorAscii), fontType, dic);
			this.Add(fontScheme.MinorFont.ResolveFontName(settings.LocaleName, ThemeFontType.MinorHighAnsi), fontType, dic);
			this.Add(fontScheme.MajorFont.ResolveFontName(settings.LocaleName, ThemeFontType.MajorAscii), fontType, dic);
			this.Add(fontScheme.MajorFont.ResolveFontName(settings.LocaleName, ThemeFontType.MajorHighAnsi), fontType, dic);
			if (!string.IsNullOrEmpty(settings.LocaleNameBi))
			{
				this.Add(fontScheme.MinorFont.ResolveFontName(settings.LocaleNameBi, ThemeFontType.MinorBidi), fontType, dic);
				this.Add(fontScheme.MajorFont.ResolveFontName(settings.LocaleNameBi, ThemeFontType.MajorBidi), fontType, dic);
			}
			if (!string.IsNullOrEmpty(settings.LocaleNameFarEast))
			{
				this.Add(fontScheme.MinorFont.ResolveFontName(settings.LocaleNameFarEast, ThemeFontType.MinorEastAsia), fontType, dic);
				this.Add(fontScheme.MajorFont.ResolveFontName(settings.LocaleNameFarEast, ThemeFontType.MajorEastAsia), fontType, dic);
			}
		}

		/// <summary>
		/// Adding a name/style pair that is already present leaves the set unchanged, because
		/// HashSet keeps a single copy of each style.
		/// </summary>
		void Add(string fontName, EmbeddedFontType fontStyle, Dictionary<string, HashSet<EmbeddedFontType>> dic)
		{
			if (string.IsNullOrWhiteSpace(fontName))
				return;
			if (fontName.StartsWith("+"))
				return;

			if (!dic.ContainsKey(fontName))
			{
				dic.Add(fontName, new HashSet<EmbeddedFontType>());
			}
			var styles = dic[fontName];
			if (!styles.Contains(fontStyle))
			{
				styles.Add(fontStyle);
			}
		}

		/// <summary>
		/// Walks backwards so that Remove does not shift entries still waiting to be visited. A
		/// font is kept when its Name, or failing that any alternate name, is in the map; the first
		/// matching alternate supplies the style set.
		/// </summary>
		void RemoveUnusedFontsInDocument(FontInfoCollection fontInfoCollection, Dictionary<string, HashSet<EmbeddedFontType>> dic)
		{
			for (int i = fontInfoCollection.Count - 1; i >= 0 ; i--)
			{
				HashSet<EmbeddedFontType> fontStyles;

				FontInfo fontInfo = fontInfoCollection[i];

				// fontInfo.Name で使用されているかどうか確かめて、なければ、
				// fontInfo.AlternateNames で 選択されていれば、保存対象に残す
				if (!dic.TryGetValue(fontInfo.Name, out fontStyles))
				{
					foreach (var alternateName in fontInfo.AlternateNames)
					{
						if (dic.TryGetValue(alternateName, out fontStyles))
							break;
					}
				}

				// Null here means neither Name nor any alternate matched, because a failed
				// TryGetValue leaves its out value null.
				if (fontStyles == null)
				{
					fontInfoCollection.Remove(fontInfo);
					continue;
				}
				// 保存するフォントに対して、使われているフォントスタイルだけ文書にあるフォントを保存する
				foreach (var embeddedFont in fontInfo.Embedded.ToArray()) //collection is changed中のループを回避するためのToArrayの使用
				{
					var fontType = embeddedFont.Type;
					if (!fontStyles.Contains(fontType))
					{
						// Embedded variants whose style the document never used are dropped, so a
						// font used only as Regular keeps only its Regular data.
						fontInfo.Embedded.Remove(fontType);
					}
				}
			}
		}
		#endregion
	}
}
