/*
 * Resolves report font names to fonts installed in a GDI+ font collection and supplies their data
 * for PDF export. A requested name is normalized to its English family name, through GDI+ or a
 * fixed table of localized names, then checked against the collection for the requested style.
 * Unknown names fall back to Microsoft Sans Serif. Font data adapters are created lazily per
 * descriptor and cached until Dispose. EUDC fonts are read from the file named in the registry.
 * During construction, the Windows SystemLink registry key fills the font-link lists and the
 * fallback families.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.IO;
using GrapeCity.QuaveRen.Document.Drawing;
using GrapeCity.QuaveRen.Export.Pdf.Win.Tools;
using Microsoft.Win32;
using FontStyle = GrapeCity.QuaveRen.Document.Drawing.FontStyle;

namespace GrapeCity.QuaveRen.Export.Pdf.Section.PDFRender
{
	internal sealed class GdiFontFactory : FontFactory
	{
		internal const string DefaultFallbackFont = "Microsoft Sans Serif";
		/// <summary>
		/// The size only matters for creating Font objects used in lookups and data reads. The
		/// names and styles returned do not depend on it.
		/// </summary>
		private const int InstantiatedFontSize = 10;
		private FontCollection _fontsCollection;

		// Gdi font identifies only by name. But we dont want to have conflicts among different PdfExports, so we have to store Fonts according to thier container
		private readonly Dictionary<FontDesc, FontDataAdapter> _cachedData;
		private const int EnUsCultureIdentifier = 1033;

		/// <summary>
		/// A null collection means the installed system fonts are used. The font links are read
		/// before FallbackLinkFont is assigned.
		/// </summary>
		public GdiFontFactory(FontCollection fontCollection)
		{
			_cachedData = new Dictionary<FontDesc, FontDataAdapter>();
			_fontsCollection = fontCollection ?? new InstalledFontCollection();
			PopulateFontLinks();
			FallbackLinkFont = "MS UI Gothic";
		}

		public GdiFontFactory() : this(null) { }

		/// <summary>
		/// An unresolvable name such as "Foo" normalizes to "Foo", is not found in the collection,
		/// and yields Microsoft Sans Serif with the requested style and eudc flag.
		/// </summary>
		public override FontDesc LocateFont(string faceName, FontStyle style, bool eudc = false)
		{
			string fontName = NormalizeFontName(faceName);
			if (!string.IsNullOrEmpty(fontName) &&
				(IsKnown(new FontDesc(faceName, style, eudc)) ||
				 IsKnown(new FontDesc(fontName, style, eudc))))
			{
				// The normalized name is preferred when it is known under the requested style. The
				// returned style is the one GDI+ actually produced for that family.
				using (var font = new Font(IsKnown(new FontDesc(fontName, style, eudc)) ? fontName : faceName,
					InstantiatedFontSize, style.ToGdi()))
				{
					return new FontDesc(font.FontFamily.GetName(EnUsCultureIdentifier), font.Style.ToSection(), eudc);
				}
			}
			return new FontDesc(DefaultFallbackFont, style, eudc);
		}

		protected override FontDataAdapter GetFontDataImpl(FontDesc descriptor)
		{
			// Null results are cached too, so a descriptor that has no data is not looked up
			// again.
			if (!_cachedData.TryGetValue(descriptor, out FontDataAdapter fontData))
			{
				if (descriptor.Eudc)
				{
					string fileName = null;
					try
					{
						fileName = EudcHelper.GetFilenameFromRegistry(descriptor.FaceName);
					}
					catch (Exception)
					{
						// do nothing, invalid registry data
					}
					// A missing registry entry, a registry read error, or a missing file all give
					// null data.
					fontData = (fileName == null || !File.Exists(fileName)) ? null : new FileFontDataAdapter(new FileInfo(fileName));
				}
				else if (IsKnown(descriptor))
				{
					// Font instance should be kept alive during data transfer
					var gdiFont = new Font(descriptor.FaceName, InstantiatedFontSize, descriptor.Style.ToGdi());
					// The direct GDI adapter is used only with full trust and working HDC-based
					// Graphics; otherwise the safe adapter is used.
					fontData = SafeGraphics.IsFullTrust && SafeGraphics.GraphicsFromHDCWorks
						? (FontDataAdapter)new GdiFontDataAdapter(gdiFont)
						: new GdiSafeFontDataAdapter(gdiFont);
				}

				_cachedData.Add(descriptor, fontData);
			}
			// Each call gets a new DisposeSafeFontDataAdapter around the shared cached adapter.
			// The factory's own Dispose disposes the cached adapters.
			return fontData == null ? null : new DisposeSafeFontDataAdapter(descriptor, fontData);
		}

		public override bool CheckBoldSupport(FontDesc font)
		{
			// Adds support for families that exist only in a bold style, meaning Bold is available
			// but Normal is not.
			return base.CheckBoldSupport(font) || IsKnown(new FontDesc(font.FaceName, FontStyle.Bold, false)) && !IsKnown(new FontDesc(font.FaceName, FontStyle.Normal, false));
		}

		public override bool CanExtractGlyphs => SafeGraphics.IsFullTrust && SafeGraphics.GraphicsFromHDCWorks;

		/// <summary>
		/// Null cache entries are skipped. The collection is disposed once, and the field is nulled
		/// after that.
		/// </summary>
		public override void Dispose()
		{
			foreach (var fontData in _cachedData.Values)
			{
				fontData?.Dispose();
			}
			_cachedData.Clear();
			if (_fontsCollection != null)
			{
				_fontsCollection.Dispose();
				_fontsCollection = null;
			}
		}

		/// <summary>
		/// GDI+ gives the English family name when it knows the face. Otherwise the constructor
		/// throws ArgumentException, and the static localized-name table is used instead.
		/// </summary>
		public static string NormalizeFontName(string faceName)
		{
			string result = faceName;
			try
			{
				using (var ff = new FontFamily(faceName))
				{
					result = ff.GetName(EnUsCultureIdentifier);
				}
			}
			catch (ArgumentException)
			{
				// thrown if name is not majored in gdi
				// ignore and use mapped data from _fontNamesMapping
			}

			// A result equal to the input, or equal to the fallback font, is treated as
			// unresolved, so the table is consulted. If the table has no entry, the name is
			// returned unchanged.
			if (result != faceName && result != DefaultFallbackFont)
			{
				return result;
			}
			return _fontNamesMapping.TryGetValue(faceName, out result) ? result : faceName;
		}

		/// <summary>
		/// Matching is exact and case-sensitive against either the English or the localized family
		/// name, and the requested style must be available.
		/// </summary>
		private bool IsKnown(FontDesc font)
		{
			foreach (var ff in _fontsCollection.Families)
			{
				if ((ff.GetName(EnUsCultureIdentifier).Equals(font.FaceName) ||
					(ff.Name.Equals(font.FaceName))) &&
					ff.IsStyleAvailable(font.Style.ToGdi()))
					return true;
			}
			return false;
		}

		private void PopulateFontLinks()
		{
			Tr.Info("PopulateFontLinks");
			_fallBackFamilies.Clear();
			// Each value name is a base font, and its value is a multi-string of "file,family"
			// pairs.
			RegistryKey key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion\\FontLink\\SystemLink");
			if (key == null)
			{
				Tr.Warning("Failed to locate registry key, exiting");
				return;
			}

			Tr.Indent();
			foreach (string registryName in key.GetValueNames())
			{
				Tr.Info("links for '{0}' font...", registryName);

				string font = NormalizeFontNameRegistry(registryName);
				// Keys are lowercased after normalization. If two registry names normalize to the
				// same font, the first one wins.
				if (_fontLinks.ContainsKey(font.ToLowerInvariant()))
				{
					Tr.Info("already added, skipped");
					continue;
				}
				string[] data = null;
				try
				{
					data = (string[])key.GetValue(registryName);
				}
				catch (System.Security.SecurityException)
				{
				}
				catch (UnauthorizedAccessException)
				{
				}
				catch (IOException)
				{
				}
				if (data == null)
				{
					Tr.Warning("failed to get registry value");
					continue;
				}
				// Each link list starts with the base font, followed by the distinct linked
				// families in registry order.
				var list = new List<string> { font };
				foreach (string pair in data)
				{
					string[] fileNameAndFamilyName = pair.Split(',');
					// A pair such as "a.ttf,Family" splits into two parts and is used. An entry
					// with a third comma-separated field has three parts and is skipped.
					if (fileNameAndFamilyName.Length != 2)
						continue; //may should never occure
					string familyName = NormalizeFontNameRegistry(fileNameAndFamilyName[1]);
					if (!list.Contains(familyName))
						list.Add(familyName);
					if (!_fallBackFamilies.Contains(familyName))
						_fallBackFamilies.Add(familyName);
				}
				if (Tr.TraceInfo)
					Tr.Info("resulting links: {{{0}}}", String.Join(", ", list.ToArray()));
				_fontLinks.Add(font.ToLowerInvariant(), list);
			}

			// Microsoft Sans Serif always ends up in the fallback families, appended last if the
			// registry did not list it.
			if (!_fallBackFamilies.Contains(DefaultFallbackFont))
				_fallBackFamilies.Add(DefaultFallbackFont);

			if (Tr.TraceInfo)
				Tr.Info("resulting fallBack families: {{{0}}}", String.Join(", ", ToArray(_fallBackFamilies)));
			Tr.Unindent();
		}

		/// <summary>
		/// If GDI+ substitutes Microsoft Sans Serif for an unknown name, or if creating the font
		/// throws, the raw registry name is kept.
		/// </summary>
		internal static string NormalizeFontNameRegistry(string faceName)
		{
			try
			{
				using (var font = new Font(faceName, InstantiatedFontSize, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic))
				{
					var resultName = font.FontFamily.GetName(EnUsCultureIdentifier);
					return resultName != DefaultFallbackFont ? resultName : faceName;
				}
			}
			catch (Exception) { return faceName; }
		}

		/// <summary>
		/// A null sequence gives an empty array.
		/// </summary>
		private static T[] ToArray<T>(IEnumerable<T> items)
		{
			if (items == null)
				return new T[0];
			return new List<T>(items).ToArray();
		}

		/// <summary>
		/// Localized family names mapped to English names. It is consulted only when GDI+ cannot
		/// resolve the name itself.
		/// </summary>
		private static readonly IDictionary<string, string> _fontNamesMapping = new Dictionary<string, string>
		{
			{ "ＭＳ ゴシック", "MS Gothic" },
			{ "ＭＳ Ｐゴシック", "MS PGothic" },
			{ "ＭＳ 明朝", "MS Mincho" },
			{ "ＭＳ Ｐ明朝", "MS PMincho" },
			{ "メイリオ", "Meiryo" },
			{ "平成明朝", "Heisei Minchō" },
			{ "東風明朝", "Kochi Mincho" },
			{ "小塚明朝", "Kozuka Minchō" },
			{ "VLゴシック", "VL Gothic" },
			{ "小塚ゴシック", "Kozuka Gothic" },
			{ "AR行楷連綿体Hゴシック", "Arphic Gyokailenmentai Heavy JIS" },
			{ "小塚AR行楷連綿体L", "Arphic Gyokailenmentai Light JIS" },
			{ "바탕", "Batang" },
			{ "바탕체", "BatangChe" },
			{ "궁서", "Gungsuh" },
			{ "굴림체", "GulimChe" },
			{ "은바탕", "UnBatang" },
			{ "은궁서", "UnGungsuh" },
			{ "백묵 바탕", "Baekmuk Batang" },
			{ "나눔 명조", "Nanum Myeongjo" },
			{ "지읍시다바탕", "Jieubsida Batang" },
			{ "돋움", "Dotum" },
			{ "돋움체", "DotumChe" },
			{ "굴림", "Gulim" },
			{ "맑은 고딕", "Malgun Gothic" },
			{ "새굴림", "New Gulim" },
			{ "은돋움", "UnDotum" },
			{ "은신문", "UnShinmun" },
			{ "백묵굴림", "Baekmuk Gulim" },
			{ "나눔 고딕", "Nanum Gothic" },
			{ "지읍시다돋움", "Jieubsida Dodum" },
			{ "은옛글", "UnYetgul" },
			{ "나눔 손글씨", "Nanum Pen" },
			{ "지읍시다선문", "Jieubsida Sun-Moon" },
			{ "궁서체", "GungsuhChe" },
			{ "휴먼아미체", "Ami R" },
			{ "HY목각파임B", "HYPMokGak-Bold" },
			{ "HY얕은샘물M", "HYShortSamul-Medium " },
			{ "HY엽서M", "HYPost-Medium" },
			{ "휴먼둥근헤드라인", "Headline R" },
			{ "휴먼편지체", "Pyunji R" },
			{ "HY견고딕", "HYGothic-Extra" },
			{ "HY신문명조", "HYSinMun-MyeongJo" },
			{ "HY견명조", "HYMyeongJo-Extra" },
			{ "HY타자M", "HYTaJa-Medium" },
			{ "휴먼각진헤드라인", "Headline Sans R" },
			{ "휴먼옛체", "Yet R" },
			{ "中易宋体", "SimSun" },
			{ "宋体", "SimSun" },
			{ "宋体-18030", "SimSun-18030" },
			{ "新宋体", "NSimSun" },
			{ "新宋体-18030", "NSimSun-18030" },
			{ "細明體", "MingLiU" },
			{ "新細明體", "PMingLiU" },
			{ "MS宋体", "MS Song" },
			{ "华文宋体", "STSong" },
			{ "华文中宋", "STZhongsong" },
			{ "文泉驿点阵宋体", "WenQuanYi Bitmap Song" },
			{ "微軟正黑體", "Microsoft JhengHei" },
			{ "微软雅黑", "Microsoft YaHei" },
			{ "MS黑体", "MS Hei" },
			{ "蒙纳黑体", "MHei" },
			{ "中易黑体", "SimHei" },
			{ "黑体", "SimHei" },
			{ "文泉驿正黑", "WenQuanYi Zen Hei" },
			{ "文泉驿微米黑", "WenQuanYi Micro Hei" },
			{ "標楷體", "KaiU" },
			{ "中易楷体", "SimKai" },
			{ "华文楷体", "STKaiti" },
			{ "AR PL 中楷", "AR PL UKai" },
			{ "中易隶书", "SimLi" },
			{ "隶书", "LiSu" },
			{ "中易仿宋", "SimFang" },
			{ "仿宋", "SimFang" },
			{ "华文仿宋", "STFangsong" },
			{ "幼圆", "YouYuan" },
			{ "仿宋_GB2312", "FangSong_GB2312" },
			{ "楷体_GB2312", "KaiTi_GB2312" },
			{ "华文细黑", "STXihei" },
			{ "华文隶书", "STLiti" },
			{ "华文行楷", "STXingkai" },
			{ "华文新魏", "STXinwei" },
			{ "华文琥珀", "STHupo" },
			{ "华文彩云", "STCaiyun" },
			{ "方正姚体简体", "FZYaoTi" },
			{ "方正舒体简体", "FZShuTi" }
		};
	}
}
