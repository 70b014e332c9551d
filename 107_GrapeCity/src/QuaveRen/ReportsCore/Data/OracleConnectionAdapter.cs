/*
 * Adapts parameter handling for Oracle SQL text. Multivalue parameters become quoted,
 * comma-separated literals, and parameter names get the colon prefix before the base pattern is
 * built.
 */
using System.Linq;
using GrapeCity.BI.Data.DataProviders;
using System;
using System.Data.Common;
using GrapeCity.BI.Data;

namespace GrapeCity.QuaveRen.ReportsCore.Data
{
    public sealed class OracleConnectionAdapter : DbConnectionAdapter
    {
        public static OracleConnectionAdapter Instance = new OracleConnectionAdapter();

        public OracleConnectionAdapter()
            :
            base(-1)
        {
        }


        protected override string MultivalueParameterValueToString(object[] parameterArrayValue)
        {
            // Each value is formatted invariantly and quoted with embedded quotes doubled, so {1,
            // "it's"} becomes '1','it''s'.
            return string.Join(",", parameterArrayValue.Select(parameterValue => "'" + Convert.ToString(parameterValue, System.Globalization.CultureInfo.InvariantCulture).Replace("'", "''") + "'"));
        }

        protected override string CreateParameterNamePattern(string name)
        {
            // Only unprefixed names get a colon, so "id" becomes ":id" and ":id" is not doubled.
            if (!name.StartsWith(":"))
            {
                name = string.Format(":{0}", name);
            }

            return base.CreateParameterNamePattern(name);
        }
    }
}
