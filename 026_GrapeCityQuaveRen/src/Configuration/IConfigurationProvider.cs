// Moved unchanged out of ConfigurationServiceMissing.cs (its IConfigurationManager names the report item configuration, not built yet): PageReport takes this provider.
using System;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Configuration
{
  public interface IConfigurationProvider
  {
    ///<summary>
    ///The xml configuration's content.
    ///</summary>
    string Content { get; }
  }
}
