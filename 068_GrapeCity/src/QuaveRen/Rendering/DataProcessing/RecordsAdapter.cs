/*
 * Turns the rows of a database command into data-engine records, filling query fields from the
 * reader and computing calculated fields from compiled expressions. FromDbCommand picks the
 * wrapping: OLE DB commands are read fully on an STA worker thread, XML commands are buffered up
 * front, and others are read lazily. Each enumeration opens the connection, executes the command
 * and builds every record with a function that MakeReadRecordFn makes once per reader. Before
 * compiling, references to other calculated fields are inlined, and cyclic references are
 * rejected.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Threading;
using GrapeCity.QuaveRen.Core.Rendering.Interactivity;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.BI.Data.DataProviders.Xml;
using GrapeCity.Enterprise.Data.DataEngine;
using GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation;
using static GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation.Eval;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;
using GrapeCity.Enterprise.Data.Expressions.Parser;
using System.Data.OleDb;

namespace GrapeCity.QuaveRen.Rendering.DataProcessing
{
    using Field = GrapeCity.QuaveRen.PageReportModel.Field;
    using Eval = GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation.Eval;

    public class RecordsAdapter : IEnumerable<Record>
    {
        private readonly IDbCommand _command;
        private readonly Collection<Field> _fields;
        private readonly IExpressionContext _expressionContext;
	    private readonly CancellationToken _cancellationtoken;		

		/// <summary>
		/// Runs the command and wraps the result in a memoized enumerable record.
		/// 
		/// If an OLE DB command is used, executes the query in a separate thread and buffers all records,
		/// otherwise the records are read lazily.
		/// </summary>		
		public static Enterprise.Data.DataEngine.Extensions.IBuffer<Enterprise.Data.DataEngine.Record> FromDbCommand(IDbCommand command, Collection<Field> fields, IExpressionContext expressionContext, CancellationToken token)
	    {
		    if (command is OleDbCommand)
			    return Safe(new RecordsAdapter(command, fields, expressionContext, token));
			
			if (command is XmlCommand)
		    {				 
				// XmlCommand and MemoizeEnumerable don't work together correctly,
				// because sharing one enumerator for two enumerable (一つのenumerableで二つのenumerator) 
				// will cause the consumed position out of sync
				Enterprise.Data.DataEngine.Extensions.IBuffer<Enterprise.Data.DataEngine.Record> collection = new RecordsAdapter(command, fields, expressionContext, token).Memoize();
				collection.BufferizeAll();
				return collection;
		    }

			return new RecordsAdapter(command, fields, expressionContext, token).Memoize();
		}

		/// <summary>
		/// Executes the <paramref name="recordsAdapter"/> in a separate thread.
		/// </summary>
	    static IBuffer<T> Safe<T>(IEnumerable<T> recordsAdapter)
		{
			// The worker's result and failure are captured here and read after Join, so an
			// exception inside the thread is rethrown on the calling thread.
			IBuffer<T> data = null;
			Exception error = null;
			var thread = new Thread(state =>
			{
				try
				{
					data = recordsAdapter.Memoize();
					data.BufferizeAll();
				}
				catch (Exception e)
				{
					error = e;
				}
			});
			thread.SetApartmentState(ApartmentState.STA);
			thread.Start();
			thread.Join();
			if (error != null)
			{
				throw error;
			}

			return data;
		}

        private RecordsAdapter( IDbCommand command, Collection<Field> fields, IExpressionContext expressionContext, CancellationToken token )
        {
            _command = command;
            _fields = fields;
            _expressionContext = expressionContext;
            _cancellationtoken = token;
        }

        /// <summary>
        /// Each call runs the command anew: it opens the connection if there is one, executes the
        /// reader and yields one record per row, numbering them from 0.
        /// </summary>
        public IEnumerator<Record> GetEnumerator()
        {
			_command.Connection?.Open();
            IDataReader dataReader = _command.ExecuteReader();
			try
            {
                // Values are read through the wrapper when the reader is a SqlDataReader, but Read
                // is still called on the original reader.
                IDataReader reader = dataReader is System.Data.SqlClient.SqlDataReader ? new SqlDataReaderWrapper((System.Data.SqlClient.SqlDataReader)dataReader) : dataReader;
                var readRecordFn = MakeReadRecordFn(reader, _fields, _expressionContext);

	            var recordIndex = 0;
                // With no rows nothing is yielded, and the finally block releases the command,
                // reader and connection.
                if (dataReader.Read())
                {
                    while (true)
                    {
						if (_cancellationtoken.IsCancellationRequested)
							throw new OperationCanceledException(_cancellationtoken);

	                    // The values are taken from the current row here, before the next line
	                    // advances the reader.
	                    var record = readRecordFn(recordIndex++);
						// After the last row the reader and connection are released before the
						// final record is yielded, so they are closed even if the consumer never
						// asks again; the null reader then ends the loop and tells the finally
						// block there is nothing to release.
						if ( !dataReader.Read() )
                        {
                            dataReader.Dispose();
                            _command.Connection?.Close();
                            dataReader = null;
                        }
						yield return record;
						if (dataReader == null)
							break;
                    }
                }
            }
            finally
            {
				// Reached with a live reader when there were no rows, the consumer stopped early,
				// or an exception was thrown.
				if (dataReader != null)
				{
					_command.Cancel();
					dataReader.Dispose();
					_command.Connection?.Close();
				}
			}
                
        }

        /// <summary>
        /// Resolves each field once per reader: a column ordinal for query fields, Invalid when the
        /// data field is not a column, or a compiled expression for calculated fields; the result
        /// builds a record from the current row.
        /// </summary>
        private static Func<int, Record> MakeReadRecordFn( IDataReader reader, Collection<Field> fields, IExpressionContext expressionContext )
        {
            // Maps names case-insensitively to their slot in each record; ToDictionary throws when
            // two names are equal ignoring case.
            var dsNameIndex = Enumerable.Range(0, fields.Count)
                .ToDictionary(x => fields[x].Name, i => i, StringComparer.InvariantCultureIgnoreCase);
            var dsToReaderIdx = fields.Select(x =>
            {
                if (!string.IsNullOrEmpty(x.DataField))
                {
                    if (reader.TryGetOrdinal(x.DataField, out int ordinal))
                    {
                        return new FieldInfo {Type = FieldInfoType.Query, Index = ordinal};
                    }
                    else
                    {
                        return new FieldInfo {Type = FieldInfoType.Invalid};
                    }
                }
                // References to other calculated fields by constant name are inlined first, so
                // they do not depend on the order calculated fields are evaluated below.
                var replaced = ReplaceCalculatedFields(x, fields);
                var compileContext = new CompileContext
                {
                    FieldNameIndex = dsNameIndex
                };
                return new FieldInfo
                {
                    Type = FieldInfoType.Calculated,
                    Index = -1,
                    Eval = Eval.Compile(replaced, compileContext)
                };
            }).ToArray();
            var containsCalculatedFields = dsToReaderIdx.Any(x => x.Type == FieldInfoType.Calculated);

            return recordIndex =>
            {                
                // Invalid fields are never written and keep the default Variant.
                var fieldsValue = new Variant[dsToReaderIdx.Length];
                var record = new Record( (int)recordIndex, dsNameIndex, fieldsValue);
                for ( int i = 0; i < dsToReaderIdx.Length; i++ )
                {
                    var fieldInfo = dsToReaderIdx[i];
                    switch (fieldInfo.Type)
                    {
                        case FieldInfoType.Query:
                            fieldsValue[i] = reader.GetVariantValue(fieldInfo.Index);
                            break;
                        default:
                            break;
                    }
                }
                // Calculated fields run only after all query fields are filled, since they read
                // the record; e.g. with A from a column holding 5 and B = Fields!A.Value + 1, B
                // gets 6.
                if (containsCalculatedFields)
                {
                    var evalContext = new Context(record, expressionContext, null);
	                for (int i = 0; i < dsToReaderIdx.Length; i++)
	                {
		                var fieldInfo = dsToReaderIdx[i];
		                if (fieldInfo.Type == FieldInfoType.Calculated)
			                fieldsValue[i] = fieldInfo.Eval(evalContext);
	                }
                }
                return record;
            };

        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        internal static ExpressionInfo ReplaceCalculatedFields(Field rdlField, Collection<Field> fields)
        {
            var visitedFields = new HashSet<string>(new[] { rdlField.Name }, StringComparer.InvariantCultureIgnoreCase);
            return rdlField.Value.ReplaceFields(MakeReplaceFn(visitedFields, fields));
        }
        static Func<ExpressionInfo, ExpressionInfo, ExpressionInfo> MakeReplaceFn(HashSet<string> visitedFields, Collection<Field> fields)
        {
            // Receives the original reference and its field-name expression; only constant names
            // are resolved, anything else is returned unchanged.
            return (original, fieldName) =>
            {
                if (fieldName.IsConstant)
                {
                    var fieldValueStr = fieldName.EvalConstString();
                    // visitedFields holds the names on the current expansion chain; e.g. with A =
                    // Fields!B and B = Fields!A, expanding A visits {A}, B adds {A, B}, and B's
                    // reference to A throws.
                    if (visitedFields.Contains(fieldValueStr))
                        throw new InvalidOperationException("A cyclic reference was found in the calculated fields.");
                    // A copy per branch keeps sibling references apart, so an expression using B
                    // twice is not taken for a cycle.
                    var branchFields = new HashSet<string>(visitedFields, StringComparer.InvariantCultureIgnoreCase) { fieldValueStr };
                    var field = fields.FirstOrDefault(t => string.Equals(t.Name, fieldValueStr, StringComparison.InvariantCultureIgnoreCase));
                    if (field != null)
                    {
                        // A calculated field is expanded recursively into its own expression, a
                        // query field keeps its original reference, and an unknown name becomes
                        // =Nothing.
                        if (string.IsNullOrEmpty(field.DataField))
                            return field.Value.ReplaceFields(MakeReplaceFn(branchFields, fields));
                        return original;
                    }
                    else
                        return "=Nothing";
                }
                return original;
            };
        }

        enum FieldInfoType
        {
            Query,
            Invalid,
            Calculated,
        }
        /// <summary>
        /// Index is the reader ordinal for Query and -1 for Calculated; Eval is set only for
        /// Calculated.
        /// </summary>
        struct FieldInfo
        {
            public FieldInfoType Type;
            public int Index;
            public EvalFn Eval;
        }
    }
}
