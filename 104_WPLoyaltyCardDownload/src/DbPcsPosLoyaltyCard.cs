using System;
using System.Data;
using System.Data.SqlClient;
using System.Threading.Tasks;

public partial class DbPcsPosLoyaltyCard
{
    #region Public static methods
    /// <summary>
    /// Loads a loyalty card by its unique card number.
    /// </summary>
    /// <param name="cardNumber">The loyalty card number.</param>
    /// <param name="conn">The SQL connection.</param>
    /// <param name="trans">Optional SqlTransaction.</param>
    /// <returns>The loyalty card record, or null if not found.</returns>
    public static async Task<DbPcsPosLoyaltyCard> LoadByCardNumberAsync(string cardNumber, SqlConnection conn, SqlTransaction trans = null)
    {
        // Only the first row is read. With no ORDER BY, if several cards share the number, which
        // one is returned is not fixed. A null cardNumber never matches, since = NULL is never
        // true.
        using (SqlCommand cmd = CreateSelect(
            new string[] { "[CardNumber] = @CardNumber" },
            new SqlParameter[] { CreateParam("@CardNumber", SqlDbType.NVarChar, cardNumber) },
            null,
            conn, trans))
        {
            return await LoadFromCommandAsync(cmd);
        }
    }
    #endregion
}
