/*
 * Helpers that walk the parent links of data scopes, and that build the key under which a toggle
 * item's show or hide state is stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal static class ScopeExtensions
	{
		/// <summary>
		/// Depth-first and lazy: each parent is yielded, then all of that parent's ancestors. A
		/// scope reachable along two paths is yielded twice.
		/// </summary>
		public static IEnumerable<IDataScope> Ancestors( this IDataScope scope )
		{
			if( scope == null )
				throw new ArgumentNullException( nameof( scope ) );
			foreach( var s in scope.Parents )
			{
				yield return s;
				foreach( var parent in s.Ancestors() )
				{
					yield return parent;
				}
			}
		}

		public static bool IsToggleStateChanged( this GrapeCity.QuaveRen.Rendering.IDataScopeInternal dataScope, GrapeCity.QuaveRen.Rendering.Components.Interfaces.IReportRenderingContext renderingContext, object itemDef, string toggleItem )
		{
			var key = dataScope.GetToggleItemKey(renderingContext, itemDef, toggleItem);
			return renderingContext.Interactivity.ToggleStates.IsToggleStateChanged(key);
		}

		public static GrapeCity.QuaveRen.Rendering.Components.ReportItemKey GetToggleItemKey( this GrapeCity.QuaveRen.Rendering.IDataScopeInternal dataScope, GrapeCity.QuaveRen.Rendering.Components.Interfaces.IReportRenderingContext renderingContext, object itemDef, string toggleItem )
		{
			// The toggle map gives how many scopes to step up and which parent to follow at each
			// step. Items with no entry get the Null key.
			if( !renderingContext.ToggleMap.TryGetValue(itemDef, out int toggleScopeId, out int parentIndex) )
				return GrapeCity.QuaveRen.Rendering.Components.ReportItemKey.Null;
			// At each step the parent at parentIndex is taken, clamped to the last one. With
			// parentIndex 2 and a single parent, Parents[0] is used. Collection tablix member
			// scopes are left out of the count.
			dataScope = ((IDataScope)dataScope).Flatten(scope => scope.Parents[Math.Min(scope.Parents.Length - 1, parentIndex)])
				.Where(x => !(x is TablixMemberScope) || !((TablixMemberScope)x).IsCollection)
				.Skip(toggleScopeId).FirstOrDefault() as GrapeCity.QuaveRen.Rendering.IDataScopeInternal;
			if( dataScope == null )
				return GrapeCity.QuaveRen.Rendering.Components.ReportItemKey.Null;
			// The key ties the toggle item to the chosen scope's Id and to the report's internal
			// name.
			return new GrapeCity.QuaveRen.Rendering.Components.ReportItemKey(dataScope.Id, toggleItem, renderingContext.ReportInternalName);
		}
	}
}
