/*
 * Contract exposing a settable sell-to customer number string.
 */
namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public interface ICreateSalesCreditRequest
    {
        string SellToCustomerNo { get; set; }
    }
}
