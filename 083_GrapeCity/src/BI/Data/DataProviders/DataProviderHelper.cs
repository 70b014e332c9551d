using System;
using System.Data;

namespace GrapeCity.BI.Data.DataProviders
{
    using GrapeCity.QuaveRen.Diagnostics;

    /// <summary>
    /// Utility helper class to deal with data providers.
    /// </summary>
    public static class DataProviderHelper
	{
		/// <summary>
		/// Opens specified connection and returns whether connection was opened successfully or not.
		/// </summary>
		/// <param name="connection">Specified connection to open, if already open exits with success.</param>
		/// <param name="connectionWasAlreadyOpen">Indicates whether connection had been opened before, or not.</param>
		/// <returns>True if connection was successfully opened, false otherwise.</returns>
		public static bool OpenConnectionSafely(IDbConnection connection, out bool connectionWasAlreadyOpen)
		{
			// Every path assigns both the result and the out flag before returning.
			bool isConnectionOpen;
			if (connection != null)
			{
				// Any state other than Open, including Connecting or Broken, leads to an Open
				// call.
				if (connection.State != ConnectionState.Open)
				{
					// Mark connection as newly opened
					connectionWasAlreadyOpen = false;

					try
					{
						// Open failures are traced and turned into false, so callers must check
						// the result rather than catch.
						connection.Open();
						isConnectionOpen = true;
					}
					catch (Exception ex)
					{
						isConnectionOpen = false;
                        // The message text is appended before formatting, so braces in it can
                        // break the format call.
                        DiagContext.Data.TraceError("Error Opening connection for connection '{0}'. Details:" + ex.Message, connection.GetType().FullName);
					}
				}
				else
				{
					// Mark connection as previously opened
					isConnectionOpen = true;
					// Callers can use this flag to close only connections they opened themselves.
					connectionWasAlreadyOpen = true;
				}
			}
			else
			{
				// Null connection means failure
				isConnectionOpen = false;
				// A null connection reports failure and not-already-open.
				connectionWasAlreadyOpen = false;
			}

			return isConnectionOpen;
		}

		/// <summary>
		/// Clones command without any exceptions, typically since clone is best effort.
		/// </summary>
		/// <param name="source">Source command.</param>
		/// <param name="cloneParameters">Clone parameters.</param>
		/// <returns>Cloned command.</returns>
		public static IDbCommand CloneCommandSafely(IDbCommand source, bool cloneParameters)
		{
			// NOTE: This is a BEST EFFORT. Do not throw exceptions here.

			IDbCommand clone = null;
			// Any failure is traced and the partially built clone, or null, is returned; nothing
			// throws out.
			try
			{
				// Without a source connection there is nothing to create from, so null is
				// returned.
				if (source != null &&
					source.Connection != null)
				{
					// Create unique command for each enumerator, ensure connection do not change till enumeration is done.
					clone = source.Connection.CreateCommand();
					// A provider may return null from CreateCommand; the clone then stays null.
					if (clone != null)
					{
						// Transaction and connection are not copied, beyond the connection that
						// created the clone.
						clone.CommandText = source.CommandText;
						clone.CommandTimeout = source.CommandTimeout;
						clone.CommandType = source.CommandType;
						if(cloneParameters)
						{
						    // The cast requires each parameter to be IDbDataParameter; otherwise
						    // the loop throws and is caught below, leaving a clone with only part
						    // of its parameters.
						    foreach (IDbDataParameter param in source.Parameters)
						    {
						        // Parameters are created by the clone so that they belong to its
						        // provider.
						        IDbDataParameter delegateParam = clone.CreateParameter();
                                if (delegateParam != null)
                                {
                                    delegateParam.ParameterName = param.ParameterName;
                                    delegateParam.Precision = param.Precision;
                                    delegateParam.Scale = param.Scale;
                                    delegateParam.Size = param.Size;
                                    delegateParam.SourceColumn = param.SourceColumn;
                                    delegateParam.SourceVersion = param.SourceVersion;
                                    // Direction and DbType are not copied and keep the new
                                    // parameter's defaults.
                                    delegateParam.Value = param.Value;
                                    clone.Parameters.Add(delegateParam);
                                }
						    }
						}
					}
				}
			}
			catch (Exception ex)
			{
				// A null source is reported as "null" in the trace.
				DiagContext.Data.TraceError("Error cloning command type '{0}'. Details:'{1}'", ((source != null) ? source.GetType().FullName : "null"), ex.ToString());
			}

			return clone;
		}
	}
}
