/*
 * Declares an enum with two named values, numbered zero and one.
 */
namespace Valtatia.PcsServicePlugins.PosExoSaleExport
{
    public enum ExoDebtorCodeType
    {
        AccountNo = 0,
        AlphaCode = 1,
    }
}
