/*
 * Resolves requested font face names and styles against a GDI+ font collection, which is the
 * installed fonts when none is supplied, and supplies font data for the PDF renderer. LocateFont
 * and NormalizeFontName turn a requested name into its English (LCID 1033) family name, or into
 * the default fallback face when nothing matches. GetFontDataImpl then builds and caches one
 * adapter per descriptor: EUDC fonts are read from a file found through the registry, and all
 * other fonts go through GDI. At construction, and only if a registry read demand succeeds, the
 * system font-link key fills the inherited link and fallback-family tables. Dispose releases the
 * cached adapters and the collection.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.IO;
using System.Security;
using System.Security.Permissions;
using GrapeCity.QuaveRen.Document;
using Microsoft.Win32;

namespace GrapeCity.QuaveRen.Export.Pdf.Section.PDFRender
{
	internal sealed class GdiFontFactory : FontFactory
	{
		/// <summary>
		/// LocateFont returns this face when no match is found. NormalizeFontName and
		/// NormalizeFontNameRegistry treat a resolved name equal to it as a GDI+ substitution and
		/// keep their input instead.
		/// </summary>
		internal const string DefaultFallbackFont = "Microsoft Sans Serif";

		/// <summary>
		/// Fixed point size for every Font this class creates.
		/// </summary>
		private const int InstantiatedFontSize = 10;

		private FontCollection _fontsCollection;
		/// <summary>
		/// Null values are cached too, so a failed lookup for a descriptor is not repeated.
		/// </summary>
		private readonly Dictionary<FontDesc, FontDataAdapter> _cachedData;

		/// <summary>
		/// LCID passed to GetName so that family names compare in their en-US form whatever the
		/// current culture is.
		/// </summary>
		private const int EnUsCultureIdentifier = 1033;

		public GdiFontFactory(FontCollection fontCollection)
		{
			// A null argument selects the installed fonts. Whichever collection is held here is
			// disposed in Dispose.
			_fontsCollection = fontCollection ?? new InstalledFontCollection();
			// Font links are loaded only when the read demand on this key succeeds; otherwise the
			// link tables are left untouched.
			if (HasPermission(new RegistryPermission(RegistryPermissionAccess.Read,
				@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows NT\CurrentVersion\FontLink\SystemLink")))
				PopulateFontLinks();
			FallbackLinkFont = "MS UI Gothic";
			_cachedData = new Dictionary<FontDesc, FontDataAdapter>();
		}

		public GdiFontFactory()
			: this(null)
		{
		}

		/// <summary>
		/// Detects FontFace and FontStyle by face name
		/// </summary>
		/// <param name="faceName">Font face name</param>
		/// <param name="style">Font style</param>
		/// <returns>Returns FontFace and FontStyle</returns>
		/// <remarks>If Font is not found - returns default font face and specified style</remarks>
		public override FontDesc LocateFont(string faceName, FontStyle style, bool eudc = false)
		{
			// Both the raw and the normalized name are tried. A name is accepted if either form is
			// a family in the collection that has the requested style; otherwise the default
			// fallback is returned with the caller's style.
			var fontFamilyName = NormalizeFontName(faceName);
			if (string.IsNullOrEmpty(fontFamilyName) || !IsKnown(new FontDesc(faceName, style, eudc)) &&
				!IsKnown(new FontDesc(fontFamilyName, style, eudc)))
				return new FontDesc(DefaultFallbackFont, style, eudc);
			// The normalized name is preferred when it is known. The face and style returned come
			// from the Font that GDI+ actually creates, so they can differ from the request.
			using (var font = new Font(IsKnown(new FontDesc(fontFamilyName, style, eudc)) ? fontFamilyName : faceName,
				InstantiatedFontSize, style))
				return new FontDesc(font.FontFamily.GetName(EnUsCultureIdentifier), font.Style, eudc);
		}

		protected override FontDataAdapter GetFontDataImpl(FontDesc descriptor)
		{
			FontDataAdapter data;
			if (!_cachedData.TryGetValue(descriptor, out data))
			{
				// For EUDC descriptors the face name is looked up through EudcHelper. Any
				// exception is swallowed and, like a missing file, gives null data.
				if (descriptor.Eudc)
				{
					string fileName = null;
					try
					{
						fileName = EudcHelper.GetFilenameFromRegistry(descriptor.FaceName);
					}
					catch (Exception)
					{
					}
					data = string.IsNullOrEmpty(fileName) || !File.Exists(fileName)
						? null
						: new FileFontDataAdapter(new FileInfo(fileName));
				}
				else if (IsKnown(descriptor))
				{
					var font = new Font(descriptor.FaceName, InstantiatedFontSize, descriptor.Style);
					// The GDI adapter is chosen only with full trust and a working
					// Graphics-from-HDC; otherwise the safe variant wraps the same Font. The Font
					// is not disposed here but handed to the adapter.
					data = SafeGraphics.IsFullTrust && SafeGraphics.GraphicsFromHDCWorks
						? (FontDataAdapter)new GdiFontDataAdapter(font)
						: new GdiSafeFontDataAdapter(font);
				}
				// A non-EUDC descriptor that is not in the collection reaches this line with null
				// data, and that null is cached as well.
				_cachedData.Add(descriptor, data);
			}
			// Each call wraps the cached data in a new DisposeSafeFontDataAdapter, or returns null
			// when no data exists.
			return data != null ? new DisposeSafeFontDataAdapter(descriptor, data) : null;
		}

		public override bool CheckBoldSupport(FontDesc font)
		{
			// If the base class says no, a face still counts as bold-capable when the collection
			// offers it in Bold but not in Regular.
			var result = base.CheckBoldSupport(font);
			return result ? result : IsKnown(new FontDesc(font.FaceName, FontStyle.Bold)) &&
				!IsKnown(new FontDesc(font.FaceName, FontStyle.Regular));
		}

		public override bool CanExtractGlyphs
		{
			// Same condition that selects GdiFontDataAdapter in GetFontDataImpl.
			get { return SafeGraphics.IsFullTrust && SafeGraphics.GraphicsFromHDCWorks; }
		}

		public override void Dispose()
		{
			// Cached values may be null, hence the check. Clearing the cache and nulling the
			// collection lets Dispose be called again without disposing anything twice.
			foreach (var item in _cachedData.Values)
				if (item != null)
					item.Dispose();
			_cachedData.Clear();
			if (_fontsCollection == null)
				return;
			_fontsCollection.Dispose();
			_fontsCollection = null;
		}

		/// <summary>
		/// Tries to normalize  face name
		/// </summary>
		/// <param name="faceName">Face name to normalize</param>
		/// <returns>If creation succeed - returns family name of the first font family found for the current FontName.
		/// Otherwise - returns the input value.</returns>
		public static string NormalizeFontName(string faceName)
		{
			// Starts from the input, so a name FontFamily rejects with ArgumentException passes
			// through. The GDI+ name is used only if it differs from the input and is not the
			// fallback face; otherwise the static mapping table is consulted.
			string fontFamilyName = faceName;
			try
			{
				using (var fontFamily = new FontFamily(faceName))
					fontFamilyName = fontFamily.GetName(EnUsCultureIdentifier);
			}
			catch (ArgumentException)
			{ }
			if (fontFamilyName != faceName && fontFamilyName != DefaultFallbackFont)
				return fontFamilyName;
			return _fontNamesMapping.TryGetValue(faceName, out fontFamilyName) ? fontFamilyName : faceName;
		}

		private bool IsKnown(FontDesc font)
		{
			// Linear, case-sensitive scan. A family matches by its English name or by its
			// current-culture Name, and only if the requested style is available.
			foreach (var family in _fontsCollection.Families)
				if ((family.GetName(EnUsCultureIdentifier).Equals(font.FaceName) ||
					 family.Name.Equals(font.FaceName)) && family.IsStyleAvailable(font.Style))
					return true;
			return false;
		}

		/// <summary>
		/// A failed demand, whether by SecurityException or InvalidOperationException, returns
		/// false instead of throwing; only a null permission throws.
		/// </summary>
		private static bool HasPermission(CodeAccessPermission permission)
		{
			if (permission == null)
				throw new ArgumentNullException("permission");
			try
			{
				permission.Demand();
			}
			catch (SecurityException)
			{
				return false;
			}
			catch (InvalidOperationException)
			{
				return false;
			}
			return true;
		}

		private void PopulateFontLinks()
		{
			// Only the fallback list is reset. Base fonts already present in _fontLinks are
			// skipped below, not added again.
			_fallBackFamilies.Clear();
			var rootKey =
				Registry.LocalMachine.OpenSubKey(
					@"SOFTWARE\Microsoft\Windows NT\CurrentVersion\FontLink\SystemLink");
			if (rootKey == null)
				return;
			// Indent and Unindent bracket the trace output; the early return above comes before
			// Indent, so the two stay balanced.
			FontFactory.Tr.Indent();
			foreach (var originalFontName in rootKey.GetValueNames())
			{
				var fontName = NormalizeFontNameRegistry(originalFontName);
				if (_fontLinks.ContainsKey(fontName.ToLowerInvariant()))
					continue;
				string[] fonts = null;
				try
				{
					// Read errors leave fonts null and the entry is skipped.
					fonts = (string[])rootKey.GetValue(originalFontName);
				}
				catch (SecurityException)
				{ /* eat security exception. means that key not found */ }
				catch (UnauthorizedAccessException)
				{ /* eat unauthorized access exception. means that key not found */ }
				catch (IOException)
				{ }
				if (fonts == null)
					continue;
				// The list starts with the base font itself, followed by its distinct linked faces
				// in registry order. For example, an entry "a.ttc,B" splits into two parts and
				// appends the normalized "B"; entries that do not split into exactly two parts are
				// ignored.
				var list = new List<string> { fontName };
				foreach (var linkValue in fonts)
				{
					var fileNameAndValue = linkValue.Split(',');
					if (fileNameAndValue.Length != 2)
						continue;
					var linkName = NormalizeFontNameRegistry(fileNameAndValue[1]);
					if (!list.Contains(linkName))
						list.Add(linkName);
					// Every linked face from every entry is also collected, once, into the shared
					// fallback list.
					if (!_fallBackFamilies.Contains(linkName))
						_fallBackFamilies.Add(linkName);
				}
				if (FontFactory.Tr.TraceInfo)
					FontFactory.Tr.WriteLine(" {0} => {1}", fontName, string.Join(", ", ToArray(list)));
				// Stored under the lower-cased base name, matching the ContainsKey check above.
				_fontLinks.Add(fontName.ToLowerInvariant(), list);
			}
			// The default fallback face always ends up in the list, after every linked face.
			if (!_fallBackFamilies.Contains(DefaultFallbackFont))
				_fallBackFamilies.Add(DefaultFallbackFont);
			if (FontFactory.Tr.TraceInfo)
				FontFactory.Tr.WriteLine("FallBackFamilies:{0}", string.Join(", ", ToArray(_fallBackFamilies)));
			FontFactory.Tr.Unindent();
		}

		/// <summary>
		/// Resolves through a bold-italic Font rather than a FontFamily. Any exception, or GDI+
		/// substituting the default fallback, returns the input unchanged.
		/// </summary>
		internal static string NormalizeFontNameRegistry(string faceName)
		{
			try
			{
				using (var font = new Font(faceName, InstantiatedFontSize, FontStyle.Bold | FontStyle.Italic))
				{
					var name = font.FontFamily.GetName(EnUsCultureIdentifier);
					return name == DefaultFallbackFont ? faceName : name;
				}
			}
			catch (Exception)
			{
				return faceName;
			}
		}

		/// <summary>
		/// Copies a sequence to an array for string.Join; null gives an empty array.
		/// </summary>
		private static T[] ToArray<T>(IEnumerable<T> list)
		{
			if (list == null)
				return new T[0];
			return new List<T>(list).ToArray();
		}


		// https://connect.microsoft.com/VisualStudio/feedback/details/2000277/fontfamily-system-drawing-font-font-getfontfamily-can-generate-exception-on-vista-x64
		// Font.FontFamily generates exception without standard fonts. For example: ＭＳ ゴシック won't work while MS Gothic - will.
		// To fix: replace these font names with standard font names. 
		private static readonly IDictionary<string, string> _fontNamesMapping = new Dictionary<string, string>
		{
			{"ＭＳ ゴシック", "MS Gothic"},
			{"ＭＳ Ｐゴシック", "MS PGothic"},
			{"ＭＳ 明朝", "MS Mincho"},
			{"ＭＳ Ｐ明朝", "MS PMincho"},
			{"メイリオ", "Meiryo"},
			{"平成明朝", "Heisei Minchō"},
			{"東風明朝", "Kochi Mincho"},
			{"小塚明朝", "Kozuka Minchō"},
			{"VLゴシック", "VL Gothic"},
			{"小塚ゴシック", "Kozuka Gothic"},
			{"AR行楷連綿体Hゴシック", "Arphic Gyokailenmentai Heavy JIS"},
			{"小塚AR行楷連綿体L", "Arphic Gyokailenmentai Light JIS"},
			{"바탕", "Batang"},
			{"바탕체", "BatangChe"},
			{"궁서", "Gungsuh"},
			{"굴림체", "GulimChe"},
			{"은바탕", "UnBatang"},
			{"은궁서", "UnGungsuh"},
			{"백묵 바탕", "Baekmuk Batang"},
			{"나눔 명조", "Nanum Myeongjo"},
			{"지읍시다바탕", "Jieubsida Batang"},
			{"돋움", "Dotum"},
			{"돋움체", "DotumChe"},
			{"굴림", "Gulim"},
			{"맑은 고딕", "Malgun Gothic"},
			{"새굴림", "New Gulim"},
			{"은돋움", "UnDotum"},
			{"은신문", "UnShinmun"},
			{"백묵굴림", "Baekmuk Gulim"},
			{"나눔 고딕", "Nanum Gothic"},
			{"지읍시다돋움", "Jieubsida Dodum"},
			{"은옛글", "UnYetgul"},
			{"나눔 손글씨", "Nanum Pen"},
			{"지읍시다선문", "Jieubsida Sun-Moon"},
			{"궁서체", "GungsuhChe"},
			{"휴먼아미체", "Ami R"},
			{"HY목각파임B", "HYPMokGak-Bold"},
			{"HY얕은샘물M", "HYShortSamul-Medium "},
			{"HY엽서M", "HYPost-Medium"},
			{"휴먼둥근헤드라인", "Headline R"},
			{"휴먼편지체", "Pyunji R"},
			{"HY견고딕", "HYGothic-Extra"},
			{"HY신문명조", "HYSinMun-MyeongJo"},
			{"HY견명조", "HYMyeongJo-Extra"},
			{"HY타자M", "HYTaJa-Medium"},
			{"휴먼각진헤드라인", "Headline Sans R"},
			{"휴먼옛체", "Yet R"},
			{"中易宋体", "SimSun"},
			{"宋体", "SimSun"},
			{"宋体-18030", "SimSun-18030"},
			{"新宋体", "NSimSun"},
			{"新宋体-18030", "NSimSun-18030"},
			{"細明體", "MingLiU"},
			{"新細明體", "PMingLiU"},
			{"MS宋体", "MS Song"},
			{"华文宋体", "STSong"},
			{"华文中宋", "STZhongsong"},
			{"文泉驿点阵宋体", "WenQuanYi Bitmap Song"},
			{"微軟正黑體", "Microsoft JhengHei"},
			{"微软雅黑", "Microsoft YaHei"},
			{"MS黑体", "MS Hei"},
			{"蒙纳黑体", "MHei"},
			{"中易黑体", "SimHei"},
			{"黑体", "SimHei"},
			{"文泉驿正黑", "WenQuanYi Zen Hei"},
			{"文泉驿微米黑", "WenQuanYi Micro Hei"},
			{"標楷體", "KaiU"},
			{"中易楷体", "SimKai"},
			{"华文楷体", "STKaiti"},
			{"AR PL 中楷", "AR PL UKai"},
			{"中易隶书", "SimLi"},
			{"隶书", "LiSu"},
			{"中易仿宋", "SimFang"},
			{"仿宋", "SimFang"},
			{"华文仿宋", "STFangsong"},
			{"幼圆", "YouYuan"},
			{"仿宋_GB2312", "FangSong_GB2312"},
			{"楷体_GB2312", "KaiTi_GB2312"},
			{"华文细黑", "STXihei"},
			{"华文隶书", "STLiti"},
			{"华文行楷", "STXingkai"},
			{"华文新魏", "STXinwei"},
			{"华文琥珀", "STHupo"},
			{"华文彩云", "STCaiyun"},
			{"方正姚体简体", "FZYaoTi"},
			{"方正舒体简体", "FZShuTi"}
		};
	}
}
