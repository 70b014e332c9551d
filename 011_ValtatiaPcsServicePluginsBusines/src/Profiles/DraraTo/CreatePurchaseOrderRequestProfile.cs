/*
 * Registers two AutoMapper maps that turn a generic purchase invoice request and its lines into
 * the DraraTo request shape. The header map converts its line collection element by element
 * through the line map.
 */
using AutoMapper;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General.Profiles.DraraTo;

/// <summary>
/// AutoMapper profile mapping generic purchase invoice requests to the DraraTo request shape;
/// AutoMapper must discover or register it for these maps to exist.
/// </summary>
public class CreatePurchaseOrderRequestProfile : Profile
{
    public CreatePurchaseOrderRequestProfile()
    {
        // Each listed member copies the same-named source property, and any DraraTo member not
        // listed falls back to AutoMapper's name-based matching.
        CreateMap<CreatePurchaseInvoiceRequest, DraraToCreatePurchaseInvoiceRequest>()
            .ForMember(x => x.DocumentType, o => o.MapFrom(p => p.DocumentType))
            .ForMember(x => x.BuyFromVendorNo, o => o.MapFrom(p => p.BuyFromVendorNo))
            .ForMember(x => x.VendorInvoiceNo, o => o.MapFrom(p => p.VendorInvoiceNo))
            .ForMember(x => x.PurchaseInvoiceLines, o => o.MapFrom(p => p.PurchaseInvoiceLines));

        // Type is a constant, so every mapped line becomes an Item line whatever the source holds,
        // while the other members copy straight across.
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
