/*
 * Maps rows of the CR_POHDR table to change-tracking objects and writes them back to SQL Server.
 * Single records load through CreateSelect and the reader constructors, and Save or Delete then
 * issue one parameterised INSERT, UPDATE or DELETE, chosen by the new and dirty flags that the
 * property setters maintain. Lists take a bulk path: SqlBulkCopy copies the records into a session
 * temp table #Source, a generated MERGE or join-DELETE applies them, and the MERGE output writes
 * database-assigned keys back into the records by position. Each operation has a synchronous and
 * an async twin built on the same command builders, all running on the caller's connection and
 * optional transaction.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Valtatia.PcsServicePlugins.PosExoSaleExport
{
	/// <summary>
	/// An instance starts either as new, from the public parameterless constructor, or as stored,
	/// from the reader constructors. The two flags then decide what the single-row Save and the
	/// bulk Save do with it.
	/// </summary>
	public class DbExoPurchaseOrder : INotifyPropertyChanged
	{
		/// <summary>
		/// Backing delegate for PropertyChanged. The add and remove accessors replace it
		/// atomically, and RaisePropertyChanged invokes it.
		/// </summary>
		private PropertyChangedEventHandler PropertyChangedEvent;
		/// <summary>
		/// CommandTimeout is counted in seconds, so every command built here may run for up to
		/// 30000 s, about 8 h 20 min, before the client stops waiting.
		/// </summary>
		public const int SQLTIMEOUT = 30000;
		/// <summary>
		/// Name of the bit column that carries each record's dirty flag into #Source. The temp
		/// table DDL, CreateBulkMergeTable and the MERGE's WHEN MATCHED condition all refer to it
		/// through this constant, so they stay consistent as long as none of them spells the name
		/// out itself.
		/// </summary>
		protected const string BULK_MERGE_MODIFIED_FLAG_FIELD = "__MODIFIED__";

		/// <summary>
		/// Holds the table key. It is a plain int, not nullable, so a record that was never saved
		/// or loaded carries 0 here, and that 0 is what goes into #Source and the delete join.
		/// </summary>
		private int m_intSEQNO;
		private DateTime? m_dPOSTTIME;
		private DateTime? m_dTRANSDATE;
		private int? m_intACCNO;
		private int? m_intTRANSTYPE;
		private string m_strINVNO;
		private string m_strREF1;
		private string m_strREF2;
		private string m_strNAME;
		private double? m_dblSUBTOTAL;
		private double? m_dblTAXTOTAL;
		private string m_strTAXINC;
		private DateTime? m_dDUEDATE;
		private string m_strDELIVADDR1;
		private string m_strDELIVADDR2;
		private string m_strDELIVADDR3;
		private string m_strDELIVADDR4;
		private string m_strDELIVADDR5;
		private string m_strDELIVADDR6;
		private int? m_intBRANCHNO;
		private string m_strORD_REF;
		private string m_strCUSTORDERNO;
		private int? m_intX_VALTATIA_HDR_ID;
		private int? m_intORDERLINE_NO;
		private DateTime? m_dXX_Imported;

		/// <summary>
		/// True only for objects built by the public parameterless constructor. A successful insert
		/// or bulk merge clears it. While it is set, Save inserts and Delete does nothing.
		/// </summary>
		private bool m_blnIsNew;
		/// <summary>
		/// Every property setter except SEQNO sets this when the value actually changes. Save
		/// checks it to decide whether to issue an UPDATE, and SetRowMerge copies it into the
		/// modified-flag column so the MERGE updates only changed rows.
		/// </summary>
		private bool m_blnIsDirty;

		/// <summary>
		/// Bracket-quoted column names in the same order as the SELECT list in CreateSelect and the
		/// positions read by the protected reader constructor. A column that is added or moved must
		/// change in all three places together.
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
		/// Add and remove update the backing delegate with a compare-and-swap loop instead of a
		/// lock, so handlers subscribed at the same moment from different threads are not lost.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged
		{
			add
			{
				PropertyChangedEventHandler eventPrevious;
				PropertyChangedEventHandler eventCurrent = this.PropertyChangedEvent;
				// Each pass combines the handler with the snapshot just read. CompareExchange
				// stores the result only if the field still holds that snapshot, and it returns
				// the value it found. If another thread changed the field in between, that
				// returned value differs, and the loop repeats with it.
				do
				{
					eventPrevious = eventCurrent;
					PropertyChangedEventHandler eventCombined = (PropertyChangedEventHandler)Delegate.Combine(eventPrevious, value);
					eventCurrent = Interlocked.CompareExchange(ref this.PropertyChangedEvent, eventCombined, eventPrevious);
				}
				while (eventCurrent != eventPrevious);
			}
			remove
			{
				PropertyChangedEventHandler eventPrevious;
				PropertyChangedEventHandler eventCurrent = this.PropertyChangedEvent;
				// Removal uses the same retry loop. Delegate.Remove returns the list unchanged
				// when the handler was never added, and it returns null once the last handler is
				// removed, which RaisePropertyChanged treats as having no subscribers.
				do
				{
					eventPrevious = eventCurrent;
					PropertyChangedEventHandler eventCombined = (PropertyChangedEventHandler)Delegate.Remove(eventPrevious, value);
					eventCurrent = Interlocked.CompareExchange(ref this.PropertyChangedEvent, eventCombined, eventPrevious);
				}
				while (eventCurrent != eventPrevious);
			}
		}

		public int SEQNO
		{
			get { return this.m_intSEQNO; }
			// SEQNO's setter raises PropertyChanged but does not mark the record dirty. Assigning
			// a new key alone therefore never makes Save issue an UPDATE.
			set
			{
				// Both values are boxed and compared by value, so assigning the key already held,
				// for example 42 over 42, raises no event.
				if (!object.Equals(this.m_intSEQNO, value))
				{
					this.m_intSEQNO = value;
					this.RaisePropertyChanged("SEQNO");
				}
			}
		}

		public DateTime? POSTTIME
		{
			get { return this.m_dPOSTTIME; }
			set
			{
				// object.Equals on the boxed nullables treats null and null as equal. Assigning
				// the current value, including null, therefore raises no event and leaves the
				// dirty flag as it was.
				if (!object.Equals(this.m_dPOSTTIME, value))
				{
					this.m_dPOSTTIME = value;
					this.m_blnIsDirty = true;
					this.RaisePropertyChanged("POSTTIME");
				}
			}
		}

		public DateTime? TRANSDATE
		{
			get { return this.m_dTRANSDATE; }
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

		public int? ACCNO
		{
			get { return this.m_intACCNO; }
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

		public int? TRANSTYPE
		{
			get { return this.m_intTRANSTYPE; }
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

		public string INVNO
		{
			get { return this.m_strINVNO; }
			set
			{
				// For strings, object.Equals is ordinal and case-sensitive. Changing "abc" to
				// "ABC" counts as a change, so it marks the record dirty and raises the event.
				if (!object.Equals(this.m_strINVNO, value))
				{
					this.m_strINVNO = value;
					this.m_blnIsDirty = true;
					this.RaisePropertyChanged("INVNO");
				}
			}
		}

		public string REF1
		{
			get { return this.m_strREF1; }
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

		public string REF2
		{
			get { return this.m_strREF2; }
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

		public string NAME
		{
			get { return this.m_strNAME; }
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

		public double? SUBTOTAL
		{
			get { return this.m_dblSUBTOTAL; }
			set
			{
				// For doubles the boxed comparison uses Double.Equals, under which NaN equals NaN
				// and 0.0 equals -0.0. Assigning either of those over its twin is not treated as a
				// change.
				if (!object.Equals(this.m_dblSUBTOTAL, value))
				{
					this.m_dblSUBTOTAL = value;
					this.m_blnIsDirty = true;
					this.RaisePropertyChanged("SUBTOTAL");
				}
			}
		}

		public double? TAXTOTAL
		{
			get { return this.m_dblTAXTOTAL; }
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

		public string TAXINC
		{
			get { return this.m_strTAXINC; }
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

		public DateTime? DUEDATE
		{
			get { return this.m_dDUEDATE; }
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

		public string DELIVADDR1
		{
			get { return this.m_strDELIVADDR1; }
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

		public string DELIVADDR2
		{
			get { return this.m_strDELIVADDR2; }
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

		public string DELIVADDR3
		{
			get { return this.m_strDELIVADDR3; }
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

		public string DELIVADDR4
		{
			get { return this.m_strDELIVADDR4; }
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

		public string DELIVADDR5
		{
			get { return this.m_strDELIVADDR5; }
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

		public string DELIVADDR6
		{
			get { return this.m_strDELIVADDR6; }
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

		public int? BRANCHNO
		{
			get { return this.m_intBRANCHNO; }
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

		public string ORD_REF
		{
			get { return this.m_strORD_REF; }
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

		public string CUSTORDERNO
		{
			get { return this.m_strCUSTORDERNO; }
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

		public int? X_VALTATIA_HDR_ID
		{
			get { return this.m_intX_VALTATIA_HDR_ID; }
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

		public int? ORDERLINE_NO
		{
			get { return this.m_intORDERLINE_NO; }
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

		public DateTime? XX_Imported
		{
			get { return this.m_dXX_Imported; }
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
		/// A record made this way counts as not yet in the table. Save inserts it and lets the
		/// database assign SEQNO, and Delete ignores it until then.
		/// </summary>
		public DbExoPurchaseOrder()
		{
			this.m_blnIsNew = true;
		}

		/// <summary>
		/// Reads columns by position 0 to 24, so the reader must come from a SELECT in
		/// CreateSelect's column order. SEQNO is cast without a DBNull check, so column 0 must hold
		/// a value. Every other column maps DBNull to null. Both flags stay false, so the record
		/// counts as stored and clean.
		/// </summary>
		protected DbExoPurchaseOrder(SqlDataReader drReader)
		{
			this.m_intSEQNO = (int)(drReader[0]);
			this.m_dPOSTTIME = drReader.IsDBNull(1) ? (DateTime?)null : (DateTime)(drReader[1]);
			this.m_dTRANSDATE = drReader.IsDBNull(2) ? (DateTime?)null : (DateTime)(drReader[2]);
			this.m_intACCNO = drReader.IsDBNull(3) ? (int?)null : (int)(drReader[3]);
			this.m_intTRANSTYPE = drReader.IsDBNull(4) ? (int?)null : (int)(drReader[4]);
			// The DBNull test runs before the cast to string because casting DBNull.Value to
			// string would throw an InvalidCastException.
			this.m_strINVNO = (string)(drReader.IsDBNull(5) ? null : drReader[5]);
			this.m_strREF1 = (string)(drReader.IsDBNull(6) ? null : drReader[6]);
			this.m_strREF2 = (string)(drReader.IsDBNull(7) ? null : drReader[7]);
			this.m_strNAME = (string)(drReader.IsDBNull(8) ? null : drReader[8]);
			this.m_dblSUBTOTAL = drReader.IsDBNull(9) ? (double?)null : (double)(drReader[9]);
			this.m_dblTAXTOTAL = drReader.IsDBNull(10) ? (double?)null : (double)(drReader[10]);
			this.m_strTAXINC = (string)(drReader.IsDBNull(11) ? null : drReader[11]);
			this.m_dDUEDATE = drReader.IsDBNull(12) ? (DateTime?)null : (DateTime)(drReader[12]);
			this.m_strDELIVADDR1 = (string)(drReader.IsDBNull(13) ? null : drReader[13]);
			this.m_strDELIVADDR2 = (string)(drReader.IsDBNull(14) ? null : drReader[14]);
			this.m_strDELIVADDR3 = (string)(drReader.IsDBNull(15) ? null : drReader[15]);
			this.m_strDELIVADDR4 = (string)(drReader.IsDBNull(16) ? null : drReader[16]);
			this.m_strDELIVADDR5 = (string)(drReader.IsDBNull(17) ? null : drReader[17]);
			this.m_strDELIVADDR6 = (string)(drReader.IsDBNull(18) ? null : drReader[18]);
			this.m_intBRANCHNO = drReader.IsDBNull(19) ? (int?)null : (int)(drReader[19]);
			this.m_strORD_REF = (string)(drReader.IsDBNull(20) ? null : drReader[20]);
			this.m_strCUSTORDERNO = (string)(drReader.IsDBNull(21) ? null : drReader[21]);
			this.m_intX_VALTATIA_HDR_ID = drReader.IsDBNull(22) ? (int?)null : (int)(drReader[22]);
			this.m_intORDERLINE_NO = drReader.IsDBNull(23) ? (int?)null : (int)(drReader[23]);
			this.m_dXX_Imported = drReader.IsDBNull(24) ? (DateTime?)null : (DateTime)(drReader[24]);
		}

		/// <summary>
		/// Reads by the positions found in an Ordinals lookup, so the reader's columns may come in
		/// any order or be partly absent. A position of -1 means the column was not found, and that
		/// field keeps its default: 0 for SEQNO, null for the others.
		/// </summary>
		public DbExoPurchaseOrder(SqlDataReader drReader, Ordinals oOrdinals)
		{
			if (oOrdinals.FieldSEQNO > -1) this.m_intSEQNO = (int)(drReader[oOrdinals.FieldSEQNO]);
			if (oOrdinals.FieldPOSTTIME > -1) this.m_dPOSTTIME = drReader.IsDBNull(oOrdinals.FieldPOSTTIME) ? (DateTime?)null : (DateTime)(drReader[oOrdinals.FieldPOSTTIME]);
			if (oOrdinals.FieldTRANSDATE > -1) this.m_dTRANSDATE = drReader.IsDBNull(oOrdinals.FieldTRANSDATE) ? (DateTime?)null : (DateTime)(drReader[oOrdinals.FieldTRANSDATE]);
			if (oOrdinals.FieldACCNO > -1) this.m_intACCNO = drReader.IsDBNull(oOrdinals.FieldACCNO) ? (int?)null : (int)(drReader[oOrdinals.FieldACCNO]);
			if (oOrdinals.FieldTRANSTYPE > -1) this.m_intTRANSTYPE = drReader.IsDBNull(oOrdinals.FieldTRANSTYPE) ? (int?)null : (int)(drReader[oOrdinals.FieldTRANSTYPE]);
			if (oOrdinals.FieldINVNO > -1) this.m_strINVNO = (string)(drReader.IsDBNull(oOrdinals.FieldINVNO) ? null : drReader[oOrdinals.FieldINVNO]);
			if (oOrdinals.FieldREF1 > -1) this.m_strREF1 = (string)(drReader.IsDBNull(oOrdinals.FieldREF1) ? null : drReader[oOrdinals.FieldREF1]);
			if (oOrdinals.FieldREF2 > -1) this.m_strREF2 = (string)(drReader.IsDBNull(oOrdinals.FieldREF2) ? null : drReader[oOrdinals.FieldREF2]);
			if (oOrdinals.FieldNAME > -1) this.m_strNAME = (string)(drReader.IsDBNull(oOrdinals.FieldNAME) ? null : drReader[oOrdinals.FieldNAME]);
			if (oOrdinals.FieldSUBTOTAL > -1) this.m_dblSUBTOTAL = drReader.IsDBNull(oOrdinals.FieldSUBTOTAL) ? (double?)null : (double)(drReader[oOrdinals.FieldSUBTOTAL]);
			if (oOrdinals.FieldTAXTOTAL > -1) this.m_dblTAXTOTAL = drReader.IsDBNull(oOrdinals.FieldTAXTOTAL) ? (double?)null : (double)(drReader[oOrdinals.FieldTAXTOTAL]);
			if (oOrdinals.FieldTAXINC > -1) this.m_strTAXINC = (string)(drReader.IsDBNull(oOrdinals.FieldTAXINC) ? null : drReader[oOrdinals.FieldTAXINC]);
			if (oOrdinals.FieldDUEDATE > -1) this.m_dDUEDATE = drReader.IsDBNull(oOrdinals.FieldDUEDATE) ? (DateTime?)null : (DateTime)(drReader[oOrdinals.FieldDUEDATE]);
			if (oOrdinals.FieldDELIVADDR1 > -1) this.m_strDELIVADDR1 = (string)(drReader.IsDBNull(oOrdinals.FieldDELIVADDR1) ? null : drReader[oOrdinals.FieldDELIVADDR1]);
			if (oOrdinals.FieldDELIVADDR2 > -1) this.m_strDELIVADDR2 = (string)(drReader.IsDBNull(oOrdinals.FieldDELIVADDR2) ? null : drReader[oOrdinals.FieldDELIVADDR2]);
			if (oOrdinals.FieldDELIVADDR3 > -1) this.m_strDELIVADDR3 = (string)(drReader.IsDBNull(oOrdinals.FieldDELIVADDR3) ? null : drReader[oOrdinals.FieldDELIVADDR3]);
			if (oOrdinals.FieldDELIVADDR4 > -1) this.m_strDELIVADDR4 = (string)(drReader.IsDBNull(oOrdinals.FieldDELIVADDR4) ? null : drReader[oOrdinals.FieldDELIVADDR4]);
			if (oOrdinals.FieldDELIVADDR5 > -1) this.m_strDELIVADDR5 = (string)(drReader.IsDBNull(oOrdinals.FieldDELIVADDR5) ? null : drReader[oOrdinals.FieldDELIVADDR5]);
			if (oOrdinals.FieldDELIVADDR6 > -1) this.m_strDELIVADDR6 = (string)(drReader.IsDBNull(oOrdinals.FieldDELIVADDR6) ? null : drReader[oOrdinals.FieldDELIVADDR6]);
			if (oOrdinals.FieldBRANCHNO > -1) this.m_intBRANCHNO = drReader.IsDBNull(oOrdinals.FieldBRANCHNO) ? (int?)null : (int)(drReader[oOrdinals.FieldBRANCHNO]);
			if (oOrdinals.FieldORD_REF > -1) this.m_strORD_REF = (string)(drReader.IsDBNull(oOrdinals.FieldORD_REF) ? null : drReader[oOrdinals.FieldORD_REF]);
			if (oOrdinals.FieldCUSTORDERNO > -1) this.m_strCUSTORDERNO = (string)(drReader.IsDBNull(oOrdinals.FieldCUSTORDERNO) ? null : drReader[oOrdinals.FieldCUSTORDERNO]);
			if (oOrdinals.FieldX_VALTATIA_HDR_ID > -1) this.m_intX_VALTATIA_HDR_ID = drReader.IsDBNull(oOrdinals.FieldX_VALTATIA_HDR_ID) ? (int?)null : (int)(drReader[oOrdinals.FieldX_VALTATIA_HDR_ID]);
			if (oOrdinals.FieldORDERLINE_NO > -1) this.m_intORDERLINE_NO = drReader.IsDBNull(oOrdinals.FieldORDERLINE_NO) ? (int?)null : (int)(drReader[oOrdinals.FieldORDERLINE_NO]);
			if (oOrdinals.FieldXX_Imported > -1) this.m_dXX_Imported = drReader.IsDBNull(oOrdinals.FieldXX_Imported) ? (DateTime?)null : (DateTime)(drReader[oOrdinals.FieldXX_Imported]);
		}

		/// <summary>
		/// Passes the given property name to the current subscribers. Nothing happens when there
		/// are none.
		/// </summary>
		protected void RaisePropertyChanged(string strPropertyName)
		{
			if (PropertyChangedEvent != null) PropertyChangedEvent(this, new PropertyChangedEventArgs(strPropertyName));
		}

		/// <summary>
		/// Parameter positions follow CreateInsert's list, which has no SEQNO because the database
		/// assigns it, so index 0 here is POSTTIME. Nulls are replaced by DBNull.Value because
		/// ADO.NET treats a parameter whose Value is null as not supplied, not as SQL NULL.
		/// </summary>
		protected void SetParamsInsert(SqlCommand scCommand)
		{
			// The cast to object boxes the nullable first. An empty DateTime? boxes to null, and
			// ?? then substitutes DBNull.Value.
			scCommand.Parameters[0].Value = (object)this.m_dPOSTTIME ?? DBNull.Value;
			scCommand.Parameters[1].Value = (object)this.m_dTRANSDATE ?? DBNull.Value;
			scCommand.Parameters[2].Value = (object)this.m_intACCNO ?? DBNull.Value;
			scCommand.Parameters[3].Value = (object)this.m_intTRANSTYPE ?? DBNull.Value;
			scCommand.Parameters[4].Value = this.m_strINVNO ?? (object)DBNull.Value;
			scCommand.Parameters[5].Value = this.m_strREF1 ?? (object)DBNull.Value;
			scCommand.Parameters[6].Value = this.m_strREF2 ?? (object)DBNull.Value;
			scCommand.Parameters[7].Value = this.m_strNAME ?? (object)DBNull.Value;
			scCommand.Parameters[8].Value = (object)this.m_dblSUBTOTAL ?? DBNull.Value;
			scCommand.Parameters[9].Value = (object)this.m_dblTAXTOTAL ?? DBNull.Value;
			scCommand.Parameters[10].Value = this.m_strTAXINC ?? (object)DBNull.Value;
			scCommand.Parameters[11].Value = (object)this.m_dDUEDATE ?? DBNull.Value;
			scCommand.Parameters[12].Value = this.m_strDELIVADDR1 ?? (object)DBNull.Value;
			scCommand.Parameters[13].Value = this.m_strDELIVADDR2 ?? (object)DBNull.Value;
			scCommand.Parameters[14].Value = this.m_strDELIVADDR3 ?? (object)DBNull.Value;
			scCommand.Parameters[15].Value = this.m_strDELIVADDR4 ?? (object)DBNull.Value;
			scCommand.Parameters[16].Value = this.m_strDELIVADDR5 ?? (object)DBNull.Value;
			scCommand.Parameters[17].Value = this.m_strDELIVADDR6 ?? (object)DBNull.Value;
			scCommand.Parameters[18].Value = (object)this.m_intBRANCHNO ?? DBNull.Value;
			scCommand.Parameters[19].Value = this.m_strORD_REF ?? (object)DBNull.Value;
			scCommand.Parameters[20].Value = this.m_strCUSTORDERNO ?? (object)DBNull.Value;
			scCommand.Parameters[21].Value = (object)this.m_intX_VALTATIA_HDR_ID ?? DBNull.Value;
			scCommand.Parameters[22].Value = (object)this.m_intORDERLINE_NO ?? DBNull.Value;
			scCommand.Parameters[23].Value = (object)this.m_dXX_Imported ?? DBNull.Value;
		}

		protected void SetParamsUpdate(SqlCommand scCommand)
		{
			scCommand.Parameters[0].Value = this.m_intSEQNO;
			scCommand.Parameters[1].Value = (object)this.m_dPOSTTIME ?? DBNull.Value;
			scCommand.Parameters[2].Value = (object)this.m_dTRANSDATE ?? DBNull.Value;
			scCommand.Parameters[3].Value = (object)this.m_intACCNO ?? DBNull.Value;
			scCommand.Parameters[4].Value = (object)this.m_intTRANSTYPE ?? DBNull.Value;
			scCommand.Parameters[5].Value = this.m_strINVNO ?? (object)DBNull.Value;
			scCommand.Parameters[6].Value = this.m_strREF1 ?? (object)DBNull.Value;
			scCommand.Parameters[7].Value = this.m_strREF2 ?? (object)DBNull.Value;
			scCommand.Parameters[8].Value = this.m_strNAME ?? (object)DBNull.Value;
			scCommand.Parameters[9].Value = (object)this.m_dblSUBTOTAL ?? DBNull.Value;
			scCommand.Parameters[10].Value = (object)this.m_dblTAXTOTAL ?? DBNull.Value;
			scCommand.Parameters[11].Value = this.m_strTAXINC ?? (object)DBNull.Value;
			scCommand.Parameters[12].Value = (object)this.m_dDUEDATE ?? DBNull.Value;
			scCommand.Parameters[13].Value = this.m_strDELIVADDR1 ?? (object)DBNull.Value;
			scCommand.Parameters[14].Value = this.m_strDELIVADDR2 ?? (object)DBNull.Value;
			scCommand.Parameters[15].Value = this.m_strDELIVADDR3 ?? (object)DBNull.Value;
			scCommand.Parameters[16].Value = this.m_strDELIVADDR4 ?? (object)DBNull.Value;
			scCommand.Parameters[17].Value = this.m_strDELIVADDR5 ?? (object)DBNull.Value;
			scCommand.Parameters[18].Value = this.m_strDELIVADDR6 ?? (object)DBNull.Value;
			scCommand.Parameters[19].Value = (object)this.m_intBRANCHNO ?? DBNull.Value;
			scCommand.Parameters[20].Value = this.m_strORD_REF ?? (object)DBNull.Value;
			scCommand.Parameters[21].Value = this.m_strCUSTORDERNO ?? (object)DBNull.Value;
			scCommand.Parameters[22].Value = (object)this.m_intX_VALTATIA_HDR_ID ?? DBNull.Value;
			scCommand.Parameters[23].Value = (object)this.m_intORDERLINE_NO ?? DBNull.Value;
			scCommand.Parameters[24].Value = (object)this.m_dXX_Imported ?? DBNull.Value;
		}

		protected void SetParamsDelete(SqlCommand scCommand)
		{
			scCommand.Parameters[0].Value = this.m_intSEQNO;
		}

		/// <summary>
		/// Fills a row of CreateBulkMergeTable by position: 0 to 24 are the table columns in select
		/// order and 25 is the modified flag. The temp table's __RecordIndex__ has no counterpart
		/// here, because the server numbers it.
		/// </summary>
		protected void SetRowMerge(DataRow drRow)
		{
			drRow[0] = this.m_intSEQNO;
			drRow[1] = (object)this.m_dPOSTTIME ?? DBNull.Value;
			drRow[2] = (object)this.m_dTRANSDATE ?? DBNull.Value;
			drRow[3] = (object)this.m_intACCNO ?? DBNull.Value;
			drRow[4] = (object)this.m_intTRANSTYPE ?? DBNull.Value;
			drRow[5] = this.m_strINVNO ?? (object)DBNull.Value;
			drRow[6] = this.m_strREF1 ?? (object)DBNull.Value;
			drRow[7] = this.m_strREF2 ?? (object)DBNull.Value;
			drRow[8] = this.m_strNAME ?? (object)DBNull.Value;
			drRow[9] = (object)this.m_dblSUBTOTAL ?? DBNull.Value;
			drRow[10] = (object)this.m_dblTAXTOTAL ?? DBNull.Value;
			drRow[11] = this.m_strTAXINC ?? (object)DBNull.Value;
			drRow[12] = (object)this.m_dDUEDATE ?? DBNull.Value;
			drRow[13] = this.m_strDELIVADDR1 ?? (object)DBNull.Value;
			drRow[14] = this.m_strDELIVADDR2 ?? (object)DBNull.Value;
			drRow[15] = this.m_strDELIVADDR3 ?? (object)DBNull.Value;
			drRow[16] = this.m_strDELIVADDR4 ?? (object)DBNull.Value;
			drRow[17] = this.m_strDELIVADDR5 ?? (object)DBNull.Value;
			drRow[18] = this.m_strDELIVADDR6 ?? (object)DBNull.Value;
			drRow[19] = (object)this.m_intBRANCHNO ?? DBNull.Value;
			drRow[20] = this.m_strORD_REF ?? (object)DBNull.Value;
			drRow[21] = this.m_strCUSTORDERNO ?? (object)DBNull.Value;
			drRow[22] = (object)this.m_intX_VALTATIA_HDR_ID ?? DBNull.Value;
			drRow[23] = (object)this.m_intORDERLINE_NO ?? DBNull.Value;
			drRow[24] = (object)this.m_dXX_Imported ?? DBNull.Value;
			// Carries the dirty flag to the MERGE, whose WHEN MATCHED branch updates a row only
			// when this is 1. A clean record that matches an existing row is left untouched and
			// produces no output row.
			drRow[25] = this.m_blnIsDirty;
		}

		/// <summary>
		/// Fills the single SEQNO column of CreateBulkDeleteTable.
		/// </summary>
		protected void SetRowDelete(DataRow drRow)
		{
			drRow[0] = this.m_intSEQNO;
		}

		/// <summary>
		/// Counts every row of CR_POHDR, because no filter is passed. COUNT(*) returns a SQL int,
		/// which is what the unboxing cast expects.
		/// </summary>
		public static int GetCount(SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			using (SqlCommand scCommand = CreateCount(null, null, scConnection, stTransaction))
			{
				return (int)(LoadFromScalar(scCommand));
			}
		}

		/// <summary>
		/// Same count, with the scalar query awaited.
		/// </summary>
		public static async Task<int> GetCountAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			using (SqlCommand scCommand = CreateCount(null, null, scConnection, stTransaction))
			{
				return (int)((await LoadFromScalarAsync(scCommand)));
			}
		}

		/// <summary>
		/// Loads every row with no filter or sort. An empty table yields an empty list, not null.
		/// Each record comes back stored and clean.
		/// </summary>
		public static List<DbExoPurchaseOrder> LoadAll(SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			using (SqlCommand scCommand = CreateSelect(null, null, null, scConnection, stTransaction))
			{
				return LoadFromCommandList(scCommand);
			}
		}

		/// <summary>
		/// Async form of LoadAll: the reader and each Read are awaited.
		/// </summary>
		public static async Task<List<DbExoPurchaseOrder>> LoadAllAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			using (SqlCommand scCommand = CreateSelect(null, null, null, scConnection, stTransaction))
			{
				return (await LoadFromCommandListAsync(scCommand));
			}
		}

		/// <summary>
		/// Returns null when no row has the given SEQNO. Otherwise it returns the first row read,
		/// as a stored, clean record.
		/// </summary>
		public static DbExoPurchaseOrder LoadByID(int intSEQNO, SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			using (SqlCommand scCommand = CreateSelect(new string[] { "[SEQNO] = @SEQNO" }, new SqlParameter[] { CreateParam("@SEQNO", SqlDbType.Int, intSEQNO) }, null, scConnection, stTransaction))
			{
				return LoadFromCommand(scCommand);
			}
		}

		/// <summary>
		/// Async form of LoadByID, with the same null result when the key is not found.
		/// </summary>
		public static async Task<DbExoPurchaseOrder> LoadByIDAsync(int intSEQNO, SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			using (SqlCommand scCommand = CreateSelect(new string[] { "[SEQNO] = @SEQNO" }, new SqlParameter[] { CreateParam("@SEQNO", SqlDbType.Int, intSEQNO) }, null, scConnection, stTransaction))
			{
				return (await LoadFromCommandAsync(scCommand));
			}
		}

		/// <summary>
		/// Inserts a new record, updates a dirty stored one, and does nothing for a clean stored
		/// one. The flags are cleared only after the command returns, so a command that throws
		/// leaves the record as it was and it can be saved again.
		/// </summary>
		public void Save(SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			if (this.m_blnIsNew)
			{
				using (SqlCommand scCommand = CreateInsert(scConnection, stTransaction))
				{
					this.SetParamsInsert(scCommand);
					// ExecuteScalar returns the first column of the first row, which CreateInsert
					// arranges to be the SEQNO captured by its OUTPUT clause. Setting it through
					// the property raises PropertyChanged for SEQNO.
					this.SEQNO = (int)(scCommand.ExecuteScalar());
					this.m_blnIsNew = false;
					this.m_blnIsDirty = false;
				}
			}
			else if (this.m_blnIsDirty)
			{
				using (SqlCommand scCommand = CreateUpdate(scConnection, stTransaction))
				{
					this.SetParamsUpdate(scCommand);
					// The UPDATE's row count is not checked. A SEQNO that is no longer in the
					// table therefore completes without error and the flags are still cleared.
					scCommand.ExecuteNonQuery();
					this.m_blnIsNew = false;
					this.m_blnIsDirty = false;
				}
			}
		}

		/// <summary>
		/// Same decision and flag handling as Save, with the database calls awaited.
		/// </summary>
		public async Task SaveAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			if (this.m_blnIsNew)
			{
				using (SqlCommand scCommand = CreateInsert(scConnection, stTransaction))
				{
					this.SetParamsInsert(scCommand);
					this.SEQNO = (int)((await scCommand.ExecuteScalarAsync()));
					this.m_blnIsNew = false;
					this.m_blnIsDirty = false;
				}
			}
			else if (this.m_blnIsDirty)
			{
				using (SqlCommand scCommand = CreateUpdate(scConnection, stTransaction))
				{
					this.SetParamsUpdate(scCommand);
					await scCommand.ExecuteNonQueryAsync();
					this.m_blnIsNew = false;
					this.m_blnIsDirty = false;
				}
			}
		}

		/// <summary>
		/// Deletes the row with this record's SEQNO and skips a record that was never saved.
		/// Neither flag changes, so the object still counts as stored afterwards.
		/// </summary>
		public void Delete(SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			if (!this.m_blnIsNew)
			{
				using (SqlCommand scCommand = CreateDelete(scConnection, stTransaction))
				{
					this.SetParamsDelete(scCommand);
					scCommand.ExecuteNonQuery();
				}
			}
		}

		/// <summary>
		/// Async form of Delete with the same skip rule.
		/// </summary>
		public async Task DeleteAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			if (!this.m_blnIsNew)
			{
				using (SqlCommand scCommand = CreateDelete(scConnection, stTransaction))
				{
					this.SetParamsDelete(scCommand);
					await scCommand.ExecuteNonQueryAsync();
				}
			}
		}

		/// <summary>
		/// Keeps only new or dirty records and merges them with insert and update enabled but
		/// delete disabled, so rows missing from the list stay in the table. Example: of 5 records,
		/// 2 new and 1 dirty, only those 3 are uploaded, and Changes reports Inserted 2 and Updated
		/// 1. With nothing to save, the temp table is still created and dropped, and every count is
		/// zero.
		/// </summary>
		public static Changes Save(List<DbExoPurchaseOrder> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			LinkedList<DbExoPurchaseOrder> lstRowsToSave = new LinkedList<DbExoPurchaseOrder>();

			foreach (DbExoPurchaseOrder dbRecord in lstRecords)
			{
				if (dbRecord.m_blnIsNew || dbRecord.m_blnIsDirty)
				{
					lstRowsToSave.AddLast(dbRecord);
				}
			}

			return BulkMerge(lstRowsToSave.ToArray(), true, true, false, scConnection, stTransaction);
		}

		/// <summary>
		/// Same filtering as the synchronous list Save, then the awaited bulk merge.
		/// </summary>
		public static async Task<Changes> SaveAsync(List<DbExoPurchaseOrder> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			LinkedList<DbExoPurchaseOrder> lstRowsToSave = new LinkedList<DbExoPurchaseOrder>();

			foreach (DbExoPurchaseOrder dbRecord in lstRecords)
			{
				if (dbRecord.m_blnIsNew || dbRecord.m_blnIsDirty)
				{
					lstRowsToSave.AddLast(dbRecord);
				}
			}

			return (await BulkMergeAsync(lstRowsToSave.ToArray(), true, true, false, scConnection, stTransaction));
		}

		/// <summary>
		/// Merges the whole list with delete enabled and no partition fields. Every CR_POHDR row
		/// whose SEQNO matches no record in the list is therefore deleted. Clean stored records
		/// must still be passed so that their rows survive. They match, are not updated, and do not
		/// appear in the counts.
		/// </summary>
		public static Changes Sync(List<DbExoPurchaseOrder> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			return BulkMerge(lstRecords.ToArray(), true, true, true, scConnection, stTransaction);
		}

		/// <summary>
		/// Async form of Sync, with the same deletion of table rows absent from the list.
		/// </summary>
		public static async Task<Changes> SyncAsync(List<DbExoPurchaseOrder> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			return (await BulkMergeAsync(lstRecords.ToArray(), true, true, true, scConnection, stTransaction));
		}

		/// <summary>
		/// Deletes by SEQNO for every record in the list without checking the new flag, so an
		/// unsaved record sends SEQNO 0. Returns the number of table rows removed and leaves the
		/// records' flags unchanged.
		/// </summary>
		public static int Delete(List<DbExoPurchaseOrder> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			return BulkDelete(lstRecords.ToArray(), scConnection, stTransaction);
		}

		/// <summary>
		/// Async form of the list Delete.
		/// </summary>
		public static async Task<int> DeleteAsync(List<DbExoPurchaseOrder> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			return (await BulkDeleteAsync(lstRecords.ToArray(), scConnection, stTransaction));
		}

		/// <summary>
		/// The steps run in this order: create #Source, bulk copy the records into it, run the
		/// MERGE and read its output, then drop #Source in the finally block whether or not the
		/// merge failed. #Source is a local temp table, so every step must use the same open
		/// connection. A second bulk operation on that connection while this one runs would fail at
		/// CREATE TABLE.
		/// </summary>
		private static Changes BulkMerge(DbExoPurchaseOrder[] atRecords, bool blnInsert, bool blnUpdate, bool blnDelete, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			// Created before the try block, so if creation fails there is no table to drop and the
			// finally block never runs.
			CreateMergeSourceTempTable(scConnection, stTransaction);

			Changes chgTotal;

			try
			{
				UploadMergeRecordsToTemp(atRecords, scConnection, stTransaction);

				using (SqlCommand scMerge = CreateBulkMerge(blnInsert, blnUpdate, blnDelete, null, scConnection, stTransaction))
				{
					// ProcessMerge also writes keys into atRecords while it counts, so the records
					// get their SEQNO values before the temp table is dropped.
					chgTotal = ProcessMerge(atRecords, scMerge, scConnection, stTransaction);
				}
			}
			finally
			{
				DropSourceTempTable(scConnection, stTransaction);
			}

			// Reached only when the merge succeeded. Every uploaded record, including the clean
			// ones passed to Sync, is then marked as stored and clean. An exception skips this
			// loop, so the flags still describe the records as they were.
			foreach (DbExoPurchaseOrder dbRecord in atRecords)
			{
				dbRecord.m_blnIsNew = false;
				dbRecord.m_blnIsDirty = false;
			}

			return chgTotal;
		}

		/// <summary>
		/// Same sequence as BulkMerge with creation, upload and merge awaited. The drop in the
		/// finally block runs synchronously.
		/// </summary>
		private static async Task<Changes> BulkMergeAsync(DbExoPurchaseOrder[] atRecords, bool blnInsert, bool blnUpdate, bool blnDelete, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			await CreateMergeSourceTempTableAsync(scConnection, stTransaction);

			Changes chgTotal;

			try
			{
				await UploadMergeRecordsToTempAsync(atRecords, scConnection, stTransaction);

				using (SqlCommand scMerge = CreateBulkMerge(blnInsert, blnUpdate, blnDelete, null, scConnection, stTransaction))
				{
					chgTotal = (await ProcessMergeAsync(atRecords, scMerge, scConnection, stTransaction));
				}
			}
			finally
			{
				DropSourceTempTable(scConnection, stTransaction);
			}

			foreach (DbExoPurchaseOrder dbRecord in atRecords)
			{
				dbRecord.m_blnIsNew = false;
				dbRecord.m_blnIsDirty = false;
			}

			return chgTotal;
		}

		/// <summary>
		/// Same temp-table pattern as BulkMerge, but #Source holds only SEQNO and the delete is an
		/// inner join against it. ExecuteNonQuery counts deleted CR_POHDR rows, so a SEQNO listed
		/// twice removes and counts its row once.
		/// </summary>
		private static int BulkDelete(DbExoPurchaseOrder[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			CreateDeleteSourceTempTable(scConnection, stTransaction);

			int intDeleteCount;

			try
			{
				// Disposed after the copy. The rows only need to live until WriteToServer has sent
				// them.
				using (DataTable dtTemp = CreateBulkDeleteTable())
				{
					foreach (DbExoPurchaseOrder dbRecord in atRecords)
					{
						DataRow drRow = dtTemp.NewRow();
						dbRecord.SetRowDelete(drRow);
						dtTemp.Rows.Add(drRow);
					}

					using (SqlBulkCopy scBulkCopy = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction))
					{
						scBulkCopy.DestinationTableName = "#Source";

						foreach (DataColumn dcColumn in dtTemp.Columns)
						{
							// Maps each DataTable column to the #Source column of the same name,
							// here just SEQNO.
							scBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(dcColumn.ColumnName, dcColumn.ColumnName));
						}

						scBulkCopy.WriteToServer(dtTemp);
					}
				}

				// Runs only after the copy has finished, so the join sees every uploaded key.
				using (SqlCommand scBulkDelete = CreateBulkDelete(scConnection, stTransaction))
				{
					intDeleteCount = scBulkDelete.ExecuteNonQuery();
				}
			}
			finally
			{
				DropSourceTempTable(scConnection, stTransaction);
			}

			return intDeleteCount;
		}

		/// <summary>
		/// Async form of BulkDelete. Table creation and the delete are awaited, while the bulk copy
		/// and the drop run synchronously.
		/// </summary>
		private static async Task<int> BulkDeleteAsync(DbExoPurchaseOrder[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			await CreateDeleteSourceTempTableAsync(scConnection, stTransaction);

			int intDeleteCount;

			try
			{
				using (DataTable dtTemp = CreateBulkDeleteTable())
				{
					foreach (DbExoPurchaseOrder dbRecord in atRecords)
					{
						DataRow drRow = dtTemp.NewRow();
						dbRecord.SetRowDelete(drRow);
						dtTemp.Rows.Add(drRow);
					}

					using (SqlBulkCopy scBulkCopy = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction))
					{
						scBulkCopy.DestinationTableName = "#Source";

						foreach (DataColumn dcColumn in dtTemp.Columns)
						{
							scBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(dcColumn.ColumnName, dcColumn.ColumnName));
						}

						scBulkCopy.WriteToServer(dtTemp);
					}
				}

				using (SqlCommand scBulkDelete = CreateBulkDelete(scConnection, stTransaction))
				{
					intDeleteCount = (await scBulkDelete.ExecuteNonQueryAsync());
				}
			}
			finally
			{
				DropSourceTempTable(scConnection, stTransaction);
			}

			return intDeleteCount;
		}

		/// <summary>
		/// Reads the merge output rows. Column 0 is SEQNO from INSERTED, column 1 is the $action
		/// text, and column 2 is the source row's __RecordIndex__. Inserted and updated rows write
		/// SEQNO back into the record at that array position. Deleted table rows have no source
		/// row, so their column 2 is DBNull and they are only counted.
		/// </summary>
		private static Changes ProcessMerge(DbExoPurchaseOrder[] atRecords, SqlCommand scMerge, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			int intInsertCount = 0;
			int intUpdateCount = 0;
			int intDeleteCount = 0;

			using (SqlDataReader drReader = scMerge.ExecuteReader())
			{
				try
				{
					while (drReader.Read())
					{
						if (!drReader.IsDBNull(2))
						{
							// Example: if the record at index 2 was inserted and the table
							// assigned SEQNO 731, the output row carries 731 and 2, so
							// atRecords[2].SEQNO becomes 731 and PropertyChanged fires.
							// __RecordIndex__ is a BIGINT, which is why Convert.ToInt32 is used
							// here instead of an int cast.
							atRecords[Convert.ToInt32(drReader[2])].SEQNO = (int)(drReader[0]);
						}

						// $action yields INSERT, UPDATE or DELETE. Lower-casing it makes it match
						// the cases below, and any other text is skipped without being counted.
						string strAction = ((string)(drReader[1])).ToLower();

						switch (strAction)
						{
							case "insert":
								intInsertCount++;
								break;

							case "update":
								intUpdateCount++;
								break;

							case "delete":
								intDeleteCount++;
								break;
						}
					}
				}
				finally
				{
					drReader.Close();
				}
			}

			// The counts cover only rows the MERGE acted on, never every record uploaded.
			return new Changes(intInsertCount, intUpdateCount, intDeleteCount);
		}

		/// <summary>
		/// Async form of ProcessMerge. Only ExecuteReader and Read are awaited; the key write-back
		/// and counting are identical.
		/// </summary>
		private static async Task<Changes> ProcessMergeAsync(DbExoPurchaseOrder[] atRecords, SqlCommand scMerge, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			int intInsertCount = 0;
			int intUpdateCount = 0;
			int intDeleteCount = 0;

			using (SqlDataReader drReader = (await scMerge.ExecuteReaderAsync()))
			{
				try
				{
					while ((await drReader.ReadAsync()))
					{
						if (!drReader.IsDBNull(2))
						{
							atRecords[Convert.ToInt32(drReader[2])].SEQNO = (int)(drReader[0]);
						}

						string strAction = ((string)(drReader[1])).ToLower();

						switch (strAction)
						{
							case "insert":
								intInsertCount++;
								break;

							case "update":
								intUpdateCount++;
								break;

							case "delete":
								intDeleteCount++;
								break;
						}
					}
				}
				finally
				{
					drReader.Close();
				}
			}

			return new Changes(intInsertCount, intUpdateCount, intDeleteCount);
		}

		private static void UploadMergeRecordsToTemp(DbExoPurchaseOrder[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			// Builds one DataRow per record in array order through SetRowMerge, then bulk copies
			// the whole table into #Source in a single WriteToServer call.
			using (DataTable dtTemp = CreateBulkMergeTable())
			{
				foreach (DbExoPurchaseOrder dbRecord in atRecords)
				{
					DataRow drRow = dtTemp.NewRow();
					dbRecord.SetRowMerge(drRow);
					dtTemp.Rows.Add(drRow);
				}

				using (SqlBulkCopy scBulkCopy = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction))
				{
					scBulkCopy.DestinationTableName = "#Source";

					foreach (DataColumn dcColumn in dtTemp.Columns)
					{
						// Mapping by name pairs each DataTable column with the #Source column of
						// the same name and leaves the identity column __RecordIndex__ for the
						// server to fill.
						scBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(dcColumn.ColumnName, dcColumn.ColumnName));
					}

					// #Source numbers rows from 0 as they arrive, and ProcessMerge treats that
					// number as the record's position in atRecords. The rows are added to the
					// DataTable in array order for that reason.
					scBulkCopy.WriteToServer(dtTemp);
				}
			}
		}

		/// <summary>
		/// Same upload as UploadMergeRecordsToTemp, with WriteToServer awaited.
		/// </summary>
		private static async Task UploadMergeRecordsToTempAsync(DbExoPurchaseOrder[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			using (DataTable dtTemp = CreateBulkMergeTable())
			{
				foreach (DbExoPurchaseOrder dbRecord in atRecords)
				{
					DataRow drRow = dtTemp.NewRow();
					dbRecord.SetRowMerge(drRow);
					dtTemp.Rows.Add(drRow);
				}

				using (SqlBulkCopy scBulkCopy = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction))
				{
					scBulkCopy.DestinationTableName = "#Source";

					foreach (DataColumn dcColumn in dtTemp.Columns)
					{
						scBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(dcColumn.ColumnName, dcColumn.ColumnName));
					}

					await scBulkCopy.WriteToServerAsync(dtTemp);
				}
			}
		}

		/// <summary>
		/// #Source mirrors the table's columns with wide types, plus __RecordIndex__ counting 0, 1,
		/// 2 in insertion order and the NOT NULL modified flag. SEQNO has no identity here, so
		/// uploaded records keep their own keys, 0 for unsaved ones. The interpolation inserts only
		/// the flag-field constant.
		/// </summary>
		protected static void CreateMergeSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string strSQL = $"CREATE TABLE [#Source] ([SEQNO] INT, [POSTTIME] DATETIME, [TRANSDATE] DATETIME, [ACCNO] INT, [TRANSTYPE] INT, [INVNO] VARCHAR(MAX), [REF1] VARCHAR(MAX), [REF2] VARCHAR(MAX), [NAME] VARCHAR(MAX), [SUBTOTAL] FLOAT, [TAXTOTAL] FLOAT, [TAXINC] VARCHAR(MAX), [DUEDATE] DATETIME, [DELIVADDR1] VARCHAR(MAX), [DELIVADDR2] VARCHAR(MAX), [DELIVADDR3] VARCHAR(MAX), [DELIVADDR4] VARCHAR(MAX), [DELIVADDR5] VARCHAR(MAX), [DELIVADDR6] VARCHAR(MAX), [BRANCHNO] INT, [ORD_REF] VARCHAR(MAX), [CUSTORDERNO] VARCHAR(MAX), [X_VALTATIA_HDR_ID] INT, [ORDERLINE_NO] INT, [XX_Imported] DATETIME, [__RecordIndex__] BIGINT IDENTITY(0, 1), [{BULK_MERGE_MODIFIED_FLAG_FIELD}] BIT NOT NULL)";

			using (SqlCommand scCreateTempTable = new SqlCommand(strSQL, scConnection, stTransaction))
			{
				scCreateTempTable.CommandTimeout = SQLTIMEOUT;
				scCreateTempTable.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// Same DDL as the synchronous version, with execution awaited. The two strings must be
		/// kept identical.
		/// </summary>
		protected static async Task CreateMergeSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string strSQL = $"CREATE TABLE [#Source] ([SEQNO] INT, [POSTTIME] DATETIME, [TRANSDATE] DATETIME, [ACCNO] INT, [TRANSTYPE] INT, [INVNO] VARCHAR(MAX), [REF1] VARCHAR(MAX), [REF2] VARCHAR(MAX), [NAME] VARCHAR(MAX), [SUBTOTAL] FLOAT, [TAXTOTAL] FLOAT, [TAXINC] VARCHAR(MAX), [DUEDATE] DATETIME, [DELIVADDR1] VARCHAR(MAX), [DELIVADDR2] VARCHAR(MAX), [DELIVADDR3] VARCHAR(MAX), [DELIVADDR4] VARCHAR(MAX), [DELIVADDR5] VARCHAR(MAX), [DELIVADDR6] VARCHAR(MAX), [BRANCHNO] INT, [ORD_REF] VARCHAR(MAX), [CUSTORDERNO] VARCHAR(MAX), [X_VALTATIA_HDR_ID] INT, [ORDERLINE_NO] INT, [XX_Imported] DATETIME, [__RecordIndex__] BIGINT IDENTITY(0, 1), [{BULK_MERGE_MODIFIED_FLAG_FIELD}] BIT NOT NULL)";

			using (SqlCommand scCreateTempTable = new SqlCommand(strSQL, scConnection, stTransaction))
			{
				scCreateTempTable.CommandTimeout = SQLTIMEOUT;
				await scCreateTempTable.ExecuteNonQueryAsync();
			}
		}

		/// <summary>
		/// The delete variant of #Source holds only the key, matching CreateBulkDeleteTable.
		/// </summary>
		protected static void CreateDeleteSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string strSQL = $"CREATE TABLE [#Source] ([SEQNO] INT)";

			using (SqlCommand scCreateTempTable = new SqlCommand(strSQL, scConnection, stTransaction))
			{
				scCreateTempTable.CommandTimeout = SQLTIMEOUT;
				scCreateTempTable.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// Async form of the delete temp table creation.
		/// </summary>
		protected static async Task CreateDeleteSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string strSQL = $"CREATE TABLE [#Source] ([SEQNO] INT)";

			using (SqlCommand scCreateTempTable = new SqlCommand(strSQL, scConnection, stTransaction))
			{
				scCreateTempTable.CommandTimeout = SQLTIMEOUT;
				await scCreateTempTable.ExecuteNonQueryAsync();
			}
		}

		/// <summary>
		/// Runs in the finally blocks of the bulk methods. If the drop itself throws, for example
		/// on a broken connection, its exception replaces any exception already propagating from
		/// the try block.
		/// </summary>
		protected static void DropSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string strSQL = $"DROP TABLE [#Source]";

			using (SqlCommand scDropTempTable = new SqlCommand(strSQL, scConnection, stTransaction))
			{
				scDropTempTable.CommandTimeout = SQLTIMEOUT;
				scDropTempTable.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// Awaitable form of the drop, with the same statement and timeout.
		/// </summary>
		protected static async Task DropSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string strSQL = $"DROP TABLE [#Source]";

			using (SqlCommand scDropTempTable = new SqlCommand(strSQL, scConnection, stTransaction))
			{
				scDropTempTable.CommandTimeout = SQLTIMEOUT;
				await scDropTempTable.ExecuteNonQueryAsync();
			}
		}

		private static DataTable CreateBulkMergeTable()
		{
			// The DataTable name is only a label, because the bulk copy targets #Source. Column
			// names must match #Source because mapping is by name, and the column order must match
			// the indices SetRowMerge writes.
			return new DataTable("CR_POHDR")
			{
				Columns =
				{
					{ "SEQNO", typeof(int) },
					{ "POSTTIME", typeof(DateTime) },
					{ "TRANSDATE", typeof(DateTime) },
					{ "ACCNO", typeof(int) },
					{ "TRANSTYPE", typeof(int) },
					{ "INVNO", typeof(string) },
					{ "REF1", typeof(string) },
					{ "REF2", typeof(string) },
					{ "NAME", typeof(string) },
					{ "SUBTOTAL", typeof(double) },
					{ "TAXTOTAL", typeof(double) },
					{ "TAXINC", typeof(string) },
					{ "DUEDATE", typeof(DateTime) },
					{ "DELIVADDR1", typeof(string) },
					{ "DELIVADDR2", typeof(string) },
					{ "DELIVADDR3", typeof(string) },
					{ "DELIVADDR4", typeof(string) },
					{ "DELIVADDR5", typeof(string) },
					{ "DELIVADDR6", typeof(string) },
					{ "BRANCHNO", typeof(int) },
					{ "ORD_REF", typeof(string) },
					{ "CUSTORDERNO", typeof(string) },
					{ "X_VALTATIA_HDR_ID", typeof(int) },
					{ "ORDERLINE_NO", typeof(int) },
					{ "XX_Imported", typeof(DateTime) },
					{ BULK_MERGE_MODIFIED_FLAG_FIELD, typeof(bool) }
				}
			};
		}

		private static DataTable CreateBulkDeleteTable()
		{
			// A single SEQNO column, filled by SetRowDelete and copied into the delete variant of
			// #Source.
			return new DataTable("CR_POHDR")
			{
				Columns =
				{
					{ "SEQNO", typeof(int) }
				}
			};
		}

		/// <summary>
		/// Returns what ExecuteScalar returns: the first column of the first row, or null when the
		/// query yields no rows.
		/// </summary>
		protected static object LoadFromScalar(SqlCommand scCommand)
		{
			return scCommand.ExecuteScalar();
		}

		/// <summary>
		/// Async form of LoadFromScalar.
		/// </summary>
		protected static async Task<object> LoadFromScalarAsync(SqlCommand scCommand)
		{
			return (await scCommand.ExecuteScalarAsync());
		}

		/// <summary>
		/// Reads at most one row, ignores any further rows, and returns null when there are none.
		/// It uses the positional constructor, so the command must select columns in CreateSelect's
		/// order.
		/// </summary>
		protected static DbExoPurchaseOrder LoadFromCommand(SqlCommand scCommand)
		{
			DbExoPurchaseOrder dbRecord = null;

			using (SqlDataReader drReader = scCommand.ExecuteReader())
			{
				try
				{
					if (drReader.Read())
					{
						dbRecord = new DbExoPurchaseOrder(drReader);
					}
				}
				finally
				{
					drReader.Close();
				}
			}

			return dbRecord;
		}

		/// <summary>
		/// Async form of LoadFromCommand, with the same one-row, null-if-empty rule.
		/// </summary>
		protected static async Task<DbExoPurchaseOrder> LoadFromCommandAsync(SqlCommand scCommand)
		{
			DbExoPurchaseOrder dbRecord = null;

			using (SqlDataReader drReader = (await scCommand.ExecuteReaderAsync()))
			{
				try
				{
					if ((await drReader.ReadAsync()))
					{
						dbRecord = new DbExoPurchaseOrder(drReader);
					}
				}
				finally
				{
					drReader.Close();
				}
			}

			return dbRecord;
		}

		/// <summary>
		/// Reads every row through the positional constructor and keeps them in reader order. It
		/// never returns null.
		/// </summary>
		protected static List<DbExoPurchaseOrder> LoadFromCommandList(SqlCommand scCommand)
		{
			List<DbExoPurchaseOrder> dbRecords = new List<DbExoPurchaseOrder>();

			using (SqlDataReader drReader = scCommand.ExecuteReader())
			{
				try
				{
					while (drReader.Read())
					{
						dbRecords.Add(new DbExoPurchaseOrder(drReader));
					}
				}
				finally
				{
					drReader.Close();
				}
			}

			return dbRecords;
		}

		/// <summary>
		/// Async form of LoadFromCommandList.
		/// </summary>
		protected static async Task<List<DbExoPurchaseOrder>> LoadFromCommandListAsync(SqlCommand scCommand)
		{
			List<DbExoPurchaseOrder> dbRecords = new List<DbExoPurchaseOrder>();

			using (SqlDataReader drReader = (await scCommand.ExecuteReaderAsync()))
			{
				try
				{
					while ((await drReader.ReadAsync()))
					{
						dbRecords.Add(new DbExoPurchaseOrder(drReader));
					}
				}
				finally
				{
					drReader.Close();
				}
			}

			return dbRecords;
		}

		protected static SqlParameter CreateParam(string strName, SqlDbType sdtType, object objValue)
		{
			return new SqlParameter(strName, sdtType) { Value = objValue };
		}

		protected static SqlCommand CreateCount(string[] astrWhere, SqlParameter[] aspParams, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string strSQL = "SELECT COUNT(*)\r\nFROM [CR_POHDR]";

			if ((astrWhere != null) && (astrWhere.Length > 0))
			{
				strSQL += "\r\nWHERE (" + string.Join(")\r\nAND (", astrWhere) + ")";
			}

			SqlCommand scCommand = new SqlCommand(strSQL, scConnection, stTransaction) { CommandTimeout = SQLTIMEOUT };

			if ((aspParams != null) && (aspParams.Length > 0))
			{
				// AddRange attaches the given SqlParameter objects themselves. A SqlParameter can
				// belong to only one collection at a time, so the same instances cannot be added
				// to another command while this one holds them.
				scCommand.Parameters.AddRange(aspParams);
			}

			return scCommand;
		}

		/// <summary>
		/// Passes -1 as the limit, which means no TOP clause.
		/// </summary>
		protected static SqlCommand CreateSelect(string[] astrWhere, SqlParameter[] aspParams, string[] astrSort, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			return CreateSelect(astrWhere, aspParams, astrSort, -1, scConnection, stTransaction);
		}

		protected static SqlCommand CreateSelect(string[] astrWhere, SqlParameter[] aspParams, string[] astrSort, int intLimit, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string strSQL;

			// Any negative limit omits TOP. Zero or more emits it, so 5 gives "SELECT TOP (5)
			// [SEQNO], ..." and 0 returns no rows.
			if (intLimit < 0)
			{
				strSQL = "SELECT ";
			}
			else
			{
				strSQL = "SELECT TOP (" + intLimit + ") ";
			}

			// This column order is the order in which the protected reader constructor reads by
			// position.
			strSQL += "[SEQNO], [POSTTIME], [TRANSDATE], [ACCNO], [TRANSTYPE], [INVNO], [REF1], [REF2], [NAME], [SUBTOTAL], [TAXTOTAL], [TAXINC], [DUEDATE], [DELIVADDR1], [DELIVADDR2], [DELIVADDR3], [DELIVADDR4], [DELIVADDR5], [DELIVADDR6], [BRANCHNO], [ORD_REF], [CUSTORDERNO], [X_VALTATIA_HDR_ID], [ORDERLINE_NO], [XX_Imported]\r\nFROM [CR_POHDR]";

			if ((astrWhere != null) && (astrWhere.Length > 0))
			{
				strSQL += "\r\nWHERE (" + string.Join(")\r\nAND (", astrWhere) + ")";
			}

			if ((astrSort != null) && (astrSort.Length > 0))
			{
				// Sort fragments are joined with commas exactly as given, for example
				// {"[TRANSDATE] DESC", "[SEQNO]"} gives "ORDER BY [TRANSDATE] DESC, [SEQNO]".
				strSQL += "\r\nORDER BY " + string.Join(", ", astrSort);
			}

			SqlCommand scCommand = new SqlCommand(strSQL, scConnection, stTransaction) { CommandTimeout = SQLTIMEOUT };

			if ((aspParams != null) && (aspParams.Length > 0))
			{
				scCommand.Parameters.AddRange(aspParams);
			}

			return scCommand;
		}

		private static SqlCommand CreateInsert(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			// The INSERT lists every column except SEQNO, which the database supplies. OUTPUT
			// INSERTED.[SEQNO] goes into the table variable and the final SELECT returns it for
			// Save's ExecuteScalar. OUTPUT INTO a table variable is also accepted on tables with
			// enabled triggers, where a bare OUTPUT clause that returns rows is rejected.
			string strSQL = "DECLARE @Output TABLE([SEQNO] INT);\r\nINSERT INTO [CR_POHDR] ([POSTTIME], [TRANSDATE], [ACCNO], [TRANSTYPE], [INVNO], [REF1], [REF2], [NAME], [SUBTOTAL], [TAXTOTAL], [TAXINC], [DUEDATE], [DELIVADDR1], [DELIVADDR2], [DELIVADDR3], [DELIVADDR4], [DELIVADDR5], [DELIVADDR6], [BRANCHNO], [ORD_REF], [CUSTORDERNO], [X_VALTATIA_HDR_ID], [ORDERLINE_NO], [XX_Imported])\r\nOUTPUT INSERTED.[SEQNO] INTO @Output\r\nVALUES (@POSTTIME, @TRANSDATE, @ACCNO, @TRANSTYPE, @INVNO, @REF1, @REF2, @NAME, @SUBTOTAL, @TAXTOTAL, @TAXINC, @DUEDATE, @DELIVADDR1, @DELIVADDR2, @DELIVADDR3, @DELIVADDR4, @DELIVADDR5, @DELIVADDR6, @BRANCHNO, @ORD_REF, @CUSTORDERNO, @X_VALTATIA_HDR_ID, @ORDERLINE_NO, @XX_Imported);\r\nSELECT * FROM @Output";

			return new SqlCommand(strSQL, scConnection, stTransaction)
			{
				CommandTimeout = SQLTIMEOUT,
				Parameters =
				{
					{ "@POSTTIME", SqlDbType.DateTime },
					{ "@TRANSDATE", SqlDbType.DateTime },
					{ "@ACCNO", SqlDbType.Int },
					{ "@TRANSTYPE", SqlDbType.Int },
					{ "@INVNO", SqlDbType.NVarChar },
					{ "@REF1", SqlDbType.NVarChar },
					{ "@REF2", SqlDbType.NVarChar },
					{ "@NAME", SqlDbType.NVarChar },
					{ "@SUBTOTAL", SqlDbType.Float },
					{ "@TAXTOTAL", SqlDbType.Float },
					{ "@TAXINC", SqlDbType.Char },
					{ "@DUEDATE", SqlDbType.DateTime },
					{ "@DELIVADDR1", SqlDbType.NVarChar },
					{ "@DELIVADDR2", SqlDbType.NVarChar },
					{ "@DELIVADDR3", SqlDbType.NVarChar },
					{ "@DELIVADDR4", SqlDbType.NVarChar },
					{ "@DELIVADDR5", SqlDbType.NVarChar },
					{ "@DELIVADDR6", SqlDbType.NVarChar },
					{ "@BRANCHNO", SqlDbType.Int },
					{ "@ORD_REF", SqlDbType.NVarChar },
					{ "@CUSTORDERNO", SqlDbType.NVarChar },
					{ "@X_VALTATIA_HDR_ID", SqlDbType.Int },
					{ "@ORDERLINE_NO", SqlDbType.Int },
					{ "@XX_Imported", SqlDbType.DateTime }
				}
			};
		}

		private static SqlCommand CreateUpdate(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			// Writes every non-key column, not only the ones that changed. A SEQNO that matches no
			// row updates nothing.
			string strSQL = "UPDATE [CR_POHDR]\r\nSET [POSTTIME] = @POSTTIME, [TRANSDATE] = @TRANSDATE, [ACCNO] = @ACCNO, [TRANSTYPE] = @TRANSTYPE, [INVNO] = @INVNO, [REF1] = @REF1, [REF2] = @REF2, [NAME] = @NAME, [SUBTOTAL] = @SUBTOTAL, [TAXTOTAL] = @TAXTOTAL, [TAXINC] = @TAXINC, [DUEDATE] = @DUEDATE, [DELIVADDR1] = @DELIVADDR1, [DELIVADDR2] = @DELIVADDR2, [DELIVADDR3] = @DELIVADDR3, [DELIVADDR4] = @DELIVADDR4, [DELIVADDR5] = @DELIVADDR5, [DELIVADDR6] = @DELIVADDR6, [BRANCHNO] = @BRANCHNO, [ORD_REF] = @ORD_REF, [CUSTORDERNO] = @CUSTORDERNO, [X_VALTATIA_HDR_ID] = @X_VALTATIA_HDR_ID, [ORDERLINE_NO] = @ORDERLINE_NO, [XX_Imported] = @XX_Imported\r\nWHERE ([SEQNO] = @SEQNO)";

			return new SqlCommand(strSQL, scConnection, stTransaction)
			{
				CommandTimeout = SQLTIMEOUT,
				Parameters =
				{
					{ "@SEQNO", SqlDbType.Int },
					{ "@POSTTIME", SqlDbType.DateTime },
					{ "@TRANSDATE", SqlDbType.DateTime },
					{ "@ACCNO", SqlDbType.Int },
					{ "@TRANSTYPE", SqlDbType.Int },
					{ "@INVNO", SqlDbType.NVarChar },
					{ "@REF1", SqlDbType.NVarChar },
					{ "@REF2", SqlDbType.NVarChar },
					{ "@NAME", SqlDbType.NVarChar },
					{ "@SUBTOTAL", SqlDbType.Float },
					{ "@TAXTOTAL", SqlDbType.Float },
					{ "@TAXINC", SqlDbType.Char },
					{ "@DUEDATE", SqlDbType.DateTime },
					{ "@DELIVADDR1", SqlDbType.NVarChar },
					{ "@DELIVADDR2", SqlDbType.NVarChar },
					{ "@DELIVADDR3", SqlDbType.NVarChar },
					{ "@DELIVADDR4", SqlDbType.NVarChar },
					{ "@DELIVADDR5", SqlDbType.NVarChar },
					{ "@DELIVADDR6", SqlDbType.NVarChar },
					{ "@BRANCHNO", SqlDbType.Int },
					{ "@ORD_REF", SqlDbType.NVarChar },
					{ "@CUSTORDERNO", SqlDbType.NVarChar },
					{ "@X_VALTATIA_HDR_ID", SqlDbType.Int },
					{ "@ORDERLINE_NO", SqlDbType.Int },
					{ "@XX_Imported", SqlDbType.DateTime }
				}
			};
		}

		private static SqlCommand CreateDelete(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			// Removes at most the rows carrying this one key. Its single parameter is filled by
			// SetParamsDelete.
			string strSQL = "DELETE FROM [CR_POHDR]\r\nWHERE [SEQNO] = @SEQNO";

			return new SqlCommand(strSQL, scConnection, stTransaction)
			{
				CommandTimeout = SQLTIMEOUT,
				Parameters =
				{
					{ "@SEQNO", SqlDbType.Int }
				}
			};
		}

		private static SqlCommand CreateBulkMerge(bool blnInsert, bool blnUpdate, bool blnDelete, string[] astrPartitionFields, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			// The ON clause joins on SEQNO and also counts two NULL keys as a match. An unsaved
			// record's key 0 matches only a table row whose SEQNO is 0; otherwise that record is
			// inserted. MERGE raises an error when one table row matches several source rows and
			// an update or delete applies, so a batch must not repeat a stored SEQNO.
			string strSQL = $"DECLARE @Output TABLE([SEQNO] INT, [__Action__] NVARCHAR(10), [__RecordIndex__] BIGINT);\r\nMERGE INTO [CR_POHDR] AS d\r\nUSING [#Source] AS s\r\nON (((d.[SEQNO] IS NOT NULL AND s.[SEQNO] IS NOT NULL AND d.[SEQNO] = s.[SEQNO]) OR (d.[SEQNO] IS NULL AND s.[SEQNO] IS NULL)))\r\n";

			if ((astrPartitionFields != null) && (astrPartitionFields.Length > 0))
			{
				// Partition fields, when given, add equality conditions between d and s to the
				// join. Their names pass through EscapeSqlName.
				strSQL += "AND (" + string.Join(") AND (", astrPartitionFields.Select(strField => "d." + EscapeSqlName(strField) + " = s." + EscapeSqlName(strField)).ToArray()) + ")\r\n";
			}

			// The branches are optional, but a MERGE needs at least one WHEN clause, so at least
			// one of the three flags must be true.
			if (blnInsert)
			{
				strSQL += "WHEN NOT MATCHED BY TARGET\r\n";
				strSQL += "    THEN INSERT ([POSTTIME], [TRANSDATE], [ACCNO], [TRANSTYPE], [INVNO], [REF1], [REF2], [NAME], [SUBTOTAL], [TAXTOTAL], [TAXINC], [DUEDATE], [DELIVADDR1], [DELIVADDR2], [DELIVADDR3], [DELIVADDR4], [DELIVADDR5], [DELIVADDR6], [BRANCHNO], [ORD_REF], [CUSTORDERNO], [X_VALTATIA_HDR_ID], [ORDERLINE_NO], [XX_Imported])\r\n";
				strSQL += "    VALUES (s.[POSTTIME], s.[TRANSDATE], s.[ACCNO], s.[TRANSTYPE], s.[INVNO], s.[REF1], s.[REF2], s.[NAME], s.[SUBTOTAL], s.[TAXTOTAL], s.[TAXINC], s.[DUEDATE], s.[DELIVADDR1], s.[DELIVADDR2], s.[DELIVADDR3], s.[DELIVADDR4], s.[DELIVADDR5], s.[DELIVADDR6], s.[BRANCHNO], s.[ORD_REF], s.[CUSTORDERNO], s.[X_VALTATIA_HDR_ID], s.[ORDERLINE_NO], s.[XX_Imported])\r\n";
			}

			if (blnDelete)
			{
				// With partition fields, deletion is limited to table rows whose fields equal
				// @field parameters. This method declares no parameters, so a caller passing
				// partition fields would have to add them to the command.
				if ((astrPartitionFields != null) && (astrPartitionFields.Length > 0))
				{
					strSQL += "WHEN NOT MATCHED BY SOURCE AND (" + string.Join(") AND (", astrPartitionFields.Select(strField => "d." + EscapeSqlName(strField) + " = @" + strField).ToArray()) + ")\r\n";
				}
				else
				{
					strSQL += "WHEN NOT MATCHED BY SOURCE\r\n";
				}

				strSQL += "    THEN DELETE\r\n";
			}

			if (blnUpdate)
			{
				// The flag column is unqualified. It exists only in #Source, so it resolves to the
				// source row.
				strSQL += "WHEN MATCHED AND " + EscapeSqlName(BULK_MERGE_MODIFIED_FLAG_FIELD) + " = 1\r\n";
				strSQL += "    THEN UPDATE SET d.[POSTTIME] = s.[POSTTIME], d.[TRANSDATE] = s.[TRANSDATE], d.[ACCNO] = s.[ACCNO], d.[TRANSTYPE] = s.[TRANSTYPE], d.[INVNO] = s.[INVNO], d.[REF1] = s.[REF1], d.[REF2] = s.[REF2], d.[NAME] = s.[NAME], d.[SUBTOTAL] = s.[SUBTOTAL], d.[TAXTOTAL] = s.[TAXTOTAL], d.[TAXINC] = s.[TAXINC], d.[DUEDATE] = s.[DUEDATE], d.[DELIVADDR1] = s.[DELIVADDR1], d.[DELIVADDR2] = s.[DELIVADDR2], d.[DELIVADDR3] = s.[DELIVADDR3], d.[DELIVADDR4] = s.[DELIVADDR4], d.[DELIVADDR5] = s.[DELIVADDR5], d.[DELIVADDR6] = s.[DELIVADDR6], d.[BRANCHNO] = s.[BRANCHNO], d.[ORD_REF] = s.[ORD_REF], d.[CUSTORDERNO] = s.[CUSTORDERNO], d.[X_VALTATIA_HDR_ID] = s.[X_VALTATIA_HDR_ID], d.[ORDERLINE_NO] = s.[ORDERLINE_NO], d.[XX_Imported] = s.[XX_Imported]\r\n";
			}

			// INSERTED.[SEQNO] holds the new key for inserts and the unchanged key for updates.
			// For deletes both it and s.[__RecordIndex__] are NULL. Routing the output through the
			// table variable lets ProcessMerge read it as an ordinary result set.
			strSQL += "OUTPUT INSERTED.[SEQNO], $action, s.[__RecordIndex__] INTO @Output;\r\n";
			strSQL += "SELECT * FROM @Output";

			return new SqlCommand(strSQL, scConnection, stTransaction)
			{
				CommandTimeout = SQLTIMEOUT
			};
		}

		private static SqlCommand CreateBulkDelete(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			// Uses the same key match as the MERGE. Table rows whose SEQNO is not in #Source are
			// untouched.
			string strSQL = $"DELETE d\r\nFROM [CR_POHDR] d\r\nINNER JOIN [#Source] s ON (((d.[SEQNO] IS NOT NULL AND s.[SEQNO] IS NOT NULL AND d.[SEQNO] = s.[SEQNO]) OR (d.[SEQNO] IS NULL AND s.[SEQNO] IS NULL)))";

			return new SqlCommand(strSQL, scConnection, stTransaction)
			{
				CommandTimeout = SQLTIMEOUT
			};
		}

		private static string EscapeSqlName(string strName)
		{
			// Bracket-quotes a name and doubles any closing bracket inside it, so "a]b" becomes
			// "[a]]b]".
			return "[" + strName.Replace("]", "]]") + "]";
		}

		/// <summary>
		/// Holds the counts that ProcessMerge collects from a bulk merge.
		/// </summary>
		public struct Changes
		{
			public int Total;
			public int Inserted;
			public int Updated;
			public int Deleted;

			public Changes(int intInserted, int intUpdated, int intDeleted)
			{
				// Total is computed once from the three counts, so (2, 1, 0) gives 3. The fields
				// are public and writable, so assigning one of them later does not change Total.
				this.Total = intInserted + intUpdated + intDeleted;
				this.Inserted = intInserted;
				this.Updated = intUpdated;
				this.Deleted = intDeleted;
			}
		}

		/// <summary>
		/// Column positions looked up once per reader by name, so the reader constructor can read
		/// result sets whose columns are reordered, prefixed or missing.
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
			/// Reader column names are lower-cased, but the prefix is prepended as given, so it
			/// must be lower case. Prefix "po_" matches column "PO_SEQNO", while "PO_" produces
			/// "PO_seqno", which matches nothing and yields -1. IndexOf returns the first match, so
			/// when a name appears twice the earliest column wins.
			/// </summary>
			public Ordinals(SqlDataReader drReader, string strFieldPrefix = null)
			{
				List<string> lstFields = new List<string>();
				int intIndex;

				// Fills the list in ordinal order, so each list index equals the reader ordinal
				// that IndexOf reports.
				for (intIndex = 0; intIndex <= drReader.FieldCount - 1; intIndex++)
				{
					lstFields.Add(drReader.GetName(intIndex).ToLower());
				}

				this.FieldSEQNO = lstFields.IndexOf((strFieldPrefix ?? string.Empty) + "seqno");
				this.FieldPOSTTIME = lstFields.IndexOf((strFieldPrefix ?? string.Empty) + "posttime");
				this.FieldTRANSDATE = lstFields.IndexOf((strFieldPrefix ?? string.Empty) + "transdate");
				this.FieldACCNO = lstFields.IndexOf((strFieldPrefix ?? string.Empty) + "accno");
				this.FieldTRANSTYPE = lstFields.IndexOf((strFieldPrefix ?? string.Empty) + "transtype");
				this.FieldINVNO = lstFields.IndexOf((strFieldPrefix ?? string.Empty) + "invno");
				this.FieldREF1 = lstFields.IndexOf((strFieldPrefix ?? string.Empty) + "ref1");
				this.FieldREF2 = lstFields.IndexOf((strFieldPrefix ?? string.Empty) + "ref2");
				this.FieldNAME = lstFields.IndexOf((strFieldPrefix ?? string.Empty) + "name");
				this.FieldSUBTOTAL = lstFields.IndexOf((strFieldPrefix ?? string.Empty) + "subtotal");
				this.FieldTAXTOTAL = lstFields.IndexOf((strFieldPrefix ?? string.Empty) + "taxtotal");
				this.FieldTAXINC = lstFields.IndexOf((strFieldPrefix ?? string.Empty) + "taxinc");
				this.FieldDUEDATE = lstFields.IndexOf((strFieldPrefix ?? string.Empty) + "duedate");
				this.FieldDELIVADDR1 = lstFields.IndexOf((strFieldPrefix ?? string.Empty) + "delivaddr1");
				this.FieldDELIVADDR2 = lstFields.IndexOf((strFieldPrefix ?? string.Empty) + "delivaddr2");
				this.FieldDELIVADDR3 = lstFields.IndexOf((strFieldPrefix ?? string.Empty) + "delivaddr3");
				this.FieldDELIVADDR4 = lstFields.IndexOf((strFieldPrefix ?? string.Empty) + "delivaddr4");
				this.FieldDELIVADDR5 = lstFields.IndexOf((strFieldPrefix ?? string.Empty) + "delivaddr5");
				this.FieldDELIVADDR6 = lstFields.IndexOf((strFieldPrefix ?? string.Empty) + "delivaddr6");
				this.FieldBRANCHNO = lstFields.IndexOf((strFieldPrefix ?? string.Empty) + "branchno");
				this.FieldORD_REF = lstFields.IndexOf((strFieldPrefix ?? string.Empty) + "ord_ref");
				this.FieldCUSTORDERNO = lstFields.IndexOf((strFieldPrefix ?? string.Empty) + "custorderno");
				this.FieldX_VALTATIA_HDR_ID = lstFields.IndexOf((strFieldPrefix ?? string.Empty) + "x_valtatia_hdr_id");
				this.FieldORDERLINE_NO = lstFields.IndexOf((strFieldPrefix ?? string.Empty) + "orderline_no");
				this.FieldXX_Imported = lstFields.IndexOf((strFieldPrefix ?? string.Empty) + "xx_imported");
			}
		}
	}
}
