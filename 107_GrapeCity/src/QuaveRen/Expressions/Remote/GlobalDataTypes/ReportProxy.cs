using System;

namespace GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes
{
#if !EXCLUDE_CS_CORE
    public sealed class ReportProxy: MarshalByRefObject
    {
        private readonly Lazy<Parameters> _parameters;

        internal ReportProxy(
            Lazy<Parameters> parameters
        )
        {
            _parameters = parameters;
        }

        public Parameters Parameters
        {
            get
            {
                var realParams = _parameters.Value;
                return new Parameters { AllParameters = realParams.AllParameters };
            }
        }
    }
#endif
}
