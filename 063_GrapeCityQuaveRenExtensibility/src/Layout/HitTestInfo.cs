/*
 * Captures a hit-test outcome: the result kind plus the report item, interactive area id and data,
 * with the kind alone driving the AcceptsEvents and IsInArea checks.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Extensibility.Layout
{
	public struct HitTestInfo
	{
		#region Fields
		private readonly HitTestResult result;
		private readonly IReportItem reportItem;
		private readonly string interactiveAreaId;
		private readonly string data;
		#endregion

		#region Constructors
		public HitTestInfo(HitTestResult result, ILayoutArea underlyingArea, string interactiveAreaID, string data)
		{
			this.result = result;

			// The item is the owner of the area's content range; when the area or its range is
			// null, the id and data passed in are dropped too and all three stay null.
			if (underlyingArea != null && underlyingArea.ContentRange != null)
			{
				reportItem = underlyingArea.ContentRange.Owner;

				interactiveAreaId = interactiveAreaID;
				this.data = data;
			}
			else
			{
				reportItem = null;
				interactiveAreaId = null;
				this.data = null;
			}
		}
		#endregion

		#region Properties

		public HitTestResult HitTestResult
		{
			get
			{
				return result;
			}
		}

		public bool AcceptsEvents
		{
			get
			{
				// Only these two results accept events; every other result does not.
				return (result == HitTestResult.InteractiveArea) || (result == HitTestResult.TooltipInteractiveArea);
			}
		}

		public bool IsInArea
		{
			get
			{
				// Any result other than NoWhere counts as inside an area.
				return !(result == HitTestResult.NoWhere);
			}
		}

		public IReportItem ReportItem
		{
			get
			{
				return reportItem;
			}
		}

		public string InteractiveAreaId
		{
			get
			{
				return interactiveAreaId;
			}
		}

		public string Data
		{
			get
			{
				return data;
			}
		}
		#endregion
	}
}
