/*
 * Exposes report parameters to script code through a Lazy that calls the supplied delegate on
 * first access; each read returns a new Parameters carrying its AllParameters.
 */
namespace GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes
{
    using System;

    public sealed class ReportProxy : MarshalByRefObject
    {
        readonly Lazy<Parameters> _parameters;

        internal ReportProxy(Func<Parameters> parameters) => _parameters = new Lazy<Parameters>(parameters);

        public Parameters Parameters
        {
            get
            {
                var p = _parameters.Value;
                return new Parameters { AllParameters = p.AllParameters };
            }
        }
    }
}
