/*
 * Indexes TrueType and OpenType files found in folders and answers face-and-style lookups against
 * them. RegisterFolder passes each matching file to RegisterFont, and ReadFontNames records its
 * names in a face-and-style map to file locations (with offsets for collection files) and in a
 * lowercase name map. LocateFont resolves a request through case-insensitive lookup, substitutions
 * and style fallback, and GetFontDataImpl returns a cached per-file adapter for the result; EUDC
 * requests resolve a file through links, a default file or the registry instead.
 */
namespace GrapeCity.QuaveRen.Export.Pdf.Section.PDFRender
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using QuaveRen.Export.Pdf.Section.Config;
	using DataDynamics.JaldaFen.PdfEngine;
	using Document.Drawing;
	using System.Linq;
	using FontStyle = System.Drawing.FontStyle;


	internal sealed class FolderFontFactory : FontFactory
	{
		#region 'quick & dirty' implementation

		/// <summary>
		/// Holds the files already registered. RegisterFont checks it to skip repeats, and EUDC
		/// lookups match rooted paths against these file names.
		/// </summary>
		private readonly IList<FileInfo> _fontFiles = new List<FileInfo>();
		/// <summary>
		/// Maps a lowercased face name to the first spelling registered, which is the spelling used
		/// in the face-and-style map.
		/// </summary>
		private readonly Dictionary<string, string> _lowerCaseMap = new Dictionary<string, string>();

		/// <summary>
		/// Maps a face and style to the file, and offset within a collection, that holds it.
		/// </summary>
		private readonly Dictionary<FontDesc, FilePointer> _fontNameMap = new Dictionary<FontDesc, FilePointer>();
		/// <summary>
		/// Keys are stored lowercased, and the empty key holds the fallback face that LocateFont
		/// tries last.
		/// </summary>
		private readonly IDictionary<string, string> _fontSubstitutions = new Dictionary<string, string>();
		/// <summary>
		/// Holds one adapter per file location, shared by all requests and disposed with the
		/// factory.
		/// </summary>
		private readonly Dictionary<FilePointer, FileFontDataAdapter> _fonts = new Dictionary<FilePointer, FileFontDataAdapter>();
		private readonly IDictionary<string, string> _eudcLinks = new Dictionary<string, string>();

		private static readonly IList<string> TtfFileSuffixes = new[] { ".ttf", ".otf", ".ttc", ".tte" };

		/// <summary>
		/// Creates empty font factory.
		/// </summary>
		public FolderFontFactory()
			: this(null, false)
		{
		}

		/// <summary>
		/// Folders are registered before font links are added, because AddFontLinksFonts keeps only
		/// links to families already registered. Links and EUDC settings apply only when
		/// isProFeaturePermitted is true.
		/// </summary>
		public FolderFontFactory(FontFactoryConfiguration config, bool isProFeaturePermitted)
		{
			if (config != null)
			{
				foreach (var info in config.FontFolders)
				{
					RegisterFolder(new DirectoryInfo(info.Path), info.Recurse);
				}
				foreach (var substitute in config.Substitutes)
				{
					SubstituteFont(substitute.FontName, substitute.To);
				}
				if (!string.IsNullOrEmpty(config.FallbackFont))
				{
					SubstituteFont("", config.FallbackFont);
				}
				if (isProFeaturePermitted)
				{
					foreach (var fontLink in config.FontLinks)
					{
						AddFontLinksFonts(fontLink.FontName, fontLink.Links);
						// If several links are marked default, the last one read stays the
						// fallback link font.
						if (fontLink.IsDefault)
							FallbackLinkFont = fontLink.FontName;
					}
					DefaultEudcFont = config.DefaultEudcFont;
					foreach (var eudcfont in config.EudcFonts)
					{
						AddEudcFontLink(eudcfont.FontName, eudcfont.EudcFile);
					}
				}
			}

		}

		public string DefaultEudcFont { get; set; }

		public void AddEudcFontLink(string font, string file)
		{
			_eudcLinks[font] = file;
		}

		/// <summary>
		/// An explicit link wins, then DefaultEudcFont, then the registry. Registry errors are
		/// swallowed, so the result can be null.
		/// </summary>
		public string GetEudcFileName(string fontName)
		{
			string fileName;
			if (!_eudcLinks.TryGetValue(fontName, out fileName) && !string.IsNullOrEmpty(DefaultEudcFont))
				fileName = DefaultEudcFont;
			if (string.IsNullOrEmpty(fileName))
				try
				{
					fileName = EudcHelper.GetFilenameFromRegistry(fontName);
				}
				catch
				{
				}
			return fileName;
		}

		internal IEnumerable<FileInfo> Paths => _fontFiles;

		protected override FontDataAdapter GetFontDataImpl(FontDesc font)
		{
			FilePointer ptr;
			if (font.Eudc)
			{
				var fileName = GetEudcFileName(font.FaceName);
				// A rooted path is matched only by its file name against registered files, so the
				// EUDC file must be in a registered folder. Any other name is used only if it
				// exists as given.
				if (Path.IsPathRooted(fileName))
					ptr = new FilePointer(Paths.FirstOrDefault(x => string.Equals(x.Name, Path.GetFileName(fileName), StringComparison.InvariantCultureIgnoreCase)));
				else
					ptr = fileName != null && File.Exists(fileName) ? new FilePointer(new FileInfo(fileName)) : FilePointer.Empty;
			}
			else
			{
				ptr = LookupFont(font);
			}

			if (ptr.IsEmpty) 
				return null;

			FileFontDataAdapter data;
			// Each call gets a new wrapper around the cached adapter, so the adapter is built once
			// per file location.
			if (!_fonts.TryGetValue(ptr, out data))
			{
				data = new FileFontDataAdapter(ptr);
				_fonts.Add(ptr, data);
			}

			return data != null ? new DisposeSafeFontDataAdapter(font, data) : null;
		}

		public override FontDesc LocateFont(string faceName, FontStyle style, bool eudc = false)
		{
			var candidateStyles = new List<FontStyle>();
			// Only bold and italic are kept. For example, Bold|Italic is tried as Bold|Italic,
			// Bold, Italic, then Regular, while Bold alone is tried as Bold, then Regular.
			style &= FontStyle.Bold | FontStyle.Italic;

			candidateStyles.Add(style);
			// If we did not find the specified style combination, try discarding italic.
			var reducedStyle = style & ~FontStyle.Italic;
			if (!candidateStyles.Contains(reducedStyle))
				candidateStyles.Add(reducedStyle);
			// Then try discarding bold instead.
			reducedStyle = style & ~FontStyle.Bold;
			if (!candidateStyles.Contains(reducedStyle))
				candidateStyles.Add(reducedStyle);
			// And, finally, just try to find the regular style.
			if (!candidateStyles.Contains(FontStyle.Regular))
				candidateStyles.Add(FontStyle.Regular);

			// Faces are tried as the requested name, then its substitute, then the fallback, each
			// only if registered. Faces form the outer loop, so every style of an earlier face is
			// tried first. faceName must not be null.
			var candidateFaces = new List<string>();

			string realName = LookupFamilyName(faceName);
			if (realName != null)
				candidateFaces.Add(realName);

			string subst;
			if (_fontSubstitutions.TryGetValue(faceName.ToLowerInvariant(), out subst))
			{
				if ((realName = LookupFamilyName(subst)) != null)
					candidateFaces.Add(realName);
			}

			if (_fontSubstitutions.TryGetValue("", out subst)) // substitution for ""
			{
				if ((realName = LookupFamilyName(subst)) != null)
					candidateFaces.Add(realName);
			}

			foreach (var candidateFace in candidateFaces)
			{
				foreach (var candidateStyle in candidateStyles)
				{
					var candidateDesc = new FontDesc(candidateFace, candidateStyle);
					if (_fontNameMap.ContainsKey(candidateDesc))
					{
						return candidateDesc;
					}
				}
			}

			return FontDesc.Empty;
		}

		/// <summary>
		/// Returns the registered spelling of a name regardless of case, or null for a null or
		/// unknown name.
		/// </summary>
		private string LookupFamilyName(string fontName)
		{
			if (fontName != null)
			{
				var lowerName = fontName.ToLowerInvariant();
				string realName;
				if (_lowerCaseMap.TryGetValue(lowerName, out realName))
				{
					return realName;
				}
			}

			return null;
		}

		public override bool CanExtractGlyphs => true;

		public override void Dispose()
		{
			Tr.Info("FolderFontFactory: disposing");
			foreach (var fdata in _fonts.Values)
				fdata.Dispose();
			_fonts.Clear();
		}

		public void RegisterFont(FileInfo fontFile)
		{
			Tr.Info("RegisterFont: {0}", fontFile.FullName);

			// Missing files and files already in the list are skipped with a warning.
			if (_fontFiles.Contains(fontFile) || !fontFile.Exists)
			{
				Tr.Warning("RegisterFont: file already registered or not found");
				return;
			}

			// A collection file is read as a header with a tag, version, count and offset table.
			// Each contained face is registered with a pointer carrying its offset, so a count of
			// 2 reads two offsets and registers both faces.
			if (fontFile.Extension.Equals(".ttc", StringComparison.OrdinalIgnoreCase))
			{
				using (var stream = fontFile.Open(FileMode.Open, FileAccess.Read, FileShare.Read))
				{
					uint ttc2_magic = MotReader.ReadUlong(stream);
					if (ttc2_magic != 0x74746366u) // 'ttcf'
					{
						Tr.Error("Incorrect TTC file passed");
						return;
					}
					MotReader.ReadUlong(stream);
					int numFonts = MotReader.ReadInt(stream);
					int[] fontOffset = new int[numFonts];
					Tr.Verbose("TTC catalog contains {0} entries", numFonts);
					for (int i = 0; i < numFonts; i++)
					{
						fontOffset[i] = MotReader.ReadInt(stream);
					}
					for (int i = 0; i < numFonts; i++)
					{
						int offset = fontOffset[i];
						var reader = new FileTtfReader(stream, offset);
						ReadFontNames(reader, new FilePointer(fontFile, offset), null);
					}
				}
			}
			else
			{
				using (var reader = new FileTtfReader(fontFile))
				{
					ReadFontNames(reader, new FilePointer(fontFile), null);
				}
			}

			// The file is recorded only after its names are read, so a collection with a wrong tag
			// returns early and stays unrecorded.
			_fontFiles.Add(fontFile);

			Tr.Info("/RegisterFont: {0}", fontFile.FullName);
		}

		/// <summary>
		/// Registers the file as a single font under the alias instead of its own full names. It
		/// throws for a missing file and does not add the file to the registered list.
		/// </summary>
		public void RegisterFont(FileInfo fontFile, string fontNameAlias)
		{
			if (string.IsNullOrEmpty(fontNameAlias))
				throw new ArgumentException("Expected a value", nameof(fontNameAlias));

			Tr.Info("RegisterFont: {0}, alias: '{1}'", fontFile.FullName, fontNameAlias);

			if (!fontFile.Exists)
				throw new FileNotFoundException();

			using (var reader = new FileTtfReader(fontFile))
			{
				ReadFontNames(reader, new FilePointer(fontFile), new[] { fontNameAlias });
			}
		}

		public void RegisterFolder(DirectoryInfo directory, bool recurse)
		{
			Tr.Info("RegisterFolder {0}{1}", directory.FullName, (recurse ? " with subfolders" : ""));

			if (!directory.Exists)
			{
				Tr.Warning("RegisterFolder: directory not found");
				return;
			}

			// The catch covers both loops, so an error stops the rest of this folder but not
			// subfolders already handled, each of which has its own catch.
			try
			{
				if (recurse)
				{
					var subdirs = directory.GetDirectories();
					foreach (var info in subdirs)
					{
						RegisterFolder(info, true);
					}
				}
				var files = directory.GetFiles();
				foreach (var file in files)
				{
					var suffix = file.Extension.ToLowerInvariant();
					if (TtfFileSuffixes.Contains(suffix))
					{
						RegisterFont(file);
					}
				}
			}
			catch (Exception ex)
			{
				Tr.Error(ex.ToString());
			}
		}

		public void AddFontLinksFonts(string fontName, params string[] links)
		{
			// Links are filed under the lowercased face name, and links to unregistered families
			// are dropped.
			fontName = fontName.ToLowerInvariant();
			if (Tr.TraceInfo)
			{
				Tr.Info("AddFontLinksFonts {0}: {{{1}}}", fontName, string.Join(", ", links));
			}
			IList<string> fontLinks;
			if (!_fontLinks.TryGetValue(fontName, out fontLinks))
			{
				fontLinks = new List<string>();
				_fontLinks.Add(fontName, fontLinks);
			}
			// We can only test registered fonts for being font links
			IList<string> registeredFonts = new List<string>(GetRegisteredFamilies()).ConvertAll(ToLowerInvariant);

			foreach (var link in links)
			{
				var lcLink = link.ToLowerInvariant();
				if (registeredFonts.Contains(lcLink) && !fontLinks.Contains(lcLink))
				{
					fontLinks.Add(link);
				}
			}
		}

		private static string ToLowerInvariant(string arg)
		{
			return arg != null ? arg.ToLowerInvariant() : null;
		}

		public void SetFallbackFont(string fontName)
		{
			Tr.Info("SetFallbackFont to '{0}'", fontName);

			SubstituteFont(string.Empty, fontName);
		}

		/// <summary>
		/// Replaces any earlier substitution for the lowercased face. An empty or null target only
		/// removes it, so SubstituteFont("Arial", "") clears the entry for arial.
		/// </summary>
		public void SubstituteFont(string faceName, string subtituteTo)
		{
			if (faceName == null)
				throw new ArgumentNullException(nameof(faceName));

			Tr.Info("SubstituteFont '{0}' to: {1}", faceName, subtituteTo);

			faceName = faceName.ToLowerInvariant();
			if (_fontSubstitutions.ContainsKey(faceName))
			{
				_fontSubstitutions.Remove(faceName);
			}

			if (!string.IsNullOrEmpty(subtituteTo))
			{
				_fontSubstitutions.Add(faceName, subtituteTo);
			}
		}

		private IEnumerable<string> GetRegisteredFamilies()
		{
			var list = new List<string>();
			foreach (FontDesc desc in _fontNameMap.Keys)
			{
				if (!list.Contains(desc.FaceName))
				{
					list.Add(desc.FaceName);
				}
			}
			return list.AsReadOnly();
		}

		private void ReadFontNames(ITtfReader reader, FilePointer fontPointer, IEnumerable<string> nameOverride)
		{
			FontStyle style = 0;
			bool hasRegularStyle = false;
			string additionalStyle = "";
			// Regular, Bold, Italic and Bold Italic set the style flags. Any other subfamily
			// becomes an extra style word, but only when it comes from the Macintosh record with
			// language 0 or the Windows record for US English (1033).
			foreach (var piece in TtfDataImpl.GetFontInfo(reader, TtfDataImpl.FontStringId.SubfamilyName))
			{
				switch (piece.Value.ToLowerInvariant())
				{
					case "regular":
						hasRegularStyle = true;
						break;
					case "bold":
						style |= FontStyle.Bold;
						break;
					case "italic":
						style |= FontStyle.Italic;
						break;
					case "bold italic":
						style |= FontStyle.Bold | FontStyle.Italic;
						break;
					default:
						if (piece.LanguageId == 0 && piece.PlatformId == 1 ||
							piece.LanguageId == 1033 && piece.PlatformId == 3)
							additionalStyle = piece.Value;
						break;
				}
			}
			if (Tr.TraceVerbose)
			{
				Tr.Verbose($"RegisterFontNames: {(hasRegularStyle ? "regular" : "")}{(((int)style & 1) != 0 ? " bold" : "")}{(((int)style & 2) != 0 ? " italic" : "")}");
			}
			// Without an alias, the distinct full names are registered. An extra style word keeps
			// only the names ending in it: subfamily Light picks Foo Light and registers it as
			// Regular style. If no name ends that way, all names are used.
			var toRegister = nameOverride;
			if (toRegister == null)
			{
				var names = new List<string>();
				foreach (var piece in TtfDataImpl.GetFontInfo(reader, TtfDataImpl.FontStringId.FullName))
				{
					var fname = piece.Value;
					if (!names.Contains(fname))
					{
						names.Add(fname);
					}
				}
				if (additionalStyle != "")
				{
					toRegister = names.Where(f => f.EndsWith(additionalStyle, StringComparison.InvariantCultureIgnoreCase));
				}
				if (toRegister == null || !toRegister.Any())
					toRegister = names;
			}
			foreach (var fontName in toRegister)
			{
				var desc = new FontDesc(fontName, style, false);
				// The first file registered for a face-and-style pair keeps it, and later files
				// for the same pair are ignored.
				if (!_fontNameMap.ContainsKey(desc))
				{
					Tr.Info("RegisterFontNames: {0}", fontName);
					_fontNameMap.Add(desc, fontPointer);
					if (!_lowerCaseMap.ContainsKey(fontName.ToLowerInvariant()))
					{
						_lowerCaseMap.Add(fontName.ToLowerInvariant(), fontName);
					}
				}
			}
		}

		private FilePointer LookupFont(FontDesc desc)
		{
			FilePointer res;
			return _fontNameMap.TryGetValue(desc, out res)
				? res
				: FilePointer.Empty;
		}

		/// <summary>
		/// Returns the factory's own collections rather than copies, so changes made through it
		/// reach the factory.
		/// </summary>
		internal Internals Guts => new Internals(this);

		internal sealed class Internals
		{
			private readonly FolderFontFactory _factory;

			public Internals(FolderFontFactory factory)
			{
				_factory = factory;
			}

			public IList<FileInfo> FontFiles => _factory._fontFiles;

			public Dictionary<FontDesc, FilePointer> FontNameMap => _factory._fontNameMap;

			public Dictionary<FilePointer, FileFontDataAdapter> Fonts => _factory._fonts;

			public FilePointer LookupFont(string name, FontStyle style)
			{
				return _factory.LookupFont(new FontDesc(name, style));
			}
		}
		#endregion
	}
}
