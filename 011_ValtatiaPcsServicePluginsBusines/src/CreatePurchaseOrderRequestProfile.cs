/*
 * Registers AutoMapper mappings that turn a purchase invoice creation request and its lines into
 * DraraToCreatePurchaseInvoiceRequest objects. AutoMapper applies them once this profile is added
 * to its configuration.
 */
namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    #region Dependencies
    using AutoMapper;

    #endregion

    public class CreatePurchaseOrderRequestProfile : Profile
    {
        public CreatePurchaseOrderRequestProfile()
        {
            // The PurchaseInvoiceLines collection is converted element by element through the line
            // mapping below, so both maps must be registered in the same configuration.
            CreateMap<CreatePurchaseInvoiceRequest, DraraToCreatePurchaseInvoiceRequest>()
                .ForMember(x => x.DocumentType, o => o.MapFrom(p => p.DocumentType))
                .ForMember(x => x.BuyFromVendorNo, o => o.MapFrom(p => p.BuyFromVendorNo))
                .ForMember(x => x.VendorInvoiceNo, o => o.MapFrom(p => p.VendorInvoiceNo))
                .ForMember(x => x.PurchaseInvoiceLines, o => o.MapFrom(p => p.PurchaseInvoiceLines));

            // Every line's Type is fixed to "Item" whatever the source holds, while the other
            // members copy across from same-named source members.
            CreateMap<CreatePurchaseInvoiceLineRequest, DraraToCreatePurchaseInvoiceLineRequest>()
                .ForMember(x => x.DocumentNo, o => o.MapFrom(p => p.DocumentNo))
                .ForMember(x => x.LineNo, o => o.MapFrom(p => p.LineNo))
                .ForMember(x => x.Type, o => o.MapFrom(p => "Item"))
                .ForMember(x => x.LineNo, o => o.MapFrom(p => p.LineNo))
                .ForMember(x => x.No, o => o.MapFrom(p => p.No))
                .ForMember(x => x.Quantity, o => o.MapFrom(p => p.Quantity))
                .ForMember(x => x.UnitOfMeasureCode, o => o.MapFrom(p => p.UnitOfMeasureCode))
                .ForMember(x => x.UnitPrice, o => o.MapFrom(p => p.UnitPrice));
        }
    }
}
