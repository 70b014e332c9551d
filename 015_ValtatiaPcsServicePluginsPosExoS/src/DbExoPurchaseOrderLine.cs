/*
 * Maps rows of the CR_POLINES table to change-tracked objects and moves them between SQL Server
 * and memory, one record at a time or in bulk. Reads go through CreateSelect or CreateCount and
 * build objects from each reader row, either by fixed column position or through the name lookups
 * cached in Ordinals. Property setters raise PropertyChanged and set a dirty flag, and together
 * with the new flag it decides whether Save issues an INSERT, an UPDATE or nothing. Bulk save,
 * sync and delete upload records into a session temporary table named #Source with SqlBulkCopy,
 * run one MERGE or DELETE against it, then drop it, so two such calls cannot overlap on one
 * connection.
 */
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;

namespace Valtatia.PcsServicePlugins.PosExoSaleExport
{
    /// <summary>
    /// One instance stands for one CR_POLINES row. m_blnIsNew and m_blnIsDirty record whether the
    /// row still has to be inserted or updated, and every save path clears both once the database
    /// has accepted the row.
    /// </summary>
    public class DbExoPurchaseOrderLine : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing delegate for PropertyChanged. The custom accessors below combine handlers into
        /// it, and RaisePropertyChanged reads it to invoke them.
        /// </summary>
        private event PropertyChangedEventHandler PropertyChangedEvent;
        public event PropertyChangedEventHandler PropertyChanged
        {
            // Combines the new handler with a snapshot of the delegate and swaps it in only if no
            // other thread replaced the field in the meantime; otherwise CompareExchange returns
            // the newer delegate and the loop retries with it, so concurrent subscriptions are not
            // lost.
            add
            {
                PropertyChangedEventHandler oHandler = PropertyChangedEvent;
                PropertyChangedEventHandler oOldHandler;
                do
                {
                    oOldHandler = oHandler;
                    PropertyChangedEventHandler oNewHandler = (PropertyChangedEventHandler)Delegate.Combine(oOldHandler, value);
                    oHandler = System.Threading.Interlocked.CompareExchange(ref PropertyChangedEvent, oNewHandler, oOldHandler);
                }
                while (oHandler != oOldHandler);
            }
            // Same compare-and-swap loop as add. Delegate.Remove returns the list unchanged when
            // the handler is not subscribed, and returns null once the last handler is removed,
            // which RaisePropertyChanged treats as no subscribers.
            remove
            {
                PropertyChangedEventHandler oHandler = PropertyChangedEvent;
                PropertyChangedEventHandler oOldHandler;
                do
                {
                    oOldHandler = oHandler;
                    PropertyChangedEventHandler oNewHandler = (PropertyChangedEventHandler)Delegate.Remove(oOldHandler, value);
                    oHandler = System.Threading.Interlocked.CompareExchange(ref PropertyChangedEvent, oNewHandler, oOldHandler);
                }
                while (oHandler != oOldHandler);
            }
        }

        /// <summary>
        /// Caches the column index of each field for one result set, so rows can be read by name
        /// from queries whose column order or column set differs from CreateSelect. A value of -1
        /// means the column is absent, and the matching constructor then leaves that field at its
        /// default.
        /// </summary>
        public sealed class Ordinals
        {
            public int FieldSEQNO;
            public int FieldACCNO;
            public int FieldINVNO;
            public int FieldHDR_SEQNO;
            public int FieldSTOCKCODE;
            public int FieldDESCRIPTION;
            public int FieldQUANTITY;
            public int FieldUNITPRICE;
            public int FieldUNITPRICE_INCTAX;
            public int FieldBRANCHNO;
            public int FieldTAXRATE;
            public int FieldLINETOTAL_TAX;
            public int FieldLINETOTAL_INCTAX;
            public int FieldTRANSDATE;
            public int FieldX_VALTATIA_HDR_ID;
            public int FieldX_VALTATIA_LINE_ID;

            /// <summary>
            /// Builds the lookup from the reader's current schema, so it has to be created after
            /// the query has run and can be reused for every row of the same reader. With prefix
            /// "l_", a column named L_SEQNO is lowercased to "l_seqno" and becomes FieldSEQNO; the
            /// prefix itself is prepended exactly as given.
            /// </summary>
            public Ordinals(SqlDataReader drReader, string strFieldPrefix = null)
            {
                // convert all field names to lower case once to avoid repeated conversions
                var arrFieldNames = new List<string>();
                // Reads each column name once. If two columns share a lowercased name, IndexOf
                // later picks the first one.
                for (int intIndex = 0, loopTo = drReader.FieldCount - 1; intIndex <= loopTo; intIndex++)
                    arrFieldNames.Add(drReader.GetName(intIndex).ToLower());
                // IndexOf returns -1 when no column has this name, which the reader constructor
                // uses to skip the field.
                FieldSEQNO = arrFieldNames.IndexOf((strFieldPrefix ?? string.Empty) + "seqno");
                FieldACCNO = arrFieldNames.IndexOf((strFieldPrefix ?? string.Empty) + "accno");
                FieldINVNO = arrFieldNames.IndexOf((strFieldPrefix ?? string.Empty) + "invno");
                FieldHDR_SEQNO = arrFieldNames.IndexOf((strFieldPrefix ?? string.Empty) + "hdr_seqno");
                FieldSTOCKCODE = arrFieldNames.IndexOf((strFieldPrefix ?? string.Empty) + "stockcode");
                FieldDESCRIPTION = arrFieldNames.IndexOf((strFieldPrefix ?? string.Empty) + "description");
                FieldQUANTITY = arrFieldNames.IndexOf((strFieldPrefix ?? string.Empty) + "quantity");
                FieldUNITPRICE = arrFieldNames.IndexOf((strFieldPrefix ?? string.Empty) + "unitprice");
                FieldUNITPRICE_INCTAX = arrFieldNames.IndexOf((strFieldPrefix ?? string.Empty) + "unitprice_inctax");
                FieldBRANCHNO = arrFieldNames.IndexOf((strFieldPrefix ?? string.Empty) + "branchno");
                FieldTAXRATE = arrFieldNames.IndexOf((strFieldPrefix ?? string.Empty) + "taxrate");
                FieldLINETOTAL_TAX = arrFieldNames.IndexOf((strFieldPrefix ?? string.Empty) + "linetotal_tax");
                FieldLINETOTAL_INCTAX = arrFieldNames.IndexOf((strFieldPrefix ?? string.Empty) + "linetotal_inctax");
                FieldTRANSDATE = arrFieldNames.IndexOf((strFieldPrefix ?? string.Empty) + "transdate");
                FieldX_VALTATIA_HDR_ID = arrFieldNames.IndexOf((strFieldPrefix ?? string.Empty) + "x_valtatia_hdr_id");
                FieldX_VALTATIA_LINE_ID = arrFieldNames.IndexOf((strFieldPrefix ?? string.Empty) + "x_valtatia_line_id");
            }
        }

        /// <summary>
        /// CommandTimeout is measured in seconds, so every command built here may run for up to
        /// 30000 seconds (about eight hours and twenty minutes) before it times out.
        /// </summary>
        public const int SQLTIMEOUT = 30000;
        /// <summary>
        /// Name of the extra bulk-merge column that carries each record's dirty flag. It appears in
        /// CreateBulkMergeTable and in the MERGE's WHEN MATCHED test, and it has to stay equal to
        /// the column named in the #Source CREATE TABLE text.
        /// </summary>
        protected const string BULK_MERGE_MODIFIED_FLAG_FIELD = "__MODIFIED__";
        /// <summary>
        /// Bracketed column names in the same order as CreateSelect's column list and the positions
        /// 0 to 15 that the protected reader constructor reads.
        /// </summary>
        public static readonly string[] EscapedSelectFields = new[] { "[SEQNO]", "[ACCNO]", "[INVNO]", "[HDR_SEQNO]", "[STOCKCODE]", "[DESCRIPTION]", "[QUANTITY]", "[UNITPRICE]", "[UNITPRICE_INCTAX]", "[BRANCHNO]", "[TAXRATE]", "[LINETOTAL_TAX]", "[LINETOTAL_INCTAX]", "[TRANSDATE]", "[X_VALTATIA_HDR_ID]", "[X_VALTATIA_LINE_ID]" };

        private int m_intSEQNO;
        /// <summary>
        /// Row key. Unlike the other setters, this one does not set the dirty flag, so Save and the
        /// merge can write the database-assigned key back without causing another UPDATE; it still
        /// raises PropertyChanged.
        /// </summary>
        public int SEQNO
        {
            get
            {
                return m_intSEQNO;
            }

            set
            {
                // Equals(object, object) boxes both values, so the event fires only on a real
                // change; assigning the same value again does nothing.
                if (!Equals(m_intSEQNO, value))
                {
                    m_intSEQNO = value;
                    RaisePropertyChanged(nameof(SEQNO));
                }
            }
        }

        private int? m_intACCNO;
        /// <summary>
        /// Nullable so that a database NULL round-trips: null becomes DBNull in parameters and
        /// merge rows, and DBNull becomes null when reading.
        /// </summary>
        public int? ACCNO
        {
            get
            {
                return m_intACCNO;
            }

            set
            {
                // Every data setter from here on follows the same pattern: on a real change it
                // stores the value, marks the record dirty so Save issues an UPDATE and the merge
                // sets __MODIFIED__ to 1, and raises PropertyChanged. For example, two null
                // values, or a value set to itself, leave the record clean.
                if (!Equals(m_intACCNO, value))
                {
                    m_intACCNO = value;
                    m_blnIsDirty = true;
                    RaisePropertyChanged(nameof(ACCNO));
                }
            }
        }

        private string m_strINVNO;
        /// <summary>
        /// Sent as NVarChar in single-row commands and as VARCHAR(MAX) in the bulk temp table; null
        /// maps to SQL NULL, while an empty string is stored as an empty string.
        /// </summary>
        public string INVNO
        {
            get
            {
                return m_strINVNO;
            }

            set
            {
                if (!Equals(m_strINVNO, value))
                {
                    m_strINVNO = value;
                    m_blnIsDirty = true;
                    RaisePropertyChanged(nameof(INVNO));
                }
            }
        }

        private int? m_intHDR_SEQNO;
        public int? HDR_SEQNO
        {
            get
            {
                return m_intHDR_SEQNO;
            }

            set
            {
                if (!Equals(m_intHDR_SEQNO, value))
                {
                    m_intHDR_SEQNO = value;
                    m_blnIsDirty = true;
                    RaisePropertyChanged(nameof(HDR_SEQNO));
                }
            }
        }

        private string m_strSTOCKCODE;
        public string STOCKCODE
        {
            get
            {
                return m_strSTOCKCODE;
            }

            set
            {
                if (!Equals(m_strSTOCKCODE, value))
                {
                    m_strSTOCKCODE = value;
                    m_blnIsDirty = true;
                    RaisePropertyChanged(nameof(STOCKCODE));
                }
            }
        }

        private string m_strDESCRIPTION;
        public string DESCRIPTION
        {
            get
            {
                return m_strDESCRIPTION;
            }

            set
            {
                if (!Equals(m_strDESCRIPTION, value))
                {
                    m_strDESCRIPTION = value;
                    m_blnIsDirty = true;
                    RaisePropertyChanged(nameof(DESCRIPTION));
                }
            }
        }

        private double? m_dblQUANTITY;
        /// <summary>
        /// Held as double and sent as SQL FLOAT in every path, so amounts carry binary
        /// floating-point rounding (for example, 0.1 is not stored exactly).
        /// </summary>
        public double? QUANTITY
        {
            get
            {
                return m_dblQUANTITY;
            }

            set
            {
                if (!Equals(m_dblQUANTITY, value))
                {
                    m_dblQUANTITY = value;
                    m_blnIsDirty = true;
                    RaisePropertyChanged(nameof(QUANTITY));
                }
            }
        }

        private double? m_dblUNITPRICE;
        public double? UNITPRICE
        {
            get
            {
                return m_dblUNITPRICE;
            }

            set
            {
                if (!Equals(m_dblUNITPRICE, value))
                {
                    m_dblUNITPRICE = value;
                    m_blnIsDirty = true;
                    RaisePropertyChanged(nameof(UNITPRICE));
                }
            }
        }

        private double? m_dblUNITPRICE_INCTAX;
        public double? UNITPRICE_INCTAX
        {
            get
            {
                return m_dblUNITPRICE_INCTAX;
            }

            set
            {
                if (!Equals(m_dblUNITPRICE_INCTAX, value))
                {
                    m_dblUNITPRICE_INCTAX = value;
                    m_blnIsDirty = true;
                    RaisePropertyChanged(nameof(UNITPRICE_INCTAX));
                }
            }
        }

        private int? m_intBRANCHNO;
        public int? BRANCHNO
        {
            get
            {
                return m_intBRANCHNO;
            }

            set
            {
                if (!Equals(m_intBRANCHNO, value))
                {
                    m_intBRANCHNO = value;
                    m_blnIsDirty = true;
                    RaisePropertyChanged(nameof(BRANCHNO));
                }
            }
        }

        private double? m_dblTAXRATE;
        public double? TAXRATE
        {
            get
            {
                return m_dblTAXRATE;
            }

            set
            {
                if (!Equals(m_dblTAXRATE, value))
                {
                    m_dblTAXRATE = value;
                    m_blnIsDirty = true;
                    RaisePropertyChanged(nameof(TAXRATE));
                }
            }
        }

        private double? m_dblLINETOTAL_TAX;
        public double? LINETOTAL_TAX
        {
            get
            {
                return m_dblLINETOTAL_TAX;
            }

            set
            {
                if (!Equals(m_dblLINETOTAL_TAX, value))
                {
                    m_dblLINETOTAL_TAX = value;
                    m_blnIsDirty = true;
                    RaisePropertyChanged(nameof(LINETOTAL_TAX));
                }
            }
        }

        private double? m_dblLINETOTAL_INCTAX;
        public double? LINETOTAL_INCTAX
        {
            get
            {
                return m_dblLINETOTAL_INCTAX;
            }

            set
            {
                if (!Equals(m_dblLINETOTAL_INCTAX, value))
                {
                    m_dblLINETOTAL_INCTAX = value;
                    m_blnIsDirty = true;
                    RaisePropertyChanged(nameof(LINETOTAL_INCTAX));
                }
            }
        }

        private DateTime? m_dTRANSDATE;
        /// <summary>
        /// Sent as SqlDbType.DateTime and stored in a DATETIME temp column, so the SQL Server
        /// DATETIME range and precision apply to any value written.
        /// </summary>
        public DateTime? TRANSDATE
        {
            get
            {
                return m_dTRANSDATE;
            }

            set
            {
                if (!Equals(m_dTRANSDATE, value))
                {
                    m_dTRANSDATE = value;
                    m_blnIsDirty = true;
                    RaisePropertyChanged(nameof(TRANSDATE));
                }
            }
        }

        private int? m_intX_VALTATIA_HDR_ID;
        public int? X_VALTATIA_HDR_ID
        {
            get
            {
                return m_intX_VALTATIA_HDR_ID;
            }

            set
            {
                if (!Equals(m_intX_VALTATIA_HDR_ID, value))
                {
                    m_intX_VALTATIA_HDR_ID = value;
                    m_blnIsDirty = true;
                    RaisePropertyChanged(nameof(X_VALTATIA_HDR_ID));
                }
            }
        }

        private int? m_intX_VALTATIA_LINE_ID;
        public int? X_VALTATIA_LINE_ID
        {
            get
            {
                return m_intX_VALTATIA_LINE_ID;
            }

            set
            {
                if (!Equals(m_intX_VALTATIA_LINE_ID, value))
                {
                    m_intX_VALTATIA_LINE_ID = value;
                    m_blnIsDirty = true;
                    RaisePropertyChanged(nameof(X_VALTATIA_LINE_ID));
                }
            }
        }

        /// <summary>
        /// True only for objects made with the public parameterless constructor. Both reader
        /// constructors leave it false because the row already exists. Save uses it to choose
        /// INSERT over UPDATE, and Delete skips new records.
        /// </summary>
        private bool m_blnIsNew;
        /// <summary>
        /// Set by every data setter, but not by SEQNO. Save uses it to decide whether an UPDATE is
        /// needed, and SetRowMerge passes it to the MERGE so that only changed matched rows are
        /// overwritten.
        /// </summary>
        private bool m_blnIsDirty;

        /// <summary>
        /// A record made here has no database row yet. SEQNO stays 0 until an insert assigns it,
        /// and the dirty flag stays false until a property is set.
        /// </summary>
        public DbExoPurchaseOrderLine()
        {
            m_blnIsNew = true;
        }

        /// <summary>
        /// Reads columns by position, so it only fits readers whose columns come in CreateSelect's
        /// order: SEQNO at 0 through X_VALTATIA_LINE_ID at 15. Fields are assigned directly, so no
        /// PropertyChanged fires and the record starts clean and not new.
        /// </summary>
        protected DbExoPurchaseOrderLine(SqlDataReader drReader)
        {
            // SEQNO is read without a DBNull check, so this column has to be non-null in the
            // result.
            m_intSEQNO = Conversions.ToInteger(drReader[0]);
            // For a nullable target, default is null, so a DBNull column yields null; otherwise
            // the value goes through Conversions, which also accepts values of other numeric or
            // string types.
            m_intACCNO = drReader.IsDBNull(1) ? default : new int?(Conversions.ToInteger(drReader[1]));
            m_strINVNO = Conversions.ToString(drReader.IsDBNull(2) ? null : drReader[2]);
            m_intHDR_SEQNO = drReader.IsDBNull(3) ? default : new int?(Conversions.ToInteger(drReader[3]));
            m_strSTOCKCODE = Conversions.ToString(drReader.IsDBNull(4) ? null : drReader[4]);
            m_strDESCRIPTION = Conversions.ToString(drReader.IsDBNull(5) ? null : drReader[5]);
            m_dblQUANTITY = drReader.IsDBNull(6) ? default : new double?(Conversions.ToDouble(drReader[6]));
            m_dblUNITPRICE = drReader.IsDBNull(7) ? default : new double?(Conversions.ToDouble(drReader[7]));
            m_dblUNITPRICE_INCTAX = drReader.IsDBNull(8) ? default : new double?(Conversions.ToDouble(drReader[8]));
            m_intBRANCHNO = drReader.IsDBNull(9) ? default : new int?(Conversions.ToInteger(drReader[9]));
            m_dblTAXRATE = drReader.IsDBNull(10) ? default : new double?(Conversions.ToDouble(drReader[10]));
            m_dblLINETOTAL_TAX = drReader.IsDBNull(11) ? default : new double?(Conversions.ToDouble(drReader[11]));
            m_dblLINETOTAL_INCTAX = drReader.IsDBNull(12) ? default : new double?(Conversions.ToDouble(drReader[12]));
            m_dTRANSDATE = drReader.IsDBNull(13) ? default : new DateTime?(Conversions.ToDate(drReader[13]));
            m_intX_VALTATIA_HDR_ID = drReader.IsDBNull(14) ? default : new int?(Conversions.ToInteger(drReader[14]));
            m_intX_VALTATIA_LINE_ID = drReader.IsDBNull(15) ? default : new int?(Conversions.ToInteger(drReader[15]));
        }

        /// <summary>
        /// Reads by the cached indexes, so the reader may hold any subset of the columns in any
        /// order, for example from a join with prefixed names. The record starts clean and not new,
        /// like the positional constructor.
        /// </summary>
        public DbExoPurchaseOrderLine(SqlDataReader drReader, Ordinals oOrdinals)
        {
            // Each field is read only when its column was found. A missing column leaves the
            // default, so a result without SEQNO leaves the key at 0, and Save or Delete on that
            // record then targets SEQNO 0.
            if (oOrdinals.FieldSEQNO > -1)
                m_intSEQNO = Conversions.ToInteger(drReader[oOrdinals.FieldSEQNO]);
            if (oOrdinals.FieldACCNO > -1)
                m_intACCNO = drReader.IsDBNull(oOrdinals.FieldACCNO) ? default : new int?(Conversions.ToInteger(drReader[oOrdinals.FieldACCNO]));
            if (oOrdinals.FieldINVNO > -1)
                m_strINVNO = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldINVNO) ? null : drReader[oOrdinals.FieldINVNO]);
            if (oOrdinals.FieldHDR_SEQNO > -1)
                m_intHDR_SEQNO = drReader.IsDBNull(oOrdinals.FieldHDR_SEQNO) ? default : new int?(Conversions.ToInteger(drReader[oOrdinals.FieldHDR_SEQNO]));
            if (oOrdinals.FieldSTOCKCODE > -1)
                m_strSTOCKCODE = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldSTOCKCODE) ? null : drReader[oOrdinals.FieldSTOCKCODE]);
            if (oOrdinals.FieldDESCRIPTION > -1)
                m_strDESCRIPTION = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldDESCRIPTION) ? null : drReader[oOrdinals.FieldDESCRIPTION]);
            if (oOrdinals.FieldQUANTITY > -1)
                m_dblQUANTITY = drReader.IsDBNull(oOrdinals.FieldQUANTITY) ? default : new double?(Conversions.ToDouble(drReader[oOrdinals.FieldQUANTITY]));
            if (oOrdinals.FieldUNITPRICE > -1)
                m_dblUNITPRICE = drReader.IsDBNull(oOrdinals.FieldUNITPRICE) ? default : new double?(Conversions.ToDouble(drReader[oOrdinals.FieldUNITPRICE]));
            if (oOrdinals.FieldUNITPRICE_INCTAX > -1)
                m_dblUNITPRICE_INCTAX = drReader.IsDBNull(oOrdinals.FieldUNITPRICE_INCTAX) ? default : new double?(Conversions.ToDouble(drReader[oOrdinals.FieldUNITPRICE_INCTAX]));
            if (oOrdinals.FieldBRANCHNO > -1)
                m_intBRANCHNO = drReader.IsDBNull(oOrdinals.FieldBRANCHNO) ? default : new int?(Conversions.ToInteger(drReader[oOrdinals.FieldBRANCHNO]));
            if (oOrdinals.FieldTAXRATE > -1)
                m_dblTAXRATE = drReader.IsDBNull(oOrdinals.FieldTAXRATE) ? default : new double?(Conversions.ToDouble(drReader[oOrdinals.FieldTAXRATE]));
            if (oOrdinals.FieldLINETOTAL_TAX > -1)
                m_dblLINETOTAL_TAX = drReader.IsDBNull(oOrdinals.FieldLINETOTAL_TAX) ? default : new double?(Conversions.ToDouble(drReader[oOrdinals.FieldLINETOTAL_TAX]));
            if (oOrdinals.FieldLINETOTAL_INCTAX > -1)
                m_dblLINETOTAL_INCTAX = drReader.IsDBNull(oOrdinals.FieldLINETOTAL_INCTAX) ? default : new double?(Conversions.ToDouble(drReader[oOrdinals.FieldLINETOTAL_INCTAX]));
            if (oOrdinals.FieldTRANSDATE > -1)
                m_dTRANSDATE = drReader.IsDBNull(oOrdinals.FieldTRANSDATE) ? default : new DateTime?(Conversions.ToDate(drReader[oOrdinals.FieldTRANSDATE]));
            if (oOrdinals.FieldX_VALTATIA_HDR_ID > -1)
                m_intX_VALTATIA_HDR_ID = drReader.IsDBNull(oOrdinals.FieldX_VALTATIA_HDR_ID) ? default : new int?(Conversions.ToInteger(drReader[oOrdinals.FieldX_VALTATIA_HDR_ID]));
            if (oOrdinals.FieldX_VALTATIA_LINE_ID > -1)
                m_intX_VALTATIA_LINE_ID = drReader.IsDBNull(oOrdinals.FieldX_VALTATIA_LINE_ID) ? default : new int?(Conversions.ToInteger(drReader[oOrdinals.FieldX_VALTATIA_LINE_ID]));
        }

        /// <summary>
        /// Copies the delegate into a local before the null test, so a handler removed on another
        /// thread between the test and the call cannot turn the invocation into a null reference.
        /// </summary>
        protected void RaisePropertyChanged(string strPropertyName)
        {
            PropertyChangedEventHandler oEventHandler = PropertyChangedEvent;
            if (oEventHandler is object)
            {
                oEventHandler(this, new PropertyChangedEventArgs(strPropertyName));
            }
        }

        protected void SetParamsInsert(SqlCommand scCommand)
        {
            // GetValueOrDefault is boxed only when a value exists; otherwise DBNull.Value is sent,
            // because a plain null parameter value would not be sent as SQL NULL.
            scCommand.Parameters[0].Value = m_intACCNO.HasValue ? (object)m_intACCNO.GetValueOrDefault() : DBNull.Value;
            // Only a null string becomes DBNull; an empty string is written as an empty string.
            scCommand.Parameters[1].Value = m_strINVNO ?? (object)DBNull.Value;
            scCommand.Parameters[2].Value = m_intHDR_SEQNO.HasValue ? (object)m_intHDR_SEQNO.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[3].Value = m_strSTOCKCODE ?? (object)DBNull.Value;
            scCommand.Parameters[4].Value = m_strDESCRIPTION ?? (object)DBNull.Value;
            scCommand.Parameters[5].Value = m_dblQUANTITY.HasValue ? (object)m_dblQUANTITY.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[6].Value = m_dblUNITPRICE.HasValue ? (object)m_dblUNITPRICE.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[7].Value = m_dblUNITPRICE_INCTAX.HasValue ? (object)m_dblUNITPRICE_INCTAX.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[8].Value = m_intBRANCHNO.HasValue ? (object)m_intBRANCHNO.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[9].Value = m_dblTAXRATE.HasValue ? (object)m_dblTAXRATE.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[10].Value = m_dblLINETOTAL_TAX.HasValue ? (object)m_dblLINETOTAL_TAX.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[11].Value = m_dblLINETOTAL_INCTAX.HasValue ? (object)m_dblLINETOTAL_INCTAX.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[12].Value = m_dTRANSDATE.HasValue ? (object)m_dTRANSDATE.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[13].Value = m_intX_VALTATIA_HDR_ID.HasValue ? (object)m_intX_VALTATIA_HDR_ID.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[14].Value = m_intX_VALTATIA_LINE_ID.HasValue ? (object)m_intX_VALTATIA_LINE_ID.GetValueOrDefault() : DBNull.Value;
        }

        protected void SetParamsUpdate(SqlCommand scCommand)
        {
            scCommand.Parameters[0].Value = m_intSEQNO;
            scCommand.Parameters[1].Value = m_intACCNO.HasValue ? (object)m_intACCNO.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[2].Value = m_strINVNO ?? (object)DBNull.Value;
            scCommand.Parameters[3].Value = m_intHDR_SEQNO.HasValue ? (object)m_intHDR_SEQNO.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[4].Value = m_strSTOCKCODE ?? (object)DBNull.Value;
            scCommand.Parameters[5].Value = m_strDESCRIPTION ?? (object)DBNull.Value;
            scCommand.Parameters[6].Value = m_dblQUANTITY.HasValue ? (object)m_dblQUANTITY.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[7].Value = m_dblUNITPRICE.HasValue ? (object)m_dblUNITPRICE.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[8].Value = m_dblUNITPRICE_INCTAX.HasValue ? (object)m_dblUNITPRICE_INCTAX.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[9].Value = m_intBRANCHNO.HasValue ? (object)m_intBRANCHNO.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[10].Value = m_dblTAXRATE.HasValue ? (object)m_dblTAXRATE.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[11].Value = m_dblLINETOTAL_TAX.HasValue ? (object)m_dblLINETOTAL_TAX.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[12].Value = m_dblLINETOTAL_INCTAX.HasValue ? (object)m_dblLINETOTAL_INCTAX.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[13].Value = m_dTRANSDATE.HasValue ? (object)m_dTRANSDATE.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[14].Value = m_intX_VALTATIA_HDR_ID.HasValue ? (object)m_intX_VALTATIA_HDR_ID.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[15].Value = m_intX_VALTATIA_LINE_ID.HasValue ? (object)m_intX_VALTATIA_LINE_ID.GetValueOrDefault() : DBNull.Value;
        }

        /// <summary>
        /// Only the key is needed, because CreateDelete removes by SEQNO alone.
        /// </summary>
        protected void SetParamsDelete(SqlCommand scCommand)
        {
            scCommand.Parameters[0].Value = m_intSEQNO;
        }

        /// <summary>
        /// Fills one row of the table from CreateBulkMergeTable by position: 16 data columns
        /// followed by the modified flag at index 16. SqlBulkCopy later maps these columns to
        /// #Source by name.
        /// </summary>
        protected void SetRowMerge(DataRow drRow)
        {
            // For a record not yet inserted this is 0. That row reaches the MERGE with SEQNO 0, so
            // it normally falls to WHEN NOT MATCHED BY TARGET and is inserted, unless the target
            // already has a row with SEQNO 0.
            drRow[0] = m_intSEQNO;
            drRow[1] = m_intACCNO.HasValue ? (object)m_intACCNO.GetValueOrDefault() : DBNull.Value;
            drRow[2] = m_strINVNO ?? (object)DBNull.Value;
            drRow[3] = m_intHDR_SEQNO.HasValue ? (object)m_intHDR_SEQNO.GetValueOrDefault() : DBNull.Value;
            drRow[4] = m_strSTOCKCODE ?? (object)DBNull.Value;
            drRow[5] = m_strDESCRIPTION ?? (object)DBNull.Value;
            drRow[6] = m_dblQUANTITY.HasValue ? (object)m_dblQUANTITY.GetValueOrDefault() : DBNull.Value;
            drRow[7] = m_dblUNITPRICE.HasValue ? (object)m_dblUNITPRICE.GetValueOrDefault() : DBNull.Value;
            drRow[8] = m_dblUNITPRICE_INCTAX.HasValue ? (object)m_dblUNITPRICE_INCTAX.GetValueOrDefault() : DBNull.Value;
            drRow[9] = m_intBRANCHNO.HasValue ? (object)m_intBRANCHNO.GetValueOrDefault() : DBNull.Value;
            drRow[10] = m_dblTAXRATE.HasValue ? (object)m_dblTAXRATE.GetValueOrDefault() : DBNull.Value;
            drRow[11] = m_dblLINETOTAL_TAX.HasValue ? (object)m_dblLINETOTAL_TAX.GetValueOrDefault() : DBNull.Value;
            drRow[12] = m_dblLINETOTAL_INCTAX.HasValue ? (object)m_dblLINETOTAL_INCTAX.GetValueOrDefault() : DBNull.Value;
            drRow[13] = m_dTRANSDATE.HasValue ? (object)m_dTRANSDATE.GetValueOrDefault() : DBNull.Value;
            drRow[14] = m_intX_VALTATIA_HDR_ID.HasValue ? (object)m_intX_VALTATIA_HDR_ID.GetValueOrDefault() : DBNull.Value;
            drRow[15] = m_intX_VALTATIA_LINE_ID.HasValue ? (object)m_intX_VALTATIA_LINE_ID.GetValueOrDefault() : DBNull.Value;
            // Becomes __MODIFIED__. A matched row is only overwritten when this is true, so clean
            // records passed to Sync leave their database rows untouched.
            drRow[16] = m_blnIsDirty;
        }

        /// <summary>
        /// Fills the single SEQNO column of CreateBulkDeleteTable; nothing else is needed to find
        /// the row.
        /// </summary>
        protected void SetRowDelete(DataRow drRow)
        {
            drRow[0] = m_intSEQNO;
        }

        /// <summary>
        /// Counts every row of CR_POLINES, because CreateCount gets no WHERE clauses. COUNT(*)
        /// comes back through ExecuteScalar and is converted to int.
        /// </summary>
        public static int GetCount(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (var scCommand = CreateCount(null, null, scConnection, stTransaction))
                return Conversions.ToInteger(LoadFromScalar(scCommand));
        }

        /// <summary>
        /// Same count as GetCount, awaited. The command is disposed when the using block ends after
        /// the await completes.
        /// </summary>
        public static async Task<int> GetCountAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (var scCommand = CreateCount(null, null, scConnection, stTransaction))
                return Conversions.ToInteger(await LoadFromScalarAsync(scCommand));
        }

        /// <summary>
        /// Loads the whole table. Without ORDER BY, SQL Server returns the rows in no guaranteed
        /// order, and an empty table yields an empty list.
        /// </summary>
        public static List<DbExoPurchaseOrderLine> LoadAll(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (var scCommand = CreateSelect(null, null, null, scConnection, stTransaction))
                return LoadFromCommandList(scCommand);
        }

        public static async Task<List<DbExoPurchaseOrderLine>> LoadAllAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (var scCommand = CreateSelect(null, null, null, scConnection, stTransaction))
                return await LoadFromCommandListAsync(scCommand);
        }

        /// <summary>
        /// The key is passed as an Int parameter instead of being spliced into the SQL. Returns
        /// null when no row has this SEQNO, and only the first row is read if several match.
        /// </summary>
        public static DbExoPurchaseOrderLine LoadByID(int intSEQNO, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (var scCommand = CreateSelect(new[] { "[SEQNO] = @SEQNO" }, new[] { CreateParam("@SEQNO", SqlDbType.Int, intSEQNO) }, null, scConnection, stTransaction))
                return LoadFromCommand(scCommand);
        }

        public static async Task<DbExoPurchaseOrderLine> LoadByIDAsync(int intSEQNO, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (var scCommand = CreateSelect(new[] { "[SEQNO] = @SEQNO" }, new[] { CreateParam("@SEQNO", SqlDbType.Int, intSEQNO) }, null, scConnection, stTransaction))
                return await LoadFromCommandAsync(scCommand);
        }

        /// <summary>
        /// Decides the statement from the two flags: a new record is inserted; an existing dirty
        /// record is updated; an existing clean record causes no database call. With a transaction,
        /// the connection has to be the one the transaction belongs to.
        /// </summary>
        public void Save(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            if (m_blnIsNew)
            {
                // INSERT
                using (var scCommand = CreateInsert(scConnection, stTransaction))
                {
                    SetParamsInsert(scCommand);
                    // ExecuteScalar returns the first column of the first row, which is the SEQNO
                    // captured through @Output. The assignment goes through the property, so
                    // listeners see the new key, and the dirty flag stays unaffected. If the
                    // command throws, both flags keep their values and a later Save tries the
                    // insert again.
                    SEQNO = Conversions.ToInteger(scCommand.ExecuteScalar());
                    m_blnIsNew = false;
                    m_blnIsDirty = false;
                }
            }
            else if (m_blnIsDirty)
            {
                // UPDATE
                using (var scCommand = CreateUpdate(scConnection, stTransaction))
                {
                    // All 15 data columns are written, not only the changed ones, so the row ends
                    // up exactly as this object holds it.
                    SetParamsUpdate(scCommand);
                    scCommand.ExecuteNonQuery();
                    m_blnIsNew = false;
                    m_blnIsDirty = false;
                }
            }
        }

        /// <summary>
        /// Same decisions and flag handling as Save, with the commands awaited. The flags are
        /// cleared only after the awaited call finishes without an exception.
        /// </summary>
        public async Task SaveAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            if (m_blnIsNew)
            {
                // INSERT
                using (var scCommand = CreateInsert(scConnection, stTransaction))
                {
                    SetParamsInsert(scCommand);
                    SEQNO = Conversions.ToInteger(await scCommand.ExecuteScalarAsync());
                    m_blnIsNew = false;
                    m_blnIsDirty = false;
                }
            }
            else if (m_blnIsDirty)
            {
                // UPDATE
                using (var scCommand = CreateUpdate(scConnection, stTransaction))
                {
                    SetParamsUpdate(scCommand);
                    await scCommand.ExecuteNonQueryAsync();
                    m_blnIsNew = false;
                    m_blnIsDirty = false;
                }
            }
        }

        /// <summary>
        /// A new record has no row to remove, so nothing is sent. The flags are left as they are
        /// after a delete, so a later Save of a dirty record would run an UPDATE that matches no
        /// row.
        /// </summary>
        public void Delete(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            if (!m_blnIsNew)
            {
                // DELETE
                using (var scCommand = CreateDelete(scConnection, stTransaction))
                {
                    SetParamsDelete(scCommand);
                    scCommand.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Awaited form of Delete with the same rule for new records.
        /// </summary>
        public async Task DeleteAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            if (!m_blnIsNew)
            {
                // DELETE
                using (var scCommand = CreateDelete(scConnection, stTransaction))
                {
                    SetParamsDelete(scCommand);
                    await scCommand.ExecuteNonQueryAsync();
                }
            }
        }

        /// <summary>
        /// Sends only records that are new or dirty, then merges them with inserts and updates
        /// enabled and deletes disabled, so rows missing from the list stay in the table. An empty
        /// or all-clean list still runs the temp-table round trip and returns zero counts.
        /// </summary>
        public static Changes Save(List<DbExoPurchaseOrderLine> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            var lstChangedRecords = new LinkedList<DbExoPurchaseOrderLine>();
            foreach (var oRecord in lstRecords)
            {
                // A new record counts as a change even if none of its properties was set; its
                // dirty flag may be false, but the MERGE inserts any row that has no match,
                // whatever the flag.
                if (oRecord.m_blnIsNew || oRecord.m_blnIsDirty)
                    lstChangedRecords.AddLast(oRecord);
            }

            // The array's order defines each record's __RecordIndex__ in #Source, which
            // ProcessMerge uses to write generated keys back to the right object.
            return BulkMerge(lstChangedRecords.ToArray(), true, true, false, scConnection, stTransaction);
        }

        /// <summary>
        /// Awaited form of the filtered bulk save, with the same rules and record-index ordering.
        /// </summary>
        public static async Task<Changes> SaveAsync(List<DbExoPurchaseOrderLine> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            var lstChangedRecords = new LinkedList<DbExoPurchaseOrderLine>();
            foreach (var oRecord in lstRecords)
            {
                if (oRecord.m_blnIsNew || oRecord.m_blnIsDirty)
                    lstChangedRecords.AddLast(oRecord);
            }

            return await BulkMergeAsync(lstChangedRecords.ToArray(), true, true, false, scConnection, stTransaction);
        }

        /// <summary>
        /// Makes the table mirror the list: unmatched records are inserted, matched dirty records
        /// are updated, and every table row whose SEQNO is not in the list is deleted. For example,
        /// a table of 5 rows synced with one new, one dirty and one clean existing record gives 1
        /// insert, 1 update and 3 deletes. An empty list deletes every row of CR_POLINES.
        /// </summary>
        public static Changes Sync(List<DbExoPurchaseOrderLine> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            return BulkMerge(lstRecords.ToArray(), true, true, true, scConnection, stTransaction);
        }

        /// <summary>
        /// Awaited form of Sync with the same insert, update and delete semantics, including the
        /// removal of all rows not in the list.
        /// </summary>
        public static async Task<Changes> SyncAsync(List<DbExoPurchaseOrderLine> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            return await BulkMergeAsync(lstRecords.ToArray(), true, true, true, scConnection, stTransaction);
        }

        /// <summary>
        /// Removes the listed rows by SEQNO in one statement and returns the number of rows the
        /// DELETE affected. The records' flags are not changed.
        /// </summary>
        public static int Delete(List<DbExoPurchaseOrderLine> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            return BulkDelete(lstRecords.ToArray(), scConnection, stTransaction);
        }

        /// <summary>
        /// Awaited form of the bulk delete, returning the affected row count.
        /// </summary>
        public static async Task<int> DeleteAsync(List<DbExoPurchaseOrderLine> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            return await BulkDeleteAsync(lstRecords.ToArray(), scConnection, stTransaction);
        }

        /// <summary>
        /// Runs the whole bulk merge on one connection: create #Source, upload the records, execute
        /// the MERGE and collect its outcome, and drop #Source in all cases once it exists. The
        /// flags are reset only after all of that succeeds, so after an exception the records still
        /// show as pending.
        /// </summary>
        private static Changes BulkMerge(DbExoPurchaseOrderLine[] atRecords, bool blnInsert, bool blnUpdate, bool blnDelete, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            // create source table that will hold the data to be merged into the target table
            CreateMergeSourceTempTable(scConnection, stTransaction);
            // Assigned inside try; the code after finally runs only when try completed, so it is
            // always set by then.
            Changes oChanges;
            // The CREATE above sits outside try, so a failed create skips the drop, while any
            // failure after it still drops #Source so the name is free for the next bulk call on
            // this session.
            try
            {
                // upload data into source table
                UploadMergeRecordsToTemp(atRecords, scConnection, stTransaction);

                // perform merge operation and obtain list of changes made
                using (var scMerge = CreateBulkMerge(blnInsert, blnUpdate, blnDelete, null, scConnection, stTransaction))
                    oChanges = ProcessMerge(atRecords, scMerge, scConnection, stTransaction);
            }
            finally
            {
                // Temp tables live for the whole session, so without this drop a second bulk call
                // on the same open connection would fail on CREATE TABLE [#Source].
                DropSourceTempTable(scConnection, stTransaction);
            }

            // set all records' IsNew and IsDirty to false now that they are saved into database
            foreach (var oRecord in atRecords)
            {
                // Every uploaded record is marked saved, including clean records in a Sync that
                // the MERGE left untouched, since they already matched the database.
                oRecord.m_blnIsNew = false;
                oRecord.m_blnIsDirty = false;
            }

            return oChanges;
        }

        /// <summary>
        /// Awaited form of BulkMerge with the same order of steps, the same drop in finally and the
        /// same flag reset after success. The drop in finally runs as a blocking call.
        /// </summary>
        private static async Task<Changes> BulkMergeAsync(DbExoPurchaseOrderLine[] atRecords, bool blnInsert, bool blnUpdate, bool blnDelete, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            // create source table that will hold the data to be merged into the target table
            await CreateMergeSourceTempTableAsync(scConnection, stTransaction);
            Changes oChanges;
            try
            {
                // upload data into source table
                await UploadMergeRecordsToTempAsync(atRecords, scConnection, stTransaction);

                // perform merge operation and obtain list of changes made
                using (var scMerge = CreateBulkMerge(blnInsert, blnUpdate, blnDelete, null, scConnection, stTransaction))
                    oChanges = await ProcessMergeAsync(atRecords, scMerge, scConnection, stTransaction);
            }
            finally
            {
                DropSourceTempTable(scConnection, stTransaction);
            }

            // set all records' IsNew and IsDirty to false now that they are saved into database
            foreach (var oRecord in atRecords)
            {
                oRecord.m_blnIsNew = false;
                oRecord.m_blnIsDirty = false;
            }

            return oChanges;
        }

        /// <summary>
        /// Uploads only the keys into a one-column #Source and deletes the matching CR_POLINES rows
        /// with one joined DELETE. #Source is dropped in finally, and the return value is SQL
        /// Server's count of deleted rows, so listed records with no row add nothing to it.
        /// </summary>
        private static int BulkDelete(DbExoPurchaseOrderLine[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            CreateDeleteSourceTempTable(scConnection, stTransaction);
            try
            {
                DataRow drRow;
                using (var dtSource = CreateBulkDeleteTable())
                {
                    foreach (var oRecord in atRecords)
                    {
                        // NewRow creates a row with this table's schema; it becomes part of the
                        // upload only once it is added to Rows.
                        drRow = dtSource.NewRow();
                        oRecord.SetRowDelete(drRow);
                        dtSource.Rows.Add(drRow);
                    }

                    // Passing the transaction makes the bulk insert part of the caller's
                    // transaction; SqlBulkCopy requires the transaction when the connection has
                    // one pending.
                    using (var scBulkCopy = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction))
                    {
                        // The # prefix resolves to this session's temporary table, which is
                        // visible only on this connection.
                        scBulkCopy.DestinationTableName = "#Source";
                        // Maps every column by name, so the DataTable and #Source columns have to
                        // keep identical names.
                        foreach (DataColumn scCol in dtSource.Columns)
                            scBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(scCol.ColumnName, scCol.ColumnName));
                        scBulkCopy.WriteToServer(dtSource);
                    }
                }

                // The joined delete only removes rows whose key was uploaded; duplicate keys in
                // the list still remove each row once.
                using (var scDelete = CreateBulkDelete(scConnection, stTransaction))
                    return scDelete.ExecuteNonQuery();
            }
            finally
            {
                DropSourceTempTable(scConnection, stTransaction);
            }
        }

        /// <summary>
        /// Awaited form of BulkDelete. The bulk copy itself runs through the blocking WriteToServer
        /// call, and the DELETE is awaited.
        /// </summary>
        private static async Task<int> BulkDeleteAsync(DbExoPurchaseOrderLine[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            await CreateDeleteSourceTempTableAsync(scConnection, stTransaction);
            try
            {
                DataRow drRow;
                int count;
                using (var dtSource = CreateBulkDeleteTable())
                {
                    foreach (var oRecord in atRecords)
                    {
                        drRow = dtSource.NewRow();
                        oRecord.SetRowDelete(drRow);
                        dtSource.Rows.Add(drRow);
                    }

                    using (var scBulkCopy = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction))
                    {
                        scBulkCopy.DestinationTableName = "#Source";
                        foreach (DataColumn scCol in dtSource.Columns)
                            scBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(scCol.ColumnName, scCol.ColumnName));
                        scBulkCopy.WriteToServer(dtSource);
                    }
                }

                using (var scDelete = CreateBulkDelete(scConnection, stTransaction))
                    count = await scDelete.ExecuteNonQueryAsync();
                return count;
            }
            finally
            {
                DropSourceTempTable(scConnection, stTransaction);
            }
        }

        /// <summary>
        /// Executes the MERGE and reads one output row per affected table row: column 0 is the
        /// SEQNO after the action, column 1 is the action name, and column 2 is the source row
        /// index. It writes back keys and tallies the three actions into a Changes value.
        /// </summary>
        private static Changes ProcessMerge(DbExoPurchaseOrderLine[] atRecords, SqlCommand scMerge, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            int intInserted = 0, intUpdated = 0, intDeleted = 0;
            using (var drReader = scMerge.ExecuteReader())
            {
                try
                {
                    while (drReader.Read())
                    {
                        // Rows removed by WHEN NOT MATCHED BY SOURCE have no source row, so their
                        // index is NULL and they have no record to update. Otherwise the index
                        // selects the array element; for example, index 2 sets the SEQNO of
                        // atRecords[2] to the key the database assigned or kept.
                        if (!drReader.IsDBNull(2))
                            atRecords[Conversions.ToInteger(drReader[2])].SEQNO = Conversions.ToInteger(drReader[0]);
                        // $action yields INSERT, UPDATE or DELETE; lowercasing makes the cases
                        // match, and any other value is not counted.
                        switch (Conversions.ToString(drReader[1]).ToLower() ?? "")
                        {
                            case "insert":
                                {
                                    intInserted += 1;
                                    break;
                                }

                            case "update":
                                {
                                    intUpdated += 1;
                                    break;
                                }

                            case "delete":
                                {
                                    intDeleted += 1;
                                    break;
                                }
                        }
                    }
                }
                finally
                {
                    // Closing here finishes reading the results, so the connection can run the
                    // DROP that follows in BulkMerge's finally.
                    drReader.Close();
                }
            }

            // Total is computed in the constructor from the three counts.
            return new Changes(intInserted, intUpdated, intDeleted);
        }

        /// <summary>
        /// Awaited form of ProcessMerge with the same column layout, key write-back and action
        /// counting.
        /// </summary>
        private static async Task<Changes> ProcessMergeAsync(DbExoPurchaseOrderLine[] atRecords, SqlCommand scMerge, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            int intInserted = 0, intUpdated = 0, intDeleted = 0;
            using (var drReader = await scMerge.ExecuteReaderAsync())
            {
                try
                {
                    while (await drReader.ReadAsync())
                    {
                        if (!drReader.IsDBNull(2))
                        {
                            atRecords[Conversions.ToInteger(drReader[2])].SEQNO = Conversions.ToInteger(drReader[0]);
                        }
                        switch (Conversions.ToString(drReader[1]).ToLower())
                        {
                            case "insert":
                                {
                                    intInserted += 1;
                                    break;
                                }

                            case "update":
                                {
                                    intUpdated += 1;
                                    break;
                                }

                            case "delete":
                                {
                                    intDeleted += 1;
                                    break;
                                }
                        }
                    }
                }
                finally
                {
                    drReader.Close();
                }
            }

            return new Changes(intInserted, intUpdated, intDeleted);
        }

        /// <summary>
        /// Builds an in-memory table with one row per record, in array order, and bulk-copies it
        /// into #Source. The order matters because #Source numbers its rows through the identity
        /// column that ProcessMerge reads back.
        /// </summary>
        private static void UploadMergeRecordsToTemp(DbExoPurchaseOrderLine[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            DataRow drRow;
            using (var dtSource = CreateBulkMergeTable())
            {
                foreach (var oRecord in atRecords)
                {
                    drRow = dtSource.NewRow();
                    oRecord.SetRowMerge(drRow);
                    dtSource.Rows.Add(drRow);
                }

                // The DataTable holds no __RecordIndex__ column, so no mapping targets it and the
                // server fills it from IDENTITY(0, 1). The rows are taken to receive 0, 1, 2 … in
                // upload order, matching their positions in atRecords.
                using (var scBulkCopy = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction))
                {
                    scBulkCopy.DestinationTableName = "#Source";
                    foreach (DataColumn scCol in dtSource.Columns)
                        scBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(scCol.ColumnName, scCol.ColumnName));
                    // WriteToServer sends all rows in one bulk operation, within the given
                    // transaction.
                    scBulkCopy.WriteToServer(dtSource);
                }
            }
        }

        /// <summary>
        /// Awaited form of UploadMergeRecordsToTemp, with the same mapping and ordering rules.
        /// </summary>
        private static async Task UploadMergeRecordsToTempAsync(DbExoPurchaseOrderLine[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            DataRow drRow;
            using (var dtSource = CreateBulkMergeTable())
            {
                foreach (var oRecord in atRecords)
                {
                    drRow = dtSource.NewRow();
                    oRecord.SetRowMerge(drRow);
                    dtSource.Rows.Add(drRow);
                }

                using (var scBulkCopy = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction))
                {
                    scBulkCopy.DestinationTableName = "#Source";
                    foreach (DataColumn scCol in dtSource.Columns)
                        scBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(scCol.ColumnName, scCol.ColumnName));
                    await scBulkCopy.WriteToServerAsync(dtSource);
                }
            }
        }

        /// <summary>
        /// Creates the session-scoped #Source for a merge. It fails if #Source already exists on
        /// this connection, which is why every bulk path drops it in finally.
        /// </summary>
        protected static void CreateMergeSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            // The first 16 columns mirror CR_POLINES. __RecordIndex__ starts at 0 and steps by 1
            // so it doubles as an array position, and __MODIFIED__ is NOT NULL, so every uploaded
            // row has to carry the dirty flag.
            const string strCreate = "CREATE TABLE [#Source] ([SEQNO] INT, [ACCNO] INT, [INVNO] VARCHAR(MAX), [HDR_SEQNO] INT, [STOCKCODE] VARCHAR(MAX), [DESCRIPTION] VARCHAR(MAX), [QUANTITY] FLOAT, [UNITPRICE] FLOAT, [UNITPRICE_INCTAX] FLOAT, [BRANCHNO] INT, [TAXRATE] FLOAT, [LINETOTAL_TAX] FLOAT, [LINETOTAL_INCTAX] FLOAT, [TRANSDATE] DATETIME, [X_VALTATIA_HDR_ID] INT, [X_VALTATIA_LINE_ID] INT, [__RecordIndex__] BIGINT IDENTITY(0, 1), [__MODIFIED__] BIT NOT NULL)";
            using (var scCreate = new SqlCommand(strCreate, scConnection, stTransaction))
            {
                scCreate.CommandTimeout = SQLTIMEOUT;
                scCreate.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Awaited form of CreateMergeSourceTempTable with the same table definition.
        /// </summary>
        protected static async Task CreateMergeSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            const string strCreate = "CREATE TABLE [#Source] ([SEQNO] INT, [ACCNO] INT, [INVNO] VARCHAR(MAX), [HDR_SEQNO] INT, [STOCKCODE] VARCHAR(MAX), [DESCRIPTION] VARCHAR(MAX), [QUANTITY] FLOAT, [UNITPRICE] FLOAT, [UNITPRICE_INCTAX] FLOAT, [BRANCHNO] INT, [TAXRATE] FLOAT, [LINETOTAL_TAX] FLOAT, [LINETOTAL_INCTAX] FLOAT, [TRANSDATE] DATETIME, [X_VALTATIA_HDR_ID] INT, [X_VALTATIA_LINE_ID] INT, [__RecordIndex__] BIGINT IDENTITY(0, 1), [__MODIFIED__] BIT NOT NULL)";
            using (var scCreate = new SqlCommand(strCreate, scConnection, stTransaction))
            {
                scCreate.CommandTimeout = SQLTIMEOUT;
                await scCreate.ExecuteNonQueryAsync();
            }
        }

        /// <summary>
        /// A delete only needs keys, so this #Source has just a SEQNO column, which matches
        /// CreateBulkDeleteTable.
        /// </summary>
        protected static void CreateDeleteSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            const string strCreate = "CREATE TABLE [#Source] ([SEQNO] INT)";
            using (var scCreate = new SqlCommand(strCreate, scConnection, stTransaction))
            {
                scCreate.CommandTimeout = SQLTIMEOUT;
                scCreate.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Awaited form of CreateDeleteSourceTempTable.
        /// </summary>
        protected static async Task CreateDeleteSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            const string strCreate = "CREATE TABLE [#Source] ([SEQNO] INT)";
            using (var scCreate = new SqlCommand(strCreate, scConnection, stTransaction))
            {
                scCreate.CommandTimeout = SQLTIMEOUT;
                await scCreate.ExecuteNonQueryAsync();
            }
        }

        /// <summary>
        /// Removes whichever #Source variant the session currently holds; it throws if no #Source
        /// exists.
        /// </summary>
        protected static void DropSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            const string strDrop = "DROP TABLE [#Source]";
            using (var scDrop = new SqlCommand(strDrop, scConnection, stTransaction))
            {
                scDrop.CommandTimeout = SQLTIMEOUT;
                scDrop.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Awaited form of DropSourceTempTable.
        /// </summary>
        protected static async Task DropSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            const string strDrop = "DROP TABLE [#Source]";
            using (var scDrop = new SqlCommand(strDrop, scConnection, stTransaction))
            {
                scDrop.CommandTimeout = SQLTIMEOUT;
                await scDrop.ExecuteNonQueryAsync();
            }
        }

        /// <summary>
        /// Client-side shape of the merge upload: the 16 data columns plus the flag, named exactly
        /// as in #Source. The table name is only a label here; the destination is set separately to
        /// #Source.
        /// </summary>
        private static DataTable CreateBulkMergeTable()
        {
            return new DataTable("CR_POLINES") { Columns = { { "SEQNO", typeof(int) }, { "ACCNO", typeof(int) }, { "INVNO", typeof(string) }, { "HDR_SEQNO", typeof(int) }, { "STOCKCODE", typeof(string) }, { "DESCRIPTION", typeof(string) }, { "QUANTITY", typeof(double) }, { "UNITPRICE", typeof(double) }, { "UNITPRICE_INCTAX", typeof(double) }, { "BRANCHNO", typeof(int) }, { "TAXRATE", typeof(double) }, { "LINETOTAL_TAX", typeof(double) }, { "LINETOTAL_INCTAX", typeof(double) }, { "TRANSDATE", typeof(DateTime) }, { "X_VALTATIA_HDR_ID", typeof(int) }, { "X_VALTATIA_LINE_ID", typeof(int) }, { BULK_MERGE_MODIFIED_FLAG_FIELD, typeof(bool) } } };
        }

        /// <summary>
        /// One-column upload shape for BulkDelete, matching the delete variant of #Source.
        /// </summary>
        private static DataTable CreateBulkDeleteTable()
        {
            return new DataTable("CR_POLINES") { Columns = { { "SEQNO", typeof(int) } } };
        }

        /// <summary>
        /// Returns the first column of the first row, or null when the command returns no rows.
        /// </summary>
        protected static object LoadFromScalar(SqlCommand scCommand)
        {
            return scCommand.ExecuteScalar();
        }

        /// <summary>
        /// Awaited form of LoadFromScalar.
        /// </summary>
        protected static async Task<object> LoadFromScalarAsync(SqlCommand scCommand)
        {
            return await scCommand.ExecuteScalarAsync();
        }

        /// <summary>
        /// Reads at most one record with the positional constructor, so the command has to select
        /// CreateSelect's columns in its order. Returns null when there is no row, and any further
        /// rows are ignored.
        /// </summary>
        protected static DbExoPurchaseOrderLine LoadFromCommand(SqlCommand scCommand)
        {
            DbExoPurchaseOrderLine oRecord = null;
            using (var drReader = scCommand.ExecuteReader())
            {
                try
                {
                    if (drReader.Read())
                        oRecord = new DbExoPurchaseOrderLine(drReader);
                }
                finally
                {
                    drReader.Close();
                }
            }

            return oRecord;
        }

        /// <summary>
        /// Awaited form of LoadFromCommand with the same single-row and null-when-empty behaviour.
        /// </summary>
        protected static async Task<DbExoPurchaseOrderLine> LoadFromCommandAsync(SqlCommand scCommand)
        {
            DbExoPurchaseOrderLine oRecord = null;
            using (var drReader = await scCommand.ExecuteReaderAsync())
            {
                try
                {
                    if (await drReader.ReadAsync())
                        oRecord = new DbExoPurchaseOrderLine(drReader);
                }
                finally
                {
                    drReader.Close();
                }
            }

            return oRecord;
        }

        /// <summary>
        /// Materialises every row with the positional constructor. The reader is closed in finally
        /// even if a conversion throws partway, and the partial list is then discarded.
        /// </summary>
        protected static List<DbExoPurchaseOrderLine> LoadFromCommandList(SqlCommand scCommand)
        {
            var lstRecords = new List<DbExoPurchaseOrderLine>();
            using (var drReader = scCommand.ExecuteReader())
            {
                try
                {
                    while (drReader.Read())
                        lstRecords.Add(new DbExoPurchaseOrderLine(drReader));
                }
                finally
                {
                    drReader.Close();
                }
            }

            return lstRecords;
        }

        /// <summary>
        /// Awaited form of LoadFromCommandList, reading each row with ReadAsync.
        /// </summary>
        protected static async Task<List<DbExoPurchaseOrderLine>> LoadFromCommandListAsync(SqlCommand scCommand)
        {
            var lstRecords = new List<DbExoPurchaseOrderLine>();
            using (var drReader = await scCommand.ExecuteReaderAsync())
            {
                try
                {
                    while (await drReader.ReadAsync())
                        lstRecords.Add(new DbExoPurchaseOrderLine(drReader));
                }
                finally
                {
                    drReader.Close();
                }
            }

            return lstRecords;
        }

        /// <summary>
        /// Sets the value directly on a typed parameter, so the caller has to pass DBNull.Value for
        /// SQL NULL.
        /// </summary>
        protected static SqlParameter CreateParam(string strName, SqlDbType sdtType, object objValue)
        {
            return new SqlParameter(strName, sdtType) { Value = objValue };
        }

        /// <summary>
        /// Builds a COUNT(*) over CR_POLINES with optional WHERE fragments and parameters. The
        /// returned command is owned by the caller, which disposes it.
        /// </summary>
        protected static SqlCommand CreateCount(string[] astrWhere, SqlParameter[] aspParams, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string strSQL = "SELECT COUNT(*)\r\nFROM [CR_POLINES]";
            // Each fragment is wrapped in parentheses and joined with AND. For example, "A = 1"
            // and "B = 2 OR C = 3" give WHERE (A = 1) AND (B = 2 OR C = 3), so an OR inside a
            // fragment stays local. Fragments are pasted in as written, so values belong in
            // parameters, as LoadByID does.
            if (astrWhere is object && astrWhere.Length > 0)
                strSQL += "\r\nWHERE (" + string.Join(")\r\nAND (", astrWhere) + ")";
            var scCommand = new SqlCommand(strSQL, scConnection, stTransaction);
            scCommand.CommandTimeout = SQLTIMEOUT;
            // A null or empty parameter array adds nothing.
            if (aspParams is object && aspParams.Length > 0)
                scCommand.Parameters.AddRange(aspParams);
            return scCommand;
        }

        /// <summary>
        /// Delegates with limit -1, meaning no TOP clause.
        /// </summary>
        protected static SqlCommand CreateSelect(string[] astrWhere, SqlParameter[] aspParams, string[] astrSort, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            return CreateSelect(astrWhere, aspParams, astrSort, -1, scConnection, stTransaction);
        }

        /// <summary>
        /// Builds the single SELECT used for loading. Its column list fixes the positions the
        /// positional constructor reads, so changing either side requires changing the other.
        /// </summary>
        protected static SqlCommand CreateSelect(string[] astrWhere, SqlParameter[] aspParams, string[] astrSort, int intLimit, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string strSQL;
            // Any negative limit returns all rows; 0 produces TOP (0), which returns no rows, and
            // 10 produces SELECT TOP (10).
            if (intLimit < 0)
            {
                strSQL = "SELECT ";
            }
            else
            {
                strSQL = "SELECT TOP (" + Conversions.ToString(intLimit) + ") ";
            }

            // Column order here is the contract with the protected reader constructor and with
            // EscapedSelectFields.
            strSQL += "[SEQNO], [ACCNO], [INVNO], [HDR_SEQNO], [STOCKCODE], [DESCRIPTION], [QUANTITY], [UNITPRICE], [UNITPRICE_INCTAX], [BRANCHNO], [TAXRATE], [LINETOTAL_TAX], [LINETOTAL_INCTAX], [TRANSDATE], [X_VALTATIA_HDR_ID], [X_VALTATIA_LINE_ID]\r\nFROM [CR_POLINES]";
            if (astrWhere is object && astrWhere.Length > 0)
                strSQL += "\r\nWHERE (" + string.Join(")\r\nAND (", astrWhere) + ")";
            // Sort strings are joined with commas as given, for example "[TRANSDATE] DESC",
            // "[SEQNO]". Without them, TOP picks an unspecified set of rows.
            if (astrSort is object && astrSort.Length > 0)
                strSQL += "\r\nORDER BY " + string.Join(", ", astrSort);
            var scCommand = new SqlCommand(strSQL, scConnection, stTransaction);
            scCommand.CommandTimeout = SQLTIMEOUT;
            if (aspParams is object && aspParams.Length > 0)
                scCommand.Parameters.AddRange(aspParams);
            return scCommand;
        }

        /// <summary>
        /// Single-row insert that returns the new key. SEQNO is left out of the column list, so the
        /// database assigns it, and the command's 15 parameters are filled by SetParamsInsert by
        /// position.
        /// </summary>
        private static SqlCommand CreateInsert(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            // OUTPUT captures the assigned SEQNO into a table variable, which the final SELECT
            // returns as one row and one column for ExecuteScalar. Going through a table variable
            // lets the INSERT run even where the table has triggers, which a plain OUTPUT without
            // INTO would not allow.
            const string strSQL = "DECLARE @Output TABLE([SEQNO] INT);\r\nINSERT INTO [CR_POLINES] ([ACCNO], [INVNO], [HDR_SEQNO], [STOCKCODE], [DESCRIPTION], [QUANTITY], [UNITPRICE], [UNITPRICE_INCTAX], [BRANCHNO], [TAXRATE], [LINETOTAL_TAX], [LINETOTAL_INCTAX], [TRANSDATE], [X_VALTATIA_HDR_ID], [X_VALTATIA_LINE_ID])\r\nOUTPUT INSERTED.[SEQNO] INTO @Output\r\nVALUES (@ACCNO, @INVNO, @HDR_SEQNO, @STOCKCODE, @DESCRIPTION, @QUANTITY, @UNITPRICE, @UNITPRICE_INCTAX, @BRANCHNO, @TAXRATE, @LINETOTAL_TAX, @LINETOTAL_INCTAX, @TRANSDATE, @X_VALTATIA_HDR_ID, @X_VALTATIA_LINE_ID);\r\nSELECT * FROM @Output";
            return new SqlCommand(strSQL, scConnection, stTransaction) { CommandTimeout = SQLTIMEOUT, Parameters = { { "@ACCNO", SqlDbType.Int }, { "@INVNO", SqlDbType.NVarChar }, { "@HDR_SEQNO", SqlDbType.Int }, { "@STOCKCODE", SqlDbType.NVarChar }, { "@DESCRIPTION", SqlDbType.NVarChar }, { "@QUANTITY", SqlDbType.Float }, { "@UNITPRICE", SqlDbType.Float }, { "@UNITPRICE_INCTAX", SqlDbType.Float }, { "@BRANCHNO", SqlDbType.Int }, { "@TAXRATE", SqlDbType.Float }, { "@LINETOTAL_TAX", SqlDbType.Float }, { "@LINETOTAL_INCTAX", SqlDbType.Float }, { "@TRANSDATE", SqlDbType.DateTime }, { "@X_VALTATIA_HDR_ID", SqlDbType.Int }, { "@X_VALTATIA_LINE_ID", SqlDbType.Int } } };
        }

        private static SqlCommand CreateUpdate(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            const string strSQL = "UPDATE [CR_POLINES]\r\nSET [ACCNO] = @ACCNO, [INVNO] = @INVNO, [HDR_SEQNO] = @HDR_SEQNO, [STOCKCODE] = @STOCKCODE, [DESCRIPTION] = @DESCRIPTION, [QUANTITY] = @QUANTITY, [UNITPRICE] = @UNITPRICE, [UNITPRICE_INCTAX] = @UNITPRICE_INCTAX, [BRANCHNO] = @BRANCHNO, [TAXRATE] = @TAXRATE, [LINETOTAL_TAX] = @LINETOTAL_TAX, [LINETOTAL_INCTAX] = @LINETOTAL_INCTAX, [TRANSDATE] = @TRANSDATE, [X_VALTATIA_HDR_ID] = @X_VALTATIA_HDR_ID, [X_VALTATIA_LINE_ID] = @X_VALTATIA_LINE_ID\r\nWHERE ([SEQNO] = @SEQNO)";
            return new SqlCommand(strSQL, scConnection, stTransaction) { CommandTimeout = SQLTIMEOUT, Parameters = { { "@SEQNO", SqlDbType.Int }, { "@ACCNO", SqlDbType.Int }, { "@INVNO", SqlDbType.NVarChar }, { "@HDR_SEQNO", SqlDbType.Int }, { "@STOCKCODE", SqlDbType.NVarChar }, { "@DESCRIPTION", SqlDbType.NVarChar }, { "@QUANTITY", SqlDbType.Float }, { "@UNITPRICE", SqlDbType.Float }, { "@UNITPRICE_INCTAX", SqlDbType.Float }, { "@BRANCHNO", SqlDbType.Int }, { "@TAXRATE", SqlDbType.Float }, { "@LINETOTAL_TAX", SqlDbType.Float }, { "@LINETOTAL_INCTAX", SqlDbType.Float }, { "@TRANSDATE", SqlDbType.DateTime }, { "@X_VALTATIA_HDR_ID", SqlDbType.Int }, { "@X_VALTATIA_LINE_ID", SqlDbType.Int } } };
        }

        /// <summary>
        /// Deletes by key only; an absent key affects no rows, and no error is raised.
        /// </summary>
        private static SqlCommand CreateDelete(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            const string strSQL = "DELETE FROM [CR_POLINES]\r\nWHERE [SEQNO] = @SEQNO";
            return new SqlCommand(strSQL, scConnection, stTransaction) { CommandTimeout = SQLTIMEOUT, Parameters = { { "@SEQNO", SqlDbType.Int } } };
        }

        /// <summary>
        /// Assembles the MERGE from #Source into CR_POLINES with each action switched on by its
        /// flag. The OUTPUT list feeds ProcessMerge with the key, the action and the source row
        /// index.
        /// </summary>
        private static SqlCommand CreateBulkMerge(bool blnInsert, bool blnUpdate, bool blnDelete, string[] astrPartitionFields, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            // Rows match on equal SEQNO, and also when both sides are NULL. With a plain equality,
            // a NULL key would never match, because NULL = NULL is not true in SQL.
            string strSQL = "DECLARE @Output TABLE([SEQNO] INT, [__Action__] NVARCHAR(10), [__RecordIndex__] BIGINT);\r\nMERGE INTO [CR_POLINES] AS d\r\nUSING [#Source] AS s\r\nON (((d.[SEQNO] IS NOT NULL AND s.[SEQNO] IS NOT NULL AND d.[SEQNO] = s.[SEQNO]) OR (d.[SEQNO] IS NULL AND s.[SEQNO] IS NULL)))\r\n";

            // if record partitioning was used, add extra AND conditions (for MATCHED and NOT MATCHED clauses)
            if (astrPartitionFields is object && astrPartitionFields.Length > 0)
            {
                // Each partition field adds an equality between target and source; for example,
                // BRANCHNO gives AND (d.[BRANCHNO] = s.[BRANCHNO]), with names escaped by
                // EscapeSqlName.
                strSQL += "AND (" + string.Join(") AND (", astrPartitionFields.Select(strField => "d." + EscapeSqlName(strField) + " = s." + EscapeSqlName(strField)).ToArray()) + ")\r\n";
            }

            // add INSERT flag
            if (blnInsert)
            {
                // Source rows with no matching target row are inserted, whatever their
                // __MODIFIED__ flag, and their SEQNO is left to the database.
                strSQL += "WHEN NOT MATCHED BY TARGET\r\n"; // records exist in source table but not in destination
                strSQL += "    THEN INSERT ([ACCNO], [INVNO], [HDR_SEQNO], [STOCKCODE], [DESCRIPTION], [QUANTITY], [UNITPRICE], [UNITPRICE_INCTAX], [BRANCHNO], [TAXRATE], [LINETOTAL_TAX], [LINETOTAL_INCTAX], [TRANSDATE], [X_VALTATIA_HDR_ID], [X_VALTATIA_LINE_ID])\r\n"; // insert a new record with the following values into destination table
                strSQL += "    VALUES (s.[ACCNO], s.[INVNO], s.[HDR_SEQNO], s.[STOCKCODE], s.[DESCRIPTION], s.[QUANTITY], s.[UNITPRICE], s.[UNITPRICE_INCTAX], s.[BRANCHNO], s.[TAXRATE], s.[LINETOTAL_TAX], s.[LINETOTAL_INCTAX], s.[TRANSDATE], s.[X_VALTATIA_HDR_ID], s.[X_VALTATIA_LINE_ID])\r\n"; // with the following values
            }

            // add DELETE flag
            if (blnDelete)
            {
                // if record partitioning was used, add extra AND conditions
                if (astrPartitionFields is object && astrPartitionFields.Length > 0)
                {
                    // With partition fields, deletion is limited to target rows whose fields equal
                    // like-named SQL parameters; for example, BRANCHNO adds d.[BRANCHNO] =
                    // @BRANCHNO. Those parameters have to be declared on the command for it to
                    // run.
                    strSQL += "WHEN NOT MATCHED BY SOURCE AND (" + string.Join(") AND (", astrPartitionFields.Select(strField => "d." + EscapeSqlName(strField) + " = @" + strField).ToArray()) + ")\r\n";
                }
                else
                {
                    // Without partitioning, every target row absent from #Source is deleted, so
                    // this clause acts on the whole table.
                    strSQL += "WHEN NOT MATCHED BY SOURCE\r\n"; // records exist in destination table but not in source
                }

                strSQL += "    THEN DELETE\r\n";
            }

            // add UPDATE flag
            if (blnUpdate)
            {
                // Matched rows are overwritten only when the uploaded dirty flag is 1, so clean
                // records leave their rows, and any changes made to those rows in the meantime,
                // untouched.
                strSQL += "WHEN MATCHED AND " + EscapeSqlName(BULK_MERGE_MODIFIED_FLAG_FIELD) + " = 1\r\n";
                strSQL += "    THEN UPDATE SET d.[ACCNO] = s.[ACCNO], d.[INVNO] = s.[INVNO], d.[HDR_SEQNO] = s.[HDR_SEQNO], d.[STOCKCODE] = s.[STOCKCODE], d.[DESCRIPTION] = s.[DESCRIPTION], d.[QUANTITY] = s.[QUANTITY], d.[UNITPRICE] = s.[UNITPRICE], d.[UNITPRICE_INCTAX] = s.[UNITPRICE_INCTAX], d.[BRANCHNO] = s.[BRANCHNO], d.[TAXRATE] = s.[TAXRATE], d.[LINETOTAL_TAX] = s.[LINETOTAL_TAX], d.[LINETOTAL_INCTAX] = s.[LINETOTAL_INCTAX], d.[TRANSDATE] = s.[TRANSDATE], d.[X_VALTATIA_HDR_ID] = s.[X_VALTATIA_HDR_ID], d.[X_VALTATIA_LINE_ID] = s.[X_VALTATIA_LINE_ID]\r\n"; // if the record already exists in the destination table then replace the values
            }

            // add SELECT query to get number of insert/update/delete rows
            strSQL += "OUTPUT INSERTED.[SEQNO], $action, s.[__RecordIndex__] INTO @Output;\r\n";
            // Rows captured by the OUTPUT clause above are returned here, one per affected target
            // row. For deleted rows, INSERTED.[SEQNO] and s.[__RecordIndex__] are NULL.
            strSQL += "SELECT * FROM @Output";
            return new SqlCommand(strSQL, scConnection, stTransaction) { CommandTimeout = SQLTIMEOUT };
        }

        /// <summary>
        /// Deletes every CR_POLINES row whose key appears in #Source, using the same NULL-aware
        /// match as the MERGE.
        /// </summary>
        private static SqlCommand CreateBulkDelete(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            const string strSQL = "DELETE d\r\nFROM [CR_POLINES] d\r\nINNER JOIN [#Source] s ON (((d.[SEQNO] IS NOT NULL AND s.[SEQNO] IS NOT NULL AND d.[SEQNO] = s.[SEQNO]) OR (d.[SEQNO] IS NULL AND s.[SEQNO] IS NULL)))";
            return new SqlCommand(strSQL, scConnection, stTransaction) { CommandTimeout = SQLTIMEOUT };
        }

        /// <summary>
        /// Brackets a name and doubles any closing bracket inside it, for example a]b becomes
        /// [a]]b], so the name cannot end the identifier early.
        /// </summary>
        private static string EscapeSqlName(string strName)
        {
            return "[" + strName.Replace("]", "]]") + "]";
        }

        /// <summary>
        /// Counts reported by a bulk merge. Total is the sum of the other three.
        /// </summary>
        public struct Changes
        {
            public int Total;
            public int Inserted;
            public int Updated;
            public int Deleted;

            public Changes(int intInserted, int intUpdated, int intDeleted)
            {
                // checked makes an int overflow throw OverflowException instead of wrapping
                // around. For example, counts of 2, 1 and 3 give Total 6.
                Total = checked(intInserted + intUpdated + intDeleted);
                Inserted = intInserted;
                Updated = intUpdated;
                Deleted = intDeleted;
            }
        }
    }
}
