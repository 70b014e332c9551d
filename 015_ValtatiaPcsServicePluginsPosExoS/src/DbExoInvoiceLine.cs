/*
 * Maps rows of the DR_INVLINES table to DbExoInvoiceLine objects and writes them back through
 * ADO.NET, with each operation offered in both a blocking form and an async form. Loading runs a
 * SELECT whose column order the positional reader constructor depends on. Property setters record
 * changes in a dirty flag, which Save then uses to choose between an INSERT, an UPDATE or nothing.
 * List operations bulk-copy rows into a session temp table named #Source, run one MERGE or joined
 * DELETE against it and then drop it. Merge output is read back to give inserted records their new
 * SEQNO and to tally a Changes result.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Threading.Tasks;
using System.ComponentModel;
using System.Linq;
using Microsoft.VisualBasic.CompilerServices;

namespace Valtatia.PcsServicePlugins.PosExoSaleExport
{
	/// <summary>
	/// A record's state comes from how it was built: the public constructor marks it new, so Save
	/// inserts it. The reader constructors leave it existing and clean, so Save does nothing until
	/// a setter marks it dirty.
	/// </summary>
	public class DbExoInvoiceLine : INotifyPropertyChanged
	{
		/// <summary>
		/// Applied as CommandTimeout, in seconds, to every SqlCommand built in this class;
		/// SqlBulkCopy uploads do not use it.
		/// </summary>
		public const int SQLTIMEOUT = 30000;
		/// <summary>
		/// Column name shared by the merge DataTable, the #Source temp table and the MERGE update
		/// condition, so all three must spell it the same way.
		/// </summary>
		protected const string BULK_MERGE_MODIFIED_FLAG_FIELD = "__MODIFIED__";
		
		/// <summary>
		/// Raised by each setter when the value really changes, and also when Save or a bulk merge
		/// writes a server-assigned SEQNO back through the SEQNO property.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Key used by the UPDATE, DELETE and MERGE joins; it stays 0 on a new record until an
		/// insert returns the generated value.
		/// </summary>
		private int m_intSEQNO;
		private int? m_intACCNO;
		private string m_strINVNO;
		private int? m_intHDR_SEQNO;
		private string m_strSTOCKCODE;
		private string m_strDESCRIPTION;
		private double? m_dblQUANTITY;
		private double? m_dblUNITPRICE;
		private double? m_dblUNITPRICE_INCTAX;
		private int? m_intBRANCHNO;
		private double? m_dblTAXRATE;
		private double? m_dblLINETOTAL_TAX;
		private double? m_dblLINETOTAL_INCTAX;
		private DateTime? m_dTRANSDATE;
		private int? m_intX_VALTATIA_HDR_ID;
		private int? m_intX_VALTATIA_LINE_ID;
		
		/// <summary>
		/// True only for objects made by the public constructor; it picks INSERT over UPDATE in
		/// Save, makes Delete a no-op and is cleared after a save or bulk merge succeeds.
		/// </summary>
		private bool m_blnIsNew;
		/// <summary>
		/// Set by every setter except SEQNO's, cleared after a successful save or merge, and sent
		/// to the server as the __MODIFIED__ column so the MERGE updates only changed rows.
		/// </summary>
		private bool m_blnIsDirty;
		
		/// <summary>
		/// Holds the same sixteen bracketed column names, in the same order, as the column list in
		/// CreateSelect and the positions read by the protected reader constructor.
		/// </summary>
		public static readonly string[] EscapedSelectFields =
		{
			"[SEQNO]",
			"[ACCNO]",
			"[INVNO]",
			"[HDR_SEQNO]",
			"[STOCKCODE]",
			"[DESCRIPTION]",
			"[QUANTITY]",
			"[UNITPRICE]",
			"[UNITPRICE_INCTAX]",
			"[BRANCHNO]",
			"[TAXRATE]",
			"[LINETOTAL_TAX]",
			"[LINETOTAL_INCTAX]",
			"[TRANSDATE]",
			"[X_VALTATIA_HDR_ID]",
			"[X_VALTATIA_LINE_ID]"
		};
		
		/// <summary>
		/// Resolves each column's position in a reader by name, so rows can be read from queries
		/// whose column order differs or that carry extra or missing columns.
		/// </summary>
		public sealed class Ordinals
		{
			/// <summary>
			/// -1 means the column was not found, and the Ordinals-based constructor skips any
			/// field whose ordinal stays at -1.
			/// </summary>
			public int FieldSEQNO = -1;
			public int FieldACCNO = -1;
			public int FieldINVNO = -1;
			public int FieldHDR_SEQNO = -1;
			public int FieldSTOCKCODE = -1;
			public int FieldDESCRIPTION = -1;
			public int FieldQUANTITY = -1;
			public int FieldUNITPRICE = -1;
			public int FieldUNITPRICE_INCTAX = -1;
			public int FieldBRANCHNO = -1;
			public int FieldTAXRATE = -1;
			public int FieldLINETOTAL_TAX = -1;
			public int FieldLINETOTAL_INCTAX = -1;
			public int FieldTRANSDATE = -1;
			public int FieldX_VALTATIA_HDR_ID = -1;
			public int FieldX_VALTATIA_LINE_ID = -1;
			
			/// <summary>
			/// Reader column names are lowercased, but the prefix is added as given, so only a
			/// lowercase prefix can match. Example: prefix "l_" with columns (ID, L_SEQNO) gives
			/// the list ["id", "l_seqno"], so FieldSEQNO = 1 and every other ordinal stays -1.
			/// </summary>
			public Ordinals(SqlDataReader drReader, string strFieldPrefix = null)
			{
				var oList = new List<string>();
				// Walks positions 0 to FieldCount - 1; a reader with no columns leaves the list
				// empty and every ordinal at -1.
				for (var i = 0; i <= drReader.FieldCount - 1; i += 1)
				{
					oList.Add(drReader.GetName(i).ToLower());
				}
				// A null prefix counts as no prefix; IndexOf returns the first matching position,
				// so a repeated column name resolves to its first occurrence.
				FieldSEQNO = oList.IndexOf((strFieldPrefix ?? string.Empty) + "seqno");
				FieldACCNO = oList.IndexOf((strFieldPrefix ?? string.Empty) + "accno");
				FieldINVNO = oList.IndexOf((strFieldPrefix ?? string.Empty) + "invno");
				FieldHDR_SEQNO = oList.IndexOf((strFieldPrefix ?? string.Empty) + "hdr_seqno");
				FieldSTOCKCODE = oList.IndexOf((strFieldPrefix ?? string.Empty) + "stockcode");
				FieldDESCRIPTION = oList.IndexOf((strFieldPrefix ?? string.Empty) + "description");
				FieldQUANTITY = oList.IndexOf((strFieldPrefix ?? string.Empty) + "quantity");
				FieldUNITPRICE = oList.IndexOf((strFieldPrefix ?? string.Empty) + "unitprice");
				FieldUNITPRICE_INCTAX = oList.IndexOf((strFieldPrefix ?? string.Empty) + "unitprice_inctax");
				FieldBRANCHNO = oList.IndexOf((strFieldPrefix ?? string.Empty) + "branchno");
				FieldTAXRATE = oList.IndexOf((strFieldPrefix ?? string.Empty) + "taxrate");
				FieldLINETOTAL_TAX = oList.IndexOf((strFieldPrefix ?? string.Empty) + "linetotal_tax");
				FieldLINETOTAL_INCTAX = oList.IndexOf((strFieldPrefix ?? string.Empty) + "linetotal_inctax");
				FieldTRANSDATE = oList.IndexOf((strFieldPrefix ?? string.Empty) + "transdate");
				FieldX_VALTATIA_HDR_ID = oList.IndexOf((strFieldPrefix ?? string.Empty) + "x_valtatia_hdr_id");
				FieldX_VALTATIA_LINE_ID = oList.IndexOf((strFieldPrefix ?? string.Empty) + "x_valtatia_line_id");
			}
		}
		
		/// <summary>
		/// Unlike the other setters this does not mark the record dirty, because the key is set by
		/// Save and ProcessMerge after a write rather than being an edit to persist.
		/// </summary>
		public int SEQNO
		{
			get
			{
				return m_intSEQNO;
			}
			set
			{
				if (!object.Equals(m_intSEQNO, value))
				{
					m_intSEQNO = value;
					RaisePropertyChanged(nameof(SEQNO));
				}
			}
		}
		
		/// <summary>
		/// Same pattern as the remaining setters. object.Equals compares the boxed nullable values,
		/// and null equals null. Assigning 5 when ACCNO already holds 5, or null when it holds
		/// null, therefore raises no event and leaves the dirty flag alone.
		/// </summary>
		public int? ACCNO
		{
			get
			{
				return m_intACCNO;
			}
			set
			{
				if (!object.Equals(m_intACCNO, value))
				{
					m_intACCNO = value;
					m_blnIsDirty = true;
					RaisePropertyChanged(nameof(ACCNO));
				}
			}
		}
		
		public string INVNO
		{
			get
			{
				return m_strINVNO;
			}
			set
			{
				if (!object.Equals(m_strINVNO, value))
				{
					m_strINVNO = value;
					m_blnIsDirty = true;
					RaisePropertyChanged(nameof(INVNO));
				}
			}
		}
		
		public int? HDR_SEQNO
		{
			get
			{
				return m_intHDR_SEQNO;
			}
			set
			{
				if (!object.Equals(m_intHDR_SEQNO, value))
				{
					m_intHDR_SEQNO = value;
					m_blnIsDirty = true;
					RaisePropertyChanged(nameof(HDR_SEQNO));
				}
			}
		}
		
		public string STOCKCODE
		{
			get
			{
				return m_strSTOCKCODE;
			}
			set
			{
				if (!object.Equals(m_strSTOCKCODE, value))
				{
					m_strSTOCKCODE = value;
					m_blnIsDirty = true;
					RaisePropertyChanged(nameof(STOCKCODE));
				}
			}
		}
		
		public string DESCRIPTION
		{
			get
			{
				return m_strDESCRIPTION;
			}
			set
			{
				if (!object.Equals(m_strDESCRIPTION, value))
				{
					m_strDESCRIPTION = value;
					m_blnIsDirty = true;
					RaisePropertyChanged(nameof(DESCRIPTION));
				}
			}
		}
		
		/// <summary>
		/// The double comparison is exact: a stored 0.30000000000000004 (from 0.1 + 0.2) assigned
		/// 0.3 counts as a change and marks the record dirty.
		/// </summary>
		public double? QUANTITY
		{
			get
			{
				return m_dblQUANTITY;
			}
			set
			{
				if (!object.Equals(m_dblQUANTITY, value))
				{
					m_dblQUANTITY = value;
					m_blnIsDirty = true;
					RaisePropertyChanged(nameof(QUANTITY));
				}
			}
		}
		
		public double? UNITPRICE
		{
			get
			{
				return m_dblUNITPRICE;
			}
			set
			{
				if (!object.Equals(m_dblUNITPRICE, value))
				{
					m_dblUNITPRICE = value;
					m_blnIsDirty = true;
					RaisePropertyChanged(nameof(UNITPRICE));
				}
			}
		}
		
		public double? UNITPRICE_INCTAX
		{
			get
			{
				return m_dblUNITPRICE_INCTAX;
			}
			set
			{
				if (!object.Equals(m_dblUNITPRICE_INCTAX, value))
				{
					m_dblUNITPRICE_INCTAX = value;
					m_blnIsDirty = true;
					RaisePropertyChanged(nameof(UNITPRICE_INCTAX));
				}
			}
		}
		
		public int? BRANCHNO
		{
			get
			{
				return m_intBRANCHNO;
			}
			set
			{
				if (!object.Equals(m_intBRANCHNO, value))
				{
					m_intBRANCHNO = value;
					m_blnIsDirty = true;
					RaisePropertyChanged(nameof(BRANCHNO));
				}
			}
		}
		
		public double? TAXRATE
		{
			get
			{
				return m_dblTAXRATE;
			}
			set
			{
				if (!object.Equals(m_dblTAXRATE, value))
				{
					m_dblTAXRATE = value;
					m_blnIsDirty = true;
					RaisePropertyChanged(nameof(TAXRATE));
				}
			}
		}
		
		public double? LINETOTAL_TAX
		{
			get
			{
				return m_dblLINETOTAL_TAX;
			}
			set
			{
				if (!object.Equals(m_dblLINETOTAL_TAX, value))
				{
					m_dblLINETOTAL_TAX = value;
					m_blnIsDirty = true;
					RaisePropertyChanged(nameof(LINETOTAL_TAX));
				}
			}
		}
		
		public double? LINETOTAL_INCTAX
		{
			get
			{
				return m_dblLINETOTAL_INCTAX;
			}
			set
			{
				if (!object.Equals(m_dblLINETOTAL_INCTAX, value))
				{
					m_dblLINETOTAL_INCTAX = value;
					m_blnIsDirty = true;
					RaisePropertyChanged(nameof(LINETOTAL_INCTAX));
				}
			}
		}
		
		/// <summary>
		/// DateTime equality compares ticks and ignores Kind, so assigning the same tick count with
		/// a different Kind is not treated as a change.
		/// </summary>
		public DateTime? TRANSDATE
		{
			get
			{
				return m_dTRANSDATE;
			}
			set
			{
				if (!object.Equals(m_dTRANSDATE, value))
				{
					m_dTRANSDATE = value;
					m_blnIsDirty = true;
					RaisePropertyChanged(nameof(TRANSDATE));
				}
			}
		}
		
		public int? X_VALTATIA_HDR_ID
		{
			get
			{
				return m_intX_VALTATIA_HDR_ID;
			}
			set
			{
				if (!object.Equals(m_intX_VALTATIA_HDR_ID, value))
				{
					m_intX_VALTATIA_HDR_ID = value;
					m_blnIsDirty = true;
					RaisePropertyChanged(nameof(X_VALTATIA_HDR_ID));
				}
			}
		}
		
		public int? X_VALTATIA_LINE_ID
		{
			get
			{
				return m_intX_VALTATIA_LINE_ID;
			}
			set
			{
				if (!object.Equals(m_intX_VALTATIA_LINE_ID, value))
				{
					m_intX_VALTATIA_LINE_ID = value;
					m_blnIsDirty = true;
					RaisePropertyChanged(nameof(X_VALTATIA_LINE_ID));
				}
			}
		}
		
		/// <summary>
		/// Marks the record new, so the first Save inserts it. SEQNO stays 0 and all other fields
		/// stay null until they are set.
		/// </summary>
		public DbExoInvoiceLine()
		{
			m_blnIsNew = true;
		}
		
		/// <summary>
		/// Reads columns 0 to 15 strictly by position in CreateSelect's column order, so any query
		/// passed to LoadFromCommand or LoadFromCommandList must select exactly that layout. Column
		/// 0 is converted without a NULL check.
		/// </summary>
		protected DbExoInvoiceLine(SqlDataReader drReader)
		{
			m_intSEQNO = Conversions.ToInteger(drReader[0]);
			m_intACCNO = drReader.IsDBNull(1) ? null : new int?(Conversions.ToInteger(drReader[1]));
			// DBNull is replaced by null before Conversions.ToString, so a NULL string column
			// leaves the field null.
			m_strINVNO = Conversions.ToString(drReader.IsDBNull(2) ? null : drReader[2]);
			m_intHDR_SEQNO = drReader.IsDBNull(3) ? null : new int?(Conversions.ToInteger(drReader[3]));
			m_strSTOCKCODE = Conversions.ToString(drReader.IsDBNull(4) ? null : drReader[4]);
			m_strDESCRIPTION = Conversions.ToString(drReader.IsDBNull(5) ? null : drReader[5]);
			m_dblQUANTITY = drReader.IsDBNull(6) ? null : new double?(Conversions.ToDouble(drReader[6]));
			m_dblUNITPRICE = drReader.IsDBNull(7) ? null : new double?(Conversions.ToDouble(drReader[7]));
			m_dblUNITPRICE_INCTAX = drReader.IsDBNull(8) ? null : new double?(Conversions.ToDouble(drReader[8]));
			m_intBRANCHNO = drReader.IsDBNull(9) ? null : new int?(Conversions.ToInteger(drReader[9]));
			m_dblTAXRATE = drReader.IsDBNull(10) ? null : new double?(Conversions.ToDouble(drReader[10]));
			m_dblLINETOTAL_TAX = drReader.IsDBNull(11) ? null : new double?(Conversions.ToDouble(drReader[11]));
			m_dblLINETOTAL_INCTAX = drReader.IsDBNull(12) ? null : new double?(Conversions.ToDouble(drReader[12]));
			m_dTRANSDATE = drReader.IsDBNull(13) ? null : new DateTime?(Conversions.ToDate(drReader[13]));
			m_intX_VALTATIA_HDR_ID = drReader.IsDBNull(14) ? null : new int?(Conversions.ToInteger(drReader[14]));
			m_intX_VALTATIA_LINE_ID = drReader.IsDBNull(15) ? null : new int?(Conversions.ToInteger(drReader[15]));
		}
		
		/// <summary>
		/// Reads only the columns the Ordinals found; any absent column keeps its default (0 for
		/// SEQNO, null for the rest). The record is treated as existing, so a later Save issues an
		/// UPDATE keyed by whatever SEQNO was read.
		/// </summary>
		public DbExoInvoiceLine(SqlDataReader drReader, Ordinals oOrdinals)
		{
			if (oOrdinals.FieldSEQNO > -1)
			{
				// SEQNO is read without an IsDBNull check, so a NULL key in a found column reaches
				// Conversions.ToInteger.
				m_intSEQNO = Conversions.ToInteger(drReader[oOrdinals.FieldSEQNO]);
			}
			if (oOrdinals.FieldACCNO > -1)
			{
				m_intACCNO = drReader.IsDBNull(oOrdinals.FieldACCNO) ? null : new int?(Conversions.ToInteger(drReader[oOrdinals.FieldACCNO]));
			}
			if (oOrdinals.FieldINVNO > -1)
			{
				m_strINVNO = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldINVNO) ? null : drReader[oOrdinals.FieldINVNO]);
			}
			if (oOrdinals.FieldHDR_SEQNO > -1)
			{
				m_intHDR_SEQNO = drReader.IsDBNull(oOrdinals.FieldHDR_SEQNO) ? null : new int?(Conversions.ToInteger(drReader[oOrdinals.FieldHDR_SEQNO]));
			}
			if (oOrdinals.FieldSTOCKCODE > -1)
			{
				m_strSTOCKCODE = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldSTOCKCODE) ? null : drReader[oOrdinals.FieldSTOCKCODE]);
			}
			if (oOrdinals.FieldDESCRIPTION > -1)
			{
				m_strDESCRIPTION = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldDESCRIPTION) ? null : drReader[oOrdinals.FieldDESCRIPTION]);
			}
			if (oOrdinals.FieldQUANTITY > -1)
			{
				m_dblQUANTITY = drReader.IsDBNull(oOrdinals.FieldQUANTITY) ? null : new double?(Conversions.ToDouble(drReader[oOrdinals.FieldQUANTITY]));
			}
			if (oOrdinals.FieldUNITPRICE > -1)
			{
				m_dblUNITPRICE = drReader.IsDBNull(oOrdinals.FieldUNITPRICE) ? null : new double?(Conversions.ToDouble(drReader[oOrdinals.FieldUNITPRICE]));
			}
			if (oOrdinals.FieldUNITPRICE_INCTAX > -1)
			{
				m_dblUNITPRICE_INCTAX = drReader.IsDBNull(oOrdinals.FieldUNITPRICE_INCTAX) ? null : new double?(Conversions.ToDouble(drReader[oOrdinals.FieldUNITPRICE_INCTAX]));
			}
			if (oOrdinals.FieldBRANCHNO > -1)
			{
				m_intBRANCHNO = drReader.IsDBNull(oOrdinals.FieldBRANCHNO) ? null : new int?(Conversions.ToInteger(drReader[oOrdinals.FieldBRANCHNO]));
			}
			if (oOrdinals.FieldTAXRATE > -1)
			{
				m_dblTAXRATE = drReader.IsDBNull(oOrdinals.FieldTAXRATE) ? null : new double?(Conversions.ToDouble(drReader[oOrdinals.FieldTAXRATE]));
			}
			if (oOrdinals.FieldLINETOTAL_TAX > -1)
			{
				m_dblLINETOTAL_TAX = drReader.IsDBNull(oOrdinals.FieldLINETOTAL_TAX) ? null : new double?(Conversions.ToDouble(drReader[oOrdinals.FieldLINETOTAL_TAX]));
			}
			if (oOrdinals.FieldLINETOTAL_INCTAX > -1)
			{
				m_dblLINETOTAL_INCTAX = drReader.IsDBNull(oOrdinals.FieldLINETOTAL_INCTAX) ? null : new double?(Conversions.ToDouble(drReader[oOrdinals.FieldLINETOTAL_INCTAX]));
			}
			if (oOrdinals.FieldTRANSDATE > -1)
			{
				m_dTRANSDATE = drReader.IsDBNull(oOrdinals.FieldTRANSDATE) ? null : new DateTime?(Conversions.ToDate(drReader[oOrdinals.FieldTRANSDATE]));
			}
			if (oOrdinals.FieldX_VALTATIA_HDR_ID > -1)
			{
				m_intX_VALTATIA_HDR_ID = drReader.IsDBNull(oOrdinals.FieldX_VALTATIA_HDR_ID) ? null : new int?(Conversions.ToInteger(drReader[oOrdinals.FieldX_VALTATIA_HDR_ID]));
			}
			if (oOrdinals.FieldX_VALTATIA_LINE_ID > -1)
			{
				m_intX_VALTATIA_LINE_ID = drReader.IsDBNull(oOrdinals.FieldX_VALTATIA_LINE_ID) ? null : new int?(Conversions.ToInteger(drReader[oOrdinals.FieldX_VALTATIA_LINE_ID]));
			}
		}
		
		/// <summary>
		/// Copies the delegate to a local first, so a handler removed between the null check and
		/// the call cannot leave a null reference to invoke.
		/// </summary>
		protected void RaisePropertyChanged(string strPropertyName)
		{
			var oHandler = PropertyChanged;
			if (oHandler != null)
			{
				oHandler(this, new PropertyChangedEventArgs(strPropertyName));
			}
		}
		
		/// <summary>
		/// Fills parameters by position, in the order CreateInsert adds them; SEQNO is left out
		/// because the server generates it. Null fields become DBNull.Value because a parameter
		/// whose Value is null is treated as not supplied.
		/// </summary>
		protected void SetParamsInsert(SqlCommand scCommand)
		{
			// Casting the nullable to object boxes the underlying int, so the parameter receives a
			// plain int when a value is present.
			scCommand.Parameters[0].Value = m_intACCNO == null ? DBNull.Value : (object)m_intACCNO;
			scCommand.Parameters[1].Value = m_strINVNO ?? (object)DBNull.Value;
			scCommand.Parameters[2].Value = m_intHDR_SEQNO == null ? DBNull.Value : (object)m_intHDR_SEQNO;
			scCommand.Parameters[3].Value = m_strSTOCKCODE ?? (object)DBNull.Value;
			scCommand.Parameters[4].Value = m_strDESCRIPTION ?? (object)DBNull.Value;
			scCommand.Parameters[5].Value = m_dblQUANTITY == null ? DBNull.Value : (object)m_dblQUANTITY;
			scCommand.Parameters[6].Value = m_dblUNITPRICE == null ? DBNull.Value : (object)m_dblUNITPRICE;
			scCommand.Parameters[7].Value = m_dblUNITPRICE_INCTAX == null ? DBNull.Value : (object)m_dblUNITPRICE_INCTAX;
			scCommand.Parameters[8].Value = m_intBRANCHNO == null ? DBNull.Value : (object)m_intBRANCHNO;
			scCommand.Parameters[9].Value = m_dblTAXRATE == null ? DBNull.Value : (object)m_dblTAXRATE;
			scCommand.Parameters[10].Value = m_dblLINETOTAL_TAX == null ? DBNull.Value : (object)m_dblLINETOTAL_TAX;
			scCommand.Parameters[11].Value = m_dblLINETOTAL_INCTAX == null ? DBNull.Value : (object)m_dblLINETOTAL_INCTAX;
			scCommand.Parameters[12].Value = m_dTRANSDATE == null ? DBNull.Value : (object)m_dTRANSDATE;
			scCommand.Parameters[13].Value = m_intX_VALTATIA_HDR_ID == null ? DBNull.Value : (object)m_intX_VALTATIA_HDR_ID;
			scCommand.Parameters[14].Value = m_intX_VALTATIA_LINE_ID == null ? DBNull.Value : (object)m_intX_VALTATIA_LINE_ID;
		}
		
		protected void SetParamsUpdate(SqlCommand scCommand)
		{
			scCommand.Parameters[0].Value = m_intSEQNO;
			scCommand.Parameters[1].Value = m_intACCNO == null ? DBNull.Value : (object)m_intACCNO;
			scCommand.Parameters[2].Value = m_strINVNO ?? (object)DBNull.Value;
			scCommand.Parameters[3].Value = m_intHDR_SEQNO == null ? DBNull.Value : (object)m_intHDR_SEQNO;
			scCommand.Parameters[4].Value = m_strSTOCKCODE ?? (object)DBNull.Value;
			scCommand.Parameters[5].Value = m_strDESCRIPTION ?? (object)DBNull.Value;
			scCommand.Parameters[6].Value = m_dblQUANTITY == null ? DBNull.Value : (object)m_dblQUANTITY;
			scCommand.Parameters[7].Value = m_dblUNITPRICE == null ? DBNull.Value : (object)m_dblUNITPRICE;
			scCommand.Parameters[8].Value = m_dblUNITPRICE_INCTAX == null ? DBNull.Value : (object)m_dblUNITPRICE_INCTAX;
			scCommand.Parameters[9].Value = m_intBRANCHNO == null ? DBNull.Value : (object)m_intBRANCHNO;
			scCommand.Parameters[10].Value = m_dblTAXRATE == null ? DBNull.Value : (object)m_dblTAXRATE;
			scCommand.Parameters[11].Value = m_dblLINETOTAL_TAX == null ? DBNull.Value : (object)m_dblLINETOTAL_TAX;
			scCommand.Parameters[12].Value = m_dblLINETOTAL_INCTAX == null ? DBNull.Value : (object)m_dblLINETOTAL_INCTAX;
			scCommand.Parameters[13].Value = m_dTRANSDATE == null ? DBNull.Value : (object)m_dTRANSDATE;
			scCommand.Parameters[14].Value = m_intX_VALTATIA_HDR_ID == null ? DBNull.Value : (object)m_intX_VALTATIA_HDR_ID;
			scCommand.Parameters[15].Value = m_intX_VALTATIA_LINE_ID == null ? DBNull.Value : (object)m_intX_VALTATIA_LINE_ID;
		}
		
		/// <summary>
		/// Only the key is needed, since CreateDelete matches on SEQNO alone.
		/// </summary>
		protected void SetParamsDelete(SqlCommand scCommand)
		{
			scCommand.Parameters[0].Value = m_intSEQNO;
		}
		
		/// <summary>
		/// Writes positions 0 to 16 in CreateBulkMergeTable's column order, with the dirty flag
		/// last as __MODIFIED__. That NOT NULL column therefore always receives a value.
		/// </summary>
		protected void SetRowMerge(DataRow drRow)
		{
			// For a new record this is 0, so the MERGE join pairs it with a target row only if one
			// has SEQNO 0; otherwise the row falls into the insert branch.
			drRow[0] = m_intSEQNO;
			drRow[1] = m_intACCNO == null ? DBNull.Value : (object)m_intACCNO;
			drRow[2] = m_strINVNO ?? (object)DBNull.Value;
			drRow[3] = m_intHDR_SEQNO == null ? DBNull.Value : (object)m_intHDR_SEQNO;
			drRow[4] = m_strSTOCKCODE ?? (object)DBNull.Value;
			drRow[5] = m_strDESCRIPTION ?? (object)DBNull.Value;
			drRow[6] = m_dblQUANTITY == null ? DBNull.Value : (object)m_dblQUANTITY;
			drRow[7] = m_dblUNITPRICE == null ? DBNull.Value : (object)m_dblUNITPRICE;
			drRow[8] = m_dblUNITPRICE_INCTAX == null ? DBNull.Value : (object)m_dblUNITPRICE_INCTAX;
			drRow[9] = m_intBRANCHNO == null ? DBNull.Value : (object)m_intBRANCHNO;
			drRow[10] = m_dblTAXRATE == null ? DBNull.Value : (object)m_dblTAXRATE;
			drRow[11] = m_dblLINETOTAL_TAX == null ? DBNull.Value : (object)m_dblLINETOTAL_TAX;
			drRow[12] = m_dblLINETOTAL_INCTAX == null ? DBNull.Value : (object)m_dblLINETOTAL_INCTAX;
			drRow[13] = m_dTRANSDATE == null ? DBNull.Value : (object)m_dTRANSDATE;
			drRow[14] = m_intX_VALTATIA_HDR_ID == null ? DBNull.Value : (object)m_intX_VALTATIA_HDR_ID;
			drRow[15] = m_intX_VALTATIA_LINE_ID == null ? DBNull.Value : (object)m_intX_VALTATIA_LINE_ID;
			// In a Sync, an unchanged record uploads false here, so its matched row is neither
			// updated nor deleted.
			drRow[16] = m_blnIsDirty;
		}
		
		/// <summary>
		/// Matches the single-column table from CreateBulkDeleteTable.
		/// </summary>
		protected void SetRowDelete(DataRow drRow)
		{
			drRow[0] = m_intSEQNO;
		}
		
		/// <summary>
		/// No WHERE fragments are passed, so this counts every row in DR_INVLINES; COUNT(*) always
		/// yields one row, so the scalar is never absent.
		/// </summary>
		public static int GetCount(SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			using (var scCommand = CreateCount(null, null, scConnection, stTransaction))
			{
				return Conversions.ToInteger(LoadFromScalar(scCommand));
			}
		}
		
		/// <summary>
		/// Async form of GetCount; the command is disposed only after the awaited scalar completes.
		/// </summary>
		public static async Task<int> GetCountAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			using (var scCommand = CreateCount(null, null, scConnection, stTransaction))
			{
				return Conversions.ToInteger(await LoadFromScalarAsync(scCommand));
			}
		}
		
		/// <summary>
		/// Unfiltered and unsorted, so SQL Server returns the rows in no guaranteed order.
		/// </summary>
		public static List<DbExoInvoiceLine> LoadAll(SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			using (var scCommand = CreateSelect(null, null, null, scConnection, stTransaction))
			{
				return LoadFromCommandList(scCommand);
			}
		}
		
		/// <summary>
		/// Async form of LoadAll with the same unordered result.
		/// </summary>
		public static async Task<List<DbExoInvoiceLine>> LoadAllAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			using (var scCommand = CreateSelect(null, null, null, scConnection, stTransaction))
			{
				return await LoadFromCommandListAsync(scCommand);
			}
		}
		
		/// <summary>
		/// The key is bound as an Int parameter rather than placed in the text. The method returns
		/// null when no row has that SEQNO.
		/// </summary>
		public static DbExoInvoiceLine LoadByID(int intSEQNO, SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			using (var scCommand = CreateSelect(new[] {"[SEQNO] = @SEQNO"}, new[] {CreateParam("@SEQNO", SqlDbType.Int, intSEQNO)}, null, scConnection, stTransaction))
			{
				return LoadFromCommand(scCommand);
			}
		}
		
		/// <summary>
		/// Async form of LoadByID, also returning null when nothing matches.
		/// </summary>
		public static async Task<DbExoInvoiceLine> LoadByIDAsync(int intSEQNO, SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			using (var scCommand = CreateSelect(new[] {"[SEQNO] = @SEQNO"}, new[] {CreateParam("@SEQNO", SqlDbType.Int, intSEQNO)}, null, scConnection, stTransaction))
			{
				return await LoadFromCommandAsync(scCommand);
			}
		}
		
		/// <summary>
		/// A new record is inserted, an existing dirty record is updated, and an existing clean
		/// record causes no database call. Both write paths clear the flags only after the command
		/// has run without throwing.
		/// </summary>
		public void Save(SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			if (m_blnIsNew)
			{
				using (var scCommand = CreateInsert(scConnection, stTransaction))
				{
					SetParamsInsert(scCommand);
					// ExecuteScalar returns the first column of the first row of SELECT * FROM
					// @Output, which is the generated key. It is assigned through the property so
					// listeners see it.
					SEQNO = Conversions.ToInteger(scCommand.ExecuteScalar());
					m_blnIsNew = false;
					m_blnIsDirty = false;
				}
			}
			else if (m_blnIsDirty)
			{
				// The UPDATE writes every column, not only the changed ones, keyed by the current
				// SEQNO. An unmatched key updates no rows and throws nothing.
				using (var scCommand = CreateUpdate(scConnection, stTransaction))
				{
					SetParamsUpdate(scCommand);
					scCommand.ExecuteNonQuery();
					m_blnIsNew = false;
					m_blnIsDirty = false;
				}
			}
		}
		
		/// <summary>
		/// Same decisions as Save, using the async command methods.
		/// </summary>
		public async Task SaveAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			if (m_blnIsNew)
			{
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
		/// A new record has no row yet, so nothing is sent. After a delete the object's new and
		/// dirty flags are left as they were.
		/// </summary>
		public void Delete(SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			if (!m_blnIsNew)
			{
				using (var scCommand = CreateDelete(scConnection, stTransaction))
				{
					SetParamsDelete(scCommand);
					scCommand.ExecuteNonQuery();
				}
			}
		}
		
		/// <summary>
		/// Async form of Delete with the same skip for new records.
		/// </summary>
		public async Task DeleteAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			if (!m_blnIsNew)
			{
				using (var scCommand = CreateDelete(scConnection, stTransaction))
				{
					SetParamsDelete(scCommand);
					await scCommand.ExecuteNonQueryAsync();
				}
			}
		}
		
		/// <summary>
		/// Only new or dirty records are uploaded, and the merge runs with deletion off, so rows
		/// absent from the list are untouched. ToArray keeps list order, which ProcessMerge relies
		/// on to map output rows back to records. An empty list yields a Changes of zeros.
		/// </summary>
		public static Changes Save(List<DbExoInvoiceLine> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			var lstChanged = new LinkedList<DbExoInvoiceLine>();
			foreach (DbExoInvoiceLine oRecord in lstRecords)
			{
				if (oRecord.m_blnIsNew || oRecord.m_blnIsDirty)
				{
					lstChanged.AddLast(oRecord);
				}
			}
			return BulkMerge(lstChanged.ToArray(), true, true, false, scConnection, stTransaction);
		}
		
		/// <summary>
		/// Same filtering as Save(list), but it returns the merge task directly instead of awaiting
		/// it here.
		/// </summary>
		public static Task<Changes> SaveAsync(List<DbExoInvoiceLine> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			var lstChanged = new LinkedList<DbExoInvoiceLine>();
			foreach (DbExoInvoiceLine oRecord in lstRecords)
			{
				if (oRecord.m_blnIsNew || oRecord.m_blnIsDirty)
				{
					lstChanged.AddLast(oRecord);
				}
			}
			return BulkMergeAsync(lstChanged.ToArray(), true, true, false, scConnection, stTransaction);
		}
		
		/// <summary>
		/// Uploads every record with deletion on and no partition fields. Any DR_INVLINES row whose
		/// SEQNO is not in the list is deleted, so an empty list deletes the whole table. Unchanged
		/// records are sent with __MODIFIED__ = 0, which keeps their rows without updating them.
		/// </summary>
		public static Changes Sync(List<DbExoInvoiceLine> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			return BulkMerge(lstRecords.ToArray(), true, true, true, scConnection, stTransaction);
		}
		
		/// <summary>
		/// Async form of Sync with the same whole-table delete rule.
		/// </summary>
		public static Task<Changes> SyncAsync(List<DbExoInvoiceLine> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			return BulkMergeAsync(lstRecords.ToArray(), true, true, true, scConnection, stTransaction);
		}
		
		/// <summary>
		/// Every record in the list, new or not, contributes its SEQNO; the result is the number of
		/// rows the joined DELETE removed, and the objects' flags are not changed.
		/// </summary>
		public static int Delete(List<DbExoInvoiceLine> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			return BulkDelete(lstRecords.ToArray(), scConnection, stTransaction);
		}
		
		/// <summary>
		/// Async form of the list Delete, returning the affected row count.
		/// </summary>
		public static Task<int> DeleteAsync(List<DbExoInvoiceLine> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			return BulkDeleteAsync(lstRecords.ToArray(), scConnection, stTransaction);
		}
		
		/// <summary>
		/// Creates #Source before the try, so if creation fails there is nothing to drop. Once it
		/// exists, it is dropped in the finally whether the upload or merge succeeds or throws.
		/// Records are marked saved and clean only when the whole sequence completes.
		/// </summary>
		private static Changes BulkMerge(DbExoInvoiceLine[] atRecords, bool blnInsert, bool blnUpdate, bool blnDelete, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			CreateMergeSourceTempTable(scConnection, stTransaction);
			Changes oResult;
			try
			{
				UploadMergeRecordsToTemp(atRecords, scConnection, stTransaction);
				using (var scMerge = CreateBulkMerge(blnInsert, blnUpdate, blnDelete, null, scConnection, stTransaction))
				{
					oResult = ProcessMerge(atRecords, scMerge, scConnection, stTransaction);
				}
			}
			finally
			{
				DropSourceTempTable(scConnection, stTransaction);
			}
			// Every uploaded record is reset, including unchanged ones in a Sync, and they all
			// count as existing from now on.
			foreach (var oRecord in atRecords)
			{
				oRecord.m_blnIsNew = false;
				oRecord.m_blnIsDirty = false;
			}
			return oResult;
		}
		
		/// <summary>
		/// Mirrors BulkMerge with awaited creation, upload and merge; the drop in the finally runs
		/// the blocking DropSourceTempTable.
		/// </summary>
		private static async Task<Changes> BulkMergeAsync(DbExoInvoiceLine[] atRecords, bool blnInsert, bool blnUpdate, bool blnDelete, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			await CreateMergeSourceTempTableAsync(scConnection, stTransaction);
			Changes oResult;
			try
			{
				await UploadMergeRecordsToTempAsync(atRecords, scConnection, stTransaction);
				using (var scMerge = CreateBulkMerge(blnInsert, blnUpdate, blnDelete, null, scConnection, stTransaction))
				{
					oResult = await ProcessMergeAsync(atRecords, scMerge, scConnection, stTransaction);
				}
			}
			finally
			{
				DropSourceTempTable(scConnection, stTransaction);
			}
			foreach (var oRecord in atRecords)
			{
				oRecord.m_blnIsNew = false;
				oRecord.m_blnIsDirty = false;
			}
			return oResult;
		}
		
		/// <summary>
		/// Follows the same sequence as BulkMerge with a one-column #Source. Only SEQNO values are
		/// uploaded, then a joined DELETE removes the matching rows, and #Source is dropped in the
		/// finally.
		/// </summary>
		private static int BulkDelete(DbExoInvoiceLine[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			CreateDeleteSourceTempTable(scConnection, stTransaction);
			try
			{
				using (var dtRecords = CreateBulkDeleteTable())
				{
					foreach (var oRecord in atRecords)
					{
						var drRow = dtRecords.NewRow();
						oRecord.SetRowDelete(drRow);
						dtRecords.Rows.Add(drRow);
					}
					using (var scBulk = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction))
					{
						// Columns are mapped by name, so the DataTable's column order does not
						// need to match #Source, but every DataTable column must exist there.
						scBulk.DestinationTableName = "#Source";
						foreach (DataColumn oColumn in dtRecords.Columns)
						{
							scBulk.ColumnMappings.Add(new SqlBulkCopyColumnMapping(oColumn.ColumnName, oColumn.ColumnName));
						}
						scBulk.WriteToServer(dtRecords);
					}
				}
				using (var scDelete = CreateBulkDelete(scConnection, stTransaction))
				{
					// ExecuteNonQuery returns the rows removed by the join; SEQNO values with no
					// matching row add nothing.
					return scDelete.ExecuteNonQuery();
				}
			}
			finally
			{
				DropSourceTempTable(scConnection, stTransaction);
			}
		}
		
		/// <summary>
		/// Async form of BulkDelete; the row count comes from the awaited ExecuteNonQueryAsync.
		/// </summary>
		private static async Task<int> BulkDeleteAsync(DbExoInvoiceLine[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			await CreateDeleteSourceTempTableAsync(scConnection, stTransaction);
			try
			{
				using (var dtRecords = CreateBulkDeleteTable())
				{
					foreach (var oRecord in atRecords)
					{
						var drRow = dtRecords.NewRow();
						oRecord.SetRowDelete(drRow);
						dtRecords.Rows.Add(drRow);
					}
					using (var scBulk = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction))
					{
						scBulk.DestinationTableName = "#Source";
						foreach (DataColumn oColumn in dtRecords.Columns)
						{
							scBulk.ColumnMappings.Add(new SqlBulkCopyColumnMapping(oColumn.ColumnName, oColumn.ColumnName));
						}
						scBulk.WriteToServer(dtRecords);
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
		/// Each output row holds the target SEQNO, the MERGE $action and the source row's
		/// __RecordIndex__. Example: a row (105, 'INSERT', 2) sets atRecords[2].SEQNO to 105 and
		/// adds one to the inserted count.
		/// </summary>
		private static Changes ProcessMerge(DbExoInvoiceLine[] atRecords, SqlCommand scMerge, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			int intInserted = 0;
			int intUpdated = 0;
			int intDeleted = 0;
			using (var drReader = scMerge.ExecuteReader())
			{
				try
				{
					while (drReader.Read())
					{
						// Deleted target rows have no source row, so their record index is NULL
						// and no record is touched. Updated rows write back the SEQNO they already
						// had.
						if (!drReader.IsDBNull(2))
						{
							atRecords[Conversions.ToInteger(drReader[2])].SEQNO = Conversions.ToInteger(drReader[0]);
						}
						// $action yields upper-case text, which is lowercased before matching; any
						// other value is not counted.
						switch (Conversions.ToString(drReader[1]).ToLower())
						{
							case "insert":
								intInserted += 1;
								break;
							case "update":
								intUpdated += 1;
								break;
							case "delete":
								intDeleted += 1;
								break;
						}
					}
				}
				finally
				{
					// The reader is closed even when conversion or an out-of-range record index
					// throws mid-loop.
					drReader.Close();
				}
			}
			return new Changes(intInserted, intUpdated, intDeleted);
		}
		
		/// <summary>
		/// Same output handling as ProcessMerge, with rows read asynchronously.
		/// </summary>
		private static async Task<Changes> ProcessMergeAsync(DbExoInvoiceLine[] atRecords, SqlCommand scMerge, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			int intInserted = 0;
			int intUpdated = 0;
			int intDeleted = 0;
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
								intInserted += 1;
								break;
							case "update":
								intUpdated += 1;
								break;
							case "delete":
								intDeleted += 1;
								break;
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
		/// Adds one row per record in array order. __RecordIndex__ is not a DataTable column, so
		/// the bulk copy leaves it unmapped and the server numbers the rows 0, 1, 2 and so on.
		/// ProcessMerge relies on these numbers matching the array positions.
		/// </summary>
		private static void UploadMergeRecordsToTemp(DbExoInvoiceLine[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			using (var dtRecords = CreateBulkMergeTable())
			{
				foreach (var oRecord in atRecords)
				{
					var drRow = dtRecords.NewRow();
					oRecord.SetRowMerge(drRow);
					dtRecords.Rows.Add(drRow);
				}
				using (var scBulk = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction))
				{
					scBulk.DestinationTableName = "#Source";
					foreach (DataColumn oColumn in dtRecords.Columns)
					{
						scBulk.ColumnMappings.Add(new SqlBulkCopyColumnMapping(oColumn.ColumnName, oColumn.ColumnName));
					}
					scBulk.WriteToServer(dtRecords);
				}
			}
		}
		
		/// <summary>
		/// Builds the rows exactly as UploadMergeRecordsToTemp does, then sends them with
		/// WriteToServerAsync.
		/// </summary>
		private static async Task UploadMergeRecordsToTempAsync(DbExoInvoiceLine[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			using (var dtRecords = CreateBulkMergeTable())
			{
				foreach (var oRecord in atRecords)
				{
					var drRow = dtRecords.NewRow();
					oRecord.SetRowMerge(drRow);
					dtRecords.Rows.Add(drRow);
				}
				using (var scBulk = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction))
				{
					scBulk.DestinationTableName = "#Source";
					foreach (DataColumn oColumn in dtRecords.Columns)
					{
						scBulk.ColumnMappings.Add(new SqlBulkCopyColumnMapping(oColumn.ColumnName, oColumn.ColumnName));
					}
					await scBulk.WriteToServerAsync(dtRecords);
				}
			}
		}
		
		/// <summary>
		/// IDENTITY(0, 1) starts at 0 to line up with zero-based array positions. The # prefix
		/// makes the table local to this connection's session, and creation fails if a #Source
		/// already exists there, so merge and bulk-delete calls must not overlap on one connection.
		/// </summary>
		protected static void CreateMergeSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string strSql = $"CREATE TABLE [#Source] ([SEQNO] INT, [ACCNO] INT, [INVNO] VARCHAR(MAX), [HDR_SEQNO] INT, [STOCKCODE] VARCHAR(MAX), [DESCRIPTION] VARCHAR(MAX), [QUANTITY] FLOAT, [UNITPRICE] FLOAT, [UNITPRICE_INCTAX] FLOAT, [BRANCHNO] INT, [TAXRATE] FLOAT, [LINETOTAL_TAX] FLOAT, [LINETOTAL_INCTAX] FLOAT, [TRANSDATE] DATETIME, [X_VALTATIA_HDR_ID] INT, [X_VALTATIA_LINE_ID] INT, [__RecordIndex__] BIGINT IDENTITY(0, 1), [__MODIFIED__] BIT NOT NULL)";
			using (var scCommand = new SqlCommand(strSql, scConnection, stTransaction) {CommandTimeout = SQLTIMEOUT})
			{
				scCommand.ExecuteNonQuery();
			}
		}
		
		/// <summary>
		/// Async form of CreateMergeSourceTempTable with the identical table definition.
		/// </summary>
		protected static async Task CreateMergeSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string strSql = $"CREATE TABLE [#Source] ([SEQNO] INT, [ACCNO] INT, [INVNO] VARCHAR(MAX), [HDR_SEQNO] INT, [STOCKCODE] VARCHAR(MAX), [DESCRIPTION] VARCHAR(MAX), [QUANTITY] FLOAT, [UNITPRICE] FLOAT, [UNITPRICE_INCTAX] FLOAT, [BRANCHNO] INT, [TAXRATE] FLOAT, [LINETOTAL_TAX] FLOAT, [LINETOTAL_INCTAX] FLOAT, [TRANSDATE] DATETIME, [X_VALTATIA_HDR_ID] INT, [X_VALTATIA_LINE_ID] INT, [__RecordIndex__] BIGINT IDENTITY(0, 1), [__MODIFIED__] BIT NOT NULL)";
			using (var scCommand = new SqlCommand(strSql, scConnection, stTransaction) {CommandTimeout = SQLTIMEOUT})
			{
				await scCommand.ExecuteNonQueryAsync();
			}
		}
		
		/// <summary>
		/// Holds only the key column, which is all CreateBulkDelete joins on.
		/// </summary>
		protected static void CreateDeleteSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string strSql = $"CREATE TABLE [#Source] ([SEQNO] INT)";
			using (var scCommand = new SqlCommand(strSql, scConnection, stTransaction) {CommandTimeout = SQLTIMEOUT})
			{
				scCommand.ExecuteNonQuery();
			}
		}
		
		protected static async Task CreateDeleteSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string strSql = $"CREATE TABLE [#Source] ([SEQNO] INT)";
			using (var scCommand = new SqlCommand(strSql, scConnection, stTransaction) {CommandTimeout = SQLTIMEOUT})
			{
				await scCommand.ExecuteNonQueryAsync();
			}
		}
		
		/// <summary>
		/// Removes the #Source table created by either create method, so the same name can be
		/// reused by the next bulk call on this connection.
		/// </summary>
		protected static void DropSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string strSql = $"DROP TABLE [#Source]";
			using (var scCommand = new SqlCommand(strSql, scConnection, stTransaction) {CommandTimeout = SQLTIMEOUT})
			{
				scCommand.ExecuteNonQuery();
			}
		}
		
		protected static async Task DropSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string strSql = $"DROP TABLE [#Source]";
			using (var scCommand = new SqlCommand(strSql, scConnection, stTransaction) {CommandTimeout = SQLTIMEOUT})
			{
				await scCommand.ExecuteNonQueryAsync();
			}
		}
		
		/// <summary>
		/// Column names must match #Source exactly because the bulk copy maps by name; the
		/// DataTable's own name is not used by the copy.
		/// </summary>
		private static DataTable CreateBulkMergeTable()
		{
			var dtRecords = new DataTable("DR_INVLINES")
			{
				Columns =
				{
					{"SEQNO", typeof(int)},
					{"ACCNO", typeof(int)},
					{"INVNO", typeof(string)},
					{"HDR_SEQNO", typeof(int)},
					{"STOCKCODE", typeof(string)},
					{"DESCRIPTION", typeof(string)},
					{"QUANTITY", typeof(double)},
					{"UNITPRICE", typeof(double)},
					{"UNITPRICE_INCTAX", typeof(double)},
					{"BRANCHNO", typeof(int)},
					{"TAXRATE", typeof(double)},
					{"LINETOTAL_TAX", typeof(double)},
					{"LINETOTAL_INCTAX", typeof(double)},
					{"TRANSDATE", typeof(DateTime)},
					{"X_VALTATIA_HDR_ID", typeof(int)},
					{"X_VALTATIA_LINE_ID", typeof(int)},
					{BULK_MERGE_MODIFIED_FLAG_FIELD, typeof(bool)}
				}
			};
			return dtRecords;
		}
		
		/// <summary>
		/// Single SEQNO column, matching CreateDeleteSourceTempTable and SetRowDelete.
		/// </summary>
		private static DataTable CreateBulkDeleteTable()
		{
			var dtRecords = new DataTable("DR_INVLINES")
			{
				Columns = { { "SEQNO", typeof(int) } }
			};
			return dtRecords;
		}
		
		/// <summary>
		/// ExecuteScalar yields the first column of the first row, or null when the query returns
		/// no rows.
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
		/// Reads only the first row with the positional constructor. Extra rows are ignored, and
		/// null is returned when there are none.
		/// </summary>
		protected static DbExoInvoiceLine LoadFromCommand(SqlCommand scCommand)
		{
			DbExoInvoiceLine oRecord = null;
			using (var drReader = scCommand.ExecuteReader())
			{
				try
				{
					if (drReader.Read())
					{
						oRecord = new DbExoInvoiceLine(drReader);
					}
				}
				finally
				{
					drReader.Close();
				}
			}
			return oRecord;
		}
		
		/// <summary>
		/// Async form of LoadFromCommand, also returning null when the query yields no rows.
		/// </summary>
		protected static async Task<DbExoInvoiceLine> LoadFromCommandAsync(SqlCommand scCommand)
		{
			DbExoInvoiceLine oRecord = null;
			using (var drReader = await scCommand.ExecuteReaderAsync())
			{
				try
				{
					if (await drReader.ReadAsync())
					{
						oRecord = new DbExoInvoiceLine(drReader);
					}
				}
				finally
				{
					drReader.Close();
				}
			}
			return oRecord;
		}
		
		/// <summary>
		/// Builds one record per row with the positional constructor; a query with no rows returns
		/// an empty list, not null.
		/// </summary>
		protected static List<DbExoInvoiceLine> LoadFromCommandList(SqlCommand scCommand)
		{
			var lstRecords = new List<DbExoInvoiceLine>();
			using (var drReader = scCommand.ExecuteReader())
			{
				try
				{
					while (drReader.Read())
					{
						lstRecords.Add(new DbExoInvoiceLine(drReader));
					}
				}
				finally
				{
					drReader.Close();
				}
			}
			return lstRecords;
		}
		
		/// <summary>
		/// Async form of LoadFromCommandList with the same empty-list result.
		/// </summary>
		protected static async Task<List<DbExoInvoiceLine>> LoadFromCommandListAsync(SqlCommand scCommand)
		{
			var lstRecords = new List<DbExoInvoiceLine>();
			using (var drReader = await scCommand.ExecuteReaderAsync())
			{
				try
				{
					while (await drReader.ReadAsync())
					{
						lstRecords.Add(new DbExoInvoiceLine(drReader));
					}
				}
				finally
				{
					drReader.Close();
				}
			}
			return lstRecords;
		}
		
		protected static SqlParameter CreateParam(string strName, SqlDbType sdtType, object objValue)
		{
			return new SqlParameter(strName, sdtType) { Value = objValue };
		}
		
		protected static SqlCommand CreateCount(string[] astrWhere, SqlParameter[] aspParams, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string strSQL = "SELECT COUNT(*)\r\nFROM [DR_INVLINES]";
			if (astrWhere != null && astrWhere.Length > 0)
			{
				strSQL += "\r\nWHERE (" + string.Join(")\r\nAND (", astrWhere) + ")";
			}
			var scCommand = new SqlCommand(strSQL, scConnection, stTransaction) {CommandTimeout = SQLTIMEOUT};
			if (aspParams != null && aspParams.Length > 0)
			{
				scCommand.Parameters.AddRange(aspParams);
			}
			return scCommand;
		}
		
		/// <summary>
		/// Passes a limit of -1, which means no TOP clause.
		/// </summary>
		protected static SqlCommand CreateSelect(string[] astrWhere, SqlParameter[] aspParams, string[] astrSort, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			return CreateSelect(astrWhere, aspParams, astrSort, -1, scConnection, stTransaction);
		}
		
		/// <summary>
		/// A negative limit selects all rows; a limit of 10 gives SELECT TOP (10). A limit of 0
		/// still emits TOP (0), which returns no rows.
		/// </summary>
		protected static SqlCommand CreateSelect(string[] astrWhere, SqlParameter[] aspParams, string[] astrSort, int intLimit, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string strSQL;
			if (intLimit < 0)
			{
				strSQL = "SELECT ";
			}
			else
			{
				strSQL = $"SELECT TOP ({intLimit}) ";
			}
			// This column order is what the positional reader constructor expects.
			strSQL += "[SEQNO], [ACCNO], [INVNO], [HDR_SEQNO], [STOCKCODE], [DESCRIPTION], [QUANTITY], [UNITPRICE], [UNITPRICE_INCTAX], [BRANCHNO], [TAXRATE], [LINETOTAL_TAX], [LINETOTAL_INCTAX], [TRANSDATE], [X_VALTATIA_HDR_ID], [X_VALTATIA_LINE_ID]\r\nFROM [DR_INVLINES]";
			if (astrWhere != null && astrWhere.Length > 0)
			{
				strSQL += "\r\nWHERE (" + string.Join(")\r\nAND (", astrWhere) + ")";
			}
			if (astrSort != null && astrSort.Length > 0)
			{
				// Sort fragments are joined with commas as given; example: ["[SEQNO] DESC"] adds
				// ORDER BY [SEQNO] DESC.
				strSQL += "\r\nORDER BY " + string.Join(", ", astrSort);
			}
			var scCommand = new SqlCommand(strSQL, scConnection, stTransaction) {CommandTimeout = SQLTIMEOUT};
			if (aspParams != null && aspParams.Length > 0)
			{
				scCommand.Parameters.AddRange(aspParams);
			}
			return scCommand;
		}
		
		/// <summary>
		/// Parameters are added in the order SetParamsInsert fills them. The generated key is
		/// captured with OUTPUT INTO a table variable, and the final SELECT returns it as the
		/// command's single result.
		/// </summary>
		private static SqlCommand CreateInsert(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string strSQL = "DECLARE @Output TABLE([SEQNO] INT);\r\nINSERT INTO [DR_INVLINES] ([ACCNO], [INVNO], [HDR_SEQNO], [STOCKCODE], [DESCRIPTION], [QUANTITY], [UNITPRICE], [UNITPRICE_INCTAX], [BRANCHNO], [TAXRATE], [LINETOTAL_TAX], [LINETOTAL_INCTAX], [TRANSDATE], [X_VALTATIA_HDR_ID], [X_VALTATIA_LINE_ID])\r\nOUTPUT INSERTED.[SEQNO] INTO @Output\r\nVALUES (@ACCNO, @INVNO, @HDR_SEQNO, @STOCKCODE, @DESCRIPTION, @QUANTITY, @UNITPRICE, @UNITPRICE_INCTAX, @BRANCHNO, @TAXRATE, @LINETOTAL_TAX, @LINETOTAL_INCTAX, @TRANSDATE, @X_VALTATIA_HDR_ID, @X_VALTATIA_LINE_ID);\r\nSELECT * FROM @Output";
			return new SqlCommand(strSQL, scConnection, stTransaction) {CommandTimeout = SQLTIMEOUT, Parameters = {{"@ACCNO", SqlDbType.Int}, {"@INVNO", SqlDbType.NVarChar}, {"@HDR_SEQNO", SqlDbType.Int}, {"@STOCKCODE", SqlDbType.NVarChar}, {"@DESCRIPTION", SqlDbType.NVarChar}, {"@QUANTITY", SqlDbType.Float}, {"@UNITPRICE", SqlDbType.Float}, {"@UNITPRICE_INCTAX", SqlDbType.Float}, {"@BRANCHNO", SqlDbType.Int}, {"@TAXRATE", SqlDbType.Float}, {"@LINETOTAL_TAX", SqlDbType.Float}, {"@LINETOTAL_INCTAX", SqlDbType.Float}, {"@TRANSDATE", SqlDbType.DateTime}, {"@X_VALTATIA_HDR_ID", SqlDbType.Int}, {"@X_VALTATIA_LINE_ID", SqlDbType.Int}}};
		}
		
		private static SqlCommand CreateUpdate(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string strSQL = "UPDATE [DR_INVLINES]\r\nSET [ACCNO] = @ACCNO, [INVNO] = @INVNO, [HDR_SEQNO] = @HDR_SEQNO, [STOCKCODE] = @STOCKCODE, [DESCRIPTION] = @DESCRIPTION, [QUANTITY] = @QUANTITY, [UNITPRICE] = @UNITPRICE, [UNITPRICE_INCTAX] = @UNITPRICE_INCTAX, [BRANCHNO] = @BRANCHNO, [TAXRATE] = @TAXRATE, [LINETOTAL_TAX] = @LINETOTAL_TAX, [LINETOTAL_INCTAX] = @LINETOTAL_INCTAX, [TRANSDATE] = @TRANSDATE, [X_VALTATIA_HDR_ID] = @X_VALTATIA_HDR_ID, [X_VALTATIA_LINE_ID] = @X_VALTATIA_LINE_ID\r\nWHERE ([SEQNO] = @SEQNO)";
			return new SqlCommand(strSQL, scConnection, stTransaction) {CommandTimeout = SQLTIMEOUT, Parameters = {{"@SEQNO", SqlDbType.Int}, {"@ACCNO", SqlDbType.Int}, {"@INVNO", SqlDbType.NVarChar}, {"@HDR_SEQNO", SqlDbType.Int}, {"@STOCKCODE", SqlDbType.NVarChar}, {"@DESCRIPTION", SqlDbType.NVarChar}, {"@QUANTITY", SqlDbType.Float}, {"@UNITPRICE", SqlDbType.Float}, {"@UNITPRICE_INCTAX", SqlDbType.Float}, {"@BRANCHNO", SqlDbType.Int}, {"@TAXRATE", SqlDbType.Float}, {"@LINETOTAL_TAX", SqlDbType.Float}, {"@LINETOTAL_INCTAX", SqlDbType.Float}, {"@TRANSDATE", SqlDbType.DateTime}, {"@X_VALTATIA_HDR_ID", SqlDbType.Int}, {"@X_VALTATIA_LINE_ID", SqlDbType.Int}}};
		}
		
		/// <summary>
		/// Deletes by key alone; a SEQNO with no row affects nothing.
		/// </summary>
		private static SqlCommand CreateDelete(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string strSQL = "DELETE FROM [DR_INVLINES]\r\nWHERE [SEQNO] = @SEQNO";
			return new SqlCommand(strSQL, scConnection, stTransaction) {CommandTimeout = SQLTIMEOUT, Parameters = {{"@SEQNO", SqlDbType.Int}}};
		}
		
		private static SqlCommand CreateBulkMerge(bool blnInsert, bool blnUpdate, bool blnDelete, string[] astrPartitionFields, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			// Pairs rows with equal SEQNO, and the second branch also pairs NULL with NULL. Rows
			// uploaded by SetRowMerge always carry a non-null SEQNO.
			string strSQL = "DECLARE @Output TABLE([SEQNO] INT, [__Action__] NVARCHAR(10), [__RecordIndex__] BIGINT);\r\nMERGE INTO [DR_INVLINES] AS d\r\nUSING [#Source] AS s\r\nON (((d.[SEQNO] IS NOT NULL AND s.[SEQNO] IS NOT NULL AND d.[SEQNO] = s.[SEQNO]) OR (d.[SEQNO] IS NULL AND s.[SEQNO] IS NULL)))\r\n";
			if (astrPartitionFields != null && astrPartitionFields.Length > 0)
			{
				strSQL += "AND (" + string.Join(") AND (", astrPartitionFields.Select(strField => "d." + EscapeSqlName(strField) + " = s." + EscapeSqlName(strField)).ToArray()) + ")\r\n";
			}
			if (blnInsert)
			{
				strSQL += "WHEN NOT MATCHED BY TARGET\r\n";
				strSQL += "    THEN INSERT ([ACCNO], [INVNO], [HDR_SEQNO], [STOCKCODE], [DESCRIPTION], [QUANTITY], [UNITPRICE], [UNITPRICE_INCTAX], [BRANCHNO], [TAXRATE], [LINETOTAL_TAX], [LINETOTAL_INCTAX], [TRANSDATE], [X_VALTATIA_HDR_ID], [X_VALTATIA_LINE_ID])\r\n";
				strSQL += "    VALUES (s.[ACCNO], s.[INVNO], s.[HDR_SEQNO], s.[STOCKCODE], s.[DESCRIPTION], s.[QUANTITY], s.[UNITPRICE], s.[UNITPRICE_INCTAX], s.[BRANCHNO], s.[TAXRATE], s.[LINETOTAL_TAX], s.[LINETOTAL_INCTAX], s.[TRANSDATE], s.[X_VALTATIA_HDR_ID], s.[X_VALTATIA_LINE_ID])\r\n";
			}
			if (blnDelete)
			{
				if (astrPartitionFields != null && astrPartitionFields.Length > 0)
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
				// Matched rows are updated only when the uploaded __MODIFIED__ flag is 1, so clean
				// records leave their target row unchanged.
				strSQL += "WHEN MATCHED AND " + EscapeSqlName(BULK_MERGE_MODIFIED_FLAG_FIELD) + " = 1\r\n";
				strSQL += "    THEN UPDATE SET d.[ACCNO] = s.[ACCNO], d.[INVNO] = s.[INVNO], d.[HDR_SEQNO] = s.[HDR_SEQNO], d.[STOCKCODE] = s.[STOCKCODE], d.[DESCRIPTION] = s.[DESCRIPTION], d.[QUANTITY] = s.[QUANTITY], d.[UNITPRICE] = s.[UNITPRICE], d.[UNITPRICE_INCTAX] = s.[UNITPRICE_INCTAX], d.[BRANCHNO] = s.[BRANCHNO], d.[TAXRATE] = s.[TAXRATE], d.[LINETOTAL_TAX] = s.[LINETOTAL_TAX], d.[LINETOTAL_INCTAX] = s.[LINETOTAL_INCTAX], d.[TRANSDATE] = s.[TRANSDATE], d.[X_VALTATIA_HDR_ID] = s.[X_VALTATIA_HDR_ID], d.[X_VALTATIA_LINE_ID] = s.[X_VALTATIA_LINE_ID]\r\n";
			}
			// For deleted rows INSERTED.[SEQNO] and the source record index are NULL, which
			// ProcessMerge uses to skip them.
			strSQL += "OUTPUT INSERTED.[SEQNO], $action, s.[__RecordIndex__] INTO @Output;\r\n";
			strSQL += "SELECT * FROM @Output";
			var scCommand = new SqlCommand(strSQL, scConnection, stTransaction) {CommandTimeout = SQLTIMEOUT};
			return scCommand;
		}
		
		/// <summary>
		/// NULL keys on both sides also pair in this join, matching the MERGE condition. The
		/// command carries no parameters because every key comes from #Source.
		/// </summary>
		private static SqlCommand CreateBulkDelete(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string strSQL = "DELETE d\r\nFROM [DR_INVLINES] d\r\nINNER JOIN [#Source] s ON (((d.[SEQNO] IS NOT NULL AND s.[SEQNO] IS NOT NULL AND d.[SEQNO] = s.[SEQNO]) OR (d.[SEQNO] IS NULL AND s.[SEQNO] IS NULL)))";
			var scCommand = new SqlCommand(strSQL, scConnection, stTransaction) {CommandTimeout = SQLTIMEOUT};
			return scCommand;
		}
		
		/// <summary>
		/// Doubles any closing bracket so the name stays one identifier. Example: a]b becomes
		/// [a]]b].
		/// </summary>
		private static string EscapeSqlName(string strName)
		{
			return "[" + strName.Replace("]", "]]") + "]";
		}
		
		/// <summary>
		/// Counts of rows a bulk merge inserted, updated and deleted, with Total as their sum.
		/// </summary>
		public struct Changes
		{
			public int Total;
			public int Inserted;
			public int Updated;
			public int Deleted;
			
			public Changes(int intInserted, int intUpdated, int intDeleted)
			{
				// The sum runs in checked arithmetic, so totals beyond int.MaxValue throw
				// OverflowException. Example: 3 inserted, 2 updated and 1 deleted give a Total of
				// 6.
				this.Total = checked(intInserted + intUpdated + intDeleted);
				this.Inserted = intInserted;
				this.Updated = intUpdated;
				this.Deleted = intDeleted;
			}
		}
	}
}
