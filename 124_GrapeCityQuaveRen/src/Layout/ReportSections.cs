/*
 * Tracks, for each section region, the page span it occupies. UpdatePageRange keeps the first page
 * number passed as the start and raises the end to the largest page seen. GetPageRange reads the
 * span back, and Clear forgets every region.
 */
using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Extensibility;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Layout
{
	internal sealed class ReportSections
	{
		public void Clear() => _sections.Clear();

		private readonly IDictionary<ISectionRegion, Range> _sections = new Dictionary<ISectionRegion, Range>();

		public void UpdatePageRange(ISectionRegion region, int pageNumber)
		{
			if( region == null ) throw new ArgumentNullException( nameof( region ) );

			// For example, the calls with pages 3, 5 and 4 give Range(3, 5); a later call with
			// page 2 still leaves the start at 3.
			var range = _sections.TryGetValue( region, out var value ) ?
				new Range( value.Start, Math.Max( value.End, pageNumber ) ) :
				new Range( pageNumber, pageNumber );

			_sections[ region ] = range;
		}

		public bool GetPageRange(ISectionRegion region, out Range range)
		{
			if( region == null ) throw new ArgumentNullException( nameof( region ) );

			return _sections.TryGetValue( region, out range );
		}

	}
}
