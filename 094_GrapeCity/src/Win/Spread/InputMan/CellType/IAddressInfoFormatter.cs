namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// Turns an address entry of the postal lookup into the text the postal auto-complete lists
    /// (PostalAutoComplete.AdditionalAddressFormatter; AddressInfoFormatter is the default one).
    /// </summary>
    internal interface IAddressInfoFormatter
    {
        string Format(AddressInfo arg);
    }
}
