/*
 * Wraps a System.Data parameter so it can be used through the extensibility IDataParameter
 * interface. Value and ParameterName read and write straight through to the wrapped object, and
 * SysParameter returns it.
 */
using System;
using GrapeCity.QuaveRen.Extensibility.Data;

namespace GrapeCity.BI.Data.DataProviders
{
    internal class SysDataParameterAdapter : IDataParameter
    {
        readonly System.Data.IDataParameter _sysParameter;
        
        public SysDataParameterAdapter(System.Data.IDataParameter sysParameter)
        {
            // Rejecting null here means the property accessors never dereference null.
            if (sysParameter == null)
                throw new ArgumentNullException(nameof(sysParameter));
            _sysParameter = sysParameter;
        }

        public System.Data.IDataParameter SysParameter => _sysParameter;

        public virtual object Value { get { return _sysParameter.Value; } set { _sysParameter.Value = value; } }

        public virtual string ParameterName { get { return _sysParameter.ParameterName; } set { _sysParameter.ParameterName = value; } }
    }
}
