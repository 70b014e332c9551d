
/*
 * Pairs a sales credit line create request with the database credit line row it was built from, so
 * the caller can relate the request back to that row.
 */
namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General;

public class SyncSalesCreditLinesResult {

    public CreateSalesCreditLineRequest SalesCreditLineCreateRequest
    {
        get { return _SalesCreditLineCreateRequest; }
        set { _SalesCreditLineCreateRequest = value; }
    }

    public DbSmsCreditLines SalesCreditLineRow
    {
        get { return _SalesCreditLineRow; }
        set { _SalesCreditLineRow = value; }
    }

    private CreateSalesCreditLineRequest _SalesCreditLineCreateRequest;
    private DbSmsCreditLines _SalesCreditLineRow;

}
