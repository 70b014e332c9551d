/*
 * A text connection whose commands are CsvCommand instances bound to it. It also holds an optional
 * function that maps a locator string to a stream, exposed through IResourceLocatorEnabled.
 */
using System;
using System.IO;
using System.Data.Common;
using GrapeCity.BI.Data.DataProviders;
using GrapeCity.BI.Data.DataProviders.TextProvidersBase;

namespace GrapeCity.QuaveRen.Core.DataProviders.Compression
{
	internal sealed class CsvConnection : TextDbConnection, IResourceLocatorEnabled
	{
		private Func<string, Stream> _locator;

		protected override DbCommand CreateDbCommand()
		{
			return new CsvCommand(string.Empty, this);
		}

		/// <summary>Specifies the resource locator in which the CSV data is searched.</summary>
		[Obsolete]
		public Func<string, Stream> ResourceLocator
		{
			get
			{
				return _locator;
			}
			set
			{
				_locator = value;
			}
		}

		public CsvConnection()
		{
		}
	}
}
