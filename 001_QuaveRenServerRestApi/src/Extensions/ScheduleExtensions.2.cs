/*
 * Chooses the cache policy for a schedule policy depending on how its output is distributed.
 */
using System;
using QuaveRen.Server.Caching;
using QuaveRen.Server.Remoting.Controller;
using QuaveRen.Server.Scheduling;
using QuaveRen.Server.Storage;

namespace QuaveRen.Server.RestApi.Extensions
{
    internal static class ScheduleExtensions
    {
        internal static bool IsFileShareDistribution(this Policy policy)
        {
            return policy.Distribution is FileShareDistribution;
        }

        /// <summary>
        /// File-share distribution gets a shared policy with a zero absolute expiration appendage
        /// instead of the template's policy; every other distribution uses template.CachePolicy.
        /// </summary>
        internal static CachePolicy GetCachePolicy(this Policy policy, SharedPolicyTemplateData template)
        {
            if (!IsFileShareDistribution(policy))
            {
                return template.CachePolicy;
            }
            return EmptyCachePolicy;
        }

        private static readonly CachePolicy EmptyCachePolicy = new CachePolicy()
        {
            AbsoluteExpirationAppendage = TimeSpan.Zero,
        };
    }
}
