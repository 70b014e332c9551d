/*
 * Produces the list of marker sizes for a map size rule. The start and end sizes are evaluated
 * lazily from the rule definition, falling back to 5pt and 30pt. CreateValues then spreads the
 * requested count of sizes evenly between them.
 */
using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal sealed class MapSizeSequence : MapRule<Length>
	{
		private readonly Lazy<Length> _startSize;
		private readonly Lazy<Length> _endSize;

		public MapSizeSequence(MapSizeRule definition, IEnumerable<object> elements, IExpressionEvaluatorService evaluator)
			: base(definition, elements, evaluator)
		{
			// The evaluator runs only when StartSize is first read, and at most once per instance.
			_startSize = new Lazy<Length>(() => (Length)evaluator.EvaluateLength(definition.StartSize, "5pt"));
			_endSize = new Lazy<Length>(() => (Length)evaluator.EvaluateLength(definition.EndSize, "30pt"));
		}

		public Length StartSize => _startSize.Value;

		public Length EndSize => _endSize.Value;

		protected override IEnumerable<Length> CreateValues(int count)
		{
			switch (count)
			{
				// One or two values need no interpolation. A count of zero or less falls through
				// and yields an empty list.
				case 1: return new[] {StartSize};
				case 2: return new[] {StartSize, EndSize};
			}

			var startSize = StartSize.ToTwips();
			// The step divides by count - 1, so the last size is EndSize; e.g. 5pt to 30pt with
			// count 6 gives 5, 10, 15, 20, 25, 30pt.
			var size = (EndSize.ToTwips() - startSize) / (count - 1);
			var dvs = new List<Length>();
			for (var ind = 0; ind < count; ind++)
			{
				// Sizes are computed in twips and returned in point units.
				dvs.Add(Length.FromTwips(startSize + size * ind, Length.Unit.Points));
			}

			return dvs;
		}
	}
}
