/*
 * Extends the table description to record a procedure's parameter list.
 */
using System.Collections.Generic;

namespace QuaveRen.Server.RestApi.Data
{
  internal sealed class ProcedureInfo : TableInfo
  {
    /// <summary>
    /// Returns the field's own list, so callers add parameters to it directly.
    /// </summary>
    public IList<ProcedureParameterInfo> Parameters => _parameters;
    private readonly IList<ProcedureParameterInfo> _parameters = new List<ProcedureParameterInfo>();
  }
}
