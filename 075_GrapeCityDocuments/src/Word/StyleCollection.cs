/*
 * Holds a document's styles, keyed by style id key, and splits them into a visible set and a
 * hidden set for linked character styles. Visible keys are mirrored in a sorted set, so
 * enumeration runs in key order; hidden styles are reached only through internal lookups and
 * EnumerateStyles. Styles are created by CreateStyle, which also gives list styles their list
 * template, then placed by AddToCollections or Register. A separate pass, ResolveLinks, drops
 * base, link and next-style keys that point to missing or wrongly typed styles. The collection
 * also serves as the lowest formatting layer: defaults are stored in its own direct-formatting
 * dictionary.
 */
using GrapeCity.Documents.Drawing;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
	/// <summary>
	/// Specifies a collection of <see cref="T:GrapeCity.Documents.Word.Style" /> objects.
	/// </summary>
	public class StyleCollection : IReadOnlyList<Style>, IReadOnlyCollection<Style>, IEnumerable<Style>, IEnumerable, IFormattingChain, IFormattingSource2
	{
		/// <summary>
		/// Builds two static tables from attributes on each BuiltInStyleId member: every binding
		/// name and alias mapped to its id, and each id mapped to a display name. A lookup key
		/// attribute gives the display name when present; otherwise the binding name is
		/// title-cased. Two members with the same name or alias would make Dictionary.Add throw, so
		/// type initialization would fail.
		/// </summary>
		static StyleCollection()
		{
			StyleCollection.builtInIds = new Dictionary<string, BuiltInStyleId>();
			StyleCollection.displayNames = new Dictionary<BuiltInStyleId, string>();
			TypeInfo typeInfo = typeof(BuiltInStyleId).GetTypeInfo();
			foreach (BuiltInStyleId id in Enum.GetValues(typeof(BuiltInStyleId)))
			{
				MemberInfo member = typeInfo.GetMember(id.ToString()).First<MemberInfo>();
				BindingAttribute binding = member.GetCustomAttribute<BindingAttribute>();
				StyleCollection.builtInIds.Add(binding.Name, id);
				if (binding.Alias != null)
				{
					StyleCollection.builtInIds.Add(binding.Alias, id);
				}
				LookupKeyAttribute lookupKey = member.GetCustomAttribute<LookupKeyAttribute>();
				if (lookupKey != null)
				{
					StyleCollection.displayNames.Add(id, lookupKey.Key);
				}
				else
				{
					// For example, a binding name "light list accent 1" is title-cased to "Light
					// List Accent 1" and then becomes "Light List - Accent 1".
					StyleCollection.displayNames.Add(id, StyleCollection.ToDisplayName(binding.Name));
				}
			}
		}

		/// <summary>
		/// Starts empty. The hide flag is read from the owning top-level document, and it decides
		/// whether AddToCollections puts linked character styles into the hidden dictionary.
		/// </summary>
		internal StyleCollection(DocumentBase document)
		{
			this.Document = document;
			this.styleKeys = new SortedSet<string>();
			this.styles = new Dictionary<string, Style>();
			this.hiddenStyles = new Dictionary<string, Style>();
			this.defaultStyles = new Dictionary<StyleType, Style>();
			this.hideLinkedCharacterStyles = document.Document.HideLinkedCharacterStyles;
		}

		/// <summary>
		/// Deep-copies a source collection into another document. Each style is cloned against this
		/// collection. After that, default styles are looked up again by key among the clones, so
		/// the clones must already be in place before the defaults are remapped.
		/// </summary>
		internal StyleCollection(DocumentBase document, StyleCollection source)
		{
			this.Document = document;
			this.nextSortIndex = source.nextSortIndex;
			this.defaultTabStop = source.defaultTabStop;
			// The destination document's hide flag is set before any style is added, so a clone's
			// visible or hidden placement follows the destination setting, not the source's.
			this.hideLinkedCharacterStyles = document.Document.HideLinkedCharacterStyles;
			this.styleKeys = new SortedSet<string>();
			this.styles = new Dictionary<string, Style>();
			this.hiddenStyles = new Dictionary<string, Style>();
			foreach (Style style in source.EnumerateStyles())
			{
				this.AddToCollections(new Style(style, this));
			}
			// Each source default is replaced by the style in this collection with the same key. A
			// default whose key was not cloned becomes null.
			this.defaultStyles = source.defaultStyles.ToDictionary(pair => pair.Key, this.ResolveDefaultStyle);
			this.formatting = ((source.formatting != null) ? new FormatLayerCollection(source.Formatting) : null);
			((IFormattingSource2)source).CopyDirectFormattingTo(this);
		}

		[Navigation]
		public DocumentBase Document
		{
			get
			{
				return this.document;
			}
			private set
			{
				this.document = value;
			}
		}

		/// <summary>
		/// A linear scan of visible styles only, matching the name or any alias with case-sensitive
		/// equality. First throws InvalidOperationException when nothing matches, while TryGetValue
		/// returns false in that case.
		/// </summary>
		public Style this[string name]
		{
			get
			{
				return this.styles.Values.First((Style s) => s.Name == name || (s.HasAliases && s.Aliases.Contains(name)));
			}
		}

		/// <summary>
		/// Looks for the non-linked built-in style with this id in both the visible and hidden
		/// sets. The indexer throws KeyNotFoundException when none is found; FindBuiltInStyle
		/// itself returns null.
		/// </summary>
		public Style this[BuiltInStyleId id]
		{
			get
			{
				Style style = this.FindBuiltInStyle(id, false);
				if (style == null)
				{
					throw new KeyNotFoundException();
				}
				return style;
			}
		}

		/// <summary>
		/// Positions follow the dictionary's own enumeration order, which need not match the
		/// sorted-key order used by foreach.
		/// </summary>
		public Style this[int index]
		{
			get
			{
				return this.styles.ElementAt(index).Value;
			}
		}

		public bool Contains(string name)
		{
			Style style;
			return this.TryGetValue(name, out style);
		}

		public bool TryGetValue(string name, out Style style)
		{
			style = this.styles.Values.FirstOrDefault((Style s) => s.Name == name || (s.HasAliases && s.Aliases.Contains(name)));
			return style != null;
		}

		/// <summary>
		/// Counts visible styles only; hidden linked character styles are not included.
		/// </summary>
		public int Count
		{
			get
			{
				return this.styles.Count;
			}
		}

		/// <summary>
		/// Created on first access. After that, HasFontFormatting reports true even if nothing has
		/// been set.
		/// </summary>
		public FontBase DefaultFont
		{
			get
			{
				if (this.defaultFont == null)
				{
					this.defaultFont = new FontBase((IFormattingSource2)this, string.Empty);
				}
				return this.defaultFont;
			}
		}

		/// <summary>
		/// Created lazily, like DefaultFont, which also makes HasParagraphFormatting true.
		/// </summary>
		public ParagraphFormat DefaultParagraphFormat
		{
			get
			{
				if (this.defaultParagraphFormat == null)
				{
					this.defaultParagraphFormat = new ParagraphFormat(this, string.Empty);
				}
				return this.defaultParagraphFormat;
			}
		}

		public float DefaultTabStop
		{
			get
			{
				// Falls back to 36 while no value is stored; HasDefaultTabStop tells an explicit
				// value apart from this fallback.
				return this.defaultTabStop ?? 36f;
			}
			set
			{
				this.defaultTabStop = value;
			}
		}

		/// <summary>
		/// Throws ArgumentException when the trimmed name is already used as a name or alias by any
		/// visible or hidden style.
		/// </summary>
		public Style Add(string name, StyleType type)
		{
			Style style = this.CreateStyle(name, type);
			this.AddToCollections(style);
			return style;
		}

		/// <summary>
		/// The new style takes the base style's type before the base is assigned.
		/// </summary>
		public Style Add(string name, Style baseStyle)
		{
			Style style = this.Add(name, baseStyle.Type);
			style.BaseStyle = baseStyle;
			return style;
		}

		/// <summary>
		/// The base, when given, must be a paragraph style. The paragraph style is added first so
		/// that its linked character style is created in a collection that already holds it.
		/// </summary>
		public Style AddLinkedStyle(string name, Style baseStyle = null)
		{
			if (baseStyle != null && baseStyle.Type != StyleType.Paragraph)
			{
				throw new ArgumentException(string.Format(LocalizedMessages.Message035, "baseStyle", "Paragraph"));
			}
			Style style = this.CreateStyle(name, StyleType.Paragraph);
			style.BaseStyle = baseStyle;
			this.AddToCollections(style);
			style.CreateLinkedCharacterStyle();
			return style;
		}

		/// <summary>
		/// Returns null for a type with no default set.
		/// </summary>
		public Style GetDefaultStyle(StyleType type)
		{
			if (this.defaultStyles.ContainsKey(type))
			{
				return this.defaultStyles[type];
			}
			return null;
		}

		public void SetDefaultStyle(StyleType type, Style style)
		{
			if (style == null)
			{
				throw new ArgumentNullException(LocalizedMessages.Message018);
			}
			this.defaultStyles[type] = style;
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return new StyleCollection.StyleEnumerator(this);
		}

		IEnumerator<Style> IEnumerable<Style>.GetEnumerator()
		{
			return new StyleCollection.StyleEnumerator(this);
		}

		/// <summary>
		/// Adds an already built style. A duplicate id key throws, but a clashing name is silently
		/// replaced with a numbered one. A clashing alias, however, throws.
		/// </summary>
		internal void Register(Style style, bool builtIn)
		{
			if (this.FindStyle(style.StyleIdKey) != null)
			{
				throw new ArgumentException(string.Format(LocalizedMessages.Message017, style.StyleIdKey));
			}
			string validName;
			if (!this.TryValidateName(style.Name, out validName))
			{
				// Example: if "Quote" is taken, "Quote1" is tried, then "Quote2", and so on until
				// one is free.
				style.Name = this.GenerateUniqueName(style.Name);
			}
			else
			{
				style.Name = validName;
			}
			if (style.HasAliases)
			{
				foreach (string alias in style.Aliases)
				{
					if (!this.TryValidateName(alias, out validName))
					{
						throw new ArgumentException(string.Format(LocalizedMessages.Message015, alias));
					}
				}
			}
			// Built-in styles get int.MaxValue so that ordering by SortIndex puts them after user
			// styles. User styles take the next counter value in order of registration.
			style.SortIndex = (builtIn ? int.MaxValue : this.nextSortIndex++);
			this.AddToCollections(style);
		}

		/// <summary>
		/// When a removed user style was the default for its type, the default goes back to the
		/// matching built-in: DefaultParagraphFont for character, NoList for list, TableNormal for
		/// table, and Normal for every other type. A missing fallback built-in makes the indexer
		/// throw.
		/// </summary>
		internal void RemoveStyle(Style style)
		{
			this.RemoveFromCollections(style);
			StyleType type = style.Type;
			if (!style.BuiltIn && object.ReferenceEquals(this.GetDefaultStyle(type), style))
			{
				switch (type)
				{
				case StyleType.Character:
					this.SetDefaultStyle(type, this[BuiltInStyleId.DefaultParagraphFont]);
					return;
				case StyleType.List:
					this.SetDefaultStyle(type, this[BuiltInStyleId.NoList]);
					return;
				case StyleType.Table:
					this.SetDefaultStyle(type, this[BuiltInStyleId.TableNormal]);
					return;
				}
				this.SetDefaultStyle(type, this[BuiltInStyleId.Normal]);
			}
		}

		/// <summary>
		/// Adds to names every style key referenced directly by content in the range. Base and
		/// linked styles are added later, in GetStylesByName.
		/// </summary>
		internal void CollectStyleNames(RangeBase range, HashSet<string> names)
		{
			foreach (ContentObject item in range)
			{
				switch (item.ContentKind)
				{
				case ContentKind.Paragraph:
					Paragraph paragraph = (Paragraph)item;
					if (paragraph.StyleName != null)
					{
						names.Add(paragraph.StyleName);
					}
					if (paragraph.HasMarkFormatting && ((FormattedMark)paragraph.Mark).StyleName != null)
					{
						names.Add(((FormattedMark)paragraph.Mark).StyleName);
					}
					// A list template's style reference counts only when the paragraph sets the
					// list template id directly.
					if (paragraph.HasFormatting && paragraph.Format.IsListFormatDirect && paragraph.Format.ListFormatInternal.HasDirectTemplateId && paragraph.ListFormat.Template != null && paragraph.ListFormat.Template.StyleReferenceId != null)
					{
						names.Add(paragraph.ListFormat.Template.StyleReferenceId);
					}
					break;
				case ContentKind.Run:
					Run run = (Run)item;
					if (run.StyleName != null)
					{
						names.Add(run.StyleName);
					}
					break;
				case ContentKind.Section2:
					Table table = (Table)item;
					if (table.StyleName != null)
					{
						names.Add(table.StyleName);
					}
					break;
				// For content controls the stored style key is added.
				case ContentKind.ContentControl:
					ContentControl contentControl = (ContentControl)item;
					if (contentControl.StyleKey != null)
					{
						names.Add(contentControl.StyleKey);
					}
					break;
				}
			}
		}

		/// <summary>
		/// Looks in the visible styles first and then in the hidden ones. A null key returns null
		/// instead of throwing.
		/// </summary>
		internal Style FindStyle(string key)
		{
			if (key == null)
			{
				return null;
			}
			Style style;
			if (!this.styles.TryGetValue(key, out style))
			{
				this.hiddenStyles.TryGetValue(key, out style);
			}
			return style;
		}

		/// <summary>
		/// The linked flag separates a built-in paragraph style from the linked character style
		/// that shares its BuiltInId. User is rejected because many styles share it.
		/// </summary>
		internal Style FindBuiltInStyle(BuiltInStyleId id, bool linked)
		{
			if (id == BuiltInStyleId.User)
			{
				throw new ArgumentException(LocalizedMessages.Message016);
			}
			Func<Style, bool> matches = (Style s) => s.BuiltInId == id && s.IsLinkedCharacterStyle == linked;
			return this.styles.Values.FirstOrDefault(matches) ?? this.hiddenStyles.Values.FirstOrDefault(matches);
		}

		/// <summary>
		/// Null or whitespace names throw. A name is valid only if, after trimming, no visible or
		/// hidden style already has it as a name or alias; validName then holds the trimmed name.
		/// </summary>
		internal bool TryValidateName(string name, out string validName)
		{
			if (string.IsNullOrWhiteSpace(name))
			{
				throw new ArgumentException(LocalizedMessages.Message014);
			}
			name = name.Trim();
			Func<Style, bool> matches = (Style s) => s.Name == name || (s.HasAliases && s.Aliases.Contains(name));
			if ((this.styles.Values.FirstOrDefault(matches) ?? this.hiddenStyles.Values.FirstOrDefault(matches)) != null)
			{
				validName = null;
				return false;
			}
			validName = name;
			return true;
		}

		/// <summary>
		/// Re-keys a style as its old key plus "BuiltIn" plus a number, such as "Heading1BuiltIn1",
		/// then "Heading1BuiltIn2" if that is taken. The style is removed before the key changes
		/// and re-added afterwards, because the dictionaries are keyed by it.
		/// </summary>
		internal void RenameToUnique(Style style)
		{
			int counter = 0;
			this.RemoveFromCollections(style);
			string key = string.Format("{0}BuiltIn{1}", style.StyleIdKey, ++counter);
			while (this.FindStyle(key) != null)
			{
				key = string.Format("{0}BuiltIn{1}", style.StyleIdKey, ++counter);
			}
			style.StyleIdKey = key;
			this.AddToCollections(style);
			// The linked partner's back-reference is updated so the link still resolves under the
			// new key.
			if (style.Linked)
			{
				style.LinkStyle.LinkStyleKey = key;
			}
		}

		/// <summary>
		/// Works on display names, not keys. Numbering starts at 1 and the bare name is never
		/// tried: "Title" gives "Title1", "Title2", and so on.
		/// </summary>
		internal string GenerateUniqueName(string name)
		{
			string validName = null;
			int counter = 1;
			while (!this.TryValidateName(string.Format("{0}{1}", name, counter), out validName))
			{
				counter++;
			}
			return validName;
		}

		/// <summary>
		/// Works on id keys and tries the bare name first: "Title" stays "Title" if free, otherwise
		/// becomes "Title1", "Title2", and so on.
		/// </summary>
		internal string MakeUniqueName(string name)
		{
			int counter = 0;
			string key = name;
			while (this.FindStyle(key) != null)
			{
				key = StyleCollection.AppendSuffix(name, ref counter);
			}
			return key;
		}

		/// <summary>
		/// Increments the shared counter before use, so the first suffix is 1. The number is
		/// formatted with the invariant culture.
		/// </summary>
		internal static string AppendSuffix(string name, ref int counter)
		{
			counter = counter + 1;
			return name + counter.ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Clears base, link and next keys that point to missing styles or to styles of the wrong
		/// type. With baseOnly set, only base keys are checked.
		/// </summary>
		internal void ResolveLinks(bool baseOnly)
		{
			foreach (Style style in this.EnumerateStyles())
			{
				if (style.BaseStyleKey != null)
				{
					Style baseStyle = style.BaseStyle;
					if (baseStyle == null)
					{
						style.BaseStyleKey = null;
					}
					else
					{
						// List styles take part in no base chain, and a base must have the same
						// type as the style based on it.
						if (style.Type == StyleType.List || baseStyle.Type == StyleType.List)
						{
							style.BaseStyleKey = null;
						}
						if (baseStyle.Type != style.Type)
						{
							style.BaseStyleKey = null;
						}
					}
				}
				if (!baseOnly)
				{
					// A link must join a paragraph style to a character style, and list or table
					// styles keep none. If the partner has no link of its own, it is given a
					// back-link to this style. If it is linked to a different style, this style's
					// link is dropped, so each link stays one-to-one.
					if (style.LinkStyleKey != null)
					{
						Style linkStyle = style.LinkStyle;
						if (linkStyle == null)
						{
							style.LinkStyleKey = null;
						}
						else if (style.Type == StyleType.List || style.Type == StyleType.Table)
						{
							style.LinkStyleKey = null;
						}
						else if (style.Type == StyleType.Paragraph && linkStyle.Type != StyleType.Character)
						{
							style.LinkStyleKey = null;
						}
						else if (style.Type == StyleType.Character && linkStyle.Type != StyleType.Paragraph)
						{
							style.LinkStyleKey = null;
						}
						else if (!object.ReferenceEquals(style, linkStyle.LinkStyle))
						{
							if (linkStyle.LinkStyle == null)
							{
								linkStyle.LinkStyleKey = style.StyleIdKey;
							}
							else
							{
								style.LinkStyleKey = null;
							}
						}
					}
					// The next-paragraph style is kept only when both styles are paragraph styles.
					if (style.NextStyleKey != null)
					{
						Style nextStyle = style.NextParagraphStyle;
						if (nextStyle == null)
						{
							style.NextStyleKey = null;
						}
						else if (style.Type != StyleType.Paragraph || nextStyle.Type != StyleType.Paragraph)
						{
							style.NextStyleKey = null;
						}
					}
					// This applies to a built-in linked character style that still has the
					// int.MaxValue sort index. If its paragraph partner is based on an unlinked
					// style with a real sort index, fonts are taken from the partner and then from
					// the base chain.
					if (style.BuiltIn && style.Type == StyleType.Character && style.LinkStyleKey != null && style.SortIndex == int.MaxValue)
					{
						Style linkedParagraphStyle = style.LinkStyle;
						if (linkedParagraphStyle != null)
						{
							Style linkedBaseStyle = linkedParagraphStyle.BaseStyle;
							if (linkedBaseStyle != null && linkedBaseStyle.LinkStyleKey == null && linkedBaseStyle.SortIndex != int.MaxValue)
							{
								style.ApplyFontFrom(linkedParagraphStyle);
								style.ApplyBaseFonts();
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Created on first access.
		/// </summary>
		internal FormatLayerCollection Formatting
		{
			get
			{
				if (this.formatting == null)
				{
					this.formatting = new FormatLayerCollection();
				}
				return this.formatting;
			}
		}

		/// <summary>
		/// Case-sensitive lookup of a binding name or alias; unknown names map to User.
		/// </summary>
		internal static BuiltInStyleId GetBuiltInId(string name)
		{
			if (StyleCollection.builtInIds.ContainsKey(name))
			{
				return StyleCollection.builtInIds[name];
			}
			return BuiltInStyleId.User;
		}

		/// <summary>
		/// User styles and linked character styles show their own Name. Built-ins show the table
		/// name, falling back to Name.
		/// </summary>
		internal static string GetDisplayName(Style style)
		{
			if (!style.BuiltIn || style.IsLinkedCharacterStyle)
			{
				return style.Name;
			}
			if (StyleCollection.displayNames.ContainsKey(style.BuiltInId))
			{
				return StyleCollection.displayNames[style.BuiltInId];
			}
			return style.Name;
		}

		internal string Label
		{
			get
			{
				return this.label;
			}
			set
			{
				this.label = value;
			}
		}

		/// <summary>
		/// Sorted user styles first, in creation order, then built-ins at int.MaxValue by
		/// descending BuiltInId. The key breaks any remaining ties.
		/// </summary>
		internal Style[] GetUsedStyles(RangeBase range)
		{
			HashSet<string> hashSet = new HashSet<string>();
			this.CollectStyleNames(range, hashSet);
			return (from s in this.GetStylesByName(hashSet)
			orderby s.SortIndex, s.BuiltInId descending, s.StyleIdKey
			select s).ToArray<Style>();
		}

		/// <summary>
		/// Gathers the styles referenced from every range, plus the default style of each
		/// StyleType. Every StyleType needs a default here, because its key is read directly.
		/// </summary>
		internal Style[] GetAllUsedStyles()
		{
			HashSet<string> hashSet = new HashSet<string>();
			foreach (RangeBase range in this.Document.GetAllRanges())
			{
				this.CollectStyleNames(range, hashSet);
			}
			foreach (StyleType type in Enum.GetValues(typeof(StyleType)))
			{
				hashSet.Add(this.GetDefaultStyle(type).StyleIdKey);
			}
			// Every user style is included, and so is any built-in that has been given a real sort
			// index. Built-ins at int.MaxValue are included only when content refers to them or
			// they are a default.
			foreach (Style style in this.styles.Values)
			{
				if (!style.BuiltIn || style.SortIndex != int.MaxValue)
				{
					hashSet.Add(style.StyleIdKey);
				}
			}
			foreach (Style style2 in this.hiddenStyles.Values)
			{
				if (!style2.BuiltIn || style2.SortIndex != int.MaxValue)
				{
					hashSet.Add(style2.StyleIdKey);
				}
			}
			// When this collection belongs to the top-level document and that document's license
			// context is not valid, the built-in Hyperlink style is also included; the indexer
			// throws if it is absent.
			if (object.ReferenceEquals(this.Document, this.Document.Document) && !this.Document.Document.LicenseContextProperty.IsValid)
			{
				hashSet.Add(this[BuiltInStyleId.Hyperlink].StyleIdKey);
			}
			return (from s in this.GetStylesByName(hashSet)
			orderby s.SortIndex, s.BuiltInId descending, s.StyleIdKey
			select s).ToArray<Style>();
		}

		/// <summary>
		/// Uses reference equality, so two distinct style objects are both kept even if they
		/// compare equal. Each name is expanded separately in the visible and the hidden
		/// dictionary.
		/// </summary>
		internal HashSet<Style> GetStylesByName(HashSet<string> names)
		{
			HashSet<Style> hashSet = new HashSet<Style>(ReferenceComparer.Instance);
			foreach (string name in names.ToArray<string>())
			{
				this.AddWithDependencies(name, this.styles, hashSet);
				this.AddWithDependencies(name, this.hiddenStyles, hashSet);
			}
			return hashSet;
		}

		/// <summary>
		/// Walks up the base chain from the named style, adding each style and its linked partner.
		/// A partner or base counts only if it sits in the same dictionary, and an unknown name
		/// adds nothing.
		/// </summary>
		internal void AddWithDependencies(string name, Dictionary<string, Style> source, HashSet<Style> result)
		{
			Style style;
			source.TryGetValue(name, out style);
			while (style != null)
			{
				result.Add(style);
				Style item;
				if (style.LinkStyleKey != null && source.TryGetValue(style.LinkStyleKey, out item))
				{
					result.Add(item);
				}
				if (style.BaseStyleKey == null)
				{
					break;
				}
				source.TryGetValue(style.BaseStyleKey, out style);
			}
		}

		/// <summary>
		/// Matches by display name against the three fixed default names, not by BuiltInId.
		/// </summary>
		internal static bool IsDefaultStyle(Style style)
		{
			if (style.Name.Equals(StyleCollection.DefaultParagraphFontName))
			{
				return true;
			}
			if (style.Name.Equals(StyleCollection.NormalTableName))
			{
				return true;
			}
			if (style.Name.Equals(StyleCollection.NoListName))
			{
				return true;
			}
			return false;
		}

		internal bool HideLinkedCharacterStyles
		{
			get
			{
				return this.hideLinkedCharacterStyles;
			}
			set
			{
				// Setting the current value does nothing. Otherwise linked character styles are
				// moved between the visible and hidden sets, with styleKeys kept in step with the
				// visible dictionary.
				if (this.hideLinkedCharacterStyles == value)
				{
					return;
				}
				this.hideLinkedCharacterStyles = value;
				if (this.hideLinkedCharacterStyles)
				{
					// The values are copied to an array first, because the loop removes entries
					// from the dictionary it reads.
					foreach (Style style in this.styles.Values.ToArray<Style>())
					{
						if (style.Type == StyleType.Character && style.LinkStyleKey != null)
						{
							this.styleKeys.Remove(style.StyleIdKey);
							this.styles.Remove(style.StyleIdKey);
							this.hiddenStyles.Add(style.StyleIdKey, style);
						}
					}
					return;
				}
				// Showing moves every hidden style back, because only linked character styles are
				// ever stored as hidden.
				foreach (Style style2 in this.hiddenStyles.Values.ToArray<Style>())
				{
					this.styleKeys.Add(style2.StyleIdKey);
					this.styles.Add(style2.StyleIdKey, style2);
					this.hiddenStyles.Remove(style2.StyleIdKey);
				}
			}
		}

		/// <summary>
		/// Visible styles come first in sorted key order, then hidden styles in dictionary order.
		/// </summary>
		internal IEnumerable<Style> EnumerateStyles()
		{
			foreach (Style style in this)
			{
				yield return style;
			}
			foreach (Style style2 in this.hiddenStyles.Values)
			{
				yield return style2;
			}
		}

		/// <summary>
		/// Visible styles are searched by the default Style equality through the enumerator, while
		/// hidden ones use ContainsValue.
		/// </summary>
		internal bool ContainsStyle(Style style)
		{
			return Enumerable.Contains<Style>(this, style) || this.hiddenStyles.ContainsValue(style);
		}

		/// <summary>
		/// Yields the linked character styles in either mode: the hidden dictionary when hiding is
		/// on, or the matching visible styles when it is off.
		/// </summary>
		internal IEnumerable<Style> EnumerateHiddenCharacterStyles()
		{
			if (this.HideLinkedCharacterStyles)
			{
				foreach (Style style in this.hiddenStyles.Values)
				{
					yield return style;
				}
			}
			else
			{
				foreach (Style style2 in this)
				{
					if (style2.Type == StyleType.Character && style2.LinkStyleKey != null)
					{
						yield return style2;
					}
				}
			}
		}

		internal bool IsHiddenLinkedCharacterStyle(Style style)
		{
			return this.HideLinkedCharacterStyles && style.Type == StyleType.Character && style.LinkStyleKey != null;
		}

		/// <summary>
		/// Builds a user style but does not add it; callers must then call AddToCollections. A name
		/// that is already taken throws.
		/// </summary>
		internal Style CreateStyle(string name, StyleType type)
		{
			string text;
			if (!this.TryValidateName(name, out text))
			{
				throw new ArgumentException(string.Format(LocalizedMessages.Message015, name));
			}
			name = text;
			// The id key may differ from the display name; it gets a numeric suffix only when
			// another style already uses the same key.
			string text2 = this.MakeUniqueName(name);
			Style style = new Style(text2, type, BuiltInStyleId.User, this);
			// A list style gets a new list template that points back to the style's key, and the
			// style's paragraph format refers to that template by id.
			if (type == StyleType.List)
			{
				ListTemplate listTemplate = this.Document.ListTemplates.Add(true);
				listTemplate.StyleDefinitionId = text2;
				style.EnsureParagraphFormat().ListFormatInternal.TemplateId = listTemplate.Id;
			}
			// The display name is set again after construction to the trimmed, validated name,
			// which can differ from the numbered key.
			style.Name = name;
			style.SortIndex = this.nextSortIndex++;
			return style;
		}

		/// <summary>
		/// Hidden styles are left out of styleKeys, so the enumerator never reaches them. A
		/// duplicate key throws from Dictionary.Add.
		/// </summary>
		internal void AddToCollections(Style style)
		{
			if (this.IsHiddenLinkedCharacterStyle(style))
			{
				this.hiddenStyles.Add(style.StyleIdKey, style);
				return;
			}
			this.styles.Add(style.StyleIdKey, style);
			this.styleKeys.Add(style.StyleIdKey);
		}

		/// <summary>
		/// Removes the style from all three stores without checking which one holds it.
		/// </summary>
		internal void RemoveFromCollections(Style style)
		{
			this.styleKeys.Remove(style.StyleIdKey);
			this.styles.Remove(style.StyleIdKey);
			this.hiddenStyles.Remove(style.StyleIdKey);
		}

		internal bool HasFontFormatting
		{
			get
			{
				return this.defaultFont != null || ((IFormattingSource2)this).HasDirectFormatting(FontBase.FontKey);
			}
		}

		internal bool HasParagraphFormatting
		{
			get
			{
				return this.defaultParagraphFormat != null || ((IFormattingSource2)this).HasDirectFormatting("ParagraphFormat");
			}
		}

		internal bool HasDefaultTabStop
		{
			get
			{
				return this.defaultTabStop.HasValue;
			}
		}

		Dictionary<string, object> IFormattingSource2.DirectFormatting
		{
			get
			{
				if (this.directFormatting == null)
				{
					this.directFormatting = new Dictionary<string, object>();
				}
				return this.directFormatting;
			}
		}

		/// <summary>
		/// With a null or empty key this asks whether any entry exists. Otherwise it checks for any
		/// key that starts with the wrapped form of the given key.
		/// </summary>
		bool IFormattingSource2.HasDirectFormatting(string inheritable)
		{
			if (this.directFormatting == null || this.directFormatting.Count == 0)
			{
				return false;
			}
			if (string.IsNullOrEmpty(inheritable))
			{
				return true;
			}
			inheritable = FormattingBag.WrapKey(inheritable);
			return this.directFormatting.Keys.Any(delegate(string k)
			{
				return k.StartsWith(inheritable);
			});
		}

		/// <summary>
		/// Copies entry by entry through FormattingBag, so the target keeps entries it already had
		/// unless a source key overwrites them.
		/// </summary>
		void IFormattingSource2.CopyDirectFormattingTo(IFormattingSource2 target)
		{
			if (((IFormattingSource2)this).HasDirectFormatting(null))
			{
				Dictionary<string, object> sourceValues = ((IFormattingSource2)this).DirectFormatting;
				Dictionary<string, object> targetValues = target.DirectFormatting;
				foreach (string inheritable in sourceValues.Keys)
				{
					FormattingBag.CopyFormattingEntry(sourceValues, targetValues, inheritable);
				}
			}
		}

		T IFormattingSource2.GetProperty<T>(string key, T defaultValue)
		{
			int num;
			return ((IFormattingSource2)this).GetProperty<T>(key, defaultValue, out num);
		}

		/// <summary>
		/// A hit returns level 0 and the stored value cast to T, which throws InvalidCastException
		/// on a type mismatch. A miss returns defaultValue with level int.MaxValue.
		/// </summary>
		T IFormattingSource2.GetProperty<T>(string key, T defaultValue, out int level)
		{
			if (this.directFormatting != null && this.directFormatting.ContainsKey(key))
			{
				level = 0;
				return (T)this.directFormatting[key];
			}
			level = int.MaxValue;
			return defaultValue;
		}

		/// <summary>
		/// Returns a new dictionary with the matching entries; the values are the same object
		/// references.
		/// </summary>
		Dictionary<string, object> IFormattingSource2.GetProperties(string prefix)
		{
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			if (this.directFormatting != null)
			{
				foreach (string text in this.directFormatting.Keys)
				{
					if (text.StartsWith(prefix))
					{
						dictionary[text] = this.directFormatting[text];
					}
				}
			}
			return dictionary;
		}

		void IFormattingSource2.SetDirectFormatting(string key, object value)
		{
			((IFormattingSource2)this).DirectFormatting[key] = value;
		}

		void IFormattingSource2.RemoveDirectFormatting(string key)
		{
			((IFormattingSource2)this).DirectFormatting.Remove(key);
		}

		/// <summary>
		/// Without caching, the level comes from a TryGetPropertyValue lookup. With caching, it is
		/// the index of the first layer that holds the key; since there is only one layer, that is
		/// 0 or int.MaxValue.
		/// </summary>
		int IFormattingSource2.GetFormattingLevel(string key)
		{
			if (!((IFormattingSource2)this).Document.CacheFormatting)
			{
				int num = 0;
				object obj;
				IFormattingSource2 source;
				return (!((IFormattingChain)this).TryGetPropertyValue<object>(key, null, out obj, out source, ref num, true, true, TableStyleOverride.WholeTable)) ? int.MaxValue : num;
			}
			List<Dictionary<string, object>> list = ((IFormattingChain)this).GetInheritedFormattingLayers(true, true, TableStyleOverride.WholeTable);
			for (int i = 0; i < list.Count; i++)
			{
				if (list[i].ContainsKey(key))
				{
					return i;
				}
			}
			return int.MaxValue;
		}

		IFormattingSource2 IFormattingSource2.GetFormattingSource(string key)
		{
			int num = 0;
			object obj;
			IFormattingSource2 source;
			return (!((IFormattingChain)this).TryGetPropertyValue<object>(key, null, out obj, out source, ref num, true, true, TableStyleOverride.WholeTable)) ? null : source;
		}

		/// <summary>
		/// There is only one layer, this collection's direct formatting, which is created if
		/// needed; the arguments make no difference.
		/// </summary>
		List<Dictionary<string, object>> IFormattingChain.GetInheritedFormattingLayers(bool includeStyles, bool includeDefaults, TableStyleOverride tableOverride)
		{
			return new List<Dictionary<string, object>>
			{
				((IFormattingSource2)this).DirectFormatting
			};
		}

		/// <summary>
		/// Raises the level before the lookup, so this collection counts as one step in the
		/// caller's chain. On a miss, value is default(T) and source is null.
		/// </summary>
		bool IFormattingChain.TryGetPropertyValue<T>(string key, T defaultValue, out T value, out IFormattingSource2 source, ref int level, bool includeStyles, bool includeDefaults, TableStyleOverride tableOverride)
		{
			level++;
			if (DirectFormatLookup.TryGetDirectValue<T>(this, key, defaultValue, ref level, out value))
			{
				source = this;
				return true;
			}
			value = default(T);
			source = null;
			return false;
		}

		/// <summary>
		/// Reuses the cached layers until the document's version changes. Turning caching off
		/// clears the cache, so it is rebuilt once caching is on again.
		/// </summary>
		private List<Dictionary<string, object>> GetCachedFormattingLayers()
		{
			DocumentBase document = ((IFormattingSource2)this).Document;
			if (!document.CacheFormatting)
			{
				this.cachedLayers = null;
				return ((IFormattingChain)this).GetInheritedFormattingLayers(true, true, TableStyleOverride.WholeTable);
			}
			if (this.cachedVersion != document.Version)
			{
				this.cachedVersion = ((IFormattingSource2)this).Document.Version;
				this.cachedLayers = ((IFormattingChain)this).GetInheritedFormattingLayers(true, true, TableStyleOverride.WholeTable);
			}
			return this.cachedLayers;
		}

		/// <summary>
		/// Invariant title-casing leaves all-uppercase words unchanged.
		/// </summary>
		private static string ToDisplayName(string name)
		{
			return CultureInfo.InvariantCulture.TextInfo.ToTitleCase(name).Replace(" Accent ", " - Accent ");
		}

		/// <summary>
		/// Looks the source default up again by its id key in this collection, which gives the
		/// cloned style or null.
		/// </summary>
		private Style ResolveDefaultStyle(KeyValuePair<StyleType, Style> pair)
		{
			return this.FindStyle(pair.Value.StyleIdKey);
		}

		internal const string DefaultParagraphFontName = "Default Paragraph Font";

		internal const string NormalTableName = "Normal Table";

		internal const string NoListName = "No List";

		private static readonly Dictionary<string, BuiltInStyleId> builtInIds;

		private static readonly Dictionary<BuiltInStyleId, string> displayNames;

		/// <summary>
		/// Sorted mirror of the visible dictionary's keys; it gives the enumeration order and must
		/// change whenever the visible dictionary changes.
		/// </summary>
		private readonly SortedSet<string> styleKeys;

		/// <summary>
		/// Visible styles keyed by StyleIdKey.
		/// </summary>
		private readonly Dictionary<string, Style> styles;

		/// <summary>
		/// Linked character styles stored out of sight while HideLinkedCharacterStyles is on.
		/// </summary>
		private readonly Dictionary<string, Style> hiddenStyles;

		private readonly Dictionary<StyleType, Style> defaultStyles;

		private FontBase defaultFont;

		private ParagraphFormat defaultParagraphFormat;

		private FormatLayerCollection formatting;

		private float? defaultTabStop;

		/// <summary>
		/// The next sort index for user styles; the copy constructor carries it over, so clones
		/// keep numbering from the same point.
		/// </summary>
		private int nextSortIndex;

		private bool hideLinkedCharacterStyles;

		/// <summary>
		/// Document version for which cachedLayers was built.
		/// </summary>
		private ulong cachedVersion;

		private List<Dictionary<string, object>> cachedLayers;

		private Dictionary<string, object> directFormatting;

		private DocumentBase document;

		private string label;

		/// <summary>
		/// Walks the sorted key set and looks each key up in the visible dictionary. Adding or
		/// removing a visible style during enumeration makes the SortedSet enumerator throw
		/// InvalidOperationException.
		/// </summary>
		private class StyleEnumerator : IEnumerator<Style>, IDisposable, IEnumerator
		{
			public StyleEnumerator(StyleCollection owner)
			{
				this.styles = owner.styles;
				this.keys = owner.styleKeys.GetEnumerator();
			}

			Style IEnumerator<Style>.Current
			{
				get
				{
					// Each key comes from styleKeys, so it is expected to be present in styles.
					return this.styles[this.keys.Current];
				}
			}

			object IEnumerator.Current
			{
				get
				{
					return this.styles[this.keys.Current];
				}
			}

			void IDisposable.Dispose()
			{
				this.keys.Dispose();
			}

			/// <summary>
			/// Moves only through keys; hidden styles never appear.
			/// </summary>
			bool IEnumerator.MoveNext()
			{
				return this.keys.MoveNext();
			}

			void IEnumerator.Reset()
			{
				this.keys.Reset();
			}

			private readonly Dictionary<string, Style> styles;

			private readonly IEnumerator<string> keys;
		}
	}
}
