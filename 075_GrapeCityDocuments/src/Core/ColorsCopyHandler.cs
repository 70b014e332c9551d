/*
 * Builds a theme index translation between two documents. Build walks the source indices once,
 * reusing an equal destination entry or appending a copy, and records each source-to-destination
 * pair. Map reads those pairs back, so Build must run first. NoOpIndexMapper maps every index to
 * 0.
 */
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Documents.Word;

namespace GrapeCity.Documents.Core
{
	internal abstract class ThemeIndexMapper : IIndexMapper
	{
		private protected readonly IEnumerable<uint> SourceIndices;
		private protected readonly DocumentBase SourceDocument;
		private protected readonly DocumentBase other;
		/// <summary>
		/// This map is created only when there are source indices, so Map answers only for indices
		/// that were passed to the constructor.
		/// </summary>
		private protected Dictionary<uint, uint> colorCopiedMap;

		protected abstract bool TryMapIndex(uint index, out uint mappedIndex);

		protected abstract uint AddIndex(uint index);

		public ThemeIndexMapper(IEnumerable<uint> indices, DocumentBase doc, DocumentBase other)
		{
			this.SourceIndices = indices;
			this.SourceDocument = doc;
			this.other = other;
			if (SourceIndices == null || !SourceIndices.Any())
				return;
			colorCopiedMap = new Dictionary<uint, uint>();
		}

		void IIndexMapper.Build()
		{
			if (SourceIndices == null || !SourceIndices.Any())
				return;
			foreach (var index in SourceIndices)
			{
				var mappedIndex = CopyIfNeeded(index);
				// Dictionary.Add throws on a repeated index. The ShapeFormatCopier collectors
				// remove duplicates through a HashSet before indices reach this loop.
				colorCopiedMap.Add(index, mappedIndex);
			}
		}

		uint IIndexMapper.Map(uint index)
		{
			return colorCopiedMap[index];
		}

		private uint CopyIfNeeded(uint index)
		{
			uint mappedIndex;
			if (TryMapIndex(index, out mappedIndex))
				return mappedIndex;
			return AddIndex(index);
		}

		protected static void CopyEntry(FormattingBag bag1, FormattingBag bag2)
		{
			bag2.ClearFormatting();
			bag1.CopyFormattingValues(bag1.Store.DirectFormatting, bag2.Store.DirectFormatting);
			// Rewrites the copied keys from the source entry's parent key prefix to the
			// destination entry's prefix, so the values belong to the new entry.
			FillHelper.RenameKeyPrefix(bag2.Store.DirectFormatting, bag1.ParentKey, bag2.ParentKey);
		}
	}

	internal class NoOpIndexMapper : IIndexMapper
	{
		void IIndexMapper.Build()
		{
		}

		uint IIndexMapper.Map(uint index)
		{
			return 0;
		}
	}
}
