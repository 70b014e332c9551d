/*
 * A text-provider connection whose commands are StringDbCommand objects built with empty command
 * text and bound to this connection.
 */
using System.Data.Common;
using GrapeCity.BI.Data.DataProviders.TextProvidersBase;

namespace GrapeCity.QuaveRen.Core.DataProviders.Support
{
	internal sealed class EmbeddedTextConnection : TextDbConnection
	{
		protected override DbCommand CreateDbCommand()
		{
			return new StringDbCommand(string.Empty, this);
		}
	}
}
