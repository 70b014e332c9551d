/*
 * Describes an XML node by its name and its attribute name-value pairs.
 */
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Web.Design
{
  internal interface IXmlNodeDescription
  {
    string Name { get; }
    IDictionary<string, string> Attributes { get; }
  }
}
