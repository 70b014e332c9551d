using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    /// <summary>
    /// The SMS [Product] columns the ERP sync reads and compares, the values it carries to and from
    /// the ERP item (posting group, blocked, PCS product), and loading rows.
    /// </summary>
    public partial class DbSmsProduct
    {
        public int ProductID
        {
            get { return m_intProductID; }
            set
            {
                if (!Equals(m_intProductID, value))
                {
                    m_intProductID = value;
                    m_blnIsDirty = true;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ProductID)));
                }
            }
        }
        public string ProductPLUCode
        {
            get { return m_strProductPLUCode; }
            set
            {
                if (!Equals(m_strProductPLUCode, value))
                {
                    m_strProductPLUCode = value;
                    m_blnIsDirty = true;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ProductPLUCode)));
                }
            }
        }
        public string ProductDescription
        {
            get { return m_strProductDescription; }
            set
            {
                if (!Equals(m_strProductDescription, value))
                {
                    m_strProductDescription = value;
                    m_blnIsDirty = true;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ProductDescription)));
                }
            }
        }
        public decimal ProductPrice
        {
            get { return m_decProductPrice; }
            set
            {
                if (!Equals(m_decProductPrice, value))
                {
                    m_decProductPrice = value;
                    m_blnIsDirty = true;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ProductPrice)));
                }
            }
        }
        public bool ProductInactive
        {
            get { return m_blnProductInactive; }
            set
            {
                if (!Equals(m_blnProductInactive, value))
                {
                    m_blnProductInactive = value;
                    m_blnIsDirty = true;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ProductInactive)));
                }
            }
        }
        public bool ProductWeightBased
        {
            get { return m_blnProductWeightBased; }
            set
            {
                if (!Equals(m_blnProductWeightBased, value))
                {
                    m_blnProductWeightBased = value;
                    m_blnIsDirty = true;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ProductWeightBased)));
                }
            }
        }
        public long ProductEANBarcode
        {
            get { return m_lngProductEANBarcode; }
            set
            {
                if (!Equals(m_lngProductEANBarcode, value))
                {
                    m_lngProductEANBarcode = value;
                    m_blnIsDirty = true;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ProductEANBarcode)));
                }
            }
        }
        public bool? ProductTax
        {
            get { return m_blnProductTax; }
            set
            {
                if (!Equals(m_blnProductTax, value))
                {
                    m_blnProductTax = value;
                    m_blnIsDirty = true;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ProductTax)));
                }
            }
        }
        public string ProductTypeOrder
        {
            get { return m_strProductTypeOrder; }
            set
            {
                if (!Equals(m_strProductTypeOrder, value))
                {
                    m_strProductTypeOrder = value;
                    m_blnIsDirty = true;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ProductTypeOrder)));
                }
            }
        }
        public decimal? ProductCost
        {
            get { return m_decProductCost; }
            set
            {
                if (!Equals(m_decProductCost, value))
                {
                    m_decProductCost = value;
                    m_blnIsDirty = true;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ProductCost)));
                }
            }
        }
        public string IntegrationSystemProductID
        {
            get { return m_strIntegrationSystemProductID; }
            set
            {
                if (!Equals(m_strIntegrationSystemProductID, value))
                {
                    m_strIntegrationSystemProductID = value;
                    m_blnIsDirty = true;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IntegrationSystemProductID)));
                }
            }
        }

        public string GeneralProductPostingGroup { get => _GeneralProductPostingGroup; set => _GeneralProductPostingGroup = value; }

        public bool Blocked { get => _Blocked; set => _Blocked = value; }

        public DbPcsProduct PcsProduct { get => _PcsProduct; set => _PcsProduct = value; }

        public DbSmsProduct()
        {
            m_blnIsNew = true;
        }

        /// <summary>
        /// A stored row: neither new nor dirty.
        /// </summary>
        protected DbSmsProduct(SqlDataReader drReader)
        {
            m_intProductID = Read<int>(drReader, "ProductID");
            m_strProductPLUCode = Read<string>(drReader, "ProductPLUCode");
            m_strProductDescription = Read<string>(drReader, "ProductDescription");
            m_decProductPrice = Read<decimal>(drReader, "ProductPrice");
            m_blnProductInactive = Read<bool>(drReader, "ProductInactive");
            m_blnProductWeightBased = Read<bool>(drReader, "ProductWeightBased");
            m_lngProductEANBarcode = Read<long>(drReader, "ProductEANBarcode");
            m_blnProductTax = Read<bool?>(drReader, "ProductTax");
            m_strProductTypeOrder = Read<string>(drReader, "ProductTypeOrder");
            m_decProductCost = Read<decimal?>(drReader, "ProductCost");
            m_strIntegrationSystemProductID = Read<string>(drReader, "IntegrationSystemProductID");
        }

        private static T Read<T>(SqlDataReader drReader, string strColumn)
        {
            object objValue = drReader[strColumn];
            return objValue is DBNull ? default(T) : objValue is T tValue ? tValue : (T)Convert.ChangeType(objValue, Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T));
        }

        protected static SqlCommand CreateSelect(string[] astrWhere, SqlParameter[] aspParams, string[] astrSort, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string strSql = "SELECT " + string.Join(", ", EscapedSelectFields) + " FROM [Product]";
            if (astrWhere != null && astrWhere.Length > 0)
                strSql += " WHERE (" + string.Join(") AND (", astrWhere) + ")";
            if (astrSort != null && astrSort.Length > 0)
                strSql += " ORDER BY " + string.Join(", ", astrSort);
            SqlCommand scCommand = new SqlCommand(strSql, scConnection, stTransaction) { CommandTimeout = SQLTIMEOUT };
            if (aspParams != null)
                scCommand.Parameters.AddRange(aspParams);
            return scCommand;
        }

        public static async Task<List<DbSmsProduct>> LoadAllAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (SqlCommand scCommand = CreateSelect(null, null, null, scConnection, stTransaction))
                return await LoadFromCommandListAsync(scCommand);
        }

        /// <summary>
        /// The product with the ID, or null.
        /// </summary>
        public static async Task<DbSmsProduct> LoadByIDAsync(int intProductID, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (SqlCommand scCommand = CreateSelect(new[] { "[ProductID] = @ProductID" }, new[] { new SqlParameter("@ProductID", SqlDbType.Int) { Value = intProductID } }, null, scConnection, stTransaction))
                return await LoadFromCommandOneAsync(scCommand);
        }
    }
}
