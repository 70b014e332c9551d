/*
 * Wraps a drillthrough target as an IAction of type DrillThrough whose bookmark and hyperlink are
 * always empty strings; the constructor throws ArgumentNullException on null, so Drillthrough is
 * never null.
 */
using System;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal sealed class DrillthroughAction2 : IAction
	{
		private IDrillthrough _drillthrough;

		public string BookmarkLink => string.Empty;

		public string HyperLink => string.Empty;

		public IDrillthrough Drillthrough
		{
			get
			{
				return _drillthrough;
			}
			private set
			{
				_drillthrough = value;
			}
		}

		public ActionType ActionType => ActionType.DrillThrough;

		public DrillthroughAction2(IDrillthrough drillthrough)
		{
			if (drillthrough == null)
			{
				throw new ArgumentNullException("drillthrough");
			}
			Drillthrough = drillthrough;
		}
	}
}
