/*
 * Maps the 1-based theme format-scheme indices used by copied shapes from a source document to a
 * destination document. There is one mapper each for effects, fills, background fills and lines.
 * Each class supplies the two hooks that ThemeIndexMapper.Build calls for every index. TryMapIndex
 * looks for an equal entry already in the destination list, and AddIndex appends a copy of the
 * source entry when none is found. When both sides wrap the same underlying document, each index
 * maps to itself and nothing is appended.
 */
using System.Collections.Generic;
using GrapeCity.Documents.Word;

namespace GrapeCity.Documents.Core
{
	internal class EffectsIndexMapper : ThemeIndexMapper
	{
		public EffectsIndexMapper(IEnumerable<uint> indices, DocumentBase doc, DocumentBase other)
			: base(indices, doc, other)
		{
		}

		/// <summary>
		/// Compares the source entry by value against each destination effects entry and returns
		/// the first match's 1-based position. For example, source index 3 reads source entry [2],
		/// and a match at destination position 0 yields 1.
		/// </summary>
		protected override bool TryMapIndex(uint index, out uint mappedIndex)
		{
			mappedIndex = 0;
			// When both sides share the underlying document, the index already points at the right
			// entry, so the scan and any append are skipped.
			if (SourceDocument.Document == other.Document)
			{
				mappedIndex = index;
				return true;
			}

			var effects = SourceDocument.Document.Theme.FormatScheme.Effects[(int)index - 1];
			var effectsList = other.Document.Theme.FormatScheme.Effects;
			for (int i = 0, n = effectsList.Count; i != n; i++)
			{
				var candidate = effectsList[i];
				if (effects.Equals((object)candidate))
				{
					mappedIndex = (uint)(i + 1);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Runs only after TryMapIndex found no equal entry. It appends a fresh entry, copies the
		/// source entry's direct formatting into it, and returns the new Count, which is the
		/// appended entry's 1-based index. For example, a list of 4 grows to 5 and 5 is returned.
		/// </summary>
		protected override uint AddIndex(uint index)
		{
			var effectsList = other.Document.Theme.FormatScheme.Effects;
			var sourceEffects = SourceDocument.Document.Theme.FormatScheme.Effects[(int)index - 1];
			var effects = effectsList.Add();
			effects.ClearFormatting();
			CopyEntry(sourceEffects, effects);
			return (uint)effectsList.Count;
		}
	}

	/// <summary>
	/// Uses the same lookup-or-append scheme as EffectsIndexMapper, applied to the format scheme's
	/// fill list.
	/// </summary>
	internal class FillIndexMapper : ThemeIndexMapper
	{
		public FillIndexMapper(IEnumerable<uint> indices, DocumentBase doc, DocumentBase other)
			: base(indices, doc, other)
		{
		}

		protected override bool TryMapIndex(uint index, out uint mappedIndex)
		{
			mappedIndex = 0;
			if (SourceDocument.Document == other.Document)
			{
				mappedIndex = index;
				return true;
			}

			var col = SourceDocument.Document.Theme.FormatScheme.Fills[(int)index - 1];
			var presetColorlist = other.Document.Theme.FormatScheme.Fills;
			for (int i = 0, n = presetColorlist.Count; i != n; i++)
			{
				var colorlist = presetColorlist[i];
				if (col.Equals(colorlist))
				{
					mappedIndex = (uint)(i + 1);
					return true;
				}
			}
			return false;
		}

		protected override uint AddIndex(uint index)
		{
			var fillList = other.Document.Theme.FormatScheme.Fills;
			var otherColorDef = SourceDocument.Document.Theme.FormatScheme.Fills[(int)index - 1];
			var fill = fillList.Add();
			fill.ClearFormatting();
			CopyEntry(otherColorDef, fill);
			return (uint)fillList.Count;
		}
	}

	/// <summary>
	/// Works on the format scheme's background fill list. The index it returns is 1-based in that
	/// list, and ShapeFormatCopier.MapBackgroundFill adds the 1000 offset afterwards.
	/// </summary>
	internal class BackgroundFillIndexMapper : ThemeIndexMapper
	{
		public BackgroundFillIndexMapper(IEnumerable<uint> indices, DocumentBase doc, DocumentBase other)
			: base(indices, doc, other)
		{
		}

		protected override bool TryMapIndex(uint index, out uint mappedIndex)
		{
			mappedIndex = 0;
			if (SourceDocument.Document == other.Document)
			{
				mappedIndex = index;
				return true;
			}
			var col = SourceDocument.Document.Theme.FormatScheme.BackgroundFills[(int)index - 1];
			var presetColorlist = other.Document.Theme.FormatScheme.BackgroundFills;
			for (int i = 0, n = presetColorlist.Count; i != n; i++)
			{
				var colorlist = presetColorlist[i];
				if (col.Equals(colorlist))
				{
					mappedIndex = (uint)(i + 1);
					return true;
				}
			}
			return false;
		}

		protected override uint AddIndex(uint index)
		{
			var fillList = other.Document.Theme.FormatScheme.BackgroundFills;
			var otherColorDef = SourceDocument.Document.Theme.FormatScheme.BackgroundFills[(int)index - 1];
			var fill = fillList.Add();
			fill.ClearFormatting();
			CopyEntry(otherColorDef, fill);
			return (uint)fillList.Count;
		}
	}

	/// <summary>
	/// Uses the same lookup-or-append scheme, applied to the format scheme's line list.
	/// </summary>
	internal class LineIndexMapper : ThemeIndexMapper
	{
		public LineIndexMapper(IEnumerable<uint> indices, DocumentBase doc, DocumentBase other)
			: base(indices, doc, other)
		{
		}

		protected override bool TryMapIndex(uint index, out uint mappedIndex)
		{
			mappedIndex = 0;
			if (SourceDocument.Document == other.Document)
			{
				mappedIndex = index;
				return true;
			}

			var col = SourceDocument.Document.Theme.FormatScheme.Lines[(int)index - 1];
			var presetColorlist = other.Document.Theme.FormatScheme.Lines;
			for (int i = 0, n = presetColorlist.Count; i != n; i++)
			{
				var colorlist = presetColorlist[i];
				if (col.Equals((object)colorlist))
				{
					mappedIndex = (uint)(i + 1);
					return true;
				}
			}
			return false;
		}

		protected override uint AddIndex(uint index)
		{
			var lineList = other.Document.Theme.FormatScheme.Lines;
			var otherLinestyle = SourceDocument.Document.Theme.FormatScheme.Lines[(int)index - 1];
			var line = lineList.Add();
			line.ClearFormatting();
			CopyEntry(otherLinestyle, line);
			return (uint)lineList.Count;
		}
	}
}
