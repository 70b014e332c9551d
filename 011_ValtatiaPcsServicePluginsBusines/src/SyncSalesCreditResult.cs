
/*
 * Pairs a sales credit create request with the database credit row it was built from, keeping both
 * together after the request is made.
 */
namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General;

public class SyncSalesCreditResult {

    public CreateSalesCreditRequest SalesCreditCreateRequest
    {
        get { return _SalesCreditCreateRequest; }
        set { _SalesCreditCreateRequest = value; }
    }

    public DbSmsCredits SalesCreditRow
    {
        get { return _SalesCreditRow; }
        set { _SalesCreditRow = value; }
    }

    private CreateSalesCreditRequest _SalesCreditCreateRequest;
    private DbSmsCredits _SalesCreditRow;

}
