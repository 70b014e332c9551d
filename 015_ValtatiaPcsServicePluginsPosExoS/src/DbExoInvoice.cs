/*
 * Maps rows of the DR_INVHDR table to objects that track their own changes and can load, count,
 * save and delete themselves through a caller-supplied SqlConnection and optional SqlTransaction.
 * Each record knows whether it is new and whether it has changed since it was loaded or saved, and
 * those two flags decide between INSERT, UPDATE or no statement. Bulk saves and syncs push the
 * records into a session temp table named #Source with SqlBulkCopy, run one MERGE against
 * DR_INVHDR and write the generated keys back by array position. Bulk deletes use the same temp
 * table with only the key column. Every bulk path creates #Source, uses it and drops it, so these
 * calls must not overlap on one connection.
 */
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using System.ComponentModel;

namespace Valtatia.PcsServicePlugins.PosExoSaleExport
{
    /// <summary>
    /// A record exposes one nullable property per column except SEQNO, which is a plain int key
    /// that stays 0 until an insert or merge returns the generated value. Setters compare old and
    /// new values and only on a real change store the value, mark the record dirty (SEQNO excepted)
    /// and raise PropertyChanged with the property name.
    /// </summary>
    public class DbExoInvoice : INotifyPropertyChanged
    {
        /// <summary>
        /// Raised by the setters through RaisePropertyChanged, and also when Save or ProcessMerge
        /// writes back a generated SEQNO, so a bound view sees the new key after saving.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Applied as CommandTimeout on every command built here; SqlCommand counts that property
        /// in seconds.
        /// </summary>
        public const int SQLTIMEOUT = 30000;
        
        
        /// <summary>
        /// Column name shared by the bulk DataTable, the #Source temp table and the MERGE update
        /// condition; changing it in one place only works because all three read this constant or
        /// spell the same name in the CREATE TABLE text.
        /// </summary>
        protected const string BULK_MERGE_MODIFIED_FLAG_FIELD = "__MODIFIED__";
        private int m_intSEQNO;
        /// <summary>
        /// Key of the row; assigned by the database on insert and written back here by Save or by
        /// ProcessMerge.
        /// </summary>
        public int SEQNO
        {
            get
            {
                return this.m_intSEQNO;
            }
            set
            {
                // Unlike every other setter, this one does not set the dirty flag, so changing
                // SEQNO alone makes neither Save nor the bulk merge's update branch write
                // anything.
                if (!object.Equals(this.m_intSEQNO, value))
                {
                    this.m_intSEQNO = value;
                    this.RaisePropertyChanged("SEQNO");
                }
            }
        }
        
        private DateTime? m_dPOSTTIME;
        /// <summary>
        /// Nullable so that a database NULL round-trips; SetParamsInsert, SetParamsUpdate and
        /// SetRowMerge turn null into DBNull.Value.
        /// </summary>
        public DateTime? POSTTIME
        {
            get
            {
                return this.m_dPOSTTIME;
            }
            set
            {
                // object.Equals boxes both nullable values, so null equals null and two equal
                // dates compare equal; assigning the same value again neither marks the record
                // dirty nor raises the event.
                if (!object.Equals(this.m_dPOSTTIME, value))
                {
                    this.m_dPOSTTIME = value;
                    // Marking dirty is what later lets Save issue an UPDATE and lets the bulk
                    // merge set __MODIFIED__ to 1 for this row.
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("POSTTIME");
                }
            }
        }
        
        private DateTime? m_dTRANSDATE;
        public DateTime? TRANSDATE
        {
            get
            {
                return this.m_dTRANSDATE;
            }
            set
            {
                if (!object.Equals(this.m_dTRANSDATE, value))
                {
                    this.m_dTRANSDATE = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("TRANSDATE");
                }
            }
        }
        
        private int? m_intACCNO;
        /// <summary>
        /// Same pattern as the other nullable columns: a changed value marks the record dirty and
        /// notifies listeners.
        /// </summary>
        public int? ACCNO
        {
            get
            {
                return this.m_intACCNO;
            }
            set
            {
                if (!object.Equals(this.m_intACCNO, value))
                {
                    this.m_intACCNO = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("ACCNO");
                }
            }
        }
        
        private int? m_intTRANSTYPE;
        public int? TRANSTYPE
        {
            get
            {
                return this.m_intTRANSTYPE;
            }
            set
            {
                if (!object.Equals(this.m_intTRANSTYPE, value))
                {
                    this.m_intTRANSTYPE = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("TRANSTYPE");
                }
            }
        }
        
        private string m_strINVNO;
        /// <summary>
        /// Reference compare through object.Equals uses string equality, so assigning an equal
        /// string with a different instance counts as no change.
        /// </summary>
        public string INVNO
        {
            get
            {
                return this.m_strINVNO;
            }
            set
            {
                if (!object.Equals(this.m_strINVNO, value))
                {
                    this.m_strINVNO = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("INVNO");
                }
            }
        }
        
        private string m_strREF1;
        public string REF1
        {
            get
            {
                return this.m_strREF1;
            }
            set
            {
                if (!object.Equals(this.m_strREF1, value))
                {
                    this.m_strREF1 = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("REF1");
                }
            }
        }
        
        private string m_strREF2;
        public string REF2
        {
            get
            {
                return this.m_strREF2;
            }
            set
            {
                if (!object.Equals(this.m_strREF2, value))
                {
                    this.m_strREF2 = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("REF2");
                }
            }
        }
        
        private string m_strNAME;
        public string NAME
        {
            get
            {
                return this.m_strNAME;
            }
            set
            {
                if (!object.Equals(this.m_strNAME, value))
                {
                    this.m_strNAME = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("NAME");
                }
            }
        }
        
        private double? m_dblSUBTOTAL;
        public double? SUBTOTAL
        {
            get
            {
                return this.m_dblSUBTOTAL;
            }
            set
            {
                if (!object.Equals(this.m_dblSUBTOTAL, value))
                {
                    this.m_dblSUBTOTAL = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("SUBTOTAL");
                }
            }
        }
        
        private double? m_dblTAXTOTAL;
        public double? TAXTOTAL
        {
            get
            {
                return this.m_dblTAXTOTAL;
            }
            set
            {
                if (!object.Equals(this.m_dblTAXTOTAL, value))
                {
                    this.m_dblTAXTOTAL = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("TAXTOTAL");
                }
            }
        }
        
        private string m_strTAXINC;
        /// <summary>
        /// Sent to the database as a Char parameter by the insert and update commands, while the
        /// temp table declares it VARCHAR(MAX).
        /// </summary>
        public string TAXINC
        {
            get
            {
                return this.m_strTAXINC;
            }
            set
            {
                if (!object.Equals(this.m_strTAXINC, value))
                {
                    this.m_strTAXINC = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("TAXINC");
                }
            }
        }
        
        private DateTime? m_dDUEDATE;
        public DateTime? DUEDATE
        {
            get
            {
                return this.m_dDUEDATE;
            }
            set
            {
                if (!object.Equals(this.m_dDUEDATE, value))
                {
                    this.m_dDUEDATE = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("DUEDATE");
                }
            }
        }
        
        private string m_strDELIVADDR1;
        public string DELIVADDR1
        {
            get
            {
                return this.m_strDELIVADDR1;
            }
            set
            {
                if (!object.Equals(this.m_strDELIVADDR1, value))
                {
                    this.m_strDELIVADDR1 = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("DELIVADDR1");
                }
            }
        }
        
        private string m_strDELIVADDR2;
        public string DELIVADDR2
        {
            get
            {
                return this.m_strDELIVADDR2;
            }
            set
            {
                if (!object.Equals(this.m_strDELIVADDR2, value))
                {
                    this.m_strDELIVADDR2 = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("DELIVADDR2");
                }
            }
        }
        
        private string m_strDELIVADDR3;
        public string DELIVADDR3
        {
            get
            {
                return this.m_strDELIVADDR3;
            }
            set
            {
                if (!object.Equals(this.m_strDELIVADDR3, value))
                {
                    this.m_strDELIVADDR3 = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("DELIVADDR3");
                }
            }
        }
        
        private string m_strDELIVADDR4;
        public string DELIVADDR4
        {
            get
            {
                return this.m_strDELIVADDR4;
            }
            set
            {
                if (!object.Equals(this.m_strDELIVADDR4, value))
                {
                    this.m_strDELIVADDR4 = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("DELIVADDR4");
                }
            }
        }
        
        private string m_strDELIVADDR5;
        public string DELIVADDR5
        {
            get
            {
                return this.m_strDELIVADDR5;
            }
            set
            {
                if (!object.Equals(this.m_strDELIVADDR5, value))
                {
                    this.m_strDELIVADDR5 = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("DELIVADDR5");
                }
            }
        }
        
        private string m_strDELIVADDR6;
        public string DELIVADDR6
        {
            get
            {
                return this.m_strDELIVADDR6;
            }
            set
            {
                if (!object.Equals(this.m_strDELIVADDR6, value))
                {
                    this.m_strDELIVADDR6 = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("DELIVADDR6");
                }
            }
        }
        
        private int? m_intBRANCHNO;
        public int? BRANCHNO
        {
            get
            {
                return this.m_intBRANCHNO;
            }
            set
            {
                if (!object.Equals(this.m_intBRANCHNO, value))
                {
                    this.m_intBRANCHNO = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("BRANCHNO");
                }
            }
        }
        
        private string m_strORD_REF;
        public string ORD_REF
        {
            get
            {
                return this.m_strORD_REF;
            }
            set
            {
                if (!object.Equals(this.m_strORD_REF, value))
                {
                    this.m_strORD_REF = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("ORD_REF");
                }
            }
        }
        
        private string m_strCUSTORDERNO;
        public string CUSTORDERNO
        {
            get
            {
                return this.m_strCUSTORDERNO;
            }
            set
            {
                if (!object.Equals(this.m_strCUSTORDERNO, value))
                {
                    this.m_strCUSTORDERNO = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("CUSTORDERNO");
                }
            }
        }
        
        private int? m_intX_VALTATIA_HDR_ID;
        /// <summary>
        /// Plain nullable int column like BRANCHNO; the accessor pattern is identical to the
        /// others.
        /// </summary>
        public int? X_VALTATIA_HDR_ID
        {
            get
            {
                return this.m_intX_VALTATIA_HDR_ID;
            }
            set
            {
                if (!object.Equals(this.m_intX_VALTATIA_HDR_ID, value))
                {
                    this.m_intX_VALTATIA_HDR_ID = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("X_VALTATIA_HDR_ID");
                }
            }
        }
        
        private int? m_intORDERLINE_NO;
        public int? ORDERLINE_NO
        {
            get
            {
                return this.m_intORDERLINE_NO;
            }
            set
            {
                if (!object.Equals(this.m_intORDERLINE_NO, value))
                {
                    this.m_intORDERLINE_NO = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("ORDERLINE_NO");
                }
            }
        }
        
        private DateTime? m_dXX_Imported;
        /// <summary>
        /// Last of the 25 columns; its position (24 in the reader, 23 in insert parameters, 24 in
        /// update parameters and merge rows) must stay last in every mapping method.
        /// </summary>
        public DateTime? XX_Imported
        {
            get
            {
                return this.m_dXX_Imported;
            }
            set
            {
                if (!object.Equals(this.m_dXX_Imported, value))
                {
                    this.m_dXX_Imported = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("XX_Imported");
                }
            }
        }
        
        /// <summary>
        /// True only for objects built with the parameterless constructor; both reader constructors
        /// leave it false, so loaded rows are treated as existing and Delete acts on them.
        /// </summary>
        private bool m_blnIsNew;
        
        /// <summary>
        /// Set by every setter except SEQNO and cleared after a successful Save or bulk merge; for
        /// a bulk merge it is copied into the __MODIFIED__ column.
        /// </summary>
        private bool m_blnIsDirty;
        
        /// <summary>
        /// Lists the 25 columns bracket-escaped in the same order CreateSelect selects them and the
        /// positional reader constructor reads them.
        /// </summary>
        public static readonly string[] EscapedSelectFields = new string[] {
                "[SEQNO]",
                "[POSTTIME]",
                "[TRANSDATE]",
                "[ACCNO]",
                "[TRANSTYPE]",
                "[INVNO]",
                "[REF1]",
                "[REF2]",
                "[NAME]",
                "[SUBTOTAL]",
                "[TAXTOTAL]",
                "[TAXINC]",
                "[DUEDATE]",
                "[DELIVADDR1]",
                "[DELIVADDR2]",
                "[DELIVADDR3]",
                "[DELIVADDR4]",
                "[DELIVADDR5]",
                "[DELIVADDR6]",
                "[BRANCHNO]",
                "[ORD_REF]",
                "[CUSTORDERNO]",
                "[X_VALTATIA_HDR_ID]",
                "[ORDERLINE_NO]",
                "[XX_Imported]"};
        
        /// <summary>
        /// A record made here counts as new, so its first Save runs an INSERT even if no property
        /// was set, and the instance Delete does nothing until it has been saved.
        /// </summary>
        public DbExoInvoice()
        {
            this.m_blnIsNew = true;
        }
        
        /// <summary>
        /// Reads columns purely by position, so the reader must return the 25 columns in the order
        /// of CreateSelect's column list; the load helpers rely on that. Fields are assigned
        /// directly, bypassing the setters, so no events fire and the record starts clean.
        /// </summary>
        protected DbExoInvoice(SqlDataReader drReader)
        {
            // SEQNO is read without an IsDBNull test, unlike all other columns.
            this.m_intSEQNO = Conversions.ToInteger(drReader[0]);
            // Each nullable column becomes null when the reader reports DBNull, otherwise the
            // converted value.
            this.m_dPOSTTIME = drReader.IsDBNull(1) ? null : new DateTime?(Conversions.ToDate(drReader[1]));
            this.m_dTRANSDATE = drReader.IsDBNull(2) ? null : new DateTime?(Conversions.ToDate(drReader[2]));
            this.m_intACCNO = drReader.IsDBNull(3) ? null : new int?(Conversions.ToInteger(drReader[3]));
            this.m_intTRANSTYPE = drReader.IsDBNull(4) ? null : new int?(Conversions.ToInteger(drReader[4]));
            // For strings the DBNull test yields null, and Conversions.ToString turns that null
            // into the field value.
            this.m_strINVNO = Conversions.ToString(drReader.IsDBNull(5) ? null : drReader[5]);
            this.m_strREF1 = Conversions.ToString(drReader.IsDBNull(6) ? null : drReader[6]);
            this.m_strREF2 = Conversions.ToString(drReader.IsDBNull(7) ? null : drReader[7]);
            this.m_strNAME = Conversions.ToString(drReader.IsDBNull(8) ? null : drReader[8]);
            this.m_dblSUBTOTAL = drReader.IsDBNull(9) ? null : new double?(Conversions.ToDouble(drReader[9]));
            this.m_dblTAXTOTAL = drReader.IsDBNull(10) ? null : new double?(Conversions.ToDouble(drReader[10]));
            this.m_strTAXINC = Conversions.ToString(drReader.IsDBNull(11) ? null : drReader[11]);
            this.m_dDUEDATE = drReader.IsDBNull(12) ? null : new DateTime?(Conversions.ToDate(drReader[12]));
            this.m_strDELIVADDR1 = Conversions.ToString(drReader.IsDBNull(13) ? null : drReader[13]);
            this.m_strDELIVADDR2 = Conversions.ToString(drReader.IsDBNull(14) ? null : drReader[14]);
            this.m_strDELIVADDR3 = Conversions.ToString(drReader.IsDBNull(15) ? null : drReader[15]);
            this.m_strDELIVADDR4 = Conversions.ToString(drReader.IsDBNull(16) ? null : drReader[16]);
            this.m_strDELIVADDR5 = Conversions.ToString(drReader.IsDBNull(17) ? null : drReader[17]);
            this.m_strDELIVADDR6 = Conversions.ToString(drReader.IsDBNull(18) ? null : drReader[18]);
            this.m_intBRANCHNO = drReader.IsDBNull(19) ? null : new int?(Conversions.ToInteger(drReader[19]));
            this.m_strORD_REF = Conversions.ToString(drReader.IsDBNull(20) ? null : drReader[20]);
            this.m_strCUSTORDERNO = Conversions.ToString(drReader.IsDBNull(21) ? null : drReader[21]);
            this.m_intX_VALTATIA_HDR_ID = drReader.IsDBNull(22) ? null : new int?(Conversions.ToInteger(drReader[22]));
            this.m_intORDERLINE_NO = drReader.IsDBNull(23) ? null : new int?(Conversions.ToInteger(drReader[23]));
            this.m_dXX_Imported = drReader.IsDBNull(24) ? null : new DateTime?(Conversions.ToDate(drReader[24]));
        }
        
        /// <summary>
        /// Fills fields by looked-up ordinal instead of position, for readers whose column set or
        /// order differs from CreateSelect, such as a join with prefixed column names. Any column
        /// whose ordinal is -1 is skipped and keeps its default, so a reader without SUBTOTAL
        /// leaves it null and one without SEQNO leaves the key at 0.
        /// </summary>
        public DbExoInvoice(SqlDataReader drReader, Ordinals oOrdinals)
        {
            // An ordinal of -1 means Ordinals did not find that column name in the reader.
            if (oOrdinals.FieldSEQNO > -1)
            {
                // As in the positional constructor, SEQNO has no DBNull test here.
                this.m_intSEQNO = Conversions.ToInteger(drReader[oOrdinals.FieldSEQNO]);
            }
            if (oOrdinals.FieldPOSTTIME > -1)
            {
                this.m_dPOSTTIME = drReader.IsDBNull(oOrdinals.FieldPOSTTIME) ? null : new DateTime?(Conversions.ToDate(drReader[oOrdinals.FieldPOSTTIME]));
            }
            if (oOrdinals.FieldTRANSDATE > -1)
            {
                this.m_dTRANSDATE = drReader.IsDBNull(oOrdinals.FieldTRANSDATE) ? null : new DateTime?(Conversions.ToDate(drReader[oOrdinals.FieldTRANSDATE]));
            }
            if (oOrdinals.FieldACCNO > -1)
            {
                this.m_intACCNO = drReader.IsDBNull(oOrdinals.FieldACCNO) ? null : new int?(Conversions.ToInteger(drReader[oOrdinals.FieldACCNO]));
            }
            if (oOrdinals.FieldTRANSTYPE > -1)
            {
                this.m_intTRANSTYPE = drReader.IsDBNull(oOrdinals.FieldTRANSTYPE) ? null : new int?(Conversions.ToInteger(drReader[oOrdinals.FieldTRANSTYPE]));
            }
            if (oOrdinals.FieldINVNO > -1)
            {
                this.m_strINVNO = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldINVNO) ? null : drReader[oOrdinals.FieldINVNO]);
            }
            if (oOrdinals.FieldREF1 > -1)
            {
                this.m_strREF1 = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldREF1) ? null : drReader[oOrdinals.FieldREF1]);
            }
            if (oOrdinals.FieldREF2 > -1)
            {
                this.m_strREF2 = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldREF2) ? null : drReader[oOrdinals.FieldREF2]);
            }
            if (oOrdinals.FieldNAME > -1)
            {
                this.m_strNAME = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldNAME) ? null : drReader[oOrdinals.FieldNAME]);
            }
            if (oOrdinals.FieldSUBTOTAL > -1)
            {
                this.m_dblSUBTOTAL = drReader.IsDBNull(oOrdinals.FieldSUBTOTAL) ? null : new double?(Conversions.ToDouble(drReader[oOrdinals.FieldSUBTOTAL]));
            }
            if (oOrdinals.FieldTAXTOTAL > -1)
            {
                this.m_dblTAXTOTAL = drReader.IsDBNull(oOrdinals.FieldTAXTOTAL) ? null : new double?(Conversions.ToDouble(drReader[oOrdinals.FieldTAXTOTAL]));
            }
            if (oOrdinals.FieldTAXINC > -1)
            {
                this.m_strTAXINC = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldTAXINC) ? null : drReader[oOrdinals.FieldTAXINC]);
            }
            if (oOrdinals.FieldDUEDATE > -1)
            {
                this.m_dDUEDATE = drReader.IsDBNull(oOrdinals.FieldDUEDATE) ? null : new DateTime?(Conversions.ToDate(drReader[oOrdinals.FieldDUEDATE]));
            }
            if (oOrdinals.FieldDELIVADDR1 > -1)
            {
                this.m_strDELIVADDR1 = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldDELIVADDR1) ? null : drReader[oOrdinals.FieldDELIVADDR1]);
            }
            if (oOrdinals.FieldDELIVADDR2 > -1)
            {
                this.m_strDELIVADDR2 = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldDELIVADDR2) ? null : drReader[oOrdinals.FieldDELIVADDR2]);
            }
            if (oOrdinals.FieldDELIVADDR3 > -1)
            {
                this.m_strDELIVADDR3 = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldDELIVADDR3) ? null : drReader[oOrdinals.FieldDELIVADDR3]);
            }
            if (oOrdinals.FieldDELIVADDR4 > -1)
            {
                this.m_strDELIVADDR4 = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldDELIVADDR4) ? null : drReader[oOrdinals.FieldDELIVADDR4]);
            }
            if (oOrdinals.FieldDELIVADDR5 > -1)
            {
                this.m_strDELIVADDR5 = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldDELIVADDR5) ? null : drReader[oOrdinals.FieldDELIVADDR5]);
            }
            if (oOrdinals.FieldDELIVADDR6 > -1)
            {
                this.m_strDELIVADDR6 = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldDELIVADDR6) ? null : drReader[oOrdinals.FieldDELIVADDR6]);
            }
            if (oOrdinals.FieldBRANCHNO > -1)
            {
                this.m_intBRANCHNO = drReader.IsDBNull(oOrdinals.FieldBRANCHNO) ? null : new int?(Conversions.ToInteger(drReader[oOrdinals.FieldBRANCHNO]));
            }
            if (oOrdinals.FieldORD_REF > -1)
            {
                this.m_strORD_REF = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldORD_REF) ? null : drReader[oOrdinals.FieldORD_REF]);
            }
            if (oOrdinals.FieldCUSTORDERNO > -1)
            {
                this.m_strCUSTORDERNO = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldCUSTORDERNO) ? null : drReader[oOrdinals.FieldCUSTORDERNO]);
            }
            if (oOrdinals.FieldX_VALTATIA_HDR_ID > -1)
            {
                this.m_intX_VALTATIA_HDR_ID = drReader.IsDBNull(oOrdinals.FieldX_VALTATIA_HDR_ID) ? null : new int?(Conversions.ToInteger(drReader[oOrdinals.FieldX_VALTATIA_HDR_ID]));
            }
            if (oOrdinals.FieldORDERLINE_NO > -1)
            {
                this.m_intORDERLINE_NO = drReader.IsDBNull(oOrdinals.FieldORDERLINE_NO) ? null : new int?(Conversions.ToInteger(drReader[oOrdinals.FieldORDERLINE_NO]));
            }
            if (oOrdinals.FieldXX_Imported > -1)
            {
                this.m_dXX_Imported = drReader.IsDBNull(oOrdinals.FieldXX_Imported) ? null : new DateTime?(Conversions.ToDate(drReader[oOrdinals.FieldXX_Imported]));
            }
        }
        
        /// <summary>
        /// Copies the delegate into a local before the null test so that a handler removed between
        /// the test and the call cannot leave a null delegate to invoke.
        /// </summary>
        protected void RaisePropertyChanged(string strPropertyName)
        {
            var eventHandler = this.PropertyChanged;
            if (eventHandler != null)
            {
                eventHandler(this, new PropertyChangedEventArgs(strPropertyName));
            }
        }
        
        /// <summary>
        /// Fills the INSERT command from CreateInsert by index, so the 24 values must follow that
        /// method's parameter order exactly: POSTTIME at 0 through XX_Imported at 23. SEQNO is left
        /// out because the database generates it.
        /// </summary>
        protected void SetParamsInsert(SqlCommand scCommand)
        {
            scCommand.Parameters[0].Value = this.m_dPOSTTIME.HasValue ? (object)this.m_dPOSTTIME.GetValueOrDefault() : System.DBNull.Value;
            scCommand.Parameters[1].Value = this.m_dTRANSDATE.HasValue ? (object)this.m_dTRANSDATE.GetValueOrDefault() : System.DBNull.Value;
            scCommand.Parameters[2].Value = this.m_intACCNO.HasValue ? (object)this.m_intACCNO.GetValueOrDefault() : System.DBNull.Value;
            scCommand.Parameters[3].Value = this.m_intTRANSTYPE.HasValue ? (object)this.m_intTRANSTYPE.GetValueOrDefault() : System.DBNull.Value;
            // String columns map null to DBNull.Value through the null-coalescing operator; a
            // non-null string, even an empty one, is sent as is.
            scCommand.Parameters[4].Value = (object)this.m_strINVNO ?? (object)System.DBNull.Value;
            scCommand.Parameters[5].Value = (object)this.m_strREF1 ?? (object)System.DBNull.Value;
            scCommand.Parameters[6].Value = (object)this.m_strREF2 ?? (object)System.DBNull.Value;
            scCommand.Parameters[7].Value = (object)this.m_strNAME ?? (object)System.DBNull.Value;
            scCommand.Parameters[8].Value = this.m_dblSUBTOTAL.HasValue ? (object)this.m_dblSUBTOTAL.GetValueOrDefault() : System.DBNull.Value;
            scCommand.Parameters[9].Value = this.m_dblTAXTOTAL.HasValue ? (object)this.m_dblTAXTOTAL.GetValueOrDefault() : System.DBNull.Value;
            scCommand.Parameters[10].Value = (object)this.m_strTAXINC ?? (object)System.DBNull.Value;
            scCommand.Parameters[11].Value = this.m_dDUEDATE.HasValue ? (object)this.m_dDUEDATE.GetValueOrDefault() : System.DBNull.Value;
            scCommand.Parameters[12].Value = (object)this.m_strDELIVADDR1 ?? (object)System.DBNull.Value;
            scCommand.Parameters[13].Value = (object)this.m_strDELIVADDR2 ?? (object)System.DBNull.Value;
            scCommand.Parameters[14].Value = (object)this.m_strDELIVADDR3 ?? (object)System.DBNull.Value;
            scCommand.Parameters[15].Value = (object)this.m_strDELIVADDR4 ?? (object)System.DBNull.Value;
            scCommand.Parameters[16].Value = (object)this.m_strDELIVADDR5 ?? (object)System.DBNull.Value;
            scCommand.Parameters[17].Value = (object)this.m_strDELIVADDR6 ?? (object)System.DBNull.Value;
            scCommand.Parameters[18].Value = this.m_intBRANCHNO.HasValue ? (object)this.m_intBRANCHNO.GetValueOrDefault() : System.DBNull.Value;
            scCommand.Parameters[19].Value = (object)this.m_strORD_REF ?? (object)System.DBNull.Value;
            scCommand.Parameters[20].Value = (object)this.m_strCUSTORDERNO ?? (object)System.DBNull.Value;
            scCommand.Parameters[21].Value = this.m_intX_VALTATIA_HDR_ID.HasValue ? (object)this.m_intX_VALTATIA_HDR_ID.GetValueOrDefault() : System.DBNull.Value;
            scCommand.Parameters[22].Value = this.m_intORDERLINE_NO.HasValue ? (object)this.m_intORDERLINE_NO.GetValueOrDefault() : System.DBNull.Value;
            scCommand.Parameters[23].Value = this.m_dXX_Imported.HasValue ? (object)this.m_dXX_Imported.GetValueOrDefault() : System.DBNull.Value;
        }
        
        protected void SetParamsUpdate(SqlCommand scCommand)
        {
            // The key is a non-nullable int, so it is always sent as a value and used by the WHERE
            // clause.
            scCommand.Parameters[0].Value = this.m_intSEQNO;
            scCommand.Parameters[1].Value = this.m_dPOSTTIME.HasValue ? (object)this.m_dPOSTTIME.GetValueOrDefault() : System.DBNull.Value;
            scCommand.Parameters[2].Value = this.m_dTRANSDATE.HasValue ? (object)this.m_dTRANSDATE.GetValueOrDefault() : System.DBNull.Value;
            scCommand.Parameters[3].Value = this.m_intACCNO.HasValue ? (object)this.m_intACCNO.GetValueOrDefault() : System.DBNull.Value;
            scCommand.Parameters[4].Value = this.m_intTRANSTYPE.HasValue ? (object)this.m_intTRANSTYPE.GetValueOrDefault() : System.DBNull.Value;
            scCommand.Parameters[5].Value = (object)this.m_strINVNO ?? (object)System.DBNull.Value;
            scCommand.Parameters[6].Value = (object)this.m_strREF1 ?? (object)System.DBNull.Value;
            scCommand.Parameters[7].Value = (object)this.m_strREF2 ?? (object)System.DBNull.Value;
            scCommand.Parameters[8].Value = (object)this.m_strNAME ?? (object)System.DBNull.Value;
            scCommand.Parameters[9].Value = this.m_dblSUBTOTAL.HasValue ? (object)this.m_dblSUBTOTAL.GetValueOrDefault() : System.DBNull.Value;
            scCommand.Parameters[10].Value = this.m_dblTAXTOTAL.HasValue ? (object)this.m_dblTAXTOTAL.GetValueOrDefault() : System.DBNull.Value;
            scCommand.Parameters[11].Value = (object)this.m_strTAXINC ?? (object)System.DBNull.Value;
            scCommand.Parameters[12].Value = this.m_dDUEDATE.HasValue ? (object)this.m_dDUEDATE.GetValueOrDefault() : System.DBNull.Value;
            scCommand.Parameters[13].Value = (object)this.m_strDELIVADDR1 ?? (object)System.DBNull.Value;
            scCommand.Parameters[14].Value = (object)this.m_strDELIVADDR2 ?? (object)System.DBNull.Value;
            scCommand.Parameters[15].Value = (object)this.m_strDELIVADDR3 ?? (object)System.DBNull.Value;
            scCommand.Parameters[16].Value = (object)this.m_strDELIVADDR4 ?? (object)System.DBNull.Value;
            scCommand.Parameters[17].Value = (object)this.m_strDELIVADDR5 ?? (object)System.DBNull.Value;
            scCommand.Parameters[18].Value = (object)this.m_strDELIVADDR6 ?? (object)System.DBNull.Value;
            scCommand.Parameters[19].Value = this.m_intBRANCHNO.HasValue ? (object)this.m_intBRANCHNO.GetValueOrDefault() : System.DBNull.Value;
            scCommand.Parameters[20].Value = (object)this.m_strORD_REF ?? (object)System.DBNull.Value;
            scCommand.Parameters[21].Value = (object)this.m_strCUSTORDERNO ?? (object)System.DBNull.Value;
            scCommand.Parameters[22].Value = this.m_intX_VALTATIA_HDR_ID.HasValue ? (object)this.m_intX_VALTATIA_HDR_ID.GetValueOrDefault() : System.DBNull.Value;
            scCommand.Parameters[23].Value = this.m_intORDERLINE_NO.HasValue ? (object)this.m_intORDERLINE_NO.GetValueOrDefault() : System.DBNull.Value;
            scCommand.Parameters[24].Value = this.m_dXX_Imported.HasValue ? (object)this.m_dXX_Imported.GetValueOrDefault() : System.DBNull.Value;
        }
        
        /// <summary>
        /// Only the key is needed for the single-row DELETE built by CreateDelete.
        /// </summary>
        protected void SetParamsDelete(SqlCommand scCommand)
        {
            scCommand.Parameters[0].Value = this.m_intSEQNO;
        }
        
        /// <summary>
        /// Writes one row of the DataTable from CreateBulkMergeTable, whose columns are in this
        /// same order: SEQNO at 0, the 24 data columns at 1 to 24, and the modified flag at 25.
        /// </summary>
        protected void SetRowMerge(DataRow drRow)
        {
            // An unsaved record writes 0 here, so in the merge it only matches a target row whose
            // SEQNO is 0; otherwise it falls into the insert branch.
            drRow[0] = this.m_intSEQNO;
            drRow[1] = this.m_dPOSTTIME.HasValue ? (object)this.m_dPOSTTIME.GetValueOrDefault() : System.DBNull.Value;
            drRow[2] = this.m_dTRANSDATE.HasValue ? (object)this.m_dTRANSDATE.GetValueOrDefault() : System.DBNull.Value;
            drRow[3] = this.m_intACCNO.HasValue ? (object)this.m_intACCNO.GetValueOrDefault() : System.DBNull.Value;
            drRow[4] = this.m_intTRANSTYPE.HasValue ? (object)this.m_intTRANSTYPE.GetValueOrDefault() : System.DBNull.Value;
            drRow[5] = (object)this.m_strINVNO ?? (object)System.DBNull.Value;
            drRow[6] = (object)this.m_strREF1 ?? (object)System.DBNull.Value;
            drRow[7] = (object)this.m_strREF2 ?? (object)System.DBNull.Value;
            drRow[8] = (object)this.m_strNAME ?? (object)System.DBNull.Value;
            drRow[9] = this.m_dblSUBTOTAL.HasValue ? (object)this.m_dblSUBTOTAL.GetValueOrDefault() : System.DBNull.Value;
            drRow[10] = this.m_dblTAXTOTAL.HasValue ? (object)this.m_dblTAXTOTAL.GetValueOrDefault() : System.DBNull.Value;
            drRow[11] = (object)this.m_strTAXINC ?? (object)System.DBNull.Value;
            drRow[12] = this.m_dDUEDATE.HasValue ? (object)this.m_dDUEDATE.GetValueOrDefault() : System.DBNull.Value;
            drRow[13] = (object)this.m_strDELIVADDR1 ?? (object)System.DBNull.Value;
            drRow[14] = (object)this.m_strDELIVADDR2 ?? (object)System.DBNull.Value;
            drRow[15] = (object)this.m_strDELIVADDR3 ?? (object)System.DBNull.Value;
            drRow[16] = (object)this.m_strDELIVADDR4 ?? (object)System.DBNull.Value;
            drRow[17] = (object)this.m_strDELIVADDR5 ?? (object)System.DBNull.Value;
            drRow[18] = (object)this.m_strDELIVADDR6 ?? (object)System.DBNull.Value;
            drRow[19] = this.m_intBRANCHNO.HasValue ? (object)this.m_intBRANCHNO.GetValueOrDefault() : System.DBNull.Value;
            drRow[20] = (object)this.m_strORD_REF ?? (object)System.DBNull.Value;
            drRow[21] = (object)this.m_strCUSTORDERNO ?? (object)System.DBNull.Value;
            drRow[22] = this.m_intX_VALTATIA_HDR_ID.HasValue ? (object)this.m_intX_VALTATIA_HDR_ID.GetValueOrDefault() : System.DBNull.Value;
            drRow[23] = this.m_intORDERLINE_NO.HasValue ? (object)this.m_intORDERLINE_NO.GetValueOrDefault() : System.DBNull.Value;
            drRow[24] = this.m_dXX_Imported.HasValue ? (object)this.m_dXX_Imported.GetValueOrDefault() : System.DBNull.Value;
            // The dirty flag becomes __MODIFIED__, which the MERGE checks before updating a
            // matched row; a loaded but unchanged record is matched yet not rewritten.
            drRow[25] = this.m_blnIsDirty;
        }
        
        /// <summary>
        /// Writes the single SEQNO column of the table from CreateBulkDeleteTable.
        /// </summary>
        protected void SetRowDelete(DataRow drRow)
        {
            drRow[0] = this.m_intSEQNO;
        }
        
        /// <summary>
        /// Counts every row of DR_INVHDR, since no WHERE fragments or parameters are passed; the
        /// scalar result is converted to int.
        /// </summary>
        public static int GetCount(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (var scCommand = CreateCount(null, null, scConnection, stTransaction))
            {
                return Conversions.ToInteger(LoadFromScalar(scCommand));
            }
        }
        
        /// <summary>
        /// Async twin of GetCount with the same unfiltered count.
        /// </summary>
        public static async Task<int> GetCountAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (var scCommand = CreateCount(null, null, scConnection, stTransaction))
            {
                return Conversions.ToInteger(await LoadFromScalarAsync(scCommand));
            }
        }
        
        /// <summary>
        /// Loads the whole table unfiltered and unsorted, so row order is whatever SQL Server
        /// returns.
        /// </summary>
        public static List<DbExoInvoice> LoadAll(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (var scCommand = CreateSelect(null, null, null, scConnection, stTransaction))
            {
                return LoadFromCommandList(scCommand);
            }
        }
        
        /// <summary>
        /// Async twin of LoadAll.
        /// </summary>
        public static async Task<List<DbExoInvoice>> LoadAllAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (var scCommand = CreateSelect(null, null, null, scConnection, stTransaction))
            {
                return await LoadFromCommandListAsync(scCommand);
            }
        }
        
        public static DbExoInvoice LoadByID(int intSEQNO, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (var scCommand = CreateSelect( new string[] { "[SEQNO] = @SEQNO" }, new SqlParameter[] { CreateParam("@SEQNO", SqlDbType.Int, intSEQNO) }, null, scConnection, stTransaction))
            {
                return LoadFromCommand(scCommand);
            }
        }
        
        /// <summary>
        /// Async twin of LoadByID with the same null result for a missing key.
        /// </summary>
        public static async Task<DbExoInvoice> LoadByIDAsync(int intSEQNO, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (var scCommand = CreateSelect( new string[] { "[SEQNO] = @SEQNO" }, new SqlParameter[] { CreateParam("@SEQNO", SqlDbType.Int, intSEQNO) }, null, scConnection, stTransaction))
            {
                return await LoadFromCommandAsync(scCommand);
            }
        }
        
        /// <summary>
        /// Chooses the statement from the flags: a new record is inserted whatever its dirty state,
        /// an existing dirty record is updated, and an existing clean record causes no database
        /// call at all.
        /// </summary>
        public void Save(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            // New wins over dirty, so a new record that was also edited is written once by the
            // INSERT.
            if (this.m_blnIsNew)
            {
                using (var scCommand = CreateInsert(scConnection, stTransaction))
                {
                    this.SetParamsInsert(scCommand);
                    // The insert command ends with SELECT * FROM @Output, so ExecuteScalar returns
                    // the generated SEQNO from the first column of the first row; setting it
                    // through the property raises PropertyChanged for SEQNO.
                    this.SEQNO = Conversions.ToInteger(scCommand.ExecuteScalar());
                    // Flags are cleared only after the command has run; if ExecuteScalar throws,
                    // the record stays new and a retry inserts again.
                    this.m_blnIsNew = false;
                    this.m_blnIsDirty = false;
                }
            }
            else if (this.m_blnIsDirty)
            {
                // The UPDATE matches on the current SEQNO; an update that hits no row still clears
                // the flags, since the affected row count is not checked.
                using (var scCommand = CreateUpdate(scConnection, stTransaction))
                {
                    this.SetParamsUpdate(scCommand);
                    scCommand.ExecuteNonQuery();
                    this.m_blnIsNew = false;
                    this.m_blnIsDirty = false;
                }
            }
        }
        
        /// <summary>
        /// Async twin of Save with the same flag rules and the same write-back of the generated
        /// key.
        /// </summary>
        public async Task SaveAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            if (this.m_blnIsNew)
            {
                using (var scCommand = CreateInsert(scConnection, stTransaction))
                {
                    this.SetParamsInsert(scCommand);
                    this.SEQNO = Conversions.ToInteger(await scCommand.ExecuteScalarAsync());
                    this.m_blnIsNew = false;
                    this.m_blnIsDirty = false;
                }
            }
            else if (this.m_blnIsDirty)
            {
                using (var scCommand = CreateUpdate(scConnection, stTransaction))
                {
                    this.SetParamsUpdate(scCommand);
                    await scCommand.ExecuteNonQueryAsync();
                    this.m_blnIsNew = false;
                    this.m_blnIsDirty = false;
                }
            }
        }
        
        /// <summary>
        /// Runs a single-row DELETE by SEQNO only for records that already exist in the database; a
        /// new record is ignored. The flags are left as they are, so the object still counts as
        /// existing afterwards.
        /// </summary>
        public void Delete(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            if (!this.m_blnIsNew)
            {
                using (var scCommand = CreateDelete(scConnection, stTransaction))
                {
                    this.SetParamsDelete(scCommand);
                    scCommand.ExecuteNonQuery();
                }
            }
        }
        
        /// <summary>
        /// Async twin of Delete with the same skip for new records.
        /// </summary>
        public async Task DeleteAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            if (!this.m_blnIsNew)
            {
                using (var scCommand = CreateDelete(scConnection, stTransaction))
                {
                    this.SetParamsDelete(scCommand);
                    await scCommand.ExecuteNonQueryAsync();
                }
            }
        }
        
        /// <summary>
        /// Sends only records that are new or dirty through one bulk MERGE with insert and update
        /// enabled and delete disabled. For example, a list with two loaded unchanged rows and one
        /// new row uploads just the new row and returns Inserted 1, Updated 0, Deleted 0.
        /// </summary>
        public static Changes Save(List<DbExoInvoice> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            LinkedList<DbExoInvoice> lstSave = new LinkedList<DbExoInvoice>();
            foreach (var atRecord in lstRecords)
            {
                // Filtering keeps clean records out of #Source; because deletion is off, leaving
                // them out does not remove them from the table.
                if (atRecord.m_blnIsNew || atRecord.m_blnIsDirty)
                {
                    lstSave.AddLast(atRecord);
                }
            }
            // An empty list still creates and drops #Source and runs the MERGE, returning all-zero
            // counts.
            return BulkMerge(lstSave.ToArray(), true, true, false, scConnection, stTransaction);
        }
        
        /// <summary>
        /// Async twin of the list Save.
        /// </summary>
        public static async Task<Changes> SaveAsync(List<DbExoInvoice> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            LinkedList<DbExoInvoice> lstSave = new LinkedList<DbExoInvoice>();
            foreach (var atRecord in lstRecords)
            {
                if (atRecord.m_blnIsNew || atRecord.m_blnIsDirty)
                {
                    lstSave.AddLast(atRecord);
                }
            }
            return await BulkMergeAsync(lstSave.ToArray(), true, true, false, scConnection, stTransaction);
        }
        
        /// <summary>
        /// Uploads every record and runs the MERGE with delete enabled and no partition fields, so
        /// every row of DR_INVHDR whose SEQNO is not among the uploaded records is deleted. Passing
        /// an empty list therefore empties the table. Matched records are only rewritten when
        /// dirty.
        /// </summary>
        public static Changes Sync(List<DbExoInvoice> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            return BulkMerge(lstRecords.ToArray(), true, true, true, scConnection, stTransaction);
        }
        
        /// <summary>
        /// Async twin of Sync, with the same delete of every table row missing from the list.
        /// </summary>
        public static async Task<Changes> SyncAsync(List<DbExoInvoice> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            return await BulkMergeAsync(lstRecords.ToArray(), true, true, true, scConnection, stTransaction);
        }
        
        /// <summary>
        /// Deletes by SEQNO every record in the list in one statement and returns the number of
        /// rows removed. Records are not filtered by their flags, so an unsaved record uploads
        /// SEQNO 0, and the flags of the passed records are not changed.
        /// </summary>
        public static int Delete(List<DbExoInvoice> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            return BulkDelete(lstRecords.ToArray(), scConnection, stTransaction);
        }
        
        /// <summary>
        /// Async twin of the list Delete.
        /// </summary>
        public static async Task<int> DeleteAsync(List<DbExoInvoice> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            return await BulkDeleteAsync(lstRecords.ToArray(), scConnection, stTransaction);
        }
        
        /// <summary>
        /// Runs the bulk write in a fixed order: create #Source, upload the rows, execute the MERGE
        /// and read its output, then drop #Source in finally so the temp table is gone even when
        /// the upload or merge throws. The three flags choose which MERGE branches are generated.
        /// </summary>
        private static Changes BulkMerge(DbExoInvoice[] atRecords, bool blnInsert, bool blnUpdate, bool blnDelete, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            Changes atResult;
            // Created outside the try, so if creation fails there is nothing to drop; a second
            // call on the same connection before the drop would find #Source already present.
            CreateMergeSourceTempTable(scConnection, stTransaction);
            try
            {
                UploadMergeRecordsToTemp(atRecords, scConnection, stTransaction);
                using (var scMerge = CreateBulkMerge(blnInsert, blnUpdate, blnDelete, null, scConnection, stTransaction))
                {
                    // ProcessMerge writes generated keys back into the same array that was
                    // uploaded, which is why the array and not the original list is passed.
                    atResult = ProcessMerge(atRecords, scMerge, scConnection, stTransaction);
                }
            }
            finally
            {
                DropSourceTempTable(scConnection, stTransaction);
            }
            // Reached only when no exception escaped; a failed merge leaves every record's flags
            // as they were so that it can be retried.
            foreach (var atRecord in atRecords)
            {
                atRecord.m_blnIsNew = false;
                atRecord.m_blnIsDirty = false;
            }
            return atResult;
        }
        
        /// <summary>
        /// Async twin of BulkMerge with the same create, upload, merge, drop order.
        /// </summary>
        private static async Task<Changes> BulkMergeAsync(DbExoInvoice[] atRecords, bool blnInsert, bool blnUpdate, bool blnDelete, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            Changes atResult;
            await CreateMergeSourceTempTableAsync(scConnection, stTransaction);
            try
            {
                await UploadMergeRecordsToTempAsync(atRecords, scConnection, stTransaction);
                using (var scMerge = CreateBulkMerge(blnInsert, blnUpdate, blnDelete, null, scConnection, stTransaction))
                {
                    atResult = await ProcessMergeAsync(atRecords, scMerge, scConnection, stTransaction);
                }
            }
            finally
            {
                // The drop in finally is the synchronous version, so it blocks on this one
                // statement even on the async path.
                DropSourceTempTable(scConnection, stTransaction);
            }
            foreach (var atRecord in atRecords)
            {
                atRecord.m_blnIsNew = false;
                atRecord.m_blnIsDirty = false;
            }
            return atResult;
        }
        
        /// <summary>
        /// Uploads the keys of the given records into a one-column #Source and deletes every
        /// DR_INVHDR row joined to them, returning the affected row count from ExecuteNonQuery.
        /// </summary>
        private static int BulkDelete(DbExoInvoice[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            // The delete variant of #Source has only the SEQNO column, matching
            // CreateBulkDeleteTable.
            CreateDeleteSourceTempTable(scConnection, stTransaction);
            try
            {
                // Rows are built in memory first and then sent in one bulk copy; the DataTable is
                // disposed once the copy completes.
                using (var atBulkTable = CreateBulkDeleteTable())
                {
                    foreach (var atRecord in atRecords)
                    {
                        var drRow = atBulkTable.NewRow();
                        atRecord.SetRowDelete(drRow);
                        atBulkTable.Rows.Add(drRow);
                    }
                    // The bulk copy joins the caller's transaction so that the upload and the
                    // later DELETE commit or roll back together.
                    using (var scBulkCopy = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction))
                    {
                        // A temp table name works here because SqlBulkCopy writes through the same
                        // connection and session that created it.
                        scBulkCopy.DestinationTableName = "#Source";
                        foreach (DataColumn atColumn in atBulkTable.Columns)
                        {
                            // Columns are mapped by name onto the same names in #Source, so the
                            // order of columns in the DataTable does not matter to the server.
                            scBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(atColumn.ColumnName, atColumn.ColumnName));
                        }
                        scBulkCopy.WriteToServer(atBulkTable);
                    }
                }
                // The count returned is the number of rows the join removed, which can be lower
                // than the record count when some keys no longer exist, or when a key appears
                // twice in the list.
                using (var scDelete = CreateBulkDelete(scConnection, stTransaction))
                {
                    return scDelete.ExecuteNonQuery();
                }
            }
            finally
            {
                DropSourceTempTable(scConnection, stTransaction);
            }
        }
        
        /// <summary>
        /// Async twin of BulkDelete; only the delete execution and temp-table creation are awaited,
        /// and the bulk copy itself runs synchronously.
        /// </summary>
        private static async Task<int> BulkDeleteAsync(DbExoInvoice[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            await CreateDeleteSourceTempTableAsync(scConnection, stTransaction);
            try
            {
                using (var atBulkTable = CreateBulkDeleteTable())
                {
                    foreach (var atRecord in atRecords)
                    {
                        var drRow = atBulkTable.NewRow();
                        atRecord.SetRowDelete(drRow);
                        atBulkTable.Rows.Add(drRow);
                    }
                    using (var scBulkCopy = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction))
                    {
                        scBulkCopy.DestinationTableName = "#Source";
                        foreach (DataColumn atColumn in atBulkTable.Columns)
                        {
                            scBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(atColumn.ColumnName, atColumn.ColumnName));
                        }
                        scBulkCopy.WriteToServer(atBulkTable);
                    }
                }
                using (var scDelete = CreateBulkDelete(scConnection, stTransaction))
                {
                    return await scDelete.ExecuteNonQueryAsync();
                }
            }
            finally
            {
                DropSourceTempTable(scConnection, stTransaction);
            }
        }
        
        /// <summary>
        /// Reads one output row per row touched by the MERGE, with columns SEQNO, action text and
        /// source record index, and tallies inserts, updates and deletes. When a record index is
        /// present it writes the resulting SEQNO back into the matching array element.
        /// </summary>
        private static Changes ProcessMerge(DbExoInvoice[] atRecords, SqlCommand scMerge, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            int intInserted = 0;
            int intUpdated = 0;
            int intDeleted = 0;
            using (var drResult = scMerge.ExecuteReader())
            {
                try
                {
                    while (drResult.Read())
                    {
                        // Rows removed by the delete branch have no source row, so their record
                        // index is NULL and nothing is written back.
                        if (!drResult.IsDBNull(2))
                        {
                            // The record index comes from #Source's IDENTITY(0, 1) column, filled
                            // in upload order, so index 0 is atRecords[0]; for an insert this
                            // stores the new key, for an update it stores the same key again. Each
                            // write goes through the property and raises PropertyChanged.
                            atRecords[Conversions.ToInteger(drResult[2])].SEQNO = Conversions.ToInteger(drResult[0]);
                        }
                        // MERGE reports its action as INSERT, UPDATE or DELETE; lowering it makes
                        // the comparison case-insensitive, and any other text is ignored.
                        switch (Conversions.ToString(drResult[1]).ToLower())
                        {
                        case "insert":
                            // The counters are checked, so an overflow past int.MaxValue throws
                            // instead of wrapping.
                            intInserted = checked(intInserted + 1);
                            break;
                        case "update":
                            intUpdated = checked(intUpdated + 1);
                            break;
                        case "delete":
                            intDeleted = checked(intDeleted + 1);
                            break;
                        }
                    }
                }
                finally
                {
                    // Closing inside finally ensures the reader releases the connection even when
                    // a write-back throws, for example when an index is out of the array's range.
                    drResult.Close();
                }
            }
            // Total is derived inside the Changes constructor; for 3 inserts, 2 updates and 0
            // deletes it is 5.
            return new Changes(intInserted, intUpdated, intDeleted);
        }
        
        /// <summary>
        /// Async twin of ProcessMerge with the same write-back and tallies.
        /// </summary>
        private static async Task<Changes> ProcessMergeAsync(DbExoInvoice[] atRecords, SqlCommand scMerge, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            int intInserted = 0;
            int intUpdated = 0;
            int intDeleted = 0;
            using (var drResult = await scMerge.ExecuteReaderAsync())
            {
                try
                {
                    while (await drResult.ReadAsync())
                    {
                        if (!drResult.IsDBNull(2))
                        {
                            atRecords[Conversions.ToInteger(drResult[2])].SEQNO = Conversions.ToInteger(drResult[0]);
                        }
                        switch (Conversions.ToString(drResult[1]).ToLower())
                        {
                        case "insert":
                            intInserted = checked(intInserted + 1);
                            break;
                        case "update":
                            intUpdated = checked(intUpdated + 1);
                            break;
                        case "delete":
                            intDeleted = checked(intDeleted + 1);
                            break;
                        }
                    }
                }
                finally
                {
                    drResult.Close();
                }
            }
            return new Changes(intInserted, intUpdated, intDeleted);
        }
        
        /// <summary>
        /// Fills a DataTable shaped like #Source from the records in array order and bulk-copies it
        /// into #Source; that order is what ties each row's record index to its array position.
        /// </summary>
        private static void UploadMergeRecordsToTemp(DbExoInvoice[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            using (var atBulkTable = CreateBulkMergeTable())
            {
                foreach (var atRecord in atRecords)
                {
                    var drRow = atBulkTable.NewRow();
                    atRecord.SetRowMerge(drRow);
                    atBulkTable.Rows.Add(drRow);
                }
                // Uses the caller's transaction so that the uploaded rows are visible to the MERGE
                // that runs next inside the same transaction.
                using (var scBulkCopy = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction))
                {
                    scBulkCopy.DestinationTableName = "#Source";
                    foreach (DataColumn atColumn in atBulkTable.Columns)
                    {
                        scBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(atColumn.ColumnName, atColumn.ColumnName));
                    }
                    scBulkCopy.WriteToServer(atBulkTable);
                }
            }
        }
        
        /// <summary>
        /// Async twin of UploadMergeRecordsToTemp; the write to the server is awaited.
        /// </summary>
        private static async Task UploadMergeRecordsToTempAsync(DbExoInvoice[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            using (var atBulkTable = CreateBulkMergeTable())
            {
                foreach (var atRecord in atRecords)
                {
                    var drRow = atBulkTable.NewRow();
                    atRecord.SetRowMerge(drRow);
                    atBulkTable.Rows.Add(drRow);
                }
                using (var scBulkCopy = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction))
                {
                    scBulkCopy.DestinationTableName = "#Source";
                    foreach (DataColumn atColumn in atBulkTable.Columns)
                    {
                        scBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(atColumn.ColumnName, atColumn.ColumnName));
                    }
                    await scBulkCopy.WriteToServerAsync(atBulkTable);
                }
            }
        }
        
        /// <summary>
        /// Creates the merge variant of #Source: the 25 data columns, an identity record index
        /// starting at 0 with step 1, and the non-null __MODIFIED__ flag. Every row uploaded must
        /// therefore carry a flag value, which SetRowMerge always sets from the dirty field.
        /// </summary>
        protected static void CreateMergeSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            var strSql = "CREATE TABLE [#Source] ([SEQNO] INT, [POSTTIME] DATETIME, [TRANSDATE] DATETIME, [ACCNO] INT, [TRANSTYPE] INT, [INVNO] VARCHAR(MAX), [REF1] VARCHAR(MAX), [REF2] VARCHAR(MAX), [NAME] VARCHAR(MAX), [SUBTOTAL] FLOAT, [TAXTOTAL] FLOAT, [TAXINC] VARCHAR(MAX), [DUEDATE] DATETIME, [DELIVADDR1] VARCHAR(MAX), [DELIVADDR2] VARCHAR(MAX), [DELIVADDR3] VARCHAR(MAX), [DELIVADDR4] VARCHAR(MAX), [DELIVADDR5] VARCHAR(MAX), [DELIVADDR6] VARCHAR(MAX), [BRANCHNO] INT, [ORD_REF] VARCHAR(MAX), [CUSTORDERNO] VARCHAR(MAX), [X_VALTATIA_HDR_ID] INT, [ORDERLINE_NO] INT, [XX_Imported] DATETIME, [__RecordIndex__] BIGINT IDENTITY(0, 1), [__MODIFIED__] BIT NOT NULL)";
            using (var scCommand = new SqlCommand(strSql, scConnection, stTransaction) { CommandTimeout = SQLTIMEOUT })
            {
                scCommand.ExecuteNonQuery();
            }
        }
        
        /// <summary>
        /// Async twin of CreateMergeSourceTempTable with the same column set.
        /// </summary>
        protected static async Task CreateMergeSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            var strSql = "CREATE TABLE [#Source] ([SEQNO] INT, [POSTTIME] DATETIME, [TRANSDATE] DATETIME, [ACCNO] INT, [TRANSTYPE] INT, [INVNO] VARCHAR(MAX), [REF1] VARCHAR(MAX), [REF2] VARCHAR(MAX), [NAME] VARCHAR(MAX), [SUBTOTAL] FLOAT, [TAXTOTAL] FLOAT, [TAXINC] VARCHAR(MAX), [DUEDATE] DATETIME, [DELIVADDR1] VARCHAR(MAX), [DELIVADDR2] VARCHAR(MAX), [DELIVADDR3] VARCHAR(MAX), [DELIVADDR4] VARCHAR(MAX), [DELIVADDR5] VARCHAR(MAX), [DELIVADDR6] VARCHAR(MAX), [BRANCHNO] INT, [ORD_REF] VARCHAR(MAX), [CUSTORDERNO] VARCHAR(MAX), [X_VALTATIA_HDR_ID] INT, [ORDERLINE_NO] INT, [XX_Imported] DATETIME, [__RecordIndex__] BIGINT IDENTITY(0, 1), [__MODIFIED__] BIT NOT NULL)";
            using (var scCommand = new SqlCommand(strSql, scConnection, stTransaction) { CommandTimeout = SQLTIMEOUT })
            {
                await scCommand.ExecuteNonQueryAsync();
            }
        }
        
        /// <summary>
        /// Creates the key-only #Source used by the bulk delete paths.
        /// </summary>
        protected static void CreateDeleteSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            var strSql = "CREATE TABLE [#Source] ([SEQNO] INT)";
            using (var scCommand = new SqlCommand(strSql, scConnection, stTransaction) { CommandTimeout = SQLTIMEOUT })
            {
                scCommand.ExecuteNonQuery();
            }
        }
        
        /// <summary>
        /// Async twin of CreateDeleteSourceTempTable.
        /// </summary>
        protected static async Task CreateDeleteSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            var strSql = "CREATE TABLE [#Source] ([SEQNO] INT)";
            using (var scCommand = new SqlCommand(strSql, scConnection, stTransaction) { CommandTimeout = SQLTIMEOUT })
            {
                await scCommand.ExecuteNonQueryAsync();
            }
        }
        
        /// <summary>
        /// Drops #Source so that the next bulk call on this connection can create it again; it is
        /// called from finally blocks of both merge and delete paths.
        /// </summary>
        protected static void DropSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            var strSql = "DROP TABLE [#Source]";
            using (var scCommand = new SqlCommand(strSql, scConnection, stTransaction) { CommandTimeout = SQLTIMEOUT })
            {
                scCommand.ExecuteNonQuery();
            }
        }
        
        /// <summary>
        /// Async version of the drop; the bulk paths shown here call the synchronous
        /// DropSourceTempTable instead.
        /// </summary>
        protected static async Task DropSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            var strSql = "DROP TABLE [#Source]";
            using (var scCommand = new SqlCommand(strSql, scConnection, stTransaction) { CommandTimeout = SQLTIMEOUT })
            {
                await scCommand.ExecuteNonQueryAsync();
            }
        }
        
        /// <summary>
        /// Builds the in-memory shape used for merge uploads; the column order must match the
        /// indices in SetRowMerge, since rows are filled by position, while the names must match
        /// #Source, since bulk-copy mappings are by name. The table name is only a label.
        /// </summary>
        private static DataTable CreateBulkMergeTable()
        {
            var tbl = new DataTable("DR_INVHDR");
            {
                var withBlock = tbl;
                withBlock.Columns.Add("SEQNO", typeof(int));
                withBlock.Columns.Add("POSTTIME", typeof(DateTime));
                withBlock.Columns.Add("TRANSDATE", typeof(DateTime));
                withBlock.Columns.Add("ACCNO", typeof(int));
                withBlock.Columns.Add("TRANSTYPE", typeof(int));
                withBlock.Columns.Add("INVNO", typeof(string));
                withBlock.Columns.Add("REF1", typeof(string));
                withBlock.Columns.Add("REF2", typeof(string));
                withBlock.Columns.Add("NAME", typeof(string));
                withBlock.Columns.Add("SUBTOTAL", typeof(double));
                withBlock.Columns.Add("TAXTOTAL", typeof(double));
                withBlock.Columns.Add("TAXINC", typeof(string));
                withBlock.Columns.Add("DUEDATE", typeof(DateTime));
                withBlock.Columns.Add("DELIVADDR1", typeof(string));
                withBlock.Columns.Add("DELIVADDR2", typeof(string));
                withBlock.Columns.Add("DELIVADDR3", typeof(string));
                withBlock.Columns.Add("DELIVADDR4", typeof(string));
                withBlock.Columns.Add("DELIVADDR5", typeof(string));
                withBlock.Columns.Add("DELIVADDR6", typeof(string));
                withBlock.Columns.Add("BRANCHNO", typeof(int));
                withBlock.Columns.Add("ORD_REF", typeof(string));
                withBlock.Columns.Add("CUSTORDERNO", typeof(string));
                withBlock.Columns.Add("X_VALTATIA_HDR_ID", typeof(int));
                withBlock.Columns.Add("ORDERLINE_NO", typeof(int));
                withBlock.Columns.Add("XX_Imported", typeof(DateTime));
                // The flag column takes its name from the shared constant so the mapping reaches
                // #Source's __MODIFIED__ column.
                withBlock.Columns.Add(BULK_MERGE_MODIFIED_FLAG_FIELD, typeof(bool));
            }
            return tbl;
        }
        
        /// <summary>
        /// Key-only table for bulk deletes, filled by SetRowDelete at index 0.
        /// </summary>
        private static DataTable CreateBulkDeleteTable()
        {
            var tbl = new DataTable("DR_INVHDR");
            {
                var withBlock = tbl;
                withBlock.Columns.Add("SEQNO", typeof(int));
            }
            return tbl;
        }
        
        /// <summary>
        /// Returns the first column of the first row, which GetCount then converts to int.
        /// </summary>
        protected static object LoadFromScalar(SqlCommand scCommand)
        {
            return scCommand.ExecuteScalar();
        }
        
        protected static async Task<object> LoadFromScalarAsync(SqlCommand scCommand)
        {
            return await scCommand.ExecuteScalarAsync();
        }
        
        /// <summary>
        /// Builds at most one record from the first row the command returns and ignores any further
        /// rows; returns null when there is no row.
        /// </summary>
        protected static DbExoInvoice LoadFromCommand(SqlCommand scCommand)
        {
            DbExoInvoice atResult = null;
            using (var drResult = scCommand.ExecuteReader())
            {
                try
                {
                    // Uses the positional constructor, so the command must select columns in
                    // CreateSelect's order.
                    if (drResult.Read())
                        atResult = new DbExoInvoice(drResult);
                }
                finally
                {
                    drResult.Close();
                }
            }
            return atResult;
        }
        
        /// <summary>
        /// Async twin of LoadFromCommand with the same first-row-or-null result.
        /// </summary>
        protected static async Task<DbExoInvoice> LoadFromCommandAsync(SqlCommand scCommand)
        {
            DbExoInvoice atResult = null;
            using (var drResult = await scCommand.ExecuteReaderAsync())
            {
                try
                {
                    if (await drResult.ReadAsync())
                        atResult = new DbExoInvoice(drResult);
                }
                finally
                {
                    drResult.Close();
                }
            }
            return atResult;
        }
        
        /// <summary>
        /// Builds one record per returned row, in reader order; an empty result gives an empty
        /// list, not null.
        /// </summary>
        protected static List<DbExoInvoice> LoadFromCommandList(SqlCommand scCommand)
        {
            var atResult = new List<DbExoInvoice>();
            using (var drResult = scCommand.ExecuteReader())
            {
                try
                {
                    while (drResult.Read())
                        atResult.Add(new DbExoInvoice(drResult));
                }
                finally
                {
                    drResult.Close();
                }
            }
            return atResult;
        }
        
        /// <summary>
        /// Async twin of LoadFromCommandList.
        /// </summary>
        protected static async Task<List<DbExoInvoice>> LoadFromCommandListAsync(SqlCommand scCommand)
        {
            var atResult = new List<DbExoInvoice>();
            using (var drResult = await scCommand.ExecuteReaderAsync())
            {
                try
                {
                    while (await drResult.ReadAsync())
                        atResult.Add(new DbExoInvoice(drResult));
                }
                finally
                {
                    drResult.Close();
                }
            }
            return atResult;
        }
        
        protected static SqlParameter CreateParam(string strName, SqlDbType sdtType, object objValue)
        {
            return new SqlParameter(strName, sdtType) { Value = objValue };
        }
        
        /// <summary>
        /// Builds a COUNT(*) over DR_INVHDR; each WHERE fragment is wrapped in parentheses and
        /// joined with AND, and the parameters must supply every name the fragments use. The caller
        /// owns and disposes the returned command.
        /// </summary>
        protected static SqlCommand CreateCount(string[] astrWhere, SqlParameter[] aspParams, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            var strSql = "SELECT COUNT(*)" + "\r\n" +
                         "FROM [DR_INVHDR]";
            if (astrWhere != null && astrWhere.Length > 0)
            {
                // For fragments "A" and "B" this yields "WHERE (A)", then a line break, then "AND
                // (B)"; the parentheses keep an OR inside one fragment from leaking into the
                // others.
                strSql += "\r\n" + "WHERE (" + string.Join(")" + "\r\n" + "AND (", astrWhere) + ")";
            }
            var scCommand = new SqlCommand(strSql, scConnection, stTransaction);
            scCommand.CommandTimeout = SQLTIMEOUT;
            if (aspParams != null && aspParams.Length > 0)
            {
                scCommand.Parameters.AddRange(aspParams);
            }
            return scCommand;
        }
        
        /// <summary>
        /// Convenience overload that passes -1 as the limit, which selects every matching row.
        /// </summary>
        protected static SqlCommand CreateSelect(string[] astrWhere, SqlParameter[] aspParams, string[] astrSort, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            return CreateSelect(astrWhere, aspParams, astrSort, -1, scConnection, stTransaction);
        }
        
        /// <summary>
        /// Builds the SELECT of all 25 columns in the fixed order that the positional constructor
        /// expects, with optional AND-joined filters, an optional ORDER BY list and an optional TOP
        /// limit. Fragments and sort terms are inserted as raw SQL text, while values travel as
        /// parameters.
        /// </summary>
        protected static SqlCommand CreateSelect(string[] astrWhere, SqlParameter[] aspParams, string[] astrSort, int intLimit, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string strSql;
            // Any negative limit means no TOP clause.
            if (intLimit < 0)
            {
                strSql = "SELECT";
            }
            else
            {
                // For a limit of 10 the text becomes "SELECT TOP (10)"; a limit of 0 produces TOP
                // (0), which returns no rows.
                strSql = "SELECT TOP (" + Conversions.ToString(intLimit) + ")";
            }
            // This column order is the contract for the positional reader constructor: SEQNO at 0
            // through XX_Imported at 24.
            strSql += " " + "[SEQNO], [POSTTIME], [TRANSDATE], [ACCNO], [TRANSTYPE], [INVNO], [REF1], [REF2], [NAME], [SUBTOTAL], [TAXTOTAL], [TAXINC], [DUEDATE], [DELIVADDR1], [DELIVADDR2], [DELIVADDR3], [DELIVADDR4], [DELIVADDR5], [DELIVADDR6], [BRANCHNO], [ORD_REF], [CUSTORDERNO], [X_VALTATIA_HDR_ID], [ORDERLINE_NO], [XX_Imported]" + "\r\n" +
                      "FROM [DR_INVHDR]";
            if (astrWhere != null && astrWhere.Length > 0)
            {
                strSql += "\r\n" + "WHERE (" + string.Join(")" + "\r\n" + "AND (", astrWhere) + ")";
            }
            if (astrSort != null && astrSort.Length > 0)
            {
                // Sort terms are joined with commas and may carry their own ASC or DESC.
                strSql += "\r\n" + "ORDER BY " + string.Join(", ", astrSort);
            }
            var scCommand = new SqlCommand(strSql, scConnection, stTransaction);
            scCommand.CommandTimeout = SQLTIMEOUT;
            if (aspParams != null && aspParams.Length > 0)
            {
                scCommand.Parameters.AddRange(aspParams);
            }
            return scCommand;
        }
        
        /// <summary>
        /// Builds the single-row INSERT of all columns except the generated SEQNO; the parameter
        /// order here is the order SetParamsInsert fills by index.
        /// </summary>
        private static SqlCommand CreateInsert(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            // OUTPUT captures the generated key into a table variable and the final SELECT returns
            // it, so ExecuteScalar in Save reads the new SEQNO as the first value of the result
            // set.
            var strSql = "DECLARE @Output TABLE([SEQNO] INT);" + "\r\n" +
                         "INSERT INTO [DR_INVHDR] ([POSTTIME], [TRANSDATE], [ACCNO], [TRANSTYPE], [INVNO], [REF1], [REF2], [NAME], [SUBTOTAL], [TAXTOTAL], [TAXINC], [DUEDATE], [DELIVADDR1], [DELIVADDR2], [DELIVADDR3], [DELIVADDR4], [DELIVADDR5], [DELIVADDR6], [BRANCHNO], [ORD_REF], [CUSTORDERNO], [X_VALTATIA_HDR_ID], [ORDERLINE_NO], [XX_Imported])" + "\r\n" +
                         "OUTPUT INSERTED.[SEQNO] INTO @Output" + "\r\n" +
                         "VALUES (@POSTTIME, @TRANSDATE, @ACCNO, @TRANSTYPE, @INVNO, @REF1, @REF2, @NAME, @SUBTOTAL, @TAXTOTAL, @TAXINC, @DUEDATE, @DELIVADDR1, @DELIVADDR2, @DELIVADDR3, @DELIVADDR4, @DELIVADDR5, @DELIVADDR6, @BRANCHNO, @ORD_REF, @CUSTORDERNO, @X_VALTATIA_HDR_ID, @ORDERLINE_NO, @XX_Imported);" + "\r\n" +
                         "SELECT * FROM @Output";
            // Parameters are added in VALUES order with types only; their values are set
            // afterwards by SetParamsInsert.
            return new SqlCommand(strSql, scConnection, stTransaction) { CommandTimeout = SQLTIMEOUT, Parameters = { { "@POSTTIME", SqlDbType.DateTime }, { "@TRANSDATE", SqlDbType.DateTime }, { "@ACCNO", SqlDbType.Int }, { "@TRANSTYPE", SqlDbType.Int }, { "@INVNO", SqlDbType.NVarChar }, { "@REF1", SqlDbType.NVarChar }, { "@REF2", SqlDbType.NVarChar }, { "@NAME", SqlDbType.NVarChar }, { "@SUBTOTAL", SqlDbType.Float }, { "@TAXTOTAL", SqlDbType.Float }, { "@TAXINC", SqlDbType.Char }, { "@DUEDATE", SqlDbType.DateTime }, { "@DELIVADDR1", SqlDbType.NVarChar }, { "@DELIVADDR2", SqlDbType.NVarChar }, { "@DELIVADDR3", SqlDbType.NVarChar }, { "@DELIVADDR4", SqlDbType.NVarChar }, { "@DELIVADDR5", SqlDbType.NVarChar }, { "@DELIVADDR6", SqlDbType.NVarChar }, { "@BRANCHNO", SqlDbType.Int }, { "@ORD_REF", SqlDbType.NVarChar }, { "@CUSTORDERNO", SqlDbType.NVarChar }, { "@X_VALTATIA_HDR_ID", SqlDbType.Int }, { "@ORDERLINE_NO", SqlDbType.Int }, { "@XX_Imported", SqlDbType.DateTime } } };
        }
        
        private static SqlCommand CreateUpdate(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            var strSql = "UPDATE [DR_INVHDR]" + "\r\n" +
                         "SET [POSTTIME] = @POSTTIME, [TRANSDATE] = @TRANSDATE, [ACCNO] = @ACCNO, [TRANSTYPE] = @TRANSTYPE, [INVNO] = @INVNO, [REF1] = @REF1, [REF2] = @REF2, [NAME] = @NAME, [SUBTOTAL] = @SUBTOTAL, [TAXTOTAL] = @TAXTOTAL, [TAXINC] = @TAXINC, [DUEDATE] = @DUEDATE, [DELIVADDR1] = @DELIVADDR1, [DELIVADDR2] = @DELIVADDR2, [DELIVADDR3] = @DELIVADDR3, [DELIVADDR4] = @DELIVADDR4, [DELIVADDR5] = @DELIVADDR5, [DELIVADDR6] = @DELIVADDR6, [BRANCHNO] = @BRANCHNO, [ORD_REF] = @ORD_REF, [CUSTORDERNO] = @CUSTORDERNO, [X_VALTATIA_HDR_ID] = @X_VALTATIA_HDR_ID, [ORDERLINE_NO] = @ORDERLINE_NO, [XX_Imported] = @XX_Imported" + "\r\n" +
                         "WHERE ([SEQNO] = @SEQNO)";
            // The order here must stay aligned with SetParamsUpdate, since values are assigned by
            // index and not by name.
            return new SqlCommand(strSql, scConnection, stTransaction) { CommandTimeout = SQLTIMEOUT, Parameters = { { "@SEQNO", SqlDbType.Int }, { "@POSTTIME", SqlDbType.DateTime }, { "@TRANSDATE", SqlDbType.DateTime }, { "@ACCNO", SqlDbType.Int }, { "@TRANSTYPE", SqlDbType.Int }, { "@INVNO", SqlDbType.NVarChar }, { "@REF1", SqlDbType.NVarChar }, { "@REF2", SqlDbType.NVarChar }, { "@NAME", SqlDbType.NVarChar }, { "@SUBTOTAL", SqlDbType.Float }, { "@TAXTOTAL", SqlDbType.Float }, { "@TAXINC", SqlDbType.Char }, { "@DUEDATE", SqlDbType.DateTime }, { "@DELIVADDR1", SqlDbType.NVarChar }, { "@DELIVADDR2", SqlDbType.NVarChar }, { "@DELIVADDR3", SqlDbType.NVarChar }, { "@DELIVADDR4", SqlDbType.NVarChar }, { "@DELIVADDR5", SqlDbType.NVarChar }, { "@DELIVADDR6", SqlDbType.NVarChar }, { "@BRANCHNO", SqlDbType.Int }, { "@ORD_REF", SqlDbType.NVarChar }, { "@CUSTORDERNO", SqlDbType.NVarChar }, { "@X_VALTATIA_HDR_ID", SqlDbType.Int }, { "@ORDERLINE_NO", SqlDbType.Int }, { "@XX_Imported", SqlDbType.DateTime } } };
        }
        
        /// <summary>
        /// Deletes a single row by key; its one parameter is filled by SetParamsDelete.
        /// </summary>
        private static SqlCommand CreateDelete(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            var strSql = "DELETE FROM [DR_INVHDR]" + "\r\n" +
                         "WHERE [SEQNO] = @SEQNO";
            return new SqlCommand(strSql, scConnection, stTransaction) { CommandTimeout = SQLTIMEOUT, Parameters = { { "@SEQNO", SqlDbType.Int } } };
        }
        
        /// <summary>
        /// Composes a MERGE from #Source into DR_INVHDR keyed on SEQNO, adding an insert, a delete
        /// and an update branch according to the flags, and always ending with an OUTPUT of key,
        /// action and source index followed by SELECT of that output. Callers here always pass null
        /// partition fields.
        /// </summary>
        private static SqlCommand CreateBulkMerge(bool blnInsert, bool blnUpdate, bool blnDelete, string[] astrPartitionFields, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            // The table variable collects the OUTPUT rows so that a plain SELECT can return them
            // to ProcessMerge as one result set.
            var strSql = "DECLARE @Output TABLE([SEQNO] INT, [__Action__] NVARCHAR(10), [__RecordIndex__] BIGINT);" + "\r\n" +
                         "MERGE INTO [DR_INVHDR] AS d" + "\r\n" +
                         "USING [#Source] AS s" + "\r\n" +
                         "ON (((d.[SEQNO] IS NOT NULL AND s.[SEQNO] IS NOT NULL AND d.[SEQNO] = s.[SEQNO]) OR (d.[SEQNO] IS NULL AND s.[SEQNO] IS NULL)))" + "\r\n";
            // With partition fields, rows only match when those columns are also equal on both
            // sides; each name is bracket-escaped.
            if (astrPartitionFields != null && astrPartitionFields.Length > 0)
            {
                strSql += "AND (" + string.Join(") AND (", astrPartitionFields.Select((string strField) => "d." + EscapeSqlName(strField) + " = s." + EscapeSqlName(strField)).ToArray()) + ")" + "\r\n";
            }
            // Source rows without a matching key are inserted with every column except SEQNO,
            // which the database generates.
            if (blnInsert)
            {
                strSql += "WHEN NOT MATCHED BY TARGET" + "\r\n";
                strSql += "    THEN INSERT ([POSTTIME], [TRANSDATE], [ACCNO], [TRANSTYPE], [INVNO], [REF1], [REF2], [NAME], [SUBTOTAL], [TAXTOTAL], [TAXINC], [DUEDATE], [DELIVADDR1], [DELIVADDR2], [DELIVADDR3], [DELIVADDR4], [DELIVADDR5], [DELIVADDR6], [BRANCHNO], [ORD_REF], [CUSTORDERNO], [X_VALTATIA_HDR_ID], [ORDERLINE_NO], [XX_Imported])" + "\r\n";
                strSql += "    VALUES (s.[POSTTIME], s.[TRANSDATE], s.[ACCNO], s.[TRANSTYPE], s.[INVNO], s.[REF1], s.[REF2], s.[NAME], s.[SUBTOTAL], s.[TAXTOTAL], s.[TAXINC], s.[DUEDATE], s.[DELIVADDR1], s.[DELIVADDR2], s.[DELIVADDR3], s.[DELIVADDR4], s.[DELIVADDR5], s.[DELIVADDR6], s.[BRANCHNO], s.[ORD_REF], s.[CUSTORDERNO], s.[X_VALTATIA_HDR_ID], s.[ORDERLINE_NO], s.[XX_Imported])" + "\r\n";
            }
            // The delete branch removes target rows that have no source row; without partition
            // fields that covers the whole table, which is why Sync removes every row missing from
            // its list.
            if (blnDelete)
            {
                if (astrPartitionFields != null && astrPartitionFields.Length > 0)
                {
                    // With partition fields the delete is limited to target rows whose partition
                    // column equals a parameter named after the field, such as @BRANCHNO for
                    // BRANCHNO; the command built here adds no such parameters.
                    strSql += "WHEN NOT MATCHED BY SOURCE AND (" + string.Join(") AND (", astrPartitionFields.Select((string strField) => "d." + EscapeSqlName(strField) + " = @" + strField).ToArray()) + ")" + "\r\n";
                }
                else
                {
                    strSql += "WHEN NOT MATCHED BY SOURCE" + "\r\n";
                }
                strSql += "    THEN DELETE" + "\r\n";
            }
            // Updates are limited to matched rows whose source flag is 1, so records uploaded
            // clean are matched but left untouched and produce no output row.
            if (blnUpdate)
            {
                // The flag column exists only in #Source, so the unqualified name resolves to the
                // source side.
                strSql += "WHEN MATCHED AND " + EscapeSqlName(BULK_MERGE_MODIFIED_FLAG_FIELD) + " = 1" + "\r\n";
                strSql += "    THEN UPDATE SET d.[POSTTIME] = s.[POSTTIME], d.[TRANSDATE] = s.[TRANSDATE], d.[ACCNO] = s.[ACCNO], d.[TRANSTYPE] = s.[TRANSTYPE], d.[INVNO] = s.[INVNO], d.[REF1] = s.[REF1], d.[REF2] = s.[REF2], d.[NAME] = s.[NAME], d.[SUBTOTAL] = s.[SUBTOTAL], d.[TAXTOTAL] = s.[TAXTOTAL], d.[TAXINC] = s.[TAXINC], d.[DUEDATE] = s.[DUEDATE], d.[DELIVADDR1] = s.[DELIVADDR1], d.[DELIVADDR2] = s.[DELIVADDR2], d.[DELIVADDR3] = s.[DELIVADDR3], d.[DELIVADDR4] = s.[DELIVADDR4], d.[DELIVADDR5] = s.[DELIVADDR5], d.[DELIVADDR6] = s.[DELIVADDR6], d.[BRANCHNO] = s.[BRANCHNO], d.[ORD_REF] = s.[ORD_REF], d.[CUSTORDERNO] = s.[CUSTORDERNO], d.[X_VALTATIA_HDR_ID] = s.[X_VALTATIA_HDR_ID], d.[ORDERLINE_NO] = s.[ORDERLINE_NO], d.[XX_Imported] = s.[XX_Imported]" + "\r\n";
            }
            // For deleted rows INSERTED.[SEQNO] and the source index are NULL, which is what
            // ProcessMerge checks before writing back a key.
            strSql += "OUTPUT INSERTED.[SEQNO], $action, s.[__RecordIndex__] INTO @Output;" + "\r\n";
            strSql += "SELECT * FROM @Output";
            // The command has no parameters because all values come from #Source.
            return new SqlCommand(strSql, scConnection, stTransaction) { CommandTimeout = SQLTIMEOUT };
        }
        
        /// <summary>
        /// Deletes every DR_INVHDR row whose key appears in #Source, using the same key condition
        /// as the merge.
        /// </summary>
        private static SqlCommand CreateBulkDelete(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            // The join condition also pairs NULL keys with NULL keys, mirroring the MERGE's ON
            // clause.
            var strSql = "DELETE d" + "\r\n" +
                         "FROM [DR_INVHDR] d" + "\r\n" +
                         "INNER JOIN [#Source] s ON (((d.[SEQNO] IS NOT NULL AND s.[SEQNO] IS NOT NULL AND d.[SEQNO] = s.[SEQNO]) OR (d.[SEQNO] IS NULL AND s.[SEQNO] IS NULL)))";
            return new SqlCommand(strSql, scConnection, stTransaction) { CommandTimeout = SQLTIMEOUT };
        }
        
        /// <summary>
        /// Wraps a name in brackets and doubles any closing bracket inside it; for example a]b
        /// becomes [a]]b].
        /// </summary>
        private static string EscapeSqlName(string strName)
        {
            return "[" + strName.Replace("]", "]]") + "]";
        }
        
        /// <summary>
        /// Resolves, once per reader, the ordinal of each DR_INVHDR column by name so that the
        /// ordinal-based constructor can read rows whose columns are missing, reordered or
        /// prefixed. Building it once and reusing it for every row avoids repeating the name
        /// lookups per row.
        /// </summary>
        public sealed class Ordinals
        {
            public int FieldSEQNO;
            public int FieldPOSTTIME;
            public int FieldTRANSDATE;
            public int FieldACCNO;
            public int FieldTRANSTYPE;
            public int FieldINVNO;
            public int FieldREF1;
            public int FieldREF2;
            public int FieldNAME;
            public int FieldSUBTOTAL;
            public int FieldTAXTOTAL;
            public int FieldTAXINC;
            public int FieldDUEDATE;
            public int FieldDELIVADDR1;
            public int FieldDELIVADDR2;
            public int FieldDELIVADDR3;
            public int FieldDELIVADDR4;
            public int FieldDELIVADDR5;
            public int FieldDELIVADDR6;
            public int FieldBRANCHNO;
            public int FieldORD_REF;
            public int FieldCUSTORDERNO;
            public int FieldX_VALTATIA_HDR_ID;
            public int FieldORDERLINE_NO;
            public int FieldXX_Imported;
            
            /// <summary>
            /// Column names are lowercased with the invariant culture and compared with lowercase
            /// names after an optional prefix. The prefix itself is not lowercased, so it must be
            /// passed in lower case: with "inv_" a reader column named INV_SEQNO is found, but with
            /// "INV_" nothing matches and every ordinal is -1.
            /// </summary>
            public Ordinals(SqlDataReader drReader, string strFieldPrefix = null)
            {
                // Names are collected in reader order, so a list index equals the reader ordinal.
                var lstFields = new List<string>();
                for (int i = 0, loopTo = checked(drReader.FieldCount - 1); i <= loopTo; i++)
                {
                    lstFields.Add(drReader.GetName(i).ToLowerInvariant());
                }
                // IndexOf returns the first matching position, so with duplicate column names the
                // leftmost wins, and a missing name yields -1, which the record constructor treats
                // as skip.
                this.FieldSEQNO = lstFields.IndexOf((strFieldPrefix ?? "") + "seqno");
                this.FieldPOSTTIME = lstFields.IndexOf((strFieldPrefix ?? "") + "posttime");
                this.FieldTRANSDATE = lstFields.IndexOf((strFieldPrefix ?? "") + "transdate");
                this.FieldACCNO = lstFields.IndexOf((strFieldPrefix ?? "") + "accno");
                this.FieldTRANSTYPE = lstFields.IndexOf((strFieldPrefix ?? "") + "transtype");
                this.FieldINVNO = lstFields.IndexOf((strFieldPrefix ?? "") + "invno");
                this.FieldREF1 = lstFields.IndexOf((strFieldPrefix ?? "") + "ref1");
                this.FieldREF2 = lstFields.IndexOf((strFieldPrefix ?? "") + "ref2");
                this.FieldNAME = lstFields.IndexOf((strFieldPrefix ?? "") + "name");
                this.FieldSUBTOTAL = lstFields.IndexOf((strFieldPrefix ?? "") + "subtotal");
                this.FieldTAXTOTAL = lstFields.IndexOf((strFieldPrefix ?? "") + "taxtotal");
                this.FieldTAXINC = lstFields.IndexOf((strFieldPrefix ?? "") + "taxinc");
                this.FieldDUEDATE = lstFields.IndexOf((strFieldPrefix ?? "") + "duedate");
                this.FieldDELIVADDR1 = lstFields.IndexOf((strFieldPrefix ?? "") + "delivaddr1");
                this.FieldDELIVADDR2 = lstFields.IndexOf((strFieldPrefix ?? "") + "delivaddr2");
                this.FieldDELIVADDR3 = lstFields.IndexOf((strFieldPrefix ?? "") + "delivaddr3");
                this.FieldDELIVADDR4 = lstFields.IndexOf((strFieldPrefix ?? "") + "delivaddr4");
                this.FieldDELIVADDR5 = lstFields.IndexOf((strFieldPrefix ?? "") + "delivaddr5");
                this.FieldDELIVADDR6 = lstFields.IndexOf((strFieldPrefix ?? "") + "delivaddr6");
                this.FieldBRANCHNO = lstFields.IndexOf((strFieldPrefix ?? "") + "branchno");
                this.FieldORD_REF = lstFields.IndexOf((strFieldPrefix ?? "") + "ord_ref");
                this.FieldCUSTORDERNO = lstFields.IndexOf((strFieldPrefix ?? "") + "custorderno");
                this.FieldX_VALTATIA_HDR_ID = lstFields.IndexOf((strFieldPrefix ?? "") + "x_valtatia_hdr_id");
                this.FieldORDERLINE_NO = lstFields.IndexOf((strFieldPrefix ?? "") + "orderline_no");
                this.FieldXX_Imported = lstFields.IndexOf((strFieldPrefix ?? "") + "xx_imported");
            }
        }
        
        /// <summary>
        /// Result of a bulk merge: per-action counts reported by the MERGE output plus their sum.
        /// </summary>
        public struct Changes
        {
            public int Total;
            public int Inserted;
            public int Updated;
            public int Deleted;
            
            /// <summary>
            /// Assigning default first initialises every field before the others are set, as a
            /// struct constructor must.
            /// </summary>
            public Changes(int intInserted, int intUpdated, int intDeleted)
            {
                this = default(Changes);
                // The sum is checked, so counts whose total exceeds int.MaxValue throw an
                // OverflowException instead of wrapping to a negative number.
                this.Total = checked(intInserted + intUpdated + intDeleted);
                this.Inserted = intInserted;
                this.Updated = intUpdated;
                this.Deleted = intDeleted;
            }
        }
    }
}
