/*
 * Reads the rows of a database command as engine records, one variant array per row, in the order
 * of the report's declared fields. FromDbCommand wraps the adapter in a memoizing buffer and reads
 * all rows at once for OLE DB commands, on a dedicated STA thread, and for XML commands. Each
 * enumeration opens the connection and runs the command. MakeReadRecordFn then builds a per-row
 * function that copies query columns and evaluates calculated fields. Those fields' expressions
 * are first expanded by ReplaceCalculatedFields, which inlines references to other calculated
 * fields and rejects cycles.
 */
namespace GrapeCity.QuaveRen.Rendering.DataProcessing
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Data;
    using System.Linq;
    using System.Runtime.ExceptionServices;
    using System.Threading;
    using DataEngine = GrapeCity.Enterprise.Data.DataEngine;
    using ExpressionEvaluation = Enterprise.Data.DataEngine.ExpressionEvaluation;
    using Rdl = GrapeCity.QuaveRen.PageReportModel;
    using QuaveRen.Document;
    using QuaveRen.Rendering.Tools;
    using System.Data.SqlClient;
    using System.Data.OleDb;
    using static Enterprise.Data.DataEngine.DataDefinitions;
    using Enterprise.Data.DataEngine.DataProcessing;
    using Enterprise.Data.DataEngine.Expressions;
    using Enterprise.Data.DataEngine.Extensions;
    using Rendering.Cache;
    using Core.Rendering.Charts;
    using Rdl.Tools;
    using GrapeCity.BI.Data.DataProviders.Xml;

    public class RecordsAdapter : IEnumerable<DataEngine.Record>
    {
        private readonly IDbCommand _command;
        /// <summary>
        /// Declared report fields. Their order fixes the slot order of every record's variant
        /// array.
        /// </summary>
        private readonly Collection<Rdl.Field> _fields;

        private readonly ExpressionEvaluation.IExpressionContext _expressionContext;
        private readonly CancellationToken _cancellationtoken;

        public static IBuffer<DataEngine.Record> FromDbCommand(IDbCommand command, 
            Collection<Rdl.Field> fields, 
            ExpressionEvaluation.IExpressionContext expressionContext,
            CancellationToken token)
        {
            if (command is OleDbCommand)
            {// results of OleDbCommand are read fully on a separate STA thread
                return Safe(new RecordsAdapter(command, fields, expressionContext, token));
            }
            
            if (command is XmlCommand)
            {// results of XmlCommand are read fully as well
                var buffer = new RecordsAdapter(command, fields, expressionContext, token).Memoize();
                buffer.BufferizeAll();
                return buffer;
            }
            return new RecordsAdapter(command, fields, expressionContext, token).Memoize();
        }

        /// <summary>
        /// Buffers everything on a new thread and blocks until it ends. An exception caught there
        /// is rethrown on the calling thread, so a read failure still reaches the caller of
        /// FromDbCommand.
        /// </summary>
        private static IBuffer<T> Safe<T>(IEnumerable<T> recordsAdapter)
        {
            var exc = default(Exception);
            var data = default(IBuffer<T>);
            var thread = new Thread(_ =>
            {
                try
                {
                    data = recordsAdapter.Memoize();
                    data.BufferizeAll();
                }
                catch (Exception e)
                {
                    exc = e;
                }
            });
            // The apartment state has to be set before Start. Joining at once keeps the call
            // synchronous for the caller.
            thread.SetApartmentState(ApartmentState.STA);

            thread.Start();
            thread.Join();
            if (exc != null)
                throw exc;
            return data;
        }

        private RecordsAdapter(IDbCommand command, 
            Collection<Rdl.Field> fields, 
            ExpressionEvaluation.IExpressionContext expressionContext,
            CancellationToken token)
        {
            _command = command;
            _fields = fields;
            _expressionContext = expressionContext;
            _cancellationtoken = token;
        }

        public IEnumerator<DataEngine.Record> GetEnumerator()
        {
            _command.Connection?.Open();
            var reader = _command.ExecuteReader();
            try
            {
                // Supplying the SqlDataReader to a wrapper which implements IDataReader
                IDataReader safeReader = reader is SqlDataReader sqlReader ? (IDataReader)new SqlDataReaderWrapper(sqlReader) : reader;
                var readRecord = MakeReadRecordFn(safeReader, _fields, _expressionContext);

                int index = 0;
                // The reader stays one row ahead: after a record is built, the next Read shows
                // whether it was the last. The reader and connection are then released before that
                // final record is yielded, not when the consumer next asks.
                if (reader.Read())
                    while (true)
                    {
                        // Checked once per row, before the row is materialized.
                        if (_cancellationtoken.IsCancellationRequested)
                            throw new OperationCanceledException(_cancellationtoken);
                        var record = readRecord(index++);
                        if (!reader.Read())
                        {
                            reader.Dispose();
                            _command.Connection?.Close();
                            reader = null;
                        }

                        yield return record;

                        // A null reader means the last record has been handed out.
                        if (reader == null)
                            break;
                    }

                readRecord = null;
            }
            finally
            {
                // A non-null reader means enumeration stopped early through disposal, cancellation
                // or an exception. The pending command is cancelled before the reader and
                // connection are released.
                if (reader != null)
                {
                    _command.Cancel();
                    reader.Dispose();
                    _command.Connection?.Close();
                }
            }
        }

        private static Func<int, Enterprise.Data.DataEngine.Record> MakeReadRecordFn(IDataReader reader, Collection<Rdl.Field> fields, ExpressionEvaluation.IExpressionContext expressionContext)
        {
            // Case-insensitive name-to-slot map. Fields named "Amount" and "amount" would make
            // ToDictionary throw on the duplicate key.
            var dsNameIndex = Enumerable.Range(0, fields.Count).ToDictionary(x => fields[x].Name, i => i, StringComparer.InvariantCultureIgnoreCase);

            // Each field resolves once per enumeration. It becomes a compiled expression when it
            // has no DataField, or a reader ordinal. If the column is missing it becomes Invalid,
            // and its slot keeps the default Variant.
            var dsToReaderIdx = fields.Select(x =>
            {

                if (string.IsNullOrEmpty(x.DataField))
                {
                    var replacedCalculatedFieldsValue = ReplaceCalculatedFields(x, fields);

                    var compileContext = new ExpressionEvaluation.Eval.CompileContext() { FieldNameIndex = dsNameIndex };

                    return new FieldInfo
                    {
                        Type = FieldInfoType.Calculated,
                        Index = -1,
                        Eval = ExpressionEvaluation.Eval.Compile(replacedCalculatedFieldsValue, compileContext)
                    };
                }

                if (reader.TryGetOrdinal(x.DataField, out int ordinal))
                {
                    return new FieldInfo
                    {
                        Type = FieldInfoType.Query,
                        Index = ordinal,
                    };
                }

                return new FieldInfo
                {
                    Type = FieldInfoType.Invalid,
                };
            }).ToArray();

            bool containsCalculatedFields = dsToReaderIdx.Any(x => x.Type == FieldInfoType.Calculated);
            return recordIndex =>
            {
                var n = dsToReaderIdx.Length;

                // A fresh array per row is needed because the record holds this array and the
                // loops fill it afterwards. Reusing one array would change records already
                // returned.
                var variantArray = new DataEngine.Variant[n];

                DataEngine.Record record = new DataEngine.Record(recordIndex, dsNameIndex, variantArray);
                for (var i = 0; i < n; ++i)
                {
                    var reference = dsToReaderIdx[i];

                    if (reference.Type == FieldInfoType.Query)
                        variantArray[i] = reader.GetVariantValue(reference.Index);
                }

                // Runs after every query column is filled, so expressions see this row's query
                // values. References between calculated fields were inlined at compile time, so
                // the order among them does not matter.
                if (containsCalculatedFields)
                {
                    var ctx = new ExpressionEvaluation.Eval.Context(record, expressionContext, null, 0);
                    for (var i = 0; i < n; ++i)
                    {
                        var reference = dsToReaderIdx[i];
                        if (reference.Type == FieldInfoType.Calculated)
                            variantArray[i] = reference.Eval(ctx);
                    }
                }

                return record;
            };
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        internal static GrapeCity.Enterprise.Data.Expressions.ExpressionInfo ReplaceCalculatedFields(Rdl.Field rdlField,Collection<Rdl.Field> fields)
        {
            // Seeding the set with the field's own name makes a self-reference count as a cycle.
            var visitedFields = new HashSet<string>(new[] { rdlField.Name }, StringComparer.InvariantCultureIgnoreCase);
            return rdlField.Value.ReplaceFields(MakeReplaceFn(visitedFields, fields));
        }

        static private Func<GrapeCity.Enterprise.Data.Expressions.ExpressionInfo, GrapeCity.Enterprise.Data.Expressions.ExpressionInfo, GrapeCity.Enterprise.Data.Expressions.ExpressionInfo> MakeReplaceFn(HashSet<string> visitedFields, Collection<Rdl.Field> fields)
        {
            // Applied to each field reference in an expression. Non-constant names are left as
            // written. For Total = Fields!Net + Fields!Tax, where Net has no DataField and Tax has
            // one, Net is replaced by its own expanded expression and Tax is kept. If A refers to
            // B and B refers to A, this throws.
            return (original, fieldName) =>
            {
                if (!fieldName.IsConstant)
                    return original;
                var fieldValueStr = fieldName.EvalConstString();

                if (visitedFields.Contains(fieldValueStr))
                    throw new InvalidOperationException("A cyclic reference was found in the calculated fields.");

                // Each branch gets a copy, so a field used twice along separate paths is not
                // mistaken for a cycle.
                var nestedVisitedFields = new HashSet<string>(visitedFields, StringComparer.InvariantCultureIgnoreCase) { fieldValueStr };

                var matchedByRdlField = fields.FirstOrDefault(t => string.Equals(t.Name, fieldValueStr, StringComparison.InvariantCultureIgnoreCase));

                return matchedByRdlField != null
                    ? string.IsNullOrEmpty(matchedByRdlField.DataField) ? matchedByRdlField.Value.ReplaceFields(MakeReplaceFn(nestedVisitedFields, fields)) : original
                    : "=Nothing";
            };
        }

        /// <summary>
        /// Index matters only for Query entries, and Eval only for Calculated ones.
        /// </summary>
        private struct FieldInfo
        {
            public FieldInfoType Type;
            public int Index;
            public ExpressionEvaluation.Eval.EvalFn Eval;
        }

        enum FieldInfoType
        {
            Query,
            Invalid,
            Calculated,
        }
    }
}
