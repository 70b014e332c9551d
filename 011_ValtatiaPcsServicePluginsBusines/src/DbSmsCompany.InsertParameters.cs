/*
 * Copies the in-memory field values of one DbSmsCompany into the positional parameters of a
 * SqlCommand so the command can insert a row. The caller builds the command and its parameter
 * collection. SetParamsInsert only writes each parameter's Value, by index. The mapping of field
 * to slot is fixed by position, so the field order here must match the parameter order of the
 * command that the class prepares elsewhere.
 */
using System;
using System.Data.SqlClient;
using System.ComponentModel;
using Valtatia.PcsService.Common;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public partial class DbSmsCompany : INotifyPropertyChanged
    {
        #region Methods

        /// <summary>
        /// Takes a command whose Parameters collection already holds at least 70 entries (indices 0
        /// to 69) in insert order. A shorter collection makes the first missing index throw,
        /// leaving the earlier slots already assigned. The method neither executes the command nor
        /// changes any field.
        /// </summary>
        protected void SetParamsInsert(SqlCommand scCommand)
        // Set parameters for inserting to DB
        {
            // Slots 0 to 11 and slot 66 are assigned without null substitution, so the fields
            // behind them must already hold the values to insert before this call.
            scCommand.Parameters[0].Value = m_intSuburbID;
            scCommand.Parameters[1].Value = m_strCompanyName;
            scCommand.Parameters[2].Value = m_strCompanyAddress;
            scCommand.Parameters[3].Value = m_intStateID;
            scCommand.Parameters[4].Value = m_shtCompanyPricingLevel;
            scCommand.Parameters[5].Value = m_blnCompanyInactive;
            scCommand.Parameters[6].Value = m_strCompanyWebsite;
            scCommand.Parameters[7].Value = m_intCompanyTruckRunNo;
            scCommand.Parameters[8].Value = m_intCompanyDeliveryPriority;
            scCommand.Parameters[9].Value = m_lngCompanyTerminalNo;
            scCommand.Parameters[10].Value = m_shtCompanyTypeID;
            scCommand.Parameters[11].Value = m_strCompanyCode;
            // From here on, a null field is replaced by Convert.DBNull, which is DBNull.Value, so
            // SQL Server receives NULL. A plain C# null in Value would mean the parameter has no
            // value at all. For example, if m_intGroupID is null then slot 16 gets DBNull.Value
            // and the row stores NULL, while a value of 5 is sent as 5.
            scCommand.Parameters[12].Value = m_strCompanyPostalAddress ?? Convert.DBNull;
            scCommand.Parameters[13].Value = m_shtCompanyStatus ?? Convert.DBNull;
            scCommand.Parameters[14].Value = m_dCompanyEditDate ?? Convert.DBNull;
            scCommand.Parameters[15].Value = m_decCompanyRebate ?? Convert.DBNull;
            scCommand.Parameters[16].Value = m_intGroupID ?? Convert.DBNull;
            scCommand.Parameters[17].Value = m_strCompanyCreditDays ?? Convert.DBNull;
            scCommand.Parameters[18].Value = m_blnCompanyRequiresOrderNo ?? Convert.DBNull;
            scCommand.Parameters[19].Value = m_strCompanyEmailAddress ?? Convert.DBNull;
            scCommand.Parameters[20].Value = m_strCompanyFax ?? Convert.DBNull;
            scCommand.Parameters[21].Value = m_strCompanyTel ?? Convert.DBNull;
            // The custom text fields are written in the order 3, 2, 1, 5, 4 because each index
            // follows the command's parameter order, not the number in the field name. Reordering
            // these lines would put values into the wrong columns.
            scCommand.Parameters[22].Value = m_strCompanyCustomText3 ?? Convert.DBNull;
            scCommand.Parameters[23].Value = m_strCompanyCustomText2 ?? Convert.DBNull;
            scCommand.Parameters[24].Value = m_strCompanyCustomText1 ?? Convert.DBNull;
            scCommand.Parameters[25].Value = m_strCompanyCustomText5 ?? Convert.DBNull;
            scCommand.Parameters[26].Value = m_strCompanyCustomText4 ?? Convert.DBNull;
            scCommand.Parameters[27].Value = m_dCompanyStandingOrderNoDate ?? Convert.DBNull;
            scCommand.Parameters[28].Value = m_strCompanyStandingOrderNo ?? Convert.DBNull;
            scCommand.Parameters[29].Value = m_strCompanyNote ?? Convert.DBNull;
            scCommand.Parameters[30].Value = m_blnCompanyIsSynch ?? Convert.DBNull;
            scCommand.Parameters[31].Value = m_blnCompanyIsEnableCarton ?? Convert.DBNull;
            scCommand.Parameters[32].Value = m_intHQID ?? Convert.DBNull;
            scCommand.Parameters[33].Value = m_strCompanyReferenceCode ?? Convert.DBNull;
            scCommand.Parameters[34].Value = m_intHooksOnLoan ?? Convert.DBNull;
            scCommand.Parameters[35].Value = m_decCompanyDiscount ?? Convert.DBNull;
            scCommand.Parameters[36].Value = m_strCompanyOrderNote ?? Convert.DBNull;
            scCommand.Parameters[37].Value = m_strCompanySalesNote ?? Convert.DBNull;
            scCommand.Parameters[38].Value = m_strCompanyEntity ?? Convert.DBNull;
            scCommand.Parameters[39].Value = m_strCompanyPostcode ?? Convert.DBNull;
            scCommand.Parameters[40].Value = m_strCompanyContact ?? Convert.DBNull;
            scCommand.Parameters[41].Value = m_gCountryID ?? Convert.DBNull;
            scCommand.Parameters[42].Value = m_blnExcludeExport ?? Convert.DBNull;
            scCommand.Parameters[43].Value = m_blnCompanyNotifyBackOrder ?? Convert.DBNull;
            scCommand.Parameters[44].Value = m_blnCompanyReqCtnPacking ?? Convert.DBNull;
            scCommand.Parameters[45].Value = m_intSiteID ?? Convert.DBNull;
            scCommand.Parameters[46].Value = m_dCompanyModified ?? Convert.DBNull;
            scCommand.Parameters[47].Value = m_blnCompanyEmailOnExport ?? Convert.DBNull;
            scCommand.Parameters[48].Value = m_decCompanyMargin ?? Convert.DBNull;
            scCommand.Parameters[49].Value = m_strCompanyExoAccNo ?? Convert.DBNull;
            // Unlike its neighbours, this field is assigned as it stands with no DBNull fallback.
            scCommand.Parameters[50].Value = m_strCompanyConsumerKey ?? Convert.DBNull;
            scCommand.Parameters[51].Value = m_strCompanyConsumerSecret ?? Convert.DBNull;
            scCommand.Parameters[52].Value = m_strCompanyABN ?? Convert.DBNull;
            scCommand.Parameters[53].Value = m_blnCompanyEnableBatchLot ?? Convert.DBNull;
            scCommand.Parameters[54].Value = m_intFreightCompanyID ?? Convert.DBNull;
            scCommand.Parameters[55].Value = m_strVendorNo ?? Convert.DBNull;
            scCommand.Parameters[56].Value = m_strVendorName ?? Convert.DBNull;
            scCommand.Parameters[57].Value = m_strSalesForceAccountSFID ?? Convert.DBNull;
            scCommand.Parameters[58].Value = m_strSaleManager ?? Convert.DBNull;
            scCommand.Parameters[59].Value = m_blnExcludeEmailInvoice ?? Convert.DBNull;
            scCommand.Parameters[60].Value = m_strCompanyCurrencyCode ?? Convert.DBNull;
            scCommand.Parameters[61].Value = m_blnIsDistributionCentre ?? Convert.DBNull;
            scCommand.Parameters[62].Value = m_intPaymentTermID ?? Convert.DBNull;
            scCommand.Parameters[63].Value = m_intIncotermID ?? Convert.DBNull;
            scCommand.Parameters[64].Value = m_intMinDeliveryDays ?? Convert.DBNull;
            scCommand.Parameters[65].Value = m_strIntegrationSystemCompanyID ?? Convert.DBNull;
            scCommand.Parameters[66].Value = m_blnCompanyExcludeReport;
            scCommand.Parameters[67].Value = m_strCompanyDeliveryNote ?? Convert.DBNull;
            scCommand.Parameters[68].Value = m_strCompanyShopKey ?? Convert.DBNull;
            // This is the last slot, index 69. Adding a column means appending a parameter to the
            // command and a matching line here at the next index.
            scCommand.Parameters[69].Value = m_strCompanyOpeningTime ?? Convert.DBNull;
        }
        #endregion  // Methods
    }
}
