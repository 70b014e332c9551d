namespace Valtatia.SMSOrders {
    using System;
    using System.ComponentModel;
    using System.Data.SqlClient;
    
    
    /// <summary>
    ///Represents a strongly typed entity for Company.
    ///</summary>
    // Begin DataMapEntity Class ======================================================================================
    internal partial class DbSmsCompany : System.ComponentModel.INotifyPropertyChanged {
        
        protected void SetParamsUpdate(System.Data.SqlClient.SqlCommand scCommand) {
            scCommand.Parameters[0].Value = this.m_intCompanyID;
            scCommand.Parameters[1].Value = this.m_intSuburbID;
            scCommand.Parameters[2].Value = this.m_strCompanyName;
            scCommand.Parameters[3].Value = this.m_strCompanyAddress;
            scCommand.Parameters[4].Value = this.m_intStateID;
            scCommand.Parameters[5].Value = this.m_shtCompanyPricingLevel;
            scCommand.Parameters[6].Value = this.m_blnCompanyInactive;
            scCommand.Parameters[7].Value = this.m_strCompanyWebsite;
            scCommand.Parameters[8].Value = this.m_intCompanyTruckRunNo;
            scCommand.Parameters[9].Value = this.m_intCompanyDeliveryPriority;
            scCommand.Parameters[10].Value = this.m_lngCompanyTerminalNo;
            scCommand.Parameters[11].Value = this.m_shtCompanyTypeID;
            scCommand.Parameters[12].Value = this.m_strCompanyCode;
            scCommand.Parameters[13].Value = ((object)(this.m_strCompanyPostalAddress) != null) ? ((object)(this.m_strCompanyPostalAddress)) : System.DBNull.Value;
            scCommand.Parameters[14].Value = ((Nullable<short>)(this.m_shtCompanyStatus)).HasValue ? ((object)(((Nullable<short>)(this.m_shtCompanyStatus)))) : System.DBNull.Value;
            scCommand.Parameters[15].Value = ((Nullable<System.DateTime>)(this.m_dCompanyEditDate)).HasValue ? ((object)(((Nullable<System.DateTime>)(this.m_dCompanyEditDate)))) : System.DBNull.Value;
            scCommand.Parameters[16].Value = ((Nullable<decimal>)(this.m_decCompanyRebate)).HasValue ? ((object)(((Nullable<decimal>)(this.m_decCompanyRebate)))) : System.DBNull.Value;
            scCommand.Parameters[17].Value = ((Nullable<int>)(this.m_intGroupID)).HasValue ? ((object)(((Nullable<int>)(this.m_intGroupID)))) : System.DBNull.Value;
            scCommand.Parameters[18].Value = ((object)(this.m_strCompanyCreditDays) != null) ? ((object)(this.m_strCompanyCreditDays)) : System.DBNull.Value;
            scCommand.Parameters[19].Value = ((Nullable<bool>)(this.m_blnCompanyRequiresOrderNo)).HasValue ? ((object)(((Nullable<bool>)(this.m_blnCompanyRequiresOrderNo)))) : System.DBNull.Value;
            scCommand.Parameters[20].Value = ((object)(this.m_strCompanyEmailAddress) != null) ? ((object)(this.m_strCompanyEmailAddress)) : System.DBNull.Value;
            scCommand.Parameters[21].Value = ((object)(this.m_strCompanyFax) != null) ? ((object)(this.m_strCompanyFax)) : System.DBNull.Value;
            scCommand.Parameters[22].Value = ((object)(this.m_strCompanyTel) != null) ? ((object)(this.m_strCompanyTel)) : System.DBNull.Value;
            scCommand.Parameters[23].Value = ((object)(this.m_strCompanyCustomText3) != null) ? ((object)(this.m_strCompanyCustomText3)) : System.DBNull.Value;
            scCommand.Parameters[24].Value = ((object)(this.m_strCompanyCustomText2) != null) ? ((object)(this.m_strCompanyCustomText2)) : System.DBNull.Value;
            scCommand.Parameters[25].Value = ((object)(this.m_strCompanyCustomText1) != null) ? ((object)(this.m_strCompanyCustomText1)) : System.DBNull.Value;
            scCommand.Parameters[26].Value = ((object)(this.m_strCompanyCustomText5) != null) ? ((object)(this.m_strCompanyCustomText5)) : System.DBNull.Value;
            scCommand.Parameters[27].Value = ((object)(this.m_strCompanyCustomText4) != null) ? ((object)(this.m_strCompanyCustomText4)) : System.DBNull.Value;
            scCommand.Parameters[28].Value = ((Nullable<System.DateTime>)(this.m_dCompanyStandingOrderNoDate)).HasValue ? ((object)(((Nullable<System.DateTime>)(this.m_dCompanyStandingOrderNoDate)))) : System.DBNull.Value;
            scCommand.Parameters[29].Value = ((object)(this.m_strCompanyStandingOrderNo) != null) ? ((object)(this.m_strCompanyStandingOrderNo)) : System.DBNull.Value;
            scCommand.Parameters[30].Value = ((object)(this.m_strCompanyNote) != null) ? ((object)(this.m_strCompanyNote)) : System.DBNull.Value;
            scCommand.Parameters[31].Value = ((Nullable<bool>)(this.m_blnCompanyIsSynch)).HasValue ? ((object)(((Nullable<bool>)(this.m_blnCompanyIsSynch)))) : System.DBNull.Value;
            scCommand.Parameters[32].Value = ((Nullable<bool>)(this.m_blnCompanyIsEnableCarton)).HasValue ? ((object)(((Nullable<bool>)(this.m_blnCompanyIsEnableCarton)))) : System.DBNull.Value;
            scCommand.Parameters[33].Value = ((Nullable<int>)(this.m_intHQID)).HasValue ? ((object)(((Nullable<int>)(this.m_intHQID)))) : System.DBNull.Value;
            scCommand.Parameters[34].Value = ((object)(this.m_strCompanyReferenceCode) != null) ? ((object)(this.m_strCompanyReferenceCode)) : System.DBNull.Value;
            scCommand.Parameters[35].Value = ((Nullable<int>)(this.m_intHooksOnLoan)).HasValue ? ((object)(((Nullable<int>)(this.m_intHooksOnLoan)))) : System.DBNull.Value;
            scCommand.Parameters[36].Value = ((Nullable<decimal>)(this.m_decCompanyDiscount)).HasValue ? ((object)(((Nullable<decimal>)(this.m_decCompanyDiscount)))) : System.DBNull.Value;
            scCommand.Parameters[37].Value = ((object)(this.m_strCompanyOrderNote) != null) ? ((object)(this.m_strCompanyOrderNote)) : System.DBNull.Value;
            scCommand.Parameters[38].Value = ((object)(this.m_strCompanySalesNote) != null) ? ((object)(this.m_strCompanySalesNote)) : System.DBNull.Value;
            scCommand.Parameters[39].Value = ((object)(this.m_strCompanyEntity) != null) ? ((object)(this.m_strCompanyEntity)) : System.DBNull.Value;
            scCommand.Parameters[40].Value = ((object)(this.m_strCompanyPostcode) != null) ? ((object)(this.m_strCompanyPostcode)) : System.DBNull.Value;
            scCommand.Parameters[41].Value = ((object)(this.m_strCompanyContact) != null) ? ((object)(this.m_strCompanyContact)) : System.DBNull.Value;
            scCommand.Parameters[42].Value = ((Nullable<System.Guid>)(this.m_gCountryID)).HasValue ? ((object)(((Nullable<System.Guid>)(this.m_gCountryID)))) : System.DBNull.Value;
            scCommand.Parameters[43].Value = ((Nullable<bool>)(this.m_blnExcludeExport)).HasValue ? ((object)(((Nullable<bool>)(this.m_blnExcludeExport)))) : System.DBNull.Value;
            scCommand.Parameters[44].Value = ((Nullable<bool>)(this.m_blnCompanyNotifyBackOrder)).HasValue ? ((object)(((Nullable<bool>)(this.m_blnCompanyNotifyBackOrder)))) : System.DBNull.Value;
            scCommand.Parameters[45].Value = ((Nullable<bool>)(this.m_blnCompanyReqCtnPacking)).HasValue ? ((object)(((Nullable<bool>)(this.m_blnCompanyReqCtnPacking)))) : System.DBNull.Value;
            scCommand.Parameters[46].Value = ((Nullable<int>)(this.m_intSiteID)).HasValue ? ((object)(((Nullable<int>)(this.m_intSiteID)))) : System.DBNull.Value;
            scCommand.Parameters[47].Value = ((Nullable<System.DateTime>)(this.m_dCompanyModified)).HasValue ? ((object)(((Nullable<System.DateTime>)(this.m_dCompanyModified)))) : System.DBNull.Value;
            scCommand.Parameters[48].Value = ((Nullable<bool>)(this.m_blnCompanyEmailOnExport)).HasValue ? ((object)(((Nullable<bool>)(this.m_blnCompanyEmailOnExport)))) : System.DBNull.Value;
            scCommand.Parameters[49].Value = ((Nullable<decimal>)(this.m_decCompanyMargin)).HasValue ? ((object)(((Nullable<decimal>)(this.m_decCompanyMargin)))) : System.DBNull.Value;
            scCommand.Parameters[50].Value = ((object)(this.m_strCompanyExoAccNo) != null) ? ((object)(this.m_strCompanyExoAccNo)) : System.DBNull.Value;
            scCommand.Parameters[51].Value = ((object)(this.m_strCompanyConsumerKey) != null) ? ((object)(this.m_strCompanyConsumerKey)) : System.DBNull.Value;
            scCommand.Parameters[52].Value = ((object)(this.m_strCompanyConsumerSecret) != null) ? ((object)(this.m_strCompanyConsumerSecret)) : System.DBNull.Value;
            scCommand.Parameters[53].Value = ((object)(this.m_strCompanyABN) != null) ? ((object)(this.m_strCompanyABN)) : System.DBNull.Value;
            scCommand.Parameters[54].Value = ((Nullable<bool>)(this.m_blnCompanyEnableBatchLot)).HasValue ? ((object)(((Nullable<bool>)(this.m_blnCompanyEnableBatchLot)))) : System.DBNull.Value;
            scCommand.Parameters[55].Value = ((Nullable<int>)(this.m_intFreightCompanyID)).HasValue ? ((object)(((Nullable<int>)(this.m_intFreightCompanyID)))) : System.DBNull.Value;
            scCommand.Parameters[56].Value = ((object)(this.m_strVendorNo) != null) ? ((object)(this.m_strVendorNo)) : System.DBNull.Value;
            scCommand.Parameters[57].Value = ((object)(this.m_strVendorName) != null) ? ((object)(this.m_strVendorName)) : System.DBNull.Value;
            scCommand.Parameters[58].Value = ((object)(this.m_strSalesForceAccountSFID) != null) ? ((object)(this.m_strSalesForceAccountSFID)) : System.DBNull.Value;
            scCommand.Parameters[59].Value = ((object)(this.m_strSaleManager) != null) ? ((object)(this.m_strSaleManager)) : System.DBNull.Value;
            scCommand.Parameters[60].Value = ((Nullable<bool>)(this.m_blnExcludeEmailInvoice)).HasValue ? ((object)(((Nullable<bool>)(this.m_blnExcludeEmailInvoice)))) : System.DBNull.Value;
            scCommand.Parameters[61].Value = ((object)(this.m_strCompanyCurrencyCode) != null) ? ((object)(this.m_strCompanyCurrencyCode)) : System.DBNull.Value;
            scCommand.Parameters[62].Value = ((Nullable<bool>)(this.m_blnIsDistributionCentre)).HasValue ? ((object)(((Nullable<bool>)(this.m_blnIsDistributionCentre)))) : System.DBNull.Value;
            scCommand.Parameters[63].Value = ((Nullable<int>)(this.m_intPaymentTermID)).HasValue ? ((object)(((Nullable<int>)(this.m_intPaymentTermID)))) : System.DBNull.Value;
            scCommand.Parameters[64].Value = ((Nullable<int>)(this.m_intIncotermID)).HasValue ? ((object)(((Nullable<int>)(this.m_intIncotermID)))) : System.DBNull.Value;
            scCommand.Parameters[65].Value = ((Nullable<int>)(this.m_intMinDeliveryDays)).HasValue ? ((object)(((Nullable<int>)(this.m_intMinDeliveryDays)))) : System.DBNull.Value;
            scCommand.Parameters[66].Value = ((object)(this.m_strIntegrationSystemCompanyID) != null) ? ((object)(this.m_strIntegrationSystemCompanyID)) : System.DBNull.Value;
            scCommand.Parameters[67].Value = this.m_blnCompanyExcludeReport;
            scCommand.Parameters[68].Value = ((object)(this.m_strCompanyDeliveryNote) != null) ? ((object)(this.m_strCompanyDeliveryNote)) : System.DBNull.Value;
            scCommand.Parameters[69].Value = ((object)(this.m_strCompanyShopKey) != null) ? ((object)(this.m_strCompanyShopKey)) : System.DBNull.Value;
            scCommand.Parameters[70].Value = ((object)(this.m_strCompanyOpeningTime) != null) ? ((object)(this.m_strCompanyOpeningTime)) : System.DBNull.Value;
            scCommand.Parameters[71].Value = this.m_intFuelLevyMode;
            scCommand.Parameters[72].Value = ((Nullable<decimal>)(this.m_decFuelLevyCost)).HasValue ? ((object)(((Nullable<decimal>)(this.m_decFuelLevyCost)))) : System.DBNull.Value;
            scCommand.Parameters[73].Value = ((object)(this.m_strIntegrationSystemCompanySource) != null) ? ((object)(this.m_strIntegrationSystemCompanySource)) : System.DBNull.Value;
        }
        
        protected void SetParamsDelete(System.Data.SqlClient.SqlCommand scCommand) {
            scCommand.Parameters[0].Value = this.m_intCompanyID;
        }
    }
}
// End DataMapEntity File =============================================================================================
