/*
 * Geometry and lookup helpers for LayoutItem2 trees: edges are position plus size, intersection is
 * tested on both axes with half-open intervals in whole twips, and Parent chains are walked to
 * find an enclosing TableCell2 or its action.
 */
using System;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Core.Export.Word.Page.Layout
{
	internal static class LayoutGeometry
	{
		/// <summary>
		/// Tests start &lt;= point &lt; end after truncating each Length to int twips; with start 0
		/// and end 1440, point 1440 is outside, so items that only touch do not intersect.
		/// </summary>
		public static bool InROpenInterval( this Length point, Length start, Length end )
		{
			return (int)point.ToTwips() >= (int)start.ToTwips() && (int)point.ToTwips() < (int)end.ToTwips();
		}

		static bool IntervalsOverlap( Length start1, Length end1, Length start2, Length end2 )
		{
			return start2.InROpenInterval( start1, end1 ) || start1.InROpenInterval( start2, end2 );
		}

		public static bool IsIntersected( this LayoutItem2 i1, LayoutItem2 i2 )
		{
			return IntervalsOverlap( i1.Top, i1.Bottom(), i2.Top, i2.Bottom() )
				   && IntervalsOverlap( i1.Left, i1.Right(), i2.Left, i2.Right() );
		}

		public static Length Bottom( this LayoutItem2 item )
		{
			return item.Height + item.Top;
		}

		public static Length Right( this LayoutItem2 item )
		{
			return item.Width + item.Left;
		}

		public static bool IsInGrid( this LayoutItem2 item )
		{
			while ( item.Parent != null )
			{
				item = item.Parent;
				if ( item is TableCell2 )
					return true;
			}
			return false;
		}

		public static GrapeCity.QuaveRen.Extensibility.Rendering.Components.IAction GetAction( this LayoutItem2 item )
		{
			var reportItem = item as ReportItemBase;
			var action = reportItem?.ReportItem?.Action;
			// Falls back to the nearest ancestor TableCell2 whose action type is not the default;
			// if none is found, the item's own action, possibly null, is returned.
			if ( action == null || action.ActionType == default(GrapeCity.QuaveRen.Extensibility.Rendering.Components.ActionType) )
			{
				for ( LayoutItem2 parent = item.Parent; parent != null; parent = parent.Parent )
				{
					var cell = parent as TableCell2;
					if ( cell != null && cell.Action != null && cell.Action.ActionType != default(GrapeCity.QuaveRen.Extensibility.Rendering.Components.ActionType) )
					{
						action = cell.Action;
						break;
					}
				}
			}
			return action;
		}
	}
}
