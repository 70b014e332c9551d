/*
 * Maps rows of the SQL Server [Credits] table to change-tracked objects and writes them back one
 * at a time or in bulk. Rows read through CreateSelect become records that are neither new nor
 * dirty; property setters mark them dirty, and Save then issues an INSERT for new records or an
 * UPDATE for dirty ones. Bulk calls create a connection-scoped #Source temp table, fill it with
 * SqlBulkCopy, run a MERGE or joined DELETE against [Credits], copy generated IDs back by row
 * index, and drop the table. GetSalesCreditsForUpload loads approved, not yet exported credits in
 * a date range together with their lines, company and order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    /// <summary>
    /// Each instance mirrors one [Credits] row and raises PropertyChanged from its setters. The
    /// column order used by CreateSelect, the positional reader constructor, SetParamsInsert,
    /// SetParamsUpdate, SetRowMerge, CreateBulkMergeTable and the #Source definition must stay
    /// aligned, so adding or moving a column means changing all of them together.
    /// </summary>
    public class DbSmsCredits : System.ComponentModel.INotifyPropertyChanged
    {
        #region Fields

        /// <summary>
        /// Assigned to SqlCommand.CommandTimeout, which counts seconds, so each command built here
        /// may run for up to 30000 seconds before the client stops waiting.
        /// </summary>
        public const int SQLTIMEOUT = 30000;

        /// <summary>
        /// Name of the extra bit column in the merge upload and in #Source; the MERGE updates a
        /// matched row only when this column is 1, so clean records sent by Sync are matched but
        /// not rewritten.
        /// </summary>
        protected const string BULK_MERGE_MODIFIED_FLAG_FIELD = "__MODIFIED__";
        /// <summary>
        /// Bracketed column names in SELECT order; FieldLengths and FieldPrecisions are indexed in
        /// parallel with this array, so position 3 in each describes the same column,
        /// [CustomerReference].
        /// </summary>
        public static readonly string[] EscapedSelectFields = new string[] { "[CreditID]", "[CompanyID]", "[RequestedDate]", "[CustomerReference]", "[OrderID]", "[CreditReasonID]", "[Comment]", "[CreditApproved]", "[ApprovedByID]", "[Imported]", "[Restock]", "[CreditCreated]", "[CreditCreatedByID]", "[CreditInternalNote]", "[OrdersLocationID]", "[CreditOrderID]", "[DriverPickup]", "[ExternalCreditID]", "[CreditExportedBC]", "[CreditExportedBCDate]" };
        /// <summary>
        /// A null entry marks a column with no recorded length; the shortcuts below read only
        /// positions that hold a number.
        /// </summary>
        public static readonly int?[] FieldLengths = new int?[] { null, null, null, 20, null, null, 500, null, null, null, null, null, 18, 1000, null, null, null, 20, null, 7 };
        public static readonly int?[] FieldPrecisions = new int?[] { null, null, null, null, null, null, null, null, null, null, null, null, 0, null, null, null, null, null, null, null };
        /// <summary>
        /// These static initialisers run in declaration order, so they must stay below FieldLengths
        /// and FieldPrecisions or they would index a null array during type initialisation.
        /// Example: FieldLengths[3] is 20, so FieldLength_CustomerReference is 20.
        /// </summary>
        public static readonly int FieldLength_CustomerReference = Convert.ToInt32(FieldLengths[3]);
        public static readonly int FieldLength_Comment = Convert.ToInt32(FieldLengths[6]);
        public static readonly int FieldLength_CreditCreatedByID = Convert.ToInt32(FieldLengths[12]);
        public static readonly int FieldPrecision_CreditCreatedByID = Convert.ToInt32(FieldPrecisions[12]);
        public static readonly int FieldLength_CreditInternalNote = Convert.ToInt32(FieldLengths[13]);
        public static readonly int FieldLength_ExternalCreditID = Convert.ToInt32(FieldLengths[17]);
        public static readonly int FieldLength_CreditExportedBCDate = Convert.ToInt32(FieldLengths[19]);

        /// <summary>
        /// Identity of the row; it stays 0 on a record built with the parameterless constructor
        /// until Save or a bulk merge writes back the value generated by the database.
        /// </summary>
        private int m_intCreditID;
        private int m_intCompanyID;
        private System.DateTime m_dRequestedDate;
        private string m_strCustomerReference;
        private int m_intOrderID;
        private int? m_intCreditReasonID;
        private string m_strComment;
        private bool m_blnCreditApproved;
        private int? m_intApprovedByID;
        private bool? m_blnImported;
        private bool? m_blnRestock;
        private System.DateTime? m_dCreditCreated;
        private decimal? m_decCreditCreatedByID;
        private string m_strCreditInternalNote;
        private int? m_intOrdersLocationID;
        private int? m_intCreditOrderID;
        private bool m_blnDriverPickup;
        private string m_strExternalCreditID;
        private bool? m_blnCreditExportedBC;
        /// <summary>
        /// Staged as DATETIME2(7) in #Source and bound as DateTime2 in the commands, while
        /// RequestedDate and CreditCreated use DATETIME.
        /// </summary>
        private System.DateTime? m_dCreditExportedBCDate;
        /// <summary>
        /// True only for records built with the parameterless constructor. Save turns it into an
        /// INSERT, Delete ignores records that still carry it, and it is cleared only after a save
        /// or bulk merge completes.
        /// </summary>
        private bool m_blnIsNew;
        /// <summary>
        /// Set by every setter except CreditID when the value really changes. Save skips the UPDATE
        /// while it is false, the bulk Save filters on it, and SetRowMerge copies it into the
        /// __MODIFIED__ column.
        /// </summary>
        private bool m_blnIsDirty;
        /// <summary>
        /// Backing delegate for PropertyChanged; changed only through the compare-exchange loops
        /// below and read once into a local by RaisePropertyChanged.
        /// </summary>
        private System.ComponentModel.PropertyChangedEventHandler PropertyChangedEvent;

        #endregion

        #region Event Handlers

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged
        {
            // Lock-free subscribe: combine the new handler with a snapshot, then publish only if
            // the field still holds that snapshot. If another thread swapped the delegate in
            // between, CompareExchange returns the newer value and the loop retries with it, so no
            // concurrent subscription is lost.
            add
            {
                System.ComponentModel.PropertyChangedEventHandler oHandler = PropertyChangedEvent;
                System.ComponentModel.PropertyChangedEventHandler oHandler2;
                do
                {
                    oHandler2 = oHandler;
                    System.ComponentModel.PropertyChangedEventHandler oHandler3 = (System.ComponentModel.PropertyChangedEventHandler)Delegate.Combine(oHandler2, value);
                    oHandler = System.Threading.Interlocked.CompareExchange(ref PropertyChangedEvent, oHandler3, oHandler2);
                } while ((object)oHandler != (object)oHandler2);
            }
            // Same retry loop for unsubscribing; removing a handler that was never added leaves
            // the invocation list as it was.
            remove
            {
                System.ComponentModel.PropertyChangedEventHandler oHandler = PropertyChangedEvent;
                System.ComponentModel.PropertyChangedEventHandler oHandler2;
                do
                {
                    oHandler2 = oHandler;
                    System.ComponentModel.PropertyChangedEventHandler oHandler3 = (System.ComponentModel.PropertyChangedEventHandler)Delegate.Remove(oHandler2, value);
                    oHandler = System.Threading.Interlocked.CompareExchange(ref PropertyChangedEvent, oHandler3, oHandler2);
                } while ((object)oHandler != (object)oHandler2);
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Unlike the other setters this one does not mark the record dirty, so writing back a
        /// generated ID in Save or ProcessMerge does not queue another write; it still raises
        /// PropertyChanged.
        /// </summary>
        public int CreditID
        {
            get { return m_intCreditID; }
            set
            {
                if (!object.Equals((object)m_intCreditID, (object)value))
                {
                    m_intCreditID = value;
                    RaisePropertyChanged("CreditID");
                }
            }
        }

        public int CompanyID
        {
            get { return m_intCompanyID; }
            set
            {
                // Values are compared boxed with object.Equals, so assigning an equal value,
                // including null to null for the nullable and string properties, neither dirties
                // the record nor raises PropertyChanged. Every setter below follows the same
                // pattern.
                if (!object.Equals((object)m_intCompanyID, (object)value))
                {
                    m_intCompanyID = value;
                    m_blnIsDirty = true;
                    RaisePropertyChanged("CompanyID");
                }
            }
        }

        public System.DateTime RequestedDate
        {
            get { return m_dRequestedDate; }
            set
            {
                if (!object.Equals((object)m_dRequestedDate, (object)value))
                {
                    m_dRequestedDate = value;
                    m_blnIsDirty = true;
                    RaisePropertyChanged("RequestedDate");
                }
            }
        }

        /// <summary>
        /// The length in FieldLength_CustomerReference (20) is not checked here; a value of any
        /// length is stored and sent as it is.
        /// </summary>
        public string CustomerReference
        {
            get { return m_strCustomerReference; }
            set
            {
                if (!object.Equals((object)m_strCustomerReference, (object)value))
                {
                    m_strCustomerReference = value;
                    m_blnIsDirty = true;
                    RaisePropertyChanged("CustomerReference");
                }
            }
        }

        public int OrderID
        {
            get { return m_intOrderID; }
            set
            {
                if (!object.Equals((object)m_intOrderID, (object)value))
                {
                    m_intOrderID = value;
                    m_blnIsDirty = true;
                    RaisePropertyChanged("OrderID");
                }
            }
        }

        public int? CreditReasonID
        {
            get { return m_intCreditReasonID; }
            set
            {
                if (!object.Equals((object)m_intCreditReasonID, (object)value))
                {
                    m_intCreditReasonID = value;
                    m_blnIsDirty = true;
                    RaisePropertyChanged("CreditReasonID");
                }
            }
        }

        public string Comment
        {
            get { return m_strComment; }
            set
            {
                if (!object.Equals((object)m_strComment, (object)value))
                {
                    m_strComment = value;
                    m_blnIsDirty = true;
                    RaisePropertyChanged("Comment");
                }
            }
        }

        public bool CreditApproved
        {
            get { return m_blnCreditApproved; }
            set
            {
                if (!object.Equals((object)m_blnCreditApproved, (object)value))
                {
                    m_blnCreditApproved = value;
                    m_blnIsDirty = true;
                    RaisePropertyChanged("CreditApproved");
                }
            }
        }

        public int? ApprovedByID
        {
            get { return m_intApprovedByID; }
            set
            {
                if (!object.Equals((object)m_intApprovedByID, (object)value))
                {
                    m_intApprovedByID = value;
                    m_blnIsDirty = true;
                    RaisePropertyChanged("ApprovedByID");
                }
            }
        }

        public bool? Imported
        {
            get { return m_blnImported; }
            set
            {
                if (!object.Equals((object)m_blnImported, (object)value))
                {
                    m_blnImported = value;
                    m_blnIsDirty = true;
                    RaisePropertyChanged("Imported");
                }
            }
        }

        public bool? Restock
        {
            get { return m_blnRestock; }
            set
            {
                if (!object.Equals((object)m_blnRestock, (object)value))
                {
                    m_blnRestock = value;
                    m_blnIsDirty = true;
                    RaisePropertyChanged("Restock");
                }
            }
        }

        public System.DateTime? CreditCreated
        {
            get { return m_dCreditCreated; }
            set
            {
                if (!object.Equals((object)m_dCreditCreated, (object)value))
                {
                    m_dCreditCreated = value;
                    m_blnIsDirty = true;
                    RaisePropertyChanged("CreditCreated");
                }
            }
        }

        /// <summary>
        /// Held as decimal? to match its DECIMAL column; FieldLength_CreditCreatedByID and
        /// FieldPrecision_CreditCreatedByID give 18 and 0 for it.
        /// </summary>
        public decimal? CreditCreatedByID
        {
            get { return m_decCreditCreatedByID; }
            set
            {
                if (!object.Equals((object)m_decCreditCreatedByID, (object)value))
                {
                    m_decCreditCreatedByID = value;
                    m_blnIsDirty = true;
                    RaisePropertyChanged("CreditCreatedByID");
                }
            }
        }

        public string CreditInternalNote
        {
            get { return m_strCreditInternalNote; }
            set
            {
                if (!object.Equals((object)m_strCreditInternalNote, (object)value))
                {
                    m_strCreditInternalNote = value;
                    m_blnIsDirty = true;
                    RaisePropertyChanged("CreditInternalNote");
                }
            }
        }

        public int? OrdersLocationID
        {
            get { return m_intOrdersLocationID; }
            set
            {
                if (!object.Equals((object)m_intOrdersLocationID, (object)value))
                {
                    m_intOrdersLocationID = value;
                    m_blnIsDirty = true;
                    RaisePropertyChanged("OrdersLocationID");
                }
            }
        }

        public int? CreditOrderID
        {
            get { return m_intCreditOrderID; }
            set
            {
                if (!object.Equals((object)m_intCreditOrderID, (object)value))
                {
                    m_intCreditOrderID = value;
                    m_blnIsDirty = true;
                    RaisePropertyChanged("CreditOrderID");
                }
            }
        }

        public bool DriverPickup
        {
            get { return m_blnDriverPickup; }
            set
            {
                if (!object.Equals((object)m_blnDriverPickup, (object)value))
                {
                    m_blnDriverPickup = value;
                    m_blnIsDirty = true;
                    RaisePropertyChanged("DriverPickup");
                }
            }
        }

        public string ExternalCreditID
        {
            get { return m_strExternalCreditID; }
            set
            {
                if (!object.Equals((object)m_strExternalCreditID, (object)value))
                {
                    m_strExternalCreditID = value;
                    m_blnIsDirty = true;
                    RaisePropertyChanged("ExternalCreditID");
                }
            }
        }

        public bool? CreditExportedBC
        {
            get { return m_blnCreditExportedBC; }
            set
            {
                if (!object.Equals((object)m_blnCreditExportedBC, (object)value))
                {
                    m_blnCreditExportedBC = value;
                    m_blnIsDirty = true;
                    RaisePropertyChanged("CreditExportedBC");
                }
            }
        }

        public System.DateTime? CreditExportedBCDate
        {
            get { return m_dCreditExportedBCDate; }
            set
            {
                if (!object.Equals((object)m_dCreditExportedBCDate, (object)value))
                {
                    m_dCreditExportedBCDate = value;
                    m_blnIsDirty = true;
                    RaisePropertyChanged("CreditExportedBCDate");
                }
            }
        }
        #endregion

        #region Collections

        /// <summary>
        /// Related data carried beside the row; no save, merge or delete method here reads it.
        /// Within this class only GetSalesCreditsForUpload fills it, and it stays null unless
        /// assigned.
        /// </summary>
        private System.Collections.Generic.List<DbSmsCreditLines> _SalesCreditLines;

        public System.Collections.Generic.List<DbSmsCreditLines> SalesCreditLines
        {
            get { return _SalesCreditLines; }
            set { _SalesCreditLines = value; }
        }

        /// <summary>
        /// Like SalesCreditLines, Customer and Order are filled by GetSalesCreditsForUpload and are
        /// never written back by Save or the bulk methods.
        /// </summary>
        private DbSmsCompany _Customer;

        public DbSmsCompany Customer
        {
            get { return _Customer; }
            set { _Customer = value; }
        }

        private DbSmsOrders _Order;

        public DbSmsOrders Order
        {
            get { return _Order; }
            set { _Order = value; }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Starts a record that is new and clean: Save inserts it regardless of the dirty flag, and
        /// every field holds its default (CreditID 0, dates DateTime.MinValue, nullable fields
        /// null) until set.
        /// </summary>
        public DbSmsCredits()
        {
            m_blnIsNew = true;
        }

        /// <summary>
        /// Reads one row whose columns sit at fixed positions 0 to 19 in the order CreateSelect
        /// emits them. The record starts neither new nor dirty, so a later Save writes only after a
        /// setter changes something; fields are assigned directly, so no PropertyChanged is raised.
        /// </summary>
        protected DbSmsCredits(System.Data.SqlClient.SqlDataReader drReader)
        {
            // Columns without an IsDBNull check are treated as NOT NULL; a DBNull in one of them
            // makes Convert throw InvalidCastException.
            m_intCreditID = Convert.ToInt32(drReader[0]);
            m_intCompanyID = Convert.ToInt32(drReader[1]);
            m_dRequestedDate = Convert.ToDateTime(drReader[2]);
            // Convert.ToString turns DBNull into an empty string, so a NULL CustomerReference or
            // Comment loads as an empty string rather than null and is later written back that
            // way.
            m_strCustomerReference = System.Convert.ToString(drReader[3]);
            m_intOrderID = Convert.ToInt32(drReader[4]);
            // Nullable columns test IsDBNull first and keep null instead of converting.
            m_intCreditReasonID = drReader.IsDBNull(5) ? (int?)null : Convert.ToInt32(drReader[5]);
            m_strComment = System.Convert.ToString(drReader[6]);
            m_blnCreditApproved = Convert.ToBoolean(drReader[7]);
            m_intApprovedByID = drReader.IsDBNull(8) ? (int?)null : Convert.ToInt32(drReader[8]);
            m_blnImported = drReader.IsDBNull(9) ? (bool?)null : Convert.ToBoolean(drReader[9]);
            m_blnRestock = drReader.IsDBNull(10) ? (bool?)null : Convert.ToBoolean(drReader[10]);
            m_dCreditCreated = drReader.IsDBNull(11) ? (System.DateTime?)null : Convert.ToDateTime(drReader[11]);
            m_decCreditCreatedByID = drReader.IsDBNull(12) ? (decimal?)null : Convert.ToDecimal(drReader[12]);
            m_strCreditInternalNote = drReader.IsDBNull(13) ? null : Convert.ToString(drReader[13]);
            m_intOrdersLocationID = drReader.IsDBNull(14) ? (int?)null : Convert.ToInt32(drReader[14]);
            m_intCreditOrderID = drReader.IsDBNull(15) ? (int?)null : Convert.ToInt32(drReader[15]);
            m_blnDriverPickup = Convert.ToBoolean(drReader[16]);
            m_strExternalCreditID = drReader.IsDBNull(17) ? null : Convert.ToString(drReader[17]);
            m_blnCreditExportedBC = drReader.IsDBNull(18) ? (bool?)null : Convert.ToBoolean(drReader[18]);
            m_dCreditExportedBCDate = drReader.IsDBNull(19) ? (System.DateTime?)null : Convert.ToDateTime(drReader[19]);
        }

        /// <summary>
        /// Reads a row whose column positions were looked up by name, so it works with result sets
        /// from other queries or joins. A column the reader lacks has ordinal -1 and is skipped,
        /// leaving that field at its default; the record is neither new nor dirty. Build one
        /// Ordinals per reader and reuse it for every row.
        /// </summary>
        public DbSmsCredits(System.Data.SqlClient.SqlDataReader drReader, Ordinals oOrdinals)
        {
            if (oOrdinals.FieldCreditID > -1)
            {
                m_intCreditID = Convert.ToInt32(drReader[oOrdinals.FieldCreditID]);
            }
            if (oOrdinals.FieldCompanyID > -1)
            {
                m_intCompanyID = Convert.ToInt32(drReader[oOrdinals.FieldCompanyID]);
            }
            if (oOrdinals.FieldRequestedDate > -1)
            {
                m_dRequestedDate = Convert.ToDateTime(drReader[oOrdinals.FieldRequestedDate]);
            }
            if (oOrdinals.FieldCustomerReference > -1)
            {
                m_strCustomerReference = System.Convert.ToString(drReader[oOrdinals.FieldCustomerReference]);
            }
            if (oOrdinals.FieldOrderID > -1)
            {
                m_intOrderID = Convert.ToInt32(drReader[oOrdinals.FieldOrderID]);
            }
            if (oOrdinals.FieldCreditReasonID > -1)
            {
                m_intCreditReasonID = drReader.IsDBNull(oOrdinals.FieldCreditReasonID) ? (int?)null : Convert.ToInt32(drReader[oOrdinals.FieldCreditReasonID]);
            }
            if (oOrdinals.FieldComment > -1)
            {
                m_strComment = System.Convert.ToString(drReader[oOrdinals.FieldComment]);
            }
            if (oOrdinals.FieldCreditApproved > -1)
            {
                m_blnCreditApproved = Convert.ToBoolean(drReader[oOrdinals.FieldCreditApproved]);
            }
            if (oOrdinals.FieldApprovedByID > -1)
            {
                m_intApprovedByID = drReader.IsDBNull(oOrdinals.FieldApprovedByID) ? (int?)null : Convert.ToInt32(drReader[oOrdinals.FieldApprovedByID]);
            }
            if (oOrdinals.FieldImported > -1)
            {
                m_blnImported = drReader.IsDBNull(oOrdinals.FieldImported) ? (bool?)null : Convert.ToBoolean(drReader[oOrdinals.FieldImported]);
            }
            if (oOrdinals.FieldRestock > -1)
            {
                m_blnRestock = drReader.IsDBNull(oOrdinals.FieldRestock) ? (bool?)null : Convert.ToBoolean(drReader[oOrdinals.FieldRestock]);
            }
            if (oOrdinals.FieldCreditCreated > -1)
            {
                m_dCreditCreated = drReader.IsDBNull(oOrdinals.FieldCreditCreated) ? (System.DateTime?)null : Convert.ToDateTime(drReader[oOrdinals.FieldCreditCreated]);
            }
            if (oOrdinals.FieldCreditCreatedByID > -1)
            {
                m_decCreditCreatedByID = drReader.IsDBNull(oOrdinals.FieldCreditCreatedByID) ? (decimal?)null : Convert.ToDecimal(drReader[oOrdinals.FieldCreditCreatedByID]);
            }
            if (oOrdinals.FieldCreditInternalNote > -1)
            {
                m_strCreditInternalNote = drReader.IsDBNull(oOrdinals.FieldCreditInternalNote) ? null : Convert.ToString(drReader[oOrdinals.FieldCreditInternalNote]);
            }
            if (oOrdinals.FieldOrdersLocationID > -1)
            {
                m_intOrdersLocationID = drReader.IsDBNull(oOrdinals.FieldOrdersLocationID) ? (int?)null : Convert.ToInt32(drReader[oOrdinals.FieldOrdersLocationID]);
            }
            if (oOrdinals.FieldCreditOrderID > -1)
            {
                m_intCreditOrderID = drReader.IsDBNull(oOrdinals.FieldCreditOrderID) ? (int?)null : Convert.ToInt32(drReader[oOrdinals.FieldCreditOrderID]);
            }
            if (oOrdinals.FieldDriverPickup > -1)
            {
                m_blnDriverPickup = Convert.ToBoolean(drReader[oOrdinals.FieldDriverPickup]);
            }
            if (oOrdinals.FieldExternalCreditID > -1)
            {
                m_strExternalCreditID = drReader.IsDBNull(oOrdinals.FieldExternalCreditID) ? null : Convert.ToString(drReader[oOrdinals.FieldExternalCreditID]);
            }
            if (oOrdinals.FieldCreditExportedBC > -1)
            {
                m_blnCreditExportedBC = drReader.IsDBNull(oOrdinals.FieldCreditExportedBC) ? (bool?)null : Convert.ToBoolean(drReader[oOrdinals.FieldCreditExportedBC]);
            }
            if (oOrdinals.FieldCreditExportedBCDate > -1)
            {
                m_dCreditExportedBCDate = drReader.IsDBNull(oOrdinals.FieldCreditExportedBCDate) ? (System.DateTime?)null : Convert.ToDateTime(drReader[oOrdinals.FieldCreditExportedBCDate]);
            }
        }

        /// <summary>
        /// Holds the ordinal of each [Credits] column within a particular reader, or -1 when the
        /// reader has no such column.
        /// </summary>
        public sealed class Ordinals
        {
            public int FieldCreditID;
            public int FieldCompanyID;
            public int FieldRequestedDate;
            public int FieldCustomerReference;
            public int FieldOrderID;
            public int FieldCreditReasonID;
            public int FieldComment;
            public int FieldCreditApproved;
            public int FieldApprovedByID;
            public int FieldImported;
            public int FieldRestock;
            public int FieldCreditCreated;
            public int FieldCreditCreatedByID;
            public int FieldCreditInternalNote;
            public int FieldOrdersLocationID;
            public int FieldCreditOrderID;
            public int FieldDriverPickup;
            public int FieldExternalCreditID;
            public int FieldCreditExportedBC;
            public int FieldCreditExportedBCDate;
            /// <summary>
            /// Names are lowercased before lookup while strFieldPrefix is not, so the prefix must
            /// be lowercase: with prefix "c_" a column named C_CreditID resolves, but prefix "C_"
            /// finds nothing. IndexOf compares whole names, so "creditcreated" never matches
            /// "creditcreatedbyid", and when two columns share a name the first one wins.
            /// </summary>
            public Ordinals(System.Data.SqlClient.SqlDataReader drReader, string strFieldPrefix = null)
            {
                System.Collections.Generic.List<string> oFieldList = new System.Collections.Generic.List<string>();
                for (int intIndex = 0; intIndex <= drReader.FieldCount - 1; intIndex += 1)
                {
                    oFieldList.Add(drReader.GetName(intIndex).ToLower());
                }
                FieldCreditID = oFieldList.IndexOf((strFieldPrefix ?? string.Empty) + "creditid");
                FieldCompanyID = oFieldList.IndexOf((strFieldPrefix ?? string.Empty) + "companyid");
                FieldRequestedDate = oFieldList.IndexOf((strFieldPrefix ?? string.Empty) + "requesteddate");
                FieldCustomerReference = oFieldList.IndexOf((strFieldPrefix ?? string.Empty) + "customerreference");
                FieldOrderID = oFieldList.IndexOf((strFieldPrefix ?? string.Empty) + "orderid");
                FieldCreditReasonID = oFieldList.IndexOf((strFieldPrefix ?? string.Empty) + "creditreasonid");
                FieldComment = oFieldList.IndexOf((strFieldPrefix ?? string.Empty) + "comment");
                FieldCreditApproved = oFieldList.IndexOf((strFieldPrefix ?? string.Empty) + "creditapproved");
                FieldApprovedByID = oFieldList.IndexOf((strFieldPrefix ?? string.Empty) + "approvedbyid");
                FieldImported = oFieldList.IndexOf((strFieldPrefix ?? string.Empty) + "imported");
                FieldRestock = oFieldList.IndexOf((strFieldPrefix ?? string.Empty) + "restock");
                FieldCreditCreated = oFieldList.IndexOf((strFieldPrefix ?? string.Empty) + "creditcreated");
                FieldCreditCreatedByID = oFieldList.IndexOf((strFieldPrefix ?? string.Empty) + "creditcreatedbyid");
                FieldCreditInternalNote = oFieldList.IndexOf((strFieldPrefix ?? string.Empty) + "creditinternalnote");
                FieldOrdersLocationID = oFieldList.IndexOf((strFieldPrefix ?? string.Empty) + "orderslocationid");
                FieldCreditOrderID = oFieldList.IndexOf((strFieldPrefix ?? string.Empty) + "creditorderid");
                FieldDriverPickup = oFieldList.IndexOf((strFieldPrefix ?? string.Empty) + "driverpickup");
                FieldExternalCreditID = oFieldList.IndexOf((strFieldPrefix ?? string.Empty) + "externalcreditid");
                FieldCreditExportedBC = oFieldList.IndexOf((strFieldPrefix ?? string.Empty) + "creditexportedbc");
                FieldCreditExportedBCDate = oFieldList.IndexOf((strFieldPrefix ?? string.Empty) + "creditexportedbcdate");
            }
        }

        /// <summary>
        /// Counts reported by a bulk merge; the default value, with all four counts at 0, is what a
        /// merge that changed nothing returns.
        /// </summary>
        public struct Changes
        {
            public int Total;
            public int Inserted;
            public int Updated;
            public int Deleted;
            public Changes(int intInserted, int intUpdated, int intDeleted)
            {
                // checked makes an overflowing sum throw OverflowException instead of wrapping to
                // a negative total.
                Total = checked(intInserted + intUpdated + intDeleted);
                Inserted = intInserted;
                Updated = intUpdated;
                Deleted = intDeleted;
            }
        }
        #endregion

        #region Save/Delete

        /// <summary>
        /// Reads the delegate into a local once, so a handler removed on another thread between the
        /// null test and Invoke cannot cause a NullReferenceException. Handlers run synchronously
        /// on the setter's thread, after the field and dirty flag have already changed, so an
        /// exception in a handler leaves the new value in place.
        /// </summary>
        protected void RaisePropertyChanged(string strPropertyName)
        {
            System.ComponentModel.PropertyChangedEventHandler oHandler = this.PropertyChangedEvent;
            if ((oHandler != null))
            {
                oHandler.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(strPropertyName));
            }
        }

        /// <summary>
        /// Fills parameters by position, so index i must match the i-th parameter declared in
        /// CreateInsert. CreditID is absent because the database generates it, which puts every
        /// column one place lower than in SetParamsUpdate; empty nullable fields become
        /// DBNull.Value.
        /// </summary>
        protected void SetParamsInsert(System.Data.SqlClient.SqlCommand scCommand)
        {
            scCommand.Parameters[0].Value = m_intCompanyID;
            scCommand.Parameters[1].Value = m_dRequestedDate;
            scCommand.Parameters[2].Value = m_strCustomerReference;
            scCommand.Parameters[3].Value = m_intOrderID;
            scCommand.Parameters[4].Value = m_intCreditReasonID.HasValue ? (object)m_intCreditReasonID : DBNull.Value;
            scCommand.Parameters[5].Value = m_strComment;
            scCommand.Parameters[6].Value = m_blnCreditApproved;
            scCommand.Parameters[7].Value = m_intApprovedByID.HasValue ? (object)m_intApprovedByID : DBNull.Value;
            scCommand.Parameters[8].Value = m_blnImported.HasValue ? (object)m_blnImported : DBNull.Value;
            scCommand.Parameters[9].Value = m_blnRestock.HasValue ? (object)m_blnRestock : DBNull.Value;
            scCommand.Parameters[10].Value = m_dCreditCreated.HasValue ? (object)m_dCreditCreated : DBNull.Value;
            scCommand.Parameters[11].Value = m_decCreditCreatedByID.HasValue ? (object)m_decCreditCreatedByID : DBNull.Value;
            scCommand.Parameters[12].Value = m_strCreditInternalNote ?? (object)DBNull.Value;
            scCommand.Parameters[13].Value = m_intOrdersLocationID.HasValue ? (object)m_intOrdersLocationID : DBNull.Value;
            scCommand.Parameters[14].Value = m_intCreditOrderID.HasValue ? (object)m_intCreditOrderID : DBNull.Value;
            scCommand.Parameters[15].Value = m_blnDriverPickup;
            scCommand.Parameters[16].Value = m_strExternalCreditID ?? (object)DBNull.Value;
            scCommand.Parameters[17].Value = m_blnCreditExportedBC.HasValue ? (object)m_blnCreditExportedBC : DBNull.Value;
            scCommand.Parameters[18].Value = m_dCreditExportedBCDate.HasValue ? (object)m_dCreditExportedBCDate : DBNull.Value;
        }

        protected void SetParamsUpdate(System.Data.SqlClient.SqlCommand scCommand)
        {
            scCommand.Parameters[0].Value = m_intCreditID;
            scCommand.Parameters[1].Value = m_intCompanyID;
            scCommand.Parameters[2].Value = m_dRequestedDate;
            scCommand.Parameters[3].Value = m_strCustomerReference;
            scCommand.Parameters[4].Value = m_intOrderID;
            scCommand.Parameters[5].Value = m_intCreditReasonID.HasValue ? (object)m_intCreditReasonID : DBNull.Value;
            scCommand.Parameters[6].Value = m_strComment;
            scCommand.Parameters[7].Value = m_blnCreditApproved;
            scCommand.Parameters[8].Value = m_intApprovedByID.HasValue ? (object)m_intApprovedByID : DBNull.Value;
            scCommand.Parameters[9].Value = m_blnImported.HasValue ? (object)m_blnImported : DBNull.Value;
            scCommand.Parameters[10].Value = m_blnRestock.HasValue ? (object)m_blnRestock : DBNull.Value;
            scCommand.Parameters[11].Value = m_dCreditCreated.HasValue ? (object)m_dCreditCreated : DBNull.Value;
            scCommand.Parameters[12].Value = m_decCreditCreatedByID.HasValue ? (object)m_decCreditCreatedByID : DBNull.Value;
            scCommand.Parameters[13].Value = m_strCreditInternalNote ?? (object)DBNull.Value;
            scCommand.Parameters[14].Value = m_intOrdersLocationID.HasValue ? (object)m_intOrdersLocationID : DBNull.Value;
            scCommand.Parameters[15].Value = m_intCreditOrderID.HasValue ? (object)m_intCreditOrderID : DBNull.Value;
            scCommand.Parameters[16].Value = m_blnDriverPickup;
            scCommand.Parameters[17].Value = m_strExternalCreditID ?? (object)DBNull.Value;
            scCommand.Parameters[18].Value = m_blnCreditExportedBC.HasValue ? (object)m_blnCreditExportedBC : DBNull.Value;
            scCommand.Parameters[19].Value = m_dCreditExportedBCDate.HasValue ? (object)m_dCreditExportedBCDate : DBNull.Value;
        }

        protected void SetParamsDelete(System.Data.SqlClient.SqlCommand scCommand)
        {
            scCommand.Parameters[0].Value = m_intCreditID;
        }

        /// <summary>
        /// Writes one upload row for the merge by index: columns 0 to 19 follow
        /// CreateBulkMergeTable, and column 20 is the __MODIFIED__ flag that decides whether a
        /// matched row is updated. CreditID is written even for new records, where it is 0.
        /// </summary>
        protected void SetRowMerge(System.Data.DataRow drRow)
        {
            drRow[0] = m_intCreditID;
            drRow[1] = m_intCompanyID;
            drRow[2] = m_dRequestedDate;
            drRow[3] = m_strCustomerReference;
            drRow[4] = m_intOrderID;
            drRow[5] = m_intCreditReasonID.HasValue ? (object)m_intCreditReasonID : DBNull.Value;
            drRow[6] = m_strComment;
            drRow[7] = m_blnCreditApproved;
            drRow[8] = m_intApprovedByID.HasValue ? (object)m_intApprovedByID : DBNull.Value;
            drRow[9] = m_blnImported.HasValue ? (object)m_blnImported : DBNull.Value;
            drRow[10] = m_blnRestock.HasValue ? (object)m_blnRestock : DBNull.Value;
            drRow[11] = m_dCreditCreated.HasValue ? (object)m_dCreditCreated : DBNull.Value;
            drRow[12] = m_decCreditCreatedByID.HasValue ? (object)m_decCreditCreatedByID : DBNull.Value;
            drRow[13] = m_strCreditInternalNote ?? (object)DBNull.Value;
            drRow[14] = m_intOrdersLocationID.HasValue ? (object)m_intOrdersLocationID : DBNull.Value;
            drRow[15] = m_intCreditOrderID.HasValue ? (object)m_intCreditOrderID : DBNull.Value;
            drRow[16] = m_blnDriverPickup;
            drRow[17] = m_strExternalCreditID ?? (object)DBNull.Value;
            drRow[18] = m_blnCreditExportedBC.HasValue ? (object)m_blnCreditExportedBC : DBNull.Value;
            drRow[19] = m_dCreditExportedBCDate.HasValue ? (object)m_dCreditExportedBCDate : DBNull.Value;
            drRow[20] = m_blnIsDirty;
        }

        /// <summary>
        /// Fills the single CreditID column of the key-only table built by CreateBulkDeleteTable.
        /// </summary>
        protected void SetRowDelete(System.Data.DataRow drRow)
        {
            drRow[0] = m_intCreditID;
        }

        /// <summary>
        /// Counts every row of [Credits] with no filter; the unboxing cast to int works because
        /// COUNT(*) returns an int.
        /// </summary>
        public static int GetCount(System.Data.SqlClient.SqlConnection scConnection, System.Data.SqlClient.SqlTransaction stTransaction = null)
        {
            using (System.Data.SqlClient.SqlCommand scCommand = CreateCount(null, null, scConnection, stTransaction))
            {
                return (int)LoadFromScalar(scCommand);
            }
        }

        /// <summary>
        /// Same count as GetCount with the query awaited.
        /// </summary>
        public static async System.Threading.Tasks.Task<int> GetCountAsync(System.Data.SqlClient.SqlConnection scConnection, System.Data.SqlClient.SqlTransaction stTransaction = null)
        {
            using (System.Data.SqlClient.SqlCommand scCommand = CreateCount(null, null, scConnection, stTransaction))
            {
                return (int)await LoadFromScalarAsync(scCommand);
            }
        }

        #endregion

        #region Load

        /// <summary>
        /// Loads the whole table in no guaranteed order, since no ORDER BY is given.
        /// </summary>
        public static System.Collections.Generic.List<DbSmsCredits> LoadAll(System.Data.SqlClient.SqlConnection scConnection, System.Data.SqlClient.SqlTransaction stTransaction = null)
        {
            using (System.Data.SqlClient.SqlCommand scCommand = CreateSelect(null, null, null, scConnection, stTransaction))
            {
                return LoadFromCommandList(scCommand);
            }
        }

        public static async System.Threading.Tasks.Task<System.Collections.Generic.List<DbSmsCredits>> LoadAllAsync(System.Data.SqlClient.SqlConnection scConnection, System.Data.SqlClient.SqlTransaction stTransaction = null)
        {
            using (System.Data.SqlClient.SqlCommand scCommand = CreateSelect(null, null, null, scConnection, stTransaction))
            {
                return await LoadFromCommandListAsync(scCommand);
            }
        }

        /// <summary>
        /// The ID is bound as an Int parameter rather than written into the WHERE text; returns
        /// null when no row has that ID.
        /// </summary>
        public static DbSmsCredits LoadByID(int intCreditID, System.Data.SqlClient.SqlConnection scConnection, System.Data.SqlClient.SqlTransaction stTransaction = null)
        {
            using (System.Data.SqlClient.SqlCommand scCommand = CreateSelect(new string[] { "[CreditID] = @CreditID" }, new System.Data.SqlClient.SqlParameter[] { CreateParam("@CreditID", System.Data.SqlDbType.Int, intCreditID) }, null, scConnection, stTransaction))
            {
                return LoadFromCommand(scCommand);
            }
        }

        /// <summary>
        /// Asynchronous form of LoadByID with the same null result when nothing matches.
        /// </summary>
        public static async System.Threading.Tasks.Task<DbSmsCredits> LoadByIDAsync(int intCreditID, System.Data.SqlClient.SqlConnection scConnection, System.Data.SqlClient.SqlTransaction stTransaction = null)
        {
            using (System.Data.SqlClient.SqlCommand scCommand = CreateSelect(new string[] { "[CreditID] = @CreditID" }, new System.Data.SqlClient.SqlParameter[] { CreateParam("@CreditID", System.Data.SqlDbType.Int, intCreditID) }, null, scConnection, stTransaction))
            {
                return await LoadFromCommandAsync(scCommand);
            }
        }

        /// <summary>
        /// Chooses INSERT for a new record, UPDATE for a dirty existing one, and nothing for a
        /// clean existing one. The flags are reset only after the command returns, so if it throws
        /// the record keeps its state and the same Save can be tried again.
        /// </summary>
        public void Save(System.Data.SqlClient.SqlConnection scConnection, System.Data.SqlClient.SqlTransaction stTransaction = null)
        {
            if (m_blnIsNew)
            {
                using (System.Data.SqlClient.SqlCommand scCommand = CreateInsert(scConnection, stTransaction))
                {
                    SetParamsInsert(scCommand);
                    // The insert batch ends with SELECT * FROM @Output, returning one row whose
                    // only column is the new identity; assigning it through the property also
                    // raises PropertyChanged for CreditID.
                    using (System.Data.SqlClient.SqlDataReader drReader = scCommand.ExecuteReader())
                    {
                        try
                        {
                            if (drReader.Read())
                            {
                                CreditID = Convert.ToInt32(drReader[0]);
                            }
                        }
                        finally
                        {
                            drReader.Close();
                        }
                    }
                    // Cleared even if no row came back, in which case CreditID keeps its previous
                    // value.
                    m_blnIsNew = false;
                    m_blnIsDirty = false;
                }
            }
            else
            {
                if (m_blnIsDirty)
                {
                    using (System.Data.SqlClient.SqlCommand scCommand = CreateUpdate(scConnection, stTransaction))
                    {
                        SetParamsUpdate(scCommand);
                        scCommand.ExecuteNonQuery();
                        m_blnIsNew = false;
                        m_blnIsDirty = false;
                    }
                }
            }
        }

        /// <summary>
        /// Same decision and flag handling as Save, with the database calls awaited.
        /// </summary>
        public async System.Threading.Tasks.Task SaveAsync(System.Data.SqlClient.SqlConnection scConnection, System.Data.SqlClient.SqlTransaction stTransaction = null)
        {
            if (m_blnIsNew)
            {
                using (System.Data.SqlClient.SqlCommand scCommand = CreateInsert(scConnection, stTransaction))
                {
                    SetParamsInsert(scCommand);
                    using (System.Data.SqlClient.SqlDataReader drReader = await scCommand.ExecuteReaderAsync())
                    {
                        try
                        {
                            if (await drReader.ReadAsync())
                            {
                                CreditID = Convert.ToInt32(drReader[0]);
                            }
                        }
                        finally
                        {
                            drReader.Close();
                        }
                    }
                    m_blnIsNew = false;
                    m_blnIsDirty = false;
                }
            }
            else
            {
                if (m_blnIsDirty)
                {
                    using (System.Data.SqlClient.SqlCommand scCommand = CreateUpdate(scConnection, stTransaction))
                    {
                        SetParamsUpdate(scCommand);
                        await scCommand.ExecuteNonQueryAsync();
                        m_blnIsNew = false;
                        m_blnIsDirty = false;
                    }
                }
            }
        }

        /// <summary>
        /// A record that was never saved has no row, so nothing is sent. The record's flags are
        /// left unchanged after the delete.
        /// </summary>
        public void Delete(System.Data.SqlClient.SqlConnection scConnection, System.Data.SqlClient.SqlTransaction stTransaction = null)
        {
            if (!m_blnIsNew)
            {
                using (System.Data.SqlClient.SqlCommand scCommand = CreateDelete(scConnection, stTransaction))
                {
                    SetParamsDelete(scCommand);
                    scCommand.ExecuteNonQuery();
                }
            }
        }

        public async System.Threading.Tasks.Task DeleteAsync(System.Data.SqlClient.SqlConnection scConnection, System.Data.SqlClient.SqlTransaction stTransaction = null)
        {
            if (!m_blnIsNew)
            {
                using (System.Data.SqlClient.SqlCommand scCommand = CreateDelete(scConnection, stTransaction))
                {
                    SetParamsDelete(scCommand);
                    await scCommand.ExecuteNonQueryAsync();
                }
            }
        }
        #endregion

        #region BulkSave

        /// <summary>
        /// Sends only new or dirty records, keeping their list order, with insert and update
        /// enabled and delete disabled, so rows missing from the list are left alone. Example: of
        /// five records, two new and one dirty, three are uploaded with record indexes 0 to 2, and
        /// the two inserts receive their CreditIDs through ProcessMerge. An empty selection still
        /// creates, merges against and drops the temp table, returning zero counts.
        /// </summary>
        public static Changes Save(System.Collections.Generic.List<DbSmsCredits> lstRecords, System.Data.SqlClient.SqlConnection scConnection, System.Data.SqlClient.SqlTransaction stTransaction = null)
        {
            System.Collections.Generic.LinkedList<DbSmsCredits> lstChanged = new System.Collections.Generic.LinkedList<DbSmsCredits>();
            foreach (DbSmsCredits tRecord in lstRecords)
            {
                if (tRecord.m_blnIsNew || tRecord.m_blnIsDirty)
                {
                    lstChanged.AddLast(tRecord);
                }
            }
            return BulkMerge(lstChanged.ToArray(), true, true, false, scConnection, stTransaction);
        }

        public static async System.Threading.Tasks.Task<Changes> SaveAsync(System.Collections.Generic.List<DbSmsCredits> lstRecords, System.Data.SqlClient.SqlConnection scConnection, System.Data.SqlClient.SqlTransaction stTransaction = null)
        {
            System.Collections.Generic.LinkedList<DbSmsCredits> lstChanged = new System.Collections.Generic.LinkedList<DbSmsCredits>();
            foreach (DbSmsCredits tRecord in lstRecords)
            {
                if (tRecord.m_blnIsNew || tRecord.m_blnIsDirty)
                {
                    lstChanged.AddLast(tRecord);
                }
            }
            return await BulkMergeAsync(lstChanged.ToArray(), true, true, false, scConnection, stTransaction);
        }

        /// <summary>
        /// Uploads every record with delete enabled and no partition fields, so any [Credits] row
        /// whose CreditID is not in the list is deleted; an empty list therefore deletes every row.
        /// Clean records are matched but not updated because their __MODIFIED__ flag is 0.
        /// </summary>
        public static Changes Sync(System.Collections.Generic.List<DbSmsCredits> lstRecords, System.Data.SqlClient.SqlConnection scConnection, System.Data.SqlClient.SqlTransaction stTransaction = null)
        {
            return BulkMerge(lstRecords.ToArray(), true, true, true, scConnection, stTransaction);
        }

        public static async System.Threading.Tasks.Task<Changes> SyncAsync(System.Collections.Generic.List<DbSmsCredits> lstRecords, System.Data.SqlClient.SqlConnection scConnection, System.Data.SqlClient.SqlTransaction stTransaction = null)
        {
            return await BulkMergeAsync(lstRecords.ToArray(), true, true, true, scConnection, stTransaction);
        }

        /// <summary>
        /// Deletes the rows whose CreditIDs appear in the list and returns the number of rows
        /// removed; IDs with no row match nothing. The records' flags are not touched.
        /// </summary>
        public static int Delete(System.Collections.Generic.List<DbSmsCredits> lstRecords, System.Data.SqlClient.SqlConnection scConnection, System.Data.SqlClient.SqlTransaction stTransaction = null)
        {
            return BulkDelete(lstRecords.ToArray(), scConnection, stTransaction);
        }

        public static async System.Threading.Tasks.Task<int> DeleteAsync(System.Collections.Generic.List<DbSmsCredits> lstRecords, System.Data.SqlClient.SqlConnection scConnection, System.Data.SqlClient.SqlTransaction stTransaction = null)
        {
            return await BulkDeleteAsync(lstRecords.ToArray(), scConnection, stTransaction);
        }

        /// <summary>
        /// Runs entirely on one connection because #Source is a local temp table visible only to
        /// the session that created it. The table is created before the try, so a failure there
        /// propagates directly with nothing to drop. Every record is marked saved and clean only
        /// after the merge succeeds, including records the merge left unchanged.
        /// </summary>
        protected static Changes BulkMerge(DbSmsCredits[] atRecords, bool blnInsert, bool blnUpdate, bool blnDelete, System.Data.SqlClient.SqlConnection scConnection, System.Data.SqlClient.SqlTransaction stTransaction)
        {
            Changes oChanges = new Changes();
            System.Exception exCurrent = null;
            CreateMergeSourceTempTable(scConnection, stTransaction);
            try
            {
                UploadMergeRecordsToTemp(atRecords, scConnection, stTransaction);
                using (System.Data.SqlClient.SqlCommand scMerge = CreateBulkMerge(blnInsert, blnUpdate, blnDelete, null, scConnection, stTransaction))
                {
                    oChanges = ProcessMerge(atRecords, scMerge, scConnection, stTransaction);
                }
            }
            catch (System.Exception ex)
            {
                exCurrent = ex;
            }
            finally
            {
                // The table is dropped on success, and after a failure when no transaction was
                // passed. After a failure inside a caller's transaction the drop is skipped,
                // leaving cleanup to that transaction, whose rollback also undoes the table's
                // creation.
                if (exCurrent is null || stTransaction is null)
                {
                    DropSourceTempTable(scConnection, stTransaction);
                }
            }
            // The caught exception is rethrown only after the finally block has run, so the caller
            // sees the merge failure after cleanup and the records keep their flags.
            if (exCurrent is object)
            {
                throw exCurrent;
            }
            foreach (DbSmsCredits oRecord in atRecords)
            {
                oRecord.m_blnIsNew = false;
                oRecord.m_blnIsDirty = false;
            }
            return oChanges;
        }

        /// <summary>
        /// Same sequence as BulkMerge with creation, upload and merge awaited; the drop in the
        /// finally block runs synchronously.
        /// </summary>
        protected static async System.Threading.Tasks.Task<Changes> BulkMergeAsync(DbSmsCredits[] atRecords, bool blnInsert, bool blnUpdate, bool blnDelete, System.Data.SqlClient.SqlConnection scConnection, System.Data.SqlClient.SqlTransaction stTransaction)
        {
            Changes oChanges = new Changes();
            System.Exception exCurrent = null;
            await CreateMergeSourceTempTableAsync(scConnection, stTransaction);
            try
            {
                await UploadMergeRecordsToTempAsync(atRecords, scConnection, stTransaction);
                using (System.Data.SqlClient.SqlCommand scMerge = CreateBulkMerge(blnInsert, blnUpdate, blnDelete, null, scConnection, stTransaction))
                {
                    oChanges = await ProcessMergeAsync(atRecords, scMerge, scConnection, stTransaction);
                }
            }
            catch (System.Exception ex)
            {
                exCurrent = ex;
            }
            finally
            {
                if (exCurrent is null || stTransaction is null)
                {
                    DropSourceTempTable(scConnection, stTransaction);
                }
            }
            if (exCurrent is object)
            {
                throw exCurrent;
            }
            foreach (DbSmsCredits oRecord in atRecords)
            {
                oRecord.m_blnIsNew = false;
                oRecord.m_blnIsDirty = false;
            }
            return oChanges;
        }

        /// <summary>
        /// Uploads only the keys into a one-column #Source and deletes every [Credits] row joined
        /// to them, returning the affected row count from ExecuteNonQuery. The DataTable is
        /// released once its rows reach the server, before the DELETE runs; cleanup and rethrow
        /// follow the same rules as BulkMerge.
        /// </summary>
        protected static int BulkDelete(DbSmsCredits[] atRecords, System.Data.SqlClient.SqlConnection scConnection, System.Data.SqlClient.SqlTransaction stTransaction)
        {
            int intAffected = default(int);
            System.Exception exCurrent = null;
            CreateDeleteSourceTempTable(scConnection, stTransaction);
            try
            {
                System.Data.DataTable dtRecords = CreateBulkDeleteTable();
                try
                {
                    foreach (DbSmsCredits oRecord in atRecords)
                    {
                        System.Data.DataRow drRow = dtRecords.NewRow();
                        oRecord.SetRowDelete(drRow);
                        dtRecords.Rows.Add(drRow);
                    }
                    using (System.Data.SqlClient.SqlBulkCopy scBulkCopy = new System.Data.SqlClient.SqlBulkCopy(scConnection, System.Data.SqlClient.SqlBulkCopyOptions.Default, stTransaction))
                    {
                        // Mapping columns by name makes the copy independent of the column order
                        // in the target table.
                        scBulkCopy.DestinationTableName = "#Source";
                        try
                        {
                            foreach (System.Data.DataColumn dcColumn in dtRecords.Columns)
                            {
                                scBulkCopy.ColumnMappings.Add(new System.Data.SqlClient.SqlBulkCopyColumnMapping(dcColumn.ColumnName, dcColumn.ColumnName));
                            }
                        }
                        finally
                        {
                        }
                        scBulkCopy.WriteToServer(dtRecords);
                    }
                }
                finally
                {
                    // Disposed in a finally block so the in-memory table is released even when the
                    // bulk copy fails.
                    if (dtRecords is object) ((System.IDisposable)dtRecords).Dispose();
                }
                using (System.Data.SqlClient.SqlCommand scBulkDelete = CreateBulkDelete(scConnection, stTransaction))
                {
                    intAffected = scBulkDelete.ExecuteNonQuery();
                }
            }
            catch (System.Exception ex)
            {
                exCurrent = ex;
            }
            finally
            {
                if (exCurrent is null || stTransaction is null)
                {
                    DropSourceTempTable(scConnection, stTransaction);
                }
            }
            if (exCurrent is object)
            {
                throw exCurrent;
            }
            return intAffected;
        }

        /// <summary>
        /// Asynchronous form of BulkDelete with the same staging, drop and rethrow rules.
        /// </summary>
        protected static async System.Threading.Tasks.Task<int> BulkDeleteAsync(DbSmsCredits[] atRecords, System.Data.SqlClient.SqlConnection scConnection, System.Data.SqlClient.SqlTransaction stTransaction)
        {
            int intAffected = default(int);
            System.Exception exCurrent = null;
            await CreateDeleteSourceTempTableAsync(scConnection, stTransaction);
            try
            {
                System.Data.DataTable dtRecords = CreateBulkDeleteTable();
                try
                {
                    foreach (DbSmsCredits oRecord in atRecords)
                    {
                        System.Data.DataRow drRow = dtRecords.NewRow();
                        oRecord.SetRowDelete(drRow);
                        dtRecords.Rows.Add(drRow);
                    }
                    using (System.Data.SqlClient.SqlBulkCopy scBulkCopy = new System.Data.SqlClient.SqlBulkCopy(scConnection, System.Data.SqlClient.SqlBulkCopyOptions.Default, stTransaction))
                    {
                        scBulkCopy.DestinationTableName = "#Source";
                        try
                        {
                            foreach (System.Data.DataColumn dcColumn in dtRecords.Columns)
                            {
                                scBulkCopy.ColumnMappings.Add(new System.Data.SqlClient.SqlBulkCopyColumnMapping(dcColumn.ColumnName, dcColumn.ColumnName));
                            }
                        }
                        finally
                        {
                        }
                        await scBulkCopy.WriteToServerAsync(dtRecords);
                    }
                }
                finally
                {
                    if (dtRecords is object) ((System.IDisposable)dtRecords).Dispose();
                }
                using (System.Data.SqlClient.SqlCommand scBulkDelete = CreateBulkDelete(scConnection, stTransaction))
                {
                    intAffected = await scBulkDelete.ExecuteNonQueryAsync();
                }
            }
            catch (System.Exception ex)
            {
                exCurrent = ex;
            }
            finally
            {
                if (exCurrent is null || stTransaction is null)
                {
                    DropSourceTempTable(scConnection, stTransaction);
                }
            }
            if (exCurrent is object)
            {
                throw exCurrent;
            }
            return intAffected;
        }

        /// <summary>
        /// Each output row holds the affected CreditID, the MERGE action and the source row's
        /// __RecordIndex__. That index comes from the IDENTITY(0, 1) column filled in upload order,
        /// and the code uses it as the record's position in atRecords; for example, the output row
        /// (57, INSERT, 1) sets atRecords[1].CreditID to 57. Deleted rows have no source row, so
        /// their index is NULL and no record is touched, but they are still counted.
        /// </summary>
        protected static Changes ProcessMerge(DbSmsCredits[] atRecords, System.Data.SqlClient.SqlCommand scMerge, System.Data.SqlClient.SqlConnection scConnection, System.Data.SqlClient.SqlTransaction stTransaction)
        {
            int intInserted = default(int), intUpdated = default(int), intDeleted = default(int);
            using (System.Data.SqlClient.SqlDataReader drResults = scMerge.ExecuteReader())
            {
                try
                {
                    while (drResults.Read())
                    {
                        if (!drResults.IsDBNull(2))
                        {
                            // For updates this writes back the ID the record already had; for
                            // inserts it supplies the generated one.
                            atRecords[Convert.ToInt32(drResults[2])].CreditID = Convert.ToInt32(drResults[0]);
                        }
                        // $action yields INSERT, UPDATE or DELETE in upper case, so the value is
                        // lowercased before comparison; any other value is counted nowhere.
                        switch (Convert.ToString(drResults[1]).ToLower() ?? "")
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
                    drResults.Close();
                }
            }
            // Total is computed from the three counts by the Changes constructor, which throws if
            // their sum overflows.
            return new Changes(intInserted, intUpdated, intDeleted);
        }

        protected static async System.Threading.Tasks.Task<Changes> ProcessMergeAsync(DbSmsCredits[] atRecords, System.Data.SqlClient.SqlCommand scMerge, System.Data.SqlClient.SqlConnection scConnection, System.Data.SqlClient.SqlTransaction stTransaction)
        {
            int intInserted = default(int), intUpdated = default(int), intDeleted = default(int);
            using (System.Data.SqlClient.SqlDataReader drResults = await scMerge.ExecuteReaderAsync())
            {
                try
                {
                    while (await drResults.ReadAsync())
                    {
                        if (!drResults.IsDBNull(2))
                        {
                            atRecords[Convert.ToInt32(drResults[2])].CreditID = Convert.ToInt32(drResults[0]);
                        }
                        switch (Convert.ToString(drResults[1]).ToLower() ?? "")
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
                    drResults.Close();
                }
            }
            return new Changes(intInserted, intUpdated, intDeleted);
        }

        /// <summary>
        /// Builds the whole batch in memory as a DataTable before a single SqlBulkCopy call, so
        /// memory grows with the number of records. Columns are mapped by name, which leaves the
        /// identity column __RecordIndex__ out of the copy so the server numbers the rows itself.
        /// </summary>
        protected static void UploadMergeRecordsToTemp(DbSmsCredits[] atRecords, System.Data.SqlClient.SqlConnection scConnection, System.Data.SqlClient.SqlTransaction stTransaction)
        {
            using (System.Data.DataTable dtRecords = CreateBulkMergeTable())
            {
                foreach (DbSmsCredits oRecord in atRecords)
                {
                    System.Data.DataRow drRow = dtRecords.NewRow();
                    oRecord.SetRowMerge(drRow);
                    dtRecords.Rows.Add(drRow);
                }
                // Runs under the caller's transaction when one is given, so the uploaded rows are
                // visible to the MERGE that follows on the same connection.
                using (System.Data.SqlClient.SqlBulkCopy scBulkCopy = new System.Data.SqlClient.SqlBulkCopy(scConnection, System.Data.SqlClient.SqlBulkCopyOptions.Default, stTransaction))
                {
                    scBulkCopy.DestinationTableName = "#Source";
                    try
                    {
                        foreach (System.Data.DataColumn dcColumn in dtRecords.Columns)
                        {
                            scBulkCopy.ColumnMappings.Add(new System.Data.SqlClient.SqlBulkCopyColumnMapping(dcColumn.ColumnName, dcColumn.ColumnName));
                        }
                    }
                    finally
                    {
                    }
                    scBulkCopy.WriteToServer(dtRecords);
                }
            }
        }

        /// <summary>
        /// Asynchronous form of UploadMergeRecordsToTemp; the batch is still built fully in memory
        /// first.
        /// </summary>
        protected static async System.Threading.Tasks.Task UploadMergeRecordsToTempAsync(DbSmsCredits[] atRecords, System.Data.SqlClient.SqlConnection scConnection, System.Data.SqlClient.SqlTransaction stTransaction)
        {
            using (System.Data.DataTable dtRecords = CreateBulkMergeTable())
            {
                foreach (DbSmsCredits oRecord in atRecords)
                {
                    System.Data.DataRow drRow = dtRecords.NewRow();
                    oRecord.SetRowMerge(drRow);
                    dtRecords.Rows.Add(drRow);
                }
                using (System.Data.SqlClient.SqlBulkCopy scBulkCopy = new System.Data.SqlClient.SqlBulkCopy(scConnection, System.Data.SqlClient.SqlBulkCopyOptions.Default, stTransaction))
                {
                    scBulkCopy.DestinationTableName = "#Source";
                    try
                    {
                        foreach (System.Data.DataColumn dcColumn in dtRecords.Columns)
                        {
                            scBulkCopy.ColumnMappings.Add(new System.Data.SqlClient.SqlBulkCopyColumnMapping(dcColumn.ColumnName, dcColumn.ColumnName));
                        }
                    }
                    finally
                    {
                    }
                    await scBulkCopy.WriteToServerAsync(dtRecords);
                }
            }
        }

        /// <summary>
        /// Creates the session-scoped #Source table the MERGE reads from. Its name is fixed, so
        /// while one exists on a connection, another bulk call on that connection fails at CREATE
        /// TABLE, and bulk calls must not overlap on one connection. __RecordIndex__ numbers
        /// uploaded rows from 0, and __MODIFIED__ carries each record's dirty flag.
        /// </summary>
        protected static void CreateMergeSourceTempTable(System.Data.SqlClient.SqlConnection scConnection, System.Data.SqlClient.SqlTransaction stTransaction)
        {
            string strTempTableSql = "CREATE TABLE [#Source] ([CreditID] INT, [CompanyID] INT, [RequestedDate] DATETIME, [CustomerReference] VARCHAR(MAX), [OrderID] INT, [CreditReasonID] INT, [Comment] VARCHAR(MAX), [CreditApproved] BIT, [ApprovedByID] INT, [Imported] BIT, [Restock] BIT, [CreditCreated] DATETIME, [CreditCreatedByID] DECIMAL(29,9), [CreditInternalNote] NVARCHAR(MAX), [OrdersLocationID] INT, [CreditOrderID] INT, [DriverPickup] BIT, [ExternalCreditID] NVARCHAR(MAX), [CreditExportedBC] BIT, [CreditExportedBCDate] DATETIME2(7), [__RecordIndex__] BIGINT IDENTITY(0, 1), [__MODIFIED__] BIT NOT NULL)";
            using (System.Data.SqlClient.SqlCommand scCommand = new System.Data.SqlClient.SqlCommand(strTempTableSql, scConnection, stTransaction))
            {
                scCommand.CommandTimeout = SQLTIMEOUT;
                scCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Asynchronous form of CreateMergeSourceTempTable with the same table definition.
        /// </summary>
        protected static async System.Threading.Tasks.Task CreateMergeSourceTempTableAsync(System.Data.SqlClient.SqlConnection scConnection, System.Data.SqlClient.SqlTransaction stTransaction)
        {
            string strTempTableSql = "CREATE TABLE [#Source] ([CreditID] INT, [CompanyID] INT, [RequestedDate] DATETIME, [CustomerReference] VARCHAR(MAX), [OrderID] INT, [CreditReasonID] INT, [Comment] VARCHAR(MAX), [CreditApproved] BIT, [ApprovedByID] INT, [Imported] BIT, [Restock] BIT, [CreditCreated] DATETIME, [CreditCreatedByID] DECIMAL(29,9), [CreditInternalNote] NVARCHAR(MAX), [OrdersLocationID] INT, [CreditOrderID] INT, [DriverPickup] BIT, [ExternalCreditID] NVARCHAR(MAX), [CreditExportedBC] BIT, [CreditExportedBCDate] DATETIME2(7), [__RecordIndex__] BIGINT IDENTITY(0, 1), [__MODIFIED__] BIT NOT NULL)";
            using (System.Data.SqlClient.SqlCommand scCommand = new System.Data.SqlClient.SqlCommand(strTempTableSql, scConnection, stTransaction))
            {
                scCommand.CommandTimeout = SQLTIMEOUT;
                await scCommand.ExecuteNonQueryAsync();
            }
        }

        /// <summary>
        /// Key-only staging table for BulkDelete; it shares the #Source name with the merge table,
        /// so the two cannot exist together on one connection.
        /// </summary>
        protected static void CreateDeleteSourceTempTable(System.Data.SqlClient.SqlConnection scConnection, System.Data.SqlClient.SqlTransaction stTransaction)
        {
            string strTempTableSql = "CREATE TABLE [#Source] ([CreditID] INT)";
            using (System.Data.SqlClient.SqlCommand scCommand = new System.Data.SqlClient.SqlCommand(strTempTableSql, scConnection, stTransaction))
            {
                scCommand.CommandTimeout = SQLTIMEOUT;
                scCommand.ExecuteNonQuery();
            }
        }

        protected static async System.Threading.Tasks.Task CreateDeleteSourceTempTableAsync(System.Data.SqlClient.SqlConnection scConnection, System.Data.SqlClient.SqlTransaction stTransaction)
        {
            string strTempTableSql = "CREATE TABLE [#Source] ([CreditID] INT)";
            using (System.Data.SqlClient.SqlCommand scCommand = new System.Data.SqlClient.SqlCommand(strTempTableSql, scConnection, stTransaction))
            {
                scCommand.CommandTimeout = SQLTIMEOUT;
                await scCommand.ExecuteNonQueryAsync();
            }
        }

        /// <summary>
        /// Removes #Source so the next bulk call on the same connection can create it again.
        /// </summary>
        protected static void DropSourceTempTable(System.Data.SqlClient.SqlConnection scConnection, System.Data.SqlClient.SqlTransaction stTransaction)
        {
            string strDropTempTableSql = "DROP TABLE [#Source]";
            using (System.Data.SqlClient.SqlCommand scCommand = new System.Data.SqlClient.SqlCommand(strDropTempTableSql, scConnection, stTransaction))
            {
                scCommand.CommandTimeout = SQLTIMEOUT;
                scCommand.ExecuteNonQuery();
            }
        }

        protected static async System.Threading.Tasks.Task DropSourceTempTableAsync(System.Data.SqlClient.SqlConnection scConnection, System.Data.SqlClient.SqlTransaction stTransaction)
        {
            string strDropTempTableSql = "DROP TABLE [#Source]";
            using (System.Data.SqlClient.SqlCommand scCommand = new System.Data.SqlClient.SqlCommand(strDropTempTableSql, scConnection, stTransaction))
            {
                scCommand.CommandTimeout = SQLTIMEOUT;
                await scCommand.ExecuteNonQueryAsync();
            }
        }

        /// <summary>
        /// Column names must match #Source because the bulk copy maps by name, and positions 0 to
        /// 20 must match SetRowMerge, which writes by index. Empty nullable fields are stored as
        /// DBNull in these plainly typed columns.
        /// </summary>
        protected static System.Data.DataTable CreateBulkMergeTable()
        {
            return new System.Data.DataTable("Credits") { Columns = { { "CreditID", typeof(int) }, { "CompanyID", typeof(int) }, { "RequestedDate", typeof(System.DateTime) }, { "CustomerReference", typeof(string) }, { "OrderID", typeof(int) }, { "CreditReasonID", typeof(int) }, { "Comment", typeof(string) }, { "CreditApproved", typeof(bool) }, { "ApprovedByID", typeof(int) }, { "Imported", typeof(bool) }, { "Restock", typeof(bool) }, { "CreditCreated", typeof(System.DateTime) }, { "CreditCreatedByID", typeof(decimal) }, { "CreditInternalNote", typeof(string) }, { "OrdersLocationID", typeof(int) }, { "CreditOrderID", typeof(int) }, { "DriverPickup", typeof(bool) }, { "ExternalCreditID", typeof(string) }, { "CreditExportedBC", typeof(bool) }, { "CreditExportedBCDate", typeof(System.DateTime) }, { BULK_MERGE_MODIFIED_FLAG_FIELD, typeof(bool) } } };
        }

        /// <summary>
        /// Single-column table matching the key-only #Source created by
        /// CreateDeleteSourceTempTable.
        /// </summary>
        protected static System.Data.DataTable CreateBulkDeleteTable()
        {
            return new System.Data.DataTable("Credits") { Columns = { { "CreditID", typeof(int) } } };
        }
        #endregion

        #region "General Methods"

        /// <summary>
        /// Returns the first column of the first row, or null when the result set is empty.
        /// </summary>
        protected static object LoadFromScalar(System.Data.SqlClient.SqlCommand scCommand)
        {
            return scCommand.ExecuteScalar();
        }

        protected static async System.Threading.Tasks.Task<object> LoadFromScalarAsync(System.Data.SqlClient.SqlCommand scCommand)
        {
            return await scCommand.ExecuteScalarAsync();
        }

        /// <summary>
        /// Builds a record from the first row only and ignores any others; returns null when the
        /// query yields no row. It uses the positional reader constructor, so the command must
        /// select the columns in CreateSelect's order.
        /// </summary>
        protected static DbSmsCredits LoadFromCommand(System.Data.SqlClient.SqlCommand scCommand)
        {
            DbSmsCredits oRecord = null;
            using (System.Data.SqlClient.SqlDataReader drReader = scCommand.ExecuteReader())
            {
                try
                {
                    if (drReader.Read())
                    {
                        oRecord = new DbSmsCredits(drReader);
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
        /// Asynchronous form of LoadFromCommand with the same single-row and null rules.
        /// </summary>
        protected static async System.Threading.Tasks.Task<DbSmsCredits> LoadFromCommandAsync(System.Data.SqlClient.SqlCommand scCommand)
        {
            DbSmsCredits oRecord = null;
            using (System.Data.SqlClient.SqlDataReader drReader = await scCommand.ExecuteReaderAsync())
            {
                try
                {
                    if (await drReader.ReadAsync())
                    {
                        oRecord = new DbSmsCredits(drReader);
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
        /// Collects every row into a new list; an empty result gives an empty list, never null.
        /// </summary>
        protected static System.Collections.Generic.List<DbSmsCredits> LoadFromCommandList(System.Data.SqlClient.SqlCommand scCommand)
        {
            System.Collections.Generic.List<DbSmsCredits> lstRecords = new System.Collections.Generic.List<DbSmsCredits>();
            using (System.Data.SqlClient.SqlDataReader drReader = scCommand.ExecuteReader())
            {
                try
                {
                    while (drReader.Read())
                    {
                        lstRecords.Add(new DbSmsCredits(drReader));
                    }
                }
                finally
                {
                    drReader.Close();
                }
            }
            return lstRecords;
        }

        protected static async System.Threading.Tasks.Task<System.Collections.Generic.List<DbSmsCredits>> LoadFromCommandListAsync(System.Data.SqlClient.SqlCommand scCommand)
        {
            System.Collections.Generic.List<DbSmsCredits> lstRecords = new System.Collections.Generic.List<DbSmsCredits>();
            using (System.Data.SqlClient.SqlDataReader drReader = await scCommand.ExecuteReaderAsync())
            {
                try
                {
                    while (await drReader.ReadAsync())
                    {
                        lstRecords.Add(new DbSmsCredits(drReader));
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
        /// Builds a typed parameter with its value already set, ready to pass to CreateSelect or
        /// CreateCount.
        /// </summary>
        protected static System.Data.SqlClient.SqlParameter CreateParam(string strName, System.Data.SqlDbType sdtType, object objValue)
        {
            return new System.Data.SqlClient.SqlParameter(strName, sdtType) { Value = objValue };
        }

        /// <summary>
        /// Each WHERE fragment is wrapped in parentheses and joined with AND, so an OR inside one
        /// fragment keeps its meaning. Fragments go into the SQL text verbatim, so values are
        /// passed through aspParams, as LoadByID does.
        /// </summary>
        protected static System.Data.SqlClient.SqlCommand CreateCount(string[] astrWhere, System.Data.SqlClient.SqlParameter[] aspParams, System.Data.SqlClient.SqlConnection scConnection, System.Data.SqlClient.SqlTransaction stTransaction)
        {
            string strSql = "SELECT COUNT(*)\r\nFROM [Credits]";
            if (astrWhere is object && astrWhere.Length > 0)
            {
                strSql += "\r\nWHERE (" + string.Join(")\r\nAND (", astrWhere) + ")";
            }
            System.Data.SqlClient.SqlCommand scCommand = new System.Data.SqlClient.SqlCommand(strSql, scConnection, stTransaction);
            scCommand.CommandTimeout = SQLTIMEOUT;
            if (aspParams is object && aspParams.Length > 0)
            {
                scCommand.Parameters.AddRange(aspParams);
            }
            return scCommand;
        }

        protected static System.Data.SqlClient.SqlCommand CreateSelect(string[] astrWhere, System.Data.SqlClient.SqlParameter[] aspParams, string[] astrSort, System.Data.SqlClient.SqlConnection scConnection, System.Data.SqlClient.SqlTransaction stTransaction)
        {
            return CreateSelect(astrWhere, aspParams, astrSort, -1, scConnection, stTransaction);
        }

        protected static System.Data.SqlClient.SqlCommand CreateSelect(string[] astrWhere, System.Data.SqlClient.SqlParameter[] aspParams, string[] astrSort, int intLimit, System.Data.SqlClient.SqlConnection scConnection, System.Data.SqlClient.SqlTransaction stTransaction)
        {
            string strSql;
            if (intLimit < 0)
            {
                strSql = "SELECT ";
            }
            else
            {
                strSql = "SELECT TOP (" + Convert.ToString(intLimit) + ") ";
            }
            strSql += "[CreditID], [CompanyID], [RequestedDate], [CustomerReference], [OrderID], [CreditReasonID], [Comment], [CreditApproved], [ApprovedByID], [Imported], [Restock], [CreditCreated], [CreditCreatedByID], [CreditInternalNote], [OrdersLocationID], [CreditOrderID], [DriverPickup], [ExternalCreditID], [CreditExportedBC], [CreditExportedBCDate]\r\nFROM [Credits]";
            if (astrWhere is object && astrWhere.Length > 0)
            {
                strSql += "\r\nWHERE (" + string.Join(")\r\nAND (", astrWhere) + ")";
            }
            if (astrSort is object && astrSort.Length > 0)
            {
                strSql += "\r\nORDER BY " + string.Join(", ", astrSort);
            }
            System.Data.SqlClient.SqlCommand scCommand = new System.Data.SqlClient.SqlCommand(strSql, scConnection, stTransaction);
            scCommand.CommandTimeout = SQLTIMEOUT;
            if (aspParams is object && aspParams.Length > 0)
            {
                scCommand.Parameters.AddRange(aspParams);
            }
            return scCommand;
        }

        /// <summary>
        /// Inserts without CreditID and captures the generated value through OUTPUT INTO a table
        /// variable, then returns it with a final SELECT, so Save reads it like any query row.
        /// Parameters are declared in the same order SetParamsInsert fills them by index.
        /// </summary>
        protected static System.Data.SqlClient.SqlCommand CreateInsert(System.Data.SqlClient.SqlConnection scConnection, System.Data.SqlClient.SqlTransaction stTransaction)
        {
            string strSql = "DECLARE @Output TABLE([CreditID] INT);\r\nINSERT INTO [Credits] ([CompanyID], [RequestedDate], [CustomerReference], [OrderID], [CreditReasonID], [Comment], [CreditApproved], [ApprovedByID], [Imported], [Restock], [CreditCreated], [CreditCreatedByID], [CreditInternalNote], [OrdersLocationID], [CreditOrderID], [DriverPickup], [ExternalCreditID], [CreditExportedBC], [CreditExportedBCDate])\r\nOUTPUT INSERTED.[CreditID] INTO @Output\r\nVALUES (@CompanyID, @RequestedDate, @CustomerReference, @OrderID, @CreditReasonID, @Comment, @CreditApproved, @ApprovedByID, @Imported, @Restock, @CreditCreated, @CreditCreatedByID, @CreditInternalNote, @OrdersLocationID, @CreditOrderID, @DriverPickup, @ExternalCreditID, @CreditExportedBC, @CreditExportedBCDate);\r\nSELECT * FROM @Output";
            return new System.Data.SqlClient.SqlCommand(strSql, scConnection, stTransaction) { CommandTimeout = SQLTIMEOUT, Parameters = { { "@CompanyID", System.Data.SqlDbType.Int }, { "@RequestedDate", System.Data.SqlDbType.DateTime }, { "@CustomerReference", System.Data.SqlDbType.NVarChar }, { "@OrderID", System.Data.SqlDbType.Int }, { "@CreditReasonID", System.Data.SqlDbType.Int }, { "@Comment", System.Data.SqlDbType.NVarChar }, { "@CreditApproved", System.Data.SqlDbType.Bit }, { "@ApprovedByID", System.Data.SqlDbType.Int }, { "@Imported", System.Data.SqlDbType.Bit }, { "@Restock", System.Data.SqlDbType.Bit }, { "@CreditCreated", System.Data.SqlDbType.DateTime }, { "@CreditCreatedByID", System.Data.SqlDbType.Decimal }, { "@CreditInternalNote", System.Data.SqlDbType.NVarChar }, { "@OrdersLocationID", System.Data.SqlDbType.Int }, { "@CreditOrderID", System.Data.SqlDbType.Int }, { "@DriverPickup", System.Data.SqlDbType.Bit }, { "@ExternalCreditID", System.Data.SqlDbType.NVarChar }, { "@CreditExportedBC", System.Data.SqlDbType.Bit }, { "@CreditExportedBCDate", System.Data.SqlDbType.DateTime2 } } };
        }

        protected static System.Data.SqlClient.SqlCommand CreateUpdate(System.Data.SqlClient.SqlConnection scConnection, System.Data.SqlClient.SqlTransaction stTransaction)
        {
            string strSql = "UPDATE [Credits]\r\nSET [CompanyID] = @CompanyID, [RequestedDate] = @RequestedDate, [CustomerReference] = @CustomerReference, [OrderID] = @OrderID, [CreditReasonID] = @CreditReasonID, [Comment] = @Comment, [CreditApproved] = @CreditApproved, [ApprovedByID] = @ApprovedByID, [Imported] = @Imported, [Restock] = @Restock, [CreditCreated] = @CreditCreated, [CreditCreatedByID] = @CreditCreatedByID, [CreditInternalNote] = @CreditInternalNote, [OrdersLocationID] = @OrdersLocationID, [CreditOrderID] = @CreditOrderID, [DriverPickup] = @DriverPickup, [ExternalCreditID] = @ExternalCreditID, [CreditExportedBC] = @CreditExportedBC, [CreditExportedBCDate] = @CreditExportedBCDate\r\nWHERE ([CreditID] = @CreditID)";
            return new System.Data.SqlClient.SqlCommand(strSql, scConnection, stTransaction) { CommandTimeout = SQLTIMEOUT, Parameters = { { "@CreditID", System.Data.SqlDbType.Int }, { "@CompanyID", System.Data.SqlDbType.Int }, { "@RequestedDate", System.Data.SqlDbType.DateTime }, { "@CustomerReference", System.Data.SqlDbType.NVarChar }, { "@OrderID", System.Data.SqlDbType.Int }, { "@CreditReasonID", System.Data.SqlDbType.Int }, { "@Comment", System.Data.SqlDbType.NVarChar }, { "@CreditApproved", System.Data.SqlDbType.Bit }, { "@ApprovedByID", System.Data.SqlDbType.Int }, { "@Imported", System.Data.SqlDbType.Bit }, { "@Restock", System.Data.SqlDbType.Bit }, { "@CreditCreated", System.Data.SqlDbType.DateTime }, { "@CreditCreatedByID", System.Data.SqlDbType.Decimal }, { "@CreditInternalNote", System.Data.SqlDbType.NVarChar }, { "@OrdersLocationID", System.Data.SqlDbType.Int }, { "@CreditOrderID", System.Data.SqlDbType.Int }, { "@DriverPickup", System.Data.SqlDbType.Bit }, { "@ExternalCreditID", System.Data.SqlDbType.NVarChar }, { "@CreditExportedBC", System.Data.SqlDbType.Bit }, { "@CreditExportedBCDate", System.Data.SqlDbType.DateTime2 } } };
        }

        protected static System.Data.SqlClient.SqlCommand CreateDelete(System.Data.SqlClient.SqlConnection scConnection, System.Data.SqlClient.SqlTransaction stTransaction)
        {
            string strSql = "DELETE FROM [Credits]\r\nWHERE [CreditID] = @CreditID";
            return new System.Data.SqlClient.SqlCommand(strSql, scConnection, stTransaction) { CommandTimeout = SQLTIMEOUT, Parameters = { { "@CreditID", System.Data.SqlDbType.Int } } };
        }

        protected static System.Data.SqlClient.SqlCommand CreateBulkMerge(bool blnInsert, bool blnUpdate, bool blnDelete, string[] astrPartitionFields, System.Data.SqlClient.SqlConnection scConnection, System.Data.SqlClient.SqlTransaction stTransaction)
        {
            string strSql = "DECLARE @Output TABLE([CreditID] INT, [__Action__] NVARCHAR(10), [__RecordIndex__] BIGINT);\r\nMERGE INTO [Credits] AS d\r\nUSING [#Source] AS s\r\nON (((d.[CreditID] IS NOT NULL AND s.[CreditID] IS NOT NULL AND d.[CreditID] = s.[CreditID]) OR (d.[CreditID] IS NULL AND s.[CreditID] IS NULL)))\r\n";
            // Partition fields narrow the match to rows that also agree on those columns; every
            // caller in this class passes null.
            if (astrPartitionFields is object && astrPartitionFields.Length > 0)
            {
                strSql += "AND (" + string.Join(") AND (", (from strField in astrPartitionFields select "d." + EscapeSqlName(strField) + " = s." + EscapeSqlName(strField) + "").ToArray()) + ")\r\n";
            }
            if (blnInsert)
            {
                strSql += "WHEN NOT MATCHED BY TARGET\r\n";
                strSql += "    THEN INSERT ([CompanyID], [RequestedDate], [CustomerReference], [OrderID], [CreditReasonID], [Comment], [CreditApproved], [ApprovedByID], [Imported], [Restock], [CreditCreated], [CreditCreatedByID], [CreditInternalNote], [OrdersLocationID], [CreditOrderID], [DriverPickup], [ExternalCreditID], [CreditExportedBC], [CreditExportedBCDate])\r\n";
                strSql += "    VALUES (s.[CompanyID], s.[RequestedDate], s.[CustomerReference], s.[OrderID], s.[CreditReasonID], s.[Comment], s.[CreditApproved], s.[ApprovedByID], s.[Imported], s.[Restock], s.[CreditCreated], s.[CreditCreatedByID], s.[CreditInternalNote], s.[OrdersLocationID], s.[CreditOrderID], s.[DriverPickup], s.[ExternalCreditID], s.[CreditExportedBC], s.[CreditExportedBCDate])\r\n";
            }
            if (blnDelete)
            {
                // With partitions, deletion is limited to target rows whose partition columns
                // equal parameters named @ plus the field name, which must be added to the
                // returned command before it runs; the column is escaped but the parameter name
                // uses the field name as given.
                if (astrPartitionFields is object && astrPartitionFields.Length > 0)
                {
                    strSql += "WHEN NOT MATCHED BY SOURCE AND (" + string.Join(") AND (", (from strField in astrPartitionFields select "d." + EscapeSqlName(strField) + " = @" + strField + "").ToArray()) + ")\r\n";
                }
                else
                {
                    strSql += "WHEN NOT MATCHED BY SOURCE\r\n";
                }
                strSql += "    THEN DELETE\r\n";
            }
            // Only matched rows whose uploaded flag is 1 are updated, so Sync can send clean
            // records without rewriting them.
            if (blnUpdate)
            {
                strSql += "WHEN MATCHED AND " + EscapeSqlName(BULK_MERGE_MODIFIED_FLAG_FIELD) + " = 1\r\n";
                strSql += "    THEN UPDATE SET d.[CompanyID] = s.[CompanyID], d.[RequestedDate] = s.[RequestedDate], d.[CustomerReference] = s.[CustomerReference], d.[OrderID] = s.[OrderID], d.[CreditReasonID] = s.[CreditReasonID], d.[Comment] = s.[Comment], d.[CreditApproved] = s.[CreditApproved], d.[ApprovedByID] = s.[ApprovedByID], d.[Imported] = s.[Imported], d.[Restock] = s.[Restock], d.[CreditCreated] = s.[CreditCreated], d.[CreditCreatedByID] = s.[CreditCreatedByID], d.[CreditInternalNote] = s.[CreditInternalNote], d.[OrdersLocationID] = s.[OrdersLocationID], d.[CreditOrderID] = s.[CreditOrderID], d.[DriverPickup] = s.[DriverPickup], d.[ExternalCreditID] = s.[ExternalCreditID], d.[CreditExportedBC] = s.[CreditExportedBC], d.[CreditExportedBCDate] = s.[CreditExportedBCDate]\r\n";
            }
            // For deleted rows INSERTED.[CreditID] and s.[__RecordIndex__] are NULL, which
            // ProcessMerge relies on to skip the ID write-back.
            strSql += "OUTPUT INSERTED.[CreditID], $action, s.[__RecordIndex__] INTO @Output;\r\n";
            strSql += "SELECT * FROM @Output";
            return new System.Data.SqlClient.SqlCommand(strSql, scConnection, stTransaction) { CommandTimeout = SQLTIMEOUT };
        }

        /// <summary>
        /// Deletes every [Credits] row whose CreditID appears in #Source, using the same NULL-aware
        /// key match as the merge; a key listed twice in #Source still removes its row once.
        /// </summary>
        protected static System.Data.SqlClient.SqlCommand CreateBulkDelete(System.Data.SqlClient.SqlConnection scConnection, System.Data.SqlClient.SqlTransaction stTransaction)
        {
            string strSql = "DELETE d\r\nFROM [Credits] d\r\nINNER JOIN [#Source] s ON (((d.[CreditID] IS NOT NULL AND s.[CreditID] IS NOT NULL AND d.[CreditID] = s.[CreditID]) OR (d.[CreditID] IS NULL AND s.[CreditID] IS NULL)))";
            return new System.Data.SqlClient.SqlCommand(strSql, scConnection, stTransaction) { CommandTimeout = SQLTIMEOUT };
        }

        /// <summary>
        /// Wraps a name in brackets and doubles any closing bracket inside it, so a]b becomes
        /// [a]]b].
        /// </summary>
        protected static string EscapeSqlName(string strName)
        {
            return "[" + strName.Replace("]", "]]") + "]";
        }
        #endregion

        #region "List Methods"

        /// <summary>
        /// Selects approved credits whose export flag is NULL or 0 and whose RequestedDate lies
        /// between the two dates, both cut to midnight by .Date. Because the end is midnight and
        /// compared with &lt;=, a credit requested later in the day on the end date is excluded
        /// unless its RequestedDate has no time part.
        /// </summary>
        public static async System.Threading.Tasks.Task<List<DbSmsCredits>> GetSalesCreditsForUpload(System.Data.SqlClient.SqlConnection scConnection, DateTime dtStartDate, DateTime dtEndDate, System.Data.SqlClient.SqlTransaction stTransaction = null)
        {
            String strWhere = "RequestedDate >= @StartDate AND RequestedDate <= @EndDate AND CreditApproved = 1 AND ([CreditExportedBC] Is NULL OR [CreditExportedBC] = 0)";
            using (System.Data.SqlClient.SqlCommand scCommand = DbSmsCredits.CreateSelect(new String[] { strWhere }, null, null, scConnection, stTransaction))
            {
                // Added after CreateSelect because the WHERE text names @StartDate and @EndDate
                // while CreateSelect was given no parameter array.
                scCommand.Parameters.Add("@StartDate", SqlDbType.DateTime2).Value = dtStartDate.Date;
                scCommand.Parameters.Add("@EndDate", SqlDbType.DateTime2).Value = dtEndDate.Date;
                // All rows are read and the reader is closed before the follow-up queries run,
                // which lets them reuse the same connection.
                List<DbSmsCredits> oRecords = await DbSmsCredits.LoadFromCommandListAsync(scCommand);
                foreach (DbSmsCredits oRecord in oRecords)
                {
                    // Three further queries per credit run one after another: its lines, its
                    // company by CompanyID and its order by OrderID. They fill the related
                    // properties only and leave the dirty flag untouched.
                    oRecord.SalesCreditLines = await DbSmsCreditLines.GetSalesCreditsLinesByCreditID(scConnection, oRecord.CreditID, stTransaction);

                    oRecord.Customer = DbSmsCompany.LoadByID(oRecord.CompanyID, scConnection, stTransaction);
                    oRecord.Order = DbSmsOrders.LoadByID(oRecord.OrderID, scConnection, stTransaction);
                }
                return oRecords;
            }
        }

        #endregion
    }
}
