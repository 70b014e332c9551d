/*
 * Wraps a fixed list of fonts with lookups by full name, family name, typographic family name,
 * file name and path. It also keeps three mutable side lists: fallback fonts, fallback family
 * names and EUDC fonts. The side lists are read and changed under the ReaderWriterLockSlim, while
 * family-name lookups fill familyCache under a Monitor lock taken on that same object.
 * ChooseFallbackFont and ChooseFallbackFontForCodePoints join these parts: they scan the fallback
 * fonts, resolve each fallback family through FindFamilyName, and keep the candidate with the
 * smallest ComputeFontDistance from the base font.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Threading;
using GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Text
{
	internal class SystemFontCollection : ReadOnlyCollection<Font>, IFontCollection, IList<Font>, ICollection<Font>, IEnumerable<Font>, IEnumerable
	{
		private readonly ReaderWriterLockSlim syncLock;
		/// <summary>
		/// Maps a requested family name to the fonts MatchFontFamilyName accepted for it. Entries
		/// are added on first lookup, the code here never removes them, and keys use the default
		/// case-sensitive comparer, so "Arial" and "arial" are cached separately.
		/// </summary>
		private readonly Dictionary<string, Font[]> familyCache;

		/// <summary>
		/// Created on first append and null until then; readers treat null as having no fonts.
		/// </summary>
		private List<Font> fallbackFonts;

		/// <summary>
		/// The list passed to the constructor is stored, not copied, so appends and removals here
		/// change the caller's list too.
		/// </summary>
		private readonly List<string> fallbackFontFamilies;

		private List<Font> eudcFonts;

		/// <summary>
		/// Static, so one value is shared by every instance.
		/// </summary>
		private static bool noSystemFonts;

		private Font defaultFont;

		internal SystemFontCollection(IList<Font> fonts, List<string> fallbackFamilies)
			: base(fonts)
		{
			// NoRecursion makes a thread that re-enters this lock throw; FindFamilyName uses the
			// Monitor on this object instead of entering it.
			syncLock = new ReaderWriterLockSlim(LockRecursionPolicy.NoRecursion);
			fallbackFontFamilies = fallbackFamilies;
			familyCache = new Dictionary<string, Font[]>();
		}

		public static bool NoSystemFonts
		{
			get
			{
				return noSystemFonts;
			}
			set
			{
				noSystemFonts = value;
			}
		}

		public Font DefaultFont
		{
			get
			{
				return defaultFont;
			}
			set
			{
				defaultFont = value;
			}
		}

		public Font[] GetFallbackFonts()
		{
			syncLock.EnterReadLock();
			try
			{
				// Returns a copy, so callers can enumerate it while other threads change the list.
				return fallbackFonts?.ToArray() ?? FontCollection.fly;
			}
			finally
			{
				syncLock.ExitReadLock();
			}
		}

		public void AppendFallbackFonts(params Font[] fonts)
		{
			if (fonts == null)
			{
				return;
			}
			int num = fonts.Length;
			if (num == 0)
			{
				return;
			}
			syncLock.EnterWriteLock();
			try
			{
				List<Font> list = fallbackFonts;
				if (list == null)
				{
					list = (fallbackFonts = new List<Font>());
				}
				// Duplicates are found by reference, and the count is re-read for each item, so
				// repeats inside one call are also dropped: appending [A, A, B] to [A] leaves [A,
				// B]. Null entries are skipped.
				for (int i = 0; i < num; i++)
				{
					Font font = fonts[i];
					if (font == null)
					{
						continue;
					}
					int num2 = list.Count;
					bool flag = false;
					for (int j = 0; j < num2; j++)
					{
						if (object.ReferenceEquals(list[j], font))
						{
							flag = true;
							break;
						}
					}
					if (!flag)
					{
						list.Add(font);
					}
				}
			}
			finally
			{
				syncLock.ExitWriteLock();
			}
		}

		public void RemoveFallbackFonts(params Font[] fonts)
		{
			if (fonts == null)
			{
				return;
			}
			int num = fonts.Length;
			if (num == 0)
			{
				return;
			}
			syncLock.EnterWriteLock();
			try
			{
				List<Font> list = fallbackFonts;
				if (list == null)
				{
					return;
				}
				// Walks backward so RemoveAt does not shift an unvisited item into the current
				// index; every copy of a listed font is removed.
				for (int num2 = list.Count - 1; num2 >= 0; num2--)
				{
					Font font = list[num2];
					for (int i = 0; i < num; i++)
					{
						if (object.ReferenceEquals(fonts[i], font))
						{
							list.RemoveAt(num2);
							break;
						}
					}
				}
			}
			finally
			{
				syncLock.ExitWriteLock();
			}
		}

		public void ClearFallbackFonts()
		{
			syncLock.EnterWriteLock();
			try
			{
				// Empties the list but keeps it allocated, so later reads return an empty copy
				// rather than FontCollection.fly.
				List<Font> list = fallbackFonts;
				if (list != null)
				{
					list.Clear();
				}
			}
			finally
			{
				syncLock.ExitWriteLock();
			}
		}

		public string[] GetFallbackFontFamilies()
		{
			syncLock.EnterReadLock();
			try
			{
				// A copy, so later changes to the list do not show in it.
				return fallbackFontFamilies.ToArray();
			}
			finally
			{
				syncLock.ExitReadLock();
			}
		}

		public void AppendFallbackFontFamilies(params string[] fontFamilyNames)
		{
			if (fontFamilyNames == null)
			{
				return;
			}
			int num = fontFamilyNames.Length;
			if (num == 0)
			{
				return;
			}
			syncLock.EnterWriteLock();
			try
			{
				List<string> list = fallbackFontFamilies;
				for (int i = 0; i < num; i++)
				{
					string text = fontFamilyNames[i];
					if (string.IsNullOrEmpty(text))
					{
						continue;
					}
					// Names compare ordinally ignoring case, so after "Arial" a later "ARIAL" is
					// not added; null and empty names are skipped.
					int num2 = list.Count;
					bool flag = false;
					for (int j = 0; j < num2; j++)
					{
						if (string.Compare(list[j], text, StringComparison.OrdinalIgnoreCase) == 0)
						{
							flag = true;
							break;
						}
					}
					if (!flag)
					{
						list.Add(text);
					}
				}
			}
			finally
			{
				syncLock.ExitWriteLock();
			}
		}

		public void RemoveFallbackFontFamilies(params string[] fontFamilyNames)
		{
			if (fontFamilyNames == null)
			{
				return;
			}
			int num = fontFamilyNames.Length;
			if (num == 0)
			{
				return;
			}
			syncLock.EnterWriteLock();
			try
			{
				List<string> list = fallbackFontFamilies;
				// Backward walk for RemoveAt; matching ignores case, so removing "arial" also
				// drops "Arial".
				for (int num2 = list.Count - 1; num2 >= 0; num2--)
				{
					string text = list[num2];
					for (int i = 0; i < num; i++)
					{
						if (string.Compare(fontFamilyNames[i], text, StringComparison.OrdinalIgnoreCase) == 0)
						{
							list.RemoveAt(num2);
							break;
						}
					}
				}
			}
			finally
			{
				syncLock.ExitWriteLock();
			}
		}

		public void ClearFallbackFontFamilies()
		{
			syncLock.EnterWriteLock();
			try
			{
				fallbackFontFamilies.Clear();
			}
			finally
			{
				syncLock.ExitWriteLock();
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public Font[] GetEudcFonts()
		{
			syncLock.EnterReadLock();
			try
			{
				// Same copy-or-FontCollection.fly read as GetFallbackFonts.
				return eudcFonts?.ToArray() ?? FontCollection.fly;
			}
			finally
			{
				syncLock.ExitReadLock();
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void AppendEudcFonts(params Font[] fonts)
		{
			if (fonts == null)
			{
				return;
			}
			int num = fonts.Length;
			if (num == 0)
			{
				return;
			}
			syncLock.EnterWriteLock();
			try
			{
				// Same lazy creation and reference-based duplicate check as AppendFallbackFonts.
				List<Font> list = eudcFonts;
				if (list == null)
				{
					list = (eudcFonts = new List<Font>());
				}
				for (int i = 0; i < num; i++)
				{
					Font font = fonts[i];
					if (font == null)
					{
						continue;
					}
					int num2 = list.Count;
					bool flag = false;
					for (int j = 0; j < num2; j++)
					{
						if (object.ReferenceEquals(list[j], font))
						{
							flag = true;
							break;
						}
					}
					if (!flag)
					{
						list.Add(font);
					}
				}
			}
			finally
			{
				syncLock.ExitWriteLock();
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void RemoveEudcFonts(params Font[] fonts)
		{
			if (fonts == null)
			{
				return;
			}
			int num = fonts.Length;
			if (num == 0)
			{
				return;
			}
			syncLock.EnterWriteLock();
			try
			{
				List<Font> list = eudcFonts;
				if (list == null)
				{
					return;
				}
				// Same backward removal by reference as RemoveFallbackFonts.
				for (int num2 = list.Count - 1; num2 >= 0; num2--)
				{
					Font font = list[num2];
					for (int i = 0; i < num; i++)
					{
						if (object.ReferenceEquals(fonts[i], font))
						{
							list.RemoveAt(num2);
							break;
						}
					}
				}
			}
			finally
			{
				syncLock.ExitWriteLock();
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ClearEudcFonts()
		{
			syncLock.EnterWriteLock();
			try
			{
				List<Font> list = eudcFonts;
				if (list != null)
				{
					list.Clear();
				}
			}
			finally
			{
				syncLock.ExitWriteLock();
			}
		}

		/// <summary>
		/// Two passes: first the primary FullFontName ignoring case, then localized full names
		/// compared exactly. A primary-name match on any font therefore beats a localized match on
		/// an earlier font. The main list is read without any lock.
		/// </summary>
		public Font FindFullName(string fullFontName)
		{
			if (!string.IsNullOrEmpty(fullFontName))
			{
				// The cast requires the list given to the constructor to be a List<Font>; any
				// other IList<Font> makes it throw InvalidCastException.
				List<Font> list = (List<Font>)base.Items;
				int count = list.Count;
				for (int i = 0; i < count; i++)
				{
					Font font = list[i];
					if (string.Compare(font.FullFontName, fullFontName, StringComparison.OrdinalIgnoreCase) == 0)
					{
						return font;
					}
				}
				for (int j = 0; j < count; j++)
				{
					Font font2 = list[j];
					Font.LocalFamilyName[] localFullFontNames = font2.LocalFullFontNames;
					for (int k = 0; k < localFullFontNames.Length; k++)
					{
						if (localFullFontNames[k].Name == fullFontName)
						{
							return font2;
						}
					}
				}
			}
			return null;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public Font FindFullName(string fullFontName, string fontFileName)
		{
			// Both names must be non-empty, and a font counts only if its name and MatchesFileName
			// both match, with file names compared under the current UI culture.
			if (!string.IsNullOrEmpty(fullFontName) && !string.IsNullOrEmpty(fontFileName))
			{
				List<Font> list = (List<Font>)base.Items;
				int count = list.Count;
				CompareInfo compareInfo = CultureInfo.CurrentUICulture.CompareInfo;
				for (int i = 0; i < count; i++)
				{
					Font font = list[i];
					if (string.Compare(font.FullFontName, fullFontName, StringComparison.OrdinalIgnoreCase) == 0 && font.MatchesFileName(fontFileName, compareInfo))
					{
						return font;
					}
				}
				for (int j = 0; j < count; j++)
				{
					Font font2 = list[j];
					Font.LocalFamilyName[] localFullFontNames = font2.LocalFullFontNames;
					foreach (Font.LocalFamilyName localFamilyName in localFullFontNames)
					{
						if (localFamilyName.Name == fullFontName && font2.MatchesFileName(fontFileName, compareInfo))
						{
							return font2;
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Picks one face of a family for the requested bold and italic flags. A face whose style
		/// bits equal the request is returned at once; otherwise the first face seen in each other
		/// style is kept, and a fixed preference order chooses among them.
		/// </summary>
		public Font FindFamilyName(string fontFamilyName, bool bold = false, bool italic = false)
		{
			if (string.IsNullOrEmpty(fontFamilyName))
			{
				return null;
			}
			Font[] value;
			// Only the cache access is under the Monitor; the array is read after release, and the
			// code here never changes a cached array.
			lock (syncLock)
			{
				if (!familyCache.TryGetValue(fontFamilyName, out value))
				{
					List<Font> list = (List<Font>)base.Items;
					List<Font> list2 = null;
					for (int i = 0; i < list.Count; i++)
					{
						Font font = list[i];
						if (font.MatchFontFamilyName(fontFamilyName))
						{
							if (list2 == null)
							{
								list2 = new List<Font>();
							}
							list2.Add(font);
						}
					}
					// An unmatched name is cached too, so repeated misses skip the scan.
					value = list2?.ToArray() ?? FontCollection.fly;
					familyCache.Add(fontFamilyName, value);
				}
			}
			if (value.Length == 0)
			{
				return null;
			}
			FontFlags fontFlags = FontFlags.None;
			if (bold)
			{
				fontFlags |= FontFlags.Bold;
			}
			if (italic)
			{
				fontFlags |= FontFlags.Italic;
			}
			Font font2 = null;
			Font font3 = null;
			Font font4 = null;
			Font font5 = null;
			bool flag = false;
			// The first pass looks only at fonts whose FontFamilyName equals the request ignoring
			// case; flag records that such a font filled a style slot.
			for (int j = 0; j < value.Length; j++)
			{
				Font font6 = value[j];
				if (string.Compare(font6.FontFamilyName, fontFamilyName, StringComparison.OrdinalIgnoreCase) != 0)
				{
					continue;
				}
				// Masks all flags but bold and italic, so other bits in Flags do not block an
				// exact style match.
				FontFlags fontFlags2 = font6.Flags & FontFlags.BoldItalic;
				if (fontFlags2 == fontFlags)
				{
					return font6;
				}
				switch (fontFlags2)
				{
				case FontFlags.None:
					if (font2 == null)
					{
						font2 = font6;
						flag = true;
					}
					continue;
				case FontFlags.Bold:
					if (font3 == null)
					{
						font3 = font6;
						flag = true;
					}
					continue;
				case FontFlags.Italic:
					if (font4 == null)
					{
						font4 = font6;
						flag = true;
					}
					continue;
				case FontFlags.BoldItalic:
					break;
				default:
					continue;
				}
				if (font5 == null)
				{
					font5 = font6;
					flag = true;
				}
			}
			// When no font carried the exact family name, the second pass applies the same rules
			// to every font MatchFontFamilyName accepted.
			if (!flag)
			{
				for (int k = 0; k < value.Length; k++)
				{
					Font font7 = value[k];
					FontFlags fontFlags3 = font7.Flags & FontFlags.BoldItalic;
					if (fontFlags3 == fontFlags)
					{
						return font7;
					}
					switch (fontFlags3)
					{
					case FontFlags.None:
						if (font2 == null)
						{
							font2 = font7;
						}
						continue;
					case FontFlags.Bold:
						if (font3 == null)
						{
							font3 = font7;
						}
						continue;
					case FontFlags.Italic:
						if (font4 == null)
						{
							font4 = font7;
						}
						continue;
					case FontFlags.BoldItalic:
						break;
					default:
						continue;
					}
					if (font5 == null)
					{
						font5 = font7;
					}
				}
			}
			// An exact style match has already returned, so the requested style's slot is empty
			// here. A bold italic request falls back to bold, then italic, then regular; for
			// example, a family with only Regular and Bold yields Bold.
			if (bold && italic)
			{
				return font3 ?? font4 ?? font2;
			}
			// Bold alone prefers regular, then bold italic, then italic; italic alone prefers
			// regular, then bold italic, then bold.
			if (bold)
			{
				return font2 ?? font5 ?? font4;
			}
			if (italic)
			{
				return font2 ?? font5 ?? font3;
			}
			// With no style requested the order is regular, italic, bold, then bold italic.
			return font2 ?? font4 ?? font3 ?? font5;
		}

		/// <summary>
		/// Tries the names in order with one shared set of style slots. An exact style match under
		/// any name returns at once; otherwise each slot holds the first face found across all
		/// names. The whole search runs inside the Monitor.
		/// </summary>
		public Font FindFamilyName(string[] fontFamilyNames, bool bold = false, bool italic = false)
		{
			if (fontFamilyNames == null || fontFamilyNames.Length == 0)
			{
				return null;
			}
			FontFlags fontFlags = FontFlags.None;
			if (bold)
			{
				fontFlags |= FontFlags.Bold;
			}
			if (italic)
			{
				fontFlags |= FontFlags.Italic;
			}
			Font font = null;
			Font font2 = null;
			Font font3 = null;
			Font font4 = null;
			bool flag = false;
			lock (syncLock)
			{
				List<Font> list = (List<Font>)base.Items;
				List<Font> list2 = null;
				int count = list.Count;
				for (int i = 0; i < fontFamilyNames.Length; i++)
				{
					string text = fontFamilyNames[i];
					if (string.IsNullOrEmpty(text))
					{
						continue;
					}
					if (!familyCache.TryGetValue(text, out var value))
					{
						for (int j = 0; j < count; j++)
						{
							Font font5 = list[j];
							if (font5.MatchFontFamilyName(text))
							{
								if (list2 == null)
								{
									list2 = new List<Font>();
								}
								list2.Add(font5);
							}
						}
						if (list2 == null || list2.Count == 0)
						{
							value = FontCollection.fly;
						}
						else
						{
							value = list2.ToArray();
							// list2 is reused for the next name, so it is cleared after its
							// contents are copied.
							list2.Clear();
						}
						familyCache.Add(text, value);
					}
					for (int k = 0; k < value.Length; k++)
					{
						Font font6 = value[k];
						if (string.Compare(font6.FontFamilyName, text, StringComparison.OrdinalIgnoreCase) != 0)
						{
							continue;
						}
						FontFlags fontFlags2 = font6.Flags & FontFlags.BoldItalic;
						if (fontFlags2 == fontFlags)
						{
							return font6;
						}
						switch (fontFlags2)
						{
						case FontFlags.None:
							if (font == null)
							{
								font = font6;
								flag = true;
							}
							continue;
						case FontFlags.Bold:
							if (font2 == null)
							{
								font2 = font6;
								flag = true;
							}
							continue;
						case FontFlags.Italic:
							if (font3 == null)
							{
								font3 = font6;
								flag = true;
							}
							continue;
						case FontFlags.BoldItalic:
							break;
						default:
							continue;
						}
						if (font4 == null)
						{
							font4 = font6;
							flag = true;
						}
					}
				}
				// The second pass runs only if no name had a font with that exact family name. It
				// can index familyCache directly because the first loop added an entry for every
				// non-empty name.
				if (!flag)
				{
					for (int l = 0; l < fontFamilyNames.Length; l++)
					{
						string text2 = fontFamilyNames[l];
						if (string.IsNullOrEmpty(text2))
						{
							continue;
						}
						Font[] array = familyCache[text2];
						foreach (Font font7 in array)
						{
							FontFlags fontFlags3 = font7.Flags & FontFlags.BoldItalic;
							if (fontFlags3 == fontFlags)
							{
								return font7;
							}
							switch (fontFlags3)
							{
							case FontFlags.None:
								if (font == null)
								{
									font = font7;
									flag = true;
								}
								continue;
							case FontFlags.Bold:
								if (font2 == null)
								{
									font2 = font7;
									flag = true;
								}
								continue;
							case FontFlags.Italic:
								if (font3 == null)
								{
									font3 = font7;
									flag = true;
								}
								continue;
							case FontFlags.BoldItalic:
								break;
							default:
								continue;
							}
							if (font4 == null)
							{
								font4 = font7;
								flag = true;
							}
						}
					}
					// No candidate under any name gives null.
					if (!flag)
					{
						return null;
					}
				}
			}
			// Same preference order as the single-name overload.
			if (bold && italic)
			{
				return font2 ?? font3 ?? font;
			}
			if (bold)
			{
				return font ?? font4 ?? font3;
			}
			if (italic)
			{
				return font ?? font4 ?? font2;
			}
			return font ?? font3 ?? font2 ?? font4;
		}

		/// <summary>
		/// Returns the first font in list order that MatchesFileName accepts under the current UI
		/// culture.
		/// </summary>
		public Font FindFileName(string fontFileName)
		{
			if (!string.IsNullOrEmpty(fontFileName))
			{
				List<Font> list = (List<Font>)base.Items;
				int count = list.Count;
				CompareInfo compareInfo = CultureInfo.CurrentUICulture.CompareInfo;
				for (int i = 0; i < count; i++)
				{
					Font font = list[i];
					if (font.MatchesFileName(fontFileName, compareInfo))
					{
						return font;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Paths compare with the current UI culture ignoring case, not ordinally.
		/// </summary>
		public Font FindFontPath(string fontPath)
		{
			if (!string.IsNullOrEmpty(fontPath))
			{
				List<Font> list = (List<Font>)base.Items;
				int count = list.Count;
				CompareInfo compareInfo = CultureInfo.CurrentUICulture.CompareInfo;
				for (int i = 0; i < count; i++)
				{
					Font font = list[i];
					if (compareInfo.Compare(font.FontPath, fontPath, CompareOptions.IgnoreCase) == 0)
					{
						return font;
					}
				}
			}
			return null;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public Font FindEudcByFontPath(string eudcFontPath)
		{
			// Searches only the EUDC fonts, under the read lock because that list can change.
			if (!string.IsNullOrEmpty(eudcFontPath))
			{
				CompareInfo compareInfo = CultureInfo.CurrentUICulture.CompareInfo;
				syncLock.EnterReadLock();
				try
				{
					List<Font> list = eudcFonts;
					if (list != null)
					{
						int count = list.Count;
						for (int i = 0; i < count; i++)
						{
							Font font = list[i];
							if (compareInfo.Compare(font.FontPath, eudcFontPath, CompareOptions.IgnoreCase) == 0)
							{
								return font;
							}
						}
					}
				}
				finally
				{
					syncLock.ExitReadLock();
				}
			}
			return null;
		}

		public List<Font> SelectByFullName(string fullFontName)
		{
			List<Font> list = new List<Font>();
			SelectByFullName(fullFontName, list);
			return list;
		}

		/// <summary>
		/// Clears res first, so a null or empty name leaves the caller's list empty. Each font is
		/// added at most once, in collection order, on a primary or exact localized full-name
		/// match.
		/// </summary>
		public void SelectByFullName(string fullFontName, List<Font> res)
		{
			res.Clear();
			if (!string.IsNullOrEmpty(fullFontName))
			{
				List<Font> list = (List<Font>)base.Items;
				int count = list.Count;
				for (int i = 0; i < count; i++)
				{
					Font font = list[i];
					if (string.Compare(font.FullFontName, fullFontName, StringComparison.OrdinalIgnoreCase) == 0)
					{
						res.Add(font);
						continue;
					}
					Font.LocalFamilyName[] localFullFontNames = font.LocalFullFontNames;
					for (int j = 0; j < localFullFontNames.Length; j++)
					{
						if (localFullFontNames[j].Name == fullFontName)
						{
							res.Add(font);
							break;
						}
					}
				}
			}
		}

		public List<Font> SelectByFamilyName(string fontFamilyName)
		{
			List<Font> list = new List<Font>();
			SelectByFamilyName(fontFamilyName, list);
			return list;
		}

		public void SelectByFamilyName(string fontFamilyName, List<Font> res)
		{
			res.Clear();
			if (!string.IsNullOrEmpty(fontFamilyName))
			{
				lock (syncLock)
				{
					// A cache miss fills res while building the entry; a hit copies the cached
					// array, so both give the fonts in collection order.
					if (!familyCache.TryGetValue(fontFamilyName, out var value))
					{
						List<Font> list = (List<Font>)base.Items;
						List<Font> list2 = null;
						for (int i = 0; i < list.Count; i++)
						{
							Font font = list[i];
							if (font.MatchFontFamilyName(fontFamilyName))
							{
								if (list2 == null)
								{
									list2 = new List<Font>();
								}
								list2.Add(font);
								res.Add(font);
							}
						}
						value = list2?.ToArray() ?? FontCollection.fly;
						familyCache.Add(fontFamilyName, value);
					}
					else
					{
						res.AddRange(value);
					}
				}
			}
		}

		public List<Font> SelectByTypographicFamilyName(string typographicFamilyName)
		{
			List<Font> list = new List<Font>();
			SelectByTypographicFamilyName(typographicFamilyName, list);
			return list;
		}

		/// <summary>
		/// Unlike family names, typographic family lookups are not cached and scan the whole list
		/// on each call without a lock.
		/// </summary>
		public void SelectByTypographicFamilyName(string typographicFamilyName, List<Font> res)
		{
			res.Clear();
			if (!string.IsNullOrEmpty(typographicFamilyName))
			{
				List<Font> list = (List<Font>)base.Items;
				int count = list.Count;
				for (int i = 0; i < count; i++)
				{
					Font font = list[i];
					if (string.Compare(font.TypographicFamilyName, typographicFamilyName, StringComparison.OrdinalIgnoreCase) == 0)
					{
						res.Add(font);
						continue;
					}
					Font.LocalFamilyName[] localTypographicFamilyNames = font.LocalTypographicFamilyNames;
					for (int j = 0; j < localTypographicFamilyNames.Length; j++)
					{
						if (localTypographicFamilyNames[j].Name == typographicFamilyName)
						{
							res.Add(font);
							break;
						}
					}
				}
			}
		}

		public List<Font> SelectByFileName(string fontFileName)
		{
			List<Font> list = new List<Font>();
			SelectByFileName(fontFileName, list);
			return list;
		}

		public void SelectByFileName(string fontFileName, List<Font> res)
		{
			res.Clear();
			if (!string.IsNullOrEmpty(fontFileName))
			{
				List<Font> list = (List<Font>)base.Items;
				int count = list.Count;
				CompareInfo compareInfo = CultureInfo.CurrentUICulture.CompareInfo;
				for (int i = 0; i < count; i++)
				{
					Font font = list[i];
					if (font.MatchesFileName(fontFileName, compareInfo))
					{
						res.Add(font);
					}
				}
			}
		}

		public List<Font> SelectByFontPath(string fontPath)
		{
			List<Font> list = new List<Font>();
			SelectByFontPath(fontPath, list);
			return list;
		}

		public void SelectByFontPath(string fontPath, List<Font> res)
		{
			res.Clear();
			if (!string.IsNullOrEmpty(fontPath))
			{
				List<Font> list = (List<Font>)base.Items;
				int count = list.Count;
				CompareInfo compareInfo = CultureInfo.CurrentUICulture.CompareInfo;
				for (int i = 0; i < count; i++)
				{
					Font font = list[i];
					if (compareInfo.Compare(font.FontPath, fontPath, CompareOptions.IgnoreCase) == 0)
					{
						res.Add(font);
					}
				}
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public List<Font> SelectEudcByFontPath(string eudcFontPath)
		{
			List<Font> list = new List<Font>();
			SelectEudcByFontPath(eudcFontPath, list);
			return list;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void SelectEudcByFontPath(string eudcFontPath, List<Font> res)
		{
			// Same match rules as FindEudcByFontPath, but collects every match.
			res.Clear();
			if (!string.IsNullOrEmpty(eudcFontPath))
			{
				CompareInfo compareInfo = CultureInfo.CurrentUICulture.CompareInfo;
				syncLock.EnterReadLock();
				try
				{
					List<Font> list = eudcFonts;
					if (list != null)
					{
						int count = list.Count;
						for (int i = 0; i < count; i++)
						{
							Font font = list[i];
							if (compareInfo.Compare(font.FontPath, eudcFontPath, CompareOptions.IgnoreCase) == 0)
							{
								res.Add(font);
							}
						}
					}
				}
				finally
				{
					syncLock.ExitReadLock();
				}
			}
		}

		/// <summary>
		/// Scans the fallback fonts and then each fallback family resolved through FindFamilyName,
		/// keeping the candidate with the smallest distance. It returns null when none fits.
		/// </summary>
		public Font ChooseFallbackFont(int codePoint, Font baseFont, bool bold, bool italic, bool vertical = false, bool embeddable = false, bool allowEudc = false)
		{
			Font result = null;
			syncLock.EnterReadLock();
			try
			{
				List<Font> list = fallbackFonts;
				// Starts at int.MaxValue so the first candidate always wins. The strict less-than
				// keeps the earlier candidate on ties, so a fallback font beats a family at equal
				// distance; distances 5, 5, 2 pick the third.
				int num = int.MaxValue;
				if (list != null)
				{
					for (int i = 0; i < list.Count; i++)
					{
						Font font = list[i];
						Font font2 = null;
						// A font qualifies if it has the code point and either may be embedded or
						// embedding is not required. Otherwise, when allowEudc is set, the font
						// its EUDC link picks for the code point stands in.
						if ((font.CanEmbed || !embeddable) && font.ContainsCodePoint(codePoint))
						{
							font2 = font;
						}
						else if (allowEudc)
						{
							FontLink fontLink = font.ChooseEudcFontLink(codePoint, embeddable);
							if (fontLink != null)
							{
								font2 = fontLink.Font;
							}
						}
						if (font2 != null)
						{
							int num2 = CoreUtilities.ComputeFontDistance(baseFont, font2, bold, italic, vertical, false);
							if (num2 < num)
							{
								result = font2;
								num = num2;
							}
						}
					}
				}
				List<string> list2 = fallbackFontFamilies;
				for (int j = 0; j < list2.Count; j++)
				{
					// FindFamilyName takes only the Monitor, not this reader-writer lock, so
					// calling it under the read lock does not trip the NoRecursion policy.
					Font font3 = FindFamilyName(list2[j], bold, italic);
					if (font3 == null)
					{
						continue;
					}
					Font font4 = null;
					if ((font3.CanEmbed || !embeddable) && font3.ContainsCodePoint(codePoint))
					{
						font4 = font3;
					}
					else if (allowEudc)
					{
						FontLink fontLink2 = font3.ChooseEudcFontLink(codePoint, embeddable);
						if (fontLink2 != null)
						{
							font4 = fontLink2.Font;
						}
					}
					if (font4 != null)
					{
						int num3 = CoreUtilities.ComputeFontDistance(baseFont, font4, bold, italic, vertical, false);
						if (num3 < num)
						{
							result = font4;
							num = num3;
						}
					}
				}
			}
			finally
			{
				syncLock.ExitReadLock();
			}
			return result;
		}

		/// <summary>
		/// Like ChooseFallbackFont, but a candidate must contain every code point from start to end
		/// inclusive, and no EUDC links are tried.
		/// </summary>
		internal Font ChooseFallbackFontForCodePoints(int[] codePoints, int start, int end, Font baseFont, bool bold, bool italic, bool vertical = false, bool embeddable = false)
		{
			Font result = null;
			syncLock.EnterReadLock();
			try
			{
				List<Font> list = fallbackFonts;
				int num = int.MaxValue;
				if (list != null)
				{
					for (int i = 0; i < list.Count; i++)
					{
						Font font = list[i];
						Font font2 = null;
						if (!font.CanEmbed && embeddable)
						{
							continue;
						}
						// Checks from end down to start; one missing code point nulls the font and
						// ends the check. For example, start 2 and end 4 check indexes 4, 3, 2.
						for (int num2 = end; num2 >= start; num2--)
						{
							if (!font.ContainsCodePoint(codePoints[num2]))
							{
								font = null;
								break;
							}
						}
						font2 = font;
						if (font2 != null)
						{
							int num3 = CoreUtilities.ComputeFontDistance(baseFont, font2, bold, italic, vertical, true);
							if (num3 < num)
							{
								result = font2;
								num = num3;
							}
						}
					}
				}
				List<string> list2 = fallbackFontFamilies;
				for (int j = 0; j < list2.Count; j++)
				{
					// Family candidates pass the same embedding and coverage checks and the same
					// tie rule as the fallback fonts above.
					Font font3 = FindFamilyName(list2[j], bold, italic);
					if (font3 == null)
					{
						continue;
					}
					Font font4 = null;
					if (!font3.CanEmbed && embeddable)
					{
						continue;
					}
					for (int num4 = end; num4 >= start; num4--)
					{
						if (!font3.ContainsCodePoint(codePoints[num4]))
						{
							font3 = null;
							break;
						}
					}
					font4 = font3;
					if (font4 != null)
					{
						int num5 = CoreUtilities.ComputeFontDistance(baseFont, font4, bold, italic, vertical, true);
						if (num5 < num)
						{
							result = font4;
							num = num5;
						}
					}
				}
			}
			finally
			{
				syncLock.ExitReadLock();
			}
			return result;
		}
	}
}
