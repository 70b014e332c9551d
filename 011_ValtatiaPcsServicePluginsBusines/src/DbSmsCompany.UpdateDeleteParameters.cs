/*
 * Copies the company record's fields into the parameters of a prepared SqlCommand, one method for
 * an update and one for a delete. Parameters are set by position, not by name, so the command's
 * parameter collection must already exist and be in exactly the order used here. The update sets
 * indexes 0 to 70, which is 71 parameters; the delete sets only index 0. Both put the company ID
 * at index 0. Missing optional values are sent as DBNull.Value so the database receives NULL.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Microsoft.VisualBasic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
	public partial class DbSmsCompany : INotifyPropertyChanged
	{
        /// <summary>
        /// Sets all 71 update parameters from the current field values. The SqlParameterCollection
        /// indexer throws IndexOutOfRangeException if the command has fewer than 71 parameters. If
        /// the collection's order differs from this one, values land silently in the wrong columns.
        /// Adding or moving a column means changing this index list and the command's parameter
        /// list together.
        /// </summary>
        protected void SetParamsUpdate(SqlCommand scCommand)
        {
            // The company ID goes first at index 0, matching its position in SetParamsDelete.
            scCommand.Parameters[0].Value = m_intCompanyID;
            scCommand.Parameters[1].Value = m_intSuburbID;
            // Indexes 1 through 12 are assigned as they stand, with no DBNull.Value mapping,
            // unlike the optional fields from index 13 onward.
            scCommand.Parameters[2].Value = m_strCompanyName;
            scCommand.Parameters[3].Value = m_strCompanyAddress;
            scCommand.Parameters[4].Value = m_intStateID;
            scCommand.Parameters[5].Value = m_shtCompanyPricingLevel;
            scCommand.Parameters[6].Value = m_blnCompanyInactive;
            scCommand.Parameters[7].Value = m_strCompanyWebsite;
            scCommand.Parameters[8].Value = m_intCompanyTruckRunNo;
            scCommand.Parameters[9].Value = m_intCompanyDeliveryPriority;
            scCommand.Parameters[10].Value = m_lngCompanyTerminalNo;
            scCommand.Parameters[11].Value = m_shtCompanyTypeID;
            scCommand.Parameters[12].Value = m_strCompanyCode;
            // Optional strings follow this pattern: the cast to object lets ?? mix a string with
            // DBNull.Value. For example, a null m_strCompanyPostalAddress gives DBNull.Value,
            // while an empty string "" is passed through unchanged and is not turned into NULL.
            scCommand.Parameters[13].Value = (object)m_strCompanyPostalAddress ?? DBNull.Value;
            // Nullable value fields follow this pattern: HasValue picks between the boxed
            // underlying value and DBNull.Value. For example, m_shtCompanyStatus holding 3 sends
            // 3, and an empty one sends DBNull.Value. GetValueOrDefault is reached only when
            // HasValue is true, so it returns the stored value and never the default.
            scCommand.Parameters[14].Value = m_shtCompanyStatus.HasValue ? (object)m_shtCompanyStatus.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[15].Value = m_dCompanyEditDate.HasValue ? (object)m_dCompanyEditDate.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[16].Value = m_decCompanyRebate.HasValue ? (object)m_decCompanyRebate.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[17].Value = m_intGroupID.HasValue ? (object)m_intGroupID.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[18].Value = (object)m_strCompanyCreditDays ?? DBNull.Value;
            scCommand.Parameters[19].Value = m_blnCompanyRequiresOrderNo.HasValue ? (object)m_blnCompanyRequiresOrderNo.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[20].Value = (object)m_strCompanyEmailAddress ?? DBNull.Value;
            scCommand.Parameters[21].Value = (object)m_strCompanyFax ?? DBNull.Value;
            scCommand.Parameters[22].Value = (object)m_strCompanyTel ?? DBNull.Value;
            scCommand.Parameters[23].Value = (object)m_strCompanyCustomText3 ?? DBNull.Value;
            scCommand.Parameters[24].Value = (object)m_strCompanyCustomText2 ?? DBNull.Value;
            scCommand.Parameters[25].Value = (object)m_strCompanyCustomText1 ?? DBNull.Value;
            scCommand.Parameters[26].Value = (object)m_strCompanyCustomText5 ?? DBNull.Value;
            scCommand.Parameters[27].Value = (object)m_strCompanyCustomText4 ?? DBNull.Value;
            scCommand.Parameters[28].Value = m_dCompanyStandingOrderNoDate.HasValue ? (object)m_dCompanyStandingOrderNoDate.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[29].Value = (object)m_strCompanyStandingOrderNo ?? DBNull.Value;
            scCommand.Parameters[30].Value = (object)m_strCompanyNote ?? DBNull.Value;
            scCommand.Parameters[31].Value = m_blnCompanyIsSynch.HasValue ? (object)m_blnCompanyIsSynch.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[32].Value = m_blnCompanyIsEnableCarton.HasValue ? (object)m_blnCompanyIsEnableCarton.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[33].Value = m_intHQID.HasValue ? (object)m_intHQID.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[34].Value = (object)m_strCompanyReferenceCode ?? DBNull.Value;
            scCommand.Parameters[35].Value = m_intHooksOnLoan.HasValue ? (object)m_intHooksOnLoan.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[36].Value = m_decCompanyDiscount.HasValue ? (object)m_decCompanyDiscount.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[37].Value = (object)m_strCompanyOrderNote ?? DBNull.Value;
            scCommand.Parameters[38].Value = (object)m_strCompanySalesNote ?? DBNull.Value;
            scCommand.Parameters[39].Value = (object)m_strCompanyEntity ?? DBNull.Value;
            scCommand.Parameters[40].Value = (object)m_strCompanyPostcode ?? DBNull.Value;
            scCommand.Parameters[41].Value = (object)m_strCompanyContact ?? DBNull.Value;
            // m_gCountryID is handled with the same nullable pattern, so an absent country is sent
            // as DBNull.Value rather than a default value.
            scCommand.Parameters[42].Value = m_gCountryID.HasValue ? (object)m_gCountryID.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[43].Value = m_blnExcludeExport.HasValue ? (object)m_blnExcludeExport.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[44].Value = m_blnCompanyNotifyBackOrder.HasValue ? (object)m_blnCompanyNotifyBackOrder.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[45].Value = m_blnCompanyReqCtnPacking.HasValue ? (object)m_blnCompanyReqCtnPacking.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[46].Value = m_intSiteID.HasValue ? (object)m_intSiteID.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[47].Value = m_dCompanyModified.HasValue ? (object)m_dCompanyModified.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[48].Value = m_blnCompanyEmailOnExport.HasValue ? (object)m_blnCompanyEmailOnExport.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[49].Value = m_decCompanyMargin.HasValue ? (object)m_decCompanyMargin.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[50].Value = (object)m_strCompanyExoAccNo ?? DBNull.Value;
            scCommand.Parameters[51].Value = (object)m_strCompanyConsumerKey ?? DBNull.Value;
            scCommand.Parameters[52].Value = (object)m_strCompanyConsumerSecret ?? DBNull.Value;
            scCommand.Parameters[53].Value = (object)m_strCompanyABN ?? DBNull.Value;
            scCommand.Parameters[54].Value = m_blnCompanyEnableBatchLot.HasValue ? (object)m_blnCompanyEnableBatchLot.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[55].Value = m_intFreightCompanyID.HasValue ? (object)m_intFreightCompanyID.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[56].Value = (object)m_strVendorNo ?? DBNull.Value;
            scCommand.Parameters[57].Value = (object)m_strVendorName ?? DBNull.Value;
            scCommand.Parameters[58].Value = (object)m_strSalesForceAccountSFID ?? DBNull.Value;
            scCommand.Parameters[59].Value = (object)m_strSaleManager ?? DBNull.Value;
            scCommand.Parameters[60].Value = m_blnExcludeEmailInvoice.HasValue ? (object)m_blnExcludeEmailInvoice.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[61].Value = (object)m_strCompanyCurrencyCode ?? DBNull.Value;
            scCommand.Parameters[62].Value = m_blnIsDistributionCentre.HasValue ? (object)m_blnIsDistributionCentre.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[63].Value = m_intPaymentTermID.HasValue ? (object)m_intPaymentTermID.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[64].Value = m_intIncotermID.HasValue ? (object)m_intIncotermID.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[65].Value = m_intMinDeliveryDays.HasValue ? (object)m_intMinDeliveryDays.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[66].Value = (object)m_strIntegrationSystemCompanyID ?? DBNull.Value;
            // m_blnCompanyExcludeReport is assigned directly, like indexes 0 to 12, not through
            // the DBNull.Value mapping used by its neighbours.
            scCommand.Parameters[67].Value = m_blnCompanyExcludeReport;
            scCommand.Parameters[68].Value = (object)m_strCompanyDeliveryNote ?? DBNull.Value;
            scCommand.Parameters[69].Value = (object)m_strCompanyShopKey ?? DBNull.Value;
            // Index 70 is the last update parameter.
            scCommand.Parameters[70].Value = (object)m_strCompanyOpeningTime ?? DBNull.Value;
        }
        
        /// <summary>
        /// Fills the delete command, which needs only the company ID at index 0. The command must
        /// have at least one parameter, or the indexer throws. Any other parameters in the
        /// collection are left unchanged.
        /// </summary>
        protected void SetParamsDelete(SqlCommand scCommand)
        {
            scCommand.Parameters[0].Value = m_intCompanyID;
        }
    }
}
