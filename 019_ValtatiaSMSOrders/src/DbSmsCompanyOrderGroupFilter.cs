using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.VisualBasic.CompilerServices;

namespace Valtatia.SMSOrders
{
	/// <summary>
	/// VB/.NET class for interaction with the "CompanyOrderGroupFilters" table within the SMSDB database with C-style field names
	/// </summary>
	/// <remarks>This class is automatically generated.  Any changes made to this file will be lost if the class is regenerated.  Please use a partial class if you don't wish to lose your changes.</remarks>
	internal class DbSmsCompanyOrderGroupFilter : INotifyPropertyChanged
	{
		/// <summary>
		///Event that is raised when any of the database fields are changed
		///</summary>
		public event PropertyChangedEventHandler PropertyChanged;

		public const int SQLTIMEOUT = 30000; //30 seconds

		/// <summary>
		/// The name of an extra column, that will be added during bulk merge, before the MERGE query is performed.
		/// The value of each column will be set to 1.
		/// This column will then be checked when processing updated records, and if equal to 0, then the update will be skipped.
		/// This allows for efficient updating by only propogating records that have been manually changed.
		/// </summary>
		protected const string BULK_MERGE_MODIFIED_FLAG_FIELD = "__MODIFIED__";

		/// <summary>
		/// List of names of fields in SELECT format (ex: [FieldName])
		/// </summary>
		public static readonly string[] EscapedSelectFields = {
			"[CompanyOrderGroupFilterID]",
			"[CompanyOrderGroupID]",
			"[CompanyOrderGroupPriority]",
			"[CompanyID]",
			"[ProductCategoryID]",
			"[ProductGroupID]",
			"[SpecieCode]",
			"[CypherType]",
			"[ProductTypeID]",
			"[ProductPackagingID]",
			"[ProductLocationID]",
			"[ProductAreaID]",
			"[CompanyOrderGroupFilterActive]"
		};

		/// <summary>
		/// Array containing the Size of each string field in the table.  Elements are null for non-string fields.
		/// </summary>
		public static readonly int?[] FieldLengths =  {
			null, //Fields[0].CompanyOrderGroupFilterID
			null, //Fields[1].CompanyOrderGroupID
			null, //Fields[2].CompanyOrderGroupPriority
			null, //Fields[3].CompanyID
			null, //Fields[4].ProductCategoryID
			null, //Fields[5].ProductGroupID
			null, //Fields[6].SpecieCode
			20, //Fields[7].CypherType
			null, //Fields[8].ProductTypeID
			null, //Fields[9].ProductPackagingID
			null, //Fields[10].ProductLocationID
			null, //Fields[11].ProductAreaID
			null, //Fields[12].CompanyOrderGroupFilterActive
		};

		/// <summary>
		/// Array containing the Precision of each numeric field in the table.  Elements are null for non-numeric fields.
		/// </summary>
		public static readonly int?[] FieldPrecisions =  {
			null, //Fields[0].CompanyOrderGroupFilterID
			null, //Fields[1].CompanyOrderGroupID
			null, //Fields[2].CompanyOrderGroupPriority
			null, //Fields[3].CompanyID
			null, //Fields[4].ProductCategoryID
			null, //Fields[5].ProductGroupID
			null, //Fields[6].SpecieCode
			null, //Fields[7].CypherType
			null, //Fields[8].ProductTypeID
			null, //Fields[9].ProductPackagingID
			null, //Fields[10].ProductLocationID
			null, //Fields[11].ProductAreaID
			null, //Fields[12].CompanyOrderGroupFilterActive
		};

		/// <summary>
		/// Size of the CypherType property.
		/// </summary>
		public static readonly int FieldLength_CypherType = 20;

		/// <summary>
		/// CompanyOrderGroupFilterID private variable.  Will hold the value of the CompanyOrderGroupFilterID property when Nothing.
		/// </summary>
		private Guid m_gCompanyOrderGroupFilterID;

		/// <summary>
		/// CompanyOrderGroupFilterID associated with this company order group filter
		/// </summary>
		public Guid CompanyOrderGroupFilterID
		{
			get { return m_gCompanyOrderGroupFilterID;}
			set
			{
				// Unlike the other setters, this one leaves m_blnIsDirty untouched. The key is
				// written by an insert, and by an update only as its WHERE value, which takes the
				// current key.
				if (!object.Equals(m_gCompanyOrderGroupFilterID, value))
				{
					m_gCompanyOrderGroupFilterID = value;
					RaisePropertyChanged("CompanyOrderGroupFilterID");
				}
			}
		}

		/// <summary>
		/// CompanyOrderGroupID private variable.  Will hold the value of the CompanyOrderGroupID property when Nothing.
		/// </summary>
		private Guid m_gCompanyOrderGroupID;

		/// <summary>
		/// GUID of the company order group that contains this filter
		/// </summary>
		public Guid CompanyOrderGroupID
		{
			get { return m_gCompanyOrderGroupID;}
			set
			{
				if (!object.Equals(m_gCompanyOrderGroupID, value))
				{
					m_gCompanyOrderGroupID = value;
					// Setting a value equal to the current one neither marks the record dirty nor
					// raises PropertyChanged. With nullable fields, assigning null over null
					// counts as equal.
					m_blnIsDirty = true;
					RaisePropertyChanged("CompanyOrderGroupID");
				}
			}
		}

		/// <summary>
		/// CompanyOrderGroupPriority private variable.  Will hold the value of the CompanyOrderGroupPriority property when Nothing.
		/// </summary>
		private int m_intCompanyOrderGroupPriority;

		/// <summary>
		/// The priority from the company order group this company order group filter lies within
		/// </summary>
		public int CompanyOrderGroupPriority
		{
			get { return m_intCompanyOrderGroupPriority;}
			set
			{
				if (!object.Equals(m_intCompanyOrderGroupPriority, value))
				{
					m_intCompanyOrderGroupPriority = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("CompanyOrderGroupPriority");
				}
			}
		}

		/// <summary>
		/// CompanyID private variable.  Will hold the value of the CompanyID property when Nothing.
		/// </summary>
		private int m_intCompanyID;

		/// <summary>
		/// ID from the Y2K/AS400 of this company
		/// </summary>
		public int CompanyID
		{
			get { return m_intCompanyID;}
			set
			{
				if (!object.Equals(m_intCompanyID, value))
				{
					m_intCompanyID = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("CompanyID");
				}
			}
		}

		/// <summary>
		/// ProductCategoryID private variable.  Will hold the value of the ProductCategoryID property when Nothing.
		/// </summary>
		private Guid? m_gProductCategoryID;

		/// <summary>
		/// GUID of the product category from which the orders in this company order group filter will read
		/// </summary>
		public Guid? ProductCategoryID
		{
			get { return m_gProductCategoryID;}
			set
			{
				if (!object.Equals(m_gProductCategoryID, value))
				{
					m_gProductCategoryID = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("ProductCategoryID");
				}
			}
		}

		/// <summary>
		/// ProductGroupID private variable.  Will hold the value of the ProductGroupID property when Nothing.
		/// </summary>
		private int? m_intProductGroupID;

		/// <summary>
		/// ID from the Y2K/AS400 of the product group from which the orders in this company order group filter will read
		/// </summary>
		public int? ProductGroupID
		{
			get { return m_intProductGroupID;}
			set
			{
				if (!object.Equals(m_intProductGroupID, value))
				{
					m_intProductGroupID = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("ProductGroupID");
				}
			}
		}

		/// <summary>
		/// SpecieCode private variable.  Will hold the value of the SpecieCode property when Nothing.
		/// </summary>
		private short? m_shtSpecieCode;

		/// <summary>
		/// ID from the Y2K/AS400 of the specie code of which the orders in this company order group filter will read
		/// </summary>
		public short? SpecieCode
		{
			get { return m_shtSpecieCode;}
			set
			{
				if (!object.Equals(m_shtSpecieCode, value))
				{
					m_shtSpecieCode = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("SpecieCode");
				}
			}
		}

		/// <summary>
		/// CypherType private variable.  Will hold the value of the CypherType property when Nothing.
		/// </summary>
		private string m_strCypherType;

		/// <summary>
		/// ID from the Y2K/AS400 of the cypher type of which the orders in this company order group filter will read; uses the datatype nvarchar(20)
		/// </summary>
		public string CypherType
		{
			get { return m_strCypherType;}
			set
			{
				if (!object.Equals(m_strCypherType, value))
				{
					m_strCypherType = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("CypherType");
				}
			}
		}

		/// <summary>
		/// ProductTypeID private variable.  Will hold the value of the ProductTypeID property when Nothing.
		/// </summary>
		private int? m_intProductTypeID;

		/// <summary>
		/// ID from the Y2K/AS400 of the product type of which the orders in this company order group filter will read
		/// </summary>
		public int? ProductTypeID
		{
			get { return m_intProductTypeID;}
			set
			{
				if (!object.Equals(m_intProductTypeID, value))
				{
					m_intProductTypeID = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("ProductTypeID");
				}
			}
		}

		/// <summary>
		/// ProductPackagingID private variable.  Will hold the value of the ProductPackagingID property when Nothing.
		/// </summary>
		private int? m_intProductPackagingID;

		/// <summary>
		/// ID from the Y2K/AS400 of the product packaging of which the orders in this company order group filter will read
		/// </summary>
		public int? ProductPackagingID
		{
			get { return m_intProductPackagingID;}
			set
			{
				if (!object.Equals(m_intProductPackagingID, value))
				{
					m_intProductPackagingID = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("ProductPackagingID");
				}
			}
		}

		/// <summary>
		/// ProductLocationID private variable.  Will hold the value of the ProductLocationID property when Nothing.
		/// </summary>
		private int? m_intProductLocationID;

		/// <summary>
		/// ID from the Y2K/AS400 of the product pickup location of which the orders in this company order group filter will read
		/// </summary>
		public int? ProductLocationID
		{
			get { return m_intProductLocationID;}
			set
			{
				if (!object.Equals(m_intProductLocationID, value))
				{
					m_intProductLocationID = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("ProductLocationID");
				}
			}
		}

		/// <summary>
		/// ProductAreaID private variable.  Will hold the value of the ProductAreaID property when Nothing.
		/// </summary>
		private int? m_intProductAreaID;

		/// <summary>
		/// ID from the Y2K/AS400 of the product area of which the orders in this company order group filter will read
		/// </summary>
		public int? ProductAreaID
		{
			get { return m_intProductAreaID;}
			set
			{
				if (!object.Equals(m_intProductAreaID, value))
				{
					m_intProductAreaID = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("ProductAreaID");
				}
			}
		}

		/// <summary>
		/// CompanyOrderGroupFilterActive private variable.  Will hold the value of the CompanyOrderGroupFilterActive property when Nothing.
		/// </summary>
		private bool m_blnCompanyOrderGroupFilterActive;

		/// <summary>
		/// Company order group filter is added to list not deleted from database
		/// </summary>
		public bool CompanyOrderGroupFilterActive
		{
			get { return m_blnCompanyOrderGroupFilterActive;}
			set
			{
				if (!object.Equals(m_blnCompanyOrderGroupFilterActive, value))
				{
					m_blnCompanyOrderGroupFilterActive = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("CompanyOrderGroupFilterActive");
				}
			}
		}
		

		/// <summary>
		/// This variable holds whether this object is new (not saved to database) or not
		/// </summary>
		private bool m_blnIsNew;

		/// <summary>
		/// This variable holds whether this object has been modified or not
		/// </summary>
		private bool m_blnIsDirty;

		/// <summary>
		/// This is the public default contructor for DbSmsCompanyOrderGroupFilters
		/// </summary>
		public DbSmsCompanyOrderGroupFilter()
		{
			// The key is generated on the client so that INSERT and MERGE can supply it. IsNew
			// true makes Save insert rather than update.
			m_gCompanyOrderGroupFilterID = Guid.NewGuid();
			m_blnIsNew = true;

			
		}

		/// <summary>
		/// This is the protected contructor for DbSmsCompanyOrderGroupFilters that creates a new DbSmsCompanyOrderGroupFilter from a SqlDataReader object
		/// </summary>
		/// <param name="drReader">The SqlDataReader representing a DbSmsCompanyOrderGroupFilter</param>
		/// <remarks>This object will set its own IsNew flag to False</remarks>
		protected DbSmsCompanyOrderGroupFilter(SqlDataReader drReader)
		{
			// Columns are read by position, so the SELECT list in CreateSelect and
			// EscapedSelectFields must keep this order. A DBNull in a non-nullable column throws
			// InvalidCastException on the cast. IsNew and IsDirty stay false, so a loaded record
			// writes nothing until a setter changes a value. Fields are set directly, so no
			// PropertyChanged events are raised.
			m_gCompanyOrderGroupFilterID = (Guid)drReader[0];
			m_gCompanyOrderGroupID = (Guid)drReader[1];
			m_intCompanyOrderGroupPriority = (int)drReader[2];
			m_intCompanyID = (int)drReader[3];
			m_gProductCategoryID = (!drReader.IsDBNull(4)) ? (Guid?)drReader[4] : default(Guid?);
			m_intProductGroupID = (!drReader.IsDBNull(5)) ? (int?)drReader[5] : default(int?);
			m_shtSpecieCode = (!drReader.IsDBNull(6)) ? (short?)drReader[6] : default(short?);
			m_strCypherType = (!drReader.IsDBNull(7)) ? (string)drReader[7] : (string)null;
			m_intProductTypeID = (!drReader.IsDBNull(8)) ? (int?)drReader[8] : default(int?);
			m_intProductPackagingID = (!drReader.IsDBNull(9)) ? (int?)drReader[9] : default(int?);
			m_intProductLocationID = (!drReader.IsDBNull(10)) ? (int?)drReader[10] : default(int?);
			m_intProductAreaID = (!drReader.IsDBNull(11)) ? (int?)drReader[11] : default(int?);
			m_blnCompanyOrderGroupFilterActive = (bool)drReader[12];
		}

		/// <summary>
		/// This is the public contructor for DbSmsCompanyOrderGroupFilters that creates a new DbSmsCompanyOrderGroupFilter from a SqlDataReader object
		/// </summary>
		/// <param name="drReader">The SqlDataReader representing a DbSmsCompanyOrderGroupFilter</param>
		/// <param name="oOrdinals">An Ordinals Object containing the column IDs of each field in the SqlDataReader</param>
		/// <remarks>This object will set its own IsNew flag to False</remarks>
		public DbSmsCompanyOrderGroupFilter(SqlDataReader drReader, Ordinals oOrdinals)
		{
			// IndexOf returns -1 for a column missing from the reader. The field then keeps its
			// default: Guid.Empty, 0, null or false. The key is not generated here, unlike in the
			// public default constructor.
			if (oOrdinals.FieldCompanyOrderGroupFilterID > -1)
				m_gCompanyOrderGroupFilterID = (Guid)drReader[oOrdinals.FieldCompanyOrderGroupFilterID];
			if (oOrdinals.FieldCompanyOrderGroupID > -1)
				m_gCompanyOrderGroupID = (Guid)drReader[oOrdinals.FieldCompanyOrderGroupID];
			if (oOrdinals.FieldCompanyOrderGroupPriority > -1)
				m_intCompanyOrderGroupPriority = (int)drReader[oOrdinals.FieldCompanyOrderGroupPriority];
			if (oOrdinals.FieldCompanyID > -1)
				m_intCompanyID = (int)drReader[oOrdinals.FieldCompanyID];
			if (oOrdinals.FieldProductCategoryID > -1)
				m_gProductCategoryID = (!drReader.IsDBNull(oOrdinals.FieldProductCategoryID)) ? (Guid?)drReader[oOrdinals.FieldProductCategoryID] : default(Guid?);
			if (oOrdinals.FieldProductGroupID > -1)
				m_intProductGroupID = (!drReader.IsDBNull(oOrdinals.FieldProductGroupID)) ? (int?)drReader[oOrdinals.FieldProductGroupID] : default(int?);
			if (oOrdinals.FieldSpecieCode > -1)
				m_shtSpecieCode = (!drReader.IsDBNull(oOrdinals.FieldSpecieCode)) ? (short?)drReader[oOrdinals.FieldSpecieCode] : default(short?);
			if (oOrdinals.FieldCypherType > -1)
				m_strCypherType = (!drReader.IsDBNull(oOrdinals.FieldCypherType)) ? (string)drReader[oOrdinals.FieldCypherType] : (string)null;
			if (oOrdinals.FieldProductTypeID > -1)
				m_intProductTypeID = (!drReader.IsDBNull(oOrdinals.FieldProductTypeID)) ? (int?)drReader[oOrdinals.FieldProductTypeID] : default(int?);
			if (oOrdinals.FieldProductPackagingID > -1)
				m_intProductPackagingID = (!drReader.IsDBNull(oOrdinals.FieldProductPackagingID)) ? (int?)drReader[oOrdinals.FieldProductPackagingID] : default(int?);
			if (oOrdinals.FieldProductLocationID > -1)
				m_intProductLocationID = (!drReader.IsDBNull(oOrdinals.FieldProductLocationID)) ? (int?)drReader[oOrdinals.FieldProductLocationID] : default(int?);
			if (oOrdinals.FieldProductAreaID > -1)
				m_intProductAreaID = (!drReader.IsDBNull(oOrdinals.FieldProductAreaID)) ? (int?)drReader[oOrdinals.FieldProductAreaID] : default(int?);
			if (oOrdinals.FieldCompanyOrderGroupFilterActive > -1)
				m_blnCompanyOrderGroupFilterActive = (bool)drReader[oOrdinals.FieldCompanyOrderGroupFilterActive];

			
		}

		/// <summary>
		/// This subroutine raises a PropertyChanged event to all subscribing controls
		/// </summary>
		/// <param name="strPropertyName">The name of the property that has changed</param>
		protected void RaisePropertyChanged(string strPropertyName)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(strPropertyName));
		}

		/// <summary>
		/// Sets the values of a SqlCommand's parameter (used for INSERT queries)
		/// </summary>
		/// <param name="scCommand">Command object to set value of</param>
		protected void SetParamsInsert(SqlCommand scCommand)
		{
			// Parameter indexes follow the order in which CreateInsert adds the parameters;
			// reordering either one misassigns values.
			scCommand.Parameters[0].Value = m_gCompanyOrderGroupFilterID;
			scCommand.Parameters[1].Value = m_gCompanyOrderGroupID;
			scCommand.Parameters[2].Value = m_intCompanyOrderGroupPriority;
			scCommand.Parameters[3].Value = m_intCompanyID;
			scCommand.Parameters[4].Value = m_gProductCategoryID ?? (object)DBNull.Value;
			scCommand.Parameters[5].Value = m_intProductGroupID ?? (object)DBNull.Value;
			scCommand.Parameters[6].Value = m_shtSpecieCode ?? (object)DBNull.Value;
			scCommand.Parameters[7].Value = m_strCypherType ?? (object)DBNull.Value;
			scCommand.Parameters[8].Value = m_intProductTypeID ?? (object)DBNull.Value;
			scCommand.Parameters[9].Value = m_intProductPackagingID ?? (object)DBNull.Value;
			scCommand.Parameters[10].Value = m_intProductLocationID ?? (object)DBNull.Value;
			scCommand.Parameters[11].Value = m_intProductAreaID ?? (object)DBNull.Value;
			scCommand.Parameters[12].Value = m_blnCompanyOrderGroupFilterActive;
		}

		/// <summary>
		/// Sets the values of a SqlCommand's parameter (used for UPDATE queries)
		/// </summary>
		/// <param name="scCommand">Command object to set value of</param>
		protected void SetParamsUpdate(SqlCommand scCommand)
		{
			// CreateUpdate adds @CompanyOrderGroupFilterID first, even though the SQL uses it last
			// in WHERE, so these indexes match those of the insert.
			scCommand.Parameters[0].Value = m_gCompanyOrderGroupFilterID;
			scCommand.Parameters[1].Value = m_gCompanyOrderGroupID;
			scCommand.Parameters[2].Value = m_intCompanyOrderGroupPriority;
			scCommand.Parameters[3].Value = m_intCompanyID;
			scCommand.Parameters[4].Value = m_gProductCategoryID ?? (object)DBNull.Value;
			scCommand.Parameters[5].Value = m_intProductGroupID ?? (object)DBNull.Value;
			scCommand.Parameters[6].Value = m_shtSpecieCode ?? (object)DBNull.Value;
			scCommand.Parameters[7].Value = m_strCypherType ?? (object)DBNull.Value;
			scCommand.Parameters[8].Value = m_intProductTypeID ?? (object)DBNull.Value;
			scCommand.Parameters[9].Value = m_intProductPackagingID ?? (object)DBNull.Value;
			scCommand.Parameters[10].Value = m_intProductLocationID ?? (object)DBNull.Value;
			scCommand.Parameters[11].Value = m_intProductAreaID ?? (object)DBNull.Value;
			scCommand.Parameters[12].Value = m_blnCompanyOrderGroupFilterActive;

		}
		
		/// <summary>
		/// Sets the values of a SqlCommand's parameter (used for DELETE queries)
		/// </summary>
		/// <param name="scCommand">Command object to set value of</param>
		protected void SetParamsDelete(SqlCommand scCommand)
		{
			scCommand.Parameters[0].Value = m_gCompanyOrderGroupFilterID;
			
		}

		/// <summary>
		/// Sets the values of a DataTable's row (used for MERGE queries)
		/// </summary>
		/// <param name="drRow">Datarow to set value of</param>
		protected void SetRowMerge(DataRow drRow)
		{
			// Indexes follow the column order of CreateBulkMergeTable. Null nullable values become
			// DBNull.
			drRow[0] = m_gCompanyOrderGroupFilterID;
			drRow[1] = m_gCompanyOrderGroupID;
			drRow[2] = m_intCompanyOrderGroupPriority;
			drRow[3] = m_intCompanyID;
			drRow[4] = m_gProductCategoryID ?? (object)DBNull.Value;
			drRow[5] = m_intProductGroupID ?? (object)DBNull.Value;
			drRow[6] = m_shtSpecieCode ?? (object)DBNull.Value;
			drRow[7] = m_strCypherType ?? (object)DBNull.Value;
			drRow[8] = m_intProductTypeID ?? (object)DBNull.Value;
			drRow[9] = m_intProductPackagingID ?? (object)DBNull.Value;
			drRow[10] = m_intProductLocationID ?? (object)DBNull.Value;
			drRow[11] = m_intProductAreaID ?? (object)DBNull.Value;
			drRow[12] = m_blnCompanyOrderGroupFilterActive;
			

			// Additionally, set the default modified flag
			drRow[13] = m_blnIsDirty;
		}
		
		/// <summary>
		/// Sets the values of a DataTable's row (used for DELETE queries)
		/// </summary>
		/// <param name="drRow">Datarow to set value of</param>
		protected void SetRowDelete(DataRow drRow)
		{
			drRow[0] = m_gCompanyOrderGroupFilterID;
			
		}

		/// <summary>
		/// Gets the number of records in the table
		/// </summary>
		/// <param name="scConnection">Connection object to a database (must already be Open())</param>
		/// <param name="stTransaction">Transaction object to use for all commands (optional)</param>
		/// <returns>The number of records</returns>
		public static int GetCount(SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			int getCount;
			using (SqlCommand scCount = CreateCount(null, null, scConnection, stTransaction))
			{
				// COUNT(*) comes back as an int, which Conversions.ToInteger passes through.
				getCount = Conversions.ToInteger(LoadFromScalar(scCount));
			}
			return getCount;
		}

		/// <summary>
		/// Gets the number of records in the table asynchronously
		/// </summary>
		/// <param name="scConnection">Connection object to a database (must already be Open())</param>
		/// <param name="stTransaction">Transaction object to use for all commands (optional)</param>
		/// <returns>The number of records</returns>
		public static async Task<int> GetCountAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			int getCount;
			using (SqlCommand scCount = CreateCount(null, null, scConnection, stTransaction))
			{
				getCount = Conversions.ToInteger(await LoadFromScalarAsync(scCount));
			}
			return getCount;
		}

		/// <summary>
		/// Loads all of the records in the table
		/// </summary>
		/// <param name="scConnection">Connection object to a database (must already be Open())</param>
		/// <param name="stTransaction">Transaction object to use for all commands (optional)</param>
		/// <returns>A list of DbSmsCompanyOrderGroupFilter objects representing each record</returns>
		public static List<DbSmsCompanyOrderGroupFilter> LoadAll(SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			List<DbSmsCompanyOrderGroupFilter> loadAll;
			using (SqlCommand scSelect = CreateSelect(null, null, null, scConnection, stTransaction))
			{
				loadAll = LoadFromCommandList(scSelect);
			}
			return loadAll;
		}

		/// <summary>
		/// Loads all of the records in the table asynchronously
		/// </summary>
		/// <param name="scConnection">Connection object to a database (must already be Open())</param>
		/// <param name="stTransaction">Transaction object to use for all commands (optional)</param>
		/// <returns>A list of DbSmsCompanyOrderGroupFilter objects representing each record</returns>
		public static async Task<List<DbSmsCompanyOrderGroupFilter>> LoadAllAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			List<DbSmsCompanyOrderGroupFilter> loadAll;
			using (SqlCommand scSelect = CreateSelect(null, null, null, scConnection, stTransaction))
			{
				loadAll = await LoadFromCommandListAsync(scSelect);
			}
			return loadAll;
		}

		/// <summary>
		/// Loads a record based on the CompanyOrderGroupFilterID field
		/// </summary>
		/// <param name="gCompanyOrderGroupFilterID">The CompanyOrderGroupFilterID of the record to load</param>
		/// <param name="scConnection">Connection object to a database (must already be Open())</param>
		/// <param name="stTransaction">Transaction object to use for all commands (optional)</param>
		/// <returns>The matching DbSmsCompanyOrderGroupFilter, or null if there is none</returns>
		public static DbSmsCompanyOrderGroupFilter LoadByID(Guid gCompanyOrderGroupFilterID, SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			DbSmsCompanyOrderGroupFilter loadByID;
			// The parameter name must match the placeholder in the WHERE text.
			using (SqlCommand scSelect = CreateSelect(new string[] { "[CompanyOrderGroupFilterID] = @CompanyOrderGroupFilterID" }, new SqlParameter[] { CreateParam("@CompanyOrderGroupFilterID", SqlDbType.UniqueIdentifier, gCompanyOrderGroupFilterID) }, null, scConnection, stTransaction))
			{
				loadByID = LoadFromCommand(scSelect);
			}
			return loadByID;
		}

		/// <summary>
		/// Loads a record based on the CompanyOrderGroupFilterID field asynchronously
		/// </summary>
		/// <param name="gCompanyOrderGroupFilterID">The CompanyOrderGroupFilterID of the record to load</param>
		/// <param name="scConnection">Connection object to a database (must already be Open())</param>
		/// <param name="stTransaction">Transaction object to use for all commands (optional)</param>
		/// <returns>The matching DbSmsCompanyOrderGroupFilter, or null if there is none</returns>
		public static async Task<DbSmsCompanyOrderGroupFilter> LoadByIDAsync(Guid gCompanyOrderGroupFilterID, SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			DbSmsCompanyOrderGroupFilter loadByID;
			using (SqlCommand scSelect = CreateSelect(new string[] { "[CompanyOrderGroupFilterID] = @CompanyOrderGroupFilterID" }, new SqlParameter[] { CreateParam("@CompanyOrderGroupFilterID", SqlDbType.UniqueIdentifier, gCompanyOrderGroupFilterID) }, null, scConnection, stTransaction))
			{
				loadByID = await LoadFromCommandAsync(scSelect);
			}
			return loadByID;
		}
		
		/// <summary>
		/// Saves all new or updated records
		/// </summary>
		/// <param name="scConnection">Connection object to a database (must already be Open())</param>
		/// <param name="stTransaction">Transaction object to use for all commands (optional)</param>
		/// <remarks>Will Insert or Update if IsNew is true or update if IsDirty is true</remarks>
		public void Save(SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			// An insert is run when the record is new, an update when it is dirty, and nothing
			// otherwise. Flags are reset only after ExecuteNonQuery returns; if it throws they
			// keep their values. The affected-row count is not read.
			if (m_blnIsNew)
			{
			using (SqlCommand scInsert = CreateInsert(scConnection, stTransaction))
			{
				SetParamsInsert(scInsert);
				scInsert.ExecuteNonQuery();
				m_blnIsNew = false;
				m_blnIsDirty = false;
			}
			}
			else if (m_blnIsDirty)
			{
			using (SqlCommand scUpdate = CreateUpdate(scConnection, stTransaction))
			{
				SetParamsUpdate(scUpdate);
				scUpdate.ExecuteNonQuery();
				m_blnIsNew = false;
				m_blnIsDirty = false;
			}
			}
		}

		/// <summary>
		/// Saves the record asynchronously if it is new or updated
		/// </summary>
		/// <param name="scConnection">Connection object to a database (must already be Open())</param>
		/// <param name="stTransaction">Transaction object to use for all commands (optional)</param>
		/// <remarks>Will Insert if IsNew is true or update if IsDirty is true</remarks>
		public async Task SaveAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			if (m_blnIsNew)
			{
				using (SqlCommand scInsert = CreateInsert(scConnection, stTransaction))
				{
					SetParamsInsert(scInsert);
					await scInsert.ExecuteNonQueryAsync();
					m_blnIsNew = false;
					m_blnIsDirty = false;
				}
			}
			else if (m_blnIsDirty)
			{
				using (SqlCommand scUpdate = CreateUpdate(scConnection, stTransaction))
				{
					SetParamsUpdate(scUpdate);
					await scUpdate.ExecuteNonQueryAsync();
					m_blnIsNew = false;
					m_blnIsDirty = false;
				}
			}
		}
		
		/// <summary>
		/// Deletes the record
		/// </summary>
		/// <param name="scConnection">Connection object to a database (must already be Open())</param>
		/// <param name="stTransaction">Transaction object to use for all commands (optional)</param>
		/// <remarks>Will Delete if IsNew is false</remarks>
		public void Delete(SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			// A new record was never written, so no command is sent. The flags are not changed
			// afterwards.
			if (!m_blnIsNew)
			{
				using (SqlCommand scDelete = CreateDelete(scConnection, stTransaction))
				{
					SetParamsDelete(scDelete);
					scDelete.ExecuteNonQuery();
				}
			}
		}

		/// <summary>
		/// Deletes the record asynchronously
		/// </summary>
		/// <param name="scConnection">Connection object to a database (must already be Open())</param>
		/// <param name="stTransaction">Transaction object to use for all commands (optional)</param>
		/// <remarks>Will Delete if IsNew is false</remarks>
		public async Task DeleteAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			if (!m_blnIsNew)
			{
				using (SqlCommand scDelete = CreateDelete(scConnection, stTransaction))
				{
					SetParamsDelete(scDelete);
					await scDelete.ExecuteNonQueryAsync();
				}
			}
		}

		/// <summary>
		/// Saves all of the records in a List using bulk merge/upsert/update-insert
		/// </summary>
		/// <param name="lstRecords">List of record to save to the database</param>
		/// <param name="scConnection">Connection object to a database (must already be Open())</param>
		/// <param name="stTransaction">Transaction object to use for all commands (optional)</param>
		public static Changes Save(List<DbSmsCompanyOrderGroupFilter> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			// Create a list of unsaved records
			LinkedList<DbSmsCompanyOrderGroupFilter> lstNewOrModified = new LinkedList<DbSmsCompanyOrderGroupFilter>();
			foreach (DbSmsCompanyOrderGroupFilter dbRecord in lstRecords)
			{
				// Only new or dirty records are uploaded. BulkMerge is called with delete
				// disabled, so rows missing from the list are left in the table. An empty list
				// still creates the temp table and runs a MERGE that returns zero counts.
				if (dbRecord.m_blnIsNew || dbRecord.m_blnIsDirty)
				{
					lstNewOrModified.AddLast(dbRecord);
				}
			}

			// Save any records that need to be saved, and return the changes
			return BulkMerge(lstNewOrModified.ToArray(), true, true, false, scConnection, stTransaction);
		}

		/// <summary>
		/// Saves all of the records in a List asynchronously using bulk merge/upsert/update-insert
		/// </summary>
		/// <param name="lstRecords">List of record to save to the database</param>
		/// <param name="scConnection">Connection object to a database (must already be Open())</param>
		/// <param name="stTransaction">Transaction object to use for all commands (optional)</param>
		public static async Task<Changes> SaveAsync(List<DbSmsCompanyOrderGroupFilter> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			// Create a list of unsaved records
			LinkedList<DbSmsCompanyOrderGroupFilter> lstNewOrModified = new LinkedList<DbSmsCompanyOrderGroupFilter>();
			foreach (DbSmsCompanyOrderGroupFilter dbRecord in lstRecords)
			{
				// Same selection as Save: only new or dirty records are uploaded, and no deletes
				// are done.
				if (dbRecord.m_blnIsNew || dbRecord.m_blnIsDirty)
				{
					lstNewOrModified.AddLast(dbRecord);
				}
			}

			// Save any records that need to be saved, and return the changes
			return await BulkMergeAsync(lstNewOrModified.ToArray(), true, true, false, scConnection, stTransaction);
		}
		
		/// <summary>
		/// Syncs the server with the list, by performing bulk merge/upset, and then bulk delete of all records not within the list
		/// </summary>
		/// <param name="lstRecords">List of records to sync with the database</param>
		/// <param name="scConnection">Connection object to a database (must already be Open())</param>
		/// <param name="stTransaction">Transaction object to use for all commands (optional)</param>
		public static Changes Sync(List<DbSmsCompanyOrderGroupFilter> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			// Sync the server, and return the changes
			return BulkMerge(lstRecords.ToArray(), true, true, true, scConnection, stTransaction);
		}

		/// <summary>
		/// Syncs the server with the list asynchronously, by performing bulk merge/upset, and then bulk delete of all records not within the list
		/// </summary>
		/// <param name="lstRecords">List of records to sync with the database</param>
		/// <param name="scConnection">Connection object to a database (must already be Open())</param>
		/// <param name="stTransaction">Transaction object to use for all commands (optional)</param>
		public static async Task<Changes> SyncAsync(List<DbSmsCompanyOrderGroupFilter> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			// Sync the server, and return the changes
			return await BulkMergeAsync(lstRecords.ToArray(), true, true, true, scConnection, stTransaction);
		}

		/// <summary>
		/// Deletes all of the records in a list
		/// </summary>
		/// <param name="lstRecords">List of records to delete from the database</param>
		/// <param name="scConnection">Connection object to a database (must already be Open())</param>
		/// <param name="stTransaction">Transaction object to use for all commands (optional)</param>
		/// <returns>Number of records deleted.</returns>
		public static int Delete(List<DbSmsCompanyOrderGroupFilter> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			return BulkDelete(lstRecords.ToArray(), scConnection, stTransaction);
		}

		/// <summary>
		/// Deletes all of the records in a list asynchronously
		/// </summary>
		/// <param name="lstRecords">List of records to delete from the database</param>
		/// <param name="scConnection">Connection object to a database (must already be Open())</param>
		/// <param name="stTransaction">Transaction object to use for all commands (optional)</param>
		/// <returns>Number of records deleted.</returns>
		public static async Task<int> DeleteAsync(List<DbSmsCompanyOrderGroupFilter> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			return await BulkDeleteAsync(lstRecords.ToArray(), scConnection, stTransaction);
		}



		/// <summary>
		/// Bulk merges/upserts an array of records
		/// </summary>
		/// <param name="atRecords">Array of DbSmsCompanyOrderGroupFilter objects to merge</param>
		/// <param name="blnInsert">Whether to allow inserts</param>
		/// <param name="blnUpdate">Whether to allow updates</param>
		/// <param name="blnDelete">Whether to allow deletes to sync all of the records with the array</param>
		/// <param name="scConnection">Connection object to a database (must already be Open())</param>
		/// <param name="stTransaction">Transaction object to use for all commands (optional)</param>
		/// <returns>Count of the number of records that have been inserted, updated, and deleted</returns>
		protected static Changes BulkMerge(DbSmsCompanyOrderGroupFilter[] atRecords, bool blnInsert, bool blnUpdate, bool blnDelete, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			Changes ctResults = default;
			System.Exception ex = null;

			// Create a temporary table to store the source records
			CreateMergeSourceTempTable(scConnection, stTransaction);

			try
			{
				// Upload the merge records
				UploadMergeRecordsToTemp(atRecords, scConnection, stTransaction);

				// Run the actual merge command
				using (SqlCommand scMerge = CreateBulkMerge(blnInsert, blnUpdate, blnDelete, null, scConnection, stTransaction))
				{
					ctResults = ProcessMerge(atRecords, scMerge, scConnection, stTransaction);
				}
			}
			catch (System.Exception exc)
			{
				// The exception is held rather than thrown at once, so the finally block can
				// decide from it whether to drop the table before it is rethrown.
				ex = exc;
			}
			finally
			{
				// Drop the temp table unless the commands failed within a transaction
				if (ex == null || stTransaction == null)
					DropSourceTempTable(scConnection, stTransaction);
			}

			// If we were unsuccessful in creating the table and merging, throw an exception
			if (ex != null)
				throw ex;

			// Flags are cleared only after the whole merge succeeded. Every record passed in is
			// cleared, including clean ones the merge skipped. After a failure all flags keep
			// their values, so the same list can be saved again.
			foreach (DbSmsCompanyOrderGroupFilter dbRecord in atRecords)
			{
				// Since the record has been merged with the database, mark as no longer new and no longer dirty
				dbRecord.m_blnIsNew = false;
				dbRecord.m_blnIsDirty = false;
			}

			return ctResults;
		}

		/// <summary>
		/// Bulk merges/upserts an array of records asynchronously
		/// </summary>
		/// <param name="atRecords">Array of DbSmsCompanyOrderGroupFilter objects to merge</param>
		/// <param name="blnInsert">Whether to allow inserts</param>
		/// <param name="blnUpdate">Whether to allow updates</param>
		/// <param name="blnDelete">Whether to allow deletes to sync all of the records with the array</param>
		/// <param name="scConnection">Connection object to a database (must already be Open())</param>
		/// <param name="stTransaction">Transaction object to use for all commands (optional)</param>
		/// <returns>Count of the number of records that have been inserted, updated, and deleted</returns>
		protected static async Task<Changes> BulkMergeAsync(DbSmsCompanyOrderGroupFilter[] atRecords, bool blnInsert, bool blnUpdate, bool blnDelete, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			Changes ctResults = default;
			System.Exception ex = null;

			// Create a temporary table to store the source records
			await CreateMergeSourceTempTableAsync(scConnection, stTransaction);

			try
			{
				// Upload the merge records
				await UploadMergeRecordsToTempAsync(atRecords, scConnection, stTransaction);

				// Run the actual merge command
				using (SqlCommand scMerge = CreateBulkMerge(blnInsert, blnUpdate, blnDelete, null, scConnection, stTransaction))
				{
					ctResults = await ProcessMergeAsync(atRecords, scMerge, scConnection, stTransaction);
				}
			}
			catch (System.Exception exc)
			{
				ex = exc;
			}
			finally
			{
				// Drop the temp table unless the commands failed within a transaction
				if (ex == null || stTransaction == null)
					DropSourceTempTable(scConnection, stTransaction);
			}

			// If we were unsuccessful in creating the table and merging, throw an exception
			if (ex != null)
				throw ex;

			// As in BulkMerge, flags are reset only after success, and for every record in the
			// array.
			foreach (DbSmsCompanyOrderGroupFilter dbRecord in atRecords)
			{
				// Since the record has been merged with the database, mark as no longer new and no longer dirty
				dbRecord.m_blnIsNew = false;
				dbRecord.m_blnIsDirty = false;
			}

			return ctResults;
		}

		/// <summary>
		/// Bulk deletes the given set of records from the given set of tables (based on matches)
		/// </summary>
		/// <param name="atRecords">Array of DbSmsCompanyOrderGroupFilters objects to delete</param>
		/// <param name="scConnection">Connection object to a database (must already be Open())</param>
		/// <param name="stTransaction">Transaction object to use for all commands (optional)</param>
		/// <returns>The number of records deleted</returns>
		protected static int BulkDelete(DbSmsCompanyOrderGroupFilter[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			int intDeleted = default;
			System.Exception ex = null;

			// Create a temporary table to store the source records
			CreateDeleteSourceTempTable(scConnection, stTransaction);

			try
			{
				// Upload the delete records
				using (DataTable dtUpload = CreateBulkDeleteTable())
				{
					foreach (DbSmsCompanyOrderGroupFilter dbRecord in atRecords)
					{
						DataRow drUpload = dtUpload.NewRow();
						dbRecord.SetRowDelete(drUpload);
						dtUpload.Rows.Add(drUpload);
					}

					// When the connection has an open transaction, the bulk copy and every command
					// must be given it, which is why stTransaction is passed through everywhere.
					using (SqlBulkCopy sbc = new(scConnection, SqlBulkCopyOptions.Default, stTransaction))
					{
						sbc.DestinationTableName = "#Source";

						// Add the column mappings
						foreach (DataColumn dcColumn in dtUpload.Columns)
							sbc.ColumnMappings.Add(new SqlBulkCopyColumnMapping(dcColumn.ColumnName, dcColumn.ColumnName));

						// Write the table to the server
						sbc.WriteToServer(dtUpload);
					}
				}

				// Run the actual delete command
				using (SqlCommand scMerge = CreateBulkDelete(scConnection, stTransaction))
				{
					// Returns rows deleted. Keys not in the table add nothing, and a key listed
					// twice still deletes its row once.
					intDeleted = scMerge.ExecuteNonQuery();
				}
			}
			catch (System.Exception exc)
			{
				ex = exc;
			}
			finally
			{
				// Drop the temp table unless the commands failed within a transaction
				if (ex == null || stTransaction == null)
					DropSourceTempTable(scConnection, stTransaction);
			}

			// If we were unsuccessful in creating the table and merging, throw an exception
			if (ex != null)
				throw ex;

			return intDeleted;
		}

		/// <summary>
		/// Bulk deletes the given set of records asynchronously (based on matches)
		/// </summary>
		/// <param name="atRecords">Array of DbSmsCompanyOrderGroupFilters objects to delete</param>
		/// <param name="scConnection">Connection object to a database (must already be Open())</param>
		/// <param name="stTransaction">Transaction object to use for all commands (optional)</param>
		/// <returns>The number of records deleted</returns>
		protected static async Task<int> BulkDeleteAsync(DbSmsCompanyOrderGroupFilter[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			int intDeleted = default;
			System.Exception ex = null;

			// Create a temporary table to store the source records
			await CreateDeleteSourceTempTableAsync(scConnection, stTransaction);

			try
			{
				// Upload the delete records
				using (DataTable dtUpload = CreateBulkDeleteTable())
				{
					foreach (DbSmsCompanyOrderGroupFilter dbRecord in atRecords)
					{
						DataRow drUpload = dtUpload.NewRow();
						dbRecord.SetRowDelete(drUpload);
						dtUpload.Rows.Add(drUpload);
					}

					using (SqlBulkCopy sbc = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction))
					{
						sbc.DestinationTableName = "#Source";

						// Add the column mappings
						foreach (DataColumn dcColumn in dtUpload.Columns)
							sbc.ColumnMappings.Add(new SqlBulkCopyColumnMapping(dcColumn.ColumnName, dcColumn.ColumnName));

						// Write the table to the server
						await sbc.WriteToServerAsync(dtUpload);
					}
				}

				// Run the actual delete command
				using (SqlCommand scDelete = CreateBulkDelete(scConnection, stTransaction))
				{
					intDeleted = await scDelete.ExecuteNonQueryAsync();
				}
			}
			catch (System.Exception exc)
			{
				ex = exc;
			}
			finally
			{
				// Drop the temp table unless the commands failed within a transaction
				if (ex == null || stTransaction == null)
					DropSourceTempTable(scConnection, stTransaction);
			}

			// If we were unsuccessful in creating the table and deleting, throw an exception
			if (ex != null)
				throw ex;

			return intDeleted;
		}

		/// <summary>
		/// Processes a merge, returning a changes object based on the actions performed by MERGE.
		/// </summary>
		/// <param name="atRecords">An array of records for which the merge was done.</param>
		/// <param name="scMerge">A merge SqlCommand object to merge the records in atRecords.</param>
		/// <param name="scConnection">Connection object to a database (must already be Open())</param>
		/// <param name="stTransaction">Transaction object to use for all commands (optional)</param>
		/// <returns>A Changes object which holds the count of inserts, updates, and deletes that the merge performed.</returns>
		protected static Changes ProcessMerge(DbSmsCompanyOrderGroupFilter[] atRecords, SqlCommand scMerge, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			int intInserted = default;
			int intUpdated = default;
			int intDeleted = default;
			{
				
				using (SqlDataReader _srReader = scMerge.ExecuteReader())
				{
					try
					{
					while (_srReader.Read())
					{
						// Each output row carries the $action text INSERT, UPDATE or DELETE. For
						// example, a Sync of one new record, one dirty existing record and one
						// clean existing record, against a table holding one extra row, returns
						// three rows and Changes(1, 1, 1) with Total 3.
						switch (Conversions.ToString(_srReader[0]).ToLower() ?? "")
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
						_srReader.Close();
					}
				}
			}

			return new Changes(intInserted, intUpdated, intDeleted);
		}

		/// <summary>
		/// Processes a merge asynchronously, returning a changes object based on the actions performed by MERGE.
		/// </summary>
		/// <param name="atRecords">An array of records for which the merge was done.</param>
		/// <param name="scMerge">A merge SqlCommand object to merge the records in atRecords.</param>
		/// <param name="scConnection">Connection object to a database (must already be Open())</param>
		/// <param name="stTransaction">Transaction object to use for all commands (optional)</param>
		/// <returns>A Changes object which holds the count of inserts, updates, and deletes that the merge performed.</returns>
		protected static async Task<Changes> ProcessMergeAsync(DbSmsCompanyOrderGroupFilter[] atRecords, SqlCommand scMerge, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			int intInserted = default;
			int intUpdated = default;
			int intDeleted = default;

			// Same counting as ProcessMerge, read asynchronously.
			using (SqlDataReader srReader = await scMerge.ExecuteReaderAsync())
			{
				try
				{
					while (await srReader.ReadAsync())
					{
						// Same counting as ProcessMerge: one output row per action, matched
						// case-insensitively through ToLower.
						switch (Conversions.ToString(srReader[0]).ToLower() ?? "")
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
					srReader.Close();
				}
			}

			return new Changes(intInserted, intUpdated, intDeleted);
		}
		
		/// <summary>
		/// Fills the temp source table with the bulk merge records
		/// </summary>
		/// <param name="atRecords">Array of my database records to upload</param>
		/// <param name="scConnection">Connection object to a database (must already be Open())</param>
		/// <param name="stTransaction">Transaction object to use for all commands (optional)</param>
		protected static void UploadMergeRecordsToTemp(DbSmsCompanyOrderGroupFilter[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
		{

			// The DataTable has no __RecordIndex__ column, so the server fills it from the
			// IDENTITY(0, 1) definition.
			using (DataTable dtUpload = CreateBulkMergeTable())
			{
				foreach (DbSmsCompanyOrderGroupFilter dbRecord in atRecords)
				{
					DataRow drUpload = dtUpload.NewRow();
					dbRecord.SetRowMerge(drUpload);
					dtUpload.Rows.Add(drUpload);
				}

				using (SqlBulkCopy sbc = new(scConnection, SqlBulkCopyOptions.Default, stTransaction))
				{
					// The bulk copy runs on the same connection, so it sees the session temp table
					// created just before.
					sbc.DestinationTableName = "#Source";

					// Add the column mappings
					foreach (DataColumn dcColumn in dtUpload.Columns)
						sbc.ColumnMappings.Add(new SqlBulkCopyColumnMapping(dcColumn.ColumnName, dcColumn.ColumnName));

					// Write the table to the server
					sbc.WriteToServer(dtUpload);
				}
			}
		}

		/// <summary>
		/// Fills the temp source table with the bulk merge records asynchronously
		/// </summary>
		/// <param name="atRecords">Array of my database records to upload</param>
		/// <param name="scConnection">Connection object to a database (must already be Open())</param>
		/// <param name="stTransaction">Transaction object to use for all commands (optional)</param>
		protected static async Task UploadMergeRecordsToTempAsync(DbSmsCompanyOrderGroupFilter[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			using (DataTable dtUpload = CreateBulkMergeTable())
			{
				foreach (DbSmsCompanyOrderGroupFilter dbRecord in atRecords)
				{
					DataRow drUpload = dtUpload.NewRow();
					dbRecord.SetRowMerge(drUpload);
					dtUpload.Rows.Add(drUpload);
				}

				using (SqlBulkCopy sbc = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction))
				{
					sbc.DestinationTableName = "#Source";

					// Add the column mappings
					foreach (DataColumn dcColumn in dtUpload.Columns)
						sbc.ColumnMappings.Add(new SqlBulkCopyColumnMapping(dcColumn.ColumnName, dcColumn.ColumnName));

					// Write the table to the server
					await sbc.WriteToServerAsync(dtUpload);
				}
			}
		}
		
		/// <summary>
		/// Creates a the source temp table on the DB Server.  This table is used for MERGE queries.
		/// </summary>
		/// <param name="scConnection">Connection object to a database (must already be Open())</param>
		/// <param name="stTransaction">Transaction object to use for all commands (optional)</param>
		protected static void CreateMergeSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			// [__MODIFIED__] is NOT NULL, so every uploaded row must set column 13 in SetRowMerge.
			// Column names here must match the DataTable names, since bulk copy maps columns by
			// name.
			string strSql = "CREATE TABLE [#Source] ([CompanyOrderGroupFilterID] UNIQUEIDENTIFIER, [CompanyOrderGroupID] UNIQUEIDENTIFIER, [CompanyOrderGroupPriority] INT, [CompanyID] INT, [ProductCategoryID] UNIQUEIDENTIFIER, [ProductGroupID] INT, [SpecieCode] SMALLINT, [CypherType] VARCHAR(MAX), [ProductTypeID] INT, [ProductPackagingID] INT, [ProductLocationID] INT, [ProductAreaID] INT, [CompanyOrderGroupFilterActive] BIT, [__RecordIndex__] BIGINT IDENTITY(0, 1), [__MODIFIED__] BIT NOT NULL)";
			using (SqlCommand scCreate = new(strSql, scConnection, stTransaction))
			{
				scCreate.CommandTimeout = SQLTIMEOUT;
				scCreate.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// Creates a the source temp table on the DB Server asynchronously.  This table is used for MERGE queries.
		/// </summary>
		/// <param name="scConnection">Connection object to a database (must already be Open())</param>
		/// <param name="stTransaction">Transaction object to use for all commands (optional)</param>
		protected static async Task CreateMergeSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string strSql = "CREATE TABLE [#Source] ([CompanyOrderGroupFilterID] UNIQUEIDENTIFIER, [CompanyOrderGroupID] UNIQUEIDENTIFIER, [CompanyOrderGroupPriority] INT, [CompanyID] INT, [ProductCategoryID] UNIQUEIDENTIFIER, [ProductGroupID] INT, [SpecieCode] SMALLINT, [CypherType] VARCHAR(MAX), [ProductTypeID] INT, [ProductPackagingID] INT, [ProductLocationID] INT, [ProductAreaID] INT, [CompanyOrderGroupFilterActive] BIT, [__RecordIndex__] BIGINT IDENTITY(0, 1), [__MODIFIED__] BIT NOT NULL)";
			using (SqlCommand scCreate = new SqlCommand(strSql, scConnection, stTransaction))
			{
				scCreate.CommandTimeout = SQLTIMEOUT;
				await scCreate.ExecuteNonQueryAsync();
			}
		}

		/// <summary>
		/// Creates a the source temp table on the DB Server.  This table is used for DELETE queries.
		/// </summary>
		/// <param name="scConnection">Connection object to a database (must already be Open())</param>
		/// <param name="stTransaction">Transaction object to use for all commands (optional)</param>
		protected static void CreateDeleteSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			// Only the key is needed, since CreateBulkDelete joins on that column alone.
			string strSql = "CREATE TABLE [#Source] ([CompanyOrderGroupFilterID] UNIQUEIDENTIFIER)";
			using (SqlCommand scCreate = new(strSql, scConnection, stTransaction))
			{
				scCreate.CommandTimeout = SQLTIMEOUT;
				scCreate.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// Creates a the source temp table on the DB Server asynchronously.  This table is used for DELETE queries.
		/// </summary>
		/// <param name="scConnection">Connection object to a database (must already be Open())</param>
		/// <param name="stTransaction">Transaction object to use for all commands (optional)</param>
		protected static async Task CreateDeleteSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string strSql = "CREATE TABLE [#Source] ([CompanyOrderGroupFilterID] UNIQUEIDENTIFIER)";
			using (SqlCommand scCreate = new SqlCommand(strSql, scConnection, stTransaction))
			{
				scCreate.CommandTimeout = SQLTIMEOUT;
				await scCreate.ExecuteNonQueryAsync();
			}
		}
		
		/// <summary>
		/// Drops the source temp table on the DB Server.  This table is used for MERGE and DELETE queries.
		/// </summary>
		/// <param name="scConnection">Connection object to a database (must already be Open())</param>
		/// <param name="stTransaction">Transaction object to use for all commands (optional)</param>
		protected static void DropSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			// Both the merge and delete paths create a table with this same name, so one drop
			// method serves both.
			string strSql = "DROP TABLE [#Source]";
			using (SqlCommand scCreate = new(strSql, scConnection, stTransaction))
			{
				scCreate.CommandTimeout = SQLTIMEOUT;
				scCreate.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// Drops the source temp table on the DB Server asynchronously.  This table is used for MERGE and DELETE queries.
		/// </summary>
		/// <param name="scConnection">Connection object to a database (must already be Open())</param>
		/// <param name="stTransaction">Transaction object to use for all commands (optional)</param>
		protected static async Task DropSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string strSql = "DROP TABLE [#Source]";
			using (SqlCommand scDrop = new SqlCommand(strSql, scConnection, stTransaction))
			{
				scDrop.CommandTimeout = SQLTIMEOUT;
				await scDrop.ExecuteNonQueryAsync();
			}
		}
		
		/// <summary>
		/// Creates a new DataTable, used for MERGE queries
		/// </summary>
		/// <returns>DataTable representing all of the columns of DbSmsCompanyOrderGroupFilter</returns>
		protected static DataTable CreateBulkMergeTable()
		{
			// Column order must match the indexes used in SetRowMerge, and names must match
			// #Source. The DataTable name plays no part in the copy, since DestinationTableName is
			// set separately.
			return new DataTable("CompanyOrderGroupFilters")
			{
				Columns = {
					{ "CompanyOrderGroupFilterID", typeof(Guid) },
					{ "CompanyOrderGroupID", typeof(Guid) },
					{ "CompanyOrderGroupPriority", typeof(int) },
					{ "CompanyID", typeof(int) },
					{ "ProductCategoryID", typeof(Guid) },
					{ "ProductGroupID", typeof(int) },
					{ "SpecieCode", typeof(short) },
					{ "CypherType", typeof(string) },
					{ "ProductTypeID", typeof(int) },
					{ "ProductPackagingID", typeof(int) },
					{ "ProductLocationID", typeof(int) },
					{ "ProductAreaID", typeof(int) },
					{ "CompanyOrderGroupFilterActive", typeof(bool) },
					{ BULK_MERGE_MODIFIED_FLAG_FIELD, typeof(bool) }
				}
			};
		}

		/// <summary>
		/// Creates a new DataTable, used for DELETE queries
		/// </summary>
		/// <returns>DataTable representing the key column of DbSmsCompanyOrderGroupFilter</returns>
		protected static DataTable CreateBulkDeleteTable()
		{
			return new DataTable("CompanyOrderGroupFilters")
			{
				Columns = {
					{ "CompanyOrderGroupFilterID", typeof(Guid) },
				}
			};
		}
		
		/// <summary>
		/// Loads a scalar value from the command
		/// </summary>
		/// <param name="scCommand">Command object to get scalar for</param>
		protected static object LoadFromScalar(SqlCommand scCommand)
		{
			return scCommand.ExecuteScalar();
		}

		/// <summary>
		/// Loads a scalar value from the command asynchronously
		/// </summary>
		/// <param name="scCommand">Command object to get scalar for</param>
		protected static async Task<object> LoadFromScalarAsync(SqlCommand scCommand)
		{
			return await scCommand.ExecuteScalarAsync();
		}
		
		/// <summary>
		/// Creates a new DbSmsCompanyOrderGroupFilter using the next row in the DataReader
		/// </summary>
		/// <param name="scCommand">SqlCommand that contains the data reader</param>
		/// <returns>DbSmsCompanyOrderGroupFilter representing the next record, or null if the DataReader has no more rows</returns>
		protected static DbSmsCompanyOrderGroupFilter LoadFromCommand(SqlCommand scCommand)
		{
			// Only the first row is read; any further rows are discarded when the reader closes.
			DbSmsCompanyOrderGroupFilter loadFromCommand = null;
			using (SqlDataReader srReader = scCommand.ExecuteReader())
			{
				try
				{
				if (srReader.Read())
					loadFromCommand = new DbSmsCompanyOrderGroupFilter(srReader);
				}
				finally
				{
					srReader.Close();
				}
			}
			return loadFromCommand;
		}

		/// <summary>
		/// Creates a new DbSmsCompanyOrderGroupFilter asynchronously using the next row in the DataReader
		/// </summary>
		/// <param name="scCommand">SqlCommand that contains the data reader</param>
		/// <returns>DbSmsCompanyOrderGroupFilter representing the next record, or null if the DataReader has no more rows</returns>
		protected static async Task<DbSmsCompanyOrderGroupFilter> LoadFromCommandAsync(SqlCommand scCommand)
		{
			DbSmsCompanyOrderGroupFilter loadFromCommand = null;
			using (SqlDataReader srReader = await scCommand.ExecuteReaderAsync())
			{
				try
				{
					// Only the first row is read, as in LoadFromCommand.
					if (await srReader.ReadAsync())
						loadFromCommand = new DbSmsCompanyOrderGroupFilter(srReader);
				}
				finally
				{
					srReader.Close();
				}
			}
			return loadFromCommand;
		}
		
		/// <summary>
		/// Creates a List of DbSmsCompanyOrderGroupFilters, from each row left in the DataReader
		/// </summary>
		/// <param name="scCommand">SqlCommand that contains the data reader</param>
		/// <returns>List of DbSmsCompanyOrderGroupFilters from each row left in the DataReader</returns>
		protected static List<DbSmsCompanyOrderGroupFilter> LoadFromCommandList(SqlCommand scCommand)
		{
			var loadFromCommandList = new List<DbSmsCompanyOrderGroupFilter>();
			using (SqlDataReader srReader = scCommand.ExecuteReader())
			{
				try
				{
				// Uses the positional constructor, so the command must return columns in the
				// CreateSelect order.
				while (srReader.Read())
					loadFromCommandList.Add(new DbSmsCompanyOrderGroupFilter(srReader));
				}
				finally
				{
					srReader.Close();
				}
			}
			return loadFromCommandList;
		}

		/// <summary>
		/// Creates a List of DbSmsCompanyOrderGroupFilters asynchronously, from each row left in the DataReader
		/// </summary>
		/// <param name="scCommand">SqlCommand that contains the data reader</param>
		/// <returns>List of DbSmsCompanyOrderGroupFilters from each row left in the DataReader</returns>
		protected static async Task<List<DbSmsCompanyOrderGroupFilter>> LoadFromCommandListAsync(SqlCommand scCommand)
		{
			var loadFromCommandList = new List<DbSmsCompanyOrderGroupFilter>();
			using (SqlDataReader srReader = await scCommand.ExecuteReaderAsync())
			{
				try
				{
					while (await srReader.ReadAsync())
						loadFromCommandList.Add(new DbSmsCompanyOrderGroupFilter(srReader));
				}
				finally
				{
					srReader.Close();
				}
			}
			return loadFromCommandList;
		}

		
		/// <summary>
		/// Creates a SqlParameter given the name, type, and value
		/// </summary>
		/// <param name="strName">Name of the parameter</param>
		/// <param name="sdtType">Data type of the parameter</param>
		/// <param name="objValue">Object containing the value of the parameter</param>
		/// <returns>Initialized SqlParameter object</returns>
		protected static SqlParameter CreateParam(string strName, SqlDbType sdtType, object objValue)
		{
			return new SqlParameter(strName, sdtType) { Value = objValue };
		}

		/// <summary>
		/// Creates a SqlCommand used for getting the count of records given certain criteria
		/// </summary>
		/// <param name="scConnection">Connection object to a database (must already be Open())</param>
		/// <param name="stTransaction">Transaction object to use for all commands (optional)</param>
		/// <param name="astrWhere"> An array of the Where portion of the SQL statement. Each element of the array corresponds to a different set of parentheses.</param>
		/// <param name="aspParams">SqlParameters used within the clause</param>
		/// <returns>SqlCommand object to get a count of records</returns>
		protected static SqlCommand CreateCount(string[] astrWhere, SqlParameter[] aspParams, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string strSql = "SELECT COUNT(*)\r\nFROM [CompanyOrderGroupFilters]";
			// Each clause is wrapped in parentheses and joined with AND. For example, {"A = 1", "B
			// = 2"} gives WHERE (A = 1) AND (B = 2) on separate lines. Clauses are inserted as raw
			// SQL text, so values belong in aspParams.
			if (astrWhere != null && astrWhere.Length > 0)
				strSql = strSql + "\r\nWHERE (" + string.Join(")\r\nAND (", astrWhere) + ")";
			SqlCommand scCommand = new SqlCommand(strSql, scConnection, stTransaction);
			scCommand.CommandTimeout = SQLTIMEOUT;
			if (aspParams != null && aspParams.Length > 0)
				scCommand.Parameters.AddRange(aspParams);
			return scCommand;
		}

		/// <summary>
		/// Creates a SqlCommand used for SELECTing records given certain criteria
		/// </summary>
		/// <param name="scConnection">Connection object to a database (must already be Open())</param>
		/// <param name="stTransaction">Transaction object to use for all commands (optional)</param>
		/// <param name="astrWhere"> An array of the Where portion of the SQL statement. Each element of the array corresponds to a different set of parentheses.</param>
		/// <param name="aspParams">SqlParameters used within the clause</param>
		/// <param name="astrSort">An array of the Sort portion of the SQL statement. Each element of the array is its own column.</param>
		/// <returns>SqlCommand object to get a set of DbSmsCompanyOrderGroupFilters</returns>
		protected static SqlCommand CreateSelect(string[] astrWhere, SqlParameter[] aspParams, string[] astrSort, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			return CreateSelect(astrWhere, aspParams, astrSort, -1, scConnection, stTransaction);
		}


		/// <summary>
		/// Creates a SqlCommand used for SELECTing a limited number of records given certain criteria
		/// </summary>
		/// <param name="scConnection">Connection object to a database (must already be Open())</param>
		/// <param name="stTransaction">Transaction object to use for all commands (optional)</param>
		/// <param name="astrWhere"> An array of the Where portion of the SQL statement. Each element of the array corresponds to a different set of parentheses.</param>
		/// <param name="aspParams">SqlParameters used within the clause</param>
		/// <param name="astrSort">An array of the Sort portion of the SQL statement. Each element of the array is its own column.</param>
		/// <returns>SqlCommand object to get a set of DbSmsCompanyOrderGroupFilters</returns>
		protected static SqlCommand CreateSelect(string[] astrWhere, SqlParameter[] aspParams, string[] astrSort, int intLimit, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string strSql;
			// A negative limit means no TOP clause. A limit of 0 gives TOP (0) and returns no
			// rows. For example, a limit of 5 gives SELECT TOP (5).
			if (intLimit < 0)
				strSql = "SELECT ";
			else
				strSql = "SELECT TOP (" + Conversions.ToString(intLimit) + ") ";
			// This column order is what the positional reader constructor expects.
			strSql += "[CompanyOrderGroupFilterID], [CompanyOrderGroupID], [CompanyOrderGroupPriority], [CompanyID], [ProductCategoryID], [ProductGroupID], [SpecieCode], [CypherType], [ProductTypeID], [ProductPackagingID], [ProductLocationID], [ProductAreaID], [CompanyOrderGroupFilterActive]\r\nFROM [CompanyOrderGroupFilters]";
			if (astrWhere != null && astrWhere.Length > 0)
				strSql = strSql + "\r\nWHERE (" + string.Join(")\r\nAND (", astrWhere) + ")";
			if (astrSort != null && astrSort.Length > 0)
				strSql = strSql + "\r\nORDER BY " + string.Join(", ", astrSort);
			SqlCommand scCommand = new SqlCommand(strSql, scConnection, stTransaction);
			scCommand.CommandTimeout = SQLTIMEOUT;
			if (aspParams != null && aspParams.Length > 0)
				scCommand.Parameters.AddRange(aspParams);
			return scCommand;

		}

		/// <summary>
		/// Creates a SqlCommand used for INSERTing a record
		/// </summary>
		/// <param name="scConnection">Connection object to a database (must already be Open())</param>
		/// <param name="stTransaction">Transaction object to use for all commands (optional)</param>
		/// <returns>SqlCommand object used for INSERTing a DbSmsCompanyOrderGroupFilter</returns>
		protected static SqlCommand CreateInsert(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string strSql = "INSERT INTO [CompanyOrderGroupFilters] ([CompanyOrderGroupFilterID], [CompanyOrderGroupID], [CompanyOrderGroupPriority], [CompanyID], [ProductCategoryID], [ProductGroupID], [SpecieCode], [CypherType], [ProductTypeID], [ProductPackagingID], [ProductLocationID], [ProductAreaID], [CompanyOrderGroupFilterActive])\r\nVALUES (@CompanyOrderGroupFilterID, @CompanyOrderGroupID, @CompanyOrderGroupPriority, @CompanyID, @ProductCategoryID, @ProductGroupID, @SpecieCode, @CypherType, @ProductTypeID, @ProductPackagingID, @ProductLocationID, @ProductAreaID, @CompanyOrderGroupFilterActive)";

			return new SqlCommand(strSql, scConnection, stTransaction)
			{
				CommandTimeout = SQLTIMEOUT,
				Parameters = { 
					{ "@CompanyOrderGroupFilterID", SqlDbType.UniqueIdentifier },
					{ "@CompanyOrderGroupID", SqlDbType.UniqueIdentifier },
					{ "@CompanyOrderGroupPriority", SqlDbType.Int },
					{ "@CompanyID", SqlDbType.Int },
					{ "@ProductCategoryID", SqlDbType.UniqueIdentifier },
					{ "@ProductGroupID", SqlDbType.Int },
					{ "@SpecieCode", SqlDbType.SmallInt },
					{ "@CypherType", SqlDbType.NVarChar },
					{ "@ProductTypeID", SqlDbType.Int },
					{ "@ProductPackagingID", SqlDbType.Int },
					{ "@ProductLocationID", SqlDbType.Int },
					{ "@ProductAreaID", SqlDbType.Int },
					{ "@CompanyOrderGroupFilterActive", SqlDbType.Bit }
				}
			};
		}

		/// <summary>
		/// Creates a SqlCommand used for UPDATEing a record
		/// </summary>
		/// <param name="scConnection">Connection object to a database (must already be Open())</param>
		/// <param name="stTransaction">Transaction object to use for all commands (optional)</param>
		/// <returns>SqlCommand object used for UPDATEing a DbSmsCompanyOrderGroupFilter</returns>
		protected static SqlCommand CreateUpdate(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			// Every column except the key is overwritten. The key selects the row in the WHERE
			// clause.
			string strSql = "UPDATE [CompanyOrderGroupFilters]\r\nSET [CompanyOrderGroupID] = @CompanyOrderGroupID, [CompanyOrderGroupPriority] = @CompanyOrderGroupPriority, [CompanyID] = @CompanyID, [ProductCategoryID] = @ProductCategoryID, [ProductGroupID] = @ProductGroupID, [SpecieCode] = @SpecieCode, [CypherType] = @CypherType, [ProductTypeID] = @ProductTypeID, [ProductPackagingID] = @ProductPackagingID, [ProductLocationID] = @ProductLocationID, [ProductAreaID] = @ProductAreaID, [CompanyOrderGroupFilterActive] = @CompanyOrderGroupFilterActive\r\nWHERE ([CompanyOrderGroupFilterID] = @CompanyOrderGroupFilterID)";

			return new SqlCommand(strSql, scConnection, stTransaction)
			{
				CommandTimeout = SQLTIMEOUT,
				Parameters = { 
					{ "@CompanyOrderGroupFilterID", SqlDbType.UniqueIdentifier },
					{ "@CompanyOrderGroupID", SqlDbType.UniqueIdentifier },
					{ "@CompanyOrderGroupPriority", SqlDbType.Int },
					{ "@CompanyID", SqlDbType.Int },
					{ "@ProductCategoryID", SqlDbType.UniqueIdentifier },
					{ "@ProductGroupID", SqlDbType.Int },
					{ "@SpecieCode", SqlDbType.SmallInt },
					{ "@CypherType", SqlDbType.NVarChar },
					{ "@ProductTypeID", SqlDbType.Int },
					{ "@ProductPackagingID", SqlDbType.Int },
					{ "@ProductLocationID", SqlDbType.Int },
					{ "@ProductAreaID", SqlDbType.Int },
					{ "@CompanyOrderGroupFilterActive", SqlDbType.Bit }
				}
			};
		}
		
		/// <summary>
		/// Creates a SqlCommand used for DELETEing a record
		/// </summary>
		/// <param name="scConnection">Connection object to a database (must already be Open())</param>
		/// <param name="stTransaction">Transaction object to use for all commands (optional)</param>
		/// <returns>SqlCommand object used for DELETEing a DbSmsCompanyOrderGroupFilter</returns>
		protected static SqlCommand CreateDelete(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string strSql = "DELETE FROM [CompanyOrderGroupFilters]\r\nWHERE [CompanyOrderGroupFilterID] = @CompanyOrderGroupFilterID";

			return new SqlCommand(strSql, scConnection, stTransaction)
			{
				CommandTimeout = SQLTIMEOUT,
				Parameters = { 
					{ "@CompanyOrderGroupFilterID", SqlDbType.UniqueIdentifier }
				}
			};
		}

		/// <summary>
		/// Creates a SqlCommand used for MERGEing a record
		/// </summary>
		/// <param name="blnInsert">Whether to allow inserts</param>
		/// <param name="blnUpdate">Whether to allow updates</param>
		/// <param name="blnDelete">Whether to allow deletes</param>
		/// <param name="astrPartitionFields">Fields to use when partitioning a "Sync" for deleting records.</param>
		/// <param name="scConnection">Connection object to a database (must already be Open())</param>
		/// <param name="stTransaction">Transaction object to use for all commands (optional)</param>
		/// <returns>SqlCommand object used for MERGEing a DbSmsCompanyOrderGroupFilter</returns>
		protected static SqlCommand CreateBulkMerge(bool blnInsert, bool blnUpdate, bool blnDelete, string[] astrPartitionFields, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			// The NULL-to-NULL branch only matters for null keys; keys from this class are Guid
			// values and never null, so matching is by key equality. A target row may be updated
			// or deleted by only one source row, so duplicate keys whose flag is 1 make the MERGE
			// fail.
			string strSql = "DECLARE @Output TABLE([__Action__] NVARCHAR(10), [__RecordIndex__] BIGINT);\r\nMERGE INTO [CompanyOrderGroupFilters] AS d\r\nUSING [#Source] AS s\r\nON (((d.[CompanyOrderGroupFilterID] IS NOT NULL AND s.[CompanyOrderGroupFilterID] IS NOT NULL AND d.[CompanyOrderGroupFilterID] = s.[CompanyOrderGroupFilterID]) OR (d.[CompanyOrderGroupFilterID] IS NULL AND s.[CompanyOrderGroupFilterID] IS NULL)))\r\n";

			// Partitioning uses a special syntax structure
			if (astrPartitionFields != null && astrPartitionFields.Length > 0)
				strSql += "AND (" + string.Join(") AND (", astrPartitionFields.Select(strField => "d." + EscapeSqlName(strField) + " = s." + EscapeSqlName(strField)).ToArray()) + ")\r\n";

			// Insert specific
			if (blnInsert)
			{
				strSql += "WHEN NOT MATCHED BY TARGET\r\n";
				strSql += "    THEN INSERT ([CompanyOrderGroupFilterID], [CompanyOrderGroupID], [CompanyOrderGroupPriority], [CompanyID], [ProductCategoryID], [ProductGroupID], [SpecieCode], [CypherType], [ProductTypeID], [ProductPackagingID], [ProductLocationID], [ProductAreaID], [CompanyOrderGroupFilterActive])\r\n";
				strSql += "    VALUES (s.[CompanyOrderGroupFilterID], s.[CompanyOrderGroupID], s.[CompanyOrderGroupPriority], s.[CompanyID], s.[ProductCategoryID], s.[ProductGroupID], s.[SpecieCode], s.[CypherType], s.[ProductTypeID], s.[ProductPackagingID], s.[ProductLocationID], s.[ProductAreaID], s.[CompanyOrderGroupFilterActive])\r\n";
			}
			// Delete specific
			if (blnDelete)
			{
				// Special syntax for partitioning
				if (astrPartitionFields == null || astrPartitionFields.Length <= 0)
					strSql += "WHEN NOT MATCHED BY SOURCE\r\n";
				else
					strSql += "WHEN NOT MATCHED BY SOURCE AND (" + string.Join(") AND (", astrPartitionFields.Select(strField => "d." + EscapeSqlName(strField) + " = @" + strField).ToArray()) + ")\r\n";
				// With no partition fields, which is how BulkMerge always calls this, every table
				// row whose key is absent from #Source is deleted. Sync with an empty list
				// therefore empties the whole table.
				strSql += "    THEN DELETE\r\n";
			}

			// Update specific
			if (blnUpdate)
			{
				// The unqualified flag column resolves to #Source, since the target table has no
				// such column. A matched row with flag 0 takes no action and yields no output row,
				// so it is counted nowhere.
				strSql += "WHEN MATCHED AND " + EscapeSqlName(BULK_MERGE_MODIFIED_FLAG_FIELD) + " = 1\r\n";
				strSql += "    THEN UPDATE SET d.[CompanyOrderGroupID] = s.[CompanyOrderGroupID], d.[CompanyOrderGroupPriority] = s.[CompanyOrderGroupPriority], d.[CompanyID] = s.[CompanyID], d.[ProductCategoryID] = s.[ProductCategoryID], d.[ProductGroupID] = s.[ProductGroupID], d.[SpecieCode] = s.[SpecieCode], d.[CypherType] = s.[CypherType], d.[ProductTypeID] = s.[ProductTypeID], d.[ProductPackagingID] = s.[ProductPackagingID], d.[ProductLocationID] = s.[ProductLocationID], d.[ProductAreaID] = s.[ProductAreaID], d.[CompanyOrderGroupFilterActive] = s.[CompanyOrderGroupFilterActive]\r\n";
			}

			// The MERGE must end with the semicolon shown. Sending OUTPUT INTO a table variable
			// and then selecting it keeps the statement valid even if the target table has enabled
			// triggers, which rules out OUTPUT with no INTO. For deleted rows s.[__RecordIndex__]
			// is NULL, since no source row exists.
			strSql += "OUTPUT $action, s.[__RecordIndex__] INTO @Output;\r\n";

			// Return results
			strSql += "SELECT * FROM @Output";

			return new SqlCommand(strSql, scConnection, stTransaction)
			{
				CommandTimeout = SQLTIMEOUT
			};
		}

		/// <summary>
		/// Creates a SqlCommand used for DELETEing records based on the records in the source temp table
		/// </summary>
		/// <param name="scConnection">Connection object to a database (must already be Open())</param>
		/// <param name="stTransaction">Transaction object to use for all commands (optional)</param>
		/// <returns>SqlCommand object used for DELETEing DbSmsCompanyOrderGroupFilters</returns>
		protected static SqlCommand CreateBulkDelete(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			// The join deletes each matching target row once, however many source rows carry its
			// key.
			string strSql = "DELETE d\r\nFROM [CompanyOrderGroupFilters] d\r\nINNER JOIN [#Source] s ON (((d.[CompanyOrderGroupFilterID] IS NOT NULL AND s.[CompanyOrderGroupFilterID] IS NOT NULL AND d.[CompanyOrderGroupFilterID] = s.[CompanyOrderGroupFilterID]) OR (d.[CompanyOrderGroupFilterID] IS NULL AND s.[CompanyOrderGroupFilterID] IS NULL)))";

			return new SqlCommand(strSql, scConnection, stTransaction)
			{
				CommandTimeout = SQLTIMEOUT
			};
		}

		/// <summary>
		/// Escapes a SQL name (uses [ and ]).
		/// </summary>
		/// <param name="strName">The name to sanitize.</param>
		/// <returns>[<paramref name="strName" />] where any closing brackets are replaced by two closing brackets.</returns>
		protected static string EscapeSqlName(string strName)
		{
			// For example, a]b becomes [a]]b], so a closing bracket cannot end the quoted name
			// early.
			return "[" + strName.Replace("]", "]]") + "]";
		}



		/// <summary>
		/// Loads a list based on the CompanyOrderGroupFilterActive field
		/// </summary>
		/// <param name="scConnection">Connection object to a database (must already be Open())</param>
		/// <param name="stTransaction">Transaction object to use for all commands (optional)</param>
		/// <returns>A list of DbSmsCompanyOrderGroupFilter objects representing each matching record</returns>
		public static List<DbSmsCompanyOrderGroupFilter> LoadAllActive(SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			List<DbSmsCompanyOrderGroupFilter> loadAllActive;
				// The filter is literal SQL text with no parameters, so null is passed for
				// aspParams.
				using (SqlCommand scSelect = CreateSelect(new string[] { "[CompanyOrderGroupFilterActive] = 1" }, null, null, scConnection, stTransaction))
				{
				loadAllActive = LoadFromCommandList(scSelect);
				}
			return loadAllActive;
		}

		/// <summary>
		/// Loads a list asynchronously based on the CompanyOrderGroupFilterActive field
		/// </summary>
		/// <param name="scConnection">Connection object to a database (must already be Open())</param>
		/// <param name="stTransaction">Transaction object to use for all commands (optional)</param>
		/// <returns>A list of DbSmsCompanyOrderGroupFilter objects representing each matching record</returns>
		public static async Task<List<DbSmsCompanyOrderGroupFilter>> LoadAllActiveAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			List<DbSmsCompanyOrderGroupFilter> loadAllActive;
			using (SqlCommand scSelect = CreateSelect(new string[] { "[CompanyOrderGroupFilterActive] = 1" }, null, null, scConnection, stTransaction))
			{
				loadAllActive = await LoadFromCommandListAsync(scSelect);
			}
			return loadAllActive;
		}



		/// <summary>
		/// A class which holds the ordinal column number for each field within DbSmsCompanyOrderGroupFilter
		/// </summary>
		public sealed class Ordinals
		{
			public int FieldCompanyOrderGroupFilterID;
			public int FieldCompanyOrderGroupID;
			public int FieldCompanyOrderGroupPriority;
			public int FieldCompanyID;
			public int FieldProductCategoryID;
			public int FieldProductGroupID;
			public int FieldSpecieCode;
			public int FieldCypherType;
			public int FieldProductTypeID;
			public int FieldProductPackagingID;
			public int FieldProductLocationID;
			public int FieldProductAreaID;
			public int FieldCompanyOrderGroupFilterActive;
			
			public Ordinals(SqlDataReader drReader, string strFieldPrefix = null)
			{
				var lstColumns = new List<string>();
				for (int intColumn = 0, loopTo = drReader.FieldCount - 1; intColumn <= loopTo; intColumn++)
					lstColumns.Add(drReader.GetName(intColumn).ToLower());
				// Reader names are lower-cased, so the prefix must be lower case to match. For
				// example, prefix "f_" finds a column named F_CompanyID. Matching is exact, not by
				// substring. A repeated column name resolves to its first position.
				FieldCompanyOrderGroupFilterID = lstColumns.IndexOf((strFieldPrefix ?? "") + "companyordergroupfilterid");
				FieldCompanyOrderGroupID = lstColumns.IndexOf((strFieldPrefix ?? "") + "companyordergroupid");
				FieldCompanyOrderGroupPriority = lstColumns.IndexOf((strFieldPrefix ?? "") + "companyordergrouppriority");
				FieldCompanyID = lstColumns.IndexOf((strFieldPrefix ?? "") + "companyid");
				FieldProductCategoryID = lstColumns.IndexOf((strFieldPrefix ?? "") + "productcategoryid");
				FieldProductGroupID = lstColumns.IndexOf((strFieldPrefix ?? "") + "productgroupid");
				FieldSpecieCode = lstColumns.IndexOf((strFieldPrefix ?? "") + "speciecode");
				FieldCypherType = lstColumns.IndexOf((strFieldPrefix ?? "") + "cyphertype");
				FieldProductTypeID = lstColumns.IndexOf((strFieldPrefix ?? "") + "producttypeid");
				FieldProductPackagingID = lstColumns.IndexOf((strFieldPrefix ?? "") + "productpackagingid");
				FieldProductLocationID = lstColumns.IndexOf((strFieldPrefix ?? "") + "productlocationid");
				FieldProductAreaID = lstColumns.IndexOf((strFieldPrefix ?? "") + "productareaid");
				FieldCompanyOrderGroupFilterActive = lstColumns.IndexOf((strFieldPrefix ?? "") + "companyordergroupfilteractive");
			}
		}


		/// <summary>
		/// A structure for containing the return values of any methods that performed a merge/bulk-upload/update/insert/delete.
		/// </summary>
		public struct Changes
		{
			/// <summary>
			/// The number of inserted records, plus the number of updated records, plus the number of deleted records.
			/// </summary>
			public int Total;

			/// <summary>
			/// The number of records inserted.
			/// </summary>
			public int Inserted;

			/// <summary>
			/// The number of records updated.
			/// </summary>
			public int Updated;

			/// <summary>
			/// The number of records deleted.
			/// </summary>
			public int Deleted;

			public Changes(int intInserted, int intUpdated, int intDeleted)
			{
				// Total is computed once here. Later changes to the public count fields do not
				// update it. For example, Changes(2, 1, 0) has Total 3.
				Total = intInserted + intUpdated + intDeleted;
				Inserted = intInserted;
				Updated = intUpdated;
				Deleted = intDeleted;
			}
		}
	}
}
