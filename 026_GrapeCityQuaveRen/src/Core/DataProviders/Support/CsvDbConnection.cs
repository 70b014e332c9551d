/*
 * A text connection whose commands are CsvDbCommand instances bound to it. Its ResourceLocator
 * delegate is what those commands call to open a named CSV resource as a stream.
 */
using System;
using System.Data.Common;
using GrapeCity.BI.Data.DataProviders;
using GrapeCity.BI.Data.DataProviders.DataSet;
using GrapeCity.BI.Data.DataProviders.Csv;
using GrapeCity.BI.Data.DataProviders.TextProvidersBase;
using System.IO;

namespace GrapeCity.QuaveRen.Core.DataProviders.Support
{
  internal sealed class CsvDbConnection :  TextDbConnection, IResourceLocatorEnabled
  {
    Func<String, Stream> resourceLocator;

    protected override DbCommand CreateDbCommand()
    {
      return new CsvDbCommand(string.Empty, this);
    }

    public Func<String, Stream> ResourceLocator
    {
      get { return resourceLocator; }
      set { resourceLocator = value; }
    }
  }
}
