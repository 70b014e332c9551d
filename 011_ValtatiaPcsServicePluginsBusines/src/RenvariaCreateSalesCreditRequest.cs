/*
 * Header of a sales credit creation request that carries only the customer number, serialized
 * under "SelltoCustomerNo" with a lowercase "t".
 */
using System.Text.Json.Serialization;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public class RenvariaCreateSalesCreditRequest : ICreateSalesCreditRequest
    {
        private string _SellToCustomerNo = default!;

        [JsonPropertyName("SelltoCustomerNo")]
        public string SellToCustomerNo
        {
            get => _SellToCustomerNo;
            set => _SellToCustomerNo = value;
        }
    }
}
