/*
 * Turns a report data command into records read from a newly opened provider connection. Scan
 * wraps the lazy RecordSet either in Memoize directly or, for two named providers, in Safe, which
 * buffers everything on a separate STA thread before returning. RecordSet opens the connection,
 * may begin a transaction, runs the reader and yields one record per row, checking the token
 * between rows.
 */
using System.Threading;
using GrapeCity.Enterprise.Data.DataEngine;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;

namespace GrapeCity.BI.Data
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using GrapeCity.BI.Data.Common;
	using GrapeCity.BI.Data.Definition.RelationalModel;
	using GrapeCity.BI.Utility;
	using GrapeCity.QuaveRen;
	using GrapeCity.QuaveRen.ReportsCore.AssemblyResources;
    using GrapeCity.QuaveRen.Extensibility.Data;

    internal static class RecordScanner
	{
		public static IEnumerable<Record> Scan(Command command, CancellationToken token)
		{
		    // The provider name match is exact and case-sensitive, so any other spelling takes the
		    // Memoize path and is read on the enumerating thread.
		    return command.Connection.DataProviderName == "OLEDB" || command.Connection.DataProviderName == "XML"
		        ? Safe(new RecordSet(command, token))
		        : new RecordSet(command, token).Memoize();
		}

        static IEnumerable<T> Safe<T>(IEnumerable<T> recordsAdapter)
        {
            IBuffer<T> data = null;
            Exception error = null;
            // The worker fills the captured data or error locals, and Join makes the caller wait
            // until the buffering call returns or fails before either local is read.
            System.Threading.Thread thread = new Thread(state =>
            {
                try
                {
                    data = recordsAdapter.Memoize();
                    data.BufferizeAll();
                }
                catch (Exception ex)
                {
                    error = ex;
                }
            });
            // The apartment state has to be set before Start, since a started thread cannot be
            // switched to STA.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            if (error != null) throw error;
            return data;
        }

		class RecordSet : IEnumerable<Record>
		{
			readonly Command _command;
			readonly CancellationToken _token;

			public RecordSet(Command command, CancellationToken token)
			{
				_command = command;
				_token = token;
			}

			/// <summary>
			/// As an iterator, none of this body runs until the first MoveNext, and each new
			/// enumeration opens its own connection.
			/// </summary>
			public IEnumerator<Record> GetEnumerator()
			{
                using (var connection = _command.Connection.InitializeNewConnection())
                {
                    connection.Open();
                    var transaction = _command.Connection.UseTransaction ? connection.BeginTransaction() : null;
                    Action act = () =>
                    {
                        if (transaction != null) transaction.Commit();
                    };
                    // Disposing this wrapper runs the commit, so it happens after the reader and
                    // command are disposed but before the connection is closed.
                    using (new Disposable(act))
                    {
                        IDbCommand tempCommand;
                        IDataReader reader;
                        // Only command creation and execution are wrapped here, so errors from
                        // Open surface as they are, while non-report errors here become a
                        // ReportException with code UnableToCreateConnection.
                        try
                        {
                            tempCommand = _command.CreateCommand(connection, transaction);
                            reader = _command.ExecuteReader(tempCommand);
                        }
                        catch (ReportException)
                        {
                            throw;
                        }
                        catch (Exception ex)
                        {
                            var ex2 = new ReportException(DdrResources.GetString(
                                DdrResources.ResourceKey.UnableToCreateConnection), ex);
                            ex2.ErrorCode = ReportProcessingError.UnableToCreateConnection;
                            throw ex2;
                        }
                        using (reader)
						{
							var fieldNameIndex = reader.FieldNameIndex();

							int recordIndex = 0;

							while (reader.Read())
							{
                                // The token is checked after each successful Read, before the row
                                // is converted; the enclosing usings then close the reader, run
                                // the commit action and dispose the connection.
                                if (_token.IsCancellationRequested)
                                {
                                    tempCommand.Cancel();
                                    tempCommand.Dispose();
                                    throw new OperationCanceledException(_token);
                                }
								// Indices count from zero in read order, so the third row gets
								// index 2.
								Record record = reader.ReadRecord(recordIndex++, fieldNameIndex);

								yield return record;
							}
                        }
                        tempCommand.Dispose();
                    }
                }
			}

            IEnumerator IEnumerable.GetEnumerator()
			{
				return GetEnumerator();
			}
		}

        /// <summary>
        /// Adapts an Action to IDisposable so a using block can run it; each Dispose call runs the
        /// action again.
        /// </summary>
        class Disposable : IDisposable
        {
            readonly Action _dispose;
            public Disposable(Action dispose) { _dispose = dispose; }
            public void Dispose() { _dispose(); }
        }
    }
}
