/*
 * An empty sealed attribute that holds no data, so only its presence matters.
 */
using GrapeCity.QuaveRen.Rdl.Json.Design;
using System;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
  sealed class ConverterMarkerAttribute : Attribute
  {
  }
}
