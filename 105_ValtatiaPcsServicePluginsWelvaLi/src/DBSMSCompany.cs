/*
 * Reads single fields from the Company table by company ID, finds a company ID from other
 * identifying values, works out a product price exception and a rebate, inserts new company rows
 * and updates chosen columns. Every method is static, and all but the SalesForce export list run
 * on a SqlConnection the caller has already opened and keeps; none of them opens or closes it.
 * Lookups read every matching row and keep the last non-null value, so when nothing matches they
 * return a per-method default: -1, 0 or an empty string. The two insert methods bind each column
 * as a typed parameter, send SQL NULL for null optional arguments, and then read the new identity
 * with a second query on the same connection. The insert and update methods, GetIDByVendorName and
 * GetCompanyRebate wrap failures in an ApplicationException; GetCompanyProductException swallows
 * them, and the other lookups let SqlClient exceptions through unchanged.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.CompilerServices;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace Valtatia.PcsServicePlugins.WelvaLix
{
  /// <summary>
  /// Stateless helper class with no fields, so separate calls share nothing except the connection
  /// the caller passes in.
  /// </summary>
  public class DBSMSCompany
  {
    /// <summary>
    /// Returns CompanyCustomText4 for the company, or an empty string when no row has that ID or
    /// the column is NULL. The connection must already be open; the command and reader are disposed
    /// here, but the connection stays open for the caller.
    /// </summary>
    internal static string GetCustomText4(SqlConnection sqlconn, long lngCompanyID)
    {
      string companyCustomText4 = "";
      string cmdText = "SELECT CompanyCustomText4 From Company WHERE (CompanyID = @CompanyID)";
      using (SqlCommand sqlCommand = new SqlCommand(cmdText, sqlconn))
      {
        // The long ID is passed as a parameter, so its type is inferred from the value rather than
        // spliced into the SQL text.
        sqlCommand.Parameters.AddWithValue("@CompanyID", (object) lngCompanyID);
        using (SqlDataReader sqlDataReader = sqlCommand.ExecuteReader())
        {
          // CompanyID is expected to match at most one row, but the loop reads all rows. If
          // several matched, the value from the last non-null row would be returned.
          while (sqlDataReader.Read())
          {
            if (sqlDataReader[0] != DBNull.Value)
              companyCustomText4 = Conversions.ToString(sqlDataReader[0]);
          }
          // Closing the reader releases the connection for the caller's next command. A connection
          // without multiple active result sets allows only one open reader at a time.
          sqlDataReader.Close();
        }
      }
      return companyCustomText4;
    }

    /// <summary>
    /// Returns the FreightCompanyID stored on the company. It returns -1 both when the company row
    /// is missing and when the column is NULL, so callers cannot tell those two cases apart.
    /// </summary>
    internal static int GetFreightCompanyID(SqlConnection sqlConn, long lngCompanyID)
    {
      int freightCompanyId = -1;
      string cmdText = "SELECT FreightCompanyID FROM Company WHERE (CompanyID = @CompanyID)";
      using (SqlCommand sqlCommand = new SqlCommand(cmdText, sqlConn))
      {
        sqlCommand.Parameters.AddWithValue("@CompanyID", (object) lngCompanyID);
        using (SqlDataReader sqlDataReader = sqlCommand.ExecuteReader())
        {
          while (sqlDataReader.Read())
          {
            if (sqlDataReader[0] != DBNull.Value)
              freightCompanyId = Conversions.ToInteger(sqlDataReader[0]);
          }
          sqlDataReader.Close();
        }
      }
      return freightCompanyId;
    }

    /// <summary>
    /// Builds a disconnected DataTable of companies that already have a SalesForce account ID, one
    /// row per contact that also has a SalesForce contact ID. Unlike the other methods, it opens
    /// and closes its own connection from the connection string, which arrives as an object and is
    /// converted to a string.
    /// </summary>
    internal static DataTable GetCompanyListForSalesForceExporting(
      object strConnectionString)
    {
      // The inner joins drop any company without a contact, suburb or state row. A company with
      // three qualifying contacts appears three times, and both SFID columns must be non-NULL and
      // non-empty. Rows are sorted by CompanyName.
      string cmdText = "SELECT Company.CompanyID, Company.CompanyName, Company.CompanyAddress, Company.SalesForceAccountSFID, CompanyContact.CompanyContactFirstName, CompanyContact.CompanyContactLastName, CompanyContact.SalesForceContactSFID, Suburb.SuburbName, Suburb.SuburbPostcode, State.StateName, Company.CompanyPostalAddress  , Company.CompanyWebsite, Company.CompanyTel, Company.CompanyFax, Company.CompanyEmailAddress  , Company.CompanyCode  , Company.CompanyCustomText1, Company.CompanyCustomText2, Company.CompanyCustomText3, Company.CompanyCustomText4, Company.CompanyCustomText5 FROM Company INNER JOIN CompanyContact ON Company.CompanyID = CompanyContact.CompanyID INNER JOIN Suburb ON Company.SuburbID = Suburb.SuburbID INNER JOIN State ON Company.StateID = State.StateID WHERE Company.SalesForceAccountSFID IS NOT NULL AND Company.SalesForceAccountSFID <>'' AND CompanyContact.SalesForceContactSFID IS NOT NULL AND CompanyContact.SalesForceContactSFID <>'' ORDER BY Company.CompanyName";
      DataTable dataTable;
      // Conversions.ToString turns the object argument into the connection string; the connection
      // only lives for the duration of this call.
      using (SqlConnection selectConnection = new SqlConnection(Conversions.ToString(strConnectionString)))
      {
        // Fill would open a closed connection on its own, but the explicit Open keeps the
        // connection open across the whole using block.
        selectConnection.Open();
        using (SqlCommand selectCommand = new SqlCommand(cmdText, selectConnection))
        {
          SqlDataAdapter sqlDataAdapter = new SqlDataAdapter(selectCommand);
          // The table is named "Company", so callers can also find it by that name once it is
          // added to a DataSet.
          dataTable = new DataTable("Company");
          // Fill copies every result row into memory, so the table is still usable after the
          // connection below is closed and disposed.
          sqlDataAdapter.Fill(dataTable);
        }
        selectConnection.Close();
      }
      // An empty result gives a table with the selected columns and zero rows, not null.
      return dataTable;
    }

    /// <summary>
    /// Returns CompanyCode for the company, or an empty string when there is no row or the column
    /// is NULL. Here the command and reader are not wrapped in using blocks; the reader is closed
    /// explicitly after the loop.
    /// </summary>
    internal static string GetCode(SqlConnection sqlConn, long lngCompanyID)
    {
      string code = "";
      string cmdText = "SELECT CompanyCode FROM Company WHERE (CompanyID = @CompanyID)";
      SqlCommand sqlCommand = new SqlCommand(cmdText, sqlConn);
      sqlCommand.Parameters.AddWithValue("@CompanyID", (object) lngCompanyID);
      SqlDataReader sqlDataReader = sqlCommand.ExecuteReader();
      while (sqlDataReader.Read())
      {
        // Each non-null row overwrites the result, so the last matching row wins.
        if (sqlDataReader[0] != DBNull.Value)
          code = Conversions.ToString(sqlDataReader[0]);
      }
      // The reader must be closed before the caller runs another command on the same connection.
      sqlDataReader.Close();
      return code;
    }

    /// <summary>
    /// Returns CompanyName for the company, or an empty string when there is no row or the column
    /// is NULL. It follows the same open-connection and explicit-close pattern as GetCode.
    /// </summary>
    internal static string GetCompanyName(SqlConnection sqlConn, long lngCompanyID)
    {
      string companyName = "";
      string cmdText = "SELECT CompanyName FROM Company WHERE (CompanyID = @CompanyID)";
      SqlCommand sqlCommand = new SqlCommand(cmdText, sqlConn);
      sqlCommand.Parameters.AddWithValue("@CompanyID", (object) lngCompanyID);
      SqlDataReader sqlDataReader = sqlCommand.ExecuteReader();
      while (sqlDataReader.Read())
      {
        if (sqlDataReader[0] != DBNull.Value)
          companyName = Conversions.ToString(sqlDataReader[0]);
      }
      sqlDataReader.Close();
      return companyName;
    }

    /// <summary>
    /// Maps a SalesForce account ID back to the local CompanyID, or returns -1 when no company
    /// carries that ID. If several companies share the ID, the last row read is returned, and the
    /// query has no ORDER BY.
    /// </summary>
    internal static int GetIDBySalesForceAccountSFID(
      SqlConnection sqlConn,
      string strSalesForceAccountSFID)
    {
      int idBySalesForceAccountSfid = -1;
      string cmdText = "SELECT CompanyID FROM Company WHERE (SalesForceAccountSFID = @SalesForceAccountSFID)";
      using (SqlCommand sqlCommand = new SqlCommand(cmdText, sqlConn))
      {
        // A null argument is bound as-is by AddWithValue. An empty string only matches companies
        // whose SFID is stored as an empty string.
        sqlCommand.Parameters.AddWithValue("@SalesForceAccountSFID", (object) strSalesForceAccountSFID);
        using (SqlDataReader sqlDataReader = sqlCommand.ExecuteReader())
        {
          while (sqlDataReader.Read())
          {
            if (sqlDataReader[0] != DBNull.Value)
              idBySalesForceAccountSfid = Conversions.ToInteger(sqlDataReader[0]);
          }
          sqlDataReader.Close();
        }
      }
      return idBySalesForceAccountSfid;
    }

    /// <summary>
    /// Finds the company whose CompanyExoAccNo matches the given account number and returns 0 when
    /// none does, unlike the -1 default of most other ID lookups. Callers testing for "not found"
    /// must check against 0 here.
    /// </summary>
    internal static int GetIDByAccno(SqlConnection sqlConn, string strAccNo)
    {
      int idByAccno = 0;
      // LIKE is used instead of =, so any % or _ characters in strAccNo act as wildcards. For
      // example, "AB%" would match every account number starting with AB, and the last matching
      // row read would be returned.
      string cmdText = "SELECT CompanyID FROM Company WHERE (CompanyExoAccNo LIKE @CompanyExoAccNo)";
      using (SqlCommand sqlCommand = new SqlCommand(cmdText, sqlConn))
      {
        sqlCommand.Parameters.AddWithValue("@CompanyExoAccNo", (object) strAccNo);
        using (SqlDataReader sqlDataReader = sqlCommand.ExecuteReader())
        {
          while (sqlDataReader.Read())
          {
            if (sqlDataReader[0] != DBNull.Value)
              idByAccno = Conversions.ToInteger(sqlDataReader[0]);
          }
          sqlDataReader.Close();
        }
      }
      return idByAccno;
    }

    /// <summary>
    /// Returns the CompanyID whose name is exactly equal to the given name (under the database
    /// collation), or -1 when none matches. If several companies share the name, the last row read
    /// wins.
    /// </summary>
    internal static int GetIDByName(SqlConnection cnn, string strCompanyName)
    {
      int idByName = -1;
      string cmdText = "SELECT CompanyID FROM Company WHERE (CompanyName = @CompanyName)";
      using (SqlCommand sqlCommand = new SqlCommand(cmdText, cnn))
      {
        sqlCommand.Parameters.AddWithValue("@CompanyName", (object) strCompanyName);
        using (SqlDataReader sqlDataReader = sqlCommand.ExecuteReader())
        {
          // Unlike the other lookups, this loop converts column 0 without a DBNull check.
          while (sqlDataReader.Read())
            idByName = Conversions.ToInteger(sqlDataReader[0]);
          sqlDataReader.Close();
        }
      }
      return idByName;
    }

    /// <summary>
    /// Resolves a company by its VendorName column and returns a long instead of an int, with -1
    /// meaning no match. Any failure in the query or conversion is rethrown as an
    /// ApplicationException that keeps the original as the inner exception.
    /// </summary>
    internal static long GetIDByVendorName(SqlConnection sqlConn, string strVendorName)
    {
      long idByVendorName = -1;
      try
      {
        string cmdText = "SELECT CompanyID FROM Company WHERE (VendorName = @VendorName)";
        using (SqlCommand sqlCommand = new SqlCommand(cmdText, sqlConn))
        {
          sqlCommand.Parameters.AddWithValue("@VendorName", (object) strVendorName);
          using (SqlDataReader sqlDataReader = sqlCommand.ExecuteReader())
          {
            while (sqlDataReader.Read())
            {
              if (sqlDataReader[0] != DBNull.Value)
                idByVendorName = Conversions.ToLong(sqlDataReader[0]);
            }
            sqlDataReader.Close();
          }
        }
      }
      catch (Exception ex)
      {
        // SetProjectError records the exception in the Visual Basic Err state before the wrapped
        // exception is thrown; it does not stop the throw.
        ProjectData.SetProjectError(ex);
        Exception exception = ex;
        // The message prefix lets the source be identified from logs; the original exception
        // travels as InnerException.
        throw new ApplicationException("clsSMSCompany.GetIDByVendorName: Error selecting record to table \"Company\": " + exception.Message, exception);
      }
      return idByVendorName;
    }

    /// <summary>
    /// Finds a company whose CompanyName ends with the given DC number and returns -1 when none
    /// does. Because the match is a suffix, several companies can qualify; the last row read is
    /// returned, and the query has no ORDER BY.
    /// </summary>
    internal static int GetIDforFTPorder(SqlConnection sqlConn, string strDCNumber)
    {
      int idForFTPorder = -1;
      // A leading % turns the DC number into a suffix pattern: "123" becomes "%123", which matches
      // "Store 123" and also "Store 9123". Any % or _ inside strDCNumber also acts as a wildcard.
      // A null DC number gives just "%", which matches every name.
      string str = "%" + strDCNumber;
      string cmdText = "SELECT CompanyID FROM Company WHERE (CompanyName Like @CompanyName)";
      using (SqlCommand sqlCommand = new SqlCommand(cmdText, sqlConn))
      {
        sqlCommand.Parameters.AddWithValue("@CompanyName", (object) str);
        using (SqlDataReader sqlDataReader = sqlCommand.ExecuteReader())
        {
          while (sqlDataReader.Read())
          {
            if (sqlDataReader[0] != DBNull.Value)
              idForFTPorder = Conversions.ToInteger(sqlDataReader[0]);
          }
          sqlDataReader.Close();
        }
      }
      return idForFTPorder;
    }

    /// <summary>
    /// Resolves the company for an incoming EDI order from two values together: the sender's EDI
    /// address (matched against the company's group) and the DC number (matched against VendorNo).
    /// Returns -1 when there is no match. On a match, it also passes the company name and group
    /// name back through the ref parameters.
    /// </summary>
    internal static int GetIDForEDIB2Border(
      SqlConnection sqlConn,
      string strDCNumber,
      string strSenderEDIAddress,
      ref string strCompanyName,
      ref string strGroupName)
    {
      int idForEdiB2Border = -1;
      // The inner join to [Group] means a company with no GroupID, or with a GroupID that has no
      // group row, can never be found here. [Group] is bracketed because GROUP is a reserved word
      // in SQL.
      string cmdText = "SELECT CompanyID, CompanyName, [Group].[GroupName]  FROM Company  INNER JOIN [Group] ON Company.[GroupID] = [Group].[GroupID]  WHERE [Group].GroupEDIAddress=@GroupEDIAddress AND VendorNo = @VendorNo";
      using (SqlCommand sqlCommand = new SqlCommand(cmdText, sqlConn))
      {
        // The second variable refers to the same command object; parameters added through it
        // belong to the command executed below.
        SqlCommand sqlCommand1 = sqlCommand;
        sqlCommand1.Parameters.AddWithValue("@GroupEDIAddress", (object) strSenderEDIAddress);
        sqlCommand1.Parameters.AddWithValue("@VendorNo", (object) strDCNumber);
        using (SqlDataReader sqlDataReader = sqlCommand.ExecuteReader())
        {
          while (sqlDataReader.Read())
          {
            // Column 0 is CompanyID. When no row passes this check, the ref arguments keep
            // whatever values the caller passed in, so callers should not read them unless the
            // result differs from -1.
            if (sqlDataReader[0] != DBNull.Value)
            {
              // The values are read by column name rather than position. CompanyName and GroupName
              // are converted without a DBNull check.
              idForEdiB2Border = Conversions.ToInteger(sqlDataReader["CompanyID"]);
              strCompanyName = Conversions.ToString(sqlDataReader["CompanyName"]);
              strGroupName = Conversions.ToString(sqlDataReader["GroupName"]);
            }
          }
          sqlDataReader.Close();
        }
      }
      return idForEdiB2Border;
    }

    /// <summary>
    /// Returns the CompanyID for an exact CompanyCode match, or 0 when none is found. If codes
    /// repeat, the last row read wins.
    /// </summary>
    internal static int GetIDByCompanyCode(SqlConnection sqlConn, string strCompanyCode)
    {
      int idByCompanyCode = 0;
      string cmdText = "SELECT CompanyID FROM Company WHERE (CompanyCode = @CompanyCode)";
      using (SqlCommand sqlCommand = new SqlCommand(cmdText, sqlConn))
      {
        sqlCommand.Parameters.AddWithValue("@CompanyCode", (object) strCompanyCode);
        using (SqlDataReader sqlDataReader = sqlCommand.ExecuteReader())
        {
          while (sqlDataReader.Read())
          {
            if (sqlDataReader[0] != DBNull.Value)
              idByCompanyCode = Conversions.ToInteger(sqlDataReader[0]);
          }
          sqlDataReader.Close();
        }
      }
      return idByCompanyCode;
    }

    /// <summary>
    /// Returns the CompanyID for an exact VendorNo match, or 0 when none is found.
    /// GetIDForEDIB2Border matches the same column but also requires the group's EDI address.
    /// </summary>
    internal static int GetIDByVendorNo(SqlConnection sqlConn, string strVendorNo)
    {
      int idByVendorNo = 0;
      string cmdText = "SELECT CompanyID FROM Company WHERE (VendorNo = @VendorNo)";
      using (SqlCommand sqlCommand = new SqlCommand(cmdText, sqlConn))
      {
        sqlCommand.Parameters.AddWithValue("@VendorNo", (object) strVendorNo);
        using (SqlDataReader sqlDataReader = sqlCommand.ExecuteReader())
        {
          while (sqlDataReader.Read())
          {
            if (sqlDataReader[0] != DBNull.Value)
              idByVendorNo = Conversions.ToInteger(sqlDataReader[0]);
          }
          sqlDataReader.Close();
        }
      }
      return idByVendorNo;
    }

    /// <summary>
    /// Returns CompanyPricingLevel for the company, or 0 when the row is missing or the column is
    /// NULL, so callers cannot tell level 0 from a missing level. The reader is in a using block
    /// but the command is not.
    /// </summary>
    internal static int GetPriceLevel(SqlConnection sqlConn, long lngCompanyID)
    {
      int priceLevel = 0;
      string cmdText = "SELECT CompanyPricingLevel FROM Company WHERE (CompanyID = @CompanyID)";
      SqlCommand sqlCommand = new SqlCommand(cmdText, sqlConn);
      sqlCommand.Parameters.AddWithValue("@CompanyID", (object) lngCompanyID);
      using (SqlDataReader sqlDataReader = sqlCommand.ExecuteReader())
      {
        while (sqlDataReader.Read())
        {
          if (sqlDataReader[0] != DBNull.Value)
            priceLevel = Conversions.ToInteger(sqlDataReader[0]);
        }
        sqlDataReader.Close();
      }
      return priceLevel;
    }

    /// <summary>
    /// Works out the special price for one company and product from the active ProductException
    /// rows. It returns -1 when there is no active exception (or its price is NULL), the exception
    /// price when no date window is needed or today falls inside the window, and 0 when the window
    /// excludes today or when any error occurs.
    /// </summary>
    internal static Decimal GetCompanyProductException(
      SqlConnection sqlConn,
      long lngCompanyID,
      long lngProductID)
    {
      // The result starts at 0. It stays 0 when a date-limited exception is out of its window, and
      // when an exception is caught before the final assignment.
      Decimal companyProductException = default(Decimal);
      bool boolean = false;
      // Both dates start at DateTime.MinValue. A NULL start date therefore always passes the start
      // check below, and a NULL end date always fails the end check.
      DateTime date = default(DateTime);
      DateTime dateTime2 = default(DateTime);
      try
      {
        // -1 is the "no exception price" marker. It is returned when no active row exists or the
        // price column is NULL.
        Decimal minusOne = Decimal.MinusOne;
        string cmdText = "SELECT ExceptionPrice, ExceptionStartDate, ExceptionEndDate, ExceptionDateRequired FROM ProductException WHERE (CompanyID = @CompanyID) And (ProductID = @ProductID) And (ExceptionActive = @ExceptionActive)";
        using (SqlCommand sqlCommand = new SqlCommand(cmdText, sqlConn))
        {
          SqlCommand sqlCommand1 = sqlCommand;
          sqlCommand1.Parameters.AddWithValue("@CompanyID", (object) lngCompanyID);
          sqlCommand1.Parameters.AddWithValue("@ProductID", (object) lngProductID);
          // Only rows with ExceptionActive = true are read, so deactivated exceptions never affect
          // the price.
          sqlCommand1.Parameters.AddWithValue("@ExceptionActive", (object) true);
          using (SqlDataReader sqlDataReader = sqlCommand.ExecuteReader())
          {
            // Each of the four fields independently keeps the last non-null value read. If more
            // than one active exception exists for the same company and product, the result can
            // combine fields from different rows.
            while (sqlDataReader.Read())
            {
              if (sqlDataReader["ExceptionDateRequired"] != DBNull.Value)
                boolean = Conversions.ToBoolean(sqlDataReader["ExceptionDateRequired"]);
              if (sqlDataReader["ExceptionStartDate"] != DBNull.Value)
                date = Conversions.ToDate(sqlDataReader["ExceptionStartDate"]);
              if (sqlDataReader["ExceptionEndDate"] != DBNull.Value)
                dateTime2 = Conversions.ToDate(sqlDataReader["ExceptionEndDate"]);
              if (sqlDataReader["ExceptionPrice"] != DBNull.Value)
                minusOne = Conversions.ToDecimal(sqlDataReader["ExceptionPrice"]);
            }
            sqlDataReader.Close();
          }
        }
        // When no row was read, the flag stays false, so the else branch returns the -1 marker.
        if (boolean)
        {
          // The window is inclusive at both ends and compared with local DateTime.Now, time of day
          // included. Example: start yesterday and end tomorrow returns the price. An end earlier
          // today, or a start later today, returns 0. A NULL end date is MinValue, which is before
          // now, so a date-limited exception with no end date also returns 0.
          if (DateTime.Compare(date, DateTime.Now) <= 0 & DateTime.Compare(dateTime2, DateTime.Now) >= 0)
            companyProductException = minusOne;
        }
        else
          companyProductException = minusOne;
      }
      catch (Exception ex)
      {
        // The exception is recorded in the Visual Basic Err state and then cleared at once, so the
        // error is swallowed and the method returns the current result, which is 0 because the
        // assignment comes last in the try block.
        ProjectData.SetProjectError(ex);
        ProjectData.ClearProjectError();
      }
      return companyProductException;
    }

    /// <summary>
    /// Returns CompanyRebate as a float, or 0 when there is no row or the column is NULL. Unlike
    /// the reader-based lookups, it fills a DataSet through a SqlDataAdapter on the caller's open
    /// connection.
    /// </summary>
    internal static float GetCompanyRebate(SqlConnection sqlConn, long lngCompanyID)
    {
      float companyRebate = 0.0f;
      try
      {
        string selectCommandText = "SELECT CompanyRebate FROM Company WHERE (CompanyID = @CompanyID)";
        DataSet dataSet;
        using (SqlCommand selectCommand = new SqlCommand(selectCommandText, sqlConn))
        {
          selectCommand.Parameters.AddWithValue("@CompanyID", (object) lngCompanyID);
          SqlDataAdapter sqlDataAdapter = new SqlDataAdapter(selectCommand);
          dataSet = new DataSet();
          // The result goes into a table named "tTable". As it is the only table in this new
          // DataSet, it is the same table read below as Tables[0].
          sqlDataAdapter.Fill(dataSet, "tTable");
        }
        // Only the first row is used. The check on Rows.Count keeps Rows[0] from throwing when the
        // ID does not exist, and the IsDBNull check keeps a NULL rebate at 0 instead of failing
        // the conversion.
        if (dataSet.Tables[0].Rows.Count > 0 && !Information.IsDBNull(RuntimeHelpers.GetObjectValue(dataSet.Tables[0].Rows[0]["CompanyRebate"])))
          companyRebate = Conversions.ToSingle(dataSet.Tables[0].Rows[0]["CompanyRebate"]);
      }
      catch (Exception ex)
      {
        ProjectData.SetProjectError(ex);
        Exception exception = ex;
        // Any failure, including a failed conversion, reaches the caller as an
        // ApplicationException with the original as InnerException.
        throw new ApplicationException("clsSMSCompany.GetCompanyRebate: Error updating record in table \"Company\": " + exception.Message, exception);
      }
      return companyRebate;
    }

    /// <summary>
    /// Inserts one Company row and returns its new CompanyID. The first fourteen arguments are
    /// positional. Every later argument is optional and defaults to null, and a null value stores
    /// SQL NULL in that column. The insert and the identity query run as two separate commands on
    /// the same open connection, so the connection must not be used by anything else in between.
    /// </summary>
    internal static int Insert(
      SqlConnection scConnection,
      int intSuburbID,
      string strCompanyName,
      string strCompanyAddress,
      int intStateID,
      short shtCompanyPricingLevel,
      bool blnCompanyInactive,
      string strCompanyWebsite,
      int intCompanyTruckRunNo,
      int intCompanyDeliveryPriority,
      long lngCompanyTerminalNo,
      short shtCompanyTypeID,
      string strCompanyCode,
      string strCompanyPostalAddress,
      short? shtCompanyStatus = null,
      DateTime? dtCompanyEditDate = null,
      Decimal? decCompanyRebate = null,
      int? intGroupID = null,
      string strCompanyCreditDays = null,
      bool? blnCompanyRequiresOrderNo = null,
      string strCompanyEmailAddress = null,
      string strCompanyFax = null,
      string strCompanyTel = null,
      string strCompanyCustomText3 = null,
      string strCompanyCustomText2 = null,
      string strCompanyCustomText1 = null,
      string strCompanyCustomText5 = null,
      string strCompanyCustomText4 = null,
      DateTime? dtCompanyStandingOrderNoDate = null,
      string strCompanyStandingOrderNo = null,
      int? intHQID = null,
      string strCompanyNote = null,
      int? intHooksOnLoan = null,
      string strCompanyReferenceCode = null,
      string strCompanyOrderNote = null,
      string strCompanySalesNote = null,
      Decimal? decCompanyDiscount = null,
      string strCompanyEntity = null,
      string strCompanyPostcode = null,
      string strCompanyContact = null,
      bool? blnCompanyIsSynch = null,
      bool? blnCompanyIsEnableCarton = null,
      Guid? guidCountryID = null,
      bool? blnExcludeExport = null,
      bool? blnCompanyNotifyBackOrder = null,
      bool? blnCompanyReqCtnPacking = null,
      DateTime? dtCompanyModified = null,
      bool? blnCompanyEmailOnExport = null,
      Decimal? decCompanyMargin = null,
      string strCompanyExoAccNo = null,
      string strCompanyConsumerKey = null,
      string strCompanyConsumerSecret = null,
      int? intSiteID = null,
      string strCompanyABN = null,
      bool? blnCompanyEnableBatchLot = null,
      int? intFreightCompanyID = null)
    {
      int num;
      try
      {
        // The column list and the VALUES list must stay in the same order and match by name the
        // parameters added below. Adding a column means changing both lists and adding one
        // Parameters.Add call.
        string str = "INSERT INTO [Company] ([SuburbID], [CompanyName], [CompanyAddress], [StateID], [CompanyPricingLevel], [CompanyInactive], [CompanyWebsite], [CompanyTruckRunNo], [CompanyDeliveryPriority], [CompanyTerminalNo], [CompanyTypeID], [CompanyCode], [CompanyPostalAddress], [CompanyStatus], [CompanyEditDate], [CompanyRebate], [GroupID], [CompanyCreditDays], [CompanyRequiresOrderNo], [CompanyEmailAddress], [CompanyFax], [CompanyTel], [CompanyCustomText3], [CompanyCustomText2], [CompanyCustomText1], [CompanyCustomText5], [CompanyCustomText4], [CompanyStandingOrderNoDate], [CompanyStandingOrderNo], [HQID], [CompanyNote], [HooksOnLoan], [CompanyReferenceCode], [CompanyOrderNote], [CompanySalesNote], [CompanyDiscount], [CompanyEntity], [CompanyPostcode], [CompanyContact], [CompanyIsSynch], [CompanyIsEnableCarton], [CountryID], [ExcludeExport], [CompanyNotifyBackOrder], [CompanyReqCtnPacking], [CompanyModified], [CompanyEmailOnExport], [CompanyMargin], [CompanyExoAccNo], [CompanyConsumerKey], [CompanyConsumerSecret], [SiteID], [CompanyABN], [CompanyEnableBatchLot], [FreightCompanyID]) VALUES (@SuburbID, @CompanyName, @CompanyAddress, @StateID, @CompanyPricingLevel, @CompanyInactive, @CompanyWebsite, @CompanyTruckRunNo, @CompanyDeliveryPriority, @CompanyTerminalNo, @CompanyTypeID, @CompanyCode, @CompanyPostalAddress, @CompanyStatus, @CompanyEditDate, @CompanyRebate, @GroupID, @CompanyCreditDays, @CompanyRequiresOrderNo, @CompanyEmailAddress, @CompanyFax, @CompanyTel, @CompanyCustomText3, @CompanyCustomText2, @CompanyCustomText1, @CompanyCustomText5, @CompanyCustomText4, @CompanyStandingOrderNoDate, @CompanyStandingOrderNo, @HQID, @CompanyNote, @HooksOnLoan, @CompanyReferenceCode, @CompanyOrderNote, @CompanySalesNote, @CompanyDiscount, @CompanyEntity, @CompanyPostcode, @CompanyContact, @CompanyIsSynch, @CompanyIsEnableCarton, @CountryID, @ExcludeExport, @CompanyNotifyBackOrder, @CompanyReqCtnPacking, @CompanyModified, @CompanyEmailOnExport, @CompanyMargin, @CompanyExoAccNo, @CompanyConsumerKey, @CompanyConsumerSecret, @SiteID, @CompanyABN, @CompanyEnableBatchLot, @FreightCompanyID)";
        using (SqlCommand sqlCommand = new SqlCommand(str, scConnection))
        {
          // The first twelve values are bound exactly as passed, with no null-to-DBNull mapping.
          // Each SqlDbType is fixed explicitly, so the value is not re-inferred from its .NET
          // type.
          sqlCommand.Parameters.Add("@SuburbID", SqlDbType.Int).Value = (object) intSuburbID;
          sqlCommand.Parameters.Add("@CompanyName", SqlDbType.NVarChar).Value = (object) strCompanyName;
          sqlCommand.Parameters.Add("@CompanyAddress", SqlDbType.NVarChar).Value = (object) strCompanyAddress;
          sqlCommand.Parameters.Add("@StateID", SqlDbType.Int).Value = (object) intStateID;
          sqlCommand.Parameters.Add("@CompanyPricingLevel", SqlDbType.SmallInt).Value = (object) shtCompanyPricingLevel;
          sqlCommand.Parameters.Add("@CompanyInactive", SqlDbType.Bit).Value = (object) blnCompanyInactive;
          sqlCommand.Parameters.Add("@CompanyWebsite", SqlDbType.NVarChar).Value = (object) strCompanyWebsite;
          sqlCommand.Parameters.Add("@CompanyTruckRunNo", SqlDbType.Int).Value = (object) intCompanyTruckRunNo;
          sqlCommand.Parameters.Add("@CompanyDeliveryPriority", SqlDbType.Int).Value = (object) intCompanyDeliveryPriority;
          sqlCommand.Parameters.Add("@CompanyTerminalNo", SqlDbType.BigInt).Value = (object) lngCompanyTerminalNo;
          sqlCommand.Parameters.Add("@CompanyTypeID", SqlDbType.SmallInt).Value = (object) shtCompanyTypeID;
          sqlCommand.Parameters.Add("@CompanyCode", SqlDbType.NVarChar).Value = (object) strCompanyCode;
          // From the postal address onward, every value follows the same pattern: a null string or
          // a nullable with no value is bound as DBNull.Value, which writes SQL NULL, and
          // otherwise the value itself is bound with the stated column type.
          if (strCompanyPostalAddress == null)
            sqlCommand.Parameters.Add("@CompanyPostalAddress", SqlDbType.NVarChar).Value = RuntimeHelpers.GetObjectValue(DBNull.Value);
          else
            sqlCommand.Parameters.Add("@CompanyPostalAddress", SqlDbType.NVarChar).Value = (object) strCompanyPostalAddress;
          // A short? with a value is boxed as the short, so the SmallInt parameter receives a
          // plain number.
          if (!shtCompanyStatus.HasValue)
            sqlCommand.Parameters.Add("@CompanyStatus", SqlDbType.SmallInt).Value = RuntimeHelpers.GetObjectValue(DBNull.Value);
          else
            sqlCommand.Parameters.Add("@CompanyStatus", SqlDbType.SmallInt).Value = (object) shtCompanyStatus;
          if (!dtCompanyEditDate.HasValue)
            sqlCommand.Parameters.Add("@CompanyEditDate", SqlDbType.DateTime).Value = RuntimeHelpers.GetObjectValue(DBNull.Value);
          else
            sqlCommand.Parameters.Add("@CompanyEditDate", SqlDbType.DateTime).Value = (object) dtCompanyEditDate;
          // Rebate and discount use SqlDbType.Money, which keeps four decimal places; a decimal
          // with more places is rounded by SQL Server when stored.
          if (!decCompanyRebate.HasValue)
            sqlCommand.Parameters.Add("@CompanyRebate", SqlDbType.Money).Value = RuntimeHelpers.GetObjectValue(DBNull.Value);
          else
            sqlCommand.Parameters.Add("@CompanyRebate", SqlDbType.Money).Value = (object) decCompanyRebate;
          if (!intGroupID.HasValue)
            sqlCommand.Parameters.Add("@GroupID", SqlDbType.Int).Value = RuntimeHelpers.GetObjectValue(DBNull.Value);
          else
            sqlCommand.Parameters.Add("@GroupID", SqlDbType.Int).Value = (object) intGroupID;
          // CompanyCreditDays is stored as text, not a number, so callers pass a string such as
          // "30".
          if (strCompanyCreditDays == null)
            sqlCommand.Parameters.Add("@CompanyCreditDays", SqlDbType.NVarChar).Value = RuntimeHelpers.GetObjectValue(DBNull.Value);
          else
            sqlCommand.Parameters.Add("@CompanyCreditDays", SqlDbType.NVarChar).Value = (object) strCompanyCreditDays;
          if (!blnCompanyRequiresOrderNo.HasValue)
            sqlCommand.Parameters.Add("@CompanyRequiresOrderNo", SqlDbType.Bit).Value = RuntimeHelpers.GetObjectValue(DBNull.Value);
          else
            sqlCommand.Parameters.Add("@CompanyRequiresOrderNo", SqlDbType.Bit).Value = (object) blnCompanyRequiresOrderNo;
          if (strCompanyEmailAddress == null)
            sqlCommand.Parameters.Add("@CompanyEmailAddress", SqlDbType.NVarChar).Value = RuntimeHelpers.GetObjectValue(DBNull.Value);
          else
            sqlCommand.Parameters.Add("@CompanyEmailAddress", SqlDbType.NVarChar).Value = (object) strCompanyEmailAddress;
          if (strCompanyFax == null)
            sqlCommand.Parameters.Add("@CompanyFax", SqlDbType.NVarChar).Value = RuntimeHelpers.GetObjectValue(DBNull.Value);
          else
            sqlCommand.Parameters.Add("@CompanyFax", SqlDbType.NVarChar).Value = (object) strCompanyFax;
          if (strCompanyTel == null)
            sqlCommand.Parameters.Add("@CompanyTel", SqlDbType.NVarChar).Value = RuntimeHelpers.GetObjectValue(DBNull.Value);
          else
            sqlCommand.Parameters.Add("@CompanyTel", SqlDbType.NVarChar).Value = (object) strCompanyTel;
          if (strCompanyCustomText3 == null)
            sqlCommand.Parameters.Add("@CompanyCustomText3", SqlDbType.NVarChar).Value = RuntimeHelpers.GetObjectValue(DBNull.Value);
          else
            sqlCommand.Parameters.Add("@CompanyCustomText3", SqlDbType.NVarChar).Value = (object) strCompanyCustomText3;
          if (strCompanyCustomText2 == null)
            sqlCommand.Parameters.Add("@CompanyCustomText2", SqlDbType.NVarChar).Value = RuntimeHelpers.GetObjectValue(DBNull.Value);
          else
            sqlCommand.Parameters.Add("@CompanyCustomText2", SqlDbType.NVarChar).Value = (object) strCompanyCustomText2;
          if (strCompanyCustomText1 == null)
            sqlCommand.Parameters.Add("@CompanyCustomText1", SqlDbType.NVarChar).Value = RuntimeHelpers.GetObjectValue(DBNull.Value);
          else
            sqlCommand.Parameters.Add("@CompanyCustomText1", SqlDbType.NVarChar).Value = (object) strCompanyCustomText1;
          if (strCompanyCustomText5 == null)
            sqlCommand.Parameters.Add("@CompanyCustomText5", SqlDbType.NVarChar).Value = RuntimeHelpers.GetObjectValue(DBNull.Value);
          else
            sqlCommand.Parameters.Add("@CompanyCustomText5", SqlDbType.NVarChar).Value = (object) strCompanyCustomText5;
          if (strCompanyCustomText4 == null)
            sqlCommand.Parameters.Add("@CompanyCustomText4", SqlDbType.NVarChar).Value = RuntimeHelpers.GetObjectValue(DBNull.Value);
          else
            sqlCommand.Parameters.Add("@CompanyCustomText4", SqlDbType.NVarChar).Value = (object) strCompanyCustomText4;
          if (!dtCompanyStandingOrderNoDate.HasValue)
            sqlCommand.Parameters.Add("@CompanyStandingOrderNoDate", SqlDbType.DateTime).Value = RuntimeHelpers.GetObjectValue(DBNull.Value);
          else
            sqlCommand.Parameters.Add("@CompanyStandingOrderNoDate", SqlDbType.DateTime).Value = (object) dtCompanyStandingOrderNoDate;
          if (strCompanyStandingOrderNo == null)
            sqlCommand.Parameters.Add("@CompanyStandingOrderNo", SqlDbType.NVarChar).Value = RuntimeHelpers.GetObjectValue(DBNull.Value);
          else
            sqlCommand.Parameters.Add("@CompanyStandingOrderNo", SqlDbType.NVarChar).Value = (object) strCompanyStandingOrderNo;
          if (!intHQID.HasValue)
            sqlCommand.Parameters.Add("@HQID", SqlDbType.Int).Value = RuntimeHelpers.GetObjectValue(DBNull.Value);
          else
            sqlCommand.Parameters.Add("@HQID", SqlDbType.Int).Value = (object) intHQID;
          if (strCompanyNote == null)
            sqlCommand.Parameters.Add("@CompanyNote", SqlDbType.NVarChar).Value = RuntimeHelpers.GetObjectValue(DBNull.Value);
          else
            sqlCommand.Parameters.Add("@CompanyNote", SqlDbType.NVarChar).Value = (object) strCompanyNote;
          if (!intHooksOnLoan.HasValue)
            sqlCommand.Parameters.Add("@HooksOnLoan", SqlDbType.Int).Value = RuntimeHelpers.GetObjectValue(DBNull.Value);
          else
            sqlCommand.Parameters.Add("@HooksOnLoan", SqlDbType.Int).Value = (object) intHooksOnLoan;
          if (strCompanyReferenceCode == null)
            sqlCommand.Parameters.Add("@CompanyReferenceCode", SqlDbType.NVarChar).Value = RuntimeHelpers.GetObjectValue(DBNull.Value);
          else
            sqlCommand.Parameters.Add("@CompanyReferenceCode", SqlDbType.NVarChar).Value = (object) strCompanyReferenceCode;
          if (strCompanyOrderNote == null)
            sqlCommand.Parameters.Add("@CompanyOrderNote", SqlDbType.NVarChar).Value = RuntimeHelpers.GetObjectValue(DBNull.Value);
          else
            sqlCommand.Parameters.Add("@CompanyOrderNote", SqlDbType.NVarChar).Value = (object) strCompanyOrderNote;
          if (strCompanySalesNote == null)
            sqlCommand.Parameters.Add("@CompanySalesNote", SqlDbType.NVarChar).Value = RuntimeHelpers.GetObjectValue(DBNull.Value);
          else
            sqlCommand.Parameters.Add("@CompanySalesNote", SqlDbType.NVarChar).Value = (object) strCompanySalesNote;
          if (!decCompanyDiscount.HasValue)
            sqlCommand.Parameters.Add("@CompanyDiscount", SqlDbType.Money).Value = RuntimeHelpers.GetObjectValue(DBNull.Value);
          else
            sqlCommand.Parameters.Add("@CompanyDiscount", SqlDbType.Money).Value = (object) decCompanyDiscount;
          if (strCompanyEntity == null)
            sqlCommand.Parameters.Add("@CompanyEntity", SqlDbType.NVarChar).Value = RuntimeHelpers.GetObjectValue(DBNull.Value);
          else
            sqlCommand.Parameters.Add("@CompanyEntity", SqlDbType.NVarChar).Value = (object) strCompanyEntity;
          if (strCompanyPostcode == null)
            sqlCommand.Parameters.Add("@CompanyPostcode", SqlDbType.NVarChar).Value = RuntimeHelpers.GetObjectValue(DBNull.Value);
          else
            sqlCommand.Parameters.Add("@CompanyPostcode", SqlDbType.NVarChar).Value = (object) strCompanyPostcode;
          if (strCompanyContact == null)
            sqlCommand.Parameters.Add("@CompanyContact", SqlDbType.NVarChar).Value = RuntimeHelpers.GetObjectValue(DBNull.Value);
          else
            sqlCommand.Parameters.Add("@CompanyContact", SqlDbType.NVarChar).Value = (object) strCompanyContact;
          if (!blnCompanyIsSynch.HasValue)
            sqlCommand.Parameters.Add("@CompanyIsSynch", SqlDbType.Bit).Value = RuntimeHelpers.GetObjectValue(DBNull.Value);
          else
            sqlCommand.Parameters.Add("@CompanyIsSynch", SqlDbType.Bit).Value = (object) blnCompanyIsSynch;
          if (!blnCompanyIsEnableCarton.HasValue)
            sqlCommand.Parameters.Add("@CompanyIsEnableCarton", SqlDbType.Bit).Value = RuntimeHelpers.GetObjectValue(DBNull.Value);
          else
            sqlCommand.Parameters.Add("@CompanyIsEnableCarton", SqlDbType.Bit).Value = (object) blnCompanyIsEnableCarton;
          // CountryID is a Guid bound as UniqueIdentifier; the other ID columns here are Int.
          if (!guidCountryID.HasValue)
            sqlCommand.Parameters.Add("@CountryID", SqlDbType.UniqueIdentifier).Value = RuntimeHelpers.GetObjectValue(DBNull.Value);
          else
            sqlCommand.Parameters.Add("@CountryID", SqlDbType.UniqueIdentifier).Value = (object) guidCountryID;
          if (!blnExcludeExport.HasValue)
            sqlCommand.Parameters.Add("@ExcludeExport", SqlDbType.Bit).Value = RuntimeHelpers.GetObjectValue(DBNull.Value);
          else
            sqlCommand.Parameters.Add("@ExcludeExport", SqlDbType.Bit).Value = (object) blnExcludeExport;
          if (!blnCompanyNotifyBackOrder.HasValue)
            sqlCommand.Parameters.Add("@CompanyNotifyBackOrder", SqlDbType.Bit).Value = RuntimeHelpers.GetObjectValue(DBNull.Value);
          else
            sqlCommand.Parameters.Add("@CompanyNotifyBackOrder", SqlDbType.Bit).Value = (object) blnCompanyNotifyBackOrder;
          if (!blnCompanyReqCtnPacking.HasValue)
            sqlCommand.Parameters.Add("@CompanyReqCtnPacking", SqlDbType.Bit).Value = RuntimeHelpers.GetObjectValue(DBNull.Value);
          else
            sqlCommand.Parameters.Add("@CompanyReqCtnPacking", SqlDbType.Bit).Value = (object) blnCompanyReqCtnPacking;
          // DateTime parameters use SqlDbType.DateTime, so the value must fall within that SQL
          // type's supported range and is rounded to its precision.
          if (!dtCompanyModified.HasValue)
            sqlCommand.Parameters.Add("@CompanyModified", SqlDbType.DateTime).Value = RuntimeHelpers.GetObjectValue(DBNull.Value);
          else
            sqlCommand.Parameters.Add("@CompanyModified", SqlDbType.DateTime).Value = (object) dtCompanyModified;
          if (!blnCompanyEmailOnExport.HasValue)
            sqlCommand.Parameters.Add("@CompanyEmailOnExport", SqlDbType.Bit).Value = RuntimeHelpers.GetObjectValue(DBNull.Value);
          else
            sqlCommand.Parameters.Add("@CompanyEmailOnExport", SqlDbType.Bit).Value = (object) blnCompanyEmailOnExport;
          // CompanyMargin uses Decimal rather than Money, unlike rebate and discount.
          if (!decCompanyMargin.HasValue)
            sqlCommand.Parameters.Add("@CompanyMargin", SqlDbType.Decimal).Value = RuntimeHelpers.GetObjectValue(DBNull.Value);
          else
            sqlCommand.Parameters.Add("@CompanyMargin", SqlDbType.Decimal).Value = (object) decCompanyMargin;
          if (strCompanyExoAccNo == null)
            sqlCommand.Parameters.Add("@CompanyExoAccNo", SqlDbType.NVarChar).Value = RuntimeHelpers.GetObjectValue(DBNull.Value);
          else
            sqlCommand.Parameters.Add("@CompanyExoAccNo", SqlDbType.NVarChar).Value = (object) strCompanyExoAccNo;
          if (strCompanyConsumerKey == null)
            sqlCommand.Parameters.Add("@CompanyConsumerKey", SqlDbType.NVarChar).Value = RuntimeHelpers.GetObjectValue(DBNull.Value);
          else
            sqlCommand.Parameters.Add("@CompanyConsumerKey", SqlDbType.NVarChar).Value = (object) strCompanyConsumerKey;
          if (strCompanyConsumerSecret == null)
            sqlCommand.Parameters.Add("@CompanyConsumerSecret", SqlDbType.NVarChar).Value = RuntimeHelpers.GetObjectValue(DBNull.Value);
          else
            sqlCommand.Parameters.Add("@CompanyConsumerSecret", SqlDbType.NVarChar).Value = (object) strCompanyConsumerSecret;
          if (!intSiteID.HasValue)
            sqlCommand.Parameters.Add("@SiteID", SqlDbType.Int).Value = RuntimeHelpers.GetObjectValue(DBNull.Value);
          else
            sqlCommand.Parameters.Add("@SiteID", SqlDbType.Int).Value = (object) intSiteID;
          if (strCompanyABN == null)
            sqlCommand.Parameters.Add("@CompanyABN", SqlDbType.NVarChar).Value = RuntimeHelpers.GetObjectValue(DBNull.Value);
          else
            sqlCommand.Parameters.Add("@CompanyABN", SqlDbType.NVarChar).Value = (object) strCompanyABN;
          if (!blnCompanyEnableBatchLot.HasValue)
            sqlCommand.Parameters.Add("@CompanyEnableBatchLot", SqlDbType.Bit).Value = RuntimeHelpers.GetObjectValue(DBNull.Value);
          else
            sqlCommand.Parameters.Add("@CompanyEnableBatchLot", SqlDbType.Bit).Value = (object) blnCompanyEnableBatchLot;
          // FreightCompanyID is the same column that GetFreightCompanyID reads back.
          if (!intFreightCompanyID.HasValue)
            sqlCommand.Parameters.Add("@FreightCompanyID", SqlDbType.Int).Value = RuntimeHelpers.GetObjectValue(DBNull.Value);
          else
            sqlCommand.Parameters.Add("@FreightCompanyID", SqlDbType.Int).Value = (object) intFreightCompanyID;
          // ExecuteNonQuery runs the INSERT. A constraint or type error here jumps straight to the
          // catch, and the identity query is not run.
          sqlCommand.ExecuteNonQuery();
        }
        // SELECT @@Identity returns the last identity value created in this connection's session.
        // That is why it must run on the same connection, right after the insert.
        using (SqlCommand sqlCommand = new SqlCommand("SELECT @@Identity", scConnection))
          num = Conversions.ToInteger(RuntimeHelpers.GetObjectValue(sqlCommand.ExecuteScalar()));
      }
      catch (Exception ex)
      {
        ProjectData.SetProjectError(ex);
        Exception exception = ex;
        // Errors from both the insert and the identity query are wrapped in one
        // ApplicationException, keeping the original as InnerException.
        throw new ApplicationException("clsSMSCompany.Insert: Error inserting record to table \"Company\": " + exception.Message, exception);
      }
      return num;
    }

    /// <summary>
    /// Same as Insert, with one extra optional column, SalesForceAccountSFID. Rows created this way
    /// can later be found by GetIDBySalesForceAccountSFID, and they qualify for
    /// GetCompanyListForSalesForceExporting once a contact with a SalesForce ID exists.
    /// </summary>
    internal static int InsertSalesForceCompany(
      SqlConnection scConnection,
      int intSuburbID,
      string strCompanyName,
      string strCompanyAddress,
      int intStateID,
      short shtCompanyPricingLevel,
      bool blnCompanyInactive,
      string strCompanyWebsite,
      int intCompanyTruckRunNo,
      int intCompanyDeliveryPriority,
      long lngCompanyTerminalNo,
      short shtCompanyTypeID,
      string strCompanyCode,
      string strCompanyPostalAddress,
      short? shtCompanyStatus = null,
      DateTime? dtCompanyEditDate = null,
      Decimal? decCompanyRebate = null,
      int? intGroupID = null,
      string strCompanyCreditDays = null,
      bool? blnCompanyRequiresOrderNo = null,
      string strCompanyEmailAddress = null,
      string strCompanyFax = null,
      string strCompanyTel = null,
      string strCompanyCustomText3 = null,
      string strCompanyCustomText2 = null,
      string strCompanyCustomText1 = null,
      string strCompanyCustomText5 = null,
      string strCompanyCustomText4 = null,
      DateTime? dtCompanyStandingOrderNoDate = null,
      string strCompanyStandingOrderNo = null,
      int? intHQID = null,
      string strCompanyNote = null,
      int? intHooksOnLoan = null,
      string strCompanyReferenceCode = null,
      string strCompanyOrderNote = null,
      string strCompanySalesNote = null,
      Decimal? decCompanyDiscount = null,
      string strCompanyEntity = null,
      string strCompanyPostcode = null,
      string strCompanyContact = null,
      bool? blnCompanyIsSynch = null,
      bool? blnCompanyIsEnableCarton = null,
      Guid? guidCountryID = null,
      bool? blnExcludeExport = null,
      bool? blnCompanyNotifyBackOrder = null,
      bool? blnCompanyReqCtnPacking = null,
      DateTime? dtCompanyModified = null,
      bool? blnCompanyEmailOnExport = null,
      Decimal? decCompanyMargin = null,
      string strCompanyExoAccNo = null,
      string strCompanyConsumerKey = null,
      string strCompanyConsumerSecret = null,
      int? intSiteID = null,
      string strCompanyABN = null,
      bool? blnCompanyEnableBatchLot = null,
      int? intFreightCompanyID = null,
      string strSalesForceAccountSFID = null)
    {
      int num;
      try
      {
        // This statement matches Insert's except for the trailing [SalesForceAccountSFID] column
        // and its @SalesForceAccountSFID value, which must stay last in both lists.
        string str = "INSERT INTO [Company] ([SuburbID], [CompanyName], [CompanyAddress], [StateID], [CompanyPricingLevel], [CompanyInactive], [CompanyWebsite], [CompanyTruckRunNo], [CompanyDeliveryPriority], [CompanyTerminalNo], [CompanyTypeID], [CompanyCode], [CompanyPostalAddress], [CompanyStatus], [CompanyEditDate], [CompanyRebate], [GroupID], [CompanyCreditDays], [CompanyRequiresOrderNo], [CompanyEmailAddress], [CompanyFax], [CompanyTel], [CompanyCustomText3], [CompanyCustomText2], [CompanyCustomText1], [CompanyCustomText5], [CompanyCustomText4], [CompanyStandingOrderNoDate], [CompanyStandingOrderNo], [HQID], [CompanyNote], [HooksOnLoan], [CompanyReferenceCode], [CompanyOrderNote], [CompanySalesNote], [CompanyDiscount], [CompanyEntity], [CompanyPostcode], [CompanyContact], [CompanyIsSynch], [CompanyIsEnableCarton], [CountryID], [ExcludeExport], [CompanyNotifyBackOrder], [CompanyReqCtnPacking], [CompanyModified], [CompanyEmailOnExport], [CompanyMargin], [CompanyExoAccNo], [CompanyConsumerKey], [CompanyConsumerSecret], [SiteID], [CompanyABN], [CompanyEnableBatchLot], [FreightCompanyID], [SalesForceAccountSFID]) VALUES (@SuburbID, @CompanyName, @CompanyAddress, @StateID, @CompanyPricingLevel, @CompanyInactive, @CompanyWebsite, @CompanyTruckRunNo, @CompanyDeliveryPriority, @CompanyTerminalNo, @CompanyTypeID, @CompanyCode, @CompanyPostalAddress, @CompanyStatus, @CompanyEditDate, @CompanyRebate, @GroupID, @CompanyCreditDays, @CompanyRequiresOrderNo, @CompanyEmailAddress, @CompanyFax, @CompanyTel, @CompanyCustomText3, @CompanyCustomText2, @CompanyCustomText1, @CompanyCustomText5, @CompanyCustomText4, @CompanyStandingOrderNoDate, @CompanyStandingOrderNo, @HQID, @CompanyNote, @HooksOnLoan, @CompanyReferenceCode, @CompanyOrderNote, @CompanySalesNote, @CompanyDiscount, @CompanyEntity, @CompanyPostcode, @CompanyContact, @CompanyIsSynch, @CompanyIsEnableCarton, @CountryID, @ExcludeExport, @CompanyNotifyBackOrder, @CompanyReqCtnPacking, @CompanyModified, @CompanyEmailOnExport, @CompanyMargin, @CompanyExoAccNo, @CompanyConsumerKey, @CompanyConsumerSecret, @SiteID, @CompanyABN, @CompanyEnableBatchLot, @FreightCompanyID, @SalesForceAccountSFID)";
        using (SqlCommand sqlCommand = new SqlCommand(str, scConnection))
        {
          // Parameter binding mirrors Insert exactly: the first twelve values are bound as given,
          // and every later value is mapped from null to DBNull.
          sqlCommand.Parameters.Add("@SuburbID", SqlDbType.Int).Value = (object) intSuburbID;
          sqlCommand.Parameters.Add("@CompanyName", SqlDbType.NVarChar).Value = (object) strCompanyName;
          sqlCommand.Parameters.Add("@CompanyAddress", SqlDbType.NVarChar).Value = (object) strCompanyAddress;
          sqlCommand.Parameters.Add("@StateID", SqlDbType.Int).Value = (object) intStateID;
          sqlCommand.Parameters.Add("@CompanyPricingLevel", SqlDbType.SmallInt).Value = (object) shtCompanyPricingLevel;
          sqlCommand.Parameters.Add("@CompanyInactive", SqlDbType.Bit).Value = (object) blnCompanyInactive;
          sqlCommand.Parameters.Add("@CompanyWebsite", SqlDbType.NVarChar).Value = (object) strCompanyWebsite;
          sqlCommand.Parameters.Add("@CompanyTruckRunNo", SqlDbType.Int).Value = (object) intCompanyTruckRunNo;
          sqlCommand.Parameters.Add("@CompanyDeliveryPriority", SqlDbType.Int).Value = (object) intCompanyDeliveryPriority;
          sqlCommand.Parameters.Add("@CompanyTerminalNo", SqlDbType.BigInt).Value = (object) lngCompanyTerminalNo;
          sqlCommand.Parameters.Add("@CompanyTypeID", SqlDbType.SmallInt).Value = (object) shtCompanyTypeID;
          sqlCommand.Parameters.Add("@CompanyCode", SqlDbType.NVarChar).Value = (object) strCompanyCode;
          if (strCompanyPostalAddress == null)
            sqlCommand.Parameters.Add("@CompanyPostalAddress", SqlDbType.NVarChar).Value = RuntimeHelpers.GetObjectValue(DBNull.Value);
          else
            sqlCommand.Parameters.Add("@CompanyPostalAddress", SqlDbType.NVarChar).Value = (object) strCompanyPostalAddress;
          if (!shtCompanyStatus.HasValue)
            sqlCommand.Parameters.Add("@CompanyStatus", SqlDbType.SmallInt).Value = RuntimeHelpers.GetObjectValue(DBNull.Value);
          else
            sqlCommand.Parameters.Add("@CompanyStatus", SqlDbType.SmallInt).Value = (object) shtCompanyStatus;
          if (!dtCompanyEditDate.HasValue)
            sqlCommand.Parameters.Add("@CompanyEditDate", SqlDbType.DateTime).Value = RuntimeHelpers.GetObjectValue(DBNull.Value);
          else
            sqlCommand.Parameters.Add("@CompanyEditDate", SqlDbType.DateTime).Value = (object) dtCompanyEditDate;
          if (!decCompanyRebate.HasValue)
            sqlCommand.Parameters.Add("@CompanyRebate", SqlDbType.Money).Value = RuntimeHelpers.GetObjectValue(DBNull.Value);
          else
            sqlCommand.Parameters.Add("@CompanyRebate", SqlDbType.Money).Value = (object) decCompanyRebate;
          if (!intGroupID.HasValue)
            sqlCommand.Parameters.Add("@GroupID", SqlDbType.Int).Value = RuntimeHelpers.GetObjectValue(DBNull.Value);
          else
            sqlCommand.Parameters.Add("@GroupID", SqlDbType.Int).Value = (object) intGroupID;
          if (strCompanyCreditDays == null)
            sqlCommand.Parameters.Add("@CompanyCreditDays", SqlDbType.NVarChar).Value = RuntimeHelpers.GetObjectValue(DBNull.Value);
          else
            sqlCommand.Parameters.Add("@CompanyCreditDays", SqlDbType.NVarChar).Value = (object) strCompanyCreditDays;
          if (!blnCompanyRequiresOrderNo.HasValue)
            sqlCommand.Parameters.Add("@CompanyRequiresOrderNo", SqlDbType.Bit).Value = RuntimeHelpers.GetObjectValue(DBNull.Value);
          else
            sqlCommand.Parameters.Add("@CompanyRequiresOrderNo", SqlDbType.Bit).Value = (object) blnCompanyRequiresOrderNo;
          if (strCompanyEmailAddress == null)
            sqlCommand.Parameters.Add("@CompanyEmailAddress", SqlDbType.NVarChar).Value = RuntimeHelpers.GetObjectValue(DBNull.Value);
          else
            sqlCommand.Parameters.Add("@CompanyEmailAddress", SqlDbType.NVarChar).Value = (object) strCompanyEmailAddress;
          if (strCompanyFax == null)
            sqlCommand.Parameters.Add("@CompanyFax", SqlDbType.NVarChar).Value = RuntimeHelpers.GetObjectValue(DBNull.Value);
          else
            sqlCommand.Parameters.Add("@CompanyFax", SqlDbType.NVarChar).Value = (object) strCompanyFax;
          if (strCompanyTel == null)
            sqlCommand.Parameters.Add("@CompanyTel", SqlDbType.NVarChar).Value = RuntimeHelpers.GetObjectValue(DBNull.Value);
          else
            sqlCommand.Parameters.Add("@CompanyTel", SqlDbType.NVarChar).Value = (object) strCompanyTel;
          if (strCompanyCustomText3 == null)
            sqlCommand.Parameters.Add("@CompanyCustomText3", SqlDbType.NVarChar).Value = RuntimeHelpers.GetObjectValue(DBNull.Value);
          else
            sqlCommand.Parameters.Add("@CompanyCustomText3", SqlDbType.NVarChar).Value = (object) strCompanyCustomText3;
          if (strCompanyCustomText2 == null)
            sqlCommand.Parameters.Add("@CompanyCustomText2", SqlDbType.NVarChar).Value = RuntimeHelpers.GetObjectValue(DBNull.Value);
          else
            sqlCommand.Parameters.Add("@CompanyCustomText2", SqlDbType.NVarChar).Value = (object) strCompanyCustomText2;
          if (strCompanyCustomText1 == null)
            sqlCommand.Parameters.Add("@CompanyCustomText1", SqlDbType.NVarChar).Value = RuntimeHelpers.GetObjectValue(DBNull.Value);
          else
            sqlCommand.Parameters.Add("@CompanyCustomText1", SqlDbType.NVarChar).Value = (object) strCompanyCustomText1;
          if (strCompanyCustomText5 == null)
            sqlCommand.Parameters.Add("@CompanyCustomText5", SqlDbType.NVarChar).Value = RuntimeHelpers.GetObjectValue(DBNull.Value);
          else
            sqlCommand.Parameters.Add("@CompanyCustomText5", SqlDbType.NVarChar).Value = (object) strCompanyCustomText5;
          if (strCompanyCustomText4 == null)
            sqlCommand.Parameters.Add("@CompanyCustomText4", SqlDbType.NVarChar).Value = RuntimeHelpers.GetObjectValue(DBNull.Value);
          else
            sqlCommand.Parameters.Add("@CompanyCustomText4", SqlDbType.NVarChar).Value = (object) strCompanyCustomText4;
          if (!dtCompanyStandingOrderNoDate.HasValue)
            sqlCommand.Parameters.Add("@CompanyStandingOrderNoDate", SqlDbType.DateTime).Value = RuntimeHelpers.GetObjectValue(DBNull.Value);
          else
            sqlCommand.Parameters.Add("@CompanyStandingOrderNoDate", SqlDbType.DateTime).Value = (object) dtCompanyStandingOrderNoDate;
          if (strCompanyStandingOrderNo == null)
            sqlCommand.Parameters.Add("@CompanyStandingOrderNo", SqlDbType.NVarChar).Value = RuntimeHelpers.GetObjectValue(DBNull.Value);
          else
            sqlCommand.Parameters.Add("@CompanyStandingOrderNo", SqlDbType.NVarChar).Value = (object) strCompanyStandingOrderNo;
          if (!intHQID.HasValue)
            sqlCommand.Parameters.Add("@HQID", SqlDbType.Int).Value = RuntimeHelpers.GetObjectValue(DBNull.Value);
          else
            sqlCommand.Parameters.Add("@HQID", SqlDbType.Int).Value = (object) intHQID;
          if (strCompanyNote == null)
            sqlCommand.Parameters.Add("@CompanyNote", SqlDbType.NVarChar).Value = RuntimeHelpers.GetObjectValue(DBNull.Value);
          else
            sqlCommand.Parameters.Add("@CompanyNote", SqlDbType.NVarChar).Value = (object) strCompanyNote;
          if (!intHooksOnLoan.HasValue)
            sqlCommand.Parameters.Add("@HooksOnLoan", SqlDbType.Int).Value = RuntimeHelpers.GetObjectValue(DBNull.Value);
          else
            sqlCommand.Parameters.Add("@HooksOnLoan", SqlDbType.Int).Value = (object) intHooksOnLoan;
          if (strCompanyReferenceCode == null)
            sqlCommand.Parameters.Add("@CompanyReferenceCode", SqlDbType.NVarChar).Value = RuntimeHelpers.GetObjectValue(DBNull.Value);
          else
            sqlCommand.Parameters.Add("@CompanyReferenceCode", SqlDbType.NVarChar).Value = (object) strCompanyReferenceCode;
          if (strCompanyOrderNote == null)
            sqlCommand.Parameters.Add("@CompanyOrderNote", SqlDbType.NVarChar).Value = RuntimeHelpers.GetObjectValue(DBNull.Value);
          else
            sqlCommand.Parameters.Add("@CompanyOrderNote", SqlDbType.NVarChar).Value = (object) strCompanyOrderNote;
          if (strCompanySalesNote == null)
            sqlCommand.Parameters.Add("@CompanySalesNote", SqlDbType.NVarChar).Value = RuntimeHelpers.GetObjectValue(DBNull.Value);
          else
            sqlCommand.Parameters.Add("@CompanySalesNote", SqlDbType.NVarChar).Value = (object) strCompanySalesNote;
          if (!decCompanyDiscount.HasValue)
            sqlCommand.Parameters.Add("@CompanyDiscount", SqlDbType.Money).Value = RuntimeHelpers.GetObjectValue(DBNull.Value);
          else
            sqlCommand.Parameters.Add("@CompanyDiscount", SqlDbType.Money).Value = (object) decCompanyDiscount;
          if (strCompanyEntity == null)
            sqlCommand.Parameters.Add("@CompanyEntity", SqlDbType.NVarChar).Value = RuntimeHelpers.GetObjectValue(DBNull.Value);
          else
            sqlCommand.Parameters.Add("@CompanyEntity", SqlDbType.NVarChar).Value = (object) strCompanyEntity;
          if (strCompanyPostcode == null)
            sqlCommand.Parameters.Add("@CompanyPostcode", SqlDbType.NVarChar).Value = RuntimeHelpers.GetObjectValue(DBNull.Value);
          else
            sqlCommand.Parameters.Add("@CompanyPostcode", SqlDbType.NVarChar).Value = (object) strCompanyPostcode;
          if (strCompanyContact == null)
            sqlCommand.Parameters.Add("@CompanyContact", SqlDbType.NVarChar).Value = RuntimeHelpers.GetObjectValue(DBNull.Value);
          else
            sqlCommand.Parameters.Add("@CompanyContact", SqlDbType.NVarChar).Value = (object) strCompanyContact;
          if (!blnCompanyIsSynch.HasValue)
            sqlCommand.Parameters.Add("@CompanyIsSynch", SqlDbType.Bit).Value = RuntimeHelpers.GetObjectValue(DBNull.Value);
          else
            sqlCommand.Parameters.Add("@CompanyIsSynch", SqlDbType.Bit).Value = (object) blnCompanyIsSynch;
          if (!blnCompanyIsEnableCarton.HasValue)
            sqlCommand.Parameters.Add("@CompanyIsEnableCarton", SqlDbType.Bit).Value = RuntimeHelpers.GetObjectValue(DBNull.Value);
          else
            sqlCommand.Parameters.Add("@CompanyIsEnableCarton", SqlDbType.Bit).Value = (object) blnCompanyIsEnableCarton;
          if (!guidCountryID.HasValue)
            sqlCommand.Parameters.Add("@CountryID", SqlDbType.UniqueIdentifier).Value = RuntimeHelpers.GetObjectValue(DBNull.Value);
          else
            sqlCommand.Parameters.Add("@CountryID", SqlDbType.UniqueIdentifier).Value = (object) guidCountryID;
          if (!blnExcludeExport.HasValue)
            sqlCommand.Parameters.Add("@ExcludeExport", SqlDbType.Bit).Value = RuntimeHelpers.GetObjectValue(DBNull.Value);
          else
            sqlCommand.Parameters.Add("@ExcludeExport", SqlDbType.Bit).Value = (object) blnExcludeExport;
          if (!blnCompanyNotifyBackOrder.HasValue)
            sqlCommand.Parameters.Add("@CompanyNotifyBackOrder", SqlDbType.Bit).Value = RuntimeHelpers.GetObjectValue(DBNull.Value);
          else
            sqlCommand.Parameters.Add("@CompanyNotifyBackOrder", SqlDbType.Bit).Value = (object) blnCompanyNotifyBackOrder;
          if (!blnCompanyReqCtnPacking.HasValue)
            sqlCommand.Parameters.Add("@CompanyReqCtnPacking", SqlDbType.Bit).Value = RuntimeHelpers.GetObjectValue(DBNull.Value);
          else
            sqlCommand.Parameters.Add("@CompanyReqCtnPacking", SqlDbType.Bit).Value = (object) blnCompanyReqCtnPacking;
          if (!dtCompanyModified.HasValue)
            sqlCommand.Parameters.Add("@CompanyModified", SqlDbType.DateTime).Value = RuntimeHelpers.GetObjectValue(DBNull.Value);
          else
            sqlCommand.Parameters.Add("@CompanyModified", SqlDbType.DateTime).Value = (object) dtCompanyModified;
          if (!blnCompanyEmailOnExport.HasValue)
            sqlCommand.Parameters.Add("@CompanyEmailOnExport", SqlDbType.Bit).Value = RuntimeHelpers.GetObjectValue(DBNull.Value);
          else
            sqlCommand.Parameters.Add("@CompanyEmailOnExport", SqlDbType.Bit).Value = (object) blnCompanyEmailOnExport;
          if (!decCompanyMargin.HasValue)
            sqlCommand.Parameters.Add("@CompanyMargin", SqlDbType.Decimal).Value = RuntimeHelpers.GetObjectValue(DBNull.Value);
          else
            sqlCommand.Parameters.Add("@CompanyMargin", SqlDbType.Decimal).Value = (object) decCompanyMargin;
          if (strCompanyExoAccNo == null)
            sqlCommand.Parameters.Add("@CompanyExoAccNo", SqlDbType.NVarChar).Value = RuntimeHelpers.GetObjectValue(DBNull.Value);
          else
            sqlCommand.Parameters.Add("@CompanyExoAccNo", SqlDbType.NVarChar).Value = (object) strCompanyExoAccNo;
          if (strCompanyConsumerKey == null)
            sqlCommand.Parameters.Add("@CompanyConsumerKey", SqlDbType.NVarChar).Value = RuntimeHelpers.GetObjectValue(DBNull.Value);
          else
            sqlCommand.Parameters.Add("@CompanyConsumerKey", SqlDbType.NVarChar).Value = (object) strCompanyConsumerKey;
          if (strCompanyConsumerSecret == null)
            sqlCommand.Parameters.Add("@CompanyConsumerSecret", SqlDbType.NVarChar).Value = RuntimeHelpers.GetObjectValue(DBNull.Value);
          else
            sqlCommand.Parameters.Add("@CompanyConsumerSecret", SqlDbType.NVarChar).Value = (object) strCompanyConsumerSecret;
          if (!intSiteID.HasValue)
            sqlCommand.Parameters.Add("@SiteID", SqlDbType.Int).Value = RuntimeHelpers.GetObjectValue(DBNull.Value);
          else
            sqlCommand.Parameters.Add("@SiteID", SqlDbType.Int).Value = (object) intSiteID;
          if (strCompanyABN == null)
            sqlCommand.Parameters.Add("@CompanyABN", SqlDbType.NVarChar).Value = RuntimeHelpers.GetObjectValue(DBNull.Value);
          else
            sqlCommand.Parameters.Add("@CompanyABN", SqlDbType.NVarChar).Value = (object) strCompanyABN;
          if (!blnCompanyEnableBatchLot.HasValue)
            sqlCommand.Parameters.Add("@CompanyEnableBatchLot", SqlDbType.Bit).Value = RuntimeHelpers.GetObjectValue(DBNull.Value);
          else
            sqlCommand.Parameters.Add("@CompanyEnableBatchLot", SqlDbType.Bit).Value = (object) blnCompanyEnableBatchLot;
          if (!intFreightCompanyID.HasValue)
            sqlCommand.Parameters.Add("@FreightCompanyID", SqlDbType.Int).Value = RuntimeHelpers.GetObjectValue(DBNull.Value);
          else
            sqlCommand.Parameters.Add("@FreightCompanyID", SqlDbType.Int).Value = (object) intFreightCompanyID;
          // A null SFID stores SQL NULL. GetCompanyListForSalesForceExporting treats that the same
          // as an empty string and leaves the company out of the export.
          if (strSalesForceAccountSFID == null)
            sqlCommand.Parameters.Add("@SalesForceAccountSFID", SqlDbType.NVarChar).Value = RuntimeHelpers.GetObjectValue(DBNull.Value);
          else
            sqlCommand.Parameters.Add("@SalesForceAccountSFID", SqlDbType.NVarChar).Value = (object) strSalesForceAccountSFID;
          // Runs the INSERT; any failure skips the identity query below.
          sqlCommand.ExecuteNonQuery();
        }
        // The identity is read on the same connection right after the insert, as in Insert.
        using (SqlCommand sqlCommand = new SqlCommand("SELECT @@Identity", scConnection))
          num = Conversions.ToInteger(RuntimeHelpers.GetObjectValue(sqlCommand.ExecuteScalar()));
      }
      catch (Exception ex)
      {
        ProjectData.SetProjectError(ex);
        Exception exception = ex;
        // The message uses the same "Insert" prefix as Insert, so the text alone does not show
        // which of the two methods failed.
        throw new ApplicationException("clsSMSCompany.Insert: Error inserting record to table \"Company\": " + exception.Message, exception);
      }
      return num;
    }

    /// <summary>
    /// Updates only the columns named by the given parameters on the one Company row whose ID is
    /// passed. Each parameter's name, without its leading @, is used as the column name, so callers
    /// control which columns change and their SqlDbTypes. It returns nothing; if no row has that
    /// ID, the UPDATE changes zero rows without an error.
    /// </summary>
    internal static void Update(
      SqlConnection scConnection,
      int intCompanyID,
      params SqlParameter[] aspParams)
    {
      try
      {
        List<string> list = new List<string>();
        foreach (SqlParameter aspParam in aspParams)
        {
          // A name without a leading @ would not match the placeholder written into the SQL. The
          // ApplicationException thrown here is itself caught below, so callers receive it as the
          // inner exception of the wrapped error.
          if (!aspParam.ParameterName.StartsWith("@"))
            throw new ApplicationException("Parameter name missing leading '@'. Parameter: " + aspParam.ParameterName);
          // Example: a parameter named "@CompanyName" adds "[CompanyName] = @CompanyName".
          // TrimStart removes every leading @, so "@@X" becomes column [X] while the placeholder
          // stays @@X.
          list.Add("[" + aspParam.ParameterName.TrimStart('@') + "] = " + aspParam.ParameterName);
        }
        // With two parameters the text becomes "UPDATE [Company] SET [A] = @A, [B] = @B WHERE
        // [CompanyID] = @CompanyID". With none, the SET list is empty, SQL Server rejects the
        // statement, and the caller receives that error wrapped.
        string cmdText = "UPDATE [Company] SET " + string.Join(", ", list.ToArray()) + " WHERE [CompanyID] = @CompanyID";
        using (SqlCommand sqlCommand = new SqlCommand(cmdText, scConnection))
        {
          // @CompanyID is added here, so callers must not include a parameter with that name in
          // aspParams; it would also add "[CompanyID] = @CompanyID" to the SET list.
          sqlCommand.Parameters.Add("@CompanyID", SqlDbType.Int).Value = (object) intCompanyID;
          // The caller's SqlParameter objects are attached directly to this command, so they must
          // not already belong to another command's parameter collection.
          sqlCommand.Parameters.AddRange(aspParams);
          sqlCommand.ExecuteNonQuery();
        }
      }
      catch (Exception ex)
      {
        ProjectData.SetProjectError(ex);
        Exception exception = ex;
        // Every failure, including SQL errors and the missing-@ check, is rethrown as an
        // ApplicationException with the original as InnerException.
        throw new ApplicationException("clsSMSCompany.Update: Error updating record in table \"Company\": " + exception.Message, exception);
      }
    }
  }
}
