/*
 * Carries a shape's theme-based fill, line and effects references over to a copied shape. The
 * constructor collects the distinct indices used by closed shapes in the source range and creates
 * one mapper per theme list. BuildMappings then resolves or appends destination theme entries, and
 * only after that do CopyShapeFormat and the Map methods return destination indices. Under the
 * Clear strategy all four fields share a single no-op mapper that maps every index to 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Documents.Word;

namespace GrapeCity.Documents.Core
{
	/// <summary> 
	/// Copies the theme based shape formatting of the selected range
	/// </summary>
	internal class ShapeFormatCopier
	{
		private IIndexMapper fillMapper;
		private IIndexMapper backgroundFillMapper;
		private IIndexMapper lineMapper;
		private IIndexMapper effectsMapper;

		public ShapeFormatCopier(RangeBase partToCopy, DocumentBase dstDoc, FormattingCopyStrategy copyStrategy)
		{
			switch (copyStrategy)
			{
				case FormattingCopyStrategy.Clear:
					fillMapper = new NoOpIndexMapper();
					backgroundFillMapper = fillMapper;
					lineMapper = fillMapper;
					effectsMapper = fillMapper;
					break;
				case FormattingCopyStrategy.Copy:
				case FormattingCopyStrategy.KeepSource:
					fillMapper = new FillIndexMapper(CollectFillIndices(partToCopy), partToCopy.Document, dstDoc);
					backgroundFillMapper = new BackgroundFillIndexMapper(CollectBackgroundFillIndices(partToCopy), partToCopy.Document, dstDoc);
					lineMapper = new LineIndexMapper(CollectLineIndices(partToCopy), partToCopy.Document, dstDoc);
					effectsMapper = new EffectsIndexMapper(CollectEffectIndices(partToCopy), partToCopy.Document, dstDoc);
					break;
				default:
					throw new ArgumentOutOfRangeException(nameof(copyStrategy), copyStrategy, null);
			}
		}

		/// <summary>
		/// Must run after construction and before any mapping, and it can append entries to the
		/// destination theme.
		/// </summary>
		public void BuildMappings()
		{
			fillMapper.Build();
			backgroundFillMapper.Build();
			lineMapper.Build();
			effectsMapper.Build();
		}

		public void CopyShapeFormat(Shape shape, Shape shape1)
		{
			IShapeFormat arg = shape;
			// Only shapes with IsClosed true are mapped, as the collectors gather indices only
			// from shapes with IsClosed true.
			if (arg == null)
				return;
			if (!arg.IsClosed)
				return;
			// The source shape has passed the null and IsClosed checks. The copied shape receives
			// the mapped indices.
			IShapeFormat shape2 = shape1;
			CopyFillColorDefine(arg, shape2);
			CopyShapeColorOutline(arg, shape2);
			CopyShapeEffect(arg, shape2);
		}

		private void CopyShapeColorOutline(IShapeFormat shape, IShapeFormat shape1)
		{
			// Index 0 is skipped because the line collector records only non-zero indices, so 0
			// has no entry in the mapper.
			if (shape.Style.Line.ThemeLineIndex == 0)
				return;
			shape1.Style.Line.ThemeLineIndex = MapLine(shape.Style.Line.ThemeLineIndex);
		}

		private void CopyShapeEffect(IShapeFormat shape, IShapeFormat shape1)
		{
			if (shape.Style.Effects.ThemeEffectsIndex == 0)
				return;
			shape1.Style.Effects.ThemeEffectsIndex = MapEffects(shape.Style.Effects.ThemeEffectsIndex);
		}

		private void CopyFillColorDefine(IShapeFormat shape, IShapeFormat shape1)
		{
			// The fill kind chooses which mapper applies. Automatic leaves the destination fill
			// untouched, and any other kind throws.
			switch (shape.Style.Fill.FillState)
			{
				case FillKind.Normal:
					shape1.Style.Fill.ThemeFillIndex = MapFill(shape.Style.Fill.ThemeFillIndex);
					return;
				case FillKind.Background:
					shape1.Style.Fill.ThemeFillIndex = MapBackgroundFill(shape.Style.Fill.ThemeFillIndex);
					return;
				case FillKind.Automatic:
					return;
				default:
					throw new NotSupportedException();
			}
		}

		internal uint MapFill(uint fillIndex)
		{
			return fillMapper.Map(fillIndex);
		}

		internal uint MapBackgroundFill(uint bgFillIndex)
		{
			// Offsets the mapped background-fill index by 1000. For example, a mapped index 2 is
			// stored as 1002.
			return 1000u + backgroundFillMapper.Map(bgFillIndex);
		}

		internal uint MapLine(uint lineIndex)
		{
			return lineMapper.Map(lineIndex);
		}

		internal uint MapEffects(uint effectsIndex)
		{
			return effectsMapper.Map(effectsIndex);
		}

		/// <summary>
		/// Returns null when the range has no shape collection, and the mappers treat null like an
		/// empty set. The HashSet keeps each index once, so Build never adds the same key twice.
		/// Shapes that are not closed are skipped, matching the check in CopyShapeFormat.
		/// </summary>
		private static List<uint> CollectIndices(RangeBase range, Predicate<IShapeFormat> filter, Func<IShapeFormat, uint> selector)
		{
			if (range.Shapes == null)
				return null;
			var indices = new HashSet<uint>();
			foreach (IShapeFormat shape in range.Shapes)
			{
				if (shape != null && shape.IsClosed && filter(shape))
					indices.Add(selector(shape));
			}
			return indices.ToList();
		}

		public static List<uint> CollectFillIndices(RangeBase range)
		{
			return CollectIndices(range, s => s.Style.Fill.FillState == FillKind.Normal, s => s.Style.Fill.ThemeFillIndex);
		}

		public static List<uint> CollectBackgroundFillIndices(RangeBase range)
		{
			return CollectIndices(range, s => s.Style.Fill.FillState == FillKind.Background, s => s.Style.Fill.ThemeFillIndex);
		}

		public static List<uint> CollectLineIndices(RangeBase range)
		{
			return CollectIndices(range, s => s.Style.Line.ThemeLineIndex != 0, s => s.Style.Line.ThemeLineIndex);
		}

		public static List<uint> CollectEffectIndices(RangeBase range)
		{
			return CollectIndices(range, s => s.Style.Effects.ThemeEffectsIndex != 0, s => s.Style.Effects.ThemeEffectsIndex);
		}
	}
}
