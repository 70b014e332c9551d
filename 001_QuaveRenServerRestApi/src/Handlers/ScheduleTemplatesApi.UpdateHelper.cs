using QuaveRen.Server.Remoting.Controller;
using QuaveRen.Server.Scheduling;

namespace QuaveRen.Server.RestApi.Handlers
{
    internal partial class ScheduleTemplatesApi
    {
        private partial class PolycyDistributionUpdateHelper<TPolicyDistribution, TTemplate>
        {
            /// <summary>
            /// Writes into the schedule's own distribution; a schedule whose distribution is of
            /// another kind (or has none) gets a new one of the template's kind.
            /// </summary>
            public PolycyDistributionUpdateHelper(Policy policy, TTemplate template, TTemplate oldTemplate)
            {
                _policyDistribution = policy.Distribution as TPolicyDistribution;
                if (_policyDistribution == null)
                    policy.Distribution = _policyDistribution = new TPolicyDistribution();
                _template = template;
                _oldTemplate = oldTemplate;
            }
        }
    }
}
