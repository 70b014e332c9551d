/*
 * Copies one company record's fields into the parameters of a SQL command, in the fixed positional
 * order the command's parameter list expects, so the caller can then run the insert. Values go in
 * by index, not by name, so the command must already hold its parameters in matching order before
 * this is called. Most fields that hold null are swapped for DBNull.Value so the database receives
 * SQL NULL. A handful of fields are written as they stand.
 */
using System;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Valtatia.SMSOrders
{
    internal partial class DbSmsCompany : INotifyPropertyChanged
    {
        #region public methods		
        /// <summary>
        /// Fills slots 0 through 72 of the command's parameter collection, so the command must
        /// already contain at least 73 parameters or the indexer throws. Each index is tied to the
        /// parameter defined at that position, so adding, removing or reordering a parameter in the
        /// command means shifting every later index here to match.
        /// </summary>
        protected void SetParamsInsert(SqlCommand scCommand)
        {
            // The first twelve slots take the field values directly, with no DBNull substitution.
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
            // From here on, each value is boxed to object before the null-coalescing test, which
            // lets a reference field or an empty nullable value be compared against DBNull.Value.
            // For example, a null postal address becomes DBNull.Value and is sent as SQL NULL,
            // while any non-null text passes through unchanged.
            scCommand.Parameters[12].Value = (object)m_strCompanyPostalAddress ?? DBNull.Value;
            scCommand.Parameters[13].Value = (object)m_shtCompanyStatus ?? DBNull.Value;
            scCommand.Parameters[14].Value = (object)m_dCompanyEditDate ?? DBNull.Value;
            scCommand.Parameters[15].Value = (object)m_decCompanyRebate ?? DBNull.Value;
            scCommand.Parameters[16].Value = (object)m_intGroupID ?? DBNull.Value;
            scCommand.Parameters[17].Value = (object)m_strCompanyCreditDays ?? DBNull.Value;
            scCommand.Parameters[18].Value = (object)m_blnCompanyRequiresOrderNo ?? DBNull.Value;
            scCommand.Parameters[19].Value = (object)m_strCompanyEmailAddress ?? DBNull.Value;
            scCommand.Parameters[20].Value = (object)m_strCompanyFax ?? DBNull.Value;
            scCommand.Parameters[21].Value = (object)m_strCompanyTel ?? DBNull.Value;
            // The custom text fields fill slots 22 to 26 in the order 3, 2, 1, 5, 4. That order
            // must match the command's parameters, so sorting these lines into numeric order would
            // write each text into the wrong column.
            scCommand.Parameters[22].Value = (object)m_strCompanyCustomText3 ?? DBNull.Value;
            scCommand.Parameters[23].Value = (object)m_strCompanyCustomText2 ?? DBNull.Value;
            scCommand.Parameters[24].Value = (object)m_strCompanyCustomText1 ?? DBNull.Value;
            scCommand.Parameters[25].Value = (object)m_strCompanyCustomText5 ?? DBNull.Value;
            // The country identifier follows the same null-to-DBNull rule as the fields around it.
            scCommand.Parameters[26].Value = (object)m_strCompanyCustomText4 ?? DBNull.Value;
            scCommand.Parameters[27].Value = (object)m_dCompanyStandingOrderNoDate ?? DBNull.Value;
            scCommand.Parameters[28].Value = (object)m_strCompanyStandingOrderNo ?? DBNull.Value;
            scCommand.Parameters[29].Value = (object)m_strCompanyNote ?? DBNull.Value;
            scCommand.Parameters[30].Value = (object)m_blnCompanyIsSynch ?? DBNull.Value;
            scCommand.Parameters[31].Value = (object)m_blnCompanyIsEnableCarton ?? DBNull.Value;
            scCommand.Parameters[32].Value = (object)m_intHQID ?? DBNull.Value;
            scCommand.Parameters[33].Value = (object)m_strCompanyReferenceCode ?? DBNull.Value;
            scCommand.Parameters[34].Value = (object)m_intHooksOnLoan ?? DBNull.Value;
            // The consumer key and secret occupy adjacent slots 50 and 51, so their relative order
            // must stay aligned with the command's parameter definitions.
            scCommand.Parameters[35].Value = (object)m_decCompanyDiscount ?? DBNull.Value;
            scCommand.Parameters[36].Value = (object)m_strCompanyOrderNote ?? DBNull.Value;
            scCommand.Parameters[37].Value = (object)m_strCompanySalesNote ?? DBNull.Value;
            scCommand.Parameters[38].Value = (object)m_strCompanyEntity ?? DBNull.Value;
            scCommand.Parameters[39].Value = (object)m_strCompanyPostcode ?? DBNull.Value;
            scCommand.Parameters[40].Value = (object)m_strCompanyContact ?? DBNull.Value;
            scCommand.Parameters[41].Value = (object)m_gCountryID ?? DBNull.Value;
            scCommand.Parameters[42].Value = (object)m_blnExcludeExport ?? DBNull.Value;
            scCommand.Parameters[43].Value = (object)m_blnCompanyNotifyBackOrder ?? DBNull.Value;
            scCommand.Parameters[44].Value = (object)m_blnCompanyReqCtnPacking ?? DBNull.Value;
            scCommand.Parameters[45].Value = (object)m_intSiteID ?? DBNull.Value;
            scCommand.Parameters[46].Value = (object)m_dCompanyModified ?? DBNull.Value;
            scCommand.Parameters[47].Value = (object)m_blnCompanyEmailOnExport ?? DBNull.Value;
            scCommand.Parameters[48].Value = (object)m_decCompanyMargin ?? DBNull.Value;
            scCommand.Parameters[49].Value = (object)m_strCompanyExoAccNo ?? DBNull.Value;
            scCommand.Parameters[50].Value = (object)m_strCompanyConsumerKey ?? DBNull.Value;
            // Written directly, without the DBNull substitution its neighbouring slots use.
            scCommand.Parameters[51].Value = (object)m_strCompanyConsumerSecret ?? DBNull.Value;
            scCommand.Parameters[52].Value = (object)m_strCompanyABN ?? DBNull.Value;
            scCommand.Parameters[53].Value = (object)m_blnCompanyEnableBatchLot ?? DBNull.Value;
            scCommand.Parameters[54].Value = (object)m_intFreightCompanyID ?? DBNull.Value;
            // Also written directly, while the fuel levy cost in the next slot goes through DBNull
            // substitution.
            scCommand.Parameters[55].Value = (object)m_strVendorNo ?? DBNull.Value;
            scCommand.Parameters[56].Value = (object)m_strVendorName ?? DBNull.Value;
            scCommand.Parameters[57].Value = (object)m_strSalesForceAccountSFID ?? DBNull.Value;
            scCommand.Parameters[58].Value = (object)m_strSaleManager ?? DBNull.Value;
            scCommand.Parameters[59].Value = (object)m_blnExcludeEmailInvoice ?? DBNull.Value;
            scCommand.Parameters[60].Value = (object)m_strCompanyCurrencyCode ?? DBNull.Value;
            scCommand.Parameters[61].Value = (object)m_blnIsDistributionCentre ?? DBNull.Value;
            scCommand.Parameters[62].Value = (object)m_intPaymentTermID ?? DBNull.Value;
            scCommand.Parameters[63].Value = (object)m_intIncotermID ?? DBNull.Value;
            scCommand.Parameters[64].Value = (object)m_intMinDeliveryDays ?? DBNull.Value;
            scCommand.Parameters[65].Value = (object)m_strIntegrationSystemCompanyID ?? DBNull.Value;
            scCommand.Parameters[66].Value = m_blnCompanyExcludeReport;
            scCommand.Parameters[67].Value = (object)m_strCompanyDeliveryNote ?? DBNull.Value;
            scCommand.Parameters[68].Value = (object)m_strCompanyShopKey ?? DBNull.Value;
            scCommand.Parameters[69].Value = (object)m_strCompanyOpeningTime ?? DBNull.Value;
            scCommand.Parameters[70].Value = m_intFuelLevyMode;
            scCommand.Parameters[71].Value = (object)m_decFuelLevyCost ?? DBNull.Value;
            // Slot 72 is the final index written, which is why the command needs 73 parameters in
            // total.
            scCommand.Parameters[72].Value = (object)m_strIntegrationSystemCompanySource ?? DBNull.Value;
        }
        #endregion public methods
    }
}
