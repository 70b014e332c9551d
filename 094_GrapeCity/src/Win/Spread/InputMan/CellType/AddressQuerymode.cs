namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// What the text of a control watched by <see cref="GcAddress"/> is looked up as (AddressOutputSetting.AddressQuerymode).
    /// </summary>
    internal enum AddressQuerymode
    {
        ByZipCodeForGeneral,
        ByZipCodeForCompany,
        ByZipCodeForAll,
        ByJISCode,
        ByPhoneCode
    }
}
