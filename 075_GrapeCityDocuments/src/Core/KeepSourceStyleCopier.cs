/*
 * Copies the styles used by a source range into a destination document while keeping their source
 * look. Initialize walks each used style together with its base chain, root first. For each one it
 * reuses an equivalent destination style with matching bases, or creates a copy under a generated
 * unique key. Every source key's destination key is recorded in the merger's alias map before
 * ApplyMappings runs. MapStyle then translates style names through that map. The two
 * CopyFormatting overloads fill run and paragraph properties that have no direct value with the
 * font values of the source document's default style. With no used styles, nothing is built and
 * names pass through unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Documents.Word;

namespace GrapeCity.Documents.Core
{
	internal class KeepSourceStyleCopier : IFormattingHandler
	{
		private readonly IEnumerable<Style> styles;
		private readonly DocumentBase file;
		private readonly StyleMerger copier;
		private readonly StyleDefaultsMerger characterPropertyCopier;
		private readonly StyleDefaultsMerger paragraphPropertyCopier;
		/// <summary>
		/// GatherParents pushes a style before its base, so popping yields the root-most base
		/// first. This gives bases their aliases before the styles derived from them are compared.
		/// </summary>
		private readonly Stack<Style> stylesToCheck = new Stack<Style>();

		public KeepSourceStyleCopier(IEnumerable<Style> styles, DocumentBase file)
		{
			this.styles = styles;
			this.file = file;

			if (!styles.Any()) return;

			// This is the owner of the used styles, which is the source document's collection.
			// Each merger receives the source default style first and the destination default
			// second.
			var dstStyles = styles.First().Owner;
			characterPropertyCopier = new StyleDefaultsMerger(dstStyles.GetDefaultStyle(StyleType.Character), file.Styles.GetDefaultStyle(StyleType.Character));
			paragraphPropertyCopier = new StyleDefaultsMerger(dstStyles.GetDefaultStyle(StyleType.Paragraph), file.Styles.GetDefaultStyle(StyleType.Paragraph));
			copier = new StyleMerger(styles.First().Owner, file.Styles);
		}

		void IFormattingHandler.Initialize()
		{
			if (!styles.Any()) return;
			foreach (var styleToCopy in styles)
			{
				Copy(styleToCopy, file);
			}
			copier.ApplyMappings();
		}

		void IFormattingHandler.CopyFormatting(Run dst)
		{
			// The merger is null when no styles were used, and then run formatting is left as is.
			characterPropertyCopier?.MergeFormatting(((IFormattingSource2)dst).DirectFormatting);
		}

		void IFormattingHandler.CopyFormatting(Paragraph dst)
		{
			paragraphPropertyCopier?.MergeFormatting(((IFormattingSource2)dst).DirectFormatting);
		}

		string IFormattingHandler.MapStyle(string styleName)
		{
			if (copier == null) return styleName;
			return copier.AliasMap[styleName];
		}

		private void Copy(Style current, DocumentBase dstDoc)
		{
			if (IsDefaultStyle(current))
				copier.AliasMap[current.StyleIdKey] = dstDoc.Styles.GetDefaultStyle(current.Type).StyleIdKey;
			GatherParents(current, stylesToCheck);

			while (stylesToCheck.Any())
			{
				var currentToCheck = stylesToCheck.Pop();
				// The style may already be resolved, either earlier in this walk or while copying
				// another style that shares the same base.
				if (copier.AliasMap.Keys.Contains(currentToCheck.StyleIdKey))
					continue;

				var match = CopyFormat(currentToCheck, dstDoc);
				copier.AliasMap[currentToCheck.StyleIdKey] = match.StyleIdKey;
				// The linked partner also gets an alias. If the match was created by this copier,
				// the partner is copied as well. Otherwise the partner already linked to the
				// reused destination style is taken.
				if (currentToCheck.Linked && !copier.AliasMap.Keys.Contains(currentToCheck.LinkStyle.StyleIdKey))
				{
					Style linkStyle;
					if (copier.StyleSet.Contains(match) && !copier.AliasMap.ContainsKey(currentToCheck.LinkStyle.StyleIdKey))
						linkStyle = Copy(currentToCheck.LinkStyle, dstDoc.Styles);
					else
						linkStyle = match.LinkStyle;
					copier.AliasMap[currentToCheck.LinkStyle.StyleIdKey] = linkStyle.StyleIdKey;
				}
			}
		}

		/// <summary>
		/// Resolves in this order: a default style goes to the destination default, an already
		/// aliased key goes to its resolved style, then an equivalent existing style is reused, and
		/// only after that is a new copy made.
		/// </summary>
		private Style CopyFormat(Style current, DocumentBase dstDoc)
		{
			if (IsDefaultStyle(current))
				return dstDoc.Styles.GetDefaultStyle(current.Type);
			else if (copier.AliasMap.ContainsKey(current.StyleIdKey))
				return copier.ResolveStyle(copier.AliasMap[current.StyleIdKey]);

			if (GetSameFormat(current, dstDoc, out var existing))
				return existing;

			return Copy(current, dstDoc.Styles);
		}

		/// <summary>
		/// Candidates are the style with the same key plus its generated variants. A candidate is
		/// reused only when all of these hold: IsEquivalentTo passes; both or neither have a base
		/// style; their bases are both default or both non-default; a non-default base has the same
		/// key and was not renamed; and for table styles the conditional overrides match too.
		/// </summary>
		private bool GetSameFormat(Style current, DocumentBase dstDoc, out Style existing)
		{
			existing = null;
			foreach (var style in StyleNaming.FindGeneratedStyles(current.StyleIdKey, dstDoc.Styles))
			{
				if (!style.IsEquivalentTo(current, false, false)) continue;
				if (current.BaseStyle == null && style.BaseStyle != null) continue;
				if (current.BaseStyle != null && style.BaseStyle == null) continue;
				if (current.BaseStyle != null &&
					(IsDefaultStyle(current.BaseStyle) != IsDefaultStyle(style.BaseStyle) ||
					 !IsDefaultStyle(current.BaseStyle) &&
					 (copier.IsRenamed(current.BaseStyle.StyleIdKey) || current.BaseStyle.StyleIdKey != style.BaseStyle.StyleIdKey)))
					continue;
				if (current.Type == StyleType.Table && !Equals(current, style))
					continue;

				existing = style;
				break;
			}

			return existing != null;
		}

		/// <summary>
		/// Two table styles agree when they have the same type and the same number of conditionals.
		/// In addition, for every override kind, an override carrying direct formatting on one side
		/// must exist on the other with matching formatting. An override with no direct formatting
		/// counts as absent.
		/// </summary>
		private static bool Equals(Style current, Style style)
		{
			if (current.Type != style.Type) return false;
			if (current.Table.Conditionals.Count() != style.Table.Conditionals.Count())
				return false;
			foreach (TableStyleOverride ovr in Enum.GetValues(typeof(TableStyleOverride)))
			{
				bool hasOverrideOfCurrent = current.Table.Conditionals.HasOverride(ovr);
				var hasOverrideOfLocated = style.Table.Conditionals.HasOverride(ovr);
				if (hasOverrideOfCurrent)
					hasOverrideOfCurrent =
						((FormattingBag)current.Table.Conditionals[ovr]).Store.DirectFormatting.Any();
				if (hasOverrideOfLocated)
					hasOverrideOfLocated =
						((FormattingBag)style.Table.Conditionals[ovr]).Store.DirectFormatting.Any();
				if (hasOverrideOfCurrent != hasOverrideOfLocated)
					return false;
				if (hasOverrideOfCurrent && !current.Table.Conditionals[ovr].MatchesFormatting(style.Table.Conditionals[ovr]))
					return false;
			}

			return true;
		}

		private Style Copy(Style current, StyleCollection collection)
		{
			// Keeps the source key when the destination collection has no style with it, and
			// otherwise generates a new key through MakeUniqueName.
			var key = collection.FindStyle(current.StyleIdKey) != null ? StyleNaming.MakeUniqueName(current.StyleIdKey, collection) : current.StyleIdKey;
			var result = new Style(current, collection) { StyleIdKey = key };
			// Copy(Style, DocumentBase) checks StyleSet to tell newly created copies from reused
			// styles when it handles linked styles.
			copier.StyleSet.Add(result);
			return result;
		}

		/// <summary>
		/// Walks up the base styles, stopping before a default style or when there is no base. A
		/// character style that has a linked style is replaced by that linked style before it is
		/// pushed.
		/// </summary>
		private static void GatherParents(Style style, Stack<Style> result)
		{
			Style current = style;
			do
			{
				if (IsDefaultStyle(current))
					break;
				if (current.Type == StyleType.Character && current.LinkStyle != null)
					current = current.LinkStyle;
				result.Push(current);
				current = current.BaseStyle;
			}
			while (current != null);
		}

		private static bool IsDefaultStyle(Style style)
		{
			return style.Owner.GetDefaultStyle(style.Type) == style;
		}

		/// <summary>
		/// MergeFormatting adds each key of the first style's font formatting snapshot to the
		/// target dictionary only if that key is absent. Formatting already set directly on the run
		/// or paragraph therefore wins.
		/// </summary>
		private class StyleDefaultsMerger
		{
			private Style dst;
			private Style src;
			public Style Result { get; private set; }

			public StyleDefaultsMerger(Style dst, Style src)
			{
				this.dst = dst;
				this.src = src;
				Result = dst;
			}

			private static Dictionary<string, object> GetResolved(Style dst, Style src)
			{
				return dst.Font.SnapshotFormatting();
			}

			public void MergeFormatting(Dictionary<string, object> dest)
			{
				foreach (var kvp in GetResolved(dst, src))
				{
					if (!dest.ContainsKey(kvp.Key))
						dest.Add(kvp.Key, kvp.Value);
				}
			}
		}

		private class StyleNaming
		{
			private const string IndexDelimiter = "_lorrodex_gen_";

			/// <summary>
			/// Strips any existing generated suffix from the key. It then tries keys made of the
			/// base key, IndexDelimiter and a rising number until the collection has no style with
			/// that key. For a key "Title" with no suffix, the first attempt is "Title" followed by
			/// the delimiter and 1.
			/// </summary>
			public static string MakeUniqueName(string key, StyleCollection collection)
			{
				uint index = 0;
				var finalKey = key;
				var generationIndexPos = key.LastIndexOf(IndexDelimiter);
				if (generationIndexPos != -1)
				{
					var indexStr = key.Substring(generationIndexPos + IndexDelimiter.Length);
					finalKey = key.Substring(0, generationIndexPos);
					if (!uint.TryParse(indexStr, out index))
						index = 0;
					else
						++index;
				}

				while (true)
				{
					++index;
					var attempted = $"{finalKey}{IndexDelimiter}{index++}";
					if (collection.FindStyle(attempted) != null) continue;
					return attempted;
				}
			}

			/// <summary>
			/// Lazily yields the exact key first, then every style whose key starts with it and
			/// contains the delimiter, which covers keys produced by MakeUniqueName.
			/// </summary>
			public static IEnumerable<Style> FindGeneratedStyles(string key, StyleCollection dstStyles)
			{
				var existing = dstStyles.FindStyle(key);
				if (existing != null)
					yield return existing;
				var values = dstStyles.EnumerateStyles();
				foreach (var style in values.Where(s => s.StyleIdKey.StartsWith(key) && s.StyleIdKey.Contains(IndexDelimiter)))
					yield return style;
			}
		}
	}
}
