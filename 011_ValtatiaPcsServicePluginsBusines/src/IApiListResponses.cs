namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    // The list answers of the ERP API as the API classes read them: each client's response class
    // (Renvaria..., DraraTo...) is read through InterfaceConverterFactory as one of these and
    // mapped by its own type.
    public interface ICustomersResponse<TCustomer> { }

    public interface ISuppliersResponse<TSupplier> { }

    public interface IProductResponse<TProduct> { }

    public interface ISalesOrdersResponse<TSalesOrder> { }

    public interface ISalesOrderLinesResponse<TSalesOrderLine> { }
}
