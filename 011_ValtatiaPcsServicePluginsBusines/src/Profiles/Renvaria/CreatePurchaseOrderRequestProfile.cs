using AutoMapper;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General.Profiles.Renvaria
{
    /// <summary>
    /// AutoMapper profile that turns a general purchase invoice request into the Renvaria layout;
    /// the mappings take effect once the profile is registered with the mapper configuration.
    /// </summary>
    public class CreatePurchaseOrderRequestProfile : Profile
    {
        public CreatePurchaseOrderRequestProfile()
        {
            // DocumentType has no counterpart in the Renvaria request, so DoNotValidate keeps
            // configuration validation from flagging it as unmapped.
            CreateMap<CreatePurchaseInvoiceRequest, RenvariaCreatePurchaseInvoiceRequest>()
                .ForSourceMember(x => x.DocumentType, opt => opt.DoNotValidate())
                .ForMember(x => x.InvoiceNumber, p => p.MapFrom(p => p.InvoiceNumber))
                .ForMember(x => x.BuyFromVendorNo, p => p.MapFrom(p => p.BuyFromVendorNo))
                .ForMember(x => x.VendorInvoiceNo, p => p.MapFrom(p => p.VendorInvoiceNo))
                .ForMember(x => x.PurchaseInvoiceLines, p => p.MapFrom(p => p.PurchaseInvoiceLines));

            // Type is always "Item" whatever the source says, and a null unit of measure becomes
            // an empty string rather than null.
            CreateMap<CreatePurchaseInvoiceLineRequest, RenvariaCreatePurchaseInvoiceLineRequest>()
                .ForMember(x => x.DocumentNo, p => p.MapFrom(p => p.DocumentNo))
                .ForMember(x => x.LineNo, p => p.MapFrom(p => p.LineNo))
                .ForMember(x => x.Type, p => p.MapFrom(p => "Item"))
                .ForMember(x => x.LineNo, p => p.MapFrom(p => p.LineNo))
                .ForMember(x => x.No, p => p.MapFrom(p => p.No))
                .ForMember(x => x.Quantity, p => p.MapFrom(p => p.Quantity))
                .ForMember(x => x.UnitOfMeasureCode, p => p.MapFrom(p => p.UnitOfMeasureCode ?? ""))
                .ForMember(x => x.UnitPrice, p => p.MapFrom(p => p.UnitPrice))
                ;


        }
    }
}
