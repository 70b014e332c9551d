/*
 * Base data reader for the text providers. Both indexers route through GetValue and GetOrdinal,
 * leaving subclasses to supply GetValue, GetOrdinal, GetName, GetFieldType, FieldCount and Read.
 * The typed getters, GetValues, IsDBNull, GetSchemaTable, enumeration and Close throw
 * NotImplementedException unless a subclass overrides them. NextResult reports a single result
 * set, and Depth, IsClosed, RecordsAffected and HasRows read readonly fields that nothing here
 * assigns.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.Common;

namespace GrapeCity.BI.Data.DataProviders.DataProviders
{
    // ReSharper disable once InconsistentNaming
    public abstract class TextDbDataReader : DbDataReader
    {
        #region DbDataReader implementation

        public override object this[int ordinal]
        {
            get { return GetValue(ordinal); }
        }

        public override object this[string name]
        {
            // Resolves the name on every access; whatever ordinal the subclass returns, including
            // -1, goes straight to GetValue.
            get { return GetValue(GetOrdinal(name)); }
        }

        public override int Depth { get { return _depth; } }
        /// <summary>
        /// Readonly with no constructor to set it, so Depth is always 0.
        /// </summary>
        private readonly int _depth;

        public override bool GetBoolean(int ordinal)
        {
            throw new NotImplementedException();
        }

        public override byte GetByte(int ordinal)
        {
            throw new NotImplementedException();
        }

        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length)
        {
            throw new NotImplementedException();
        }

        public override char GetChar(int ordinal)
        {
            throw new NotImplementedException();
        }

        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length)
        {
            throw new NotImplementedException();
        }

        public override string GetDataTypeName(int ordinal)
        {
            throw new NotImplementedException();
        }

        public override IEnumerator GetEnumerator()
        {
            throw new NotImplementedException();
        }

        public override int GetValues(object[] values)
        {
            throw new NotImplementedException();
        }

        public override Guid GetGuid(int ordinal)
        {
            throw new NotImplementedException();
        }

        public override short GetInt16(int ordinal)
        {
            throw new NotImplementedException();
        }

        public override int GetInt32(int ordinal)
        {
            throw new NotImplementedException();
        }

        public override long GetInt64(int ordinal)
        {
            throw new NotImplementedException();
        }

        public override bool IsDBNull(int ordinal)
        {
            throw new NotImplementedException();
        }

        public override DateTime GetDateTime(int ordinal)
        {
            throw new NotImplementedException();
        }

        public override string GetString(int ordinal)
        {
            throw new NotImplementedException();
        }

        public override bool IsClosed { get { return _isClosed; } }
        /// <summary>
        /// Never assigned, so IsClosed always reports false.
        /// </summary>
        private readonly bool _isClosed;

        public override decimal GetDecimal(int ordinal)
        {
            throw new NotImplementedException();
        }

        public override double GetDouble(int ordinal)
        {
            throw new NotImplementedException();
        }

        public override float GetFloat(int ordinal)
        {
            throw new NotImplementedException();
        }

        public override DataTable GetSchemaTable()
        {
            throw new NotImplementedException();
        }

        public override bool NextResult()
        {
            // False tells callers there is only one result set.
            return false;
        }

        public override void Close()
        {
            throw new NotImplementedException();
        }

        public override int RecordsAffected { get { return _recordsAffected; } }
        /// <summary>
        /// Never assigned, so RecordsAffected is always 0.
        /// </summary>
        private readonly int _recordsAffected;
        
        public override bool HasRows
        {
            get { return _hasRows; }
        }
        /// <summary>
        /// Left at false, so a subclass that knows whether rows exist must override HasRows, as
        /// XPathDataReader does.
        /// </summary>
        private readonly bool _hasRows;

        #endregion

    }
}
