/*
 * Picks the cache policy for a schedule policy. File-share distributions get a shared policy with
 * a zero absolute-expiration appendage, and every other distribution uses the template's
 * CachePolicy.
 */
using System;
using QuaveRen.Server.Caching;
using QuaveRen.Server.Remoting.Controller;
using QuaveRen.Server.Remoting.Runner;
using QuaveRen.Server.Scheduling;
using QuaveRen.Server.Storage;

namespace QuaveRen.Server.RestApi.Extensions
{
	/// <summary>
	/// Schedule specific extensions
	/// </summary>
	internal static class ScheduleExtensions
	{
		#region internal

		internal static bool IsFileShareDistribution( this Policy policy )
		{
			return policy.Distribution is FileShareDistribution;
		}

		internal static CachePolicy GetCachePolicy(this Policy policy, SharedPolicyTemplateData template)
		{
			return policy.IsFileShareDistribution()
				? EmptyCachePolicy
				: template.CachePolicy;
		}

		#endregion //internal

		#region private

		private static readonly CachePolicy EmptyCachePolicy = new CachePolicy
		{
			AbsoluteExpirationAppendage = new TimeSpan( 0 )
		};

		#endregion //private
	}
}
