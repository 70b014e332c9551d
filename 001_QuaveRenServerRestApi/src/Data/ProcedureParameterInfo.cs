/*
 * Holds one procedure parameter's name, .NET type, whether it has a default, and whether it is
 * supported.
 */
using System;

namespace QuaveRen.Server.RestApi.Data
{
  internal sealed class ProcedureParameterInfo
  {
    public string Name { get; set; }
    public Type DataType { get; set; }
    public bool HasDefault { get; set; }
    public bool IsSupported { get; set; }
  }
}
