/*
 * Configures AutoMapper conversions from Renvaria sales order and order line responses into
 * wrapper types and DbSmsOrders/DbSmsOrdersDetails records, pairing each wrapper map with an
 * element map.
 */
using AutoMapper;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public class SalesQuotesResultWrapperProfile : Profile
    {
        public SalesQuotesResultWrapperProfile()
        {
            // Relies purely on name matching, so nested order items convert only if a map exists
            // for their types, such as the next one.
            CreateMap<RenvariaSalesOrdersResponse, SalesOrdersResultWrapper>();
            CreateMap<RenvariaSalesOrderResponse, DbSmsOrders>()
                .ForMember(x => x.ExternalOrderID, opt => opt.MapFrom(po => po.No))
                .ForMember(x => x.OrderNo, opt => opt.MapFrom(po => po.PurchaseOrderNumber))
                .ForMember(x => x.SellToCustomerNo, opt => opt.MapFrom(po => po.SellToCustomerNo))
                .ForMember(x => x.OrderedDate, opt => opt.MapFrom(po => po.OrderDate))
                .ForMember(x => x.OrderCheckoutDate, opt => opt.MapFrom(po => po.CheckoutDate));



            CreateMap<RenvariaSalesOrderLinesResponse, SalesOrderLinesResultWrapper>();
            CreateMap<RenvariaSalesOrderLineResponse, DbSmsOrdersDetails>()
                .ForMember(x => x.ExternalOrderLineID, opt => opt.MapFrom(po => po.LineNo))
                .ForMember(x => x.ProductPlu, opt => opt.MapFrom(po => po.ProductPlu))
                .ForMember(x => x.ItemQuantity, opt => opt.MapFrom(po => po.Quantity))
                .ForMember(x => x.OrderItemType, opt => opt.MapFrom(po => po.UnitOfMeasure))
                .ForMember(x => x.ItemUnitPrice, opt => opt.MapFrom(po => po.UnitPrice));
        }
    }
}
